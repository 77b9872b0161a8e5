/*
 * Preview window for the document before signing: it places itself on a configured or secondary
 * monitor, shows the PDF or its HTML form, and returns DialogResult true when the user chooses to
 * sign. If the preview fails it can switch to the HTML viewer for good by saving that choice in
 * the configuration.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using forms = System.Windows.Forms;

namespace QEFirma
{
    /// <summary>
    /// Logica di interazione per MainVert.xaml
    /// </summary>
    public partial class MainVert : Window
    {
        public MainVert()
        {
            InitializeComponent();
            File.AppendAllText(App.fileLog, "Avvio Form Verticale Anteprima documento" + Environment.NewLine);
            this.MaximizeToSecondaryMonitor();
           

            try
            {
                // HTML wins over the PDF viewer when both are configured; otherwise the hosted
                // PdfViewer or the browser shows the PDF, with a fragment asking the viewer to
                // hide its toolbar and navigation panes.
                if(App.isHtml || App.config.forceHtmlViewer)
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
                } else {
                    
                    webBrowser.Source = new Uri(App.parametri.percorso + "#toolbar=0&navpanes=0", UriKind.Absolute);
                }
            }
            catch (Exception ex)
            {
                if (MessageBox.Show("Impossibile visualizzare anteprima del documento: " + ex.Message + Environment.NewLine + "Passo al visualizzatore alternativo?", App.errCaption, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    webBrowser.Source = null;
                    // The browser takes the place of the PDF viewer, which may already have been
                    // shown in its place.
                    this.webBrowser.Visibility = Visibility.Visible;
                    this.pdfViewerWrapper.Visibility = Visibility.Hidden;
                    // The choice is saved, so later starts go straight to the HTML preview; the
                    // HTML file is regenerated before it is loaded.
                    App.config.forceHtmlViewer = true;
                    Config.SalvaConfigurazioni(App.config, App.pathConfig);
                    Helper.GeneraHtml();
                    webBrowser.Source = new Uri(App.fileHtml);
                }
            }
        }
        public void MaximizeToSecondaryMonitor()
        {
            if (App.config.indiceSchermoWacom > 0 && App.config.indiceSchermoWacom <= forms.Screen.AllScreens.Length)
            {
                // indiceSchermoWacom counts from 1; 0 means choose automatically, and so does a
                // value above the screen count (e.g. the tablet's monitor is unplugged).
                var screen = forms.Screen.AllScreens[App.config.indiceSchermoWacom - 1];
                
                // The window's bottom-right corner is put on the bottom-right of the screen's
                // working area; Window_Loaded then maximises it on that screen.
                this.Left = screen.WorkingArea.Right - this.Width;
                this.Top = screen.WorkingArea.Bottom - this.Height;
            }
            else
            {   
                // Picks the screen reaching farthest right, starting from the first screen, which
                // may be the primary: with screens ending at 1920 and 3840 the second is chosen,
                // and with a single screen that one is used.
                forms.Screen screenMax = forms.Screen.AllScreens[0];
                foreach(var item in forms.Screen.AllScreens.Where(x=> x.Primary == false))
                {
                    if(item.WorkingArea.Right > screenMax.WorkingArea.Right)
                    {
                        screenMax = item;
                    }
                }
                this.Left = screenMax.WorkingArea.Right - this.Width;
                this.Top = screenMax.WorkingArea.Bottom - this.Height;
            }
        }
        private void btnFirma_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult makes ShowDialog return true to the caller; closing through
            // Annulla leaves it false.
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
            if(this.IsLoaded)
            {
                this.WindowState = WindowState.Maximized;
            }
        }
    }
}
