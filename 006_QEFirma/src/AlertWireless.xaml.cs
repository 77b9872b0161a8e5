/*
 * Shows a window with the name, suffix and reason passed to the constructor, placed near the
 * middle of the primary screen's working area. Dragging it with the mouse moves it.
 */
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;

namespace QEFirma
{
    /// <summary>
    /// Interaction logic for AlertWireless.xaml
    /// </summary>
    public partial class AlertWireless : System.Windows.Window
    {
        /*******************************************************************************************/
        public AlertWireless(string motivo, string suffisso, string nominativo)
        {
            InitializeComponent();
            //
            txtNome.Text = nominativo;
            txtSuffisso.Text = suffisso;
            txtMotivo.Text = motivo;
            //
            var screen = Screen.AllScreens.Where(x=>x.Primary).FirstOrDefault();
            //
            if (screen != null)
            {
                // With a 1920×1040 working area this gives Left 785 and Top 420.
                Left = (screen.WorkingArea.Width) / 2 - 175;
                Top = (screen.WorkingArea.Height) / 2 - 100;
            }
        }
        /*******************************************************************************************/
        private void Drag_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove moves the window while the mouse button is held. Marking the event handled
            // stops it from travelling further up the element tree.
            DragMove();
            e.Handled = true;
        }
        /**********************************************************/
    }//************************************
}//***********************************
