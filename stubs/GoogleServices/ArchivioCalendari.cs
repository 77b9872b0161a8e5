// Replacement for the data that Google Calendar keeps for one account (see Archivio.cs): its
// calendars, each with its calendar-list settings, sharing rules and events.
using Google.Apis.Calendar.v3.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GoogleServices
{
    public class ArchivioCalendari
    {
        public List<CalendarioLocale> Calendari { get; set; } = new List<CalendarioLocale>();

        /// <summary>
        /// A new account has its primary calendar, whose id and title are its e-mail.
        /// </summary>
        public static void Nuovo(ArchivioCalendari dati, string account)
        {
            dati.Calendari.Add(CalendarioLocale.Crea(new Calendar { Id = account, Summary = account, TimeZone = TimeZoneInfo.Local.Id }, account));
        }

        public CalendarioLocale Trova(string calendarId)
        {
            return Calendari.FirstOrDefault(x => x.Calendario.Id == calendarId) ?? throw Locale.Errore("calendar", 404, "notFound", "Not Found");
        }

        public static Calendar ConTitolo(Calendar body)
        {
            if (string.IsNullOrEmpty(body.Summary))
            {
                throw Locale.Errore("calendar", 400, "required", "Missing title.");
            }
            return Locale.Copia(body);
        }

        /// <summary>
        /// What Google checks and fills on every event it stores: both times given, status
        /// confirmed unless said, and each attendee's answer still awaited unless given.
        /// </summary>
        public static Event Completa(Event evento)
        {
            if (evento.Start == null || evento.End == null)
            {
                throw Locale.Errore("calendar", 400, "required", "Missing time.");
            }
            evento.Status = evento.Status ?? "confirmed";
            foreach (EventAttendee invitato in evento.Attendees ?? new List<EventAttendee>())
            {
                invitato.ResponseStatus = invitato.ResponseStatus ?? "needsAction";
            }
            return evento;
        }
    }

    public class CalendarioLocale
    {
        public Calendar Calendario { get; set; }
        public bool? Selected { get; set; }
        public string ColorId { get; set; }
        public string BackgroundColor { get; set; }
        public string ForegroundColor { get; set; }
        public List<AclRule> Regole { get; set; } = new List<AclRule>();
        public List<Event> Eventi { get; set; } = new List<Event>();

        /// <summary>
        /// The account that creates a calendar owns it and sees it selected in its list.
        /// </summary>
        public static CalendarioLocale Crea(Calendar calendario, string account)
        {
            var nuovo = new CalendarioLocale { Calendario = calendario, Selected = true };
            nuovo.Regole.Add(new AclRule { Id = "user:" + account, Role = "owner", Scope = new AclRule.ScopeData { Type = "user", Value = account } });
            return nuovo;
        }

        public Event Evento(string eventId)
        {
            return Eventi.FirstOrDefault(x => x.Id == eventId) ?? throw Locale.Errore("calendar", 404, "notFound", "Not Found");
        }

        public CalendarListEntry Voce()
        {
            return new CalendarListEntry
            {
                Id = Calendario.Id,
                Summary = Calendario.Summary,
                Description = Calendario.Description,
                Selected = Selected,
                ColorId = ColorId,
                BackgroundColor = BackgroundColor,
                ForegroundColor = ForegroundColor
            };
        }
    }
}
