/*
 * Checks that the SQLite appointment diary can be copied to backup files and restored from them,
 * and that restoring throws DbfException when both copies are gone. The test inserts one row,
 * takes a backup, empties the table and restores it. It then empties the table again, backs it up
 * and deletes both copy files before expecting the restore to fail.
 */
using AgendaSync.Exceptions;
using AgendaSync.Utili;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace AgendaSync.Tests
{
    public class DiarioTests
    {
        [Fact]
        public void Il_diario_sqlite_si_copia_e_si_ripristina_dalla_copia()
        {
            using (var cartella = new Cartella())
            {
                // Program.config is static and shared between tests, so the test switches the
                // diary to SQLite itself before the file is created.
                Program.config.dbsqlite = true;
                string db = Path.Combine(cartella.Radice, "USER", "appucale.db");
                Assert.True(SQLiteHelp.CreaSeNonEsiste(db));
                SQLiteHelp.EseguiTransazione(db, "INSERT INTO appucale (db_xxcode, db_cadescr) VALUES (?, ?)", new Dictionary<string, object> { { "@xxcode", "ZZZZZZZZY" }, { "@descr", "Visita" } });

                // BackupAppucale is given the USER folder, while RipristinoAppucale below is given
                // the root of the temporary folder.
                GUtils.BackupAppucale(cartella.Radice + "USER");
                Assert.True(File.Exists(db + ".mattina.bck"));
                Assert.True(File.Exists(db + ".ultimo.bck"));

                SQLiteHelp.EseguiTransazione(db, "DELETE FROM appucale");
                GUtils.RipristinoAppucale(cartella.Radice);
                Assert.Equal(1, SQLiteHelp.EseguiScalar(db, "SELECT COUNT(*) FROM appucale"));

                // Senza copie con righe il ripristino non è possibile
                SQLiteHelp.EseguiTransazione(db, "DELETE FROM appucale");
                GUtils.BackupAppucale(cartella.Radice + "USER");
                File.Delete(db + ".mattina.bck");
                File.Delete(db + ".ultimo.bck");
                Assert.Throws<DbfException>(() => GUtils.RipristinoAppucale(cartella.Radice));
            }
        }
    }
}
