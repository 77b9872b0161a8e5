/*
 * Inserts a new Google Calendar with the typed title and Program.timeZone, called through
 * FormNuovoTitolo.Crea. It stores the new id in newCalId and adds an id and summary row to the
 * Calendari table. A null service returns false, which makes the base form show the account-access
 * error.
 */
using Google.Apis.Calendar.v3;

namespace AgendaSync
{
    /// <summary>
    /// Crea un nuovo calendario sull'account Google e lo aggiunge all'elenco dei calendari.
    /// Chiude con Yes e l'id del calendario in newCalId.
    /// </summary>
    public partial class FormNuovoCalendario : FormNuovoTitolo
    {
        internal string newCalId;

        public FormNuovoCalendario(string email, DataSetConfigQuaderno dataSetConfigQuaderno) : base(email, dataSetConfigQuaderno, "calendario")
        {
        }

        protected override bool Crea(string titolo)
        {
            return CreaCalendario(titolo);
        }

        internal bool CreaCalendario(string titolo)
        {
            using (CalendarService service = Utili.Google.GetService(email))
            {
                if (service == null)
                {
                    return false;
                }
                var calendario = new Google.Apis.Calendar.v3.Data.Calendar();
                calendario.Summary = titolo;
                calendario.TimeZone = Program.timeZone;
                // The Execute response replaces the local object, so Id and Summary come from the
                // calendar as the service created it.
                calendario = service.Calendars.Insert(calendario).Execute();
                newCalId = calendario.Id;
                dataSetConfigQuaderno.Calendari.AddCalendariRow(calendario.Id, calendario.Summary);
                return true;
            }
        }
    }
}
