namespace AgendaSync
{
    partial class FormSync
    {
        /// <summary>
        /// Conferma delle cancellazioni arrivate da Google, invocata dal thread di sincronizzazione.
        /// </summary>
        private delegate bool ApriControlloCancellazioni(bool isNoteGiornaliere, int medico, string calendario);

        // I campi sono dichiarati in AgendaSync.Sincro.cs, Dispose in FormSync.ModificaAppuntaDaQuaderno.cs; gli eventi dei
        // timer e dei worker sono collegati in FormSync_Load.

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSync));
            this.panelTop = new System.Windows.Forms.Panel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.btnSync = new System.Windows.Forms.Button();
            this.btnContatti = new System.Windows.Forms.Button();
            this.btnExportCsv = new System.Windows.Forms.Button();
            this.btnStampa = new System.Windows.Forms.Button();
            this.btnConfig = new System.Windows.Forms.Button();
            this.btnStopSync = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.txtTotCalendari = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.txtSincronizzati = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.txtInserimenti = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.txtInserimentiOnline = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.label7 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.txtModifiche = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.txtModificheOnline = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.label8 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.txtCancellazioni = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.txtCancellazioniOnline = new System.Windows.Forms.Label();
            this.SyncAutomatico = new System.Windows.Forms.GroupBox();
            this.btnStart = new System.Windows.Forms.Button();
            this.btnStop = new System.Windows.Forms.Button();
            this.txtSecondi = new System.Windows.Forms.TextBox();
            this.panelMain = new System.Windows.Forms.Panel();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.txtArea = new System.Windows.Forms.TextBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.dottoreDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.calendarioDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.opDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.destinazioneDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.titoloDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ingressoDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.uscitaDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.noteDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.bindingLog = new System.Windows.Forms.BindingSource(this.components);
            this.dataSetLog1 = new AgendaSync.DataSetLog();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.progressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripDropDownButton1 = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuMostra = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuChiudi = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.timerSync = new System.Windows.Forms.Timer(this.components);
            this.timerNotify = new System.Windows.Forms.Timer(this.components);
            this.timerAggiorna = new System.Windows.Forms.Timer(this.components);
            this.bgWorker = new System.ComponentModel.BackgroundWorker();
            this.bgWorkerContatti = new System.ComponentModel.BackgroundWorker();
            this.bgWorkerCaricamento = new System.ComponentModel.BackgroundWorker();
            this.dataSetConfig1 = new AgendaSync.DataSetConfig();
            this.dataSetConfigLocale1 = new AgendaSync.DataSetConfigLocale();
            this.dataSetConfigQuaderno1 = new AgendaSync.DataSetConfigQuaderno();
            this.dataSetUser1 = new AgendaSync.DataSetUser();
            this.dataSetDati1 = new AgendaSync.DataSetDati();
            this.panelTop.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel4.SuspendLayout();
            this.SyncAutomatico.SuspendLayout();
            this.panelMain.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingLog)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetLog1)).BeginInit();
            this.statusStrip1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetConfig1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetConfigLocale1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetConfigQuaderno1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetUser1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetDati1)).BeginInit();
            this.SuspendLayout();
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.tableLayoutPanel2);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(624, 150);
            this.panelTop.TabIndex = 0;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 6;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.7F));
            this.tableLayoutPanel2.Controls.Add(this.btnSync, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.btnContatti, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.btnExportCsv, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.btnStampa, 3, 0);
            this.tableLayoutPanel2.Controls.Add(this.btnConfig, 4, 0);
            this.tableLayoutPanel2.Controls.Add(this.btnStopSync, 5, 0);
            this.tableLayoutPanel2.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.panel2, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.panel3, 2, 1);
            this.tableLayoutPanel2.Controls.Add(this.panel4, 3, 1);
            this.tableLayoutPanel2.Controls.Add(this.SyncAutomatico, 4, 1);
            this.tableLayoutPanel2.SetColumnSpan(this.SyncAutomatico, 2);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(624, 150);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // btnSync
            // 
            this.btnSync.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnSync.Name = "btnSync";
            this.btnSync.TabIndex = 0;
            this.btnSync.Text = "Sincronizza";
            this.toolTip1.SetToolTip(this.btnSync, "Sincronizza ora l'agenda con Google Calendar");
            this.btnSync.UseVisualStyleBackColor = true;
            this.btnSync.Click += new System.EventHandler(this.btnSync_Click);
            // 
            // btnContatti
            // 
            this.btnContatti.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnContatti.Name = "btnContatti";
            this.btnContatti.TabIndex = 1;
            this.btnContatti.Text = "Contatti";
            this.toolTip1.SetToolTip(this.btnContatti, "Esporta i contatti su Google Contatti");
            this.btnContatti.UseVisualStyleBackColor = true;
            this.btnContatti.Click += new System.EventHandler(this.btnContatti_Click);
            // 
            // btnExportCsv
            // 
            this.btnExportCsv.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnExportCsv.Name = "btnExportCsv";
            this.btnExportCsv.TabIndex = 2;
            this.btnExportCsv.Text = "Esporta CSV";
            this.toolTip1.SetToolTip(this.btnExportCsv, "Esporta i contatti in file CSV per Google");
            this.btnExportCsv.UseVisualStyleBackColor = true;
            this.btnExportCsv.Click += new System.EventHandler(this.btnExportCsv_Click);
            // 
            // btnStampa
            // 
            this.btnStampa.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnStampa.Name = "btnStampa";
            this.btnStampa.TabIndex = 3;
            this.btnStampa.Text = "Stampa";
            this.toolTip1.SetToolTip(this.btnStampa, "Stampa i risultati della sincronizzazione");
            this.btnStampa.UseVisualStyleBackColor = true;
            this.btnStampa.Click += new System.EventHandler(this.btnStampa_Click);
            // 
            // btnConfig
            // 
            this.btnConfig.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnConfig.Name = "btnConfig";
            this.btnConfig.TabIndex = 4;
            this.btnConfig.Text = "Configura";
            this.toolTip1.SetToolTip(this.btnConfig, "Impostazioni e account Google");
            this.btnConfig.UseVisualStyleBackColor = true;
            this.btnConfig.Click += new System.EventHandler(this.btnConfig_Click);
            // 
            // btnStopSync
            // 
            this.btnStopSync.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnStopSync.Name = "btnStopSync";
            this.btnStopSync.TabIndex = 5;
            this.btnStopSync.Text = "Interrompi";
            this.toolTip1.SetToolTip(this.btnStopSync, "Interrompe la sincronizzazione in corso");
            this.btnStopSync.UseVisualStyleBackColor = true;
            this.btnStopSync.Click += new System.EventHandler(this.btnStopSync_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.txtTotCalendari);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.txtSincronizzati);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Name = "panel1";
            this.panel1.TabIndex = 6;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 5);
            this.label3.Name = "label3";
            this.label3.Text = "Calendari";
            // 
            // txtTotCalendari
            // 
            this.txtTotCalendari.AutoSize = true;
            this.txtTotCalendari.Location = new System.Drawing.Point(70, 5);
            this.txtTotCalendari.Name = "txtTotCalendari";
            this.txtTotCalendari.Text = "0";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 30);
            this.label4.Name = "label4";
            this.label4.Text = "Sincronizzati";
            // 
            // txtSincronizzati
            // 
            this.txtSincronizzati.AutoSize = true;
            this.txtSincronizzati.Location = new System.Drawing.Point(70, 30);
            this.txtSincronizzati.Name = "txtSincronizzati";
            this.txtSincronizzati.Text = "0";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.label5);
            this.panel2.Controls.Add(this.txtInserimenti);
            this.panel2.Controls.Add(this.label6);
            this.panel2.Controls.Add(this.txtInserimentiOnline);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Name = "panel2";
            this.panel2.TabIndex = 7;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 5);
            this.label2.Name = "label2";
            this.label2.Text = "Inserimenti";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(3, 30);
            this.label5.Name = "label5";
            this.label5.Text = "Quaderno";
            // 
            // txtInserimenti
            // 
            this.txtInserimenti.AutoSize = true;
            this.txtInserimenti.Location = new System.Drawing.Point(70, 30);
            this.txtInserimenti.Name = "txtInserimenti";
            this.txtInserimenti.Text = "0";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(3, 55);
            this.label6.Name = "label6";
            this.label6.Text = "Google";
            // 
            // txtInserimentiOnline
            // 
            this.txtInserimentiOnline.AutoSize = true;
            this.txtInserimentiOnline.Location = new System.Drawing.Point(70, 55);
            this.txtInserimentiOnline.Name = "txtInserimentiOnline";
            this.txtInserimentiOnline.Text = "0";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.label7);
            this.panel3.Controls.Add(this.label9);
            this.panel3.Controls.Add(this.txtModifiche);
            this.panel3.Controls.Add(this.label10);
            this.panel3.Controls.Add(this.txtModificheOnline);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Name = "panel3";
            this.panel3.TabIndex = 8;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(3, 5);
            this.label7.Name = "label7";
            this.label7.Text = "Modifiche";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(3, 30);
            this.label9.Name = "label9";
            this.label9.Text = "Quaderno";
            // 
            // txtModifiche
            // 
            this.txtModifiche.AutoSize = true;
            this.txtModifiche.Location = new System.Drawing.Point(70, 30);
            this.txtModifiche.Name = "txtModifiche";
            this.txtModifiche.Text = "0";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(3, 55);
            this.label10.Name = "label10";
            this.label10.Text = "Google";
            // 
            // txtModificheOnline
            // 
            this.txtModificheOnline.AutoSize = true;
            this.txtModificheOnline.Location = new System.Drawing.Point(70, 55);
            this.txtModificheOnline.Name = "txtModificheOnline";
            this.txtModificheOnline.Text = "0";
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.label8);
            this.panel4.Controls.Add(this.label11);
            this.panel4.Controls.Add(this.txtCancellazioni);
            this.panel4.Controls.Add(this.label12);
            this.panel4.Controls.Add(this.txtCancellazioniOnline);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Name = "panel4";
            this.panel4.TabIndex = 9;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(3, 5);
            this.label8.Name = "label8";
            this.label8.Text = "Cancellazioni";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(3, 30);
            this.label11.Name = "label11";
            this.label11.Text = "Quaderno";
            // 
            // txtCancellazioni
            // 
            this.txtCancellazioni.AutoSize = true;
            this.txtCancellazioni.Location = new System.Drawing.Point(70, 30);
            this.txtCancellazioni.Name = "txtCancellazioni";
            this.txtCancellazioni.Text = "0";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(3, 55);
            this.label12.Name = "label12";
            this.label12.Text = "Google";
            // 
            // txtCancellazioniOnline
            // 
            this.txtCancellazioniOnline.AutoSize = true;
            this.txtCancellazioniOnline.Location = new System.Drawing.Point(70, 55);
            this.txtCancellazioniOnline.Name = "txtCancellazioniOnline";
            this.txtCancellazioniOnline.Text = "0";
            // 
            // SyncAutomatico
            // 
            this.SyncAutomatico.Controls.Add(this.btnStart);
            this.SyncAutomatico.Controls.Add(this.btnStop);
            this.SyncAutomatico.Controls.Add(this.txtSecondi);
            this.SyncAutomatico.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SyncAutomatico.Name = "SyncAutomatico";
            this.SyncAutomatico.TabIndex = 10;
            this.SyncAutomatico.TabStop = false;
            this.SyncAutomatico.Text = "Sincronizzazione automatica";
            // 
            // btnStart
            // 
            this.btnStart.Location = new System.Drawing.Point(8, 22);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(65, 27);
            this.btnStart.TabIndex = 0;
            this.btnStart.Text = "Avvia";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // btnStop
            // 
            this.btnStop.Location = new System.Drawing.Point(78, 22);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(65, 27);
            this.btnStop.TabIndex = 1;
            this.btnStop.Text = "Ferma";
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // txtSecondi
            // 
            this.txtSecondi.Location = new System.Drawing.Point(150, 25);
            this.txtSecondi.Name = "txtSecondi";
            this.txtSecondi.ReadOnly = true;
            this.txtSecondi.Size = new System.Drawing.Size(40, 20);
            this.txtSecondi.TabIndex = 2;
            this.txtSecondi.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.toolTip1.SetToolTip(this.txtSecondi, "Secondi alla prossima sincronizzazione");
            // 
            // panelMain
            // 
            this.panelMain.Controls.Add(this.tabControl1);
            this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMain.Location = new System.Drawing.Point(0, 150);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new System.Drawing.Size(624, 293);
            this.panelMain.TabIndex = 1;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.TabIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.txtArea);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Attività";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // txtArea
            // 
            this.txtArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtArea.Multiline = true;
            this.txtArea.Name = "txtArea";
            this.txtArea.ReadOnly = true;
            this.txtArea.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtArea.TabIndex = 0;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.dataGridView1);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Risultati";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AutoGenerateColumns = false;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dottoreDataGridViewTextBoxColumn,
            this.calendarioDataGridViewTextBoxColumn,
            this.opDataGridViewTextBoxColumn,
            this.destinazioneDataGridViewTextBoxColumn,
            this.titoloDataGridViewTextBoxColumn,
            this.dataDataGridViewTextBoxColumn,
            this.ingressoDataGridViewTextBoxColumn,
            this.uscitaDataGridViewTextBoxColumn,
            this.noteDataGridViewCheckBoxColumn});
            this.dataGridView1.DataSource = this.bindingLog;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.TabIndex = 0;
            // 
            // colonne di dataGridView1
            // 
            this.dottoreDataGridViewTextBoxColumn.DataPropertyName = "dottore";
            this.dottoreDataGridViewTextBoxColumn.HeaderText = "Dottore";
            this.dottoreDataGridViewTextBoxColumn.Name = "dottoreDataGridViewTextBoxColumn";
            this.calendarioDataGridViewTextBoxColumn.DataPropertyName = "calendario";
            this.calendarioDataGridViewTextBoxColumn.HeaderText = "Calendario";
            this.calendarioDataGridViewTextBoxColumn.Name = "calendarioDataGridViewTextBoxColumn";
            this.opDataGridViewTextBoxColumn.DataPropertyName = "op";
            this.opDataGridViewTextBoxColumn.HeaderText = "Op";
            this.opDataGridViewTextBoxColumn.Name = "opDataGridViewTextBoxColumn";
            this.destinazioneDataGridViewTextBoxColumn.DataPropertyName = "destinazione";
            this.destinazioneDataGridViewTextBoxColumn.HeaderText = "Destinazione";
            this.destinazioneDataGridViewTextBoxColumn.Name = "destinazioneDataGridViewTextBoxColumn";
            this.titoloDataGridViewTextBoxColumn.DataPropertyName = "titolo";
            this.titoloDataGridViewTextBoxColumn.HeaderText = "Titolo";
            this.titoloDataGridViewTextBoxColumn.Name = "titoloDataGridViewTextBoxColumn";
            this.dataDataGridViewTextBoxColumn.DataPropertyName = "data";
            this.dataDataGridViewTextBoxColumn.HeaderText = "Data";
            this.dataDataGridViewTextBoxColumn.Name = "dataDataGridViewTextBoxColumn";
            this.ingressoDataGridViewTextBoxColumn.DataPropertyName = "ingresso";
            this.ingressoDataGridViewTextBoxColumn.HeaderText = "Ingresso";
            this.ingressoDataGridViewTextBoxColumn.Name = "ingressoDataGridViewTextBoxColumn";
            this.uscitaDataGridViewTextBoxColumn.DataPropertyName = "uscita";
            this.uscitaDataGridViewTextBoxColumn.HeaderText = "Uscita";
            this.uscitaDataGridViewTextBoxColumn.Name = "uscitaDataGridViewTextBoxColumn";
            this.noteDataGridViewCheckBoxColumn.DataPropertyName = "note";
            this.noteDataGridViewCheckBoxColumn.HeaderText = "Note";
            this.noteDataGridViewCheckBoxColumn.Name = "noteDataGridViewCheckBoxColumn";
            // 
            // bindingLog
            // 
            this.bindingLog.DataMember = "LogSincro";
            this.bindingLog.DataSource = this.dataSetLog1;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.progressBar,
            this.toolStripStatusLabel1,
            this.toolStripDropDownButton1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 443);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(624, 22);
            this.statusStrip1.TabIndex = 2;
            // 
            // progressBar
            // 
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(200, 16);
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Spring = true;
            // 
            // toolStripDropDownButton1
            // 
            this.toolStripDropDownButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
            this.toolStripMenuItem2,
            this.toolStripMenuItemInfo});
            this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
            this.toolStripDropDownButton1.Text = "Finestra";
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Text = "Espandi";
            this.toolStripMenuItem1.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Text = "Riduci";
            this.toolStripMenuItem2.Click += new System.EventHandler(this.toolStripMenuItem2_Click);
            // 
            // toolStripMenuItemInfo
            // 
            this.toolStripMenuItemInfo.Name = "toolStripMenuItemInfo";
            this.toolStripMenuItemInfo.Text = "Informazioni";
            this.toolStripMenuItemInfo.Click += new System.EventHandler(this.toolStripMenuItemInfo_Click);
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "AgendaSync";
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseDoubleClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuMostra,
            this.toolStripMenuChiudi});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            // 
            // toolStripMenuMostra
            // 
            this.toolStripMenuMostra.Name = "toolStripMenuMostra";
            this.toolStripMenuMostra.Text = "Mostra";
            this.toolStripMenuMostra.Click += new System.EventHandler(this.toolStripMenuMostra_Click);
            // 
            // toolStripMenuChiudi
            // 
            this.toolStripMenuChiudi.Name = "toolStripMenuChiudi";
            this.toolStripMenuChiudi.Text = "Chiudi";
            this.toolStripMenuChiudi.Click += new System.EventHandler(this.toolStripMenuChiudi_Click);
            // 
            // timerSync
            // 
            this.timerSync.Interval = 1000;
            // 
            // timerNotify
            // 
            this.timerNotify.Interval = 200;
            // 
            // timerAggiorna
            // 
            this.timerAggiorna.Interval = 10000;
            // 
            // bgWorker
            // 
            this.bgWorker.WorkerReportsProgress = true;
            this.bgWorker.WorkerSupportsCancellation = true;
            // 
            // bgWorkerContatti
            // 
            this.bgWorkerContatti.WorkerReportsProgress = true;
            this.bgWorkerContatti.WorkerSupportsCancellation = true;
            // 
            // bgWorkerCaricamento
            // 
            this.bgWorkerCaricamento.WorkerReportsProgress = true;
            // 
            // FormSync
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(624, 465);
            this.Controls.Add(this.panelMain);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.panelTop);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.MaximizeBox = false;
            this.Name = "FormSync";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "AgendaSync - Google Calendar Sync";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormSync_FormClosed);
            this.Load += new System.EventHandler(this.FormSync_Load);
            this.Resize += new System.EventHandler(this.FormSync_Resize);
            this.panelTop.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.SyncAutomatico.ResumeLayout(false);
            this.SyncAutomatico.PerformLayout();
            this.panelMain.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingLog)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetLog1)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataSetConfig1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetConfigLocale1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetConfigQuaderno1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetUser1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetDati1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
