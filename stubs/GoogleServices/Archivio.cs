// Replacement for the Google servers behind Google.Apis.Calendar.v3 and Google.Apis.PeopleService.v1
// (not served by any registry here, and Google's servers cannot be reached): the local store that
// the two services of this folder work on. One folder per signed-in account under the folder named
// by the environment variable GOOGLESERVICES_STORE (else %LOCALAPPDATA%\GoogleServices), one JSON
// file per service in it. The account is the UserId of the Google.Apis.Auth UserCredential given
// to the service's Initializer, and its token must carry the service's scope, as Google asks.
using Google;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Requests;
using Google.Apis.Services;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace GoogleServices
{
    /// <summary>
    /// Store of one account for one service. Every request loads the file, works on it and saves
    /// it only when it succeeds, so a request that fails changes nothing.
    /// </summary>
    public class Archivio<TDati> where TDati : new()
    {
        public const string VariabileCartella = "GOOGLESERVICES_STORE";
        private static readonly object blocco = new object();

        private readonly string servizio;
        private readonly string scope;
        private readonly Action<TDati, string> inizializza;
        private readonly string scopeConcesso;

        public string Account { get; }

        public Archivio(BaseClientService.Initializer initializer, string servizio, string scope, Action<TDati, string> inizializza)
        {
            this.servizio = servizio;
            this.scope = scope;
            this.inizializza = inizializza;
            var credenziale = initializer.HttpClientInitializer as UserCredential;
            Account = credenziale?.UserId;
            scopeConcesso = credenziale?.Token?.Scope ?? "";
        }

        public static string Cartella
        {
            get
            {
                string cartella = Environment.GetEnvironmentVariable(VariabileCartella);
                return string.IsNullOrEmpty(cartella) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GoogleServices") : cartella;
            }
        }

        public R Esegui<R>(Func<TDati, R> operazione)
        {
            if (string.IsNullOrEmpty(Account))
            {
                throw Locale.Errore(servizio, 401, "required", "Login Required.");
            }
            if (Array.IndexOf(scopeConcesso.Split(' '), scope) < 0)
            {
                throw Locale.Errore(servizio, 403, "insufficientPermissions", "Request had insufficient authentication scopes.");
            }
            lock (blocco)
            {
                string file = Path.Combine(Cartella, Account, servizio + ".json");
                TDati dati;
                if (File.Exists(file))
                {
                    dati = JsonConvert.DeserializeObject<TDati>(File.ReadAllText(file), Locale.Impostazioni);
                }
                else
                {
                    dati = new TDati();
                    inizializza(dati, Account);
                }
                R risposta = operazione(dati);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file + ".tmp", JsonConvert.SerializeObject(dati, Formatting.Indented, Locale.Impostazioni));
                File.Copy(file + ".tmp", file, true);
                File.Delete(file + ".tmp");
                return Locale.Copia(risposta);
            }
        }
    }

    /// <summary>
    /// Every request of the two services: Execute runs it on the account's store.
    /// </summary>
    public abstract class Richiesta<TDati, TResponse> where TDati : new()
    {
        private readonly Archivio<TDati> archivio;

        protected Richiesta(Archivio<TDati> archivio)
        {
            this.archivio = archivio;
        }

        protected string Account => archivio.Account;

        public TResponse Execute()
        {
            return archivio.Esegui(Esegui);
        }

        protected abstract TResponse Esegui(TDati dati);
    }

    public static class Locale
    {
        public static readonly JsonSerializerSettings Impostazioni = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };

        /// <summary>
        /// A copy through JSON: the store never keeps a caller's object, nor hands out its own.
        /// </summary>
        public static T Copia<T>(T oggetto)
        {
            return oggetto == null ? oggetto : JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(oggetto, Impostazioni), Impostazioni);
        }

        public static GoogleApiException Errore(string servizio, int codice, string motivo, string messaggio)
        {
            return new GoogleApiException(servizio, messaggio)
            {
                HttpStatusCode = (HttpStatusCode)codice,
                Error = new RequestError
                {
                    Code = codice,
                    Message = messaggio,
                    Errors = new List<SingleError> { new SingleError { Domain = "global", Reason = motivo, Message = messaggio } }
                }
            };
        }

        public static string NuovoId()
        {
            return Guid.NewGuid().ToString("N");
        }
    }
}
