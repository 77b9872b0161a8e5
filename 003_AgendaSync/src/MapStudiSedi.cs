using System.Windows.Forms;

namespace AgendaSync
{
    /// <summary>
    /// Mappa degli studi per sede (MapStudi: NomeSede, StudioSorg, StudioDest), usata dagli account
    /// di un'altra sede. Chiude con OK tenendo le modifiche, che si salvano con la configurazione.
    /// </summary>
    public partial class MapStudiSedi : Form
    {
        private readonly DataSetConfig dataSetConfig;

        public MapStudiSedi(DataSetConfig dataSetConfig)
        {
            InitializeComponent();
            this.dataSetConfig = dataSetConfig;
            lblMessaggio.Text = "Per ogni sede, lo studio di Quaderno (origine) e lo studio della sede (destinazione).";
            bindingElenco.DataSource = dataSetConfig;
            bindingElenco.DataMember = "MapStudi";
            gridElenco.AllowUserToAddRows = true;
            gridElenco.AllowUserToDeleteRows = true;
            btnAnnulla.Click += (s, e) => this.dataSetConfig.MapStudi.RejectChanges();
        }

        private void btnConferma_Click(object sender, System.EventArgs e)
        {
            gridElenco.EndEdit();
            bindingElenco.EndEdit();
            DialogResult = DialogResult.OK;
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private Label lblMessaggio;
        private DataGridView gridElenco;
        private BindingSource bindingElenco;
        private Button btnConferma;
        private Button btnAnnulla;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblMessaggio = new System.Windows.Forms.Label();
            this.gridElenco = new System.Windows.Forms.DataGridView();
            this.bindingElenco = new System.Windows.Forms.BindingSource(this.components);
            this.btnConferma = new System.Windows.Forms.Button();
            this.btnAnnulla = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.gridElenco)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingElenco)).BeginInit();
            this.SuspendLayout();
            // 
            // lblMessaggio
            // 
            this.lblMessaggio.Location = new System.Drawing.Point(12, 9);
            this.lblMessaggio.Name = "lblMessaggio";
            this.lblMessaggio.Size = new System.Drawing.Size(560, 32);
            // 
            // gridElenco
            // 
            this.gridElenco.AllowUserToAddRows = false;
            this.gridElenco.AllowUserToDeleteRows = false;
            this.gridElenco.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.gridElenco.DataSource = this.bindingElenco;
            this.gridElenco.Location = new System.Drawing.Point(12, 44);
            this.gridElenco.Name = "gridElenco";
            this.gridElenco.RowHeadersVisible = false;
            this.gridElenco.Size = new System.Drawing.Size(560, 270);
            this.gridElenco.TabIndex = 0;
            // 
            // btnConferma
            // 
            this.btnConferma.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnConferma.Location = new System.Drawing.Point(406, 324);
            this.btnConferma.Name = "btnConferma";
            this.btnConferma.Size = new System.Drawing.Size(80, 25);
            this.btnConferma.TabIndex = 1;
            this.btnConferma.Text = "OK";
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
            // MapStudiSedi
            // 
            this.CancelButton = this.btnAnnulla;
            this.ClientSize = new System.Drawing.Size(584, 361);
            this.Controls.Add(this.lblMessaggio);
            this.Controls.Add(this.gridElenco);
            this.Controls.Add(this.btnConferma);
            this.Controls.Add(this.btnAnnulla);
            this.Name = "MapStudiSedi";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Mappa studi per sede";
            ((System.ComponentModel.ISupportInitialize)(this.gridElenco)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingElenco)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
