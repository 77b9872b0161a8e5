/*
 * Checks Config's XML round trip: SalvaConfigurazioni writes a Config to a given path, and
 * CaricaConfigurazioni reads it back or returns the defaults when the file is absent. It also
 * loads the configuration file from the source tree and checks its key values.
 */
using System;
using System.IO;
using QEFirma;
using Xunit;

namespace QEFirma.Tests
{
    public class ConfigTests
    {
        [Fact]
        public void SavedSettingsLoadBackAndAMissingFileGivesTheDefaults()
        {
            // The random name avoids collisions. The finally block deletes the file even if an
            // assertion fails, and File.Delete on an already-deleted path does not throw.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            try
            {
                Config cfg = new Config { RDP = true, forceHtmlViewer = true, com = "COM3", tipopad = "530", UrlApi = "http://127.0.0.1:1/", baud = 9600, indiceSchermoWacom = 2, certificato = "AB12" };
                Config.SalvaConfigurazioni(cfg, path);
                Config letto = Config.CaricaConfigurazioni(path);

                Assert.True(letto.RDP);
                // RemoteFX and forcePdfViewer were never set, so they must come back false.
                Assert.False(letto.RemoteFX);
                Assert.True(letto.forceHtmlViewer);
                Assert.False(letto.forcePdfViewer);
                Assert.Equal("COM3", letto.com);
                Assert.Equal("530", letto.tipopad);
                Assert.Equal("http://127.0.0.1:1/", letto.UrlApi);
                Assert.Equal(9600, letto.baud);
                Assert.Equal(2, letto.indiceSchermoWacom);
                Assert.Equal("AB12", letto.certificato);

                File.Delete(path);
                // With the file gone, the defaults come back with tipopad as an empty string, not
                // null, and RDP false.
                Config predefinita = Config.CaricaConfigurazioni(path);
                Assert.Equal("", predefinita.tipopad);
                Assert.False(predefinita.RDP);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void TheShippedConfigurationLoads()
        {
            // The path climbs five levels from the test output folder to the source tree, so it
            // depends on the build output layout.
            string shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../006_QEFirma/src/CONFIG/config.xml");
            Assert.True(File.Exists(shipped));
            Config cfg = Config.CaricaConfigurazioni(shipped);

            // An empty pad model makes the program detect the pad; the API is on this machine.
            Assert.Equal("", cfg.tipopad);
            Assert.StartsWith("http://127.0.0.1:", cfg.UrlApi);
            Assert.False(cfg.RDP);
        }
    }
}
