/*
 * Shows the LogSincro table of a DataSetLog in a read-only grid and prints it as text lines. The
 * Print button opens a print dialog on printDocument1. Printing first raises BeginPrint, which
 * builds the lines with RigheStampa and resets the counter, then raises PrintPage once per page.
 * The fields righe and rigaStampa carry the lines, and the next line to print, from one page to
 * the next.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;

namespace AgendaSync.Reports
{
    /// <summary>
    /// Risultati dell'ultima sincronizzazione (LogSincro), mostrati e stampati.
    /// </summary>
    public partial class FormReport : Form
    {
        private readonly DataSetLog dataSetLog;
        /// <summary>
        /// Snapshot of the lines taken at BeginPrint, so every page prints from the same list.
        /// </summary>
        private string[] righe;
        private int rigaStampa;

        public FormReport(DataSetLog dataSetLog)
        {
            InitializeComponent();
            this.dataSetLog = dataSetLog;
            bindingLog.DataSource = dataSetLog;
            bindingLog.DataMember = "LogSincro";
        }

        /// <summary>
        /// Le righe della stampa: una per operazione, con le colonne di LogSincro separate da " | ".
        /// </summary>
        internal string[] RigheStampa()
        {
            DataTable log = dataSetLog.LogSincro;
            List<string> ris = new List<string>();
            // Header with the column names; a log with no rows still prints this one line.
            ris.Add(string.Join(" | ", log.Columns.Cast<DataColumn>().Select(c => c.ColumnName)));
            foreach (DataRow row in log.Rows)
            {
                // DBNull prints as empty text and other values are trimmed, so a padded "abc   "
                // prints as "abc".
                ris.Add(string.Join(" | ", row.ItemArray.Select(x => x == DBNull.Value ? "" : x.ToString().Trim())));
            }
            return ris.ToArray();
        }

        private void btnStampa_Click(object sender, EventArgs e)
        {
            using (PrintDialog dlg = new PrintDialog())
            {
                dlg.Document = printDocument1;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    try
                    {
                        printDocument1.Print();
                    }
                    catch (InvalidPrinterException ex)
                    {
                        MessageBox.Show("Errore stampa! " + ex.Message, Program.mioTitolo, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        private void printDocument1_BeginPrint(object sender, PrintEventArgs e)
        {
            righe = RigheStampa();
            // Reset so that printing the same document again starts from the first line.
            rigaStampa = 0;
        }

        private void printDocument1_PrintPage(object sender, PrintPageEventArgs e)
        {
            using (Font font = new Font("Arial", 8))
            {
                float y = e.MarginBounds.Top;
                e.Graphics.DrawString(Program.mioTitolo + " - " + DateTime.Now.ToString("dd/MM/yyyy HH:mm"), font, Brushes.Black, e.MarginBounds.Left, y);
                y += font.GetHeight(e.Graphics) * 2;
                // A line is drawn only if it ends within the bottom margin; the title and its
                // blank line take two line heights at the top of each page.
                while (rigaStampa < righe.Length && y + font.GetHeight(e.Graphics) <= e.MarginBounds.Bottom)
                {
                    e.Graphics.DrawString(righe[rigaStampa++], font, Brushes.Black, e.MarginBounds.Left, y);
                    y += font.GetHeight(e.Graphics);
                }
                // While lines remain, PrintDocument calls PrintPage again, which continues from
                // rigaStampa.
                e.HasMorePages = rigaStampa < righe.Length;
            }
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private DataGridView gridLog;
        private BindingSource bindingLog;
        private PrintDocument printDocument1;
        private Button btnStampa;
        private Button btnChiudi;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gridLog = new System.Windows.Forms.DataGridView();
            this.bindingLog = new System.Windows.Forms.BindingSource(this.components);
            this.printDocument1 = new System.Drawing.Printing.PrintDocument();
            this.btnStampa = new System.Windows.Forms.Button();
            this.btnChiudi = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.gridLog)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingLog)).BeginInit();
            this.SuspendLayout();
            // 
            // gridLog
            // 
            this.gridLog.AllowUserToAddRows = false;
            this.gridLog.AllowUserToDeleteRows = false;
            this.gridLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.gridLog.DataSource = this.bindingLog;
            this.gridLog.Location = new System.Drawing.Point(12, 12);
            this.gridLog.Name = "gridLog";
            this.gridLog.ReadOnly = true;
            this.gridLog.RowHeadersVisible = false;
            this.gridLog.Size = new System.Drawing.Size(760, 400);
            this.gridLog.TabIndex = 0;
            // 
            // printDocument1
            // 
            this.printDocument1.DocumentName = "Risultati sincronizzazione";
            this.printDocument1.BeginPrint += new System.Drawing.Printing.PrintEventHandler(this.printDocument1_BeginPrint);
            this.printDocument1.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument1_PrintPage);
            // 
            // btnStampa
            // 
            this.btnStampa.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStampa.Location = new System.Drawing.Point(606, 422);
            this.btnStampa.Name = "btnStampa";
            this.btnStampa.Size = new System.Drawing.Size(80, 25);
            this.btnStampa.TabIndex = 1;
            this.btnStampa.Text = "Stampa";
            this.btnStampa.Click += new System.EventHandler(this.btnStampa_Click);
            // 
            // btnChiudi
            // 
            this.btnChiudi.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnChiudi.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnChiudi.Location = new System.Drawing.Point(692, 422);
            this.btnChiudi.Name = "btnChiudi";
            this.btnChiudi.Size = new System.Drawing.Size(80, 25);
            this.btnChiudi.TabIndex = 2;
            this.btnChiudi.Text = "Chiudi";
            // 
            // FormReport
            // 
            this.CancelButton = this.btnChiudi;
            this.ClientSize = new System.Drawing.Size(784, 459);
            this.Controls.Add(this.gridLog);
            this.Controls.Add(this.btnStampa);
            this.Controls.Add(this.btnChiudi);
            this.Name = "FormReport";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Risultati sincronizzazione";
            ((System.ComponentModel.ISupportInitialize)(this.gridLog)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingLog)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
