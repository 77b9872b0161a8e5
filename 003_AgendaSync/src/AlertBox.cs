/*
 * Shows a borderless, always-on-top notice that slides up into the bottom-right corner of the
 * primary screen's working area, waits, then slides down and closes itself. The constructor sets
 * the text, icon and border colour. Load places the box at its start point. timerShow raises it
 * and then starts timerHide, which counts down hideDelay before lowering the box. Both timers move
 * the shared boxY against the bounds that Position stores.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

namespace AgendaSync
{
    public class AlertBox : Form
    {
        public enum TipoAlert { SUCCESS, INFO, WARNING, ERROR }

        private int screenW, screenH;
        /// <summary>
        /// Setting this after construction replaces the text passed to the constructor.
        /// </summary>
        public string Messaggio { get { return this.lblMessaggio.Text; } set { this.lblMessaggio.Text = value; } }
        /// <summary>
        /// The box's current corner. The timers change only boxY and reapply it as Location.
        /// </summary>
        private int boxX, boxY;
        /// <summary>
        /// Hide-delay countdown: timerHide does nothing for its first ticks (100, plus the 300 of
        /// the pause once the box has risen), about a second per 100 at the 10 ms interval.
        /// </summary>
        int hideDelay = 100;

        private System.ComponentModel.IContainer components;
        private Panel leftBorder;
        private PictureBox picIcon;
        private Label lblTipo;
        private Label lblMessaggio;
        private System.Windows.Forms.Timer timerShow;
        private System.Windows.Forms.Timer timerHide;

        /// <summary>
        /// A type outside the four cases keeps the designer's alert icon and gold border.
        /// </summary>
        public AlertBox(string msg, TipoAlert tipo = TipoAlert.SUCCESS)
        {
            InitializeComponent();

            lblTipo.Text = "Quaderno Elettronico Sincro Google ";
            lblMessaggio.Text = msg;

            switch (tipo)
            {
                case TipoAlert.SUCCESS:
                    picIcon.Image = Properties.Resources.conferma_32;
                    leftBorder.BackColor = Color.FromArgb(57, 155, 53);
                    break;
                case TipoAlert.INFO:
                    picIcon.Image = Properties.Resources.info_32;
                    leftBorder.BackColor = Color.FromArgb(18, 136, 191);
                    break;
                case TipoAlert.WARNING:
                    lblTipo.Text += "Attenzione!";
                    picIcon.Image = Properties.Resources.alert_32;
                    leftBorder.BackColor = Color.FromArgb(245, 171, 35);
                    break;
                case TipoAlert.ERROR:
                    lblTipo.Text += "Errore!";
                    picIcon.Image = Properties.Resources.errore_32;
                    leftBorder.BackColor =Color.FromArgb(227, 50, 45);
                    break;
            }
        }

        private void AlertBox_Load(object sender, EventArgs e)
        {
            this.Position();
        }

        void timerShow_Tick(object sender, EventArgs e)
        {
            // With the designed height of 67, the box starts 3 px below the working-area bottom.
            // After 7 ticks it sits exactly fitted, which is not yet 5 px above, so the 8th tick
            // stops it 10 px above.
            boxY -= 10;
            this.Location = new System.Drawing.Point(boxX, boxY);
            if (boxY <= (screenH - this.Height) - 5)
            {
                timerShow.Stop();
                // Holds the box still for about 3 s more (300 idle ticks of timerHide) before hiding
                // begins, while the UI thread goes on painting and taking input.
                hideDelay += 300;
                timerHide.Start();
            }
        }

        private void timerHide_Tick(object sender, EventArgs e)
        {
            hideDelay -= 1;  //slow down the movement a little  

            if (hideDelay <= 0)
            {
                boxY += 1;
                // Together with the line above, this lowers the box by 11 px per tick.
                this.Location = new System.Drawing.Point(boxX, boxY += 10); // moving faster
                if (boxY > screenH)   // if window completely below bottm of screen  
                {
                    timerHide.Stop();
                    // Restores the initial countdown after the box has gone below the bottom edge.
                    hideDelay = 100;
                    this.Close();
                }
            }
        }

        private void Position()
        {
            // Right and Bottom: a taskbar at the top or left moves the working area off the origin.
            screenW = Screen.PrimaryScreen.WorkingArea.Right;
            screenH = Screen.PrimaryScreen.WorkingArea.Bottom;

            boxX = (screenW - this.Width) - 5;
            // The +70 starts the box low enough for timerShow to slide it up into view.
            boxY = (screenH - this.Height) + 70;

            this.Location = new System.Drawing.Point(boxX, boxY);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// timerShow is enabled here, so the rise runs without a separate start call. timerHide
        /// stays off until timerShow_Tick starts it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.leftBorder = new Panel();
            this.picIcon = new PictureBox();
            this.lblTipo = new Label();
            this.lblMessaggio = new Label();
            this.timerShow = new System.Windows.Forms.Timer(this.components);
            this.timerHide = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.picIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // leftBorder
            // 
            this.leftBorder.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)));
            this.leftBorder.BackColor = Color.Gold;
            this.leftBorder.Location = new System.Drawing.Point(0, 0);
            this.leftBorder.Name = "leftBorder";
            this.leftBorder.Size = new Size(8, 67);
            this.leftBorder.TabIndex = 0;
            // 
            // picIcon
            // 
            this.picIcon.Image = Properties.Resources.alert_32;
            this.picIcon.Location = new System.Drawing.Point(14, 9);
            this.picIcon.Name = "picIcon";
            this.picIcon.Size = new Size(32, 32);
            this.picIcon.TabIndex = 1;
            this.picIcon.TabStop = false;
            // 
            // lblTipo
            // 
            this.lblTipo.AutoSize = true;
            this.lblTipo.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblTipo.Location = new System.Drawing.Point(60, 9);
            this.lblTipo.Name = "lblTipo";
            this.lblTipo.Size = new Size(36, 17);
            this.lblTipo.TabIndex = 3;
            this.lblTipo.Text = "Type";
            // 
            // lblMessaggio
            // 
            this.lblMessaggio.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.lblMessaggio.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblMessaggio.Location = new System.Drawing.Point(60, 28);
            this.lblMessaggio.Name = "lblMessaggio";
            this.lblMessaggio.Size = new Size(226, 30);
            this.lblMessaggio.TabIndex = 4;
            this.lblMessaggio.Text = "Message";
            // 
            // timerShow
            // 
            this.timerShow.Enabled = true;
            this.timerShow.Interval = 10;
            this.timerShow.Tick += new EventHandler(this.timerShow_Tick);
            // 
            // timerHide
            // 
            this.timerHide.Interval = 10;
            this.timerHide.Tick += new EventHandler(this.timerHide_Tick);
            // 
            // AlertBox
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(298, 67);
            this.Controls.Add(this.lblMessaggio);
            this.Controls.Add(this.lblTipo);
            this.Controls.Add(this.picIcon);
            this.Controls.Add(this.leftBorder);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "AlertBox";
            this.Text = "AlertBox";
            this.TopMost = true;
            this.Load += new EventHandler(this.AlertBox_Load);
            ((System.ComponentModel.ISupportInitialize)(this.picIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
