using Google.Apis.Auth.OAuth2;
using Google.Apis.Calendar.v3;
using Google.Apis.PeopleService.v1;
using Google.Apis.Services;
using Google.Apis.Util.Store;
using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace AgendaSync.Utili
{
    /// <summary>
    /// Accesso a Google Calendar e Google Contatti per account. L'accesso è quello di un programma
    /// installato: le credenziali del programma sono nel file client_secret.json di
    /// Program.pathCredenziali, i token di ogni utente nella stessa cartella, uno per e-mail.
    /// La prima volta per un'e-mail si apre il browser per il consenso; poi basta il token salvato.
    /// </summary>
    internal static class Google
    {
        internal const string FileCredenziali = "client_secret.json";

        // Un solo token per e-mail serve sia il calendario sia i contatti.
        private static readonly string[] scopes = { CalendarService.Scope.Calendar, PeopleServiceService.Scope.Contacts };

        private static BaseClientService.Initializer Autorizza(string email)
        {
            GoogleClientSecrets secrets = GoogleClientSecrets.FromFile(Path.Combine(Program.pathCredenziali, FileCredenziali));
            UserCredential credenziale = GoogleWebAuthorizationBroker.AuthorizeAsync(secrets.Secrets, scopes, email, CancellationToken.None, new FileDataStore(Program.pathCredenziali, true)).Result;
            return new BaseClientService.Initializer { HttpClientInitializer = credenziale, ApplicationName = Program.mioTitolo };
        }

        /// <summary>
        /// Servizio Google Calendar dell'account, null se l'accesso non riesce.
        /// </summary>
        internal static CalendarService GetService(string email)
        {
            try
            {
                return new CalendarService(Autorizza(email));
            }
            catch (Exception ex)
            {
                Program.logger.Error("Accesso a Google Calendar non riuscito per " + email + ": " + ex.GetBaseException().Message);
                return null;
            }
        }

        /// <summary>
        /// Servizio Google Contatti dell'account, null se l'accesso non riesce.
        /// </summary>
        internal static PeopleServiceService GetPeopleService(string email)
        {
            try
            {
                return new PeopleServiceService(Autorizza(email));
            }
            catch (Exception ex)
            {
                Program.logger.Error("Accesso a Google Contatti non riuscito per " + email + ": " + ex.GetBaseException().Message);
                return null;
            }
        }

        /// <summary>
        /// Id del calendario dell'account con quel titolo, stringa vuota se non c'è o se l'accesso
        /// non riesce.
        /// </summary>
        internal static string RecuperoIdCalendario(string email, string calendario)
        {
            try
            {
                using (CalendarService service = GetService(email))
                {
                    if (service == null)
                    {
                        return "";
                    }
                    var request = service.CalendarList.List();
                    request.ShowHidden = true;
                    var voce = request.Execute().Items.FirstOrDefault(x => x.Summary == calendario);
                    return voce?.Id ?? "";
                }
            }
            catch (Exception ex)
            {
                Program.logger.Error("Calendario " + calendario + " non recuperato per " + email + ": " + ex.Message);
                return "";
            }
        }
    }
}
