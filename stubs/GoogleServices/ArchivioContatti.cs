// Replacement for the data that Google Contacts keeps for one account (see Archivio.cs): its
// contacts, with their group memberships, and its contact groups.
using Google.Apis.PeopleService.v1.Data;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace GoogleServices
{
    public class ArchivioContatti
    {
        public const string MieiContatti = "contactGroups/myContacts";

        public List<Person> Persone { get; set; } = new List<Person>();
        public List<ContactGroup> Gruppi { get; set; } = new List<ContactGroup>();

        /// <summary>
        /// A new account has the system group of its contacts.
        /// </summary>
        public static void Nuovo(ArchivioContatti dati, string account)
        {
            dati.Gruppi.Add(new ContactGroup { ResourceName = MieiContatti, Name = "myContacts" });
        }

        public Person Trova(string resourceName)
        {
            return Persone.FirstOrDefault(x => x.ResourceName == resourceName) ?? throw Locale.Errore("people", 404, "notFound", "Requested entity was not found.");
        }

        public ContactGroup Gruppo(string resourceName)
        {
            return Gruppi.FirstOrDefault(x => x.ResourceName == resourceName) ?? throw Locale.Errore("people", 404, "notFound", "Requested entity was not found.");
        }

        /// <summary>
        /// A membership names the group by its id, the resource name without "contactGroups/".
        /// </summary>
        public static string IdGruppo(string resourceName)
        {
            return resourceName.Replace("contactGroups/", "");
        }

        public static Membership Iscrizione(string resourceName)
        {
            return new Membership { ContactGroupMembership = new ContactGroupMembership { ContactGroupId = IdGruppo(resourceName) } };
        }

        public IEnumerable<Person> Membri(string resourceName)
        {
            return Persone.Where(x => x.Memberships != null && x.Memberships.Any(m => m.ContactGroupMembership?.ContactGroupId == IdGruppo(resourceName)));
        }

        /// <summary>
        /// The fields named in a mask, as "names,phoneNumbers": the People API asks for one on
        /// every read and update, and refuses a field it does not know.
        /// </summary>
        public static PropertyInfo[] Maschera(string mask)
        {
            if (string.IsNullOrWhiteSpace(mask))
            {
                throw Locale.Errore("people", 400, "invalidArgument", "personFields mask is required.");
            }
            return mask.Split(',').Select(x => x.Trim()).Select(campo => (campo.Length > 0 && campo != "resourceName" ? typeof(Person).GetProperty(char.ToUpperInvariant(campo[0]) + campo.Substring(1)) : null)
                ?? throw Locale.Errore("people", 400, "invalidArgument", "Invalid personFields mask path: \"" + campo + "\".")).ToArray();
        }

        public static Person Campi(Person da, Person a, PropertyInfo[] campi)
        {
            foreach (PropertyInfo campo in campi)
            {
                campo.SetValue(a, campo.GetValue(da));
            }
            return a;
        }
    }
}
