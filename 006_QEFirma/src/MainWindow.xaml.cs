using System;
using System.IO;
using System.Linq;
using System.Windows;
using forms = System.Windows.Forms;

namespace QEFirma
{
    /// <summary>
    /// Landscape preview of the document before a signature, twin of MainVert: Firma closes it
    /// with DialogResult true.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            File.AppendAllText(App.fileLog, "Avvio Form Orizzontale Anteprima documento" + Environment.NewLine);
            // Same screen as MainVert: the pad screen when its index is set, else the non-primary
            // screen reaching farthest right.
            forms.Screen schermo = App.config.indiceSchermoWacom > 0
                ? forms.Screen.AllScreens[App.config.indiceSchermoWacom - 1]
                : forms.Screen.AllScreens.Where(x => !x.Primary).Aggregate(forms.Screen.AllScreens[0], (max, s) => s.WorkingArea.Right > max.WorkingArea.Right ? s : max);
            this.Left = schermo.WorkingArea.Right - this.Width;
            this.Top = schermo.WorkingArea.Bottom - this.Height;

            try
            {
                if (App.isHtml || App.config.forceHtmlViewer)
                {
                    webBrowser.Source = new Uri(App.fileHtml);
                }
                else if (App.config.forcePdfViewer)
                {
                    this.webBrowser.Visibility = Visibility.Hidden;
                    this.pdfViewerWrapper.Visibility = Visibility.Visible;
                    PdfViewer pdfViewer = new PdfViewer();
                    pdfViewer.Height = (int)pdfViewerWrapper.Height;
                    pdfViewer.Width = (int)pdfViewerWrapper.Width;
                    pdfViewerWrapper.Child = pdfViewer;
                    pdfViewer.PdfFilePath = App.parametri.percorso + "#toolbar=0&navpanes=0";
                }
                else
                {
                    webBrowser.Source = new Uri(App.parametri.percorso + "#toolbar=0&navpanes=0", UriKind.Absolute);
                }
            }
            catch (Exception ex)
            {
                if (MessageBox.Show("Impossibile visualizzare anteprima del documento: " + ex.Message + Environment.NewLine + "Passo al visualizzatore alternativo?", App.errCaption, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    webBrowser.Source = null;
                    App.config.forceHtmlViewer = true;
                    Config.SalvaConfigurazioni(App.config, App.pathConfig);
                    Helper.GeneraHtml();
                    webBrowser.Source = new Uri(App.fileHtml);
                }
            }
        }
        private void btnFirma_Click(object sender, RoutedEventArgs e)
        {
            webBrowser.Source = null;
            DialogResult = true;
            Close();
        }
        private void btnAnnulla_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Maximized;
        }
    }
}
