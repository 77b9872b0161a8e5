/*
 * A Windows Forms window drives calendar and contact synchronisation, holding its run state in
 * many fields next to Google Calendar and People service handles and the ODBC and typed DataSet
 * objects. On load it reads 15 tray icons and wires three timers and three background workers. It
 * then starts a loading worker that checks that the server is reachable and loads the quaderno and
 * program configurations in that order. Only when every step succeeds does the completion handler
 * copy the configuration into the form, adjust the window, start the timers and enable the
 * buttons; otherwise the form closes. A separate dialog lets the user review pending deletions and
 * reset the rows they leave unselected in appucale, through SQLite or ODBC.
 */
using AgendaSync.DataSetDatiTableAdapters;
using AgendaSync.DataSetUserTableAdapters;
using AgendaSync.Modelli;
using AgendaSync.Utili;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Auth.OAuth2.Responses;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.PeopleService.v1;
using Google.Apis.PeopleService.v1.Data;
using Google.Apis.Services;
using Google.Apis.Util.Store;
using log4net;
using log4net.Config;
using WeldaTix.iCal;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Odbc;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace AgendaSync
{
    public partial class FormSync : Form
    {
        /// <summary>
        /// Pattern for a day-first date with a four-digit year followed by 24-hour time with
        /// seconds.
        /// </summary>
        private const string dtFormat = "dd/MM/yyyy HH:mm:ss";

        private int secondi;
        private int secondiMax;
        private int calendariSync;
        private int calendariAttivi;
        private int gruppiContatti;
        private int studioMedico;
        private int SyncIndex;
        private int percentuale;
        private int percPerCal;
        private int apInseritiOff;
        private int apModificatiOff;
        private int apCancellatiOff;
        private int apInseritiOn;
        private int apModificatiOn;
        private int apCancellatiOn;
        private int cicloInCorso;
        /// <summary>
        /// The constructor sets cicliLeggiCalendar to 4 and cicloInCorso to 0. After loading,
        /// cicloInCorso is raised to cicliLeggiCalendar, so both hold 4 when the first sync cycle
        /// runs.
        /// </summary>
        private int cicliLeggiCalendar;
        private int errIns;
        private int errMod;
        private int errCanc;
        private int tempoPassato;
        private int errAppucaleNotFound;
        
        private DateTime minSincro;
        private DateTime inizioSincro;
        private DateTime ultimoUpload;
        private DateTime dtStart;
        private DateTime dtEnd;
        private DateTime lastModif;
        private TimeSpan timeIn;
        private TimeSpan timeOut;
        private int countAppucale;
        private StringBuilder qry;

        private string percorsoQuaderno;
        private string connStringUser;
        private string connStringDati;
        private string filePix;
        private string line;
        private string iniziali;
        private string telefono;
        private string note;
        private string noteTmp;
        private string rowErrorMsg;
        private string extPixel;
        private string extLicenza;
        private string idStudio;
        private string titolo;
        private DateTime dataModCalendar;

        private bool resettaTutto;
        private bool resettaSingolo;
        private bool cancellaRx;
        private bool debug;
        private bool cancellaVecchiGoogle;
        private bool trovato;
        private bool trovatoDaCancellare;
        private bool noteContatti;
        private bool syncContattiOggi;
        private bool tuttodila;
        private bool escludiNonInCura;
        private bool importaNuoviPaz;
        private bool gestioneDuplicati;
        private bool ributtaSu;
        private bool faseConfig;
        private bool autoSyncContatti;
        private bool avvisaSeCancello;
        private bool gestConfermati;
        private bool consideraFuturiOnline;
        private bool abilitaInvitati;
        private bool bloccaAggioDb;
        private bool nonCancellareInQuaderno;
        private bool esportaPrestazioniInAppuntamento;


        private TimeZoneInfo fusoOrario;
        private bool riprendiTutto;
        private bool errorDatetime;
        private DateTime nullDatetime = new DateTime(1899, 12, 30);

        private DataSetDati.pazientiRow paziente;

        private OdbcConnection odbcConnectionUser;
        private OdbcConnection odbcConnectionDati;
        private OdbcDataAdapter odbcDataAdapter;
        private OdbcCommand odbcCmd;
        private bool result;
        private bool syncError;

        private CalendarService service;
        private PeopleServiceService peopleService;
        private EventsResource.GetRequest getRequest;
        private EventsResource.UpdateRequest updateReq;
        private PeopleResource.GetRequest getPeopleRequest;
        private PeopleResource.UpdateContactRequest updPeopleRequest;

        private int currentIcon;

        /// <summary>
        /// These flags start as true. Of them, the loading completion handler replaces only
        /// siPuoAvviare, taking it from Program.config.
        /// </summary>
        private bool packAppucale = true;

        private bool siPuoAvviare = true;
        private bool firstRun = true;
        private bool noteAppuntamenti = true;
        private bool ignoraListaAttesa = true;

        private DataSetDati.pazientiRow paziRow;
        private DataSetDati.pazisyncRow pazisyncRow;
        private DataSetDati.pazisyncRow[] pazisyncRows;

        private DataSetDati.fornitorRow fornRow;
        private DataSetDati.fornsyncRow fornsyncRow;

        private DataSetUser.rubricaRow rubrRow;
        private DataSetUser.rubrsyncRow rubrsyncRow;
        private DataSetUser.appuntaRow appuntaRow;

        private List<DataRow> deletedRows;

        private appuntaTableAdapter _appuntaTableAdapter = new appuntaTableAdapter();
        private appantaTableAdapter _appantaTableAdapter = new appantaTableAdapter();
        private preventTableAdapter _preventTableAdapter = new preventTableAdapter();

        /// <summary>
        /// The array length, the loop bound in FormSync_Load and the wrap value in TimerNotify_Tick
        /// must all stay at 15. A smaller array would throw IndexOutOfRangeException while the
        /// icons load or animate.
        /// </summary>
        private Icon[] icoNotify = new Icon[15];

        /// <summary>
        /// Bound in the constructor to ApriFormControlloCancellazioni, so the deletion review can
        /// be reached through this delegate field.
        /// </summary>
        private FormSync.ApriControlloCancellazioni apriControlloCancellazioni;

        /// <summary>
        /// Replaced with the array from Program.config once the configuration has loaded; before
        /// that it is null.
        /// </summary>
        internal string[][] appuntaNuoviCampi;
        private Dictionary<string, object> sqliteParams;
        private string[] prestazioni;

        private IContainer components;
        private Button btnSync;
        private StatusStrip statusStrip1;
        private ToolStripProgressBar progressBar;
        private Panel panelTop;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private TextBox txtSecondi;
        private Button btnStop;
        private System.Windows.Forms.Timer timerSync;
        private Button btnConfig;
        private Button btnStart;
        private Panel panelMain;
        private DataSetConfig dataSetConfig1;
        private DataSetUser dataSetUser1;
        private DataSetDati dataSetDati1;
        private DataSetConfigQuaderno dataSetConfigQuaderno1;
        private ToolTip toolTip1;
        private NotifyIcon notifyIcon1;
        private System.Windows.Forms.Timer timerNotify;
        private Button btnContatti;
        private ImageList imageList1;
        private DataSetConfigLocale dataSetConfigLocale1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem toolStripMenuChiudi;
        private BackgroundWorker bgWorkerContatti;
        private ToolStripMenuItem toolStripMenuMostra;
        private DataSetLog dataSetLog1;
        private BindingSource bindingLog;
        private Button btnExportCsv;
        private GroupBox SyncAutomatico;
        private TableLayoutPanel tableLayoutPanel2;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TextBox txtArea;
        private TabPage tabPage2;
        private DataGridView dataGridView1;
        private DataGridViewTextBoxColumn dottoreDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn calendarioDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn opDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn destinazioneDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn titoloDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn dataDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn ingressoDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn uscitaDataGridViewTextBoxColumn;
        private DataGridViewCheckBoxColumn noteDataGridViewCheckBoxColumn;
        private Button btnStopSync;
        private ToolStripDropDownButton toolStripDropDownButton1;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem toolStripMenuItem2;
        internal BackgroundWorker bgWorker;
        private Panel panel4;
        private Label label12;
        private Label label11;
        private Label txtCancellazioni;
        private Label txtCancellazioniOnline;
        private Label label8;
        private Panel panel3;
        private Label label10;
        private Label txtModificheOnline;
        private Label label9;
        private Label txtModifiche;
        private Label label7;
        private Panel panel2;
        private Label txtInserimentiOnline;
        private Label label5;
        private Label txtInserimenti;
        private Label label2;
        private Label label6;
        private Panel panel1;
        private Label txtTotCalendari;
        private Label label4;
        private Label txtSincronizzati;
        private Label label3;
        private Button btnStampa;
        private System.Windows.Forms.Timer timerAggiorna;
        private ToolStripMenuItem toolStripMenuItemInfo;
        private BackgroundWorker bgWorkerCaricamento;

        /// <summary>
        /// True while either a full reset or a single reset is flagged; false only when both flags
        /// are false.
        /// </summary>
        private bool StoResettando
        {
            get
            {
                return resettaTutto || resettaSingolo;
            }
        }

        public FormSync()
        {
            this.InitializeComponent();

            // The automatic-sync group and the start and stop buttons are usable only when the
            // program runs in automatic mode.
            SyncAutomatico.Enabled = btnStop.Enabled = btnStart.Enabled = Program.isAutomatico;

            cicliLeggiCalendar = 4;
            cicloInCorso = 0;

            errAppucaleNotFound = 0;

            apriControlloCancellazioni = new FormSync.ApriControlloCancellazioni(ApriFormControlloCancellazioni);

            // The path is built by plain string concatenation, so Program.pathCredenziali must end
            // with a directory separator for errdate.pix to be found. errorDatetime is true only
            // if that file exists.
            errorDatetime = File.Exists(Program.pathCredenziali + "errdate.pix");
            sqliteParams = new Dictionary<string, object>();

            // The buttons stay disabled until the loading worker succeeds; the completion handler
            // enables them again only on that path.
            AbilitaTasti(false);
        }

        private void FormSync_Load(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            // Icons are loaded eagerly, and a missing file throws here, on the UI thread, before
            // any worker starts. In debug mode the files come from an img folder relative to the
            // working directory; otherwise they come from Program.pathLocale.
            for (int x = 0; x < 15; x++)
            {
                if (Program.isDebug)
                {
                    // The file number is x + 1, so array slots 0 to 14 hold agesync_1.ico to
                    // agesync_15.ico.
                    icoNotify[x] = new Icon(string.Format(@"img\agesync_{0}.ico", (x + 1)));
                }
                else
                {
                    icoNotify[x] = new Icon(string.Format(Program.pathLocale + @"PIXELIB\AgendaSync\img\agesync_{0}.ico", (x + 1)));
                }
            }

            //attivo gli eventi per notifyicon, timer caricamento settingpix (tutto è un timer...)            
            timerNotify.Tick += new EventHandler(this.TimerNotify_Tick);
            // Attaching handlers does not start the timers. timerSync and timerAggiorna are
            // started only in the loading completion handler, and timerNotify's start is not shown
            // here.
            timerSync.Tick += new EventHandler(this.TimerSync_Tick);
            timerAggiorna.Tick += new EventHandler(TimerAggiorna_Tick);

            bgWorkerCaricamento.DoWork += new DoWorkEventHandler(BgWorkerCaricamento_DoWork);
            bgWorkerCaricamento.ProgressChanged += new ProgressChangedEventHandler(BgWorkerCaricamento_ProgressChanged);
            bgWorkerCaricamento.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BgWorkerCaricamento_RunWorkerCompleted);

            //associo gli eventi del background worker della sincronizzazione            
            bgWorker.DoWork += new DoWorkEventHandler(BackgroundWorkerSync_DoWork);
            bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorkerSync_RunWorkerCompleted);
            bgWorker.ProgressChanged += new ProgressChangedEventHandler(BackgroundWorkerSync_ProgressChanged);

            //associo gli eventi del background worker contatti          
            bgWorkerContatti.DoWork += new DoWorkEventHandler(BgWorkerContatti_DoWork);
            bgWorkerContatti.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BgWorkerContatti_RunWorkerCompleted);
            bgWorkerContatti.ProgressChanged += new ProgressChangedEventHandler(BgWorkerContatti_ProgressChanged);

            //avvio controlli e caricamenti
            bgWorkerCaricamento.RunWorkerAsync();

            // Set as soon as the loading worker is launched, before its outcome is known.
            Program.isStarted = true;

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Runs on the UI thread, so the worker's status strings can be appended to txtArea here.
        /// Each message goes on its own line, and a progress report without a message is ignored.
        /// </summary>
        private void BgWorkerCaricamento_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.UserState != null)
            {
                txtArea.AppendText(e.UserState.ToString());
                txtArea.AppendText(Environment.NewLine);
            }
        }

        /// <summary>
        /// faseConfig becomes true only as the last step of the loading worker. Any earlier return
        /// there leaves it false, and the form closes; the failure text has already been appended
        /// to txtArea.
        /// </summary>
        private void BgWorkerCaricamento_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Program.logger.Debug("Caricamento completato!");

            //reimposto le variabili dataset
            if (faseConfig)
            {
                dataSetConfig1 = Program.config.DataSetConfig;
                dataSetConfigLocale1 = Program.config.DataSetConfigLocale;
                dataSetConfigQuaderno1 = Program.config.DataSetConfigQuaderno;
                siPuoAvviare = Program.config.siPuoAvviare;
                tuttodila = Program.config.tuttodila;
                appuntaNuoviCampi = Program.config.appuntaNuoviCampi;

                // RefreshContatori runs only after the configuration datasets have been copied
                // into the form's fields.
                RefreshContatori();

                cicloInCorso = cicliLeggiCalendar;

                if (dataSetConfig1.Impostazioni.First().ridotto)
                {
                    // The reduced layout shortens the window by the height of panelMain, leaving
                    // the area above it visible.
                    Height = this.Height - panelMain.Height;
                }

                if (dataSetConfig1.Impostazioni.First().minimizza)
                {
                    this.ShowInTaskbar = false;
                    this.WindowState = FormWindowState.Minimized;
                    this.Hide();
                }
                // The sync timer starts only when all three conditions hold: automatic mode,
                // autostart set in Impostazioni, and an idle sync worker. Otherwise syncing waits
                // for the user.
                if (Program.isAutomatico && dataSetConfig1.Impostazioni.First().autostart && !bgWorker.IsBusy)
                {
                    timerSync.Start();
                }

                // Started on every successful load, regardless of autostart, so the update flag is
                // checked for the whole session.
                timerAggiorna.Start();

                AbilitaTasti(true);
            }
            else
            {
                this.Close();
            }
        }

        /// <summary>
        /// Runs on a worker thread and touches no controls; it reports text through ReportProgress
        /// instead. The checks are ordered so that each one relies on the previous: Impostazioni
        /// can be read only after CaricaConfigurazioni has succeeded.
        /// </summary>
        private void BgWorkerCaricamento_DoWork(object sender, DoWorkEventArgs e)
        {
            bgWorkerCaricamento.ReportProgress(0, "Attendere prego...");

            if (!Network.IsNetworkPathReachable(Program.pathServer))
            {
                bgWorkerCaricamento.ReportProgress(0, "Server non raggiungibile...");
                return;
            }
            
            if (!Program.config.CaricaConfigQuaderno())
            {
                bgWorkerCaricamento.ReportProgress(0, "Caricamento configurazioni di quaderno fallito...");
                return;
            }
            
            if (!Program.config.CaricaConfigurazioni())
            {
                bgWorkerCaricamento.ReportProgress(0, "Caricamento configurazioni programma fallito...");
                return;
            }

            // When the debug column is null, debug keeps its default of false.
            if (!Program.config.DataSetConfig.Impostazioni.First().IsdebugNull())
            {
                debug = Program.config.DataSetConfig.Impostazioni.First().debug;
            }

            if(debug)
                GUtils.TurnOnLoggingDebug();

            bgWorkerCaricamento.ReportProgress(0, "Inizializzazione completata...");
            // Must stay the last statement, because the completion handler treats it as proof that
            // every step above succeeded.
            faseConfig = true;
        }
        
        private void TimerAggiorna_Tick(object sender, EventArgs e)
        {
            // When the update flag is raised, a running sync is cancelled first. The form only
            // closes on a later tick, once neither worker is busy. The worker is cancelled before
            // the message, which is shown once: the ticks that come while it is open, or while
            // the worker is stopping, find the cancel already pending.
            if (Modelli.Costanti.FileAggiorna)
            {
                if (bgWorker.IsBusy)
                {
                    if (!bgWorker.CancellationPending)
                    {
                        bgWorker.CancelAsync();
                        MessageBox.Show("Quaderno in aggiornamento, interrompo la sincronizzazione. Si prega di riavviare una volta terminato l'aggiornamento!", "Esempio Software S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                else if (bgWorkerContatti.IsBusy)
                {
                    if (!bgWorkerContatti.CancellationPending)
                    {
                        bgWorkerContatti.CancelAsync();
                        MessageBox.Show("Quaderno in aggiornamento, interrompo la sincronizzazione. Si prega di riavviare una volta terminato l'aggiornamento!", "Esempio Software S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                else
                {
                    Program.logger.Info("Programma chiuso automaticamente per manutenzione");
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Advances the tray icon one frame per tick. For example, once index 14 is shown,
        /// currentIcon becomes 15 and is reset to 0, so the animation loops.
        /// </summary>
        private void TimerNotify_Tick(object sender, EventArgs e)
        {
            notifyIcon1.Icon = icoNotify[currentIcon];
            currentIcon++;
            if (currentIcon == 15)
            {
                currentIcon = 0;
            }
        }

        private bool ApriFormControlloCancellazioni(bool isNoteGiornaliere, int medico, string calendario)
        {
            bool ret = false;
            // The query is lazy and is evaluated by the foreach below. Isdb_apmedicNull is tested
            // before db_apmedic is read, because a typed DataRow throws StrongTypingException when
            // a null column is read.
            var cancellati = dataSetUser1.appucale.Where(x => x.db_operaca == 3 && !x.Isdb_apmedicNull() && x.db_apmedic == medico && x.db_datatam <= x.db_caupdat);
            foreach (var ctrlDel in cancellati)
            {
                if (isNoteGiornaliere)
                {
                    // Day-note rows carry empty entry and exit times. The selection checkbox
                    // starts as the opposite of nonCancellareInQuaderno.
                    dataSetLog1.Controllo.AddControlloRow(ctrlDel.db_xxcode, ctrlDel.db_cadescr, ctrlDel.db_cadata.ToString("dd/MM/yyyy"), "", "", !nonCancellareInQuaderno);
                }
                else
                {
                    // Times are formatted with the current culture's decimal separator before a
                    // comma is swapped for a colon. For example, 9.3 becomes "09,30" and then
                    // "09:30" under a comma culture, but stays "09.30" where the separator is a
                    // dot.
                    dataSetLog1.Controllo.AddControlloRow(ctrlDel.db_xxcode, ctrlDel.db_cadescr, ctrlDel.db_cadata.ToString("dd/MM/yyyy"), ctrlDel.db_caorein.ToString("00.00").Replace(",", ":"), ctrlDel.db_caoreou.ToString("00.00").Replace(",", ":"), !nonCancellareInQuaderno);
                }
            }
            // The count covers every row in the Controllo table, including any that were already
            // there before this call.
            if (dataSetLog1.Controllo.Count > 0)
            {
                // First throws InvalidOperationException if no AGENDAMEDICI row has this medico
                // code.
                var medDesc = dataSetConfigQuaderno1.AGENDAMEDICI.Where(x => x.db_code == medico).First().db_agmedesc;
                ControlloCancellazioni cc = new ControlloCancellazioni(dataSetLog1, medDesc, calendario);
                // Returns true only when the dialog closes with OK. With no pending deletions, or
                // when the dialog is dismissed, the result stays false. The dialog is disposed
                // once closed, as it is shown again on each cycle with deletions.
                DialogResult esito = cc.ShowDialog();
                cc.Dispose();
                if (esito == DialogResult.OK)
                {
                    ret = true;

                    /*Annullo la cancellazione su quaderno e forzo il dato a 0*/
                    qry = new StringBuilder("UPDATE appucale SET ");
                    qry.Append(" db_operaca = 0, ");
                    qry.Append(" db_request = 'Cancellazione su quaderno annullata da utilizzatore' ");
                    qry.Append(" WHERE db_xxcode = {0} ; ");
                    // Only rows the user left unselected are reset. db_operaca becomes 0 both in
                    // the in-memory appucale table and in the database, and selected rows keep
                    // their pending value.
                    foreach (var ctrlDel in dataSetLog1.Controllo.Where(x => x.selezione == false))
                    {
                        foreach (var rigaAppucale in dataSetUser1.appucale.Where(x => x.db_xxcode == ctrlDel.db_xxcode))
                        {
                            rigaAppucale.db_operaca = 0;
                            if (Program.config.dbsqlite)
                            {
                                // The code is turned into a quoted SQL literal with single quotes
                                // doubled. For example, a code of 12 is written as '12'.
                                string codice = "'" + rigaAppucale.db_xxcode.ToString().Replace("'", "''") + "'";
                                SQLiteHelp.EseguiTransazione(Path.Combine(percorsoQuaderno, "USER", "appucale.db"), string.Format(qry.ToString(), codice), null);
                            }
                            else
                            {
                                // A new connection is opened and closed by the using block for
                                // every row updated.
                                using (odbcConnectionUser = new OdbcConnection(connStringUser))
                                {
                                    // ODBC binds parameters by position to "?" markers, so the
                                    // name @db_xxcode is not used for matching; only the order of
                                    // parameters counts.
                                    odbcCmd = new OdbcCommand(string.Format(qry.ToString(), "?"), odbcConnectionUser);
                                    odbcCmd.CommandType = CommandType.Text;
                                    odbcCmd.Parameters.AddWithValue("@db_xxcode", rigaAppucale.db_xxcode);
                                    odbcConnectionUser.Open();
                                    odbcCmd.ExecuteNonQuery();
                                }
                            }
                        }
                    }
                }
            }

            // True only when the dialog closed with OK. When there are no deletions to review, or
            // the dialog is dismissed, the result is false.
            return ret;
        }
    }
}
