// Stand-in for the "firma" routes of the signature web API (tablet pairing and remote signing,
// called by 004 CalbeVia's OpenApiClient), and a plain stand-in for the tablets and phones
// themselves: opening a pairing link pairs the device that asked for it, and an uploaded
// document is signed at once by the device, which leaves one PNG per signature position.
// Files live under <data folder>\firma\<licenza>\<codpaz>.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;

namespace ApiServer
{
    public partial class Server
    {
        /// <summary>
        /// A tablet of a licence: pending (Id null) until its pairing link is opened.
        /// </summary>
        class DispositivoFirma
        {
            public string Id { get; set; }
            public string Modello { get; set; }
            public string IP { get; set; }
            public string Browser { get; set; }
            public DateTime PrimoAccesso { get; set; }
            public DateTime UltimoAccesso { get; set; }
            [Newtonsoft.Json.JsonIgnore] public int Licenza;
            [Newtonsoft.Json.JsonIgnore] public string Codice;
        }

        /// <summary>
        /// A document sent to a tablet and the signature files it left.
        /// </summary>
        class LavoroFirma
        {
            public string HashMd5;
            public string Cartella;
            public string NomeFile;
            public List<string> Firmati = new List<string>();
        }

        const string TitoloConsenso = "CONSENSO ARCHIVIAZIONE SOSTITUTIVA";

        readonly List<DispositivoFirma> dispositivi = new List<DispositivoFirma>();
        readonly Dictionary<string, LavoroFirma> lavori = new Dictionary<string, LavoroFirma>(StringComparer.OrdinalIgnoreCase);

        void RegistraRotteFirma()
        {
            Aggiungi("GET", "v1/firma/generalinkaccesso", LinkAccesso);
            Aggiungi("GET", "v1/firma/associa", ApriLink, pubblica: true);
            Aggiungi("GET", "v1/firma/getguid", GetGuid);
            Aggiungi("GET", "v1/firma/ListaDispositivi", ListaDispositivi);
            Aggiungi("GET", "v1/firma/disassocia", Disassocia);
            Aggiungi("POST", "v1/firma/carica", Carica);
            Aggiungi("POST", "v1/firma/pronto", Pronto);
            Aggiungi("POST", "v1/firma/scarica", Scarica);
            Aggiungi("POST", "v1/firma/finito", ctx => Chiudi(ctx));
            Aggiungi("POST", "v1/firma/annulla", ctx => Chiudi(ctx));
        }

        DispositivoFirma CercaDispositivo(string licenza, string modello)
        {
            return dispositivi.FirstOrDefault(x => x.Licenza.ToString() == licenza
                && String.Equals(x.Modello.Trim(), (modello ?? "").Trim(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// GET generalinkaccesso?licenza=&amp;modello= -> {link, guid}: guid is set only when a device of
        /// that name is already paired; otherwise the device waits for its link to be opened.
        /// </summary>
        void LinkAccesso(HttpListenerContext ctx)
        {
            int licenza;
            string modello = Parametro(ctx, "modello");
            if (!int.TryParse(Parametro(ctx, "licenza"), out licenza) || String.IsNullOrWhiteSpace(modello))
            {
                RispondiErrore(ctx, 400, "Licenza o modello assente");
                return;
            }
            var disp = CercaDispositivo(licenza.ToString(), modello);
            if (disp == null)
            {
                disp = new DispositivoFirma { Licenza = licenza, Modello = modello.Trim() };
                dispositivi.Add(disp);
            }
            if (disp.Id == null)
                disp.Codice = Guid.NewGuid().ToString("N");
            RispondiJson(ctx, new { Link = Indirizzo + "v1/firma/associa?codice=" + disp.Codice, Guid = disp.Id });
        }

        /// <summary>
        /// The device opens its pairing link: it gets its id, and its address and browser are kept.
        /// </summary>
        void ApriLink(HttpListenerContext ctx)
        {
            string codice = Parametro(ctx, "codice");
            var disp = dispositivi.FirstOrDefault(x => x.Id == null && x.Codice != null && x.Codice == codice);
            if (disp == null)
            {
                RispondiErrore(ctx, 404, "Link non valido o già usato");
                return;
            }
            disp.Id = Guid.NewGuid().ToString();
            disp.IP = ctx.Request.RemoteEndPoint.Address.ToString();
            disp.Browser = ctx.Request.UserAgent;
            disp.PrimoAccesso = disp.UltimoAccesso = DateTime.Now;
            RispondiByte(ctx, System.Text.Encoding.UTF8.GetBytes("Dispositivo " + disp.Modello + " associato"), "text/plain; charset=utf-8");
        }

        /// <summary>
        /// GET getguid?licenza=&amp;modello= -> {link, guid}, guid null while the device is not paired.
        /// </summary>
        void GetGuid(HttpListenerContext ctx)
        {
            var disp = CercaDispositivo(Parametro(ctx, "licenza"), Parametro(ctx, "modello"));
            if (disp == null)
            {
                RispondiErrore(ctx, 404, "Dispositivo sconosciuto");
                return;
            }
            RispondiJson(ctx, new { Link = disp.Id == null ? Indirizzo + "v1/firma/associa?codice=" + disp.Codice : null, Guid = disp.Id });
        }

        void ListaDispositivi(HttpListenerContext ctx)
        {
            string licenza = Parametro(ctx, "licenza");
            RispondiJson(ctx, dispositivi.Where(x => x.Id != null && x.Licenza.ToString() == licenza).ToList());
        }

        void Disassocia(HttpListenerContext ctx)
        {
            string licenza = Parametro(ctx, "licenza"), guid = Parametro(ctx, "guid");
            if (dispositivi.RemoveAll(x => x.Id != null && x.Id == guid && x.Licenza.ToString() == licenza) == 0)
            {
                RispondiErrore(ctx, 404, "Dispositivo sconosciuto");
                return;
            }
            RispondiJson(ctx, true);
        }

        static string ChiaveLavoro(string licenza, string codpaz, string nomeFile)
        {
            return licenza + "|" + codpaz + "|" + nomeFile;
        }

        string CartellaFirma(string licenza, string codpaz)
        {
            return Path.Combine(CartellaDati, "firma", NomeSicuro(licenza) ?? "", NomeSicuro(codpaz) ?? "");
        }

        /// <summary>
        /// POST carica, multipart: the document goes to the paired device named by Guid, which
        /// signs it at once.
        /// </summary>
        void Carica(HttpListenerContext ctx)
        {
            var modulo = LeggiMultipart(ctx);
            string licenza, codpaz, nomeFile, guid, posizioni, nominativi, titolo, hash;
            modulo.Campi.TryGetValue("Licenza", out licenza);
            modulo.Campi.TryGetValue("Codpaz", out codpaz);
            modulo.Campi.TryGetValue("NomeFile", out nomeFile);
            modulo.Campi.TryGetValue("Guid", out guid);
            modulo.Campi.TryGetValue("Posizioni", out posizioni);
            modulo.Campi.TryGetValue("Nominativi", out nominativi);
            modulo.Campi.TryGetValue("Titolo", out titolo);
            modulo.Campi.TryGetValue("HashMd5", out hash);
            nomeFile = NomeSicuro(nomeFile);

            if (!modulo.File.ContainsKey("File") || String.IsNullOrEmpty(nomeFile) || String.IsNullOrEmpty(codpaz))
            {
                RispondiErrore(ctx, 400, "File, NomeFile o Codpaz assente");
                return;
            }
            var disp = dispositivi.FirstOrDefault(x => x.Id != null && x.Id == guid && x.Licenza.ToString() == licenza);
            if (disp == null)
            {
                RispondiErrore(ctx, 400, "Nessun dispositivo associato alla licenza con guid " + guid);
                return;
            }
            disp.UltimoAccesso = DateTime.Now;

            var lavoro = new LavoroFirma { HashMd5 = hash, Cartella = CartellaFirma(licenza, codpaz), NomeFile = nomeFile };
            Directory.CreateDirectory(lavoro.Cartella);
            File.WriteAllBytes(Path.Combine(lavoro.Cartella, nomeFile), modulo.File["File"]);

            // the stand-in device: one signature per position, signed by the matching name
            string[] nomi = (nominativi ?? "").Split(';');
            int n = (posizioni ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Length;
            for (int i = 0; i < n; i++)
                lavoro.Firmati.Add(ScriviFirma(lavoro.Cartella, nomeFile + "-" + i + ".png", i < nomi.Length ? nomi[i] : ""));
            if (String.Equals((titolo ?? "").Trim(), TitoloConsenso, StringComparison.OrdinalIgnoreCase))
                lavoro.Firmati.Add(ScriviFirma(lavoro.Cartella, nomeFile + "-ID.png", "Documento di identità " + codpaz));

            lavori[ChiaveLavoro(licenza, codpaz, nomeFile)] = lavoro;
            RispondiJson(ctx, true);
        }

        /// <summary>
        /// The job a Documento body names, or null (the hash, when sent, must match the upload's).
        /// </summary>
        LavoroFirma CercaLavoro(Dictionary<string, string> doc)
        {
            string licenza, codpaz, nomeFile, hash;
            LavoroFirma lavoro;
            doc.TryGetValue("Licenza", out licenza);
            doc.TryGetValue("Codpaz", out codpaz);
            doc.TryGetValue("NomeFile", out nomeFile);
            doc.TryGetValue("HashMd5", out hash);
            if (!lavori.TryGetValue(ChiaveLavoro(licenza, codpaz, nomeFile), out lavoro))
                return null;
            if (!String.IsNullOrEmpty(hash) && hash != lavoro.HashMd5)
                return null;
            return lavoro;
        }

        void Pronto(HttpListenerContext ctx)
        {
            var lavoro = CercaLavoro(LeggiJson(ctx));
            if (lavoro == null)
            {
                RispondiErrore(ctx, 404, "Documento sconosciuto");
                return;
            }
            RispondiJson(ctx, lavoro.Firmati);
        }

        /// <summary>
        /// POST scarica {Licenza, Codpaz, NomeFile}: the raw bytes of a stored file.
        /// </summary>
        void Scarica(HttpListenerContext ctx)
        {
            var doc = LeggiJson(ctx);
            string licenza, codpaz, nomeFile;
            doc.TryGetValue("Licenza", out licenza);
            doc.TryGetValue("Codpaz", out codpaz);
            doc.TryGetValue("NomeFile", out nomeFile);
            nomeFile = NomeSicuro(nomeFile);
            string percorso = nomeFile == null ? null : Path.Combine(CartellaFirma(licenza, codpaz), nomeFile);
            if (percorso == null || !File.Exists(percorso))
            {
                RispondiErrore(ctx, 404, "File sconosciuto");
                return;
            }
            RispondiByte(ctx, File.ReadAllBytes(percorso), nomeFile.EndsWith(".png", StringComparison.OrdinalIgnoreCase) ? "image/png" : "application/pdf");
        }

        /// <summary>
        /// POST finito and annulla: the job ends, and its document and signatures are removed.
        /// </summary>
        void Chiudi(HttpListenerContext ctx)
        {
            var lavoro = CercaLavoro(LeggiJson(ctx));
            if (lavoro == null)
            {
                RispondiErrore(ctx, 404, "Documento sconosciuto");
                return;
            }
            foreach (var nome in lavoro.Firmati.Concat(new[] { lavoro.NomeFile }))
                File.Delete(Path.Combine(lavoro.Cartella, nome));
            lavori.Remove(lavori.First(x => x.Value == lavoro).Key);
            RispondiJson(ctx, true);
        }

        /// <summary>
        /// What a stand-in device leaves for one signature: a PNG with the signer's name on a
        /// transparent ground. Returns the file name.
        /// </summary>
        static string ScriviFirma(string cartella, string nomeFile, string firmatario)
        {
            using (var bmp = new Bitmap(400, 150))
            using (var g = Graphics.FromImage(bmp))
            using (var penna = new Pen(Color.DarkBlue, 3))
            using (var font = new Font(FontFamily.GenericSansSerif, 14))
            {
                g.Clear(Color.Transparent);
                g.DrawBezier(penna, 20, 110, 120, 20, 220, 140, 380, 60);
                g.DrawString(firmatario ?? "", font, Brushes.DarkBlue, 20, 115);
                bmp.Save(Path.Combine(cartella, nomeFile), ImageFormat.Png);
            }
            return nomeFile;
        }
    }
}
