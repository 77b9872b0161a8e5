using Google.Apis.PeopleService.v1;
using Google.Apis.PeopleService.v1.Data;
using System;
using System.Windows.Forms;

namespace AgendaSync
{
    /// <summary>
    /// Crea un nuovo gruppo di contatti sull'account Google e lo aggiunge all'elenco dei gruppi.
    /// Chiude con Yes, l'id del gruppo in idNuovoGruppo e il titolo in titoloNuovoGruppo.
    /// </summary>
    public partial class FormNuovoGruppo : Form
    {
        private readonly string email;
        private readonly DataSetConfigQuaderno dataSetConfigQuaderno;

        internal string idNuovoGruppo;
        internal string titoloNuovoGruppo;

        public FormNuovoGruppo(string email, DataSetConfigQuaderno dataSetConfigQuaderno)
        {
            InitializeComponent();
            this.email = email.Trim();
            this.dataSetConfigQuaderno = dataSetConfigQuaderno;
            lblAccount.Text = "Account: " + this.email;
        }

        internal bool CreaGruppo(string titolo)
        {
            using (PeopleServiceService service = Utili.Google.GetPeopleService(email))
            {
                if (service == null)
                {
                    return false;
                }
                var richiesta = new CreateContactGroupRequest();
                richiesta.ContactGroup = new ContactGroup();
                richiesta.ContactGroup.Name = titolo;
                ContactGroup gruppo = service.ContactGroups.Create(richiesta).Execute();
                idNuovoGruppo = gruppo.ResourceName;
                titoloNuovoGruppo = gruppo.Name;
                dataSetConfigQuaderno.Gruppi.AddGruppiRow(gruppo.ResourceName, gruppo.Name);
                return true;
            }
        }

        private void btnCrea_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtTitolo.Text))
            {
                return;
            }
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                if (CreaGruppo(txtTitolo.Text.Trim()))
                {
                    DialogResult = DialogResult.Yes;
                }
                else
                {
                    MessageBox.Show("Accesso all'account Google non riuscito!", Program.mioTitolo, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Errore creazione gruppo! " + ex.Message, Program.mioTitolo, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            Cursor.Current = Cursors.Default;
        }

        #region Windows Form Designer generated code

        private Label lblAccount;
        private TextBox txtTitolo;
        private Button btnCrea;
        private Button btnAnnulla;

        private void InitializeComponent()
        {
            this.lblAccount = new System.Windows.Forms.Label();
            this.txtTitolo = new System.Windows.Forms.TextBox();
            this.btnCrea = new System.Windows.Forms.Button();
            this.btnAnnulla = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblAccount
            // 
            this.lblAccount.AutoSize = true;
            this.lblAccount.Location = new System.Drawing.Point(12, 12);
            this.lblAccount.Name = "lblAccount";
            // 
            // txtTitolo
            // 
            this.txtTitolo.Location = new System.Drawing.Point(12, 36);
            this.txtTitolo.Name = "txtTitolo";
            this.txtTitolo.Size = new System.Drawing.Size(300, 20);
            this.txtTitolo.TabIndex = 0;
            // 
            // btnCrea
            // 
            this.btnCrea.Location = new System.Drawing.Point(156, 68);
            this.btnCrea.Name = "btnCrea";
            this.btnCrea.Size = new System.Drawing.Size(75, 25);
            this.btnCrea.TabIndex = 1;
            this.btnCrea.Text = "Crea";
            this.btnCrea.Click += new System.EventHandler(this.btnCrea_Click);
            // 
            // btnAnnulla
            // 
            this.btnAnnulla.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnAnnulla.Location = new System.Drawing.Point(237, 68);
            this.btnAnnulla.Name = "btnAnnulla";
            this.btnAnnulla.Size = new System.Drawing.Size(75, 25);
            this.btnAnnulla.TabIndex = 2;
            this.btnAnnulla.Text = "Annulla";
            // 
            // FormNuovoGruppo
            // 
            this.AcceptButton = this.btnCrea;
            this.CancelButton = this.btnAnnulla;
            this.ClientSize = new System.Drawing.Size(324, 105);
            this.Controls.Add(this.lblAccount);
            this.Controls.Add(this.txtTitolo);
            this.Controls.Add(this.btnCrea);
            this.Controls.Add(this.btnAnnulla);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormNuovoGruppo";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Nuovo gruppo di contatti";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
