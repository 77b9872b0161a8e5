/*
 * Shows a dialog offering to download a program that is not yet on this computer, then installs it
 * from the downloaded zip. The download button asks App.apiClient to fetch the zip, and progress
 * and completion come back through events on Utili.Web. On completion the archive is unpacked next
 * to App.exeToStart and deleted. A non-server machine then copies that folder to the server
 * through Utili.Net, and that copy's outcome sets DialogResult. The window subscribes to both
 * event sources, so Window_Closing must detach every handler.
 */
using Ionic.Zip;
using QENetUpdate.Modelli;
using static QENetUpdate.Modelli.Costanti;
using QENetUpdate.Utili;
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;

namespace QENetUpdate
{
    /// <summary>
    /// Logica per Install.xaml
    /// </summary>
    public partial class Install : Window
    {
        #region funzioni tocco al file
        /// <summary>
        /// Each index is a power of 1024, so the magnitude found in SizeSuffix picks the suffix
        /// directly: index 2 is MB because 1024² bytes make one MB.
        /// </summary>
        static readonly string[] SizeSuffixes =
                   new string[] { "bytes", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };
        /// <summary>
        /// Turns a byte count into text with a binary unit, for example 1,500,000 gives log base
        /// 1024 of about 2.06, so mag is 2, and 1,500,000 / 1,048,576 is about 1.43, shown as 1.4
        /// MB with one decimal place.
        /// </summary>
        static string SizeSuffix(long value, int decimalPlaces = 1)
        {
            if (decimalPlaces < 0) { throw new ArgumentOutOfRangeException("decimalPlaces"); }
            // A negative count is formatted as its positive value with a minus sign in front, and
            // zero is handled here because Math.Log of 0 would not give a usable magnitude.
            if (value < 0) { return "-" + SizeSuffix(-value, 1); }
            if (value == 0) { return string.Format("{0:n" + decimalPlaces + "} bytes", 0); }

            // mag is 0 for bytes, 1 for KB, 2, for MB, etc.
            int mag = (int)Math.Log(value, 1024);

            // 1L << (mag * 10) == 2 ^ (10 * mag) 
            // [i.e. the number of bytes in the unit corresponding to mag]
            decimal adjustedSize = (decimal)value / (1L << (mag * 10));

            // make adjustment when the value is large enough that
            // it would round up to 1000 or more
            if (Math.Round(adjustedSize, decimalPlaces) >= 1000)
            {
                // For 1,024,000 bytes, mag is 1 and the size is exactly 1000.0 KB, so the unit
                // moves up to MB and the value becomes 1000 / 1024, shown as 1.0 MB.
                mag += 1;
                adjustedSize /= 1024;
            }

            return string.Format("{0:n" + decimalPlaces + "} {1}",
                adjustedSize,
                SizeSuffixes[mag]);
        }
        #endregion

        #region variabili
        /// <summary>
        /// DataContext is the window itself, so XAML bindings can read the program's configured
        /// name through this property.
        /// </summary>
        public string applicativo
        {
            get
            {
                return App.config.nome;
            }
        }
        #endregion
        #region eventi interfaccia
        /// <summary>
        /// Lets the borderless window be moved by dragging, and DragMove needs the left mouse
        /// button to be held down when it is called.
        /// </summary>
        private void Drag_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
            e.Handled = true;
        }
        #endregion
        #region costruttore
        public Install()
        {
            InitializeComponent();
            this.DataContext = this;
            txtAvviso.Text = "Il programma " + App.config.nome + " non esiste su questo computer \nProcedere con il download?";
            // These handlers are attached through the type rather than an instance, so they stay
            // attached after the window closes unless Window_Closing removes them.
            QENetUpdate.Utili.Web.DownloadFinito += Web_DownloadFinito; ;
            QENetUpdate.Utili.Web.ReportStatus += Web_ReportStatus;
        }
        #endregion
        #region funzioni avvio aggiornamento
        /// <summary>
        /// The button is disabled first so a second click cannot start a second download. The zip
        /// path is pathDownload plus the executable name, the online version and ".zip", and
        /// Web_DownloadFinito rebuilds the same path from the same parts, so the two must stay in
        /// step.
        /// </summary>
        private void DownloadBTN_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DownloadBTN.IsEnabled = false;
                PART_Progression.Visibility = Visibility.Visible;
                String fileName = Path.Combine(App.quaderno.pathDownload, App.config.eseguibile + App.verOnline.ToString() + ".zip");

                App.Output("Avvio download: " + fileName, AlertLevel.Info);

                App.apiClient.Scarica(App.verOnline.ToString(), App.config.eseguibile, fileName);
            }
            catch (Exception ex)
            {
                App.Output(ex.Message, AlertLevel.Error);
                // Any failure while starting the download ends the dialog with a false result.
                this.DialogResult = false;
            }
        }
        #endregion
        #region eventi collegati dal webservice
        /// <summary>
        /// Shows the total and received byte counts and the progress percentage reported during the
        /// download.
        /// </summary>
        void Web_ReportStatus(System.Net.DownloadProgressChangedEventArgs e)
        {
            TotalByte.Text = SizeSuffix(e.TotalBytesToReceive, 1);
            CurrentByte.Text = SizeSuffix(e.BytesReceived, 1);
            PART_ProgressionBar.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// A download error ends the dialog with false. Otherwise the zip is extracted into the
        /// folder of App.exeToStart and then deleted.
        /// </summary>
        void Web_DownloadFinito(System.ComponentModel.AsyncCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                App.Output(e.Error.Message, AlertLevel.Error);
                this.DialogResult = false;
                return;
            }

            String dir = Path.GetDirectoryName(App.exeToStart);
            String appName = App.config.eseguibile + App.verOnline.ToString() + ".zip";
            String fileName = Path.Combine(App.quaderno.pathDownload, appName);

            App.Output("Avvio unzip: " + fileName, AlertLevel.Info);

            using (ZipFile zip = ZipFile.Read(fileName))
            {
                // Keeping folder structure and overwriting existing files lets the archive replace
                // an installed copy in place, without prompts.
                zip.FlattenFoldersOnExtract = false;
                foreach (ZipEntry eintrag in zip)
                {
                    eintrag.Extract(dir, ExtractExistingFileAction.OverwriteSilently);
                }
            }

            // The zip is deleted only after every entry has been extracted; an exception from
            // extraction is not caught here.
            File.Delete(fileName);

            // On a client, the result is left to Net_CopiaTuttoCompleted, which runs once the
            // freshly extracted folder has been copied to the server's program folder.
            if (!App.quaderno.isServer)
            {
                App.Output("Avvio copia sul server", AlertLevel.Info);

                PART_WebInfo.Visibility = Visibility.Collapsed;
                PART_CopyInfo.Visibility = Visibility.Visible;

                Utili.Net.CopiaTuttoProgressChanged += Net_CopiaTuttoProgressChanged;
                Utili.Net.CopiaTuttoCompleted += Net_CopiaTuttoCompleted;
                Utili.Net.CopiaTuttoAsync(dir, Path.GetDirectoryName(App.percorsoAppServer));
                return;
            }

            this.DialogResult = true;
        }
        void Net_CopiaTuttoCompleted(System.ComponentModel.AsyncCompletedEventArgs e)
        {
            App.Output("Copia file terminata " + (e.Error != null ? "con errori: " + e.Error.Message : "senza errori"), AlertLevel.Info);
            if (e.Error == null)
            {
                this.DialogResult = true;
            }
            else
            {
                this.DialogResult = false;
            }
        }

        /// <summary>
        /// Shows whatever the copy reports in UserState after "Copio:", along with the copy's
        /// percentage.
        /// </summary>
        void Net_CopiaTuttoProgressChanged(System.ComponentModel.ProgressChangedEventArgs e)
        {
            PART_CopyInfo.Text = "Copio: " + e.UserState.ToString();
            PART_ProgressionBar.Value = e.ProgressPercentage;
        }
        #endregion
        #region funzione per uscire
        private void Chiudi_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Every handler this window may have attached is removed here, including the copy ones
        /// that were only attached on a client; removing a handler that was never added does
        /// nothing.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            QENetUpdate.Utili.Web.DownloadFinito -= Web_DownloadFinito;
            QENetUpdate.Utili.Web.ReportStatus -= Web_ReportStatus;
            Utili.Net.CopiaTuttoProgressChanged -= Net_CopiaTuttoProgressChanged;
            Utili.Net.CopiaTuttoCompleted -= Net_CopiaTuttoCompleted;
        }
        #endregion
    }
}
