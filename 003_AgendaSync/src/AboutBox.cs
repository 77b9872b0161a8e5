/*
 * Dialog whose constructor fills three labels: the title from Program.mioTitolo, and the version
 * and description from the executing assembly. The OK button is both the Accept and the Cancel
 * button, and it closes the form.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace AgendaSync
{
    /// <summary>
    /// Informazioni sul programma, dagli attributi dell'assembly.
    /// </summary>
    public partial class AboutBox : Form
    {
        public AboutBox()
        {
            InitializeComponent();
            Assembly assembly = Assembly.GetExecutingAssembly();
            lblTitolo.Text = Program.mioTitolo;
            lblVersione.Text = "Versione " + assembly.GetName().Version;
            var descrizione = (AssemblyDescriptionAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyDescriptionAttribute));
            // An assembly without a description attribute gets an empty label instead of a null
            // reference.
            lblDescrizione.Text = descrizione != null ? descrizione.Description : "";
        }

        #region Windows Form Designer generated code

        private Label lblTitolo;
        private Label lblVersione;
        private Label lblDescrizione;
        private Button btnOk;

        private void InitializeComponent()
        {
            this.lblTitolo = new System.Windows.Forms.Label();
            this.lblVersione = new System.Windows.Forms.Label();
            this.lblDescrizione = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblTitolo
            // 
            this.lblTitolo.Location = new System.Drawing.Point(12, 12);
            this.lblTitolo.Name = "lblTitolo";
            this.lblTitolo.Size = new System.Drawing.Size(320, 20);
            // 
            // lblVersione
            // 
            this.lblVersione.Location = new System.Drawing.Point(12, 36);
            this.lblVersione.Name = "lblVersione";
            this.lblVersione.Size = new System.Drawing.Size(320, 20);
            // 
            // lblDescrizione
            // 
            this.lblDescrizione.Location = new System.Drawing.Point(12, 60);
            this.lblDescrizione.Name = "lblDescrizione";
            this.lblDescrizione.Size = new System.Drawing.Size(320, 40);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(257, 108);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 25);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "OK";
            this.btnOk.Click += new System.EventHandler((s, e) => this.Close());
            // 
            // AboutBox
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnOk;
            this.ClientSize = new System.Drawing.Size(344, 145);
            this.Controls.Add(this.lblTitolo);
            this.Controls.Add(this.lblVersione);
            this.Controls.Add(this.lblDescrizione);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutBox";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Informazioni";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
