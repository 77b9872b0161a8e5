/*
 * Settings dialog bound to the Impostazioni and Utenti tables of a DataSetConfig supplied by the
 * caller. The constructor creates one bound checkbox per entry of opzioni and binds the two
 * numeric fields, so edits go straight into the table rows. Salva commits those edits and writes
 * the data set to Program.fileConfig; Annulla discards them by reloading that file. Accounts are
 * edited in modal FormUtente and MapStudiSedi dialogs. The reset and .ics recovery buttons call
 * methods on the owner, which must be a FormSync.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace AgendaSync
{
    /// <summary>
    /// Impostazioni del programma: i valori di Impostazioni, gli account Google di Utenti (con
    /// FormUtente), la mappa delle sedi (MapStudiSedi) e le procedure di FormSync raggiungibili solo
    /// da qui: reset completo, reset di un calendario, recupero da file .ics e recupero delle
    /// impostazioni del programma precedente.
    /// </summary>
    public partial class Config : Form
    {
        // Colonne booleane di Impostazioni e descrizione mostrata
        private static readonly string[][] opzioni = new string[][]
        {
            new string[] { "autostart", "Avvia la sincronizzazione automatica all'apertura" },
            new string[] { "minimizza", "Avvia ridotto a icona" },
            new string[] { "ridotto", "Avvia con la finestra ridotta" },
            new string[] { "storico", "Usa l'archivio storico" },
            new string[] { "cancellarx", "Cancella da Quaderno gli appuntamenti cancellati su Google" },
            new string[] { "noncancellare", "Proponi di non cancellare su Quaderno" },
            new string[] { "avvisasecancello", "Chiedi conferma delle cancellazioni da Google" },
            new string[] { "cancellavecchigoogle", "Cancella da Google gli appuntamenti passati" },
            new string[] { "calendarfuturi", "Considera su Google solo gli appuntamenti futuri" },
            new string[] { "packappucale", "Compatta l'archivio di sincronizzazione" },
            new string[] { "duplicaappu", "Gestisci gli appuntamenti duplicati" },
            new string[] { "noteappunta", "Esporta le note degli appuntamenti" },
            new string[] { "esportaprestazioni", "Esporta le prestazioni negli appuntamenti" },
            new string[] { "ignoralistaattesa", "Ignora la lista d'attesa" },
            new string[] { "gestconfermati", "Gestisci gli appuntamenti confermati" },
            new string[] { "invitipazienti", "Gestisci gli inviti ai pazienti" },
            new string[] { "importapazienti", "Importa i nuovi pazienti da Google" },
            new string[] { "autocontatti", "Esporta i contatti una volta al giorno" },
            new string[] { "notecontatti", "Esporta le note dei contatti" },
            new string[] { "escludinonincura", "Escludi i pazienti non in cura" },
            new string[] { "bloccaaggiodb", "Non aggiornare l'archivio all'avvio" },
            new string[] { "dbsqlite", "Archivio di sincronizzazione SQLite" },
            new string[] { "localappdata", "Dati locali nella cartella dell'utente" },
            new string[] { "debug", "Registro di debug" },
        };

        /// <summary>
        /// The data sets belong to the caller and are edited in place; Salva writes only
        /// dataSetConfig.
        /// </summary>
        private readonly DataSetConfig dataSetConfig;
        private readonly DataSetConfigQuaderno dataSetConfigQuaderno;
        private readonly DataSetConfigLocale dataSetConfigLocale;

        public Config(DataSetConfig dataSetConfig, DataSetConfigQuaderno dataSetConfigQuaderno, DataSetConfigLocale dataSetConfigLocale)
        {
            InitializeComponent();
            this.dataSetConfig = dataSetConfig;
            this.dataSetConfigQuaderno = dataSetConfigQuaderno;
            this.dataSetConfigLocale = dataSetConfigLocale;

            // Both binding sources point at the caller's tables, so the checkboxes and the grid
            // show and change those rows directly.
            impostazioniBindingSource.DataSource = dataSetConfig.Impostazioni;
            utentiBindingSource.DataSource = dataSetConfig.Utenti;

            // Each opzioni pair becomes a checkbox named "chk" plus the column, so autostart gives
            // chkautostart, bound to the current Impostazioni row. OnPropertyChanged writes to the
            // row on every click instead of on losing focus, and DBNull shows as unchecked.
            foreach (string[] opzione in opzioni)
            {
                CheckBox chk = new CheckBox();
                chk.AutoSize = true;
                chk.Name = "chk" + opzione[0];
                chk.Text = opzione[1];
                chk.DataBindings.Add("Checked", impostazioniBindingSource, opzione[0], true, DataSourceUpdateMode.OnPropertyChanged, false);
                flowOpzioni.Controls.Add(chk);
            }
            // If the column holds DBNull, the spinners show 60 seconds and 4 cycles.
            // InitializeComponent limits seconds to 10 through 86400 and cycles to at least 1.
            numSecondi.DataBindings.Add("Value", impostazioniBindingSource, "secondi", true, DataSourceUpdateMode.OnPropertyChanged, 60);
            numCicli.DataBindings.Add("Value", impostazioniBindingSource, "ciclicalendar", true, DataSourceUpdateMode.OnPropertyChanged, 4);
            // First() throws on an empty Configurazioni table, so a local configuration row must
            // exist before this form is built.
            lblPercorso.Text = "Percorso Quaderno: " + dataSetConfigLocale.Configurazioni.First().PercorsoServer;
        }

        /// <summary>
        /// Cast of Owner: the form has to be shown with a FormSync as owner, or the tool buttons
        /// fail with an invalid cast or a null reference.
        /// </summary>
        private FormSync Principale
        {
            get { return (FormSync)Owner; }
        }

        private DataSetConfig.UtentiRow UtenteSelezionato
        {
            // Null when the grid has no current row, as with an empty account list; otherwise it
            // is the typed row behind the DataRowView.
            get { return utentiBindingSource.Current == null ? null : (DataSetConfig.UtentiRow)((DataRowView)utentiBindingSource.Current).Row; }
        }

        private void ApriUtente(bool nuovo, bool modifica, bool duplica)
        {
            // Index of the selected row in the table, or 0 with no selection. It is computed
            // before the check, so a new account can still be opened on an empty grid.
            int indice = UtenteSelezionato == null ? 0 : dataSetConfig.Utenti.Rows.IndexOf(UtenteSelezionato);
            // Editing and duplicating need a selected account; creating a new one does not.
            if ((modifica || duplica) && UtenteSelezionato == null)
            {
                return;
            }
            FormUtente frm = new FormUtente(dataSetConfig, dataSetConfigQuaderno, nuovo, modifica, duplica, indice);
            frm.ShowDialog(this);
            // The grid is refreshed after the modal dialog closes, because FormUtente receives the
            // same data set and may have changed its rows.
            utentiBindingSource.ResetBindings(false);
        }

        private void btnNuovo_Click(object sender, EventArgs e)
        {
            ApriUtente(true, false, false);
        }

        private void btnModifica_Click(object sender, EventArgs e)
        {
            ApriUtente(false, true, false);
        }

        private void btnDuplica_Click(object sender, EventArgs e)
        {
            ApriUtente(false, false, true);
        }

        private void btnSedi_Click(object sender, EventArgs e)
        {
            new MapStudiSedi(dataSetConfig).ShowDialog(this);
        }

        private void btnResetCompleto_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Tutti i calendari attivi verranno ricreati da Quaderno, i calendari attuali saranno rinominati BACKUP. Procedere?", Program.mioTitolo, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                // Saves first, so the file holds the current edits before ResetCompleto runs. The
                // form closes only after the reset returns; an exception from either call leaves
                // it open.
                Salva();
                Principale.ResetCompleto();
                Close();
            }
        }

        private void btnResetCalendario_Click(object sender, EventArgs e)
        {
            var utente = UtenteSelezionato;
            if (utente != null && MessageBox.Show("Il calendario " + utente.calendario + " verrà ricreato da Quaderno, quello attuale sarà rinominato BACKUP. Procedere?", Program.mioTitolo, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                // Wait cursor during the reset. On error it is restored before the message box,
                // and again after the block in every case.
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    Principale.ResetSingoloCalendario(utente);
                }
                catch (Exception ex)
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("Errore reset del calendario! " + ex.Message, Program.mioTitolo, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                Cursor.Current = Cursors.Default;
            }
        }

        private void btnIcal_Click(object sender, EventArgs e)
        {
            var utente = UtenteSelezionato;
            if (utente == null)
            {
                return;
            }
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = "Calendario iCal (*.ics)|*.ics";
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    // Same cursor handling as the calendar reset, around the recovery from the
                    // chosen .ics file for the selected account.
                    Cursor.Current = Cursors.WaitCursor;
                    try
                    {
                        Principale.IcalRecovery(dlg.FileName, utente);
                    }
                    catch (Exception ex)
                    {
                        Cursor.Current = Cursors.Default;
                        MessageBox.Show("Errore recupero da iCal! " + ex.Message, Program.mioTitolo, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        private void btnRecuperoConfig_Click(object sender, EventArgs e)
        {
            GUtils.RecuperoConfig(dataSetConfig, dataSetConfigLocale, dataSetConfigQuaderno);
            // The grid is refreshed so it shows any changes the recovery made to Utenti.
            utentiBindingSource.ResetBindings(false);
        }

        private void Salva()
        {
            // EndEdit pushes pending control edits into the rows before WriteXml; without it, the
            // last change could be missing from the file.
            impostazioniBindingSource.EndEdit();
            utentiBindingSource.EndEdit();
            dataSetConfig.WriteXml(Program.fileConfig);
        }

        private void btnSalva_Click(object sender, EventArgs e)
        {
            try
            {
                Salva();
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Errore scrittura file di configurazione! " + ex.Message, Program.mioTitolo, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnAnnulla_Click(object sender, EventArgs e)
        {
            // Le modifiche non salvate si perdono rileggendo il file
            impostazioniBindingSource.CancelEdit();
            if (File.Exists(Program.fileConfig))
            {
                // Clear empties every table before ReadXml, so rows added in this session do not
                // survive beside the reloaded ones. Without a file, nothing is reloaded.
                dataSetConfig.Clear();
                dataSetConfig.ReadXml(Program.fileConfig);
            }
            Close();
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Container that owns both binding sources and disposes them together with the form.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private BindingSource impostazioniBindingSource;
        private BindingSource utentiBindingSource;
        private TabControl tabControl1;
        private TabPage tabImpostazioni;
        private TabPage tabAccount;
        private TabPage tabStrumenti;
        private FlowLayoutPanel flowOpzioni;
        private Label lblSecondi;
        private NumericUpDown numSecondi;
        private Label lblCicli;
        private NumericUpDown numCicli;
        private Label lblPercorso;
        private DataGridView gridUtenti;
        private FlowLayoutPanel flowAccount;
        private Button btnNuovo;
        private Button btnModifica;
        private Button btnDuplica;
        private Button btnSedi;
        private FlowLayoutPanel flowStrumenti;
        private Button btnResetCompleto;
        private Button btnResetCalendario;
        private Button btnIcal;
        private Button btnRecuperoConfig;
        private Panel panelBottom;
        private Button btnSalva;
        private Button btnAnnulla;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds every button on this form: fixed height 28, the given width, and its click
        /// handler attached at creation.
        /// </summary>
        private static Button NuovoPulsante(string name, string text, int width, EventHandler click)
        {
            Button b = new Button();
            b.Name = name;
            b.Text = text;
            b.Size = new System.Drawing.Size(width, 28);
            b.UseVisualStyleBackColor = true;
            b.Click += click;
            return b;
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.impostazioniBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.utentiBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabImpostazioni = new System.Windows.Forms.TabPage();
            this.tabAccount = new System.Windows.Forms.TabPage();
            this.tabStrumenti = new System.Windows.Forms.TabPage();
            this.flowOpzioni = new System.Windows.Forms.FlowLayoutPanel();
            this.lblSecondi = new System.Windows.Forms.Label();
            this.numSecondi = new System.Windows.Forms.NumericUpDown();
            this.lblCicli = new System.Windows.Forms.Label();
            this.numCicli = new System.Windows.Forms.NumericUpDown();
            this.lblPercorso = new System.Windows.Forms.Label();
            this.gridUtenti = new System.Windows.Forms.DataGridView();
            this.flowAccount = new System.Windows.Forms.FlowLayoutPanel();
            this.btnNuovo = NuovoPulsante("btnNuovo", "Nuovo", 100, this.btnNuovo_Click);
            this.btnModifica = NuovoPulsante("btnModifica", "Modifica", 100, this.btnModifica_Click);
            this.btnDuplica = NuovoPulsante("btnDuplica", "Duplica", 100, this.btnDuplica_Click);
            this.btnSedi = NuovoPulsante("btnSedi", "Sedi", 100, this.btnSedi_Click);
            this.flowStrumenti = new System.Windows.Forms.FlowLayoutPanel();
            this.btnResetCompleto = NuovoPulsante("btnResetCompleto", "Reset completo dei calendari", 320, this.btnResetCompleto_Click);
            this.btnResetCalendario = NuovoPulsante("btnResetCalendario", "Reset del calendario dell'account selezionato", 320, this.btnResetCalendario_Click);
            this.btnIcal = NuovoPulsante("btnIcal", "Recupero appuntamenti da file .ics nell'account selezionato", 320, this.btnIcal_Click);
            this.btnRecuperoConfig = NuovoPulsante("btnRecuperoConfig", "Recupero impostazioni del programma precedente", 320, this.btnRecuperoConfig_Click);
            this.panelBottom = new System.Windows.Forms.Panel();
            this.btnSalva = NuovoPulsante("btnSalva", "Salva", 90, this.btnSalva_Click);
            this.btnAnnulla = NuovoPulsante("btnAnnulla", "Annulla", 90, this.btnAnnulla_Click);
            ((System.ComponentModel.ISupportInitialize)(this.impostazioniBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.utentiBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numSecondi)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numCicli)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridUtenti)).BeginInit();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabImpostazioni);
            this.tabControl1.Controls.Add(this.tabAccount);
            this.tabControl1.Controls.Add(this.tabStrumenti);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Name = "tabControl1";
            // 
            // tabImpostazioni
            // 
            this.tabImpostazioni.Controls.Add(this.flowOpzioni);
            this.tabImpostazioni.Name = "tabImpostazioni";
            this.tabImpostazioni.Text = "Impostazioni";
            // 
            // flowOpzioni
            // 
            this.flowOpzioni.AutoScroll = true;
            this.flowOpzioni.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowOpzioni.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowOpzioni.WrapContents = false;
            this.flowOpzioni.Controls.Add(this.lblPercorso);
            this.flowOpzioni.Controls.Add(this.lblSecondi);
            this.flowOpzioni.Controls.Add(this.numSecondi);
            this.flowOpzioni.Controls.Add(this.lblCicli);
            this.flowOpzioni.Controls.Add(this.numCicli);
            this.flowOpzioni.Name = "flowOpzioni";
            // 
            // lblPercorso, lblSecondi, numSecondi, lblCicli, numCicli
            // 
            this.lblPercorso.AutoSize = true;
            this.lblPercorso.Name = "lblPercorso";
            this.lblSecondi.AutoSize = true;
            this.lblSecondi.Name = "lblSecondi";
            this.lblSecondi.Text = "Secondi tra una sincronizzazione automatica e l'altra";
            this.numSecondi.Maximum = new decimal(new int[] { 86400, 0, 0, 0 });
            this.numSecondi.Minimum = new decimal(new int[] { 10, 0, 0, 0 });
            this.numSecondi.Name = "numSecondi";
            this.numSecondi.Value = new decimal(new int[] { 60, 0, 0, 0 });
            this.lblCicli.AutoSize = true;
            this.lblCicli.Name = "lblCicli";
            this.lblCicli.Text = "Cicli automatici tra due letture complete di Google Calendar";
            this.numCicli.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numCicli.Name = "numCicli";
            this.numCicli.Value = new decimal(new int[] { 4, 0, 0, 0 });
            // 
            // tabAccount
            // 
            this.tabAccount.Controls.Add(this.gridUtenti);
            this.tabAccount.Controls.Add(this.flowAccount);
            this.tabAccount.Name = "tabAccount";
            this.tabAccount.Text = "Account Google";
            // 
            // gridUtenti
            // 
            this.gridUtenti.AllowUserToAddRows = false;
            this.gridUtenti.AllowUserToDeleteRows = false;
            this.gridUtenti.DataSource = this.utentiBindingSource;
            this.gridUtenti.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridUtenti.Name = "gridUtenti";
            this.gridUtenti.ReadOnly = true;
            this.gridUtenti.RowHeadersVisible = false;
            this.gridUtenti.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridUtenti.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler((s, e) => this.btnModifica_Click(s, e));
            // 
            // flowAccount
            // 
            this.flowAccount.Controls.Add(this.btnNuovo);
            this.flowAccount.Controls.Add(this.btnModifica);
            this.flowAccount.Controls.Add(this.btnDuplica);
            this.flowAccount.Controls.Add(this.btnSedi);
            this.flowAccount.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowAccount.Height = 36;
            this.flowAccount.Name = "flowAccount";
            // 
            // tabStrumenti
            // 
            this.tabStrumenti.Controls.Add(this.flowStrumenti);
            this.tabStrumenti.Name = "tabStrumenti";
            this.tabStrumenti.Text = "Strumenti";
            // 
            // flowStrumenti
            // 
            this.flowStrumenti.Controls.Add(this.btnResetCompleto);
            this.flowStrumenti.Controls.Add(this.btnResetCalendario);
            this.flowStrumenti.Controls.Add(this.btnIcal);
            this.flowStrumenti.Controls.Add(this.btnRecuperoConfig);
            this.flowStrumenti.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowStrumenti.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowStrumenti.Name = "flowStrumenti";
            // 
            // panelBottom
            // 
            this.btnAnnulla.Location = new System.Drawing.Point(490, 6);
            this.btnSalva.Location = new System.Drawing.Point(394, 6);
            this.panelBottom.Controls.Add(this.btnSalva);
            this.panelBottom.Controls.Add(this.btnAnnulla);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Height = 40;
            this.panelBottom.Name = "panelBottom";
            // 
            // Config
            // 
            this.CancelButton = this.btnAnnulla;
            this.ClientSize = new System.Drawing.Size(590, 480);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.panelBottom);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Config";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Configurazione";
            ((System.ComponentModel.ISupportInitialize)(this.impostazioniBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.utentiBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numSecondi)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numCicli)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridUtenti)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
