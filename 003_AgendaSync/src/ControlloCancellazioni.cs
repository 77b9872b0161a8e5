using System.Windows.Forms;

namespace AgendaSync
{
    /// <summary>
    /// Conferma delle cancellazioni arrivate da Google per il calendario di un medico: le righe di
    /// Controllo lasciate senza spunta non vengono cancellate da Quaderno. Chiude con OK per
    /// confermare la scelta.
    /// </summary>
    public partial class ControlloCancellazioni : Form
    {
        public ControlloCancellazioni(DataSetLog dataSetLog, string medico, string calendario)
        {
            InitializeComponent();
            lblMedico.Text = "Appuntamenti cancellati su Google nel calendario " + calendario + " di " + medico.Trim() + ": lasciare la spunta su quelli da cancellare anche in Quaderno.";
            bindingControllo.DataSource = dataSetLog;
            bindingControllo.DataMember = "Controllo";
            // Le colonne esistono solo una volta collegata la griglia
            Load += (s, e) =>
            {
                foreach (DataGridViewColumn colonna in gridControllo.Columns)
                {
                    colonna.ReadOnly = colonna.DataPropertyName != "selezione";
                }
            };
        }

        private void btnConferma_Click(object sender, System.EventArgs e)
        {
            gridControllo.EndEdit();
            bindingControllo.EndEdit();
            DialogResult = DialogResult.OK;
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private Label lblMedico;
        private DataGridView gridControllo;
        private BindingSource bindingControllo;
        private Button btnConferma;
        private Button btnAnnulla;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblMedico = new System.Windows.Forms.Label();
            this.gridControllo = new System.Windows.Forms.DataGridView();
            this.bindingControllo = new System.Windows.Forms.BindingSource(this.components);
            this.btnConferma = new System.Windows.Forms.Button();
            this.btnAnnulla = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.gridControllo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingControllo)).BeginInit();
            this.SuspendLayout();
            // 
            // lblMedico
            // 
            this.lblMedico.Location = new System.Drawing.Point(12, 9);
            this.lblMedico.Name = "lblMedico";
            this.lblMedico.Size = new System.Drawing.Size(560, 32);
            // 
            // gridControllo
            // 
            this.gridControllo.AllowUserToAddRows = false;
            this.gridControllo.AllowUserToDeleteRows = false;
            this.gridControllo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.gridControllo.DataSource = this.bindingControllo;
            this.gridControllo.Location = new System.Drawing.Point(12, 44);
            this.gridControllo.Name = "gridControllo";
            this.gridControllo.RowHeadersVisible = false;
            this.gridControllo.Size = new System.Drawing.Size(560, 270);
            this.gridControllo.TabIndex = 0;
            // 
            // btnConferma
            // 
            this.btnConferma.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnConferma.Location = new System.Drawing.Point(406, 324);
            this.btnConferma.Name = "btnConferma";
            this.btnConferma.Size = new System.Drawing.Size(80, 25);
            this.btnConferma.TabIndex = 1;
            this.btnConferma.Text = "Conferma";
            this.btnConferma.Click += new System.EventHandler(this.btnConferma_Click);
            // 
            // btnAnnulla
            // 
            this.btnAnnulla.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAnnulla.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnAnnulla.Location = new System.Drawing.Point(492, 324);
            this.btnAnnulla.Name = "btnAnnulla";
            this.btnAnnulla.Size = new System.Drawing.Size(80, 25);
            this.btnAnnulla.TabIndex = 2;
            this.btnAnnulla.Text = "Annulla";
            // 
            // ControlloCancellazioni
            // 
            this.CancelButton = this.btnAnnulla;
            this.ClientSize = new System.Drawing.Size(584, 361);
            this.Controls.Add(this.lblMedico);
            this.Controls.Add(this.gridControllo);
            this.Controls.Add(this.btnConferma);
            this.Controls.Add(this.btnAnnulla);
            this.Name = "ControlloCancellazioni";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Controllo cancellazioni";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.gridControllo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingControllo)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
