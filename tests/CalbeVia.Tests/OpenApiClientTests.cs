/*
 * Runs OpenApiClient against the API server that ServerApi starts once for the whole class. It
 * covers authorization, pairing a device through its access link, the remote signature cycle of
 * load, ready, download, finish and cancel, the lab session cycle by pincode, and how failures
 * show up in ErrorMessage. xUnit builds a new instance for each test, so every test gets its own
 * client and temporary folder while sharing the one server.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using CalbeVia.Modelli;
using Xunit;

namespace CalbeVia.Tests
{
    /// <summary>
    /// The server's data lives across tests, so each test uses its own licence number, from 101 to
    /// 105. This keeps one test's devices and documents out of another's lists.
    /// </summary>
    public class OpenApiClientTests : IClassFixture<ServerApi>, IDisposable
    {
        /// <summary>
        /// Compared with the first four bytes of each downloaded signature image.
        /// </summary>
        static readonly byte[] Png = { 0x89, (byte)'P', (byte)'N', (byte)'G' };

        readonly ServerApi server;
        readonly OpenApiClient client;
        readonly string cartella = Path.Combine(Path.GetTempPath(), "CalbeVia-" + Guid.NewGuid().ToString("N"));

        public OpenApiClientTests(ServerApi server)
        {
            this.server = server;
            client = new OpenApiClient(server.Url, ServerApi.Utente, ServerApi.Password);
            Directory.CreateDirectory(cartella);
        }

        public void Dispose()
        {
            Directory.Delete(cartella, true);
        }

        string Pdf(string nome)
        {
            string percorso = Path.Combine(cartella, nome);
            // The content only has to come back byte for byte, so a minimal PDF text is enough.
            File.WriteAllText(percorso, "%PDF-1.4\n%%EOF\n");
            return percorso;
        }

        /// <summary>
        /// Pairs a tablet the way QRCode does: link, the device opens it, then GetGuid.
        /// </summary>
        string Associa(int licenza, string modello)
        {
            // Before the device opens the link, both calls report no Guid. A plain GET on the link
            // is what pairs the device, after which GetGuid returns the new id.
            var accesso = client.LinkAccesso("1", licenza, modello);
            Assert.Null(accesso.Guid);
            Assert.Null(client.GetGuid("1", licenza, modello).Guid);

            new WebClient().DownloadString(accesso.Link);
            return client.GetGuid("1", licenza, modello).Guid;
        }

        [Fact]
        public void Autorizzazione_DaIlTokenERifiutaLaPasswordErrata()
        {
            Assert.True(client.RichiedoAutorizzazioneApi("1"));
            Assert.False(client.AutorizzazioneScaduta);

            var errato = new OpenApiClient(server.Url, ServerApi.Utente, "sbagliata");
            // A wrong password surfaces as a plain Exception whose message holds Errore
            // Autorizzazione, and it marks the authorization as expired.
            var ex = Assert.Throws<Exception>(() => errato.ListaDispositivi("1", 1));
            Assert.Contains("Errore Autorizzazione", ex.Message);
            Assert.True(errato.AutorizzazioneScaduta);
        }

        [Fact]
        public void Associazione_IlLinkApertoDalTabletLoAssociaEComparNellaLista()
        {
            string guid = Associa(101, "Tablet Studio");

            Assert.False(string.IsNullOrEmpty(guid));
            var lista = client.ListaDispositivi("1", 101);
            Assert.Equal(guid, Assert.Single(lista).Id);
            Assert.Equal("Tablet Studio", lista[0].Modello);
            // Asking again for the link of a device that is already paired returns its existing
            // Guid.
            Assert.Equal(guid, client.LinkAccesso("1", 101, "Tablet Studio").Guid);
        }

        [Fact]
        public void Disassocia_TogliIlDispositivoDallaLista()
        {
            string guid = Associa(102, "Telefono");

            Assert.True(client.Disassocia("1", 102, guid));
            Assert.Empty(client.ListaDispositivi("1", 102));
        }

        [Fact]
        public void FirmaRemota_DalCaricoAlloScaricoDelleFirme()
        {
            // Nominativi holds two signers separated by ';', and Posizioni holds one group of five
            // numbers for each, also separated by ';'.
            var doc = new DocumentoConFile
            {
                Licenza = 103, Codpaz = "PAZ001", NomeFile = "consenso.pdf", HashMd5 = "abc",
                Titolo = "Consenso", Motivo = "Consenso", AbilitaAllegati = true,
                Nominativi = "Paziente Rossi;Medico Bianchi", Posizioni = "1,10,20,30,40;1,50,20,70,40",
                Guid = Associa(103, "Tablet"), File = Pdf("consenso.pdf")
            };

            Assert.True(client.Carica("1", doc));
            // Pronto lists one image per signer, named after the file with a zero-based index, so
            // two signers give -0 and -1.
            Assert.Equal(new[] { "consenso.pdf-0.png", "consenso.pdf-1.png" }, client.Pronto("1", doc));
            string png = Path.Combine(cartella, "firma_1.png");
            Assert.True(client.Scarica("1", new Documento { Licenza = 103, Codpaz = "PAZ001", NomeFile = "consenso.pdf-1.png" }, png));
            Assert.Equal(Png, File.ReadAllBytes(png).Take(4));
            Assert.True(client.Finito("1", doc));
            // Once Finito has been called, Pronto returns null rather than an empty list.
            Assert.Null(client.Pronto("1", doc));

            Assert.True(client.Carica("1", doc));
            Assert.True(client.Annulla("1", doc));
            // After Annulla, the images of the reloaded document can no longer be downloaded.
            Assert.False(client.Scarica("1", new Documento { Licenza = 103, Codpaz = "PAZ001", NomeFile = "consenso.pdf-0.png" }, png));
        }

        [Fact]
        public void SessioneLab_DallaCreazioneAlloScarico()
        {
            string pincode = client.CreaSessioneLab("1", 104, "CLI01");
            var sessione = client.ControlloSessioneLab("1", pincode);
            Assert.Equal(104, sessione.Licenza);
            Assert.Equal("CLI01", sessione.Cliente);

            string pdf = Pdf("referto.pdf");
            // Here Posizioni is one ';'-separated run of ten numbers for two signature spots, and
            // the server hands it back unchanged.
            Assert.True(client.CaricaDocLab("1", new DocumentoLabConFile
            {
                Lavoro = "L1", NomeFile = "REFERT-104-L1.pdf", Titolo = "Referto", Destinatario = "Dott. Verdi",
                Posizioni = "1;10;20;30;40;2;5;5;9;9", HashMd5 = "h", Path = pdf
            }, pincode));

            var firmato = Assert.Single(client.ListaFirmatiLab("1", pincode));
            Assert.Equal("1;10;20;30;40;2;5;5;9;9", firmato.Posizioni);
            Assert.NotNull(firmato.DataFirma);
            // The same list is also reachable by licence number, and each item carries the pincode
            // and job of its session.
            var perLicenza = Assert.Single(client.ListaFirmatiLab("1", 104));
            Assert.Equal(pincode, perLicenza.Pincode);
            Assert.Equal("L1", perLicenza.Lavoro);

            string scaricato = Path.Combine(cartella, "scaricato.pdf"), png = Path.Combine(cartella, "firma_1.png");
            Assert.True(client.ScaricaLab("1", firmato, scaricato));
            Assert.Equal(File.ReadAllBytes(pdf), File.ReadAllBytes(scaricato));
            // A signature image is named after the signed file plus -1.png.
            Assert.True(client.ScaricaLab("1", new DocumentoLab { SessioneId = firmato.SessioneId, Lavoro = "L1", NomeFile = firmato.NomeFile + "-1.png" }, png));
            Assert.Equal(Png, File.ReadAllBytes(png).Take(4));

            Assert.True(client.FinitoLab("1", firmato));
            Assert.Empty(client.ListaFirmatiLab("1", pincode));

            // a client name with & and spaces reaches the server whole
            Assert.Equal("Rossi & Figli", client.ControlloSessioneLab("1", client.CreaSessioneLab("1", 104, "Rossi & Figli")).Cliente);
        }

        [Fact]
        public void Errori_UnaRispostaNon200DaIlValoreVuotoEScaricaNonLancia()
        {
            // On a reply other than 200, the method returns its empty value and ErrorMessage
            // starts with the method name and a space.
            Assert.Null(client.ControlloSessioneLab("1", "nessuno"));
            Assert.StartsWith("ControlloSessioneLab ", client.ErrorMessage);

            // on 400 the reply's text follows the status
            Assert.False(client.Carica("1", new DocumentoConFile { Licenza = 105, Codpaz = "PAZ002", NomeFile = "a.pdf", Guid = "nessuno", File = Pdf("a.pdf") }));
            Assert.Contains("Nessun dispositivo associato", client.ErrorMessage);

            Assert.False(client.Scarica("1", new Documento { Licenza = 105, Codpaz = "PAZ002", NomeFile = "a.pdf-0.png" }, Path.Combine(cartella, "x.png")));
            Assert.StartsWith("Scarica ", client.ErrorMessage);

            // Nothing listens on loopback port 1, so Scarica meets a connection error. It still
            // returns false instead of throwing, and the message starts with Errore Api.
            var spento = new OpenApiClient("http://127.0.0.1:1/", ServerApi.Utente, ServerApi.Password);
            Assert.False(spento.Scarica("1", new Documento { Licenza = 105, Codpaz = "PAZ002", NomeFile = "a.pdf" }, Path.Combine(cartella, "x.pdf")));
            Assert.StartsWith("Errore Api", spento.ErrorMessage);
        }
    }
}
