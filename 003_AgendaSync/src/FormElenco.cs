/*
 * Shows a message above a grid bound, through a BindingSource, to one table of a DataSet passed in
 * by a subclass via Mostra. Conferma closes with OK only after committing pending edits, so the
 * rows the caller reads back hold the user's last change; Annulla closes with Cancel.
 */
using System.Data;
using System.Windows.Forms;

namespace AgendaSync
{
    /// <summary>
    /// Finestra comune di ControlloCancellazioni, FormSelezioneMedici e MapStudiSedi: un messaggio,
    /// la griglia di una tabella di un DataSet e i pulsanti di conferma e Annulla. Chiude con OK
    /// per confermare la scelta.
    /// </summary>
    public partial class FormElenco : Form
    {
        public FormElenco()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Mostra il messaggio e la tabella; con soloSelezione si può cambiare solo la colonna
        /// selezione.
        /// </summary>
        protected void Mostra(string messaggio, DataSet dataSet, string tabella, bool soloSelezione)
        {
            lblMessaggio.Text = messaggio;
            bindingElenco.DataSource = dataSet;
            bindingElenco.DataMember = tabella;
            if (soloSelezione)
            {
                // Le colonne esistono solo una volta collegata la griglia
                Load += (s, e) =>
                {
                    foreach (DataGridViewColumn colonna in gridElenco.Columns)
                    {
                        colonna.ReadOnly = colonna.DataPropertyName != "selezione";
                    }
                };
            }
        }

        private void btnConferma_Click(object sender, System.EventArgs e)
        {
            // Ending the grid edit pushes the cell value into the binding, then
            // bindingElenco.EndEdit writes it into the DataRow; skipping either step can lose the
            // cell still being edited.
            gridElenco.EndEdit();
            bindingElenco.EndEdit();
            DialogResult = DialogResult.OK;
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private Label lblMessaggio;
        protected DataGridView gridElenco;
        private BindingSource bindingElenco;
        protected Button btnConferma;
        protected Button btnAnnulla;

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
            // FormElenco
            // 
            this.CancelButton = this.btnAnnulla;
            this.ClientSize = new System.Drawing.Size(584, 361);
            this.Controls.Add(this.lblMessaggio);
            this.Controls.Add(this.gridElenco);
            this.Controls.Add(this.btnConferma);
            this.Controls.Add(this.btnAnnulla);
            this.Name = "FormElenco";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            ((System.ComponentModel.ISupportInitialize)(this.gridElenco)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingElenco)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
