using System.Windows;

namespace QEFirma
{
    /// <summary>
    /// Asks the name of the device to pair; QRCode reads txtInDispositivo when OK closes it.
    /// </summary>
    public partial class NuovoDispositivo : Window
    {
        public NuovoDispositivo()
        {
            InitializeComponent();
        }
        private void btnConferma_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
