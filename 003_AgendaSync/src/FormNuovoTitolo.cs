/*
 * Base dialog where the user types a title and a subclass creates the item on a Google account
 * through Crea. The click handler ignores blank titles and trims the text. On success it sets
 * DialogResult.Yes, which closes the modal form. A false result or an exception shows an error and
 * leaves the dialog open for another try.
 */
using System;
using System.Windows.Forms;

namespace AgendaSync
{
    /// <summary>
    /// Finestra comune di FormNuovoCalendario e FormNuovoGruppo: il titolo di ciò che si crea
    /// sull'account Google. Chiude con Yes quando la creazione riesce.
    /// </summary>
    public abstract partial class FormNuovoTitolo : Form
    {
        protected readonly string email;
        protected readonly DataSetConfigQuaderno dataSetConfigQuaderno;
        private readonly string cosa;

        protected FormNuovoTitolo(string email, DataSetConfigQuaderno dataSetConfigQuaderno, string cosa)
        {
            InitializeComponent();
            // email must not be null, because Trim is called on it; the trimmed value is what
            // subclasses use.
            this.email = email.Trim();
            this.dataSetConfigQuaderno = dataSetConfigQuaderno;
            this.cosa = cosa;
            Text = "Nuovo " + cosa;
            lblAccount.Text = "Account: " + this.email;
        }

        /// <summary>
        /// Crea sull'account ciò che ha quel titolo e lo aggiunge all'elenco; falso se l'accesso
        /// all'account non riesce.
        /// </summary>
        protected abstract bool Crea(string titolo);

        private void btnCrea_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtTitolo.Text))
            {
                return;
            }
            // The cursor is reset after the try block, so it returns to normal both after success
            // and after a caught exception.
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                if (Crea(txtTitolo.Text.Trim()))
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
                // cosa, for example "calendario" from FormNuovoCalendario, names the item in both
                // the error text and the window title.
                MessageBox.Show("Errore creazione " + cosa + "! " + ex.Message, Program.mioTitolo, MessageBoxButtons.OK, MessageBoxIcon.Error);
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
            // FormNuovoTitolo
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
            this.Name = "FormNuovoTitolo";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
