// Stand-in for the web API of the signature and update services (the server that 004 CalbeVia's
// OpenApiClient calls and 002 QENetUpdate downloads from), which cannot be had here.
// It listens on http://127.0.0.1:<porta>/ with System.Net.HttpListener and keeps its state in
// memory and its files under the data folder given on the command line.
//
// How to add routes from another file (e.g. Aggiornamenti.cs), without editing this one:
//   namespace ApiServer
//   {
//       public partial class Server
//       {
//           partial void RegistraAltreRotte()
//           {
//               Aggiungi("GET", "v1/qualcosa/lista", ctx => RispondiJson(ctx, ...));
//           }
//       }
//   }
// RegistraAltreRotte is called once by the constructor, after the routes of this server.
// Every route added with Aggiungi needs "Authorization: Bearer <token>" (the token comes from
// POST v1/servizi/autorizza), unless it is added with pubblica: true. Handlers run one at a time
// under one lock, so they can use the in-memory state freely. Helpers for handlers:
//   Parametro(ctx, nome)              query string value, or null
//   LeggiJson(ctx)                    flat JSON body as a case-insensitive name -> string map
//   LeggiMultipart(ctx)               multipart/form-data body: Campi (name -> value), File (name -> bytes)
//   RispondiJson(ctx, valore)         200 with the value as JSON, names in camelCase
//   RispondiByte(ctx, byte[], tipo)   200 with raw bytes
//   RispondiErrore(ctx, stato, testo) an error status with a plain-text message
//   CartellaDati                      the data folder; each set of routes keeps a subfolder of its own
//   Indirizzo                         "http://127.0.0.1:<porta>/"
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace ApiServer
{
    public partial class Server
    {
        public delegate void Gestore(HttpListenerContext ctx);

        class Rotta
        {
            public Gestore Gestore;
            public bool Pubblica;
        }

        /// <summary>
        /// Body of a multipart/form-data request.
        /// </summary>
        public class Modulo
        {
            public Dictionary<string, string> Campi = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public Dictionary<string, byte[]> File = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        }

        readonly Dictionary<string, Rotta> rotte = new Dictionary<string, Rotta>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, DateTime> token = new Dictionary<string, DateTime>();
        readonly object blocco = new object();
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, string> account = new Dictionary<string, string>();

        static readonly JsonSerializerSettings formatoJson = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            DateFormatString = "yyyy-MM-ddTHH:mm:ss"
        };

        public string Indirizzo { get; }
        public string CartellaDati { get; }
        /// <summary>
        /// How long a token from servizi/autorizza stays valid.
        /// </summary>
        static readonly TimeSpan DurataToken = TimeSpan.FromHours(1);

        /// <summary>
        /// utentiPassword: one or more accounts, each a user name followed by its password.
        /// </summary>
        public Server(int porta, string cartellaDati, params string[] utentiPassword)
        {
            Indirizzo = "http://127.0.0.1:" + porta + "/";
            CartellaDati = Path.GetFullPath(cartellaDati);
            Directory.CreateDirectory(CartellaDati);
            for (int i = 0; i + 1 < utentiPassword.Length; i += 2)
                account[utentiPassword[i]] = utentiPassword[i + 1];
            listener.Prefixes.Add(Indirizzo);

            Aggiungi("POST", "v1/servizi/autorizza", Autorizza, pubblica: true);
            RegistraRotteFirma();
            RegistraRotteFirmaLab();
            RegistraAltreRotte();
        }

        /// <summary>
        /// Implemented by another file of this folder to add its own routes.
        /// </summary>
        partial void RegistraAltreRotte();

        public void Aggiungi(string metodo, string percorso, Gestore gestore, bool pubblica = false)
        {
            rotte[metodo.ToUpperInvariant() + " " + percorso.Trim('/')] = new Rotta { Gestore = gestore, Pubblica = pubblica };
        }

        public void Avvia()
        {
            listener.Start();
            new Thread(Ascolta) { IsBackground = true }.Start();
        }

        void Ascolta()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Servi(ctx));
            }
        }

        void Servi(HttpListenerContext ctx)
        {
            try
            {
                Rotta rotta;
                string chiave = ctx.Request.HttpMethod.ToUpperInvariant() + " " + ctx.Request.Url.AbsolutePath.Trim('/');
                if (!rotte.TryGetValue(chiave, out rotta))
                {
                    RispondiErrore(ctx, 404, "Percorso sconosciuto: " + chiave);
                    return;
                }
                lock (blocco)
                {
                    if (!rotta.Pubblica && !TokenValido(ctx.Request.Headers["Authorization"]))
                    {
                        RispondiErrore(ctx, 401, "Token assente o scaduto");
                        return;
                    }
                    rotta.Gestore(ctx);
                }
            }
            catch (Exception ex)
            {
                try { RispondiErrore(ctx, 500, ex.Message); } catch (Exception) { }
            }
            finally
            {
                try { ctx.Response.Close(); } catch (Exception) { }
            }
        }

        bool TokenValido(string intestazione)
        {
            DateTime scadenza;
            if (intestazione == null || !intestazione.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
                return false;
            return token.TryGetValue(intestazione.Substring(7).Trim(), out scadenza) && DateTime.Now < scadenza;
        }

        /// <summary>
        /// POST v1/servizi/autorizza {Username, Password} -> {token, expiration}, with local time.
        /// </summary>
        void Autorizza(HttpListenerContext ctx)
        {
            var richiesta = LeggiJson(ctx);
            string user, pw;
            richiesta.TryGetValue("Username", out user);
            richiesta.TryGetValue("Password", out pw);
            string atteso;
            if (user == null || !account.TryGetValue(user, out atteso) || pw != atteso)
            {
                RispondiErrore(ctx, 401, "Credenziali errate");
                return;
            }
            string nuovo = Guid.NewGuid().ToString("N");
            DateTime scadenza = DateTime.Now.Add(DurataToken);
            token[nuovo] = scadenza;
            RispondiJson(ctx, new { Token = nuovo, Expiration = scadenza });
        }

        #region aiuti per le rotte

        public static string Parametro(HttpListenerContext ctx, string nome)
        {
            return ctx.Request.QueryString[nome];
        }

        public static byte[] LeggiCorpo(HttpListenerContext ctx)
        {
            using (var ms = new MemoryStream())
            {
                ctx.Request.InputStream.CopyTo(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Top-level members of a JSON object body, as strings (null for JSON null).
        /// </summary>
        public static Dictionary<string, string> LeggiJson(HttpListenerContext ctx)
        {
            var ret = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string testo = Encoding.UTF8.GetString(LeggiCorpo(ctx));
            if (String.IsNullOrWhiteSpace(testo))
                return ret;
            foreach (var p in JObject.Parse(testo).Properties())
            {
                ret[p.Name] = p.Value.Type == JTokenType.Null ? null
                    : p.Value.Type == JTokenType.Date ? ((DateTime)p.Value).ToString("s")
                    : p.Value.ToString();
            }
            return ret;
        }

        public static Modulo LeggiMultipart(HttpListenerContext ctx)
        {
            var ret = new Modulo();
            string tipo = ctx.Request.ContentType ?? "";
            int pos = tipo.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (pos < 0)
                return ret;
            string confine = tipo.Substring(pos + 9).Split(';')[0].Trim().Trim('"');
            byte[] corpo = LeggiCorpo(ctx);
            byte[] separatore = Encoding.ASCII.GetBytes("--" + confine);

            int inizio = Cerca(corpo, separatore, 0);
            while (inizio >= 0)
            {
                inizio += separatore.Length;
                // "--" after the boundary closes the body
                if (inizio + 1 < corpo.Length && corpo[inizio] == '-' && corpo[inizio + 1] == '-')
                    break;
                int fine = Cerca(corpo, separatore, inizio);
                if (fine < 0)
                    break;
                int finetesta = Cerca(corpo, Encoding.ASCII.GetBytes("\r\n\r\n"), inizio);
                if (finetesta > 0 && finetesta < fine)
                {
                    string testa = Encoding.UTF8.GetString(corpo, inizio, finetesta - inizio);
                    int da = finetesta + 4;
                    // the part ends with CRLF before the next boundary
                    int lunghezza = Math.Max(0, fine - 2 - da);
                    byte[] dati = new byte[lunghezza];
                    Array.Copy(corpo, da, dati, 0, lunghezza);
                    string nome = ValoreTesta(testa, "name");
                    if (nome != null)
                    {
                        if (ValoreTesta(testa, "filename") != null)
                            ret.File[nome] = dati;
                        else
                            ret.Campi[nome] = Encoding.UTF8.GetString(dati);
                    }
                }
                inizio = fine;
            }
            return ret;
        }

        static string ValoreTesta(string testa, string nome)
        {
            foreach (var parte in testa.Split(new[] { ';', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var coppia = parte.Trim().Split(new[] { '=' }, 2);
                if (coppia.Length == 2 && coppia[0].Trim().Equals(nome, StringComparison.OrdinalIgnoreCase))
                    return coppia[1].Trim().Trim('"');
            }
            return null;
        }

        static int Cerca(byte[] dove, byte[] cosa, int da)
        {
            for (int i = da; i <= dove.Length - cosa.Length; i++)
            {
                int j = 0;
                while (j < cosa.Length && dove[i + j] == cosa[j])
                    j++;
                if (j == cosa.Length)
                    return i;
            }
            return -1;
        }

        public static void RispondiJson(HttpListenerContext ctx, object valore)
        {
            byte[] dati = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(valore, formatoJson));
            ctx.Response.StatusCode = 200;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = dati.Length;
            ctx.Response.OutputStream.Write(dati, 0, dati.Length);
        }

        public static void RispondiByte(HttpListenerContext ctx, byte[] dati, string tipo)
        {
            ctx.Response.StatusCode = 200;
            ctx.Response.ContentType = tipo;
            ctx.Response.ContentLength64 = dati.Length;
            ctx.Response.OutputStream.Write(dati, 0, dati.Length);
        }

        public static void RispondiErrore(HttpListenerContext ctx, int stato, string testo)
        {
            byte[] dati = Encoding.UTF8.GetBytes(testo);
            ctx.Response.StatusCode = stato;
            ctx.Response.ContentType = "text/plain; charset=utf-8";
            ctx.Response.ContentLength64 = dati.Length;
            ctx.Response.OutputStream.Write(dati, 0, dati.Length);
        }

        /// <summary>
        /// A file name from a request, without any folder part, so that it stays in its folder.
        /// </summary>
        public static string NomeSicuro(string nome)
        {
            return String.IsNullOrEmpty(nome) ? null : Path.GetFileName(nome.Replace('\\', '/'));
        }

        #endregion
    }
}
