/*
 * Updates an installed program before it is launched, choosing between downloading a newer version
 * and copying one from the server. Once the window loads, it checks whether the program is
 * running; if so, it waits until the user closes it and presses OK. ProseguiAggiornamento then
 * compares the online, server and local versions. It either starts a download through
 * App.apiClient, starts a copy from the server through Utili.Net, or ends with false when there is
 * nothing to do. A finished download is unpacked locally, and on a client it is then pushed to the
 * server. DialogResult is set by whichever event handler finishes the chain, and Window_Closing
 * detaches every handler.
 */
using Ionic.Zip;
using QENetUpdate.Modelli;
using static QENetUpdate.Modelli.Costanti;
using QENetUpdate.Utili;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace QENetUpdate
{
    /// <summary>
    /// Logica per Update.xaml
    /// </summary>
    public partial class Update : Window
    {
        #region funzioni tocco al file
        /// <summary>
        /// Each index is a power of 1024, so the magnitude found in SizeSuffix picks the suffix
        /// directly: index 3 is GB.
        /// </summary>
        static readonly string[] SizeSuffixes =
                   new string[] { "bytes", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };
        /// <summary>
        /// Turns a byte count into text with a binary unit, for example 5,000 gives mag 1 and 5,000
        /// / 1024 is about 4.88, shown as 4.9 KB with one decimal place.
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
        public Update()
        {
            InitializeComponent();
            this.DataContext = this;
            this.txtAvviso.Text = "Attendere il completamento dell aggiornamento di:\n " + App.config.nome; 
        }

        #endregion
        #region funzioni avvio prima del form
        /// <summary>
        /// The update starts only when the program is not running; otherwise the window waits for
        /// OKBTN_Click. Exceptions raised along this path end the dialog with false.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!ProgrammaInEsecuzione())
                {
                    ProseguiAggiornamento();
                }
            }
            catch (Exception ex)
            {
                App.Output(ex.Message, AlertLevel.Error);
                this.DialogResult = false;
            }

        }

        /// <summary>
        /// Process names carry no extension, so the configured executable name is cut at its last
        /// dot, and "Programma.exe" is matched as "Programma". The name must contain a dot, and the
        /// comparison is case-sensitive. When a match is found, the progress area is hidden and the
        /// OK button is shown.
        /// </summary>
        private bool ProgrammaInEsecuzione()
        {
            if (Process.GetProcesses().Count(p => p.ProcessName.Equals(App.config.eseguibile.Substring(0, App.config.eseguibile.LastIndexOf('.')))) > 0)
            {
                this.OKBTN.Visibility = Visibility.Visible;
                this.PART_Progression.Visibility = Visibility.Hidden;
                txtAvviso.Text = "Chiudere il programma " + App.config.nome + " e premere ok per proseguire."; 
                return true;
            }
            return false;
        }
        private void ProseguiAggiornamento()
        {
            this.OKBTN.Visibility = Visibility.Collapsed;
            this.PART_Progression.Visibility = Visibility.Visible;

            // A download is chosen when a server's online version is newer than its local one, or
            // a client's online version is newer than the server's, or no server version is known.
            // For example, a client with online 5 and server 4 downloads.
            if (((App.quaderno.isServer && App.verOnline != null && App.verLocale != null && App.verOnline > App.verLocale)
                || (!App.quaderno.isServer && App.verOnline != null && App.verServer != null && App.verOnline > App.verServer))
                || App.verServer == null)
            {
                String fileName = Path.Combine(App.quaderno.pathDownload, App.config.eseguibile + App.verOnline.ToString() + ".zip");

                // Download handlers are attached only on this path, not in the constructor, so a
                // window that only copies never listens to Utili.Web.
                Utili.Web.DownloadFinito += Web_DownloadFinito;
                Utili.Web.ReportStatus += Web_ReportStatus;
                App.Output("Avvio download: " + fileName, AlertLevel.Info);
                App.apiClient.Scarica(App.verOnline.ToString(), App.config.eseguibile, fileName);
                return;
            }
            if (!App.quaderno.isServer)
            {
                // Because && binds tighter than ||, a copy runs when the server version is newer
                // than a known local version, or when a server version exists but no local one
                // does. For example, online 4, server 4 and local 3 copies from the server.
                if( App.verServer != null && App.verLocale != null && App.verServer > App.verLocale || App.verServer != null && App.verLocale == null)
                {
                    App.Output("Avvio copia dal server", AlertLevel.Info);

                    PART_WebInfo.Visibility = Visibility.Collapsed;
                    PART_CopyInfo.Visibility = Visibility.Visible;

                    Utili.Net.CopiaTuttoProgressChanged += Net_CopiaTuttoProgressChanged;
                    Utili.Net.CopiaTuttoCompleted += Net_CopiaTuttoCompleted;
                    Utili.Net.CopiaTuttoAsync(Path.GetDirectoryName(App.percorsoAppServer), Path.GetDirectoryName(App.exeToStart));

                    return;
                }
            }

            // No download or copy is needed, such as a server already at the online version, so
            // the dialog ends with false.
            this.DialogResult = false;
        }

        /// <summary>
        /// Ends the dialog with true only when the copy reported no error, and logs either way.
        /// </summary>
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
        /// A download error ends the dialog with false. Otherwise the zip, found by rebuilding the
        /// same name used when the download started, is extracted over the local program folder and
        /// then deleted.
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
                // Keeping folder structure and overwriting existing files lets the new version
                // replace the installed files in place, without prompts.
                zip.FlattenFoldersOnExtract = false;
                foreach (ZipEntry eintrag in zip)
                {
                    eintrag.Extract(dir, ExtractExistingFileAction.OverwriteSilently);
                }
            }

            File.Delete(fileName);

            // A client that downloaded does so only because the server is older or has no version,
            // so it pushes the extracted files to the server. Net_CopiaTuttoCompleted then decides
            // the result.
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

        #endregion

        /// <summary>
        /// Re-checks the running process each time OK is pressed and continues only once the
        /// program has been closed.
        /// </summary>
        private void OKBTN_Click(object sender, RoutedEventArgs e)
        {
            if (!ProgrammaInEsecuzione())
            {
                ProseguiAggiornamento();
            }
        }

        /// <summary>
        /// Every handler this window may have attached is removed here; removing one that was never
        /// added does nothing.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Utili.Web.DownloadFinito -= Web_DownloadFinito;
            Utili.Web.ReportStatus -= Web_ReportStatus;
            Utili.Net.CopiaTuttoProgressChanged -= Net_CopiaTuttoProgressChanged;
            Utili.Net.CopiaTuttoCompleted -= Net_CopiaTuttoCompleted;
        }


    }
}
