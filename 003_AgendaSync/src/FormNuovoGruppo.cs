using Google.Apis.PeopleService.v1;
using Google.Apis.PeopleService.v1.Data;

namespace AgendaSync
{
    /// <summary>
    /// Crea un nuovo gruppo di contatti sull'account Google e lo aggiunge all'elenco dei gruppi.
    /// Chiude con Yes, l'id del gruppo in idNuovoGruppo e il titolo in titoloNuovoGruppo.
    /// </summary>
    public partial class FormNuovoGruppo : FormNuovoTitolo
    {
        internal string idNuovoGruppo;
        internal string titoloNuovoGruppo;

        public FormNuovoGruppo(string email, DataSetConfigQuaderno dataSetConfigQuaderno) : base(email, dataSetConfigQuaderno, "gruppo di contatti")
        {
        }

        protected override bool Crea(string titolo)
        {
            return CreaGruppo(titolo);
        }

        internal bool CreaGruppo(string titolo)
        {
            using (PeopleServiceService service = Utili.Google.GetPeopleService(email))
            {
                if (service == null)
                {
                    return false;
                }
                var richiesta = new CreateContactGroupRequest();
                richiesta.ContactGroup = new ContactGroup();
                richiesta.ContactGroup.Name = titolo;
                ContactGroup gruppo = service.ContactGroups.Create(richiesta).Execute();
                idNuovoGruppo = gruppo.ResourceName;
                titoloNuovoGruppo = gruppo.Name;
                dataSetConfigQuaderno.Gruppi.AddGruppiRow(gruppo.ResourceName, gruppo.Name);
                return true;
            }
        }
    }
}
