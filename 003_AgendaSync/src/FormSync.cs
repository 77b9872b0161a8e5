/*
 * Loads the settings and archive data that a synchronisation cycle works from. RefreshContatori
 * copies the first Impostazioni row of dataSetConfig1 into form fields and counters, decides
 * through the archive-history check whether syncing may start, and builds the USER and DATI
 * connection strings from the server path. CaricaDatiQuaderno uses those strings and flags. It
 * picks a lower time bound, fills appunta, appucale and pazienti over ODBC or SQLite, then
 * rewrites each appointment's start and end from its decimal hour fields. RefreshContatori
 * therefore has to run before CaricaDatiQuaderno, and ControlloFallimentiAppucale turns repeated
 * "appucale missing" cases into an exception that CaricaDatiQuaderno reports.
 */
using Google.Apis.Calendar.v3.Data;
using System;
using System.Data;
using System.Data.Odbc;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace AgendaSync
{
    public partial class FormSync : Form
    {
        /// <summary>
        /// Reads the first Impostazioni row on every access, so that row must exist or First()
        /// throws InvalidOperationException; siPuoAvviare ends false only when the archive-history
        /// read fails, and that value gates both buttons.
        /// </summary>
        private void RefreshContatori()
        {
            // The Is...Null check must come first because a typed DataSet column throws
            // StrongTypingException when a DBNull value is read through its property.
            if (!dataSetConfig1.Impostazioni.First().IsstoricoNull() && dataSetConfig1.Impostazioni.First().storico)
            {
                Program.logger.Debug("Percorso archivio modificato manualmente!");
                try
                {
                    GUtils.RecuperoStorico(dataSetConfig1, dataSetConfigLocale1, true);
                    // tuttodila is set again from the storico column further down, so this
                    // assignment and that one agree whenever this branch runs.
                    tuttodila = true;
                    siPuoAvviare = true;
                }
                catch (Exception ex)
                {
                    Program.logger.Error("Errore lettura archivio storico! " + ex.Message);
                    MessageBox.Show("Errore lettura archivio storico! " + ex.Message, "Studio Esempio S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    // After a failure the method does not return, so the path, connection strings
                    // and every other setting are still loaded; only the two buttons end up
                    // disabled.
                    siPuoAvviare = false;
                }
            }
            else
            {
                GUtils.RecuperoStorico(null, null, false);
                siPuoAvviare = true;
            }
            // Indipendentemente dal metodo usato le stringhe saranno sicuramente valorizzate correttamente
            percorsoQuaderno = dataSetConfigLocale1.Configurazioni.First().PercorsoServer;
            connStringUser = GUtils.GetConnectionString(Path.Combine(percorsoQuaderno, "USER"), true, true, false);
            connStringDati = GUtils.GetConnectionString(Path.Combine(percorsoQuaderno, "DATI"), true, true, false);

            // Carico altri contatori
            calendariAttivi = dataSetConfig1.Utenti.Where(x => x.attivo == true).Count();
            txtTotCalendari.Text = calendariAttivi.ToString();

            // Users whose esporta is null are excluded, and IsesportaNull is tested first so that
            // reading esporta never throws on those rows.
            gruppiContatti = dataSetConfig1.Utenti.Where(x => x.IsesportaNull() == false && x.esporta == true).Count();

            // secondi and secondiMax start from the same configured value, so the displayed figure
            // begins at its maximum, for example 60 in both.
            secondi = secondiMax = dataSetConfig1.Impostazioni.First().secondi;
            txtSecondi.Text = secondi.ToString();

            calendariSync = 0;

            // One assignment drives both buttons, so the contacts export is blocked whenever the
            // calendar sync is.
            btnSync.Enabled = btnContatti.Enabled = siPuoAvviare;

            cicliLeggiCalendar = dataSetConfig1.Impostazioni.First().ciclicalendar;

            txtSincronizzati.Text = calendariSync.ToString();

            // Each optional setting below follows the same rule: the field is overwritten only
            // when its column is non-null, otherwise it keeps whatever value it held before this
            // call.
            if (!dataSetConfig1.Impostazioni.First().IsstoricoNull())
            {
                tuttodila = dataSetConfig1.Impostazioni.First().storico;
            }

            if (!dataSetConfig1.Impostazioni.First().IscancellarxNull())
            {
                cancellaRx = dataSetConfig1.Impostazioni.First().cancellarx;
            }

            if (!dataSetConfig1.Impostazioni.First().IspackappucaleNull())
            {
                packAppucale = dataSetConfig1.Impostazioni.First().packappucale;
            }

            if (!dataSetConfig1.Impostazioni.First().IscancellavecchigoogleNull())
            {
                cancellaVecchiGoogle = dataSetConfig1.Impostazioni.First().cancellavecchigoogle;
            }

            if (!dataSetConfig1.Impostazioni.First().IsdebugNull())
            {
                debug = dataSetConfig1.Impostazioni.First().debug;
            }

            // Debug logging is only switched on here; a later call with debug false does not
            // switch it off.
            if (debug)
            {
                GUtils.TurnOnLoggingDebug();
            }

            if (!dataSetConfig1.Impostazioni.First().IsnotecontattiNull())
            {
                noteContatti = dataSetConfig1.Impostazioni.First().notecontatti;
            }

            if (!dataSetConfig1.Impostazioni.First().IsescludinonincuraNull())
            {
                escludiNonInCura = dataSetConfig1.Impostazioni.First().escludinonincura;
            }

            if (!dataSetConfig1.Impostazioni.First().IsautocontattiNull())
            {
                autoSyncContatti = dataSetConfig1.Impostazioni.First().autocontatti;
            }

            if (!dataSetConfig1.Impostazioni.First().IsnoteappuntaNull())
            {
                noteAppuntamenti = dataSetConfig1.Impostazioni.First().noteappunta;
            }

            if (!dataSetConfig1.Impostazioni.First().IsavvisasecancelloNull())
            {
                avvisaSeCancello = dataSetConfig1.Impostazioni.First().avvisasecancello;
            }

            if (!dataSetConfig1.Impostazioni.First().IsignoralistaattesaNull())
            {
                ignoraListaAttesa = dataSetConfig1.Impostazioni.First().ignoralistaattesa;
            }

            if (!dataSetConfig1.Impostazioni.First().IsimportapazientiNull())
            {
                importaNuoviPaz = dataSetConfig1.Impostazioni.First().importapazienti;
            }

            if (!dataSetConfig1.Impostazioni.First().IsduplicaappuNull())
            {
                gestioneDuplicati = dataSetConfig1.Impostazioni.First().duplicaappu;
            }

            if (!dataSetConfig1.Impostazioni.First().IsgestconfermatiNull())
            {
                gestConfermati = dataSetConfig1.Impostazioni.First().gestconfermati;
            }

            if (!dataSetConfig1.Impostazioni.First().IscalendarfuturiNull())
            {
                consideraFuturiOnline = dataSetConfig1.Impostazioni.First().calendarfuturi;
            }

            if (!dataSetConfig1.Impostazioni.First().IsinvitipazientiNull())
            {
                abilitaInvitati = dataSetConfig1.Impostazioni.First().invitipazienti;
            }

            if (!dataSetConfig1.Impostazioni.First().IsbloccaaggiodbNull())
            {
                bloccaAggioDb = dataSetConfig1.Impostazioni.First().bloccaaggiodb;
            }

            if (!dataSetConfig1.Impostazioni.First().IsnoncancellareNull())
            {
                nonCancellareInQuaderno = dataSetConfig1.Impostazioni.First().noncancellare;
            }

            if (!dataSetConfig1.Impostazioni.First().IsesportaprestazioniNull())
            {
                esportaPrestazioniInAppuntamento = dataSetConfig1.Impostazioni.First().esportaprestazioni;
            }

            // The status label changes only when tuttodila is true; nothing here resets its text
            // or colour when it is false.
            if (tuttodila)
            {
                toolStripStatusLabel1.Text = "Stato - V";
                toolStripStatusLabel1.ForeColor = Color.PaleGreen;
            }

            if (!dataSetConfig1.Impostazioni.First().IsultimoesportaNull())
            {
                // Only the date parts are compared, so an export at 09:00 today and a check at
                // 17:30 today give true, while any earlier day gives false.
                syncContattiOggi = dataSetConfig1.Impostazioni.First().ultimoesporta.Date == DateTime.Now.Date ? true : false;
            }
        }

        /// <summary>
        /// Returns true only after every table is loaded and every row converted. An unreachable
        /// path or a missing appucale returns false quietly, while any exception is logged, shown
        /// in a message box and reported through bgWorker before false is returned.
        /// </summary>
        private bool CaricaDatiQuaderno()
        {
            result = false;

            if (!dataSetConfig1.Impostazioni.First().IsultimosyncNull())
            {
                Program.logger.Debug("Datetime ultimosync generale: " + dataSetConfig1.Impostazioni.First().ultimosync.ToString());
            }

            //Utilizzo due date come riferimento per leggere dal Quaderno le modifiche degli appuntamenti su Google Calendar
            //la prima prendeva data attuale ma se viene chiuso il Sync prima che elabori tutto poi non riceve piu' modifiche

            if (dataSetConfig1.Impostazioni.First().IsultimosyncNull())
            {
                // With no previous sync on record the lower bound is the current moment, so only
                // today's or later appointments and rows modified from now on match the time
                // filter.
                minSincro = DateTime.Now;
            }
            else
            {
                // Takes the earlier of ultimosync and inizioSincro; for example ultimosync 10:00
                // and inizioSincro 10:05 give 10:00, so changes made between the two are read
                // again rather than lost.
                minSincro = DateTime.Compare(dataSetConfig1.Impostazioni.First().ultimosync, inizioSincro) < 0
                    ? dataSetConfig1.Impostazioni.First().ultimosync
                    : inizioSincro;
            }

            if (riprendiTutto)
            {
                // DateTime.MinValue makes the db_datatim condition match every timestamped row, so
                // the query is limited only by its appointment-type filter.
                minSincro = DateTime.MinValue;
            }

            Program.logger.Debug("Datetime minSincro generale: " + minSincro.ToString());
            

            try
            {
                // Fill adds to existing rows, so clearing first keeps rows from an earlier cycle
                // from piling up in the same tables.
                dataSetUser1.Clear();
                dataSetDati1.Clear();
                dataSetLog1.Clear();

                //prendiamo tutte le prenotazioni con apstudi e apmedic uguali a zero da appunta
                //e li salviamo nel dataset dataSetUser1.appunta

                if (!AgendaSync.Utili.Network.IsNetworkPathReachable(percorsoQuaderno))
                {
                    // An unreachable path returns false without an exception, so no message box is
                    // shown for it.
                    return false;
                }

                PackAppucale(false);

                // primoavvio is cleared once the archive is created. If creation throws, the
                // flag stays true and the next run tries again.
                if (dataSetConfig1.Impostazioni.First().primoavvio)
                {
                    // Program.config.dbsqlite chooses the appucale store for the whole method:
                    // appucale.db through SQLite, or appucale.dbf through ODBC.
                    if (Program.config.dbsqlite)
                    {
                        if (AgendaSync.Utili.SQLiteHelp.CreaSeNonEsiste(percorsoQuaderno + @"USER\appucale.db") == false)
                        {
                            throw new Exception("Errore nella creazione del database sqlite!");
                        }
                    }
                    else
                    {
                        if (Program.config.dbsqlite == false && File.Exists(percorsoQuaderno + @"USER\appucale.dbf") == false)
                        {
                            // Only called when the .dbf file is absent, so an existing archive is
                            // left as it is.
                            GUtils.CreaArchivio(percorsoQuaderno + @"USER", "appucale");
                        }
                    }
                    dataSetConfig1.Impostazioni.First().primoavvio = false;
                }
                Program.logger.Debug("Carico dataset user: " + percorsoQuaderno + "USER");
                using (odbcConnectionUser = new OdbcConnection(connStringUser))
                {
                    odbcConnectionUser.Open();
                    // SET DELETED OFF makes records marked deleted visible to the next SELECT, so
                    // deleted() in the IIF can tag them with "D" in the controllo column.
                    odbcCmd = new OdbcCommand("Set Deleted Off;", odbcConnectionUser);
                    Program.logger.Debug(odbcCmd.CommandText);
                    odbcCmd.ExecuteNonQuery();
                    // There are four query variants. ignoraListaAttesa adds an upper bound of year
                    // 3000 on db_apdata, and errorDatetime writes minSincro into the SQL as a
                    // {ts'yyyy-MM-dd HH:mm:ss'} literal instead of binding it as a parameter.
                    if (ignoraListaAttesa)
                    {
                        if (errorDatetime)
                        {
                            odbcCmd = new OdbcCommand(
                                @"SELECT *,IIF(deleted(),""D"","""") as controllo FROM APPUNTA where " +
                                @"((db_apstudi = 0 AND db_apmedic = 0) OR (db_apdescr <> """") OR (db_guardia = """ + Program.charFerie + @""")) AND (
                                    db_apdata >= DATE() OR 
                                    db_datatim >= DATETIME() OR 
                                    db_datatim >= {ts'" + minSincro.ToString("yyyy-MM-dd HH:mm:ss") + @"'}
                                ) AND db_apdata < ? ;", odbcConnectionUser);
                            // ODBC binds "?" markers by position, not by name, so this single
                            // parameter fills the only marker, which is the year-3000 bound.
                            odbcCmd.Parameters.Add("@p2", OdbcType.DateTime).Value = new DateTime(3000, 1, 1);
                        }
                        else
                        {
                            odbcCmd = new OdbcCommand(
                                @"SELECT *,IIF(deleted(),""D"","""") as controllo FROM APPUNTA where " +
                                @"((db_apstudi = 0 AND db_apmedic = 0) OR (db_apdescr <> """") OR (db_guardia = """ + Program.charFerie + @""")) AND (
                                    db_apdata >= DATE() OR 
                                    db_datatim >= DATETIME() OR 
                                    db_datatim >= ?
                                ) AND db_apdata < ? ;", odbcConnectionUser);
                            // The @p1 value must be added before @p2 because the minSincro marker
                            // comes first in the SQL text.
                            odbcCmd.Parameters.Add("@p1", OdbcType.DateTime).Value = minSincro;
                            odbcCmd.Parameters.Add("@p2", OdbcType.DateTime).Value = new DateTime(3000, 1, 1);
                        }
                    }
                    else
                    {
                        if (errorDatetime)
                        {
                            odbcCmd = new OdbcCommand(String.Format(
                                @"SELECT *,IIF(deleted(),""D"","""") as controllo FROM APPUNTA where 
                                    ((db_apstudi = 0 AND db_apmedic = 0) OR (db_apdescr <> """") OR (db_guardia = ""{0}"")) AND 
                                (
                                    db_apdata >= DATE() OR 
                                    db_datatim >= DATETIME() OR 
                                    db_datatim >= {1}
                                ) ;", Program.charFerie, "{ts'" + minSincro.ToString("yyyy-MM-dd HH:mm:ss") + @"'}"), odbcConnectionUser);
                        }
                        else
                        {
                            odbcCmd = new OdbcCommand(String.Format(
                                @"SELECT *,IIF(deleted(),""D"","""") as controllo FROM APPUNTA where 
                                    ((db_apstudi = 0 AND db_apmedic = 0) OR (db_apdescr <> """") OR (db_guardia = ""{0}"")) AND 
                                (
                                    db_apdata >= DATE() OR 
                                    db_datatim >= DATETIME() OR 
                                    db_datatim >= ?
                                ) ;", Program.charFerie), odbcConnectionUser);
                            odbcCmd.Parameters.Add("@p1", OdbcType.DateTime).Value = minSincro;
                        }
                    }
                    Program.logger.Debug(odbcCmd.CommandText);
                    odbcDataAdapter = new OdbcDataAdapter(odbcCmd);
                    odbcDataAdapter.Fill(dataSetUser1.appunta);
                    // Restores SET DELETED ON before the appucale adapter reuses this same
                    // connection, so that fill skips records marked deleted.
                    odbcCmd = new OdbcCommand("Set Deleted On;", odbcConnectionUser);
                    Program.logger.Debug(odbcCmd.CommandText);
                    odbcCmd.ExecuteNonQuery();
                    
                    if (Program.config.dbsqlite)
                    {
                        // The file itself is checked, not just the folder; an unreachable file
                        // returns false with no failure counted.
                        if (!AgendaSync.Utili.Network.IsNetworkPathReachable(Path.Combine(percorsoQuaderno, "USER", "appucale.db")))
                        {
                            return false;
                        }
                        if (!File.Exists(Path.Combine(percorsoQuaderno, "USER", "appucale.db")))
                        {
                            // A missing file is counted, and once ControlloFallimentiAppucale
                            // throws, the outer catch handles the exception.
                            ControlloFallimentiAppucale();
                            return false;
                        }
                        AgendaSync.Utili.SQLiteHelp.FillDataTable(dataSetUser1.appucale, Path.Combine(percorsoQuaderno, "USER", "appucale.db"), "SELECT * FROM Appucale");
                    }
                    else
                    {
                        if (!AgendaSync.Utili.Network.IsNetworkPathReachable(Path.Combine(percorsoQuaderno, "USER", "appucale.dbf")))
                        {
                            return false;
                        }
                        if (!File.Exists(percorsoQuaderno + @"USER\appucale.dbf"))
                        {
                            ControlloFallimentiAppucale();
                            return false;
                        }
                        AgendaSync.DataSetUserTableAdapters.appucaleTableAdapter appucaleTableAdapter = 
                            new AgendaSync.DataSetUserTableAdapters.appucaleTableAdapter();
                        // The adapter is given the already open user connection, so the fill runs
                        // inside this using block and under the DELETED setting restored above.
                        appucaleTableAdapter.Connection = odbcConnectionUser;
                        appucaleTableAdapter.Fill(dataSetUser1.appucale);
                    }
                }

                Program.logger.Debug("Carico dataset dati: " + percorsoQuaderno + "DATI");
                // The connection is never opened here; the adapter's Fill opens a closed
                // connection itself and closes it again afterwards.
                using (odbcConnectionDati = new OdbcConnection(connStringDati))
                {
                    AgendaSync.DataSetDatiTableAdapters.pazientiTableAdapter pazientiTableAdapter = new AgendaSync.DataSetDatiTableAdapters.pazientiTableAdapter();
                    pazientiTableAdapter.Connection = odbcConnectionDati;
                    pazientiTableAdapter.Fill(dataSetDati1.pazienti);
                }

                Program.logger.Debug("Inizio conversione datetime");
                // lastModif starts at minSincro and rises to the newest db_datatim among the
                // loaded rows, so with no rows it stays equal to minSincro.
                lastModif = minSincro;
                foreach (DataSetUser.appuntaRow row in dataSetUser1.appunta)
                {
                    if (row.db_datatim > lastModif)
                    {
                        lastModif = row.db_datatim;
                    }
                    try
                    {
                        // Length > 3 guarantees that index 3 exists. When cancellaRx is on, a row
                        // whose fourth db_apopzio character is R or X gets controllo "D", the same
                        // tag a deleted record receives.
                        if (cancellaRx && row.db_apopzio.Length > 3)
                        {
                            if (row.db_apopzio.Substring(3, 1) == "R" ||
                                row.db_apopzio.Substring(3, 1) == "X")
                            {
                                row.controllo = "D";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors are logged and reported per row, and the loop goes on to the time
                        // conversion for that row.
                        Program.logger.Error("Errore conversione rimandato o saltato " + ex.Message + " : " + row.db_apopzio.Trim().ToString());
                        bgWorker.ReportProgress(percentuale, "Errore conversione rimandato o saltato: " + row.db_apopzio.Trim().ToString());
                    }

                    try
                    {
                        // Negative values are clamped to 0 in the row itself, so the stored value
                        // changes as well as the computed time.
                        if (row.db_aporein < 0)
                        {
                            row.db_aporein = 0;
                        }

                        // The decimal holds hours before the separator and minutes after it: 9.3
                        // formats as "09.30", which gives 9 h 30 m. Minutes of 60 or more roll
                        // over inside TimeSpan, so 9.75 gives 10:15. A value of 100 or more
                        // formats as "100.00", the minutes substring becomes ".0", and the
                        // conversion throws.
                        timeIn = new TimeSpan(
                            Convert.ToInt16(row.db_aporein.ToString("00.00").Substring(0, 2)),
                            Convert.ToInt16(row.db_aporein.ToString("00.00").Substring(3, 2)),
                            0
                            );
                    }
                    catch (Exception ex)
                    {
                        Program.logger.Error("Errore conversione decimal db_aporein in datetime " + ex.Message + " : " + row.db_aporein.ToString());
                        bgWorker.ReportProgress(percentuale, "Errore conversione valore in orario: " + row.db_aporein.ToString());
                        // A failed conversion falls back to midnight instead of skipping the row.
                        timeIn = new TimeSpan(0, 0, 0);
                    }

                    try
                    {
                        if (row.db_aporeou < 0)
                        {
                            row.db_aporeou = 0;
                        }

                        // db_aporeou goes through the same parsing as db_aporein, with the same
                        // clamping and the same rollover.
                        timeOut = new TimeSpan(
                            Convert.ToInt16(row.db_aporeou.ToString("00.00").Substring(0, 2)),
                            Convert.ToInt16(row.db_aporeou.ToString("00.00").Substring(3, 2)),
                            0
                            );
                    }
                    catch (Exception ex)
                    {
                        Program.logger.Error("Errore conversione decimal db_aporeou in datetime " + ex.Message + " : " + row.db_aporeou.ToString());
                        bgWorker.ReportProgress(percentuale, "Errore conversione valore in orario: " + row.db_aporeou.ToString());
                        timeOut = new TimeSpan(0, 0, 0);
                    }

                    // Keeps the appointment's date and replaces its time with the parsed start,
                    // dropping seconds.
                    row.db_apdata = new DateTime(row.db_apdata.Year, row.db_apdata.Month, row.db_apdata.Day, timeIn.Hours, timeIn.Minutes, 0);
                    // The end takes its date from the db_apdata just rewritten, so start and end
                    // always share one day; an end earlier than the start is not adjusted.
                    row.db_apdataou = new DateTime(row.db_apdata.Year, row.db_apdata.Month, row.db_apdata.Day, timeOut.Hours, timeOut.Minutes, 0);
                }
                // Set only after the loop finishes, so any exception thrown earlier leaves result
                // false.
                result = true;
            }
            catch (Exception ex)
            {
                // The exception text is extended with the RowError of every errored row in
                // pazienti, appunta and appucale, which shows which rows broke constraints during
                // Fill.
                var message = ex.Message;
                if (dataSetDati1.pazienti.HasErrors)
                {
                    message += Environment.NewLine;
                    foreach (DataRow row in dataSetDati1.pazienti.GetErrors())
                    {
                        message = message + row.RowError + Environment.NewLine;
                    }
                }
                if (dataSetUser1.appunta.HasErrors)
                {
                    message += Environment.NewLine;
                    foreach (DataRow row in dataSetUser1.appunta.GetErrors())
                    {
                        message = message + row.RowError + Environment.NewLine;
                    }
                }
                if (dataSetUser1.appucale.HasErrors)
                {
                    message += Environment.NewLine;
                    foreach (DataRow row in dataSetUser1.appucale.GetErrors())
                    {
                        message = message + row.RowError + Environment.NewLine;
                    }
                }
                Program.logger.Error(message);
                MessageBox.Show(message, "Studio Esempio S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                bgWorker.ReportProgress(percentuale, message);
            }
            return result;
        }

        /// <summary>
        /// Counts appucale-not-found cases. In manual mode the first case throws; otherwise cases 1
        /// to 3 pass silently and the fourth throws. The counter is reset to 0 only here, on throw,
        /// so it keeps growing across calls until then.
        /// </summary>
        private void ControlloFallimentiAppucale()
        {
            errAppucaleNotFound++;
            if (Program.isManuale || errAppucaleNotFound > 3)
            {
                errAppucaleNotFound = 0;
                throw new System.IO.FileNotFoundException("Archivio appucale non raggiungibile!"
                    + Environment.NewLine
                    + "Verrà effettuato un nuovo tentativo, se il problema persiste si prega di contattare l'assistenza di Studio Esempio!");
            }
        }
    }
}
