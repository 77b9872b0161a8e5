/*
 * Exports the desk notebook's contacts to Google contacts on a background worker, and also holds
 * helpers for CSV output, request throttling and hiding the window to the tray. The contacts
 * button checks the Internet connection and that neither worker is busy, then calls
 * AvviaSincroContatti. The DoWork handler loads the notebook contacts and then processes each
 * configured account group in turn. It sends progress text that the ProgressChanged handler shows
 * on the UI thread. The completion handler saves the last-export date only if syncError stayed
 * false, and then shows the outcome when the run was manual.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using AgendaSync.Modelli;
using AgendaSync.Utili;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Services;
using Google.Apis.Util.Store;
using Google.Apis.Auth;
using Google.Apis.Auth.OAuth2.Flows;
using Google.Apis.Http;
using Google.Apis.PeopleService.v1;
using Google.Apis.PeopleService.v1.Data;
using Google.Apis.Requests;

namespace AgendaSync
{
    public partial class FormSync : Form
    {
        // Nuova funzione per la generazuione dei file csv
        private void DoFileCsv(string archivio)
        {
            // Splits the Csv table into files of at most REQUEST_LIMIT rows, each with its own
            // header line; when the table is empty no file is written.
            int recordCount = dataSetDati1.Csv.Count;
            if (recordCount > 0)
            {
                const int REQUEST_LIMIT = 3000;
                // The division is done in double so a remainder adds a file: for 6001 rows,
                // 6001/3000.0 = 2.0003 rounds up to 3 files holding 3000, 3000 and 1 rows.
                int requestCount = (int)Math.Ceiling(recordCount / (double)REQUEST_LIMIT);
                StringBuilder csv = new StringBuilder();
                string csvcolumn;
                List<string> columnList;
                for (int i = 0; i < requestCount; i++)
                {
                    // The header is rebuilt for every chunk, so each file can be read on its own;
                    // column names are joined as they are, without quoting.
                    var columnNames = dataSetDati1.Csv.Columns
                        .Cast<DataColumn>()
                        .Select(column => column.ColumnName);
                    // A new builder per chunk keeps rows from earlier chunks out of later files.
                    csv = new StringBuilder();
                    csv.AppendLine(string.Join(",", columnNames));
                    // Chunk i takes rows i*3000 through i*3000+2999, so chunk 1 starts at row
                    // 3000.
                    foreach (DataSetDati.CsvRow row in dataSetDati1.Csv.AsEnumerable().Skip(i * REQUEST_LIMIT).Take(REQUEST_LIMIT))
                    {
                        columnList = new List<string>();
                        for (int j = 0; j < dataSetDati1.Csv.Columns.Count; j++)
                        {
                            // A DBNull cell is written as an empty field, the same output as an
                            // empty string.
                            if (!Convert.IsDBNull(row[j]))
                            {
                                // Inner quotes are doubled first and then the whole field is
                                // wrapped, so a value such as a"b becomes "a""b". A field with
                                // any line break, a lone line feed or carriage return as well as
                                // the pair, is wrapped too.
                                csvcolumn = row[j].ToString().Replace("\"", "\"\"");
                                if (csvcolumn.Contains(",") || csvcolumn.Contains("\n") || csvcolumn.Contains("\r") || csvcolumn.Contains("\""))
                                {
                                    csvcolumn = string.Format("\"{0}\"", csvcolumn);
                                    columnList.Add(csvcolumn);
                                }
                                else
                                {
                                    columnList.Add(csvcolumn);
                                }
                            }
                            else
                            {
                                columnList.Add("");
                            }
                        }
                        csv.AppendLine(string.Join(",", columnList));
                    }
                    // File i is written to pathLocale + "TEMP\" as archivio-google-i.csv, and
                    // File.WriteAllText replaces any file already at that path.
                    File.WriteAllText(String.Format(Program.pathLocale + "TEMP\\{0}-google-{1}.csv", archivio, i), csv.ToString());
                }
            }
        }

        // Controllo richieste/secondo
        private void ControlloQuota(ref int richiesteAlSecondo, ref DateTime inizioBlocco)
        {            
            // The counter lives in the caller through ref, and every call waits 100 ms. When the
            // count reaches 10 and less than a second has passed since inizioBlocco, it waits
            // another 1500 ms. The count and block start are then reset.
            richiesteAlSecondo = richiesteAlSecondo + 1;
            Thread.Sleep(100);
            if (richiesteAlSecondo > 9)
            {
                if ((DateTime.Now - inizioBlocco).TotalMilliseconds < 1000)
                {
                    Thread.Sleep(1500);
                }
                richiesteAlSecondo = 0;
                inizioBlocco = DateTime.Now;
            }
        }

        /// <summary>
        /// Throttles People API calls by the time since inizioBlocco, which the caller keeps
        /// through ref; tempoPassato is a form field overwritten on each call.
        /// </summary>
        private void ControlloQuotaPeople(ref DateTime inizioBlocco, bool write)
        {
            //Limite previsto a 90 richieste al minuto; quindi una ogni 0,7 secondi in scrittura e 2000-60000 in lettura 
            tempoPassato = (int)(DateTime.Now - inizioBlocco).TotalMilliseconds;
            if (write)
            {
                if (tempoPassato < 700)
                {
                    // For writes only the remainder is waited, so at least 700 ms separate two
                    // writes: if 250 ms passed, it sleeps 450 ms.
                    Thread.Sleep(700-tempoPassato);
                }
                inizioBlocco = DateTime.Now;
            }
            else
            {
                if (tempoPassato < 60000)
                {
                    // For reads the full 60000 ms is waited, not the remainder, so even after 59 s
                    // the wait is another 60 s.
                    Thread.Sleep(60000);
                }
                // The block start is reset after the wait, so the next interval is measured from
                // the end of this call.
                inizioBlocco = DateTime.Now;
            }            
        }
        /// <summary>
        /// Nasconde e mette in icone la finestra sulla notifica
        /// </summary>
        #region windows

        private void FormSync_Resize(object sender, EventArgs e)
        {
            // Minimizing hides the form and its taskbar button, leaving only the tray icon;
            // returning to Normal scrolls the log to its last line.
            if (FormWindowState.Minimized == WindowState)
            {
                ShowInTaskbar = false;
                Hide();
            }
            else if (FormWindowState.Normal == WindowState)
            {
                txtArea.SelectionStart = txtArea.Text.Length;
                txtArea.ScrollToCaret();
            }

        }

        /// <summary>
        /// Double-clicking the tray icon restores a minimized form to Normal or hides a maximized
        /// one. A form in Normal state is left unchanged.
        /// </summary>
        private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (FormWindowState.Minimized == WindowState)
            {
                ShowInTaskbar = true;
                Show();
                WindowState = FormWindowState.Normal;
                BringToFront();
            }
            else if (FormWindowState.Maximized == WindowState)
            {
                ShowInTaskbar = false;
                Hide();
                WindowState = FormWindowState.Minimized;
            }
        }
        private void FormSync_FormClosed(object sender, FormClosedEventArgs e)
        {
        }
        #endregion

        #region contatti

        /// <summary>
        /// Sincronizza contatti con Google Contatti
        /// </summary>
        private void btnContatti_Click(object sender, EventArgs e)
        {
            // Both workers are checked, so a contacts run cannot start while the other worker
            // runs; a click while either is busy is ignored without a message.
            if (Network.CheckForInternetConnection())
            {                
                if (!bgWorker.IsBusy && !bgWorkerContatti.IsBusy)
                {
                    AvviaSincroContatti();                    
                }
            }
            else
            {
                MessageBox.Show("La connessione ad Internet sembra assente! Verificare la spia di connessione sul modem e la connessione alla rete del pc e riprovare.", Costanti.MsgTitolo, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void BgWorkerContatti_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            // DoWork raises percentuale with ++ at each step, so reported values can pass 100 and
            // are clamped here.
            if (e.ProgressPercentage > 100)
            {
                progressBar.Value = 100;
            }
            else
            {
                progressBar.Value = e.ProgressPercentage;
            }

            // A report with null UserState updates only the bar and the counters and adds no log
            // line.
            if (e.UserState != null)
            {
                txtArea.AppendText(e.UserState.ToString());
                txtArea.AppendText(Environment.NewLine);
            }
            // The counters are form fields filled by the export steps; they are copied to the text
            // boxes on every report.
            txtSincronizzati.Text = calendariSync.ToString();
            txtInserimenti.Text = apInseritiOff.ToString();
            txtModifiche.Text = apModificatiOff.ToString();
            txtCancellazioni.Text = apCancellatiOff.ToString();
            txtInserimentiOnline.Text = apInseritiOn.ToString();
            txtModificheOnline.Text = apModificatiOn.ToString();
            txtCancellazioniOnline.Text = apCancellatiOn.ToString();
        }

        private void BgWorkerContatti_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {

            // When a maintenance or update flag is set, the form closes at once, without clearing
            // data or saving the export date.
            if (Costanti.FileManutenzione || Costanti.FileAggiorna)
            {
                Program.logger.Info("Programma chiuso automaticamente per manutenzione");
                Close();
            }
            else
            {
                // Clearing both datasets makes the next run load the contacts fresh; the tray icon
                // goes back to its first frame once the timer stops.
                dataSetUser1.Clear();
                dataSetDati1.Clear();
                timerNotify.Stop();
                notifyIcon1.Icon = icoNotify[0];
                progressBar.Value = percentuale = 100;
                txtArea.AppendText("*****************************************");
                txtArea.AppendText(Environment.NewLine);

				//Solo se la sincronizzazione sembra andare a buon fine! Così il sistema non si pianta se non c'è connessione!
				if (!syncError)
				{
					try
					{
						// First() throws if Impostazioni has no row; that case and any write error
						// are caught and shown. syncContattiOggi is set only after the file is
						// written.
						dataSetConfig1.Impostazioni.First().ultimoesporta = DateTime.Now;
						dataSetConfig1.WriteXml(Program.fileConfig);
						syncContattiOggi = true;
					}
					catch (Exception ex)
					{
						MessageBox.Show("Errore scrittura file di configurazione! " + ex.Message, Costanti.MsgTitolo, MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}

                AbilitaTasti(true);
                // Dialogs appear only for manual runs. Non-zero insert, modify or delete error
                // counts take precedence over syncError, and the success prompt appears only when
                // the counts are zero and syncError is false.
                if (Program.isManuale && (errIns + errMod + errCanc > 0)) 
                {
                    MessageBox.Show("Sono stati rilevati degli errori durante la procedura di esportazione, si prega di provare ad eseguire nuovamente la procedura!" + Environment.NewLine + "Se il problema persiste contattare l'assistenza" + Environment.NewLine + "Inserimento: " + errIns.ToString() + Environment.NewLine + "Modifica: " + errMod.ToString() + Environment.NewLine + "Cancellazione: " + errCanc.ToString() + Environment.NewLine, Costanti.MsgTitolo, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if(Program.isManuale && syncError)
                {
                    MessageBox.Show("Sono stati rilevati degli errori durante la procedura di esportazione, si prega di provare ad eseguire nuovamente la procedura!" + Environment.NewLine + "Se il problema persiste contattare l'assistenza", Costanti.MsgTitolo, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (Program.isManuale && errIns + errMod + errCanc == 0)
                {
                    if (MessageBox.Show("Procedura di esportazione contatti completata correttamente! Chiudo la schermata di sincronizzazione?", Costanti.MsgTitolo, MessageBoxButtons.YesNo, MessageBoxIcon.None) == DialogResult.Yes)
                    {
                        Close();
                    }
                }
            }            
        }

        /// <summary>
        /// Runs on the worker thread and touches the UI only through ReportProgress. Errors outside
        /// the group loop fall to the outer catch.
        /// </summary>
        private void BgWorkerContatti_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                if (Costanti.FileManutenzione || Costanti.FileAggiorna)
                {
                    return;
                }

                Program.logger.Debug("Avvio sincronizzazione contatti");
                int currentGroup = 1;
                inizioSincro = DateTime.Now;
                syncError = false;
                percentuale = 1;
                // Integer division gives each group a share of the bar: with 3 groups percPerCal
                // is 33, so the last group reports 99 and the final report sets 100. Zero groups
                // throws DivideByZeroException, which the outer catch turns into syncError.
                percPerCal = 100 / gruppiContatti;
                bgWorkerContatti.ReportProgress(percentuale, "Avvio esportazione - " + DateTime.Now.ToString(dtFormat));
                
                // Carico per prosciutto i contatti del quaderno
                bgWorkerContatti.ReportProgress(percentuale, "Lettura contatti dal quaderno - " + DateTime.Now.ToString(dtFormat));
                // If loading fails, the loop is skipped, syncError is set and the bar goes to 100.
                if (CaricaContattiQuaderno(false))
                {
                    // The counts take only rows whose controllo field is null, empty or
                    // whitespace.
                    bgWorkerContatti.ReportProgress(percentuale, "Contatti pazienti: " + dataSetDati1.pazienti.Where(x => string.IsNullOrWhiteSpace(x.controllo)).Count().ToString());
                    bgWorkerContatti.ReportProgress(percentuale, "Contatti fornitori: " + dataSetDati1.fornitor.Where(x => string.IsNullOrWhiteSpace(x.controllo)).Count().ToString());
                    bgWorkerContatti.ReportProgress(percentuale, "Contatti rubrica: " + dataSetUser1.rubrica.Where(x => string.IsNullOrWhiteSpace(x.controllo)).Count().ToString());

                    // Only users with esporta set and true are exported. Each group has its own
                    // try, so a failure sets syncError but the loop moves on to the next group.
                    foreach (DataSetConfig.UtentiRow groupCalendar in dataSetConfig1.Utenti.Where(x => (!x.IsesportaNull() && x.esporta)))
                    {
                        // The flags are checked again before each group, so maintenance or an
                        // update stops the run between groups.
                        if (Costanti.FileManutenzione || Costanti.FileAggiorna)
                        {
                            return;
                        }
                        try
                        {
                            // percentuale++ reports the current value and then adds one, so each
                            // step moves the bar by one point.
                            bgWorkerContatti.ReportProgress(percentuale++, string.Format("Verifico permessi dell'account {0} per accedere al gruppo {1} - ", groupCalendar.email, groupCalendar.gruppo) + DateTime.Now.ToString(dtFormat));                            
                            peopleService = Utili.Google.GetPeopleService(groupCalendar.email);
                            if (peopleService != null)
                            {
                                bgWorkerContatti.ReportProgress(percentuale++, "Verifico esistenza etichetta contatti su Google... - " + DateTime.Now.ToString(dtFormat));
                                // A missing or unreadable label throws, which the group's catch
                                // logs under that group's name before the next group.
                                if (!VerificoEtichettaContatti(groupCalendar.idgruppo))
                                {
                                    throw new Exception("etichetta inesistente");
                                }                                
                                bgWorkerContatti.ReportProgress(percentuale++, "Ricerca contatti su Google... - " + DateTime.Now.ToString(dtFormat));
                                // Per group the steps run in this fixed order: download from
                                // Google, compare with the notebook, then export.
                                ScaricoContattiGoogle(groupCalendar);
                                bgWorkerContatti.ReportProgress(percentuale++, "Controllo modifiche su quaderno... - " + DateTime.Now.ToString(dtFormat));
                                ConfrontoDaQuaderno(groupCalendar);
                                bgWorkerContatti.ReportProgress(percentuale++, "Esporto... - " + DateTime.Now.ToString(dtFormat));
                                EsportaContatti(groupCalendar);
                                // When a group ends, the bar is set to its share: the 2nd of 4
                                // groups reports 25 * 2 = 50.
                                bgWorkerContatti.ReportProgress(percPerCal * currentGroup, string.Format("Completata esportazione gruppo: {0} ", groupCalendar.gruppo) + DateTime.Now.ToString(dtFormat));
                            }
                            else
                            {
                                // A null service is counted as an error but does not stop the
                                // loop.
                                syncError = true;
                                bgWorkerContatti.ReportProgress(percPerCal * currentGroup, "Accesso al gruppo contatti fallito!!! - " + DateTime.Now.ToString(dtFormat));
                            }  
                        }
                        catch(Exception ex)
                        {
                            syncError = true;
                            bgWorkerContatti.ReportProgress(percPerCal * currentGroup, string.Format("Errore gruppo contatti {0}: {1} - ", groupCalendar.gruppo, ex.Message) + DateTime.Now.ToString(dtFormat));
                        }
                        // The group index is raised after a failure too, so the bar position stays
                        // tied to the group's place in the list.
                        currentGroup++;
                    }
                    percentuale = 100;
                    bgWorkerContatti.ReportProgress(percentuale, "Fine esportazione - " + DateTime.Now.ToString(dtFormat));
                }
                else
                {
                    syncError = true;
                    percentuale = 100;
                    bgWorkerContatti.ReportProgress(percentuale, "Esportazione fallita - " + DateTime.Now.ToString(dtFormat));
                }
            }
            catch (Exception ex)
            {
                // Errors outside the group loop are logged and set syncError, so the export date
                // is not saved and the run is not reported as completed.
                syncError = true;
                Program.logger.Error("Errore durante la procedura di esportazione: " + ex.Message);
            }

        }

        #endregion

        #region metodi

        private bool VerificoEtichettaContatti(string idgruppo)
        {
            // Fetches the contact group by id with a blocking call; an API error surfaces as an
            // exception to DoWork's per-group catch, and a non-null response counts as existing.
            Google.Apis.PeopleService.v1.Data.ContactGroup response = peopleService.ContactGroups.Get(idgruppo).Execute();
            return response != null;
        }
        #endregion
    }
}
