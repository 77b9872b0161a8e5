/*
 * Loads the practice's contacts from local dBase-style tables into two typed datasets, and marks a
 * user's past Google Calendar events as cancelled. Unless a CSV export is requested,
 * CaricaContattiQuaderno first packs the three sync tables (rubrsync, pazisync, fornsync), creates
 * any that are missing, and then reads them. In every case it reads rubrica from the USER folder
 * and pazienti and fornitor from DATI, with a computed "controllo" column that is 'D' for rows to
 * be treated as deleted. CancellaDaCalendar pages through a calendar's events that start before
 * today and sends an update for each one. Both methods work through class-level fields
 * (connections, commands, adapters, result, service, updateReq) rather than locals, so their state
 * is shared across the form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Data.Common;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using log4net;
using log4net.Config;
using System.Threading;
using System.Diagnostics;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Util.Store;
using Google.Apis.Services;
using System.Globalization;

namespace AgendaSync
{
    public partial class FormSync : Form
    {
        /// <summary>
        /// Returns true only when every table loaded; any exception leaves result false after the
        /// error has been shown and reported. With esportaCsv true, the pack/create step and all
        /// sync-table reads are skipped, so only rubrica, pazienti and fornitor are filled.
        /// </summary>
        private bool CaricaContattiQuaderno(bool esportaCsv = false)
        {
            // result is a form field, so it is reset here; otherwise a failed call could return
            // the value left by an earlier success.
            result = false;
            try
            {
                // Both datasets are emptied first so rows from a previous load are not merged with
                // new ones; after a mid-way failure they hold only what was filled before the
                // error.
                dataSetUser1.Clear();
                dataSetDati1.Clear();

                if (!esportaCsv)
                {
                    #region QTEL...
                    // Only an existing file is packed; missing sync tables are created further
                    // down, after all packing is done.
                    if (File.Exists(percorsoQuaderno + @"USER\rubrsync.dbf"))
                    {
                        // The connection is stored in the shared odbcConnectionUser field, and the
                        // using block disposes it at the end of the block.
                        using (odbcConnectionUser = new OdbcConnection(GUtils.GetConnectionString(this.percorsoQuaderno + @"USER", true, true)))
                        {
                            try
                            {
                                // Elimina i cancellati
                                qry = new StringBuilder("set Exclusive on;");
                                // The three statements go as one batch: exclusive mode is set
                                // first because the FoxPro PACK command needs exclusive use, and
                                // PACK permanently removes the records already flagged as deleted.
                                qry.Append("SELECT * FROM rubrsync;");
                                qry.Append("pack ");

                                odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
                                odbcCmd.CommandType = CommandType.Text;
                                Program.logger.Debug(odbcCmd.CommandText);
                                odbcConnectionUser.Open();
                                odbcCmd.ExecuteNonQuery();
                            }
                            catch (Exception ex)
                            {
                                // The wrapper exception is caught by the outer catch, so one
                                // failed pack stops the whole load and the method returns false.
                                throw new Exception("Errore compattamento archivio sincronizzazione! " + ex.Message);
                            }
                        }
                    }

                    // Same pack as for rubrsync, but for the patients' sync table in the DATI
                    // folder.
                    if (File.Exists(percorsoQuaderno + @"DATI\pazisync.dbf"))
                    {
                        // The USER-named connection field is reused here for the DATI folder.
                        using (odbcConnectionUser = new OdbcConnection(GUtils.GetConnectionString(this.percorsoQuaderno + @"DATI", true, true)))
                        {
                            try
                            {
                                // Elimina i cancellati
                                qry = new StringBuilder("set Exclusive on;");
                                qry.Append("SELECT * FROM pazisync;");
                                qry.Append("pack ");

                                odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
                                odbcCmd.CommandType = CommandType.Text;
                                Program.logger.Debug(odbcCmd.CommandText);
                                odbcConnectionUser.Open();
                                odbcCmd.ExecuteNonQuery();
                            }
                            catch (Exception ex)
                            {
                                throw new Exception("Errore compattamento archivio sincronizzazione! " + ex.Message);
                            }
                        }
                    }

                    // Same pack again, for the suppliers' sync table in DATI.
                    if (File.Exists(percorsoQuaderno + @"DATI\fornsync.dbf"))
                    {
                        using (odbcConnectionUser = new OdbcConnection(GUtils.GetConnectionString(this.percorsoQuaderno + @"DATI", true, true)))
                        {
                            try
                            {
                                // Elimina i cancellati
                                qry = new StringBuilder("set Exclusive on;");
                                qry.Append("SELECT * FROM fornsync;");
                                qry.Append("pack ");

                                odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
                                odbcCmd.CommandType = CommandType.Text;
                                Program.logger.Debug(odbcCmd.CommandText);
                                odbcConnectionUser.Open();
                                odbcCmd.ExecuteNonQuery();
                            }
                            catch (Exception ex)
                            {
                                throw new Exception("Errore compattamento archivio sincronizzazione! " + ex.Message);
                            }
                        }
                    }

                    // Creating missing sync tables here lets the later unconditional SELECTs on
                    // rubrsync, pazisync and fornsync find their files.
                    if (!File.Exists(percorsoQuaderno + @"USER\rubrsync.dbf"))
                    {
                        GUtils.CreaArchivioContatti(percorsoQuaderno + @"USER", "rubrsync");
                    }

                    if (!File.Exists(percorsoQuaderno + @"DATI\pazisync.dbf"))
                    {
                        GUtils.CreaArchivioContatti(percorsoQuaderno + @"DATI", "pazisync");
                    }

                    if (!File.Exists(percorsoQuaderno + @"DATI\fornsync.dbf"))
                    {
                        GUtils.CreaArchivioContatti(percorsoQuaderno + @"DATI", "fornsync");
                    }

                    #endregion
                }

                #region USER

                //Mostra tutti anche i cancellati
                using (odbcConnectionUser = new OdbcConnection(GUtils.GetConnectionString(this.percorsoQuaderno + @"USER", true, true)))
                {
                    // The connection is opened before the SET commands because the Deleted setting
                    // applies to this session.
                    odbcConnectionUser.Open();

                    // With Deleted off, rows flagged as deleted are still returned, so the next
                    // query can report them instead of silently dropping them.
                    odbcCmd = new OdbcCommand("Set Deleted Off;", odbcConnectionUser);
                    Program.logger.Debug(odbcCmd.CommandText);
                    odbcCmd.ExecuteNonQuery();

                    // controllo marks each contact: a deleted rubrica row comes back with 'D', a
                    // live one with an empty string.
                    odbcCmd = new OdbcCommand("SELECT RUBRICA.*,IIF(deleted(),'D','') as controllo FROM RUBRICA;", odbcConnectionUser);
                    Program.logger.Debug(odbcCmd.CommandText);
                    odbcDataAdapter = new OdbcDataAdapter(odbcCmd);
                    odbcDataAdapter.Fill(dataSetUser1.rubrica);

                    //Elimina i cancellati
                    odbcCmd = new OdbcCommand("Set Deleted On;", odbcConnectionUser);
                    // Deleted is switched back on so the sync-table read below returns only live
                    // rows.
                    Program.logger.Debug(odbcCmd.CommandText);
                    odbcCmd.ExecuteNonQuery();

                    if (!esportaCsv)
                    {
                        // The sync table is read only for a synchronisation run, never for a CSV
                        // export.
                        odbcCmd = new OdbcCommand("SELECT rubrsync.* FROM rubrsync;", odbcConnectionUser);
                        Program.logger.Debug(odbcCmd.CommandText);
                        odbcDataAdapter = new OdbcDataAdapter(odbcCmd);
                        odbcDataAdapter.Fill(dataSetUser1.rubrsync);
                    }

                    // Clearing the shared fields drops references to the last adapter and command;
                    // they are not disposed explicitly.
                    odbcDataAdapter = null;
                    odbcCmd = null;
                }
                #endregion USER
                #region DATI
                
                //Mostra tutti anche i cancellati
                using (odbcConnectionDati = new OdbcConnection(GUtils.GetConnectionString(this.percorsoQuaderno + @"DATI", true, true)))
                {
                    // As for USER, the session is opened so the following Set Deleted Off affects
                    // the reads on this connection.
                    odbcConnectionDati.Open();

                    odbcCmd = new OdbcCommand("Set Deleted Off;", odbcConnectionDati);
                    Program.logger.Debug(odbcCmd.CommandText);
                    odbcCmd.ExecuteNonQuery();

                    // When escludiNonInCura is set, patients with db_panoncu = 'S' are also marked
                    // 'D'. For example, a live patient with 'S' gets 'D', one with 'N' gets '',
                    // and a deleted one gets 'D' either way.
                    if (escludiNonInCura)
                    {
                        odbcCmd = new OdbcCommand("SELECT db_code, db_panome, db_patelef, db_pacellu, db_paultel, db_paulte1, " +
                                                  "db_paulte2, db_paulte3, db_paindir, db_pacitta, db_pacap, db_paprovi, " +
                                                  "db_padanas, db_paemail, db_note, IIF(deleted(),'D',IIF(db_panoncu = 'S','D','')) as controllo FROM pazienti;", odbcConnectionDati);
                    }
                    else
                    {
                        // Without the flag, only deletion decides controllo, so patients no longer
                        // in care stay active.
                        odbcCmd = new OdbcCommand("SELECT db_code, db_panome, db_patelef, db_pacellu, db_paultel, db_paulte1, " +
                                                  "db_paulte2, db_paulte3, db_paindir, db_pacitta, db_pacap, db_paprovi, " +
                                                  "db_padanas, db_paemail, db_note, IIF(deleted(),'D','') as controllo FROM pazienti;", odbcConnectionDati);
                    }
                    Program.logger.Debug(odbcCmd.CommandText);
                    odbcDataAdapter = new OdbcDataAdapter(odbcCmd);
                    odbcDataAdapter.Fill(dataSetDati1.pazienti);

                    // The supplier query has no in-care filter. SUBSTR keeps only the first 11
                    // characters of db_fopaiva, for example "12345678901XYZ" becomes
                    // "12345678901".
                    odbcCmd = new OdbcCommand("SELECT db_code, db_fonome, db_focodfi, SUBSTR(db_fopaiva,1,11) as db_fopaiva, " +
                                              "db_foindir, db_focitta, db_foprovi, db_focap, db_fotelef, db_fofax, " +
                                              "db_focellu, db_note, db_foemail, db_fosito, " +
                                              "IIF(deleted(),'D','') as controllo FROM fornitor;", odbcConnectionDati);
                    Program.logger.Debug(odbcCmd.CommandText);
                    odbcDataAdapter = new OdbcDataAdapter(odbcCmd);

                    odbcDataAdapter.Fill(dataSetDati1.fornitor);

                    //Elimina i cancellati
                    odbcCmd = new OdbcCommand("Set Deleted On;", odbcConnectionDati);
                    // Deleted is turned on again so pazisync and fornsync are read without their
                    // deleted rows.
                    Program.logger.Debug(odbcCmd.CommandText);
                    odbcCmd.ExecuteNonQuery();

                    if (!esportaCsv)
                    {
                        odbcCmd = new OdbcCommand("SELECT pazisync.* FROM pazisync;", odbcConnectionDati);
                        Program.logger.Debug(odbcCmd.CommandText);
                        odbcDataAdapter = new OdbcDataAdapter(odbcCmd);
                        odbcDataAdapter.Fill(dataSetDati1.pazisync);

                        odbcCmd = new OdbcCommand("SELECT fornsync.* FROM fornsync;", odbcConnectionDati);
                        Program.logger.Debug(odbcCmd.CommandText);
                        odbcDataAdapter = new OdbcDataAdapter(odbcCmd);

                        odbcDataAdapter.Fill(dataSetDati1.fornsync);
                    }

                    odbcDataAdapter = null;
                    odbcCmd = null;
                }
                #endregion DATI

                // This is reached only when every Fill above completed without throwing.
                result = true;
            }
            catch (Exception ex)
            {
                // The message starts with the exception text, then appends each row error
                // (RowError) from all six tables, one per line. This shows which rows a Fill
                // rejected.
                string err = ex.Message + Environment.NewLine;
                if (dataSetDati1.pazienti.HasErrors)
                {
                    foreach (var riga in dataSetDati1.pazienti.GetErrors())
                        err += riga.RowError + Environment.NewLine;
                }
                if (dataSetDati1.pazisync.HasErrors)
                {
                    foreach (var riga in dataSetDati1.pazisync.GetErrors())
                        err += riga.RowError + Environment.NewLine;
                }
                if (dataSetDati1.fornitor.HasErrors)
                {
                    foreach (var riga in dataSetDati1.fornitor.GetErrors())
                        err += riga.RowError + Environment.NewLine;
                }
                if (dataSetDati1.fornsync.HasErrors)
                {
                    foreach (var riga in dataSetDati1.fornsync.GetErrors())
                        err += riga.RowError + Environment.NewLine;
                }

                if (dataSetUser1.rubrica.HasErrors)
                {
                    foreach (var riga in dataSetUser1.rubrica.GetErrors())
                        err += riga.RowError + Environment.NewLine;
                }

                if (dataSetUser1.rubrsync.HasErrors)
                {
                    foreach (var riga in dataSetUser1.rubrsync.GetErrors())
                        err += riga.RowError + Environment.NewLine;
                }

                // The same text is shown in a modal box and passed to bgWorker as the progress
                // user state, at the current percentuale.
                MessageBox.Show(err, "ERRORE!", MessageBoxButtons.OK, MessageBoxIcon.Error);

                bgWorker.ReportProgress(percentuale, err);
            }
            // true after a full load, false after any caught failure.
            return result;
        }

        /// <summary>
        /// Lists the events of uteRow.idcalendario that start before today, page by page, and
        /// updates each non-recurring one with status "cancelled" and a shared property pixel=SKIP.
        /// Failures on a single event are reported and skipped. The final count is reported, and
        /// any exception escaping the loop is logged and rethrown.
        /// </summary>
        private void CancellaDaCalendar(DataSetConfig.UtentiRow uteRow)
        {
            try
            {
                // NEventi counts only updates whose Execute returned a non-null event.
                int NEventi = 0;
                bool errLocale = false;
                DateTime dt = DateTime.Now;
                // This is midnight at the start of today. TimeMax therefore
                // limits the listing to events starting before today.
                DateTime inizioOggi = new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0);

                EventsResource.ListRequest requestEvt;
                Events eventsEvt = null;
                string nextPageTokenEvt=null;

                do
                {
                    // The request is rebuilt on each page; the first pass has a null token and so
                    // fetches the first page.
                    requestEvt = service.Events.List(uteRow.idcalendario);
                    requestEvt.TimeMax = inizioOggi;
                    requestEvt.TimeZone = Program.timeZone;
                    // ShowDeleted false keeps already-cancelled events out of the listing, so they
                    // are not updated twice.
                    requestEvt.ShowDeleted = false;
                    requestEvt.PageToken = nextPageTokenEvt;

                    // Up to three attempts (i = 1, 2, 3), each failure followed by a wait of 5, 10
                    // and then 15 seconds.
                    for (int i = 1; i < 4; i++)
                    {
                        try
                        {
                            eventsEvt = requestEvt.Execute();
                            errLocale = false;
                            break;
                        }
                        catch (Exception ex)
                        {
                            errLocale = true;
                            // The token is cleared only in the variable; requestEvt keeps its
                            // PageToken, so a later retry still fetches the same page. If all
                            // three attempts fail, the null token ends the do-while and the
                            // remaining pages are not processed.
                            nextPageTokenEvt = null;
                            Program.logger.Error("Errore API google: " + ex.Message);
                            bgWorker.ReportProgress(percentuale, "Errore API google: " + ex.Message);

                            Thread.Sleep(5000 * i);
                        }
                    }
                    // After three failures this page is skipped and no exception is raised.
                    if (!errLocale)
                    {
                        if (eventsEvt.Items != null && eventsEvt.Items.Count > 0)
                        {
                            // Events with a Recurrence value are left untouched.
                            foreach (var eventItem in eventsEvt.Items.Where(x => x.Recurrence == null))
                            {
                                try
                                {
                                    // The event is cancelled by sending an Update with this
                                    // status, not by a delete request.
                                    eventItem.Status = "cancelled";
                                    if (eventItem.ExtendedProperties != null && eventItem.ExtendedProperties.Shared != null)
                                    {
                                        // The existing shared properties are copied, and pixel is
                                        // added or overwritten with SKIP; any other keys are kept.
                                        var memo = new Dictionary<string, string>(eventItem.ExtendedProperties.Shared);
                                        //aggiunge il memo se non c'è
                                        memo["pixel"] = "SKIP";
                                        eventItem.ExtendedProperties.Shared = memo;
                                    }
                                    else
                                    {
                                        // With no shared properties, a new set is built with pixel
                                        // and the licence code, replacing the ExtendedProperties
                                        // object.
                                        var memo = new Dictionary<string, string>();
                                        memo.Add("pixel", "SKIP");
                                        memo.Add("licenza", Program.codLicenza);
                                        eventItem.ExtendedProperties = new Google.Apis.Calendar.v3.Data.Event.ExtendedPropertiesData()
                                        {
                                            Shared = memo,
                                        };
                                    }
                                    // updateReq is a form field reused for each event.
                                    updateReq = service.Events.Update(eventItem, uteRow.idcalendario, eventItem.Id);
                                    var eventoCancellato = updateReq.Execute();
                                    if (eventoCancellato != null)
                                    {
                                        NEventi++;
                                        Program.logger.Debug("Cancellato su calendar appuntamento passato: " + eventItem.Summary);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failed update is reported and logged, and the loop moves
                                    // on to the next event without retrying.
                                    bgWorker.ReportProgress(percentuale, string.Format("Errore cancella passato da calendar {0} : {1} - ", uteRow.calendario + " " + eventItem.Summary, ex.Message));
                                    Program.logger.Error(string.Format("Errore cancella passato da calendar {0} : {1} - ", uteRow.calendario + " " + eventItem.Summary, ex.Message));
                                }
                            }
                        }
                        // An empty or null NextPageToken on the last page ends the loop.
                        nextPageTokenEvt = eventsEvt.NextPageToken;
                    }
                }
                while (!string.IsNullOrEmpty(nextPageTokenEvt));
                
                // The summary counts successful updates across all pages processed.
                if (NEventi > 0)
                {
                    bgWorker.ReportProgress(percentuale, string.Format("Cancellati {0} eventi passati su Google.", NEventi));
                }
                else
                {
                    bgWorker.ReportProgress(percentuale, string.Format("Non sono presenti eventi passati su Google."));
                }
            }
            catch (Exception ex)
            {
                Program.logger.Error("Errore CancellaDaCalendar: " + ex.Message);
                // The error is logged here and the exception is rethrown to the caller.
                throw ex;
            }
        }
    }
}
