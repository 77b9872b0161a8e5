/*
 * Tests QEApiClient against a local ServerApi shared through an xUnit class fixture.
 * ServerAggiornamenti starts that server with the account the client logs in with. Tests place
 * files under the server's folder at aggiornamenti/programmi/<program name> and expect the client
 * to find them there. The checks cover the latest-version lookup with its library list, a rejected
 * login, and an async download reported through the static Web.DownloadFinito event.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using CalbeVia.Tests;
using QENetUpdate.Modelli;
using QENetUpdate.Modelli.Risposte;
using QENetUpdate.Utili;
using Xunit;

namespace QENetUpdate.Tests
{
    /// <summary>
    /// The stand-in API server, with the account that QEApiClient logs in with.
    /// </summary>
    public class ServerAggiornamenti : ServerApi
    {
        /// <summary>
        /// These two strings are the account the server accepts.
        /// </summary>
        public ServerAggiornamenti() : base("API_USERNAME", "API_PASSWORD") { }
    }

    public class QEApiClientTests : IClassFixture<ServerAggiornamenti>
    {
        readonly ServerAggiornamenti server;
        readonly string programmi;

        public QEApiClientTests(ServerAggiornamenti server)
        {
            this.server = server;
            // A folder named after the program, Gestione.exe, holds that program's version files.
            programmi = Path.Combine(server.Cartella, "aggiornamenti", "programmi", "Gestione.exe");
            // The fixture is shared and the constructor runs for every test, so the folder may
            // already exist; CreateDirectory does not fail then.
            Directory.CreateDirectory(programmi);
        }

        [Fact]
        public void VersioneOnline_UltimaVersioneConLeSueLibrerie()
        {
            File.WriteAllText(Path.Combine(programmi, "1.9.0.0.zip"), "vecchia");
            File.WriteAllText(Path.Combine(programmi, "1.10.0.0.zip"), "nuova");
            // In C# "\\\\" becomes "\\" in the JSON, which decodes to the single backslash checked
            // below.
            File.WriteAllText(Path.Combine(programmi, "1.10.0.0.json"),
                "[{\"Id\":4,\"Titolo\":\"NET\",\"Versione\":\"NET48\",\"IsFramework\":true}," +
                "{\"Id\":5,\"Titolo\":\"SqlCe\",\"Versione\":\"3.5\",\"ChiaveRegistro\":\"HKEY_LOCAL_MACHINE\\\\SQLCE\"}]");
            var client = new QEApiClient(server.Url);

            UltimaVersione ultima = client.VersioneOnline("Gestione.exe", new DateTime(2024, 5, 1));

            Assert.Equal(new Version(1, 10, 0, 0), new Version(ultima.Versione));
            Assert.Equal(2, ultima.Librerie.Count);
            Assert.True(ultima.Librerie[0].IsFramework);
            Assert.Equal("NET48", ultima.Librerie[0].Versione);
            Assert.Equal(5, ultima.Librerie[1].Id);
            Assert.Equal("HKEY_LOCAL_MACHINE\\SQLCE", ultima.Librerie[1].ChiaveRegistro);
            // On success ErrorMessage is an empty string, not null.
            Assert.Equal("", client.ErrorMessage);

            // An unknown program returns null and leaves a message starting with the method's
            // name.
            Assert.Null(client.VersioneOnline("Sconosciuto.exe", null));
            Assert.StartsWith("VersioneOnline", client.ErrorMessage);
        }

        [Fact]
        public void VersioneOnline_LoginRifiutatoDaNullEErrorMessage()
        {
            // A ServerApi built without arguments does not accept the client's account, so login
            // is refused.
            using (var altro = new ServerApi())
            {
                var client = new QEApiClient(altro.Url);

                Assert.Null(client.VersioneOnline("Gestione.exe", null));
                Assert.Contains("Errore Autorizzazione", client.ErrorMessage);
                // A refused login also sets AutorizzazioneScaduta.
                Assert.True(client.AutorizzazioneScaduta);
            }
        }

        [Fact]
        public void Scarica_DownloadAsincronoConDownloadFinitoEFileSuDisco()
        {
            // The content is arbitrary; it is compared byte for byte after the download.
            File.WriteAllBytes(Path.Combine(programmi, "2.0.0.0.zip"), new byte[] { 0x50, 0x4B, 3, 4, 9 });
            // GetTempFileName creates an empty file that the download overwrites.
            string destinazione = Path.GetTempFileName();
            var finito = new ManualResetEventSlim();
            AsyncCompletedEventArgs esito = null;
            // Scarica returns before the download ends, so the handler keeps the event args and
            // releases the wait.
            Web.Finito handler = e => { esito = e; finito.Set(); };
            Web.DownloadFinito += handler;
            try
            {
                new QEApiClient(server.Url).Scarica("2.0.0.0", "Gestione.exe", destinazione);

                // The 10-second timeout makes a lost event fail the test instead of hanging it.
                Assert.True(finito.Wait(10000));
                Assert.Null(esito.Error);
                Assert.Equal(new byte[] { 0x50, 0x4B, 3, 4, 9 }, File.ReadAllBytes(destinazione));
            }
            finally
            {
                // The event is static, so the handler is removed to keep it from firing in later
                // tests.
                Web.DownloadFinito -= handler;
                File.Delete(destinazione);
            }
        }
    }
}
