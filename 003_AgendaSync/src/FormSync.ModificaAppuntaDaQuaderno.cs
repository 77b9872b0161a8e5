/*
 * Mirrors appointment rows into a local appucale table and runs the form's periodic
 * synchronisation. ModificaAppuntaDaQuaderno builds an INSERT or an UPDATE for one appointment. It
 * adds a patient phone number and options to the note, can replace the title with initials, and
 * executes the query on SQLite or through ODBC depending on Program.config.dbsqlite. A countdown
 * timer, the Sync button and ResetCompleto all lead into AvviaSincro or AvviaSincroContatti, which
 * lock the buttons and start one of two background workers; the timer and the button start neither
 * while either worker is busy. ResetCalendario swaps a user's Google calendar for a new copy that
 * keeps the sharing rules and colour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.Odbc;
using System.Windows.Forms;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using System.Data.SQLite;
using System.Globalization;
using System.Security.Permissions;
using System.Net.NetworkInformation;
using System.IO;
using System.Runtime.ExceptionServices;
using System.ComponentModel;
using AgendaSync.Utili;
using System.Diagnostics;
using Google.Apis.Services;

namespace AgendaSync
{
    public partial class FormSync : Form
    {
        /// <summary>
        /// Writes one appointment into appucale: nuovo selects INSERT, otherwise it runs an UPDATE
        /// keyed on db_xxcode that needs a non-null appucale row. sposta forces db_operaqu to 4 on
        /// update. The attribute lets the AccessViolationException handler run on .NET Framework,
        /// where such corrupted-state exceptions are otherwise not catchable. Both handlers log the
        /// query and rethrow, so every failure reaches the caller.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void ModificaAppuntaDaQuaderno(DataSetConfig.UtentiRow uteRow, DataSetUser.appuntaRow appu, Boolean nuovo, bool sposta = false,  DataSetUser.appucaleRow appucale = null)
        {

            if (nuovo)
            {                

                try
                {

                    // note, telefono, paziente, iniziali and qry are form fields, so each call
                    // overwrites them, and the catch blocks log whatever qry holds at the moment
                    // of failure.
                    note = noteAppuntamenti ? appu.db_note : "";
                    telefono = "";
                    if (uteRow.telefono)
                    {
                        Program.logger.Debug("Ricerca paziente per telefono: " + appu.db_appacod);
                        paziente = null;
                        // The two conditions are complements, so exactly one lookup runs. Without
                        // a shared agenda, or with tuttodila, the patient is matched on code
                        // alone, ignoring case. With a shared agenda the name, trimmed at the end,
                        // must also match exactly, and GUtils.GetPazByNomeCodice is the fallback.
                        if (tuttodila || (!tuttodila && !Program.agendaCondivisa))
                        {
                            paziente = dataSetDati1.pazienti.Where(x => x.db_code.Equals(appu.db_appacod, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                        }
                        else if (!tuttodila && Program.agendaCondivisa)
                        {
                            paziente = dataSetDati1.pazienti.Where(x => x.db_code.Equals(appu.db_appacod, StringComparison.InvariantCultureIgnoreCase) && x.db_panome.TrimEnd().Equals(appu.db_apdescr.TrimEnd(), StringComparison.Ordinal)).FirstOrDefault();
                            if (paziente == null)
                            {
                                paziente = GUtils.GetPazByNomeCodice(appu.db_apdescr, appu.db_appacod);
                            }
                        }
                        if (paziente != null)
                        {
                            telefono = GUtils.TrovaTelefono(paziente);
                            if (!string.IsNullOrEmpty(telefono))
                            {
                                // The phone is appended after a space; with an empty note the
                                // result is just a leading space followed by the number.
                                note = note + " " + telefono;
                            }
                            Program.logger.Debug("Telefono trovato: " + telefono);
                        }
                        else
                        {
                            Program.logger.Debug("Paziente non trovato!");
                        }
                    }
                    // With gestConfermati on, GUtils.NoteAddOptions can change note in place from
                    // db_apopzio, after the phone has been appended.
                    if (gestConfermati)
                    {
                        GUtils.NoteAddOptions(ref note, appu.db_apopzio);
                    }
                    if (uteRow.iniziali)
                    {
                        iniziali = "";
                        // Builds initials from the description: "mario  rossi" splits into
                        // "mario", "" and "rossi", the empty piece is skipped, giving "M.R.".
                        // db_apdescr must be non-null here.
                        string[] parole = appu.db_apdescr.Trim().Split(' ');
                        foreach (string parola in parole)
                        {
                            if (!string.IsNullOrEmpty(parola.Trim()))
                            {
                                iniziali = iniziali + parola.Trim().Substring(0, 1).ToUpper() + ".";
                            }                                
                        }
                        
                    }

                    // Columns and values are positional: each value appended below must stay in
                    // the same order as these 27 columns.
                    qry = new StringBuilder("INSERT INTO appucale ( db_apdata , db_aporein, db_aporeou,db_apmedic,db_apstudi,db_apdescr,db_note,db_datatam ,");
                    qry.Append(" db_xxcode,db_apdatai,db_caid, db_cadata,db_caorein,db_caoreou,db_cadescr,db_casumma,db_cacreat,db_caupdat,db_capixel,db_caidcal, db_caseque, db_operaqu, db_operaca, db_request,db_respons, db_stato, db_ico )");
                    qry.Append(" VALUES ( ");
                    qry.Append(" ? , ");
                    // The time is stored as an hours.minutes number: 09:45 formats to "09,45" and
                    // becomes the literal 09.45.
                    qry.Append(appu.db_apdata.ToString("HH,mm").Replace(',', '.') + " , ");
                    qry.Append(appu.db_apdataou.ToString("HH,mm").Replace(',', '.') + " , ");
                    qry.Append(Convert.ToDecimal(appu.db_apmedic).ToString() + " , ");
                    qry.Append(Convert.ToDecimal(appu.db_apstudi).ToString() + " , ");
                    // On SQLite the title is a placeholder bound from @titolo; on ODBC it is
                    // inlined as a sanitised literal, so the ODBC command has one placeholder
                    // fewer.
                    if (Program.config.dbsqlite)
                    {
                        qry.Append(" ? , ");
                    }
                    else
                    {
                        if (uteRow.iniziali)
                        {
                            qry.Append(" '" + GUtils.SanificaPerDbf(iniziali, 0) + "' , ");
                        }
                        else
                        {
                            qry.Append(" '" + GUtils.SanificaPerDbf(appu.db_apdescr, Program.titoloLength) + "' , ");
                        }
                    }
                    qry.Append(" ? , ");
                    qry.Append(" ? , ");
                    qry.Append(" '" + GUtils.SanificaPerDb(appu.db_xxcode) + "' , ");
                    qry.Append(" ? , ");
                    qry.Append(" ' ', ");
                    // Unset date columns get NULL on SQLite and the {} literal on the ODBC path.
                    qry.Append(Program.config.dbsqlite ? " NULL ," : " {} , ");
                    qry.Append(" 0.00 , ");
                    qry.Append(" 0.00 , ");
                    qry.Append(" ' ', ");
                    qry.Append(" '', ");
                    qry.Append(Program.config.dbsqlite ? " NULL ," : " {} , ");
                    qry.Append(Program.config.dbsqlite ? " NULL ," : " {} , ");
                    qry.Append(" 0 , ");
                    qry.Append(" ' ' , ");
                    qry.Append(" 0 , ");
                    // In this branch nuovo is always true, so db_operaqu is 3 when controllo is
                    // "D" and 1 otherwise.
                    qry.Append((appu.controllo == "D" ? "3" : (nuovo ? "1" : "2")) + " , ");
                    qry.Append(" 0 , ");
                    qry.Append(" '', ");
                    qry.Append(" '', ");
                    qry.Append(" 0, ");
                    qry.Append(" '" + GUtils.SanificaPerDb(appu.db_guardia) + "' ");
                    qry.Append(" ); ");

                    // Parameters are added in the order the ? placeholders appear: date, title,
                    // note, db_datatam, db_apdatai.
                    if (Program.config.dbsqlite)
                    {
                        sqliteParams.Clear();
                        sqliteParams.Add("@p1", appu.db_apdata.Date);
                        // Title: the initials when enabled, otherwise the description cut to
                        // Program.titoloLength, or "" when it is null. With titoloLength 10,
                        // "Rossi Mario Luigi" becomes "Rossi Mari".
                        sqliteParams.Add("@titolo", uteRow.iniziali ? iniziali : appu.db_apdescr != null && appu.db_apdescr.Length > Program.titoloLength ? appu.db_apdescr.Substring(0, Program.titoloLength) : appu.db_apdescr ?? "");
                        sqliteParams.Add("@note", note);                        
                        sqliteParams.Add("@p2", appu.db_datatim);                        
                        sqliteParams.Add("@p3", appu.db_apdatai);                        
                        SQLiteHelp.EseguiTransazione(Path.Combine(percorsoQuaderno, "USER", "appucale.db"), qry.ToString(), sqliteParams);
                    }
                    else
                    {
                        // ODBC ? placeholders bind by position, not by name, so these four Adds
                        // must follow the placeholder order: date, note, db_datatam, db_apdatai.
                        // The connection is opened for each call and closed by the using block.
                        using (odbcConnectionUser = new OdbcConnection(GUtils.GetConnectionString(percorsoQuaderno + "USER", true, true, false)))
                        {

                            odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
                            odbcCmd.CommandType = System.Data.CommandType.Text;
                            odbcCmd.Parameters.Add("@p1", OdbcType.Date).Value = appu.db_apdata.Date;
                            odbcCmd.Parameters.Add("@note", OdbcType.Text).Value = note;
                            odbcCmd.Parameters.Add("@p2", OdbcType.DateTime).Value = appu.db_datatim;
                            odbcCmd.Parameters.Add("@p3", OdbcType.Date).Value = appu.db_apdatai;

                            odbcConnectionUser.Open();
                            odbcCmd.ExecuteNonQuery();
                        }
                    }

                }
                catch (AccessViolationException ave)
                {                    
                    Program.logger.Error("Errore AccessViolationException DB: " + ave.Message);
                    Program.logger.Error("Query: " + qry.ToString());
                    // Only the message survives. An exception thrown inside a catch is not handled
                    // by the sibling catch below, so this path does not report progress.
                    throw new Exception(ave.Message);
                }
                catch (Exception ex)
                {                    
                    Program.logger.Error("Errore DB: " + ex.Message);
                    Program.logger.Error("Query: " + qry.ToString());
                    // The error text is sent through bgWorker.ReportProgress with the current
                    // percentuale before the exception is rethrown.
                    bgWorker.ReportProgress(percentuale, (Object)ex.Message);
                    throw ex;
                }             

            }
            else
            {
                try
                {
                    // ributtaSu marks rows that have no calendar event id yet (db_caid null or
                    // blank). Such rows get db_operaqu 1, like a new row, instead of 2.
                    ributtaSu = false;

                    //sposta, serve per spostare l'appuntamento al rientro in assenza di modifiche                    
                    if (appucale.Isdb_caidNull() || string.IsNullOrWhiteSpace(appucale.db_caid))
                    {
                        ributtaSu = true;
                    }
                    
                    // The update rebuilds note from db_note on each call; nothing written by an
                    // earlier call is reused.
                    note = noteAppuntamenti ? appu.db_note : "";
                    telefono = "";
                    if (uteRow.telefono)
                    {
                        Program.logger.Debug("Ricerca paziente per telefono: " + appu.db_appacod);
                        paziente = null;
                        if (tuttodila || (!tuttodila && !Program.agendaCondivisa))
                        {
                            paziente = dataSetDati1.pazienti.Where(x => x.db_code.Equals(appu.db_appacod, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                        }
                        else if (!tuttodila && Program.agendaCondivisa)
                        {
                            paziente = dataSetDati1.pazienti.Where(x => x.db_code.Equals(appu.db_appacod, StringComparison.InvariantCultureIgnoreCase) && x.db_panome.TrimEnd().Equals(appu.db_apdescr.TrimEnd(), StringComparison.Ordinal)).FirstOrDefault();
                            if (paziente == null)
                            {
                                paziente = GUtils.GetPazByNomeCodice(appu.db_apdescr, appu.db_appacod);
                            }
                        }
                        if (paziente != null)
                        {
                            telefono = GUtils.TrovaTelefono(paziente);
                            if (!string.IsNullOrEmpty(telefono))
                            {
                                // Any copy of the number already in the note is removed before it
                                // is appended once at the end: "visita 333" with phone "333"
                                // becomes "visita  333".
                                note = note.Replace(telefono, "") + " " + telefono;
                            }                                
                            Program.logger.Debug("Telefono trovato: " + telefono);
                        }
                        else
                        {
                            Program.logger.Debug("Paziente non trovato!");
                        }
                    }
                    if (gestConfermati)
                    {
                        GUtils.NoteAddOptions(ref note, appu.db_apopzio);
                    }
                    if (uteRow.iniziali)
                    {                        
                        iniziali = "";
                        string[] parole = appu.db_apdescr.Trim().Split(' ');
                        foreach (string parola in parole)
                        {
                            if (!string.IsNullOrEmpty(parola.Trim()))
                            {
                                iniziali = iniziali + parola.Trim().Substring(0, 1).ToUpper() + ".";
                            }                                
                        }                        
                    }
                    // The UPDATE rewrites only the appointment data, db_ico and db_operaqu; the
                    // calendar-side columns such as db_caid, db_request, db_respons and db_stato
                    // are left as they are.
                    qry = new StringBuilder("UPDATE appucale SET ");
                    qry.Append(" db_apdata = ? , ");
                    qry.Append(" db_aporein = " + appu.db_apdata.ToString("HH,mm").Replace(',', '.') + " , ");
                    qry.Append(" db_aporeou = " + appu.db_apdataou.ToString("HH,mm").Replace(',', '.') + " , ");
                    qry.Append(" db_apmedic = " + Convert.ToDecimal(appu.db_apmedic).ToString() + " , ");
                    qry.Append(" db_apstudi = " + Convert.ToDecimal(appu.db_apstudi).ToString() + " , ");
                    if (Program.config.dbsqlite)
                    {                        
                        qry.Append(" db_apdescr = ? , ");
                    }
                    else
                    {
                        if (uteRow.iniziali)
                        {
                            qry.Append(" db_apdescr = '" + GUtils.SanificaPerDbf(iniziali, 0) + "' , ");
                        }
                        else
                        {
                            qry.Append(" db_apdescr = '" + GUtils.SanificaPerDbf(appu.db_apdescr, Program.titoloLength) + "' , ");
                        }                        
                    }
                    qry.Append(" db_note = ? , ");
                    qry.Append(" db_datatam = ? , ");
                    qry.Append(" db_apdatai = ? , ");
                    qry.Append(" db_ico = '" + GUtils.SanificaPerDb(appu.db_guardia) + "' , ");
                    // Precedence: sposta gives 4, then controllo "D" gives 3, then a missing event
                    // id gives 1, otherwise 2.
                    if (sposta)
                    {
                        qry.Append(" db_operaqu = 4 "); //sposta appuntamenti
                    }
                    else
                    {
                        qry.Append(" db_operaqu = " + (appu.controllo == "D" ? "3" : (ributtaSu ? "1" : "2")) );
                    }

                    // db_xxcode is the row key. It is inlined after sanitising rather than bound,
                    // so the placeholder count stays as above.
                    qry.Append(" WHERE db_xxcode = '" + GUtils.SanificaPerDb(appu.db_xxcode) + "' ; ");                    

                    // The same five SQLite parameters, in the same order as the placeholders in
                    // the SET list.
                    if (Program.config.dbsqlite)
                    {
                        sqliteParams.Clear();
                        sqliteParams.Add("@p1", appu.db_apdata.Date);                        
                        sqliteParams.Add("@titolo", uteRow.iniziali ? iniziali : appu.db_apdescr != null && appu.db_apdescr.Length > Program.titoloLength ? appu.db_apdescr.Substring(0, Program.titoloLength) : appu.db_apdescr ?? "");
                        sqliteParams.Add("@note", note);                        
                        sqliteParams.Add("@p2", appu.db_datatim);                        
                        sqliteParams.Add("@p3", appu.db_apdatai);                        
                        SQLiteHelp.EseguiTransazione(Path.Combine(percorsoQuaderno, "USER", "appucale.db"), qry.ToString(), sqliteParams);
                    }
                    else
                    {
                        // Four positional ODBC parameters, in the order of the placeholders: date,
                        // note, db_datatam, db_apdatai.
                        using (odbcConnectionUser = new OdbcConnection(GUtils.GetConnectionString(percorsoQuaderno + "USER", true, true, false)))
                        {

                            odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser);
                            odbcCmd.CommandType = System.Data.CommandType.Text;
                            odbcCmd.Parameters.Add("@p1", OdbcType.Date).Value = appu.db_apdata.Date;                            
                            odbcCmd.Parameters.Add("@note", OdbcType.Text).Value = note;                            
                            odbcCmd.Parameters.Add("@p2", OdbcType.DateTime).Value = appu.db_datatim;                            
                            odbcCmd.Parameters.Add("@p3", OdbcType.DateTime).Value = appu.db_apdatai;                            

                            odbcConnectionUser.Open();
                            odbcCmd.ExecuteNonQuery();
                        }
                    }

                }
                catch (AccessViolationException ave)
                {                    
                    Program.logger.Error("Errore AccessViolationException DB: " + ave.Message);
                    Program.logger.Error("Query: " + qry.ToString());
                    throw new Exception(ave.Message);
                }
                catch (Exception ex)
                {                    
                    Program.logger.Error("Errore DB: " + ex.Message);
                    Program.logger.Error("Query: " + qry.ToString());
                    bgWorker.ReportProgress(percentuale, (Object)ex.Message);
                    throw ex;
                }           
            }
        }

        /// <summary>
        /// Counts down once per tick. When secondi reaches zero it restarts from secondiMax and
        /// tries a run. The run is skipped, not queued, when the program is not configured, the
        /// machine is offline or a worker is busy; the next try comes after another full countdown.
        /// The remaining count is shown on every tick.
        /// </summary>
        private void TimerSync_Tick(object sender, EventArgs e)
        {
            secondi--;
            if (secondi <= 0)
            {
                secondi = secondiMax;

                if (siPuoAvviare)
                {
                    if (Utili.Network.CheckForInternetConnection())
                    {
                        if (!bgWorker.IsBusy && !bgWorkerContatti.IsBusy)
                        {
                            // Contacts go first only when automatic contact sync is on, has not
                            // run today and at least one group exists; otherwise the calendar sync
                            // starts.
                            if (autoSyncContatti && !syncContattiOggi && gruppiContatti > 0)
                            {
                                AvviaSincroContatti();
                            }
                            else
                            {
                                AvviaSincro();
                            }
                        }
                    }
                    else
                    {
                        txtArea.AppendText("La connessione ad Internet risulta assente!");
                        txtArea.AppendText(Environment.NewLine);
                    }
                }
                else
                {
                    txtArea.AppendText("Il programma non è configurato correttamente!");
                    txtArea.AppendText(Environment.NewLine);
                }
            }
            txtSecondi.Text = secondi.ToString();
        }

        /// <summary>
        /// Starts the contacts worker only if at least one contact group is active. Otherwise it
        /// stops the automatic timer, which stays stopped until btnStart is clicked. Errors,
        /// including RunWorkerAsync on a busy worker, are logged and not rethrown.
        /// </summary>
        private void AvviaSincroContatti()
        {
            try
            {
                if (gruppiContatti > 0)
                {
                    AbilitaTasti(false);
                    ResetContatori();
                    timerNotify.Start();
                    bgWorkerContatti.RunWorkerAsync();
                }
                else
                {
                    timerSync.Stop();
                    MessageBox.Show("Al momento non ci sono gruppi di contatti da esportare attivati! Correggi le configurazioni e riavvia l'esportazione!", "Studio Digitale S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                Program.logger.Error("Errore avvio esportazione contatti: " + ex.Message);
            }

        }

        private void btnSync_Click(object sender, EventArgs e)
        {
            if (Utili.Network.CheckForInternetConnection())
            {
                if (!bgWorker.IsBusy && !bgWorkerContatti.IsBusy)
                {
                    // Only the manual path sets cicloInCorso to cicliLeggiCalendar before
                    // starting; the timer path leaves it unchanged. A click while a worker is busy
                    // does nothing.
                    cicloInCorso = cicliLeggiCalendar;
                    AvviaSincro();
                }
            }
            else
            {
                MessageBox.Show("La connessione ad Internet risulta assente! Verificare la spia di connessione sul modem e la connessione alla rete del pc e riprovare.", "Studio Digitale S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// reset is stored in resettaTutto before RunWorkerAsync, so the worker reads the value for
        /// this run; ResetCompleto passes true. With no active calendars the timer is stopped and a
        /// warning is shown.
        /// </summary>
        private void AvviaSincro(bool reset = false)
        {
            try
            {
                if (calendariAttivi > 0)
                {
                    AbilitaTasti(false);
                    ResetContatori();
                    timerNotify.Start();
                    resettaTutto = reset;
                    bgWorker.RunWorkerAsync();
                }
                else
                {
                    timerSync.Stop();
                    MessageBox.Show("Al momento non ci sono calendari attivi! Correggi le configurazioni e riavvia la sincronizzazione!", "Studio Digitale S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                Program.logger.Error("Errore avvio sincro: " + ex.Message);
            }
        }

        /// <summary>
        /// Turns the five action buttons on or off together. btnStart, btnStop and btnRiduci are
        /// not touched, so the timer can still be started or stopped during a run.
        /// </summary>
        private void AbilitaTasti(bool stato)
        {
            txtArea.Select();
            btnSync.Enabled = stato;
            btnConfig.Enabled = stato;
            btnContatti.Enabled = stato;
            btnStampa.Enabled = stato;
            btnExportCsv.Enabled = stato;
        }

        private void btnConfig_Click(object sender, EventArgs e)
        {            
            // The timer is stopped while configuring and is not restarted here. Counters are
            // refreshed from the configuration after the modal dialog closes.
            timerSync.Stop();

            Config formConfig = new Config(dataSetConfig1, dataSetConfigQuaderno1, dataSetConfigLocale1);
            formConfig.ShowDialog(this);

            RefreshContatori();
        }

        private void btnRiduci_Click(object sender, EventArgs e)
        {
            // Each click subtracts panelMain's height again, so repeated clicks keep shrinking the
            // form.
            this.Height -= panelMain.Height;
        }

        /// <summary>
        /// Starts a calendar sync with resettaTutto set. A failure is written to txtArea, followed
        /// by the time in dd/MM/yyyy HH:mm form.
        /// </summary>
        internal void ResetCompleto()
        {
            try
            {
                AvviaSincro(true);
            }
            catch (Exception ex)
            {
                txtArea.AppendText(string.Format("Errore Reset: {0}", ex.Message) + System.DateTime.Now.ToString("dd/MM/yyyy HH:mm"));
                txtArea.AppendText(System.Environment.NewLine);
            }
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Collects the RowError of every Utenti row that has errors, one per line; returns "" when
        /// no row has errors.
        /// </summary>
        private string GetErrors()
        {
            string ret = "";

            foreach (System.Data.DataRow dr in dataSetConfig1.Utenti.Rows)
            {
                if (dr.HasErrors)
                {
                    ret += dr.RowError;

                    ret += Environment.NewLine;
                }
            }

            return ret;
        }

        /// <summary>
        /// Replaces the user's calendar. The old one is hidden from the calendar list and renamed
        /// with a BACKUP suffix, a new calendar is created with the old name and description, and
        /// ur is pointed at it. Nothing happens when no service is obtained for ur.email.
        /// </summary>
        private void ResetCalendario(DataSetConfig.UtentiRow ur)
        {
            Cursor.Current = Cursors.WaitCursor;
            service = Utili.Google.GetService(ur.email);
            if (service != null)
            {
                // The ACL is read before any change, so its sharing rules can be copied to the new
                // calendar.
                Google.Apis.Calendar.v3.Data.Acl acl = service.Acl.List(ur.idcalendario).Execute();

                Google.Apis.Calendar.v3.Data.CalendarListEntry cle = service.CalendarList.Get(ur.idcalendario).Execute();
                if (cle != null)
                {
                    cle.Selected = false;
                    // The list entry is saved before the rename, so cle.Summary still holds the
                    // old name: "Studio" becomes "Studio BACKUP" on the old calendar, while the
                    // new one is created as "Studio".
                    cle = service.CalendarList.Update(cle, ur.idcalendario).Execute();

                    Google.Apis.Calendar.v3.Data.Calendar orgCal = service.Calendars.Get(ur.idcalendario).Execute();

                    orgCal.Description = orgCal.Description + " BACKUP " + DateTime.Now.ToString();
                    orgCal.Summary = orgCal.Summary + " BACKUP";
                    orgCal = service.Calendars.Update(orgCal, ur.idcalendario).Execute();

                    Google.Apis.Calendar.v3.Data.Calendar calendario = new Google.Apis.Calendar.v3.Data.Calendar();
                    calendario.Summary = cle.Summary;
                    calendario.Description = cle.Description == null ? "" : cle.Description;
                    // The new calendar's time zone is set to Europe/Rome whatever the old one
                    // used.
                    calendario.TimeZone = "Europe/Rome";
                    Google.Apis.Calendar.v3.Data.Calendar nuovo = service.Calendars.Insert(calendario).Execute();

                    // ur now holds the new calendar id; ur.calendario keeps its old value when the
                    // new summary is empty.
                    ur.idcalendario = nuovo.Id;
                    if (!string.IsNullOrEmpty(nuovo.Summary))
                    {
                        ur.calendario = nuovo.Summary;
                    }

                    // Owner rules are left out, because the account that creates the calendar owns
                    // it. The other rules are inserted without sending notifications to the people
                    // they share with.
                    List<Google.Apis.Calendar.v3.Data.AclRule> lr = acl.Items.Where(x => x.Role != "owner").ToList();
                    foreach (Google.Apis.Calendar.v3.Data.AclRule ar in lr)
                    {
                        Google.Apis.Calendar.v3.AclResource.InsertRequest iar = service.Acl.Insert(ar, nuovo.Id);
                        iar.SendNotifications = false;
                        iar.Execute();
                    }

                    if (nuovo != null)
                    {
                        // Colour belongs to the calendar list entry, so it is copied from the old
                        // entry to the new calendar's entry rather than set on the calendar
                        // itself.
                        Google.Apis.Calendar.v3.Data.CalendarListEntry cln = service.CalendarList.Get(nuovo.Id).Execute();
                        cln.ColorId = cle.ColorId;
                        service.CalendarList.Update(cln, nuovo.Id).Execute();
                    }
                }
                else
                {
                    throw new Exception("Il codice identificativo del calendario non esiste!");
                }

            }
            Cursor.Current = Cursors.Default;
        }

        private void btnStart_Click(object sender, EventArgs e)
        {            
            timerSync.Start();
        }

        private void btnStop_Click(object sender, EventArgs e)
        {            
            timerSync.Stop();
        }

        /// <summary>
        /// Standard form disposal: designer components are released only on an explicit Dispose,
        /// then the base Form cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
