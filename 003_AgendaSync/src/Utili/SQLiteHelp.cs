using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;

namespace AgendaSync.Utili
{
    /// <summary>
    /// Archivio di sincronizzazione appucale su SQLite (USER\appucale.db), usato al posto di
    /// appucale.dbf quando Impostazioni.dbsqlite è attivo.
    /// </summary>
    internal static class SQLiteHelp
    {
        /// <summary>
        /// I campi di appucale, gli stessi dell'archivio dbf (GUtils.CreaArchivio). I testi e i numeri
        /// hanno un valore di default come i campi dbf vuoti; le date restano NULL.
        /// </summary>
        private static readonly string[][] campiAppucale = new string[][]
        {
            new[] { "db_apdata", "DATE" }, new[] { "db_aporein", "NUMERIC DEFAULT 0" }, new[] { "db_aporeou", "NUMERIC DEFAULT 0" },
            new[] { "db_apmedic", "NUMERIC DEFAULT 0" }, new[] { "db_apstudi", "NUMERIC DEFAULT 0" }, new[] { "db_apdescr", "TEXT DEFAULT ''" },
            new[] { "db_note", "TEXT DEFAULT ''" }, new[] { "db_datatam", "DATETIME" }, new[] { "db_xxcode", "TEXT DEFAULT ''" },
            new[] { "db_apdatai", "DATE" }, new[] { "db_caid", "TEXT DEFAULT ''" }, new[] { "db_cadata", "DATE" },
            new[] { "db_caorein", "NUMERIC DEFAULT 0" }, new[] { "db_caoreou", "NUMERIC DEFAULT 0" }, new[] { "db_cadescr", "TEXT DEFAULT ''" },
            new[] { "db_casumma", "TEXT DEFAULT ''" }, new[] { "db_cacreat", "DATETIME" }, new[] { "db_caupdat", "DATETIME" },
            new[] { "db_capixel", "NUMERIC DEFAULT 0" }, new[] { "db_caidcal", "TEXT DEFAULT ''" }, new[] { "db_caseque", "NUMERIC DEFAULT 0" },
            new[] { "db_operaqu", "NUMERIC DEFAULT 0" }, new[] { "db_operaca", "NUMERIC DEFAULT 0" }, new[] { "db_request", "TEXT DEFAULT ''" },
            new[] { "db_respons", "TEXT DEFAULT ''" }, new[] { "db_stato", "NUMERIC DEFAULT 0" }, new[] { "db_ico", "TEXT DEFAULT ''" },
            new[] { "statoinvit", "NUMERIC DEFAULT 0" }
        };

        /// <summary>
        /// I percorsi del programma sono uniti con "\": la libreria nativa li riceve con il
        /// separatore del sistema.
        /// </summary>
        private static string Percorso(string path)
        {
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }

        private static SQLiteConnection Connessione(string path)
        {
            return new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = Percorso(path) }.ConnectionString);
        }

        /// <summary>
        /// Crea il database con la tabella appucale se non esiste; falso se non ci riesce.
        /// </summary>
        internal static bool CreaSeNonEsiste(string path)
        {
            try
            {
                Program.logger.Info("Controllo database sqlite: " + path);
                EseguiTransazione(path, "CREATE TABLE IF NOT EXISTS appucale (" + string.Join(", ", campiAppucale.Select(c => c[0] + " " + c[1])) + ");");
                return true;
            }
            catch (Exception ex)
            {
                Program.logger.Error("Errore creazione database sqlite " + path + ": " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Porta il database alla struttura attuale: crea la tabella se manca e aggiunge i campi
        /// che mancano.
        /// </summary>
        internal static void AggiornaDatabase(string path)
        {
            CreaSeNonEsiste(path);
            DataTable campi = new DataTable();
            FillDataTable(campi, path, "PRAGMA table_info(appucale)");
            List<string> presenti = campi.AsEnumerable().Select(r => r["name"].ToString().ToLower()).ToList();
            foreach (string[] campo in campiAppucale.Where(c => !presenti.Contains(c[0])))
            {
                Program.logger.Info("Aggiungo a appucale il campo " + campo[0]);
                EseguiTransazione(path, "ALTER TABLE appucale ADD COLUMN " + campo[0] + " " + campo[1] + ";");
            }
        }

        /// <summary>
        /// Riempie la tabella con il risultato della query.
        /// </summary>
        internal static void FillDataTable(DataTable table, string path, string sql)
        {
            using (SQLiteConnection conn = Connessione(path))
            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(sql, conn))
            {
                adapter.Fill(table);
            }
        }

        /// <summary>
        /// Esegue i comandi in una transazione e restituisce le righe toccate. I valori dei
        /// parametri vanno ai ? della query nell'ordine in cui sono stati aggiunti (i nomi non
        /// contano). In caso di errore la transazione è annullata e l'errore rilanciato.
        /// </summary>
        internal static int EseguiTransazione(string path, string sql, Dictionary<string, object> parametri = null)
        {
            using (SQLiteConnection conn = Connessione(path))
            {
                conn.Open();
                using (SQLiteTransaction tr = conn.BeginTransaction())
                using (SQLiteCommand cmd = new SQLiteCommand(sql, conn, tr))
                {
                    try
                    {
                        if (parametri != null)
                        {
                            foreach (KeyValuePair<string, object> p in parametri)
                            {
                                cmd.Parameters.Add(new SQLiteParameter { Value = p.Value ?? DBNull.Value });
                            }
                        }
                        int righe = cmd.ExecuteNonQuery();
                        tr.Commit();
                        return righe;
                    }
                    catch (Exception ex)
                    {
                        tr.Rollback();
                        Program.logger.Error("Errore sqlite: " + ex.Message + " query: " + sql);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Primo valore della query come intero, per esempio un COUNT(*); 0 se il database non
        /// esiste.
        /// </summary>
        internal static int EseguiScalar(string path, string sql)
        {
            if (!File.Exists(Percorso(path)))
            {
                return 0;
            }
            using (SQLiteConnection conn = Connessione(path))
            using (SQLiteCommand cmd = new SQLiteCommand(sql, conn))
            {
                conn.Open();
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }
    }
}
