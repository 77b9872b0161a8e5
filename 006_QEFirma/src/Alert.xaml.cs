/*
 * Shows a small window with the name, suffix and reason passed to the constructor, and places it
 * near the middle of the primary screen's working area.
 */
using System.Windows;
using System.Windows.Forms;
using System.Linq;

namespace QEFirma
{
    /// <summary>
    /// Interaction logic for Alert.xaml
    /// </summary>
    public partial class Alert : System.Windows.Window
    {
        /*******************************************************************************************/
        public Alert(string motivo, string suffisso, string nominativo)
        {
            InitializeComponent();
            //
            txtNome.Text = nominativo;
            txtSuffisso.Text = suffisso;
            txtMotivo.Text = motivo;
            //
            var screen = Screen.AllScreens.Where(x => x.Primary).FirstOrDefault();
            //
            if (screen != null)
            { 
                // With a 1920×1040 working area, Left is 960 - 175 = 785 and Top is 520 - 100 =
                // 420. With no primary screen the position is left unchanged.
                Left = (screen.WorkingArea.Width) / 2 - 175;
                Top = (screen.WorkingArea.Height) / 2 - 100;
            }
        }
        /*******************************************************************************************/

    }//****************************
}//*******************************
