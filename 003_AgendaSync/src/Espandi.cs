/*
 * Modal confirmation: Espandi returns DialogResult.OK and Annulla returns Cancel. Enter and Escape
 * trigger those same buttons through AcceptButton and CancelButton.
 */
using System.Windows.Forms;

namespace AgendaSync
{
    /// <summary>
    /// Conferma per riportare la finestra principale alla dimensione intera, con il registro
    /// delle attività e i risultati: chiude con OK.
    /// </summary>
    public partial class Espandi : Form
    {
        public Espandi()
        {
            InitializeComponent();
        }

        #region Windows Form Designer generated code

        private Label lblMessaggio;
        private Button btnOk;
        private Button btnAnnulla;

        private void InitializeComponent()
        {
            this.lblMessaggio = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnAnnulla = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblMessaggio
            // 
            this.lblMessaggio.Location = new System.Drawing.Point(12, 12);
            this.lblMessaggio.Name = "lblMessaggio";
            this.lblMessaggio.Size = new System.Drawing.Size(300, 40);
            this.lblMessaggio.Text = "Espandere la finestra per mostrare le attività e i risultati della sincronizzazione?";
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(156, 60);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 25);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "Espandi";
            // 
            // btnAnnulla
            // 
            this.btnAnnulla.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnAnnulla.Location = new System.Drawing.Point(237, 60);
            this.btnAnnulla.Name = "btnAnnulla";
            this.btnAnnulla.Size = new System.Drawing.Size(75, 25);
            this.btnAnnulla.TabIndex = 1;
            this.btnAnnulla.Text = "Annulla";
            // 
            // Espandi
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnAnnulla;
            this.ClientSize = new System.Drawing.Size(324, 97);
            this.Controls.Add(this.lblMessaggio);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnAnnulla);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Espandi";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Espandi";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
