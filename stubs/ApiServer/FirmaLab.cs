// Stand-in for the "firmalab" routes of the signature web API (lab sessions, called by 004
// CalbeVia's OpenApiClient). A session has a pincode; each document uploaded into it is signed at
// once by the stand-in device, which leaves one PNG per signature position ("<NomeFile>-<i>.png",
// positions as five ';'-separated numbers each). Files live under <data folder>\lab\<session id>.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace ApiServer
{
    public partial class Server
    {
        class SessioneLab
        {
            public int Id;
            public string Pincode;
            public int Licenza;
            public string Cliente;
            public List<DocumentoLab> Documenti = new List<DocumentoLab>();
        }

        /// <summary>
        /// One lab document, as listed by listafirmati.
        /// </summary>
        class DocumentoLab
        {
            public int SessioneId { get; set; }
            public string Lavoro { get; set; }
            public string NomeFile { get; set; }
            public string HashMd5 { get; set; }
            public string Titolo { get; set; }
            public string Dispositivo { get; set; }
            public string Paziente { get; set; }
            public string Mittente { get; set; }
            public string Destinatario { get; set; }
            public string Posizioni { get; set; }
            public DateTime? DataCarico { get; set; }
            public DateTime? DataScarico { get; set; }
            public DateTime? DataFirma { get; set; }
            [Newtonsoft.Json.JsonIgnore] public List<string> Firmati = new List<string>();
        }

        readonly List<SessioneLab> sessioni = new List<SessioneLab>();
        readonly Random casuale = new Random();

        void RegistraRotteFirmaLab()
        {
            Aggiungi("GET", "v1/firmalab/creasessione", CreaSessione);
            Aggiungi("POST", "v1/firmalab/carica", CaricaLab);
            Aggiungi("GET", "v1/firmalab/listafirmati", ListaFirmati);
            Aggiungi("GET", "v1/firmalab/listafirmatiperlicenza", ListaFirmatiPerLicenza);
            Aggiungi("GET", "v1/firmalab/controllosessione", ControlloSessione);
            Aggiungi("POST", "v1/firmalab/finito", FinitoLab);
            Aggiungi("POST", "v1/firmalab/scarica", ScaricaLab);
        }

        string CartellaLab(int sessioneId)
        {
            return Path.Combine(CartellaDati, "lab", sessioneId.ToString());
        }

        static bool DaScaricare(DocumentoLab doc)
        {
            return doc.DataFirma != null && doc.DataScarico == null;
        }

        SessioneLab CercaSessione(HttpListenerContext ctx)
        {
            string pincode = Parametro(ctx, "pincode");
            var sessione = sessioni.FirstOrDefault(x => x.Pincode == pincode);
            if (sessione == null)
                RispondiErrore(ctx, 404, "Sessione sconosciuta: " + pincode);
            return sessione;
        }

        /// <summary>
        /// GET creasessione?licenza=&amp;cliente= -> {pincode} of a new session.
        /// </summary>
        void CreaSessione(HttpListenerContext ctx)
        {
            int licenza;
            string cliente = Parametro(ctx, "cliente");
            if (!int.TryParse(Parametro(ctx, "licenza"), out licenza) || String.IsNullOrEmpty(cliente))
            {
                RispondiErrore(ctx, 400, "Licenza o cliente assente");
                return;
            }
            string pincode;
            do
                pincode = casuale.Next(0, 1000000).ToString("000000");
            while (sessioni.Any(x => x.Pincode == pincode));
            sessioni.Add(new SessioneLab { Id = sessioni.Count + 1, Pincode = pincode, Licenza = licenza, Cliente = cliente });
            RispondiJson(ctx, new { Pincode = pincode });
        }

        /// <summary>
        /// POST carica?pincode=, multipart: stores the document in the session; the stand-in device
        /// signs it at once.
        /// </summary>
        void CaricaLab(HttpListenerContext ctx)
        {
            var sessione = CercaSessione(ctx);
            if (sessione == null)
                return;
            var modulo = LeggiMultipart(ctx);
            Func<string, string> campo = nome => { string v; modulo.Campi.TryGetValue(nome, out v); return v; };
            string nomeFile = NomeSicuro(campo("NomeFile"));
            if (!modulo.File.ContainsKey("File") || String.IsNullOrEmpty(nomeFile))
            {
                RispondiErrore(ctx, 400, "File o NomeFile assente");
                return;
            }
            var doc = new DocumentoLab
            {
                SessioneId = sessione.Id,
                Lavoro = campo("Lavoro"),
                NomeFile = nomeFile,
                HashMd5 = campo("HashMd5"),
                Titolo = campo("Titolo"),
                Dispositivo = campo("Dispositivo"),
                Paziente = campo("Paziente"),
                Mittente = campo("Mittente"),
                Destinatario = campo("Destinatario"),
                Posizioni = campo("Posizioni"),
                DataCarico = DateTime.Now
            };
            string cartella = CartellaLab(sessione.Id);
            Directory.CreateDirectory(cartella);
            File.WriteAllBytes(Path.Combine(cartella, nomeFile), modulo.File["File"]);
            sessione.Documenti.RemoveAll(x => x.NomeFile == nomeFile);
            sessione.Documenti.Add(doc);

            int n = (doc.Posizioni ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Length / 5;
            for (int i = 0; i < n; i++)
                doc.Firmati.Add(ScriviFirma(cartella, nomeFile + "-" + i + ".png", doc.Destinatario));
            doc.DataFirma = DateTime.Now;
            RispondiJson(ctx, true);
        }

        void ListaFirmati(HttpListenerContext ctx)
        {
            var sessione = CercaSessione(ctx);
            if (sessione != null)
                RispondiJson(ctx, sessione.Documenti.Where(DaScaricare).ToList());
        }

        void ListaFirmatiPerLicenza(HttpListenerContext ctx)
        {
            string licenza = Parametro(ctx, "licenza");
            RispondiJson(ctx, sessioni.Where(x => x.Licenza.ToString() == licenza)
                .SelectMany(s => s.Documenti.Where(DaScaricare).Select(d => new { s.Pincode, d.Lavoro })).ToList());
        }

        void ControlloSessione(HttpListenerContext ctx)
        {
            var sessione = CercaSessione(ctx);
            if (sessione != null)
                RispondiJson(ctx, new { sessione.Licenza, sessione.Cliente });
        }

        /// <summary>
        /// The document a DocumentoLab body names by SessioneId and NomeFile (a signature's name
        /// "&lt;NomeFile&gt;-&lt;i&gt;.png" names its document too), with the requested file name; null and
        /// a 404 reply when there is none.
        /// </summary>
        DocumentoLab CercaDocumentoLab(HttpListenerContext ctx, out string nomeFile)
        {
            var richiesta = LeggiJson(ctx);
            string id;
            richiesta.TryGetValue("SessioneId", out id);
            richiesta.TryGetValue("NomeFile", out nomeFile);
            nomeFile = NomeSicuro(nomeFile);
            var sessione = sessioni.FirstOrDefault(x => x.Id.ToString() == id);
            string nome = nomeFile;
            var doc = sessione?.Documenti.FirstOrDefault(x => DaScaricare(x) && (x.NomeFile == nome || x.Firmati.Contains(nome)));
            if (doc == null)
                RispondiErrore(ctx, 404, "Documento sconosciuto");
            return doc;
        }

        void ScaricaLab(HttpListenerContext ctx)
        {
            string nomeFile;
            var doc = CercaDocumentoLab(ctx, out nomeFile);
            if (doc != null)
                RispondiByte(ctx, File.ReadAllBytes(Path.Combine(CartellaLab(doc.SessioneId), nomeFile)), nomeFile == doc.NomeFile ? "application/pdf" : "image/png");
        }

        /// <summary>
        /// POST finito: the document has been taken; its files are removed.
        /// </summary>
        void FinitoLab(HttpListenerContext ctx)
        {
            string nomeFile;
            var doc = CercaDocumentoLab(ctx, out nomeFile);
            if (doc == null)
                return;
            doc.DataScarico = DateTime.Now;
            foreach (var nome in doc.Firmati.Concat(new[] { doc.NomeFile }))
                File.Delete(Path.Combine(CartellaLab(doc.SessioneId), nome));
            RispondiJson(ctx, true);
        }
    }
}
