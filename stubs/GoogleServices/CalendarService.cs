// Replacement for Google.Apis.Calendar.v3 (package Google.Apis.Calendar.v3, not served here, and
// Google Calendar cannot be reached): CalendarService on the served Google.Apis, with the
// resources and requests that AgendaSync calls, doing Calendar's work on the account's local
// store (Archivio.cs): ids and times given on insert, Updated and Sequence moved on update, List
// filtered and ordered, Move between calendars, calendars and ACL rules created and deleted, and
// GoogleApiException with Google's code and reason for what does not exist.
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Services;
using GoogleServices;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Google.Apis.Calendar.v3
{
    public class CalendarService : BaseClientService
    {
        public class Scope
        {
            public const string Calendar = "https://www.googleapis.com/auth/calendar";
        }

        internal readonly Archivio<ArchivioCalendari> archivio;

        public CalendarService(Initializer initializer) : base(initializer)
        {
            archivio = new Archivio<ArchivioCalendari>(initializer, Name, Scope.Calendar, ArchivioCalendari.Nuovo);
            Events = new EventsResource(this);
            CalendarList = new CalendarListResource(this);
            Calendars = new CalendarsResource(this);
            Acl = new AclResource(this);
        }

        public override string Name => "calendar";
        /// <summary>
        /// Both are empty in this stub, while Google's CalendarService names the Calendar v3
        /// endpoint here; no request of this stub goes over HTTP.
        /// </summary>
        public override string BaseUri => "";
        public override string BasePath => "";
        public override IList<string> Features => new string[0];

        public virtual EventsResource Events { get; }
        public virtual CalendarListResource CalendarList { get; }
        public virtual CalendarsResource Calendars { get; }
        public virtual AclResource Acl { get; }
    }

    public class EventsResource
    {
        private readonly CalendarService service;

        public EventsResource(CalendarService service)
        {
            this.service = service;
        }

        public virtual GetRequest Get(string calendarId, string eventId) => new GetRequest(service, calendarId, eventId);
        public virtual InsertRequest Insert(Event body, string calendarId) => new InsertRequest(service, body, calendarId);
        public virtual UpdateRequest Update(Event body, string calendarId, string eventId) => new UpdateRequest(service, body, calendarId, eventId);
        public virtual MoveRequest Move(string calendarId, string eventId, string destination) => new MoveRequest(service, calendarId, eventId, destination);
        public virtual ListRequest List(string calendarId) => new ListRequest(service, calendarId);

        public class GetRequest : Richiesta<ArchivioCalendari, Event>
        {
            private readonly string calendarId, eventId;

            public GetRequest(CalendarService service, string calendarId, string eventId) : base(service.archivio)
            {
                this.calendarId = calendarId;
                this.eventId = eventId;
            }

            /// <summary>Google writes the times in this zone; a DateTime here is local either way.</summary>
            public virtual string TimeZone { get; set; }

            protected override Event Esegui(ArchivioCalendari dati) => dati.Trova(calendarId).Evento(eventId);
        }

        public class InsertRequest : Richiesta<ArchivioCalendari, Event>
        {
            private readonly Event body;
            private readonly string calendarId;

            public InsertRequest(CalendarService service, Event body, string calendarId) : base(service.archivio)
            {
                this.body = body;
                this.calendarId = calendarId;
            }

            public enum SendUpdatesEnum { All }

            /// <summary>Who gets Google's invitation e-mails: no mail is sent from here.</summary>
            public virtual SendUpdatesEnum? SendUpdates { get; set; }

            protected override Event Esegui(ArchivioCalendari dati)
            {
                CalendarioLocale calendario = dati.Trova(calendarId);
                Event evento = Locale.Copia(body);
                if (evento.Id == null)
                {
                    evento.Id = Locale.NuovoId();
                }
                else if (calendario.Eventi.Any(x => x.Id == evento.Id))
                {
                    throw Locale.Errore("calendar", 409, "duplicate", "The requested identifier already exists.");
                }
                evento.Created = evento.Updated = DateTime.Now;
                evento.Sequence = evento.Sequence ?? 0;
                evento.EventType = evento.EventType ?? "default";
                evento.Organizer = new Event.OrganizerData { Email = calendario.Calendario.Id };
                calendario.Eventi.Add(ArchivioCalendari.Completa(evento));
                return evento;
            }
        }

        public class UpdateRequest : Richiesta<ArchivioCalendari, Event>
        {
            private readonly Event body;
            private readonly string calendarId, eventId;

            public UpdateRequest(CalendarService service, Event body, string calendarId, string eventId) : base(service.archivio)
            {
                this.body = body;
                this.calendarId = calendarId;
                this.eventId = eventId;
            }

            public enum SendUpdatesEnum { All }

            /// <summary>Who gets Google's invitation e-mails: no mail is sent from here.</summary>
            public virtual SendUpdatesEnum? SendUpdates { get; set; }

            protected override Event Esegui(ArchivioCalendari dati)
            {
                CalendarioLocale calendario = dati.Trova(calendarId);
                Event vecchio = calendario.Evento(eventId);
                Event evento = Locale.Copia(body);
                evento.Id = vecchio.Id;
                evento.Created = vecchio.Created;
                evento.Organizer = vecchio.Organizer;
                evento.EventType = evento.EventType ?? vecchio.EventType;
                evento.Updated = DateTime.Now;
                evento.Sequence = (vecchio.Sequence ?? 0) + 1;
                calendario.Eventi[calendario.Eventi.IndexOf(vecchio)] = ArchivioCalendari.Completa(evento);
                return evento;
            }
        }

        public class MoveRequest : Richiesta<ArchivioCalendari, Event>
        {
            private readonly string calendarId, eventId, destination;

            public MoveRequest(CalendarService service, string calendarId, string eventId, string destination) : base(service.archivio)
            {
                this.calendarId = calendarId;
                this.eventId = eventId;
                this.destination = destination;
            }

            protected override Event Esegui(ArchivioCalendari dati)
            {
                CalendarioLocale origine = dati.Trova(calendarId);
                Event evento = origine.Evento(eventId);
                CalendarioLocale arrivo = dati.Trova(destination);
                origine.Eventi.Remove(evento);
                evento.Organizer = new Event.OrganizerData { Email = arrivo.Calendario.Id };
                evento.Updated = DateTime.Now;
                arrivo.Eventi.Add(evento);
                return evento;
            }
        }

        public class ListRequest : Richiesta<ArchivioCalendari, Events>
        {
            /// <summary>
            /// The page size is fixed at 250, Google's default for events.list, and this
            /// ListRequest has no MaxResults to change it, unlike Google's.
            /// </summary>
            private const int MaxResults = 250;
            private readonly string calendarId;

            public ListRequest(CalendarService service, string calendarId) : base(service.archivio)
            {
                this.calendarId = calendarId;
            }

            /// <summary>
            /// Google's enum also has StartTime; this stub offers only Updated, so the list cannot
            /// be ordered by start.
            /// </summary>
            public enum OrderByEnum { Updated }

            /// <summary>Events that end after it.</summary>
            public virtual DateTime? TimeMin { get; set; }
            /// <summary>Events that start before it.</summary>
            public virtual DateTime? TimeMax { get; set; }
            /// <summary>Events changed since then.</summary>
            public virtual DateTime? UpdatedMin { get; set; }
            /// <summary>Google writes the times in this zone; a DateTime here is local either way.</summary>
            public virtual string TimeZone { get; set; }
            public virtual bool? ShowDeleted { get; set; }
            public virtual OrderByEnum? OrderBy { get; set; }
            public virtual string PageToken { get; set; }

            protected override Events Esegui(ArchivioCalendari dati)
            {
                IEnumerable<Event> eventi = dati.Trova(calendarId).Eventi;
                if (ShowDeleted != true)
                {
                    eventi = eventi.Where(x => x.Status != "cancelled");
                }
                if (TimeMin.HasValue)
                {
                    eventi = eventi.Where(x => Istante(x.End) > TimeMin.Value.ToUniversalTime());
                }
                if (TimeMax.HasValue)
                {
                    eventi = eventi.Where(x => Istante(x.Start) < TimeMax.Value.ToUniversalTime());
                }
                // Unlike Google, which with updatedMin also returns the events cancelled since
                // then whatever ShowDeleted says, this stub has already dropped them above unless
                // ShowDeleted is true.
                if (UpdatedMin.HasValue)
                {
                    eventi = eventi.Where(x => x.Updated.Value.ToUniversalTime() >= UpdatedMin.Value.ToUniversalTime());
                }
                if (OrderBy == OrderByEnum.Updated)
                {
                    eventi = eventi.OrderBy(x => x.Updated.Value.ToUniversalTime());
                }
                List<Event> tutti = eventi.ToList();
                // The page token here is the decimal index of the next event, not Google's opaque
                // string: with 600 events the first page gives 0 to 249 and token "250", a call
                // from "500" gives 500 to 599 and no token; a token not made of digits makes
                // int.Parse throw FormatException.
                int da = string.IsNullOrEmpty(PageToken) ? 0 : int.Parse(PageToken, CultureInfo.InvariantCulture);
                return new Events
                {
                    Items = tutti.Skip(da).Take(MaxResults).ToList(),
                    NextPageToken = da + MaxResults < tutti.Count ? (da + MaxResults).ToString(CultureInfo.InvariantCulture) : null
                };
            }

            /// <summary>
            /// An all-day date counts from its local midnight.
            /// </summary>
            private static DateTime Istante(EventDateTime quando)
            {
                return (quando.DateTime ?? DateTime.ParseExact(quando.Date, "yyyy-MM-dd", CultureInfo.InvariantCulture)).ToUniversalTime();
            }
        }
    }

    public class CalendarListResource
    {
        private readonly CalendarService service;

        public CalendarListResource(CalendarService service)
        {
            this.service = service;
        }

        public virtual GetRequest Get(string calendarId) => new GetRequest(service, calendarId);
        public virtual UpdateRequest Update(CalendarListEntry body, string calendarId) => new UpdateRequest(service, body, calendarId);
        public virtual ListRequest List() => new ListRequest(service);

        public class GetRequest : Richiesta<ArchivioCalendari, CalendarListEntry>
        {
            private readonly string calendarId;

            public GetRequest(CalendarService service, string calendarId) : base(service.archivio)
            {
                this.calendarId = calendarId;
            }

            protected override CalendarListEntry Esegui(ArchivioCalendari dati) => dati.Trova(calendarId).Voce();
        }

        public class UpdateRequest : Richiesta<ArchivioCalendari, CalendarListEntry>
        {
            private readonly CalendarListEntry body;
            private readonly string calendarId;

            public UpdateRequest(CalendarService service, CalendarListEntry body, string calendarId) : base(service.archivio)
            {
                this.body = body;
                this.calendarId = calendarId;
            }

            /// <summary>
            /// True: the entry's colours are the hex BackgroundColor and ForegroundColor given,
            /// else only its ColorId is taken.
            /// </summary>
            public virtual bool? ColorRgbFormat { get; set; }

            protected override CalendarListEntry Esegui(ArchivioCalendari dati)
            {
                CalendarioLocale calendario = dati.Trova(calendarId);
                calendario.Selected = body.Selected;
                calendario.ColorId = body.ColorId;
                if (ColorRgbFormat == true)
                {
                    calendario.BackgroundColor = body.BackgroundColor;
                    calendario.ForegroundColor = body.ForegroundColor;
                }
                return calendario.Voce();
            }
        }

        public class ListRequest : Richiesta<ArchivioCalendari, CalendarList>
        {
            public ListRequest(CalendarService service) : base(service.archivio)
            {
            }

            /// <summary>No entry of this store is ever hidden.</summary>
            public virtual bool? ShowHidden { get; set; }

            protected override CalendarList Esegui(ArchivioCalendari dati)
            {
                return new CalendarList { Items = dati.Calendari.Select(x => x.Voce()).ToList() };
            }
        }
    }

    public class CalendarsResource
    {
        private readonly CalendarService service;

        public CalendarsResource(CalendarService service)
        {
            this.service = service;
        }

        public virtual GetRequest Get(string calendarId) => new GetRequest(service, calendarId);
        public virtual UpdateRequest Update(Data.Calendar body, string calendarId) => new UpdateRequest(service, body, calendarId);
        public virtual InsertRequest Insert(Data.Calendar body) => new InsertRequest(service, body);
        public virtual DeleteRequest Delete(string calendarId) => new DeleteRequest(service, calendarId);

        public class GetRequest : Richiesta<ArchivioCalendari, Data.Calendar>
        {
            private readonly string calendarId;

            public GetRequest(CalendarService service, string calendarId) : base(service.archivio)
            {
                this.calendarId = calendarId;
            }

            protected override Data.Calendar Esegui(ArchivioCalendari dati) => dati.Trova(calendarId).Calendario;
        }

        public class UpdateRequest : Richiesta<ArchivioCalendari, Data.Calendar>
        {
            private readonly Data.Calendar body;
            private readonly string calendarId;

            public UpdateRequest(CalendarService service, Data.Calendar body, string calendarId) : base(service.archivio)
            {
                this.body = body;
                this.calendarId = calendarId;
            }

            protected override Data.Calendar Esegui(ArchivioCalendari dati)
            {
                CalendarioLocale calendario = dati.Trova(calendarId);
                calendario.Calendario = ArchivioCalendari.ConTitolo(body);
                calendario.Calendario.Id = calendarId;
                return calendario.Calendario;
            }
        }

        public class InsertRequest : Richiesta<ArchivioCalendari, Data.Calendar>
        {
            private readonly Data.Calendar body;

            public InsertRequest(CalendarService service, Data.Calendar body) : base(service.archivio)
            {
                this.body = body;
            }

            protected override Data.Calendar Esegui(ArchivioCalendari dati)
            {
                Data.Calendar calendar = ArchivioCalendari.ConTitolo(body);
                calendar.Id = Locale.NuovoId() + "@group.calendar.google.com";
                dati.Calendari.Add(CalendarioLocale.Crea(calendar, Account));
                return calendar;
            }
        }

        public class DeleteRequest : Richiesta<ArchivioCalendari, string>
        {
            private readonly string calendarId;

            public DeleteRequest(CalendarService service, string calendarId) : base(service.archivio)
            {
                this.calendarId = calendarId;
            }

            protected override string Esegui(ArchivioCalendari dati)
            {
                // Google deletes only secondary calendars and refuses the primary one; this stub
                // removes whichever calendar it finds, the primary included, with all its events
                // and rules.
                dati.Calendari.Remove(dati.Trova(calendarId));
                return "";
            }
        }
    }

    public class AclResource
    {
        private readonly CalendarService service;

        public AclResource(CalendarService service)
        {
            this.service = service;
        }

        public virtual ListRequest List(string calendarId) => new ListRequest(service, calendarId);
        public virtual InsertRequest Insert(AclRule body, string calendarId) => new InsertRequest(service, body, calendarId);

        public class ListRequest : Richiesta<ArchivioCalendari, Acl>
        {
            private readonly string calendarId;

            public ListRequest(CalendarService service, string calendarId) : base(service.archivio)
            {
                this.calendarId = calendarId;
            }

            protected override Acl Esegui(ArchivioCalendari dati) => new Acl { Items = dati.Trova(calendarId).Regole };
        }

        public class InsertRequest : Richiesta<ArchivioCalendari, AclRule>
        {
            private readonly AclRule body;
            private readonly string calendarId;

            public InsertRequest(CalendarService service, AclRule body, string calendarId) : base(service.archivio)
            {
                this.body = body;
                this.calendarId = calendarId;
            }

            /// <summary>Google's sharing e-mail: no mail is sent from here.</summary>
            public virtual bool? SendNotifications { get; set; }

            /// <summary>
            /// A rule is keyed by its scope: a second rule for the same scope replaces the first.
            /// </summary>
            protected override AclRule Esegui(ArchivioCalendari dati)
            {
                CalendarioLocale calendario = dati.Trova(calendarId);
                if (body.Scope == null || string.IsNullOrEmpty(body.Role))
                {
                    throw Locale.Errore("calendar", 400, "required", "Missing scope or role.");
                }
                AclRule regola = Locale.Copia(body);
                regola.Id = regola.Scope.Type + ":" + regola.Scope.Value;
                calendario.Regole.RemoveAll(x => x.Id == regola.Id);
                calendario.Regole.Add(regola);
                return regola;
            }
        }
    }
}
