namespace AgendaSync
{
    partial class FormUtente
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormUtente));
            this.label1 = new System.Windows.Forms.Label();
            this.txtGmail = new System.Windows.Forms.TextBox();
            this.utentiBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dataSetConfig = new AgendaSync.DataSetConfig();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.chkTelefono = new System.Windows.Forms.CheckBox();
            this.chkIniziali = new System.Windows.Forms.CheckBox();
            this.cmbStudio = new System.Windows.Forms.ComboBox();
            this.dataSetConfigQuaderno1 = new AgendaSync.DataSetConfigQuaderno();
            this.cmbMedico = new System.Windows.Forms.ComboBox();
            this.chkAttivo = new System.Windows.Forms.CheckBox();
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.BtNuovoCal = new System.Windows.Forms.Button();
            this.BtCercaCal = new System.Windows.Forms.Button();
            this.BtCancellaCal = new System.Windows.Forms.Button();
            this.BtCancellaGruppo = new System.Windows.Forms.Button();
            this.BtAggiornaGruppi = new System.Windows.Forms.Button();
            this.BtNuovoGruppo = new System.Windows.Forms.Button();
            this.dataSync = new System.Windows.Forms.DateTimePicker();
            this.btnNuovoMapSede = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.cmbMapSede = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.chkAltraSede = new System.Windows.Forms.CheckBox();
            this.cmbCalendari = new System.Windows.Forms.ComboBox();
            this.calendariBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.panelTopAppuntamenti = new System.Windows.Forms.Panel();
            this.label5 = new System.Windows.Forms.Label();
            this.panelTopContatti = new System.Windows.Forms.Panel();
            this.label6 = new System.Windows.Forms.Label();
            this.chkEsporta = new System.Windows.Forms.CheckBox();
            this.panel4 = new System.Windows.Forms.Panel();
            this.cmbGruppi = new System.Windows.Forms.ComboBox();
            this.bindingSourceGruppi = new System.Windows.Forms.BindingSource(this.components);
            this.label8 = new System.Windows.Forms.Label();
            this.chkEspFornitori = new System.Windows.Forms.CheckBox();
            this.chkEspRubrica = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.chkEspPazienti = new System.Windows.Forms.CheckBox();
            this.BtnSalva = new System.Windows.Forms.Button();
            this.BtnDefault = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.utentiBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetConfig)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetConfigQuaderno1)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.calendariBindingSource)).BeginInit();
            this.panelTopAppuntamenti.SuspendLayout();
            this.panelTopContatti.SuspendLayout();
            this.panel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceGruppi)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.FromArgb(60, 60, 60);
            this.label1.Location = new System.Drawing.Point(11, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(173, 17);
            this.label1.TabIndex = 0;
            this.label1.Text = "Inserisci la mail di Google";
            // 
            // txtGmail
            // 
            this.txtGmail.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.utentiBindingSource, "email", true));
            this.txtGmail.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtGmail.ForeColor = System.Drawing.Color.FromArgb(60, 60, 60);
            this.txtGmail.Location = new System.Drawing.Point(12, 35);
            this.txtGmail.Name = "txtGmail";
            this.txtGmail.Size = new System.Drawing.Size(458, 32);
            this.txtGmail.TabIndex = 1;
            // 
            // utentiBindingSource
            // 
            this.utentiBindingSource.DataMember = "Utenti";
            this.utentiBindingSource.DataSource = this.dataSetConfig;
            // 
            // dataSetConfig
            // 
            this.dataSetConfig.DataSetName = "DataSetConfig";
            this.dataSetConfig.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "icons8-save-all-48.png");
            this.imageList1.Images.SetKeyName(1, "icons8-delete-48.png");
            this.imageList1.Images.SetKeyName(2, "icons8-close-window-48.png");
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.FromArgb(60, 60, 60);
            this.label2.Location = new System.Drawing.Point(9, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(122, 15);
            this.label2.TabIndex = 5;
            this.label2.Text = "Calendario di google";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.FromArgb(60, 60, 60);
            this.label3.Location = new System.Drawing.Point(9, 73);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(46, 15);
            this.label3.TabIndex = 6;
            this.label3.Text = "Medico";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(9, 115);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(42, 15);
            this.label4.TabIndex = 7;
            this.label4.Text = "Studio";
            // 
            // chkTelefono
            // 
            this.chkTelefono.AutoSize = true;
            this.chkTelefono.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.utentiBindingSource, "telefono", true));
            this.chkTelefono.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkTelefono.ForeColor = System.Drawing.Color.FromArgb(60, 60, 60);
            this.chkTelefono.Location = new System.Drawing.Point(117, 176);
            this.chkTelefono.Name = "chkTelefono";
            this.chkTelefono.Size = new System.Drawing.Size(250, 19);
            this.chkTelefono.TabIndex = 8;
            this.chkTelefono.Text = "Riporta il numero di telefono del paziente";
            this.chkTelefono.UseVisualStyleBackColor = true;
            // 
            // chkIniziali
            // 
            this.chkIniziali.AutoSize = true;
            this.chkIniziali.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.utentiBindingSource, "iniziali", true));
            this.chkIniziali.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkIniziali.ForeColor = System.Drawing.Color.FromArgb(60, 60, 60);
            this.chkIniziali.Location = new System.Drawing.Point(117, 153);
            this.chkIniziali.Name = "chkIniziali";
            this.chkIniziali.Size = new System.Drawing.Size(263, 19);
            this.chkIniziali.TabIndex = 9;
            this.chkIniziali.Text = "Riporta solo le iniziali del nome e cognome";
            this.chkIniziali.UseVisualStyleBackColor = true;
            // 
            // cmbStudio
            // 
            this.cmbStudio.BackColor = System.Drawing.Color.WhiteSmoke;
            this.cmbStudio.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this.utentiBindingSource, "studio", true));
            this.cmbStudio.DataSource = this.dataSetConfigQuaderno1.AGENDASTUDI;
            this.cmbStudio.DisplayMember = "db_agstdescr";
            this.cmbStudio.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbStudio.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbStudio.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbStudio.ForeColor = System.Drawing.Color.FromArgb(20, 20, 20);
            this.cmbStudio.FormattingEnabled = true;
            this.cmbStudio.Location = new System.Drawing.Point(117, 115);
            this.cmbStudio.Name = "cmbStudio";
            this.cmbStudio.Size = new System.Drawing.Size(332, 30);
            this.cmbStudio.TabIndex = 10;
            this.cmbStudio.ValueMember = "db_code";
            this.cmbStudio.SelectedIndexChanged += new System.EventHandler(this.cmbStudio_SelectedIndexChanged);
            // 
            // dataSetConfigQuaderno1
            // 
            this.dataSetConfigQuaderno1.DataSetName = "DataSetConfigQuaderno";
            this.dataSetConfigQuaderno1.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // cmbMedico
            // 
            this.cmbMedico.BackColor = System.Drawing.Color.WhiteSmoke;
            this.cmbMedico.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this.utentiBindingSource, "medico", true));
            this.cmbMedico.DataSource = this.dataSetConfigQuaderno1.AGENDAMEDICI;
            this.cmbMedico.DisplayMember = "db_agmedesc";
            this.cmbMedico.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMedico.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbMedico.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbMedico.ForeColor = System.Drawing.Color.FromArgb(20, 20, 20);
            this.cmbMedico.FormattingEnabled = true;
            this.cmbMedico.Location = new System.Drawing.Point(117, 73);
            this.cmbMedico.Name = "cmbMedico";
            this.cmbMedico.Size = new System.Drawing.Size(332, 30);
            this.cmbMedico.TabIndex = 11;
            this.cmbMedico.ValueMember = "db_code";
            this.cmbMedico.SelectedIndexChanged += new System.EventHandler(this.cmbMedico_SelectedIndexChanged);
            // 
            // chkAttivo
            // 
            this.chkAttivo.AutoSize = true;
            this.chkAttivo.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.utentiBindingSource, "attivo", true));
            this.chkAttivo.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkAttivo.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.chkAttivo.Location = new System.Drawing.Point(395, 10);
            this.chkAttivo.Name = "chkAttivo";
            this.chkAttivo.Size = new System.Drawing.Size(59, 19);
            this.chkAttivo.TabIndex = 13;
            this.chkAttivo.Text = "Abilita";
            this.chkAttivo.UseVisualStyleBackColor = true;
            this.chkAttivo.CheckedChanged += new System.EventHandler(this.chkAttivo_CheckedChanged);
            // 
            // imageList2
            // 
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList2.Images.SetKeyName(0, "icons8-delete-bin-24.png");
            this.imageList2.Images.SetKeyName(1, "icons8-google-web-search-24.png");
            this.imageList2.Images.SetKeyName(2, "icons8-sum-24.png");
            // 
            // BtNuovoCal
            // 
            this.BtNuovoCal.BackColor = System.Drawing.Color.White;
            this.BtNuovoCal.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(239, 239, 239);
            this.BtNuovoCal.FlatAppearance.BorderSize = 2;
            this.BtNuovoCal.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(191, 191, 191);
            this.BtNuovoCal.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(232, 232, 232);
            this.BtNuovoCal.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtNuovoCal.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtNuovoCal.ForeColor = System.Drawing.Color.FromArgb(60, 60, 60);
            this.BtNuovoCal.Image = global::AgendaSync.Properties.Resources.nuovocalen;
            this.BtNuovoCal.Location = new System.Drawing.Point(12, 31);
            this.BtNuovoCal.Name = "BtNuovoCal";
            this.BtNuovoCal.Size = new System.Drawing.Size(29, 29);
            this.BtNuovoCal.TabIndex = 25;
            this.toolTip1.SetToolTip(this.BtNuovoCal, "Crea un nuovo calendario");
            this.BtNuovoCal.UseVisualStyleBackColor = false;
            this.BtNuovoCal.Click += new System.EventHandler(this.BtNuovoCal_Click);
            // 
            // BtCercaCal
            // 
            this.BtCercaCal.BackColor = System.Drawing.Color.White;
            this.BtCercaCal.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(239, 239, 239);
            this.BtCercaCal.FlatAppearance.BorderSize = 2;
            this.BtCercaCal.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(191, 191, 191);
            this.BtCercaCal.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(232, 232, 232);
            this.BtCercaCal.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtCercaCal.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtCercaCal.ForeColor = System.Drawing.Color.FromArgb(60, 60, 60);
            this.BtCercaCal.Image = global::AgendaSync.Properties.Resources.cercacall;
            this.BtCercaCal.Location = new System.Drawing.Point(47, 31);
            this.BtCercaCal.Name = "BtCercaCal";
            this.BtCercaCal.Size = new System.Drawing.Size(29, 29);
            this.BtCercaCal.TabIndex = 26;
            this.toolTip1.SetToolTip(this.BtCercaCal, "Cerca i calendari esistenti");
            this.BtCercaCal.UseVisualStyleBackColor = false;
            this.BtCercaCal.Click += new System.EventHandler(this.BtCercaCal_Click);
            // 
            // BtCancellaCal
            // 
            this.BtCancellaCal.BackColor = System.Drawing.Color.White;
            this.BtCancellaCal.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(239, 239, 239);
            this.BtCancellaCal.FlatAppearance.BorderSize = 2;
            this.BtCancellaCal.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(191, 191, 191);
            this.BtCancellaCal.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(232, 232, 232);
            this.BtCancellaCal.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtCancellaCal.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtCancellaCal.ForeColor = System.Drawing.Color.FromArgb(60, 60, 60);
            this.BtCancellaCal.Image = global::AgendaSync.Properties.Resources.delete;
            this.BtCancellaCal.Location = new System.Drawing.Point(82, 31);
            this.BtCancellaCal.Name = "BtCancellaCal";
            this.BtCancellaCal.Size = new System.Drawing.Size(29, 29);
            this.BtCancellaCal.TabIndex = 27;
            this.toolTip1.SetToolTip(this.BtCancellaCal, "Cancella calendario selezionato");
            this.BtCancellaCal.UseVisualStyleBackColor = false;
            this.BtCancellaCal.Click += new System.EventHandler(this.BtCancellaCal_Click);
            // 
            // BtCancellaGruppo
            // 
            this.BtCancellaGruppo.BackColor = System.Drawing.Color.White;
            this.BtCancellaGruppo.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(239, 239, 239);
            this.BtCancellaGruppo.FlatAppearance.BorderSize = 2;
            this.BtCancellaGruppo.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(191, 191, 191);
            this.BtCancellaGruppo.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(232, 232, 232);
            this.BtCancellaGruppo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtCancellaGruppo.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtCancellaGruppo.ForeColor = System.Drawing.Color.FromArgb(60, 60, 60);
            this.BtCancellaGruppo.Image = global::AgendaSync.Properties.Resources.delete;
            this.BtCancellaGruppo.Location = new System.Drawing.Point(81, 30);
            this.BtCancellaGruppo.Name = "BtCancellaGruppo";
            this.BtCancellaGruppo.Size = new System.Drawing.Size(29, 29);
            this.BtCancellaGruppo.TabIndex = 30;
            this.toolTip1.SetToolTip(this.BtCancellaGruppo, "Cancella gruppo selezionato");
            this.BtCancellaGruppo.UseVisualStyleBackColor = false;
            this.BtCancellaGruppo.Click += new System.EventHandler(this.BtCancellaGruppo_Click);
            // 
            // BtAggiornaGruppi
            // 
            this.BtAggiornaGruppi.BackColor = System.Drawing.Color.White;
            this.BtAggiornaGruppi.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(239, 239, 239);
            this.BtAggiornaGruppi.FlatAppearance.BorderSize = 2;
            this.BtAggiornaGruppi.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(191, 191, 191);
            this.BtAggiornaGruppi.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(232, 232, 232);
            this.BtAggiornaGruppi.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtAggiornaGruppi.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtAggiornaGruppi.ForeColor = System.Drawing.Color.FromArgb(60, 60, 60);
            this.BtAggiornaGruppi.Image = global::AgendaSync.Properties.Resources.cercacall;
            this.BtAggiornaGruppi.Location = new System.Drawing.Point(46, 30);
            this.BtAggiornaGruppi.Name = "BtAggiornaGruppi";
            this.BtAggiornaGruppi.Size = new System.Drawing.Size(29, 29);
            this.BtAggiornaGruppi.TabIndex = 29;
            this.toolTip1.SetToolTip(this.BtAggiornaGruppi, "Cerca i gruppi contatto esistenti");
            this.BtAggiornaGruppi.UseVisualStyleBackColor = false;
            this.BtAggiornaGruppi.Click += new System.EventHandler(this.BtAggiornaGruppi_Click);
            // 
            // BtNuovoGruppo
            // 
            this.BtNuovoGruppo.BackColor = System.Drawing.Color.White;
            this.BtNuovoGruppo.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(239, 239, 239);
            this.BtNuovoGruppo.FlatAppearance.BorderSize = 2;
            this.BtNuovoGruppo.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(191, 191, 191);
            this.BtNuovoGruppo.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(232, 232, 232);
            this.BtNuovoGruppo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtNuovoGruppo.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtNuovoGruppo.ForeColor = System.Drawing.Color.FromArgb(60, 60, 60);
            this.BtNuovoGruppo.Image = global::AgendaSync.Properties.Resources.nuovocalen;
            this.BtNuovoGruppo.Location = new System.Drawing.Point(11, 30);
            this.BtNuovoGruppo.Name = "BtNuovoGruppo";
            this.BtNuovoGruppo.Size = new System.Drawing.Size(29, 29);
            this.BtNuovoGruppo.TabIndex = 28;
            this.toolTip1.SetToolTip(this.BtNuovoGruppo, "Crea un nuovo gruppo contatti");
            this.BtNuovoGruppo.UseVisualStyleBackColor = false;
            this.BtNuovoGruppo.Click += new System.EventHandler(this.BtNuovoGruppo_Click);
            // 
            // dataSync
            // 
            this.dataSync.CustomFormat = "dd/MM/yyyy HH:mm:ss";
            this.dataSync.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.utentiBindingSource, "ultimosync", true));
            this.dataSync.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dataSync.Location = new System.Drawing.Point(233, 9);
            this.dataSync.Name = "dataSync";
            this.dataSync.Size = new System.Drawing.Size(147, 20);
            this.dataSync.TabIndex = 29;
            this.toolTip1.SetToolTip(this.dataSync, "A partire da questo orario verrano rilevate le modifiche online");
            // 
            // btnNuovoMapSede
            // 
            this.btnNuovoMapSede.BackColor = System.Drawing.Color.White;
            this.btnNuovoMapSede.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(239, 239, 239);
            this.btnNuovoMapSede.FlatAppearance.BorderSize = 2;
            this.btnNuovoMapSede.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(191, 191, 191);
            this.btnNuovoMapSede.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(232, 232, 232);
            this.btnNuovoMapSede.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnNuovoMapSede.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnNuovoMapSede.ForeColor = System.Drawing.Color.FromArgb(60, 60, 60);
            this.btnNuovoMapSede.Image = global::AgendaSync.Properties.Resources.cercacall;
            this.btnNuovoMapSede.Location = new System.Drawing.Point(12, 244);
            this.btnNuovoMapSede.Name = "btnNuovoMapSede";
            this.btnNuovoMapSede.Size = new System.Drawing.Size(29, 29);
            this.btnNuovoMapSede.TabIndex = 30;
            this.toolTip1.SetToolTip(this.btnNuovoMapSede, "Crea un nuovo calendario");
            this.btnNuovoMapSede.UseVisualStyleBackColor = false;
            this.btnNuovoMapSede.Click += new System.EventHandler(this.btnNuovoMapSede_Click);
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.cmbMapSede);
            this.panel1.Controls.Add(this.btnNuovoMapSede);
            this.panel1.Controls.Add(this.label9);
            this.panel1.Controls.Add(this.chkAltraSede);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.chkTelefono);
            this.panel1.Controls.Add(this.cmbCalendari);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.chkIniziali);
            this.panel1.Controls.Add(this.BtCancellaCal);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.cmbStudio);
            this.panel1.Controls.Add(this.BtNuovoCal);
            this.panel1.Controls.Add(this.cmbMedico);
            this.panel1.Controls.Add(this.BtCercaCal);
            this.panel1.Location = new System.Drawing.Point(12, 110);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(458, 282);
            this.panel1.TabIndex = 19;
            this.toolTip1.SetToolTip(this.panel1, resources.GetString("panel1.ToolTip"));
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::AgendaSync.Properties.Resources.info_32;
            this.pictureBox1.Location = new System.Drawing.Point(78, 115);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(18, 19);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 33;
            this.pictureBox1.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBox1, resources.GetString("pictureBox1.ToolTip"));
            // 
            // cmbMapSede
            // 
            this.cmbMapSede.BackColor = System.Drawing.Color.WhiteSmoke;
            this.cmbMapSede.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMapSede.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbMapSede.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbMapSede.ForeColor = System.Drawing.Color.FromArgb(20, 20, 20);
            this.cmbMapSede.FormattingEnabled = true;
            this.cmbMapSede.Location = new System.Drawing.Point(117, 243);
            this.cmbMapSede.Name = "cmbMapSede";
            this.cmbMapSede.Size = new System.Drawing.Size(332, 30);
            this.cmbMapSede.TabIndex = 32;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label9.Location = new System.Drawing.Point(9, 223);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(153, 15);
            this.label9.TabIndex = 29;
            this.label9.Text = "Mappatura studi altra sede";
            // 
            // chkAltraSede
            // 
            this.chkAltraSede.AutoSize = true;
            this.chkAltraSede.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.utentiBindingSource, "altrasede", true));
            this.chkAltraSede.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkAltraSede.ForeColor = System.Drawing.Color.FromArgb(60, 60, 60);
            this.chkAltraSede.Location = new System.Drawing.Point(117, 200);
            this.chkAltraSede.Name = "chkAltraSede";
            this.chkAltraSede.Size = new System.Drawing.Size(335, 19);
            this.chkAltraSede.TabIndex = 28;
            this.chkAltraSede.Text = "Altra Sede (Solo disponibile/occupato, nascondi dettagli)";
            this.chkAltraSede.UseVisualStyleBackColor = true;
            // 
            // cmbCalendari
            // 
            this.cmbCalendari.BackColor = System.Drawing.Color.WhiteSmoke;
            this.cmbCalendari.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this.utentiBindingSource, "idcalendario", true));
            this.cmbCalendari.DataSource = this.calendariBindingSource;
            this.cmbCalendari.DisplayMember = "Titolo";
            this.cmbCalendari.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCalendari.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbCalendari.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbCalendari.ForeColor = System.Drawing.Color.FromArgb(20, 20, 20);
            this.cmbCalendari.FormattingEnabled = true;
            this.cmbCalendari.Location = new System.Drawing.Point(117, 31);
            this.cmbCalendari.Name = "cmbCalendari";
            this.cmbCalendari.Size = new System.Drawing.Size(332, 30);
            this.cmbCalendari.TabIndex = 18;
            this.cmbCalendari.ValueMember = "Id";
            // 
            // calendariBindingSource
            // 
            this.calendariBindingSource.DataMember = "Calendari";
            this.calendariBindingSource.DataSource = this.dataSetConfigQuaderno1;
            // 
            // panelTopAppuntamenti
            // 
            this.panelTopAppuntamenti.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.panelTopAppuntamenti.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelTopAppuntamenti.Controls.Add(this.dataSync);
            this.panelTopAppuntamenti.Controls.Add(this.label5);
            this.panelTopAppuntamenti.Controls.Add(this.chkAttivo);
            this.panelTopAppuntamenti.Location = new System.Drawing.Point(12, 73);
            this.panelTopAppuntamenti.Name = "panelTopAppuntamenti";
            this.panelTopAppuntamenti.Size = new System.Drawing.Size(458, 38);
            this.panelTopAppuntamenti.TabIndex = 20;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.label5.Location = new System.Drawing.Point(6, 10);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(173, 18);
            this.label5.TabIndex = 0;
            this.label5.Text = "Gestione Appuntamenti";
            // 
            // panelTopContatti
            // 
            this.panelTopContatti.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.panelTopContatti.Controls.Add(this.label6);
            this.panelTopContatti.Controls.Add(this.chkEsporta);
            this.panelTopContatti.Location = new System.Drawing.Point(12, 398);
            this.panelTopContatti.Name = "panelTopContatti";
            this.panelTopContatti.Size = new System.Drawing.Size(458, 38);
            this.panelTopContatti.TabIndex = 21;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.label6.Location = new System.Drawing.Point(6, 10);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(64, 18);
            this.label6.TabIndex = 0;
            this.label6.Text = "Contatti";
            // 
            // chkEsporta
            // 
            this.chkEsporta.AutoSize = true;
            this.chkEsporta.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.utentiBindingSource, "esporta", true));
            this.chkEsporta.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkEsporta.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.chkEsporta.Location = new System.Drawing.Point(395, 10);
            this.chkEsporta.Name = "chkEsporta";
            this.chkEsporta.Size = new System.Drawing.Size(59, 19);
            this.chkEsporta.TabIndex = 19;
            this.chkEsporta.Text = "Abilita";
            this.chkEsporta.UseVisualStyleBackColor = true;
            this.chkEsporta.CheckedChanged += new System.EventHandler(this.chkEsporta_CheckedChanged);
            // 
            // panel4
            // 
            this.panel4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel4.Controls.Add(this.cmbGruppi);
            this.panel4.Controls.Add(this.label8);
            this.panel4.Controls.Add(this.BtCancellaGruppo);
            this.panel4.Controls.Add(this.chkEspFornitori);
            this.panel4.Controls.Add(this.chkEspRubrica);
            this.panel4.Controls.Add(this.BtAggiornaGruppi);
            this.panel4.Controls.Add(this.label7);
            this.panel4.Controls.Add(this.chkEspPazienti);
            this.panel4.Controls.Add(this.BtNuovoGruppo);
            this.panel4.Location = new System.Drawing.Point(12, 435);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(458, 103);
            this.panel4.TabIndex = 22;
            // 
            // cmbGruppi
            // 
            this.cmbGruppi.BackColor = System.Drawing.Color.WhiteSmoke;
            this.cmbGruppi.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this.utentiBindingSource, "idgruppo", true));
            this.cmbGruppi.DataSource = this.bindingSourceGruppi;
            this.cmbGruppi.DisplayMember = "Titolo";
            this.cmbGruppi.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbGruppi.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbGruppi.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbGruppi.ForeColor = System.Drawing.Color.FromArgb(20, 20, 20);
            this.cmbGruppi.FormattingEnabled = true;
            this.cmbGruppi.Location = new System.Drawing.Point(116, 29);
            this.cmbGruppi.Name = "cmbGruppi";
            this.cmbGruppi.Size = new System.Drawing.Size(323, 30);
            this.cmbGruppi.TabIndex = 19;
            this.cmbGruppi.ValueMember = "Id";
            this.cmbGruppi.SelectedValueChanged += new System.EventHandler(this.cmbGruppi_SelectedValueChanged);
            // 
            // bindingSourceGruppi
            // 
            this.bindingSourceGruppi.DataMember = "Gruppi";
            this.bindingSourceGruppi.DataSource = this.dataSetConfigQuaderno1;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label8.ForeColor = System.Drawing.Color.FromArgb(60, 60, 60);
            this.label8.Location = new System.Drawing.Point(8, 8);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(94, 15);
            this.label8.TabIndex = 23;
            this.label8.Text = "Etichette Gruppi";
            // 
            // chkEspFornitori
            // 
            this.chkEspFornitori.AutoSize = true;
            this.chkEspFornitori.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.utentiBindingSource, "espfornitori", true));
            this.chkEspFornitori.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkEspFornitori.Location = new System.Drawing.Point(266, 67);
            this.chkEspFornitori.Name = "chkEspFornitori";
            this.chkEspFornitori.Size = new System.Drawing.Size(71, 19);
            this.chkEspFornitori.TabIndex = 22;
            this.chkEspFornitori.Text = "Fornitori";
            this.chkEspFornitori.UseVisualStyleBackColor = true;
            // 
            // chkEspRubrica
            // 
            this.chkEspRubrica.AutoSize = true;
            this.chkEspRubrica.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.utentiBindingSource, "esprubrica", true));
            this.chkEspRubrica.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkEspRubrica.Location = new System.Drawing.Point(191, 67);
            this.chkEspRubrica.Name = "chkEspRubrica";
            this.chkEspRubrica.Size = new System.Drawing.Size(69, 19);
            this.chkEspRubrica.TabIndex = 21;
            this.chkEspRubrica.Text = "Rubrica";
            this.chkEspRubrica.UseVisualStyleBackColor = true;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.ForeColor = System.Drawing.Color.FromArgb(60, 60, 60);
            this.label7.Location = new System.Drawing.Point(8, 68);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(88, 15);
            this.label7.TabIndex = 20;
            this.label7.Text = "Esporti contatti";
            // 
            // chkEspPazienti
            // 
            this.chkEspPazienti.AutoSize = true;
            this.chkEspPazienti.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.utentiBindingSource, "esppazienti", true));
            this.chkEspPazienti.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkEspPazienti.Location = new System.Drawing.Point(116, 67);
            this.chkEspPazienti.Name = "chkEspPazienti";
            this.chkEspPazienti.Size = new System.Drawing.Size(69, 19);
            this.chkEspPazienti.TabIndex = 19;
            this.chkEspPazienti.Text = "Pazienti";
            this.chkEspPazienti.UseVisualStyleBackColor = true;
            // 
            // BtnSalva
            // 
            this.BtnSalva.BackColor = System.Drawing.Color.White;
            this.BtnSalva.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(87, 160, 255);
            this.BtnSalva.FlatAppearance.BorderSize = 2;
            this.BtnSalva.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(20, 108, 223);
            this.BtnSalva.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(46, 137, 255);
            this.BtnSalva.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnSalva.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnSalva.ForeColor = System.Drawing.Color.FromArgb(60, 60, 60);
            this.BtnSalva.Location = new System.Drawing.Point(370, 543);
            this.BtnSalva.Name = "BtnSalva";
            this.BtnSalva.Size = new System.Drawing.Size(100, 46);
            this.BtnSalva.TabIndex = 24;
            this.BtnSalva.Text = "Salva";
            this.BtnSalva.UseVisualStyleBackColor = false;
            this.BtnSalva.Click += new System.EventHandler(this.BtnSalva_Click);
            this.BtnSalva.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BtnSalva_MouseDown);
            this.BtnSalva.MouseEnter += new System.EventHandler(this.BtnSalva_MouseEnter);
            this.BtnSalva.MouseLeave += new System.EventHandler(this.BtnSalva_MouseLeave);
            // 
            // BtnDefault
            // 
            this.BtnDefault.BackColor = System.Drawing.Color.White;
            this.BtnDefault.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(239, 239, 239);
            this.BtnDefault.FlatAppearance.BorderSize = 2;
            this.BtnDefault.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(191, 191, 191);
            this.BtnDefault.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(232, 232, 232);
            this.BtnDefault.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnDefault.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnDefault.ForeColor = System.Drawing.Color.FromArgb(60, 60, 60);
            this.BtnDefault.Location = new System.Drawing.Point(284, 543);
            this.BtnDefault.Name = "BtnDefault";
            this.BtnDefault.Size = new System.Drawing.Size(80, 46);
            this.BtnDefault.TabIndex = 23;
            this.BtnDefault.Text = "Annulla";
            this.BtnDefault.UseVisualStyleBackColor = false;
            this.BtnDefault.Click += new System.EventHandler(this.BtnDefault_Click);
            // 
            // FormUtente
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.ClientSize = new System.Drawing.Size(480, 601);
            this.ControlBox = false;
            this.Controls.Add(this.BtnSalva);
            this.Controls.Add(this.BtnDefault);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.panelTopContatti);
            this.Controls.Add(this.panelTopAppuntamenti);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.txtGmail);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "FormUtente";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Configurazione account";
            this.Load += new System.EventHandler(this.FormUtente_Load);
            ((System.ComponentModel.ISupportInitialize)(this.utentiBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetConfig)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetConfigQuaderno1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.calendariBindingSource)).EndInit();
            this.panelTopAppuntamenti.ResumeLayout(false);
            this.panelTopAppuntamenti.PerformLayout();
            this.panelTopContatti.ResumeLayout(false);
            this.panelTopContatti.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceGruppi)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtGmail;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox chkTelefono;
        private System.Windows.Forms.CheckBox chkIniziali;
        private System.Windows.Forms.ComboBox cmbStudio;
        private System.Windows.Forms.ComboBox cmbMedico;
        private DataSetConfig dataSetConfig;
        private System.Windows.Forms.BindingSource utentiBindingSource;
        private DataSetConfigQuaderno dataSetConfigQuaderno1;
        private System.Windows.Forms.CheckBox chkAttivo;
        private System.Windows.Forms.ImageList imageList2;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ComboBox cmbCalendari;
        private System.Windows.Forms.BindingSource calendariBindingSource;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panelTopAppuntamenti;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Panel panelTopContatti;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.CheckBox chkEsporta;
        private System.Windows.Forms.CheckBox chkEspFornitori;
        private System.Windows.Forms.CheckBox chkEspRubrica;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.CheckBox chkEspPazienti;
        private System.Windows.Forms.BindingSource bindingSourceGruppi;
        private System.Windows.Forms.ComboBox cmbGruppi;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button BtnSalva;
        private System.Windows.Forms.Button BtnDefault;
        private System.Windows.Forms.Button BtNuovoCal;
        private System.Windows.Forms.Button BtCercaCal;
        private System.Windows.Forms.Button BtCancellaCal;
        private System.Windows.Forms.Button BtCancellaGruppo;
        private System.Windows.Forms.Button BtAggiornaGruppi;
        private System.Windows.Forms.Button BtNuovoGruppo;
        private System.Windows.Forms.CheckBox chkAltraSede;
        private System.Windows.Forms.DateTimePicker dataSync;
        private System.Windows.Forms.ComboBox cmbMapSede;
        private System.Windows.Forms.Button btnNuovoMapSede;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.PictureBox pictureBox1;
    }
}
