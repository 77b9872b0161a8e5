/*
 * Wraps a RestSharp client for a versioned update API: it gets the latest version of a program and
 * starts downloads of program zips, dependencies and libraries. Every public call first goes
 * through Autorizza. Autorizza logs in only when there is no token or its expiration has passed,
 * then attaches a JwtAuthenticator to the shared client. VersioneOnline reports failure by
 * returning null and setting ErrorMessage. The download methods let login exceptions reach the
 * caller, and they pass the built URI and the token to Web.DownloadFileAuth.
 */
using System;
using System.IO;
using System.Net;
using QENetUpdate.Modelli.Risposte;
using RestSharp;
using RestSharp.Authenticators;
using Richieste = QENetUpdate.Modelli.Richieste;
using Risposte = QENetUpdate.Modelli.Risposte;

namespace QENetUpdate.Utili
{
    /// <summary>
    /// Client delle API aggiornamenti di Quaderno Elettronico (come OpenApiClient di CalbeVia):
    /// versione online di un programma e download di programma, dipendenze e librerie.
    /// </summary>
    public class QEApiClient
    {
        #region private

        /// <summary>
        /// Prefix for every route: with "1" each path becomes v1/..., for example
        /// v1/servizi/autorizza.
        /// </summary>
        private const string ver = "1";
        // Lo stesso account che QEFirma passa a OpenApiClient.
        private const string apiUser = "API_USERNAME";
        private const string apiPw = "API_PASSWORD";

        /// <summary>
        /// Token and expiration from the last successful login; both are overwritten only when the
        /// server answers with 200 and a completed response.
        /// </summary>
        private string apiToken;
        private DateTime apiExpiration;

        private RestClient client;

        #endregion

        #region pubblic

        /// <summary>
        /// Set to an empty string after each success and to the failure text otherwise, so it
        /// describes only the most recent call.
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// True until the first login, because the token starts null, and after that whenever
        /// DateTime.Now passes the Expiration the server returned, compared as-is.
        /// </summary>
        public bool AutorizzazioneScaduta
        {
            get
            {
                if (String.IsNullOrEmpty(apiToken))
                    return true;

                if (DateTime.Now > apiExpiration)
                    return true;

                return false;
            }
        }

        #endregion

        public QEApiClient(string apiUrl)
        {
            this.apiExpiration = DateTime.Now;

            this.client = new RestClient(apiUrl);
            // Timeout in milliseconds, so each request through this client may take up to 60
            // seconds.
            this.client.Timeout = 60000;
        }

        /// <summary>
        /// Login: ogni errore viene lanciato come eccezione.
        /// </summary>
        private void RichiedoAutorizzazioneApi()
        {
            try
            {
                var auth = new Richieste.Autorizzazione
                {
                    Username = apiUser,
                    Password = apiPw
                };

                var authRequest = new RestRequest("v" + ver + "/servizi/autorizza", Method.POST);
                authRequest.AddJsonBody(auth);

                IRestResponse<Risposte.Autorizzazione> authResponse = this.client.Execute<Risposte.Autorizzazione>(authRequest);
                // Both conditions are needed: a 200 status and a transport that completed.
                // Anything else throws with the status description and the transport error joined
                // together.
                if (authResponse.StatusCode == HttpStatusCode.OK && authResponse.ResponseStatus == ResponseStatus.Completed)
                {
                    this.apiExpiration = authResponse.Data.Expiration;
                    this.apiToken = authResponse.Data.Token;
                    ErrorMessage = "";
                }
                else
                {
                    throw new Exception(authResponse.StatusDescription + authResponse.ErrorMessage);
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the one thrown just above, is rethrown with this
                // prefix. ErrorMessage holds the same text the caller receives.
                ErrorMessage = "Errore Autorizzazione Api Quaderno Elettronico: " + ex.Message;
                throw new Exception(ErrorMessage);
            }
        }

        private void Autorizza()
        {
            if (AutorizzazioneScaduta)
                RichiedoAutorizzazioneApi();

            // The authenticator is set after every check, even when the token is reused, so the
            // shared client always carries the current token.
            client.Authenticator = new JwtAuthenticator(this.apiToken);
        }

        /// <summary>
        /// Ultima versione online del programma con le sue librerie; null ed ErrorMessage in caso di errore.
        /// </summary>
        public UltimaVersione VersioneOnline(string eseguibile, DateTime? versioneQuaderno)
        {
            try
            {
                Autorizza();

                RestRequest request = new RestRequest("v" + ver + "/aggiornamenti/ultimaversione", Method.GET);
                request.AddParameter("eseguibile", eseguibile);
                if (versioneQuaderno.HasValue)
                    request.AddParameter("versioneQuaderno", versioneQuaderno.Value.ToString("yyyy-MM-dd"));

                IRestResponse<UltimaVersione> response = this.client.Execute<UltimaVersione>(request);
                // Data must also be non-null, so a 200 whose body did not deserialize counts as a
                // failure instead of a result.
                if (response.StatusCode == HttpStatusCode.OK && response.ResponseStatus == ResponseStatus.Completed && response.Data != null)
                {
                    ErrorMessage = "";
                    return response.Data;
                }

                ErrorMessage = "VersioneOnline " + response.StatusDescription + response.ErrorMessage;
            }
            catch (Exception ex)
            {
                // This also catches login failures from Autorizza, whose message already carries
                // the authorization prefix.
                ErrorMessage = ex.Message;
            }
            return null;
        }

        /// <summary>
        /// Avvia il download asincrono dello zip del programma: l'esito arriva da Web.DownloadFinito.
        /// </summary>
        public void Scarica(string versione, string eseguibile, string percorsoFile)
        {
            // Unlike VersioneOnline, nothing is caught here or in the other download methods, so a
            // failed login reaches the caller as an exception.
            RestRequest request = new RestRequest("v" + ver + "/aggiornamenti/scarica", Method.GET);
            request.AddParameter("versione", versione);
            request.AddParameter("eseguibile", eseguibile);
            Download(request, percorsoFile);
        }

        /// <summary>
        /// Salva la dipendenza nella cartella DOWNLOAD con il nome cercato da Funz.FindMatchingFiles.
        /// </summary>
        public void ScaricaDipendenza(int id, string nome)
        {
            RestRequest request = new RestRequest("v" + ver + "/aggiornamenti/dipendenza", Method.GET);
            request.AddParameter("id", id);
            // The file name is used as given and placed in App.quaderno.pathDownload.
            Download(request, Path.Combine(App.quaderno.pathDownload, nome));
        }

        /// <summary>
        /// Salva la libreria nella cartella DOWNLOAD, che viene aperta all'utente per estrarla ed installarla.
        /// </summary>
        public void ScaricaLibreria(int id, string titolo)
        {
            RestRequest request = new RestRequest("v" + ver + "/aggiornamenti/libreria", Method.GET);
            request.AddParameter("id", id);
            // ".zip" is appended to the title to form the file name in the download folder.
            Download(request, Path.Combine(App.quaderno.pathDownload, titolo + ".zip"));
        }

        private void Download(RestRequest request, string percorsoFile)
        {
            Autorizza();
            // BuildUri turns the route and its query parameters into an absolute URL. The token is
            // passed separately, because the client's authenticator is not involved in this call.
            Web.DownloadFileAuth(apiToken, client.BuildUri(request).ToString(), percorsoFile, true);
        }
    }
}
