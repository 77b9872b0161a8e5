/*
 * Wraps a versioned REST service with one RestClient and a cached JWT. Each call from GetGuid
 * onward first reads AutorizzazioneScaduta and, if the token is missing or past its expiry, calls
 * RichiedoAutorizzazioneApi. It then sets a JwtAuthenticator on the shared client and sends its
 * request to a route made of "v" plus the ver argument. Success clears ErrorMessage and returns
 * data; an HTTP failure stores status text in ErrorMessage and returns null, false, an empty
 * string or an empty list. Exceptions are rethrown with a prefix, except in Scarica and
 * ScaricaLab, which return false. Token, expiry, authenticator and ErrorMessage are instance state
 * that all calls share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RestSharp;
using CalbeVia.Modelli;
using RestSharp.Authenticators;
using System.IO;
using System.Net;

namespace CalbeVia
{
    public class OpenApiClient
    {
        #region private

        /// <summary>
        /// Base address of the RestClient; every route below is relative to it, e.g.
        /// "v2/servizi/autorizza" when ver is "2".
        /// </summary>
        private string apiUrl;
        private string apiUser;
        private string apiPw;
        /// <summary>
        /// JWT from the last successful authorization. It is empty until the first call, which
        /// makes AutorizzazioneScaduta true and forces a login.
        /// </summary>
        private string apiToken;
        /// <summary>
        /// Expiry reported by the server and compared with local DateTime.Now. The constructor
        /// starts it at construction time, so it is already due.
        /// </summary>
        private DateTime apiExpiration;

        /// <summary>
        /// Single RestClient reused by every call. Its Authenticator is replaced before each
        /// request, so the request carries whatever token is current at that moment.
        /// </summary>
        private RestSharp.RestClient client;

        #endregion

        #region pubblic

        public RestSharp.RestRequestAsyncHandle handle;

        /// <summary>
        /// Outcome text of the most recent call: empty after success, status and error text after
        /// failure. Each call overwrites it, so read it right after the call it describes.
        /// </summary>
        public string ErrorMessage { get; set; }
        /// <summary>
        /// True when no token is held or the local clock is past apiExpiration. A token is
        /// therefore used right up to its expiry instant, with no margin.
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

        /// <summary>
        /// Sets the process-wide TLS choice to 1.2 or 1.1, which affects every ServicePointManager
        /// connection in the process, not only this client. Credentials are only stored here; no
        /// request is sent until the first API method runs.
        /// </summary>
        public OpenApiClient(string apiUrl, string apiUser, string apiPw)
        {
            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11;

            this.apiUrl = apiUrl;
            this.apiUser = apiUser;
            this.apiPw = apiPw;

            this.apiExpiration = DateTime.Now;

            this.client = new RestSharp.RestClient(this.apiUrl);
            // 60000 ms, so each request may take up to 60 seconds.
            this.client.Timeout = 60000;
       }

        /// <summary>
        /// Posts the stored credentials as JSON and, on a 200 with a completed transfer, caches the
        /// token and expiry. It returns true or throws. Its own catch adds the authorization
        /// prefix, so callers wrap it once more, e.g. a status text of Unauthorized reaches the
        /// caller as "Errore Api Quaderno Elettronico: Errore Autorizzazione Api Quaderno
        /// Elettronico: Unauthorized".
        /// </summary>
        public bool RichiedoAutorizzazioneApi(string ver)
        {
            bool ret = false;

            try
            {
                var auth = new Autenticazione
                {
                    Username = this.apiUser,
                    Password = this.apiPw
                };

                // The route is "v" plus ver, e.g. ver "1" gives v1/servizi/autorizza relative to
                // apiUrl.
                var authRequest = new RestRequest("v" + ver + "/servizi/autorizza", Method.POST);
                authRequest.AddJsonBody(auth);

                // Execute reports HTTP and transport problems in the response instead of throwing;
                // status and transfer state are checked below.
                IRestResponse<AuthToken> authResponse = this.client.Execute<AuthToken>(authRequest);
                if (authResponse.StatusCode == HttpStatusCode.OK && authResponse.ResponseStatus == ResponseStatus.Completed)
                {
                    // Token and expiry are replaced together, so AutorizzazioneScaduta always
                    // judges the token it belongs to.
                    this.apiExpiration = authResponse.Data.Expiration;
                    this.apiToken = authResponse.Data.Token;
                    ret = true;
                    ErrorMessage = "";
                }
                else
                {
                    ErrorMessage = authResponse.StatusDescription + authResponse.ErrorMessage;
                    // Because this throw sits inside the try, the catch below catches it and adds
                    // the authorization prefix to it too.
                    throw new Exception(ErrorMessage ?? "RichiedoAutorizzazioneApi");
                }
            }
            catch (Exception ex)
            {
                // Only ex.Message is kept; the original exception is not attached as
                // InnerException.
                throw new Exception("Errore Autorizzazione Api Quaderno Elettronico: " + ex.Message);
            }

            return ret;
        }

        #region GarvoNix Dottori

        /// <summary>
        /// Returns the Accesso for a licence and device model. It returns null with ErrorMessage
        /// set when the server answers other than a completed 200; exceptions are rethrown with the
        /// API prefix.
        /// </summary>
        public Accesso GetGuid(string ver, int licenza, string dispositivo)
        {
            Accesso ret = null;

            try
            {
                // Logs in again only when the cached token is missing or expired; otherwise the
                // existing token is reused.
                if (AutorizzazioneScaduta)
                {
                    if (!RichiedoAutorizzazioneApi(ver))
                    {
                        throw new Exception("Errore nella richiesta di autorizzazione alle API Quaderno Elettronico!");
                    }
                }

                // Rebuilt on every call so that the token just renewed by any method is the one
                // attached. It stays on the shared client afterwards.
                client.Authenticator = new JwtAuthenticator(this.apiToken);

                RestRequest request = new RestRequest("v" + ver + "/firma/getguid", Method.GET);
                // On a GET these parameters go into the query string, e.g. licenza=5&modello=X for
                // licenza 5 and model X.
                request.AddParameter("licenza", licenza);
                request.AddParameter("modello", dispositivo);

                IRestResponse<Accesso> response = this.client.Execute<Accesso>(request);
                // Success needs both a 200 status and a completed transfer; anything else goes to
                // the else branch and leaves ret null.
                if (response.StatusCode == HttpStatusCode.OK && response.ResponseStatus == ResponseStatus.Completed)
                {
                    ret = response.Data;
                    ErrorMessage = "";
                }
                else
                {
                    ErrorMessage = "GetGuid " + response.StatusDescription + response.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Errore Api Quaderno Elettronico: " + ex.Message);
            }

            return ret;
        }
        /// <summary>
        /// Same flow as GetGuid, sent to firma/generalinkaccesso with the same licenza and modello
        /// query parameters. Null means failure, and ErrorMessage then starts with LinkAccesso.
        /// </summary>
        public Accesso LinkAccesso(string ver, int licenza, string dispositivo)
        {
            Accesso ret = null;

            try
            {
                if (AutorizzazioneScaduta)
                {
                    if (!RichiedoAutorizzazioneApi(ver))
                    {
                        throw new Exception("Errore nella richiesta di autorizzazione alle API Quaderno Elettronico!");
                    }
                }

                client.Authenticator = new JwtAuthenticator(this.apiToken);

                RestRequest request = new RestRequest("v" + ver + "/firma/generalinkaccesso", Method.GET);
                request.AddParameter("licenza", licenza);
                request.AddParameter("modello", dispositivo);

                IRestResponse<Accesso> response = this.client.Execute<Accesso>(request);
                if (response.StatusCode == HttpStatusCode.OK && response.ResponseStatus == ResponseStatus.Completed)
                {
                    ret = response.Data;
                    ErrorMessage = "";
                }
                else
                {
                    ErrorMessage = "LinkAccesso " + response.StatusDescription + response.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Errore Api Quaderno Elettronico: " + ex.Message);
            }

            return ret;
        }
        /// <summary>
        /// Uploads a document as multipart form data: the scalar fields of doc become form fields
        /// and the file at doc.File becomes the PDF part. Returns true only on a 200 with a
        /// completed transfer; otherwise false with ErrorMessage set.
        /// </summary>
        public bool Carica(string ver, DocumentoConFile doc)
        {
            bool ret = false;

            try
            {
                if (AutorizzazioneScaduta)
                {
                    if (!RichiedoAutorizzazioneApi(ver))
                    {
                        throw new Exception("Errore nella richiesta di autorizzazione alle API Quaderno Elettronico!");
                    }
                }

                client.Authenticator = new JwtAuthenticator(this.apiToken);

                RestRequest request = new RestRequest("v" + ver + "/firma/carica", Method.POST);
                // With a file attached, these POST parameters are sent as form fields beside the
                // file part, not in the query string.
                request.AddParameter("AbilitaAllegati", doc.AbilitaAllegati);
                request.AddParameter("Licenza", doc.Licenza);
                request.AddParameter("Codpaz", doc.Codpaz);
                request.AddParameter("NomeFile", doc.NomeFile);
                request.AddParameter("Titolo", doc.Titolo);
                request.AddParameter("Motivo", doc.Motivo);
                request.AddParameter("Posizioni", doc.Posizioni);
                request.AddParameter("Nominativi", doc.Nominativi);
                request.AddParameter("Guid", doc.Guid);
                request.AddParameter("HashMd5", doc.HashMd5);
                // AddFile takes a path and reads the file from disk; the part is labelled
                // application/pdf whatever the file holds.
                request.AddFile("File", doc.File, "application/pdf");
                request.AddHeader("Content-Type", "multipart/form-data");

                IRestResponse response = this.client.Execute(request);
                if (response.StatusCode == HttpStatusCode.OK && response.ResponseStatus == ResponseStatus.Completed)
                {
                    ret = true;
                    ErrorMessage = "";
                }
                else
                {
                    // ErrorException is appended as well, so transport failures include the
                    // exception text. A 400 also appends the response body on a new line, e.g.
                    // "Carica Bad Request" followed by the server's message.
                    ErrorMessage = "Carica " + response.StatusDescription + response.ErrorException + response.ErrorMessage;
                    if (response.StatusCode == HttpStatusCode.BadRequest) ErrorMessage += Environment.NewLine + response.Content;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Errore Api Quaderno Elettronico: " + ex.Message);
            }

            return ret;
        }
        /// <summary>
        /// Posts doc as JSON to firma/pronto and returns the strings in the reply as an array, or
        /// null with ErrorMessage set when the call does not succeed.
        /// </summary>
        public string[] Pronto(string ver, Documento doc)
        {
            string[] ret = null;

            try
            {
                if (AutorizzazioneScaduta)
                {
                    if (!RichiedoAutorizzazioneApi(ver))
                    {
                        throw new Exception("Errore nella richiesta di autorizzazione alle API Quaderno Elettronico!");
                    }
                }

                client.Authenticator = new JwtAuthenticator(this.apiToken);

                RestRequest request = new RestRequest("v" + ver + "/firma/pronto", Method.POST);
                request.AddJsonBody(doc);

                IRestResponse<List<string>> response = this.client.Execute<List<string>>(request);
                if (response.StatusCode == HttpStatusCode.OK && response.ResponseStatus == ResponseStatus.Completed)
                {
                    // An empty list from the server becomes an empty array, so a null return from
                    // this method means the request failed.
                    ret = response.Data.ToArray();
                    ErrorMessage = "";
                }
                else
                {
                    ErrorMessage = "Pronto " + response.StatusDescription + response.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Errore Api Quaderno Elettronico: " + ex.Message);
            }

            return ret;
        }
        /// <summary>
        /// Posts doc as JSON to firma/finito. The response body is ignored; only status and
        /// transfer state decide the boolean.
        /// </summary>
        public bool Finito(string ver, Documento doc)
        {
            bool ret = false;

            try
            {
                if (AutorizzazioneScaduta)
                {
                    if (!RichiedoAutorizzazioneApi(ver))
                    {
                        throw new Exception("Errore nella richiesta di autorizzazione alle API Quaderno Elettronico!");
                    }
                }

                client.Authenticator = new JwtAuthenticator(this.apiToken);

                RestRequest request = new RestRequest("v" + ver + "/firma/finito", Method.POST);
                request.AddJsonBody(doc);

                IRestResponse response = this.client.Execute(request);
                if (response.StatusCode == HttpStatusCode.OK && response.ResponseStatus == ResponseStatus.Completed)
                {
                    ret = true;
                    ErrorMessage = "";
                }
                else
                {
                    ErrorMessage = "Finito " + response.StatusDescription + response.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Errore Api Quaderno Elettronico: " + ex.Message);
            }

            return ret;
        }
        /// <summary>
        /// Downloads the file for doc and writes it to fullPath. Unlike most methods here, it does
        /// not throw: every failure, including one during authorization or while writing the file,
        /// returns false with ErrorMessage set, so callers must check the result.
        /// </summary>
        public bool Scarica(string ver, Documento doc, string fullPath)
        {
            try
            {
                if (AutorizzazioneScaduta)
                {
                    if (!RichiedoAutorizzazioneApi(ver))
                    {
                        throw new Exception("Errore nella richiesta di autorizzazione alle API Quaderno Elettronico!");
                    }
                }

                client.Authenticator = new JwtAuthenticator(this.apiToken);

                RestRequest request = new RestRequest("v" + ver + "/firma/scarica", Method.POST);
                request.AddJsonBody(doc);

                IRestResponse response = this.client.Execute(request);

                // Only the status code is checked here, not ResponseStatus; any non-null RawBytes
                // on a 200 counts as the file.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    if (response.RawBytes != null)
                    {
                        // WriteAllBytes creates the file, or overwrites one already at fullPath. A
                        // missing directory or a locked file throws, and the catch turns that into
                        // false.
                        System.IO.File.WriteAllBytes(fullPath, response.RawBytes);
                        ErrorMessage = "";
                        return true;
                    }
                }

                // Reached both for answers other than 200 and for a 200 without raw bytes.
                ErrorMessage = "Scarica " + response.StatusDescription + response.ErrorMessage;
                return false;
            }
            catch (Exception ex)
            {
                ErrorMessage = "Errore Api Quaderno Elettronico: " + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Posts doc as JSON to firma/annulla and reports success as true. Any other outcome leaves
        /// false, with ErrorMessage starting with Annulla.
        /// </summary>
        public bool Annulla(string ver, Documento doc)
        {
            bool ret = false;

            try
            {
                if (AutorizzazioneScaduta)
                {
                    if (!RichiedoAutorizzazioneApi(ver))
                    {
                        throw new Exception("Errore nella richiesta di autorizzazione alle API Quaderno Elettronico!");
                    }
                }

                client.Authenticator = new JwtAuthenticator(this.apiToken);

                RestRequest request = new RestRequest("v" + ver + "/firma/annulla", Method.POST);
                request.AddJsonBody(doc);

                IRestResponse response = this.client.Execute(request);
                if (response.StatusCode == HttpStatusCode.OK && response.ResponseStatus == ResponseStatus.Completed)
                {
                    ret = true;
                    ErrorMessage = "";
                }
                else
                {
                    ErrorMessage = "Annulla " + response.StatusDescription + response.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Errore Api Quaderno Elettronico: " + ex.Message);
            }

            return ret;
        }
        /// <summary>
        /// Sends licenza and guid as query parameters of a GET to firma/disassocia. Returns true on
        /// a 200 with a completed transfer, otherwise false with ErrorMessage set.
        /// </summary>
        public bool Disassocia(string ver, int licenza, string guid)
        {
            bool ret = false;

            try
            {
                if (AutorizzazioneScaduta)
                {
                    if (!RichiedoAutorizzazioneApi(ver))
                    {
                        throw new Exception("Errore nella richiesta di autorizzazione alle API Quaderno Elettronico!");
                    }
                }

                client.Authenticator = new JwtAuthenticator(this.apiToken);

                RestRequest request = new RestRequest("v" + ver + "/firma/disassocia", Method.GET);
                request.AddParameter("licenza", licenza);
                request.AddParameter("guid", guid);

                IRestResponse response = this.client.Execute(request);
                if (response.StatusCode == HttpStatusCode.OK && response.ResponseStatus == ResponseStatus.Completed)
                {
                    ret = true;
                    ErrorMessage = "";
                }
                else
                {
                    ErrorMessage = "Disassocia " + response.StatusDescription + response.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Errore Api Quaderno Elettronico: " + ex.Message);
            }

            return ret;
        }
        /// <summary>
        /// Returns the devices for a licence. On failure the initial empty list is returned, so an
        /// empty result alone does not tell failure from having no devices; check ErrorMessage.
        /// </summary>
        public List<Dispositivi> ListaDispositivi(string ver, int licenza)
        {
            List<Dispositivi> ret = new List<Dispositivi>();

            try
            {
                if (AutorizzazioneScaduta)
                {
                    if (!RichiedoAutorizzazioneApi(ver))
                    {
                        throw new Exception("Errore nella richiesta di autorizzazione alle API Quaderno Elettronico!");
                    }
                }

                client.Authenticator = new JwtAuthenticator(this.apiToken);

                RestRequest request = new RestRequest("v" + ver + "/firma/ListaDispositivi", Method.GET);
                request.AddParameter("licenza", licenza);

                IRestResponse<List<Dispositivi>> response = this.client.Execute<List<Dispositivi>>(request);
                if (response.StatusCode == HttpStatusCode.OK && response.ResponseStatus == ResponseStatus.Completed)
                {
                    // Replaces the empty starting list with the deserialized one.
                    ret = response.Data;
                    ErrorMessage = "";
                }
                else
                {
                    ErrorMessage = "ListaDispositivi " + response.StatusDescription + response.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Errore Api Quaderno Elettronico: " + ex.Message);
            }

            return ret;
        }

        #endregion

        #region LAB

        /// <summary>
        /// Opens a lab session for licenza and cliente and returns its pincode. On failure it
        /// returns an empty string with ErrorMessage set.
        /// </summary>
        public string CreaSessioneLab(string ver, int licenza, string cliente)
        {
            string ret = "";

            try
            {
                if (AutorizzazioneScaduta)
                {
                    if (!RichiedoAutorizzazioneApi(ver))
                    {
                        throw new Exception("Errore nella richiesta di autorizzazione alle API Quaderno Elettronico!");
                    }
                }

                client.Authenticator = new JwtAuthenticator(this.apiToken);



                // cliente is escaped, so a name containing &, =, # or spaces reaches the server whole.
                RestRequest request = new RestRequest(string.Format("v{0}/firmalab/creasessione?licenza={1}&cliente={2}",ver,licenza, Uri.EscapeDataString(cliente)), Method.GET);

                IRestResponse<Sessione> response = this.client.Execute<Sessione>(request);
                if (response.StatusCode == HttpStatusCode.OK && response.ResponseStatus == ResponseStatus.Completed)
                {
                    // Only Pincode is read from the Sessione body.
                    ret = response.Data.Pincode;
                    ErrorMessage = "";
                }
                else
                {
                    // As in Carica, the failure text includes ErrorException and, for a 400, the
                    // server's body.
                    ErrorMessage = "CreaSessioneLab " + response.StatusDescription + response.ErrorException + response.ErrorMessage;
                    if (response.StatusCode == HttpStatusCode.BadRequest) ErrorMessage += Environment.NewLine + response.Content;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Errore Api Quaderno Elettronico: " + ex.Message);
            }

            return ret;
        }

        /// <summary>
        /// Uploads a lab document into the session named by pincode as multipart form data. It
        /// sends the text fields of doc plus the PDF read from doc.Path, and returns true only on a
        /// completed 200.
        /// </summary>
        public bool CaricaDocLab(string ver, DocumentoLabConFile doc, string pincode)
        {
            bool ret = false;

            try
            {
                if (AutorizzazioneScaduta)
                {
                    if (!RichiedoAutorizzazioneApi(ver))
                    {
                        throw new Exception("Errore nella richiesta di autorizzazione alle API Quaderno Elettronico!");
                    }
                }

                client.Authenticator = new JwtAuthenticator(this.apiToken);

                // The pincode travels in the query string, while the document fields below go in
                // the form body.
                RestRequest request = new RestRequest("v" + ver + "/firmalab/carica?pincode=" + pincode, Method.POST);
                request.AddParameter("Lavoro", doc.Lavoro);
                request.AddParameter("NomeFile", doc.NomeFile);
                request.AddParameter("Titolo", doc.Titolo);
                request.AddParameter("Dispositivo", doc.Dispositivo);
                request.AddParameter("Paziente", doc.Paziente);
                request.AddParameter("Mittente", doc.Mittente);
                request.AddParameter("Destinatario", doc.Destinatario);
                request.AddParameter("Posizioni", doc.Posizioni);
                request.AddParameter("HashMd5", doc.HashMd5);
                // Path must name a readable local file; the part is sent as application/pdf.
                request.AddFile("File", doc.Path, "application/pdf");
                request.AddHeader("Content-Type", "multipart/form-data");

                IRestResponse response = this.client.Execute(request);
                if (response.StatusCode == HttpStatusCode.OK && response.ResponseStatus == ResponseStatus.Completed)
                {
                    ret = true;
                    ErrorMessage = "";
                }
                else
                {
                    ErrorMessage = "CaricaDocLab " + response.StatusDescription + response.ErrorException + response.ErrorMessage;
                    if (response.StatusCode == HttpStatusCode.BadRequest) ErrorMessage += Environment.NewLine + response.Content;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Errore Api Quaderno Elettronico: " + ex.Message);
            }

            return ret;
        }
        /// <summary>
        /// Lists the lab documents of one session by pincode; the other overload lists DocFirmati
        /// by licence. Both use the same ErrorMessage prefix, so the message alone does not show
        /// which overload failed.
        /// </summary>
        public List<DocumentoLabConFile> ListaFirmatiLab(string ver, string pincode)
        {
            List<DocumentoLabConFile> ret = new List<DocumentoLabConFile>();

            try
            {
                if (AutorizzazioneScaduta)
                {
                    if (!RichiedoAutorizzazioneApi(ver))
                    {
                        throw new Exception("Errore nella richiesta di autorizzazione alle API Quaderno Elettronico!");
                    }
                }

                client.Authenticator = new JwtAuthenticator(this.apiToken);

                RestRequest request = new RestRequest("v" + ver + "/firmalab/listafirmati?pincode=" + pincode, Method.GET);

                IRestResponse<List<DocumentoLabConFile>> response = this.client.Execute<List<DocumentoLabConFile>>(request);
                if (response.StatusCode == HttpStatusCode.OK && response.ResponseStatus == ResponseStatus.Completed)
                {
                    // Replaces the empty starting list, so on failure callers get an empty list
                    // rather than null.
                    ret = response.Data;
                    ErrorMessage = "";
                }
                else
                {
                    ErrorMessage = "ListaFirmatiLab " + response.StatusDescription + response.ErrorException + response.ErrorMessage;
                    if (response.StatusCode == HttpStatusCode.BadRequest) ErrorMessage += Environment.NewLine + response.Content;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Errore Api Quaderno Elettronico: " + ex.Message);
            }

            return ret;
        }

        /// <summary>
        /// Lists pincode and work pairs for a whole licence from firmalab/listafirmatiperlicenza.
        /// An empty list is returned on failure as well as when there are none.
        /// </summary>
        public List<DocFirmati> ListaFirmatiLab(string ver, int licenza)
        {
            List<DocFirmati> ret = new List<DocFirmati>();

            try
            {
                if (AutorizzazioneScaduta)
                {
                    if (!RichiedoAutorizzazioneApi(ver))
                    {
                        throw new Exception("Errore nella richiesta di autorizzazione alle API Quaderno Elettronico!");
                    }
                }

                client.Authenticator = new JwtAuthenticator(this.apiToken);

                // licenza is an int formatted straight into the query string, e.g. ver "2" and
                // licenza 7 give v2/firmalab/listafirmatiperlicenza?licenza=7.
                RestRequest request = new RestRequest(string.Format("v{0}/firmalab/listafirmatiperlicenza?licenza={1}",ver,licenza), Method.GET);

                IRestResponse<List<DocFirmati>> response = this.client.Execute<List<DocFirmati>>(request);
                if (response.StatusCode == HttpStatusCode.OK && response.ResponseStatus == ResponseStatus.Completed)
                {
                    ret = response.Data;
                    ErrorMessage = "";
                }
                else
                {
                    ErrorMessage = "ListaFirmatiLab " + response.StatusDescription + response.ErrorException + response.ErrorMessage;
                    if (response.StatusCode == HttpStatusCode.BadRequest) ErrorMessage += Environment.NewLine + response.Content;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Errore Api Quaderno Elettronico: " + ex.Message);
            }

            return ret;
        }

        /// <summary>
        /// Looks up the session for pincode and returns its licence and client. It returns null
        /// with ErrorMessage set when the server does not answer with a completed 200.
        /// </summary>
        public SessioneLab ControlloSessioneLab(string ver, string pincode)
        {
            SessioneLab ret = null;

            try
            {
                if (AutorizzazioneScaduta)
                {
                    if (!RichiedoAutorizzazioneApi(ver))
                    {
                        throw new Exception("Errore nella richiesta di autorizzazione alle API Quaderno Elettronico!");
                    }
                }

                client.Authenticator = new JwtAuthenticator(this.apiToken);

                RestRequest request = new RestRequest("v" + ver + "/firmalab/controllosessione?pincode=" + pincode, Method.GET);

                IRestResponse<SessioneLab> response = this.client.Execute<SessioneLab>(request);
                if (response.StatusCode == HttpStatusCode.OK && response.ResponseStatus == ResponseStatus.Completed)
                {
                    ret = response.Data;
                    ErrorMessage = "";
                }
                else
                {
                    ErrorMessage = "ControlloSessioneLab " + response.StatusDescription + response.ErrorException + response.ErrorMessage;
                    if (response.StatusCode == HttpStatusCode.BadRequest) ErrorMessage += Environment.NewLine + response.Content;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Errore Api Quaderno Elettronico: " + ex.Message);
            }

            return ret;
        }

        /// <summary>
        /// Posts a DocumentoLab as JSON to firmalab/finito; only status and transfer state decide
        /// the result. Unlike the other lab calls, its failure text leaves out ErrorException and
        /// the 400 body.
        /// </summary>
        public bool FinitoLab(string ver, DocumentoLab doc)
        {
            bool ret = false;

            try
            {
                if (AutorizzazioneScaduta)
                {
                    if (!RichiedoAutorizzazioneApi(ver))
                    {
                        throw new Exception("Errore nella richiesta di autorizzazione alle API Quaderno Elettronico!");
                    }
                }

                client.Authenticator = new JwtAuthenticator(this.apiToken);

                RestRequest request = new RestRequest("v" + ver + "/firmalab/finito", Method.POST);
                request.AddJsonBody(doc);

                IRestResponse response = this.client.Execute(request);
                if (response.StatusCode == HttpStatusCode.OK && response.ResponseStatus == ResponseStatus.Completed)
                {
                    ret = true;
                    ErrorMessage = "";
                }
                else
                {
                    ErrorMessage = "FinitoLab " + response.StatusDescription + response.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Errore Api Quaderno Elettronico: " + ex.Message);
            }

            return ret;
        }
        /// <summary>
        /// Lab counterpart of Scarica: posts doc as JSON and writes a 200 body to destPath,
        /// overwriting any file there. Every failure becomes false with ErrorMessage set instead of
        /// an exception.
        /// </summary>
        public bool ScaricaLab(string ver, DocumentoLab doc, string destPath)
        {
            try
            {
                if (AutorizzazioneScaduta)
                {
                    if (!RichiedoAutorizzazioneApi(ver))
                    {
                        throw new Exception("Errore nella richiesta di autorizzazione alle API Quaderno Elettronico!");
                    }
                }

                client.Authenticator = new JwtAuthenticator(this.apiToken);

                RestRequest request = new RestRequest("v" + ver + "/firmalab/scarica", Method.POST);
                request.AddJsonBody(doc);

                IRestResponse response = this.client.Execute(request);

                // As in Scarica, only the status code is checked; a 200 with no raw bytes falls
                // through to the failure message below.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    if (response.RawBytes != null)
                    {
                        System.IO.File.WriteAllBytes(destPath, response.RawBytes);
                        ErrorMessage = "";
                        return true;
                    }
                }

                ErrorMessage = "ScaricaLab " + response.StatusDescription + response.ErrorMessage;
                return false;
            }
            catch (Exception ex)
            {
                ErrorMessage = "Errore Api Quaderno Elettronico: " + ex.Message;
                return false;
            }
        }

        #endregion
    }
}
