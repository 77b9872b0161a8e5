// Replacement for Google.Apis.Calendar.v3.Data (package Google.Apis.Calendar.v3, not served here):
// the data classes of Google Calendar v3 with only the members that AgendaSync reads and sets,
// plus the few that the store in this folder needs to do the service's work (owner rules).
using System;
using System.Collections.Generic;

namespace Google.Apis.Calendar.v3.Data
{
    public class Event
    {
        public string Id { get; set; }
        public string Status { get; set; }
        public string Summary { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
        public EventDateTime Start { get; set; }
        public EventDateTime End { get; set; }
        public DateTime? Created { get; set; }
        public DateTime? Updated { get; set; }
        public int? Sequence { get; set; }
        public IList<string> Recurrence { get; set; }
        public string EventType { get; set; }
        public OrganizerData Organizer { get; set; }
        public IList<EventAttendee> Attendees { get; set; }
        public ExtendedPropertiesData ExtendedProperties { get; set; }

        public class OrganizerData
        {
            public string Email { get; set; }
        }

        public class ExtendedPropertiesData
        {
            public IDictionary<string, string> Shared { get; set; }
            public IDictionary<string, string> Private__ { get; set; }
        }
    }

    /// <summary>
    /// An all-day time has Date ("yyyy-MM-dd"), a timed one DateTime.
    /// </summary>
    public class EventDateTime
    {
        public string Date { get; set; }
        public DateTime? DateTime { get; set; }
        public string TimeZone { get; set; }
    }

    public class EventAttendee
    {
        public string Email { get; set; }
        public string ResponseStatus { get; set; }
    }

    /// <summary>
    /// Unlike Google's Events, this class has no NextSyncToken, so a list here can be resumed only
    /// by page token, never by sync token.
    /// </summary>
    public class Events
    {
        public IList<Event> Items { get; set; }
        public string NextPageToken { get; set; }
    }

    public class Calendar
    {
        public string Id { get; set; }
        public string Summary { get; set; }
        public string Description { get; set; }
        public string TimeZone { get; set; }
    }

    public class CalendarListEntry
    {
        public string Id { get; set; }
        public string Summary { get; set; }
        public string Description { get; set; }
        public bool? Selected { get; set; }
        public string ColorId { get; set; }
        public string BackgroundColor { get; set; }
        public string ForegroundColor { get; set; }
    }

    public class CalendarList
    {
        public IList<CalendarListEntry> Items { get; set; }
    }

    public class AclRule
    {
        public string Id { get; set; }
        public string Role { get; set; }
        public ScopeData Scope { get; set; }

        public class ScopeData
        {
            public string Type { get; set; }
            public string Value { get; set; }
        }
    }

    public class Acl
    {
        public IList<AclRule> Items { get; set; }
    }
}
