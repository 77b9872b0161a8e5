/*
 * Reads an iCalendar file as text and turns each VEVENT block into an Event, collecting them in
 * Events. LoadFromFile reads the file and hands the text to ParseEvents, which cuts the text into
 * event blocks with a regex. ParseEvents then reads each property through GetPropertyFromEvent. An
 * event that throws during parsing adds its exception message to Errors instead of an entry in
 * Events, and parsing goes on with the next block.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Globalization;
using WeldaTix.iCal.DataTypes;

namespace WeldaTix.iCal
{
    public class Calendar
    {
        public List<Event> Events { get; set; } = new List<Event>();
        public List<string> Errors { get; set; } = new List<string>();

        public static Calendar LoadFromFile(string filePath)
        {
            string icsData = File.ReadAllText(filePath);

            Calendar calendar = new Calendar();

            ParseEvents(calendar, icsData);

            return calendar;
        }

        /// <summary>
        /// Empties both lists, so a parse never mixes in results from an earlier one.
        /// </summary>
        public void Clear()
        {
            Events.Clear();
            Errors.Clear();
        }

        private static void ParseEvents(Calendar calendar, string icsData)
        {
            calendar.Clear();

            // The lazy match stops at the nearest END:VEVENT, so each block is a separate match,
            // and Singleline lets the match span line breaks.
            Regex eventRegex = new Regex("BEGIN:VEVENT(?:.*?)END:VEVENT", RegexOptions.Singleline);
            MatchCollection eventMatches = eventRegex.Matches(icsData);

            DateTime startDateTime;
            DateTime endDateTime;
            string format = "yyyyMMddTHHmmssZ";
            string shortFormat = "yyyyMMdd";

            foreach (Match eventMatch in eventMatches)
            {

                try
                {
                    Event currentEvent = new Event();
                    currentEvent.Summary = GetPropertyFromEvent(eventMatch.Value, "SUMMARY");
                    currentEvent.Location = GetPropertyFromEvent(eventMatch.Value, "LOCATION");
                    currentEvent.Recurring = GetPropertyFromEvent(eventMatch.Value, "RRULE") != null;
                    // Only single events are handled; recurring events are skipped
                    if (currentEvent.Recurring) continue;

                    // Property lookup needs the colon right after the name, so a date-only start
                    // written as DTSTART;VALUE=DATE is found only by the second lookup. A start in
                    // neither form leaves StartDateTime at its default. The full format expects
                    // eight date digits, a literal T, six time digits and a trailing Z.
                    if (DateTime.TryParseExact(GetPropertyFromEvent(eventMatch.Value, "DTSTART"), format, null, DateTimeStyles.AdjustToUniversal, out startDateTime))
                    {
                        currentEvent.StartDateTime = startDateTime;
                    }

                    if (DateTime.TryParseExact(GetPropertyFromEvent(eventMatch.Value, "DTSTART;VALUE=DATE"), shortFormat, null, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out startDateTime))
                    {
                        currentEvent.StartDateTime = startDateTime;
                    }

                    if (DateTime.TryParseExact(GetPropertyFromEvent(eventMatch.Value, "DTEND"), format, null, DateTimeStyles.AdjustToUniversal, out endDateTime))
                    {
                        currentEvent.EndDateTime = endDateTime;
                    }

                    if (DateTime.TryParseExact(GetPropertyFromEvent(eventMatch.Value, "DTEND;VALUE=DATE"), shortFormat, null, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out endDateTime))
                    {
                        currentEvent.EndDateTime = endDateTime;
                    }

                    currentEvent.Description = GetPropertyFromEvent(eventMatch.Value, "DESCRIPTION");
                    currentEvent.Status = GetPropertyFromEvent(eventMatch.Value, "STATUS");

                    calendar.Events.Add(currentEvent);
                }
                catch (Exception exception)
                {
                    // Only the message is kept, and it does not say which event failed.
                    calendar.Errors.Add(exception.Message);
                }
            }
            return;
        }

        private static string GetPropertyFromEvent(string eventData, string propertyName)
        {
            // The pattern runs from the name and colon to the end of the line, and only the first
            // match in the block is used.
            Regex propertyRegex = new Regex(propertyName + ":[^\\r\\n]*");
            Match propertyMatch = propertyRegex.Match(eventData);

            if (propertyMatch.Success)
            {
                // Drops the name and colon, so an empty value gives an empty string while a
                // missing property gives null.
                return propertyMatch.Value.Substring(propertyName.Length + 1).Trim();
            }
            else
            {
                return null;
            }
        }
    }
}
