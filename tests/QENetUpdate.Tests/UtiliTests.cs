/*
 * Tests QENetUpdate helpers: XML deserialization of Config with its dependency list,
 * Net.CopiaTuttoAsync's recursive copy with its skip rules, and Web.CheckForInternetConnection as
 * driven by the TestConnessione setting. The async copy is observed through a static completion
 * event. The test subscribes to it, waits on a ManualResetEventSlim for up to 10 seconds, and
 * unsubscribes in finally.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Serialization;
using QENetUpdate.Modelli;
using QENetUpdate.Properties;
using QENetUpdate.Utili;
using Xunit;

// Web's setting and events are static: the tests that use them run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QENetUpdate.Tests
{
    public class UtiliTests
    {
        [Fact]
        public void Config_LettaDalXmlDiConfigComeInApp()
        {
            string file = Path.GetTempFileName();
            // The dipendenza element has an empty donwload attribute, which must come back as an
            // empty URLDownload.
            File.WriteAllText(file,
                "<config><eseguibile>Gestione.exe</eseguibile><nome>Gestione</nome><percorso>GESTIONE</percorso>" +
                "<propagaCodice>true</propagaCodice><tipoCodice>1</tipoCodice>" +
                "<dipendenze><dipendenza nome=\"vcredist.exe\" id=\"7\" installParam=\"/q\" donwload=\"\">" +
                "<filetocheck path=\"C:\\A\\a.dll\"/><filetocheck path=\"C:\\A\\b.dll\"/></dipendenza></dipendenze></config>");
            try
            {
                Config config;
                // The using closes the stream before the finally block deletes the file.
                using (FileStream reader = new FileStream(file, FileMode.Open))
                    config = (Config)new XmlSerializer(typeof(Config)).Deserialize(reader);

                Assert.Equal("Gestione.exe", config.eseguibile);
                Assert.Equal("Gestione", config.nome);
                Assert.Equal("GESTIONE", config.percorso);
                Assert.True(config.propagaCodice);
                // tipoCodice 1 cast to Pixel.tipoSblocco must be ConLicenza.
                Assert.Equal(Pixel.tipoSblocco.ConLicenza, (Pixel.tipoSblocco)config.tipoCodice);
                Dipendenza dip = Assert.Single(config.Dipendenze);
                Assert.Equal("vcredist.exe", dip.Nome);
                Assert.Equal(7, dip.Id);
                Assert.Equal("/q", dip.InstallParam);
                Assert.Equal("", dip.URLDownload);
                // Both filetocheck entries come back in document order.
                Assert.Equal(new[] { "C:\\A\\a.dll", "C:\\A\\b.dll" }, dip.FileDaControllare.Select(f => f.Percorso));
            }
            finally { File.Delete(file); }
        }

        [Fact]
        public void CopiaTuttoAsync_CopiaLAlberoSaltandoLogEDatabase()
        {
            // The destination is not created beforehand, so the copy itself has to create it.
            string origine = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string destinazione = origine + "_dest";
            Directory.CreateDirectory(Path.Combine(origine, "Lingue", "it"));
            File.WriteAllText(Path.Combine(origine, "Gestione.exe"), "exe");
            File.WriteAllText(Path.Combine(origine, "Lingue", "it", "testi.xml"), "xml");
            // The log file at the root and the .db file in a subfolder are the two that must not
            // be copied.
            File.WriteAllText(Path.Combine(origine, "netstart_log.txt"), "log");
            File.WriteAllText(Path.Combine(origine, "Lingue", "archivio.db"), "db");
            var finito = new ManualResetEventSlim();
            AsyncCompletedEventArgs esito = null;
            Net.CompletedEventHandler handler = e => { esito = e; finito.Set(); };
            Net.CopiaTuttoCompleted += handler;
            try
            {
                Net.CopiaTuttoAsync(origine, destinazione);

                Assert.True(finito.Wait(10000));
                Assert.Null(esito.Error);
                Assert.Equal("exe", File.ReadAllText(Path.Combine(destinazione, "Gestione.exe")));
                Assert.Equal("xml", File.ReadAllText(Path.Combine(destinazione, "Lingue", "it", "testi.xml")));
                Assert.False(File.Exists(Path.Combine(destinazione, "netstart_log.txt")));
                Assert.False(File.Exists(Path.Combine(destinazione, "Lingue", "archivio.db")));
            }
            finally
            {
                Net.CopiaTuttoCompleted -= handler;
                Directory.Delete(origine, true);
                // The destination may be missing if the copy failed, hence the check.
                if (Directory.Exists(destinazione)) Directory.Delete(destinazione, true);
            }
        }

        [Fact]
        public void CheckForInternetConnection_SkipOppureUrlDiProva()
        {
            // Binding to port 0 lets the OS choose a free port; the listener is stopped so that
            // HttpListener can take that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int porta = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var http = new HttpListener();
            http.Prefixes.Add($"http://127.0.0.1:{porta}/");
            http.Start();
            // Only one request is accepted and answered with 200, so only the URL check below
            // needs it.
            http.BeginGetContext(r => { var c = http.EndGetContext(r); c.Response.StatusCode = 200; c.Response.Close(); }, null);
            try
            {
                // SKIP reports a connection without making any request.
                Settings.Default["TestConnessione"] = "SKIP";
                Assert.True(Web.CheckForInternetConnection());
                Settings.Default["TestConnessione"] = $"http://127.0.0.1:{porta}/";
                Assert.True(Web.CheckForInternetConnection());
                http.Stop();
                // With the listener stopped the request fails and the method returns false.
                Assert.False(Web.CheckForInternetConnection());
            }
            finally
            {
                http.Close();
                // The setting is static, so SKIP is restored to keep later tests off the network.
                Settings.Default["TestConnessione"] = "SKIP";
            }
        }
    }
}
