/*
 * Checks Configurazione against the .PIX files and settings that Cartella writes, each test on a
 * fresh folder with Program pointed at it. One test reads the doctors, their weekly hours and the
 * studios. The others create the settings, save and reload them, and recover a damaged file from
 * its server copy. The last loads a file without the storico field while answering the error
 * dialog that follows.
 */
using AgendaSync.Utili;
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace AgendaSync.Tests
{
    public class ConfigurazioneTests
    {
        [Fact]
        public void I_PIX_danno_medici_orari_e_studi()
        {
            using (var cartella = new Cartella())
            {
                Configurazione conf = Program.config;
                Assert.True(conf.CaricaConfigQuaderno());

                var medici = conf.DataSetConfigQuaderno.AGENDAMEDICI;
                // Row 0 is Note Giornaliere, so row 2 is the second doctor and takes the second
                // line of each .PIX: colour 0,128,255, duration 00:45 as 45 minutes, code 8.
                Assert.Equal(new[] { "Note Giornaliere", "Rossi Mario", "Bianchi Anna" }, medici.Select(m => m.db_agmedesc));
                Assert.Equal("0,128,255", medici[2].db_agmecolorargb);
                Assert.Equal(TimeSpan.FromMinutes(45), medici[2].db_agmeapdur);
                Assert.Equal(8, medici[2].db_agmeutcod);
                Assert.Equal(2, medici[1].db_agmestcod);

                // The first ORAMEDIC.PIX line, 08:3012:3014:0018:00, splits into morning 08:30 to
                // 12:30 and evening 14:00 to 18:00; STUMEDIC.PIX's 0102 gives studio 1 for the
                // morning and studio 2 for the evening.
                var lunedi = conf.Medici[0].OrarioLavorativo.Settimana[DayOfWeek.Monday];
                Assert.Equal(new TimeSpan(8, 30, 0), lunedi.Mattina.Da);
                Assert.Equal(new TimeSpan(18, 0, 0), lunedi.Sera.A);
                Assert.Equal(1, lunedi.Mattina.Studio);
                Assert.Equal(2, lunedi.Sera.Studio);
                // The sixth line is Saturday: its 09:0011:00 gives a morning ending at 11:00.
                Assert.Equal(new TimeSpan(11, 0, 0), conf.Medici[0].OrarioLavorativo.Settimana[DayOfWeek.Saturday].Mattina.A);

                var studi = conf.DataSetConfigQuaderno.AGENDASTUDI;
                Assert.Equal(new[] { "Note Giornaliere", "Studio Centro", "Studio Sud" }, studi.Select(s => s.db_agstdescr));
                Assert.Equal(3, studi[2].db_agstnum);
            }
        }

        [Fact]
        public void Le_impostazioni_si_creano_si_salvano_e_si_rileggono_con_le_copie()
        {
            using (var cartella = new Cartella())
            {
                // With no settings file yet, the load creates one with first start and SQLite on
                // and the server path set to the folder root.
                Assert.True(Program.config.CaricaConfigurazioni());
                var impostazioni = Program.config.DataSetConfig.Impostazioni.Single();
                Assert.True(impostazioni.primoavvio);
                Assert.True(impostazioni.dbsqlite);
                Assert.Equal(cartella.Radice, Program.config.DataSetConfigLocale.Configurazioni.Single().PercorsoServer);

                impostazioni.secondi = 300;
                impostazioni.primoavvio = false;
                Program.config.DataSetConfig.WriteXml(Program.fileConfig);

                // A new Configurazione makes the reload come from disk rather than from the rows
                // already in memory.
                Program.config = new Configurazione();
                Assert.True(Program.config.CaricaConfigurazioni());
                Assert.Equal(300, Program.config.DataSetConfig.Impostazioni.Single().secondi);
                // Copia sul server, copia settimanale e mensile, archivio SQLite aggiornato
                Assert.True(File.Exists(Path.Combine(cartella.Radice, "CONFIG", "GOCASYNC.PIX")));
                Assert.True(File.Exists(Program.fileConfig + ".settimanale.bck"));
                Assert.True(File.Exists(Program.fileConfig + ".mensile.bck"));
                Assert.True(File.Exists(Path.Combine(cartella.Radice, "USER", "appucale.db")));

                // Un file rovinato si recupera dalla copia sul server
                File.WriteAllText(Program.fileConfig, "<rotto");
                // The 300 written earlier comes back, and the integrity check passes on the
                // restored file.
                Program.config = new Configurazione();
                Assert.True(Program.config.CaricaConfigurazioni());
                Assert.Equal(300, Program.config.DataSetConfig.Impostazioni.Single().secondi);
                Assert.True(GUtils.Conf_IntegrityCheck(Program.fileConfig));
            }
        }

        [Fact]
        public void Le_impostazioni_senza_storico_si_caricano_se_il_server_ha_lo_storico()
        {
            using (var cartella = new Cartella())
            {
                Assert.True(Program.config.CaricaConfigurazioni());
                // Un file di una versione precedente, senza il campo storico, e PALM_PE3.PIX sul server
                Program.config.DataSetConfig.Impostazioni.Single()["storico"] = DBNull.Value;
                Program.config.DataSetConfig.WriteXml(Program.fileConfig);
                cartella.Pix("PALM_PE3.PIX", "");

                // L'archivio storico qui non c'è: il suo errore si chiude e il resto si carica
                Program.config = new Configurazione();
                bool caricata = false;
                // Every 200 ms Rispondi sets OK on each open modal window, closing the storico
                // error so the load can return; caricata keeps its result.
                Finestre.Rispondi(f => f.DialogResult = System.Windows.Forms.DialogResult.OK, () => caricata = Program.config.CaricaConfigurazioni());
                Assert.True(caricata);
            }
        }
    }
}
