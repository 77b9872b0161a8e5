/*
 * Rebuilds appointments from an iCalendar file into the quaderno's appunta table and runs the sync
 * window's event handlers: progress, completion, menus and buttons. IcalRecovery sets fusoOrario
 * and inizioSincro, checks each event against the loaded dataSetUser1.appunta rows, and hands new
 * ones to InsIcalInAppunta, which reads those same fields. The methods share form fields: the
 * counters shown in the text boxes, and the qry, odbcCmd and odbcConnectionUser objects that each
 * database step creates again. PackAppucale runs at the end of a sync and at the end of
 * ResetSingoloCalendario, which swaps the form's worker for the length of the reset.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Odbc;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using AgendaSync.Modelli;
using AgendaSync.Utili;
using Google.Apis.Calendar.v3;
using WeldaTix.iCal.DataTypes;
using WeldaTix.iCal;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Services;
using AgendaSync.Reports;
using System.IO;
using System.Data.SQLite;
using Google.Apis.PeopleService.v1;
using Google.Apis.Util.Store;

namespace AgendaSync
{
    public partial class FormSync : Form
    {
        /// <summary>
        /// Recupera da file ics
        /// </summary>
        /// <param name="IcsPath"></param>
        internal void IcalRecovery(string IcsPath, DataSetConfig.UtentiRow uteRow)
        {
            // The insert and error counters start from zero, so the closing messages count only
            // this recovery. Clearing paziente leaves every inserted row with an empty patient
            // code.
            errIns = 0;
            apInseritiOff = 0;
            paziente = null;
            // CaricaDatiQuaderno is run with riprendiTutto forced on, and the caller's value is
            // put back right after, so the load here reads all the data while the flag stays
            // unchanged for the normal sync. Without the book's data the duplicate checks below
            // would find nothing, so a failed load stops the recovery.
            bool riprendiTuttoPrima = riprendiTutto;
            riprendiTutto = true;
            bool datiCaricati = CaricaDatiQuaderno();
            riprendiTutto = riprendiTuttoPrima;
            if (!datiCaricati)
            {
                throw new Exception("Recupero interrotto, impossibile caricare dati dal quaderno!");
            }

            // inizioSincro becomes the db_apdatai and db_datatim values of every inserted row.
            // fusoOrario must be set before any event is checked, because the time checks and
            // InsIcalInAppunta convert UTC times with it.
            inizioSincro = DateTime.Now;
            WeldaTix.iCal.Calendar outputCalendar = WeldaTix.iCal.Calendar.LoadFromFile(IcsPath);
            fusoOrario = TimeZoneInfo.Local;

            foreach (Event evento in outputCalendar.Events)
            {
                try
                {
                    // An event without both a start and an end is skipped, since every check and
                    // the insert read both values.
                    if (!evento.StartDateTime.HasValue || !evento.EndDateTime.HasValue)
                    {
                        continue;
                    }

                    // Only events whose status text is CONFIRMED, in any letter case, are
                    // considered. All other statuses are passed over without a log entry.
                    if (evento.Status.ToString().ToUpper() == "CONFIRMED")
                    {
                        trovato = false;
                        bool controllato = false;

                        // Recupero eventi google come guardia only
                        if (uteRow.medico == 0 && uteRow.studio == 0)
                        {
                            // For a guard user (medico and studio both 0), only an event that
                            // starts and ends at midnight is checked. It counts as already present
                            // when any row of medico 0 that is not marked "D" falls on the same
                            // calendar day, whatever its text.
                            if (evento.StartDateTime.Value.TimeOfDay == TimeSpan.Zero)
                            {
                                if (evento.EndDateTime.Value.TimeOfDay == TimeSpan.Zero)
                                {
                                    trovato = dataSetUser1.appunta.Where(x => x.controllo != "D" && x.db_apmedic == uteRow.medico && x.db_apdata.ToString("yyyy-MM-dd") == evento.StartDateTime.Value.Date.ToString("yyyy-MM-dd")).Count() > 0;
                                    controllato = true;
                                }
                            }
                        }

                        // Recupero eventi google come appucalechiara
                        // verificare se già inserito 
                        if (!controllato && uteRow.medico != 0 && uteRow.studio != 0)
                        {
                            // For a user with both medico and studio set, a timed event is a
                            // duplicate only when a row that is not marked "D" matches it exactly.
                            // The row must have the same local start, the same local end, and a
                            // trimmed lower-case description equal to the summary as normalised by
                            // ComparaGoogleAppunta.
                            if (evento.StartDateTime.Value.TimeOfDay != TimeSpan.Zero)
                            {
                                if (evento.EndDateTime.Value.TimeOfDay != TimeSpan.Zero)
                                {
                                    trovato = dataSetUser1.appunta.Where(x => x.controllo != "D" && x.db_apmedic == uteRow.medico && x.db_apdata == TimeZoneInfo.ConvertTimeFromUtc(evento.StartDateTime.Value, fusoOrario) && x.db_apdataou == TimeZoneInfo.ConvertTimeFromUtc(evento.EndDateTime.Value, fusoOrario) && x.db_apdescr.Trim().ToLower() == GUtils.ComparaGoogleAppunta(evento.Summary)).Count() > 0;
                                    controllato = true;
                                }
                            }
                        }

                        // An all-day event for a user with medico set is dropped here and never
                        // inserted. A guard user's all-day event was already checked above and
                        // does not reach this step.
                        if (!controllato && evento.StartDateTime.Value.TimeOfDay == TimeSpan.Zero)
                        {
                            if (evento.EndDateTime.Value.TimeOfDay == TimeSpan.Zero && uteRow.medico != 0)
                            {
                                continue;
                            }
                        }

                        // Events that no check matched, such as a guard user's timed events, reach
                        // this point with trovato still false and are inserted.
                        if (!trovato)
                        {
                            InsIcalInAppunta(evento, uteRow);
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // A failure on one event is only logged, and the loop goes on with the next
                    // event. Insert failures are counted in errIns by InsIcalInAppunta itself.
                    Program.logger.Error("errore recupero: " + ex.Message);
                }
            }
            // apInseritiOff counts only the inserts that executed, so skipped or duplicate events
            // are not in this total.
            MessageBox.Show("Sono stati inseriti in quaderno " + apInseritiOff.ToString() + " appuntamenti!", "Esempio Software - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            if (errIns > 0)
            {
                MessageBox.Show("Sono presenti " + errIns.ToString() + " errori di inserimento, si consiglia di consultare il log errori!", "ERRORE!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return;
        }

        /// <summary>
        /// Inserisce 1 evento
        /// </summary>
        /// <param name="evento"></param>
        private void InsIcalInAppunta(Event evento, DataSetConfig.UtentiRow uteRow)
        {
            // The INSERT is built as text: five values are bound as ODBC '?' parameters and the
            // rest are written straight into the SQL. ODBC binds parameters by position, so the
            // Add calls below must follow the order of the '?' marks, not their names.
            try
            {
                // apertura database
                using (odbcConnectionUser = new OdbcConnection(connStringUser))
                {
                    // query di inserimento
                    qry = new StringBuilder("INSERT INTO Appunta( db_apdata , db_aporein, db_aporeou,db_apstudi,db_apmedic,db_appacod,db_apdescr,db_note,db_guardia ,");
                    qry.Append(" db_apprior,db_apopzio, db_apritar, db_apassis, db_apdatai, db_aprichi,db_applcod,db_datatim,db_xxcode");
                    // Each appuntaNuoviCampi entry holds a column name in [0] and a type in [1].
                    // The names extend the column list here, and the matching values are added at
                    // the end of the VALUES list.
                    if (appuntaNuoviCampi != null)
                    {
                        foreach (string[] app in appuntaNuoviCampi)
                        {
                            qry.Append(","+app[0].ToString());
                        }
                    }
                    qry.Append(" )");
                    qry.Append("VALUES ( ");
                    // First '?' is db_apdata, bound to @p1 below.
                    qry.Append(" ? , ");
                    // se evento recuperato ini come guardia
                    if (uteRow.medico == 0 && uteRow.studio == 0)
                    {
                        // A guard row gets 8.00 as both start and end hour. The hour is written as
                        // a number of the form HH.mm, so 14:30 local becomes 14.30.
                        qry.Append(" 8.00 , ");
                    }
                    else
                    {
                        // solo per medico appucale
                        dtStart = TimeZoneInfo.ConvertTimeFromUtc(evento.StartDateTime.Value, fusoOrario);
                        // dtStart is the event start converted from UTC to local time. For
                        // example, 09:05 local is written as 09.05, and @p1 later takes its date
                        // from this value.
                        qry.Append(dtStart.ToString("HH.mm") + " , ");
                    }

                    // se evento recuperato fine come guardia
                    if (uteRow.medico == 0 && uteRow.studio == 0)
                    {
                        qry.Append(" 8.00 , ");
                    }
                    else
                    {
                        // solo per medico appucale
                        dtEnd = TimeZoneInfo.ConvertTimeFromUtc(evento.EndDateTime.Value, fusoOrario);
                        // The end hour comes from CalcoloOrarioFine, which reads the local start
                        // and end. dtStart must already be set by the line above for this user
                        // type.
                        qry.Append(GUtils.CalcoloOrarioFine(dtStart, dtEnd) + " , ");
                    }

                    qry.Append(uteRow.studio.ToString() + " , ");
                    qry.Append(uteRow.medico.ToString() + " , ");

                    // paziente is a form field that IcalRecovery clears, so a recovered appointment
                    // has an empty patient code.
                    qry.Append(" '" + (paziente != null && !string.IsNullOrEmpty(paziente.db_code) ? paziente.db_code.Trim() : "") + "' , ");

                    // These two '?' marks are db_apdescr (@descr) and db_note (@note), in that
                    // order.
                    qry.Append(" ? , ");
                    qry.Append(" ? , ");

                    // These are fixed values for db_guardia, db_apprior, db_apopzio, db_apritar
                    // and db_apassis. The '?' after them is db_apdatai (@p2).
                    qry.Append(" 'V' , ");
                    qry.Append(" 0, ");
                    qry.Append(" '' , ");
                    qry.Append(" '' , ");
                    qry.Append(" 0 , ");
                    qry.Append(" ? , ");
                    qry.Append(" 0 , ");
                    qry.Append(" '' , ");
                    qry.Append(" ? , ");


                    // db_xxcode comes from GetXXCode, built from the quaderno path and the date of
                    // the event start as read from the file, before any time-zone conversion.
                    qry.Append(" '" + GUtils.GetXXCode(percorsoQuaderno, evento.StartDateTime.Value.Date) + "' ");

                    if (appuntaNuoviCampi != null)
                    {
                        foreach (string[] app in appuntaNuoviCampi)
                        {
                            // An extra column whose type is listed in Program.dbfCharType gets an
                            // empty string, and any other type gets 0. This keeps the VALUES count
                            // equal to the column count.
                            if (Program.dbfCharType.Contains(app[1].ToString().ToUpper()))
                            {
                                qry.Append(" , '' ");
                            }
                            else
                            {
                                qry.Append(" , 0 ");
                            }
                        }
                    }
                    qry.Append(" ); ");


                    // The placeholders are bound in the same order as the '?' marks: @p1, @descr,
                    // @note, @p2, @p3.
                    odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
                    odbcCmd.CommandType = CommandType.Text;
                    // data: a timed appointment goes on the local day of its start, the day its
                    // local hour above belongs to
                    odbcCmd.Parameters.Add("@p1", OdbcType.Date).Value = (uteRow.medico == 0 && uteRow.studio == 0) ? evento.StartDateTime.Value.Date : dtStart.Date;

                    // descrizione
                    odbcCmd.Parameters.Add("@descr", OdbcType.VarChar).Value = GUtils.SanificaPerDbf(evento.Summary, Program.titoloLength) ?? "";

                    // For a guard row, the note keeps the event summary as "Nome inserito su
                    // internet: " followed by the description on a new line. If the summary is
                    // empty, only the description is stored.
                    if (uteRow.medico == 0 && uteRow.studio == 0)
                    {
                        odbcCmd.Parameters.Add("@note", OdbcType.Text).Value = string.IsNullOrEmpty(evento.Summary) ? (evento.Description ?? "") : "Nome inserito su internet: " + evento.Summary.Trim() + "\r\n" + evento.Description;
                    }
                    else
                    {
                        odbcCmd.Parameters.Add("@note", OdbcType.Text).Value = evento.Description ?? "";
                    }

                    // data
                    odbcCmd.Parameters.Add("@p2", OdbcType.Date).Value = inizioSincro.Date;

                    // time
                    odbcCmd.Parameters.Add("@p3", OdbcType.DateTime).Value = inizioSincro;

                    // The connection is opened only after the command is fully built. The counter
                    // goes up only when ExecuteNonQuery returns, and the using block disposes the
                    // connection either way.
                    odbcConnectionUser.Open();
                    
                    odbcCmd.ExecuteNonQuery();
                    apInseritiOff++;

                }



            }
            catch (AccessViolationException exa)
            {
                // Both catch blocks count the failure and log the SQL text, in which the '?' marks
                // are not filled in. They do not rethrow, so IcalRecovery goes on with the next
                // event.
                errIns++;
                Program.logger.Error("Errore DB inserimento appunta: " + exa.Message);
                Program.logger.Error("Query inserimento appunta: " + qry.ToString());
            }
            catch (System.Exception ex)
            {
                errIns++;
                Program.logger.Error("Errore inserimento appunta: " + ex.Message);
                Program.logger.Error("Query inserimento appunta: " + qry.ToString());
            }

        }

        /// <summary>
        /// Resetta variabili e controlli prima di sincronizzare
        /// </summary>
        private void ResetContatori()
        {
            // Every counter is set back to zero together with the text box that shows it. This
            // covers the offline (Off), online (On) and error counters, and the result log in
            // dataSetLog1 is emptied as well.
            progressBar.Value = percentuale = 0;
            calendariSync = 0;
            txtSincronizzati.Text = calendariSync.ToString();
            apInseritiOff = apModificatiOff = apCancellatiOff = 0;
            txtInserimenti.Text = apInseritiOff.ToString();
            txtModifiche.Text = apModificatiOff.ToString();
            txtCancellazioni.Text = apCancellatiOff.ToString();
            apInseritiOn = apModificatiOn = apCancellatiOn = 0;
            txtInserimentiOnline.Text = apInseritiOn.ToString();
            txtModificheOnline.Text = apModificatiOn.ToString();
            txtCancellazioniOnline.Text = apCancellatiOn.ToString();
            errIns = errMod = errCanc = 0;
            dataSetLog1.Clear();
        }

        private void toolStripMenuMostra_Click(object sender, EventArgs e)
        {
            // A minimized window is shown in the taskbar again and restored. Because restoring
            // makes the state Normal, the next check also runs and brings the window to the front.
            // A maximized window is left as it is.
            if (FormWindowState.Minimized == this.WindowState)
            {
                ShowInTaskbar = true;
                Show();
                // restore the window
                this.WindowState = FormWindowState.Normal;
            }
            if (this.WindowState == FormWindowState.Normal)
            {
                // bring window to front
                this.BringToFront();
            }
        }

        private void toolStripMenuChiudi_Click(object sender, EventArgs e)
        {
            // Closing is ignored while the worker is running, so a sync cannot be cut off from
            // this menu.
            if (!bgWorker.IsBusy)
            {
                Close();
            }
        }

        /// <summary>
        /// progressbar e label
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackgroundWorkerSync_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Progress values above 100 are clamped to 100, so ReportProgress calls can pass a
            // percentage past the end.
            if (e.ProgressPercentage > 100)
            {
                progressBar.Value = 100;
            }
            else
            {
                progressBar.Value = e.ProgressPercentage;
            }

            // UserState, when present, is appended to the log box as one line.
            if (e.UserState != null)
            {
                txtArea.AppendText(e.UserState.ToString());
                txtArea.AppendText(Environment.NewLine);
            }

            // The counter fields are copied into the text boxes on each report, so the window
            // shows the values as they stood at that moment.
            txtSincronizzati.Text = calendariSync.ToString();
            txtInserimenti.Text = apInseritiOff.ToString();
            txtModifiche.Text = apModificatiOff.ToString();
            txtCancellazioni.Text = apCancellatiOff.ToString();
            txtInserimentiOnline.Text = apInseritiOn.ToString();
            txtModificheOnline.Text = apModificatiOn.ToString();
            txtCancellazioniOnline.Text = apCancellatiOn.ToString();
        }

        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            Espandi formEspandi = new Espandi();
            if (formEspandi.ShowDialog() == DialogResult.OK)
            {
                // Confirming the Espandi dialog sets the window height to 504. btnEspandi_Click
                // does the same.
                this.Height = 504;
            }
        }

        private void toolStripMenuItemInfo_Click(object sender, EventArgs e)
        {
            new AboutBox().Show();
        }

        private void toolStripMenuItem2_Click(object sender, EventArgs e)
        {
            // Hides the main panel area by shrinking the window by panelMain's height.
            this.Height -= panelMain.Height;
        }

        private void btnStampa_Click(object sender, EventArgs e)
        {
            // The sync timer is stopped before the modal report on dataSetLog1 opens. This method
            // does not start it again.
            timerSync.Stop();
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                FormReport formReport = new FormReport(dataSetLog1);
                formReport.ShowDialog();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("Errore stampa risultati: " + ex.Message, "ATTENZIONE!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnStopSync_Click(object sender, EventArgs e)
        {
            // Cancellation is requested only while the worker runs and no request is already
            // pending. The worker stops only when its own loop reads CancellationPending.
            if (bgWorker.IsBusy && !bgWorker.CancellationPending)
            {
                bgWorker.CancelAsync();
            }
        }

        private void btnEspandi_Click(object sender, EventArgs e)
        {
            Espandi formEspandi = new Espandi();
            if (formEspandi.ShowDialog() == DialogResult.OK)
            {
                this.Height = 504;
            }
        }

        /// <summary>
        /// BACKGROUNDWORKER THREAD COMPLETATO
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackgroundWorkerSync_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // When a maintenance or update flag is set, the window closes at once. In that case
            // ultimosync is not updated and the archive is not packed.
            if (Costanti.FileManutenzione || Costanti.FileAggiorna)
            {
                Program.logger.Info("Programma chiuso automaticamente per manutenzione");
                Close();
                return;
            }

            // cicli al lavoro
            if (Program.isAutomatico && cicloInCorso >= cicliLeggiCalendar)
            {
                // In automatic mode, the cycle count goes back to 0 once it reaches
                // cicliLeggiCalendar.
                cicloInCorso = 0;
            }

            // Stops the tray icon animation and leaves the icon on its first frame.
            timerNotify.Stop();
            notifyIcon1.Icon = icoNotify[0];
            progressBar.Value = percentuale = 100;
            txtArea.AppendText("*****************************************");
            txtArea.AppendText(Environment.NewLine);

            // Se tutto ok aggiorno ultimosync
            if (!syncError)
            {
                // ultimosync takes the earlier of lastModif and inizioSincro. For example, a start
                // at 10:00 with lastModif 09:58 stores 09:58. First() needs at least one
                // Impostazioni row.
                DataSetConfig.ImpostazioniRow ip = dataSetConfig1.Impostazioni.First();
                ip.ultimosync = lastModif < inizioSincro ? lastModif : inizioSincro;
            }

            // salvataggio ultimosync
            try
            {
                // The configuration is written even after a failed sync. A write error is logged
                // and shown but does not stop the rest of the completion.
                dataSetConfig1.WriteXml(Program.fileConfig);
            }
            catch (System.Exception ex)
            {
                Program.logger.Error(string.Format("Errore scrittura ultimosync file di configurazione: {0}", ex.Message));
                MessageBox.Show("Errore scrittura ultimosync file di configurazione! " + ex.Message, "Esempio Software - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // With true, packing errors are shown to the user and the buttons are still enabled
            // afterwards.
            PackAppucale(true);
            AbilitaTasti(true);


            // chiusura finestra
            if (!resettaTutto)
            {
                // In manual mode with errors, the window stays open after the error summary. With
                // no errors, the user is asked whether to close it. None of this runs when
                // resettaTutto is set.
                if (Program.isManuale && (errIns + errMod + errCanc) > 0)
                {
                    MessageBox.Show("Sono stati rilevati degli errori durante la sincronizzazione, si prega di provare ad eseguire nuovamente la procedura!" + Environment.NewLine + "Inserimento: " + errIns.ToString() + Environment.NewLine + "Modifica: " + errMod.ToString() + Environment.NewLine + "Cancellazione: " + errCanc.ToString() + Environment.NewLine, "Esempio Software - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (Program.isManuale && (errIns + errMod + errCanc) == 0)
                {
                    if (MessageBox.Show("Procedura di sincronizzazione completata correttamente! Chiudo la schermata di sincronizzazione?", "Esempio Software - Google Calendar Sync", MessageBoxButtons.YesNo, MessageBoxIcon.None) == DialogResult.Yes)
                    {
                        Close();
                    }
                }
            }
        }

        /// <summary>
        /// Compattare appucale
        /// </summary>
        private void PackAppucale(bool allafine = true)
        {
            // Packing runs only on the dBase archive, only when appucale.dbf exists, and only when
            // packAppucale is set.
            if (!Program.config.dbsqlite && File.Exists(percorsoQuaderno + "USER\\appucale.dbf") && packAppucale)
            {
                using (odbcConnectionUser = new OdbcConnection(GUtils.GetConnectionString(percorsoQuaderno + "USER", true, true, false)))
                {
                    // eliminazione righe prive di codice agende
                    try
                    {
                        // The batch runs under SET EXCLUSIVE ON, which PACK requires. It deletes
                        // rows missing db_caid or db_xxcode, then PACK physically removes the
                        // deleted rows.
                        qry = new StringBuilder("set Exclusive on;DELETE FROM appucale WHERE ISNULL(db_caid) or EMPTY(db_caid) or ISNULL(db_xxcode) or EMPTY(db_xxcode);SELECT * FROM appucale;pack ");
                        odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
                        odbcCmd.CommandType = CommandType.Text;
                        odbcConnectionUser.Open();
                        odbcCmd.ExecuteNonQuery();
                    }
                    catch (System.Exception ex)
                    {
                        // allafine selects the error handling: true logs and shows a message and
                        // then goes on to the duplicate check, while false throws to the caller.
                        if (allafine)
                        {
                            Program.logger.Error(string.Format("Errore compattamento: {0}", ex.Message));
                            MessageBox.Show("Errore compattamento archivio sincronizzazione! " + ex.Message, "Esempio Software - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                        {
                            throw new Exception("Errore compattamento archivio sincronizzazione! " + ex.Message);
                        }
                    }

                    // cancellazione doppioni
                    int doppioni = 0;
                    try
                    {
                        // Record numbers of surplus duplicates are collected here first and
                        // deleted after the reader is closed.
                        List<String> righeDaCancellare = new List<String>();

                        // Selects every row whose db_xxcode occurs more than once, ordered by code
                        // and then by record number, so each code's rows come together with the
                        // lowest record first.
                        odbcCmd = new OdbcCommand("SELECT recno() as riga, db_xxcode FROM APPUCALE WHERE NOT ISNULL(db_xxcode) and NOT EMPTY(db_xxcode) and db_xxcode IN (SELECT db_xxcode FROM APPUCALE GROUP BY  db_xxcode HAVING COUNT(db_xxcode) > 1) ORDER BY  db_xxcode, riga ;", odbcConnectionUser);
                        Program.logger.Debug(odbcCmd.CommandText);
                        String appchiave = "";
                        // lettura corrente
                        using (OdbcDataReader reader = odbcCmd.ExecuteReader())
                        {
                            // The first row of each code only sets appchiave and is kept, and
                            // later rows with the same trimmed code are listed for deletion. For
                            // example, code rows at records 3, 7 and 12 keep 3 and delete 7 and
                            // 12.
                            while (reader.Read())
                            {
                                if (appchiave == reader.GetString(1).Trim())
                                {
                                    righeDaCancellare.Add(reader[0].ToString().Trim());
                                }
                                else
                                {
                                    appchiave = reader.GetString(1).Trim();
                                }
                            }
                        }

                        // The connection is opened here only if it is not already open.
                        if (righeDaCancellare.Count > 0 && odbcConnectionUser.State != ConnectionState.Open)
                        {
                            odbcConnectionUser.Open();
                        }

                        // An xBase DELETE only marks a row, and no PACK follows, so record numbers
                        // do not shift between these single deletes.
                        foreach (String riga in righeDaCancellare)
                        {
                            odbcCmd = new OdbcCommand("DELETE FROM APPUCALE WHERE recno() = " + riga + " ;", odbcConnectionUser);
                            Program.logger.Debug(odbcCmd.CommandText);
                            odbcCmd.ExecuteNonQuery();
                            doppioni++;
                        }
                        // The number of removed duplicates is written to the log at error level.
                        if (doppioni > 0)
                        {
                            Program.logger.Error(string.Format("Cancellati {0} duplicati in appucale!", doppioni));
                        }
                    }
                    catch (System.Exception ex)
                    {
                        if (allafine)
                        {
                            Program.logger.Error(string.Format("Errore controllo duplicati archivio sincronizzazione: {0}", ex.Message));
                            MessageBox.Show("Errore controllo duplicati archivio sincronizzazione! " + ex.Message, "Esempio Software - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                        {
                            throw new Exception("Errore controllo duplicati archivio sincronizzazione! " + ex.Message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Esegue un reset su singolo calendario
        /// </summary>
        /// <param name="ur"></param>
        public void ResetSingoloCalendario(DataSetConfig.UtentiRow ur)
        {
            // The window's worker cannot report again once it has run, so the reset, which runs on
            // the window's thread, reports through a worker that never ran.
            BackgroundWorker bgWorkerFinestra = bgWorker;
            try
            {
                // resettaSingolo stays set for the whole reset and is cleared in finally, whether
                // the reset succeeds or fails.
                resettaSingolo = true;
                // The temporary worker only reports progress. BackgroundWorkerSync_ProgressChanged
                // updates the same controls as in a normal sync.
                bgWorker = new BackgroundWorker { WorkerReportsProgress = true };
                bgWorker.ProgressChanged += BackgroundWorkerSync_ProgressChanged;

                if (CaricaDatiQuaderno())
                {
                    // Autenticazione con Google
                    service = Utili.Google.GetService(ur.email);

                    // Begin the sync
                    if (service != null)
                    {
                        // ultimoUpload is one second after ultimosync, but never earlier than 1825
                        // days before now, which is also used when ultimosync is null. For
                        // example, an ultimosync of 10:00:00 gives 10:00:01.
                        ultimoUpload = ((!ur.IsultimosyncNull()) ? (ur.ultimosync <= DateTime.Now.AddDays(-1825) ? DateTime.Now.AddDays(-1825).AddSeconds(1.0) : ur.ultimosync.AddSeconds(1.0)) : DateTime.Now.AddDays(-1825).AddSeconds(1.0));
                        // The archive is filled and its operations run before this medico's
                        // appucale rows are deleted, so the deletion below clears what these calls
                        // leave behind.
                        PopolaArchivioDaCalendar(ur, true, true);
                        EseguiOperazioni(ur);

                        // Only rows of this user's medico are deleted, so other calendars keep
                        // their rows.
                        qry = new StringBuilder("DELETE FROM appucale ");
                        qry.Append(" WHERE db_apmedic = " + ur.medico.ToString() + " ; ");

                        // The same DELETE goes to appucale.db through SQLiteHelp when dbsqlite is
                        // set, and to the dBase files through ODBC otherwise.
                        if (Program.config.dbsqlite)
                        {
                            Utili.SQLiteHelp.EseguiTransazione(Path.Combine(percorsoQuaderno, "USER", "appucale.db"), qry.ToString(), null);
                        }
                        else
                        {
                            using (odbcConnectionUser = new OdbcConnection(GUtils.GetConnectionString(percorsoQuaderno + "USER", true, true, false)))
                            {
                                odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
                                odbcCmd.CommandType = CommandType.Text;
                                odbcConnectionUser.Open();
                                odbcCmd.ExecuteNonQuery();
                            }
                        }

                        // After ResetCalendario, appucalecount is set to 0 and saved with the
                        // configuration.
                        ResetCalendario(ur);
                        ur.appucalecount = 0;

                        // salvataggio
                        try
                        {
                            dataSetConfig1.WriteXml(Program.fileConfig);
                        }
                        catch (System.Exception ex)
                        {
                            // A failed save becomes an exception here, so PackAppucale is not
                            // reached.
                            throw new Exception(string.Format("Errore scrittura appucalecount file di configurazione: {0}", ex.Message));
                        }

                        txtArea.AppendText("*****************************************");
                        txtArea.AppendText(Environment.NewLine);

                        // With true, packing errors are shown to the user and do not end the reset
                        // with an exception.
                        PackAppucale(true);
                    }
                    else
                    {
                        throw new Exception("Accesso al calendario online fallito!");
                    }
                }
                else
                {
                    throw new Exception("Reset interrotto, impossibile caricare dati dal quaderno!");
                }
            }
            catch
            {
                // Every failure is passed to the caller unchanged. The cleanup below still runs.
                throw;
            }
            finally
            {
                // The form's own worker and the flag are put back whatever happened, so later
                // syncs use the original worker.
                resettaSingolo = false;
                bgWorker = bgWorkerFinestra;
            }
        }
    }
}
