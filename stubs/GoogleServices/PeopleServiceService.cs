// Replacement for Google.Apis.PeopleService.v1 (package Google.Apis.PeopleService.v1, not served
// here, and Google Contacts cannot be reached): PeopleServiceService on the served Google.Apis,
// with the resources and requests that AgendaSync and its group form call, doing the People API's
// work on the account's local store (Archivio.cs): contacts created, read and updated through
// field masks, paged and deleted, contact groups created, listed, deleted with or without their
// contacts, members added, and GoogleApiException 404 for what does not exist.
using Google.Apis.PeopleService.v1.Data;
using Google.Apis.Services;
using GoogleServices;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Google.Apis.PeopleService.v1
{
    public class PeopleServiceService : BaseClientService
    {
        public class Scope
        {
            public const string Contacts = "https://www.googleapis.com/auth/contacts";
        }

        internal readonly Archivio<ArchivioContatti> archivio;

        public PeopleServiceService(Initializer initializer) : base(initializer)
        {
            archivio = new Archivio<ArchivioContatti>(initializer, Name, Scope.Contacts, ArchivioContatti.Nuovo);
            People = new PeopleResource(this);
            ContactGroups = new ContactGroupsResource(this);
        }

        public override string Name => "people";
        /// <summary>
        /// Empty in this stub, while the library's service uses the People API's web address as its
        /// base URI.
        /// </summary>
        public override string BaseUri => "";
        public override string BasePath => "";
        public override IList<string> Features => new string[0];

        public virtual PeopleResource People { get; }
        public virtual ContactGroupsResource ContactGroups { get; }
    }

    public class PeopleResource
    {
        private readonly PeopleServiceService service;

        public PeopleResource(PeopleServiceService service)
        {
            this.service = service;
            Connections = new ConnectionsResource(service);
        }

        public virtual ConnectionsResource Connections { get; }

        public virtual GetRequest Get(string resourceName) => new GetRequest(service, resourceName);
        public virtual CreateContactRequest CreateContact(Person body) => new CreateContactRequest(service, body);
        public virtual UpdateContactRequest UpdateContact(Person body, string resourceName) => new UpdateContactRequest(service, body, resourceName);
        public virtual DeleteContactRequest DeleteContact(string resourceName) => new DeleteContactRequest(service, resourceName);

        public class ConnectionsResource
        {
            private readonly PeopleServiceService service;

            public ConnectionsResource(PeopleServiceService service)
            {
                this.service = service;
            }

            /// <summary>resourceName is "people/me", the signed-in account.</summary>
            public virtual ListRequest List(string resourceName) => new ListRequest(service);

            public class ListRequest : Richiesta<ArchivioContatti, ListConnectionsResponse>
            {
                /// <summary>
                /// The resourceName given to List is dropped here, so the whole store is listed
                /// whatever it names, while the library puts it into the request path.
                /// </summary>
                public ListRequest(PeopleServiceService service) : base(service.archivio)
                {
                }

                public virtual string PersonFields { get; set; }
                /// <summary>From 1 to 1000 contacts a page, 100 when not given.</summary>
                public virtual int? PageSize { get; set; }
                public virtual string PageToken { get; set; }

                protected override ListConnectionsResponse Esegui(ArchivioContatti dati)
                {
                    PropertyInfo[] campi = ArchivioContatti.Maschera(PersonFields);
                    int pagina = PageSize > 0 ? System.Math.Min(PageSize.Value, 1000) : 100;
                    // Page tokens in this stub are the decimal index of the next contact, while
                    // the API's are opaque strings: with page size 100 and token "200", contacts
                    // 200 to 299 are returned, and the next token is "300" if more remain.
                    int da = string.IsNullOrEmpty(PageToken) ? 0 : int.Parse(PageToken, CultureInfo.InvariantCulture);
                    return new ListConnectionsResponse
                    {
                        Connections = dati.Persone.Skip(da).Take(pagina).Select(x => ArchivioContatti.Campi(x, new Person { ResourceName = x.ResourceName }, campi)).ToList(),
                        NextPageToken = da + pagina < dati.Persone.Count ? (da + pagina).ToString(CultureInfo.InvariantCulture) : null
                    };
                }
            }
        }

        public class GetRequest : Richiesta<ArchivioContatti, Person>
        {
            private readonly string resourceName;

            public GetRequest(PeopleServiceService service, string resourceName) : base(service.archivio)
            {
                this.resourceName = resourceName;
            }

            public virtual string PersonFields { get; set; }

            protected override Person Esegui(ArchivioContatti dati)
            {
                return ArchivioContatti.Campi(dati.Trova(resourceName), new Person { ResourceName = resourceName }, ArchivioContatti.Maschera(PersonFields));
            }
        }

        public class CreateContactRequest : Richiesta<ArchivioContatti, Person>
        {
            private readonly Person body;

            public CreateContactRequest(PeopleServiceService service, Person body) : base(service.archivio)
            {
                this.body = body;
            }

            /// <summary>
            /// A new contact belongs to the account's contacts, the system group myContacts.
            /// </summary>
            protected override Person Esegui(ArchivioContatti dati)
            {
                Person persona = Locale.Copia(body);
                persona.ResourceName = "people/c" + Locale.NuovoId();
                persona.Memberships = new List<Membership> { ArchivioContatti.Iscrizione(ArchivioContatti.MieiContatti) };
                dati.Persone.Add(persona);
                return persona;
            }
        }

        public class UpdateContactRequest : Richiesta<ArchivioContatti, Person>
        {
            private readonly Person body;
            private readonly string resourceName;

            public UpdateContactRequest(PeopleServiceService service, Person body, string resourceName) : base(service.archivio)
            {
                this.body = body;
                this.resourceName = resourceName;
            }

            /// <summary>Only the fields named here are replaced, the others stay.</summary>
            public virtual string UpdatePersonFields { get; set; }

            /// <summary>
            /// No etag is compared in this stub, while the People API refuses an update whose
            /// source etag differs from the stored contact's.
            /// </summary>
            protected override Person Esegui(ArchivioContatti dati)
            {
                return ArchivioContatti.Campi(Locale.Copia(body), dati.Trova(resourceName), ArchivioContatti.Maschera(UpdatePersonFields));
            }
        }

        public class DeleteContactRequest : Richiesta<ArchivioContatti, Empty>
        {
            private readonly string resourceName;

            public DeleteContactRequest(PeopleServiceService service, string resourceName) : base(service.archivio)
            {
                this.resourceName = resourceName;
            }

            protected override Empty Esegui(ArchivioContatti dati)
            {
                dati.Persone.Remove(dati.Trova(resourceName));
                return new Empty();
            }
        }
    }

    public class ContactGroupsResource
    {
        private readonly PeopleServiceService service;

        public ContactGroupsResource(PeopleServiceService service)
        {
            this.service = service;
            Members = new MembersResource(service);
        }

        public virtual MembersResource Members { get; }

        public virtual GetRequest Get(string resourceName) => new GetRequest(service, resourceName);
        public virtual ListRequest List() => new ListRequest(service);
        public virtual CreateRequest Create(CreateContactGroupRequest body) => new CreateRequest(service, body);
        public virtual DeleteRequest Delete(string resourceName) => new DeleteRequest(service, resourceName);

        public class GetRequest : Richiesta<ArchivioContatti, ContactGroup>
        {
            private readonly string resourceName;

            public GetRequest(PeopleServiceService service, string resourceName) : base(service.archivio)
            {
                this.resourceName = resourceName;
            }

            protected override ContactGroup Esegui(ArchivioContatti dati) => dati.Gruppo(resourceName);
        }

        public class ListRequest : Richiesta<ArchivioContatti, ListContactGroupsResponse>
        {
            public ListRequest(PeopleServiceService service) : base(service.archivio)
            {
            }

            /// <summary>
            /// Every group comes in one response with no next page token, while the API pages its
            /// groups.
            /// </summary>
            protected override ListContactGroupsResponse Esegui(ArchivioContatti dati) => new ListContactGroupsResponse { ContactGroups = dati.Gruppi };
        }

        public class CreateRequest : Richiesta<ArchivioContatti, ContactGroup>
        {
            private readonly CreateContactGroupRequest body;

            public CreateRequest(PeopleServiceService service, CreateContactGroupRequest body) : base(service.archivio)
            {
                this.body = body;
            }

            /// <summary>
            /// Names are unique among an account's groups.
            /// </summary>
            protected override ContactGroup Esegui(ArchivioContatti dati)
            {
                string nome = body.ContactGroup?.Name;
                if (string.IsNullOrWhiteSpace(nome))
                {
                    throw Locale.Errore("people", 400, "invalidArgument", "Contact group name must not be empty.");
                }
                if (dati.Gruppi.Any(x => x.Name == nome))
                {
                    throw Locale.Errore("people", 409, "alreadyExists", "Contact group name already exists.");
                }
                var gruppo = new ContactGroup { ResourceName = "contactGroups/" + Locale.NuovoId(), Name = nome };
                dati.Gruppi.Add(gruppo);
                return gruppo;
            }
        }

        public class DeleteRequest : Richiesta<ArchivioContatti, Empty>
        {
            private readonly string resourceName;

            public DeleteRequest(PeopleServiceService service, string resourceName) : base(service.archivio)
            {
                this.resourceName = resourceName;
            }

            /// <summary>True: the group's contacts are deleted with it, else they only leave it.</summary>
            public virtual bool? DeleteContacts { get; set; }

            protected override Empty Esegui(ArchivioContatti dati)
            {
                dati.Gruppi.Remove(dati.Gruppo(resourceName));
                foreach (Person persona in dati.Membri(resourceName).ToList())
                {
                    if (DeleteContacts == true)
                    {
                        dati.Persone.Remove(persona);
                    }
                    else
                    {
                        persona.Memberships = persona.Memberships.Where(x => x.ContactGroupMembership?.ContactGroupId != ArchivioContatti.IdGruppo(resourceName)).ToList();
                    }
                }
                return new Empty();
            }
        }

        public class MembersResource
        {
            private readonly PeopleServiceService service;

            public MembersResource(PeopleServiceService service)
            {
                this.service = service;
            }

            public virtual ModifyRequest Modify(ModifyContactGroupMembersRequest body, string resourceName) => new ModifyRequest(service, body, resourceName);

            public class ModifyRequest : Richiesta<ArchivioContatti, ModifyContactGroupMembersResponse>
            {
                private readonly ModifyContactGroupMembersRequest body;
                private readonly string resourceName;

                public ModifyRequest(PeopleServiceService service, ModifyContactGroupMembersRequest body, string resourceName) : base(service.archivio)
                {
                    this.body = body;
                    this.resourceName = resourceName;
                }

                /// <summary>
                /// Contacts that do not exist are passed over, the others join the group once.
                /// </summary>
                protected override ModifyContactGroupMembersResponse Esegui(ArchivioContatti dati)
                {
                    dati.Gruppo(resourceName);
                    var membri = dati.Membri(resourceName).ToList();
                    // Names with no contact are passed over without report here, while the
                    // library's response lists them as not found.
                    foreach (string nome in body.ResourceNamesToAdd ?? new List<string>())
                    {
                        Person persona = dati.Persone.FirstOrDefault(x => x.ResourceName == nome);
                        if (persona != null && !membri.Contains(persona))
                        {
                            persona.Memberships = persona.Memberships ?? new List<Membership>();
                            persona.Memberships.Add(ArchivioContatti.Iscrizione(resourceName));
                            membri.Add(persona);
                        }
                    }
                    return new ModifyContactGroupMembersResponse();
                }
            }
        }
    }
}
