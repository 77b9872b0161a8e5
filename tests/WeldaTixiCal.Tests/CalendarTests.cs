/*
 * Checks that Calendar.LoadFromFile parses an iCalendar file written to a temporary path. A timed
 * event and an all-day event come back in file order as UTC DateTimes with their text fields. The
 * event carrying an RRULE is left out of Events, and no errors are recorded.
 */
using System;
using System.IO;
using System.Linq;
using WeldaTix.iCal;
using Xunit;

namespace WeldaTixiCal.Tests
{
    public class CalendarTests
    {
        [Fact]
        public void LoadFromFile_LeggeEventiConOrarioEGiornalieriInUtcESaltaIRicorrenti()
        {
            // GetTempFileName creates an empty file, and the finally block deletes it even when an
            // assertion fails.
            string file = Path.GetTempFileName();
            // The lines are joined with CRLF, the iCalendar line ending.
            File.WriteAllText(file, string.Join("\r\n",
                "BEGIN:VCALENDAR",
                "BEGIN:VEVENT", "DTSTART:20240115T083000Z", "DTEND:20240115T093000Z",
                "SUMMARY:Rossi Mario", "LOCATION:Studio 1", "DESCRIPTION:Controllo", "STATUS:CONFIRMED", "END:VEVENT",
                "BEGIN:VEVENT", "DTSTART;VALUE=DATE:20240116", "DTEND;VALUE=DATE:20240117",
                "SUMMARY:Ferie", "END:VEVENT",
                "BEGIN:VEVENT", "DTSTART:20240117T080000Z", "DTEND:20240117T090000Z",
                "RRULE:FREQ=WEEKLY", "SUMMARY:Riunione", "END:VEVENT",
                "END:VCALENDAR"));
            try
            {
                Calendar cal = Calendar.LoadFromFile(file);

                Assert.Empty(cal.Errors);
                // Sequence equality checks both count and order, so the RRULE event "Riunione"
                // must be absent and the other two kept in file order.
                Assert.Equal(new[] { "Rossi Mario", "Ferie" }, cal.Events.Select(e => e.Summary));
                var timed = cal.Events[0];
                Assert.Equal(new DateTime(2024, 1, 15, 8, 30, 0), timed.StartDateTime);
                Assert.Equal(DateTimeKind.Utc, timed.StartDateTime.Value.Kind);
                Assert.Equal(new DateTime(2024, 1, 15, 9, 30, 0), timed.EndDateTime);
                Assert.Equal("Studio 1", timed.Location);
                Assert.Equal("Controllo", timed.Description);
                Assert.Equal("CONFIRMED", timed.Status);
                Assert.False(timed.Recurring);
                var allDay = cal.Events[1];
                // The date-only value 20240116 must become midnight UTC. DateTime equality ignores
                // Kind, so Kind is asserted separately.
                Assert.Equal(new DateTime(2024, 1, 16), allDay.StartDateTime);
                Assert.Equal(DateTimeKind.Utc, allDay.StartDateTime.Value.Kind);
                Assert.Equal(TimeSpan.Zero, allDay.StartDateTime.Value.TimeOfDay);
                Assert.Equal(new DateTime(2024, 1, 17), allDay.EndDateTime);
            }
            finally { File.Delete(file); }
        }
    }
}
