/*
 * Runs a window that downloads a queue of Dipendenza or Librerie items one at a time through
 * App.apiClient, showing byte counts and a progress bar. The list passed to the constructor is
 * used if it has items; otherwise loading falls back to the App.librerie entries whose IsOk is
 * false. Loading subscribes to the static Web.ReportStatus and Web.DownloadFinito events and then
 * starts the item at indiceCorrente. Each DownloadFinito moves the index on and starts the next
 * item; after the last one the window closes with DialogResult true. Closing unsubscribes both
 * handlers.
 */
using Microsoft.Win32;
using QENetUpdate.Modelli;
using static QENetUpdate.Modelli.Costanti;
using QENetUpdate.Utili;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace QENetUpdate.Controlli
{
    /// <summary>
    /// Interaction logic for Download.xaml
    /// </summary>
    public partial class Download : System.Windows.Window
    {
        /// <summary>
        /// Items may be Dipendenza or Librerie; Scarica acts only on these two types.
        /// </summary>
        private object[] daScaricare;
        /// <summary>
        /// Index of the item now downloading; only Web_DownloadFinito moves it forward.
        /// </summary>
        private int indiceCorrente;





        /// <summary>
        /// formatta i numeri grossi
        /// </summary>
        /// <param name="value"></param>
        /// <param name="decimalPlaces"></param>
        /// <returns></returns>
        static readonly string[] SizeSuffixes =
                   { "bytes", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };

        /// <summary>
        /// Example: 1536 gives a base-1024 log of about 1.58, so mag is 1, 1536 / 1024 = 1.5, and
        /// the result is "1.5 KB" (separators follow the current culture).
        /// </summary>
        private static string SizeSuffix(Int64 value, int decimalPlaces = 1)
        {
            if (decimalPlaces < 0) { throw new ArgumentOutOfRangeException("decimalPlaces"); }
            if (value < 0) { return "-" + SizeSuffix(-value); }
            // Zero needs its own branch because Math.Log(0, 1024) is negative infinity and cannot
            // give a unit index.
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
                // Example: 1,048,000 bytes gives mag 1 and 1023.4375, which rounds to 1023.4 (at
                // least 1000), so it becomes 0.9995 MB and shows as "1.0 MB".
                mag += 1;
                adjustedSize /= 1024;
            }

            return string.Format("{0:n" + decimalPlaces + "} {1}",
                adjustedSize,
                SizeSuffixes[mag]);
        }

        private void Drag_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            DragMove();
            e.Handled = true;
        }
        

        public Download()
        {
            InitializeComponent();
            DataContext = this;
            this.txtAvviso.Text = "Attendere il completamento dello scaricamento delle librerie. Al termine verrà aperta la cartella con i file da estrarre e installare.";
        }

        /// <summary>
        /// The list is copied to an array with ToArray; a null list throws here.
        /// </summary>
        public Download(List<Dipendenza> dip)
        {
            InitializeComponent();
            this.daScaricare = dip.ToArray();
            DataContext = this;
            this.txtAvviso.Text = "Attendere il completamento dello scaricamento delle librerie. Al termine verrà aperta la cartella con i file da estrarre e installare.";
        }


        /// <summary>
        /// Any exception while starting the queue is reported, and the window closes with
        /// DialogResult false.
        /// </summary>
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                AvvioDownload();
            }
            catch (Exception ex)
            {
                App.Output(ex.Message, AlertLevel.Error);
                this.DialogResult = false;
                this.Close();
            }
        }

        public string applicativo
        {
            get
            {
                return App.config.nome;
            }
        }

      
       
        private void AvvioDownload()
        {
            PART_Progression.Visibility = System.Windows.Visibility.Visible;

            // These events are static on Web, so Window_Closing must remove both handlers to stop
            // a closed window from receiving them.
            Web.ReportStatus += Web_ReportStatus;
            Web.DownloadFinito += Web_DownloadFinito;

            // If the fallback list is also empty, Scarica reads index 0 of an empty array. The
            // exception reaches Window_Loaded, which closes the window with false.
            if (daScaricare == null || daScaricare.Length == 0)
            {
                daScaricare = App.librerie.Where(x => x.IsOk == false).ToArray();
            }

            Scarica();
        }

        private void Web_DownloadFinito(AsyncCompletedEventArgs e)
        {
            // Example: with three items, the third completion sets the index to 3, which equals
            // Length, so the window closes with true.
            indiceCorrente++;
            if (indiceCorrente < daScaricare.Length)
            {
                Scarica();
            }
            else
            {
                DialogResult = true;
                Close();
            }
        }

        private void Scarica()
        {
            object o = daScaricare[indiceCorrente];
            if (o is Dipendenza)
            {
                Dipendenza d = o as Dipendenza;
                App.Output("Avvio download " + d.Nome, AlertLevel.Info);

                if (!string.IsNullOrWhiteSpace(d.URLDownload))
                {
                    // An item with a URL starts no download, so DownloadFinito never arrives for
                    // it: the queue moves on to the next item here.
                    App.Output("Download da URl non supportato", AlertLevel.Error);
                    Web_DownloadFinito(new AsyncCompletedEventArgs(null, false, d));
                }
                else
                {
                    App.apiClient.ScaricaDipendenza(d.Id, d.Nome);
                }
            }
            
            if (o is Librerie)
            {
                Librerie l = o as Librerie;
                App.Output("Avvio download " + l.Titolo, AlertLevel.Info);
                App.apiClient.ScaricaLibreria(l.Id, l.Titolo);
            }
        }

        /// <summary>
        /// Called for each progress report of the current download; the bar takes
        /// ProgressPercentage directly as its value.
        /// </summary>
        private void Web_ReportStatus(System.Net.DownloadProgressChangedEventArgs e)
        {
            TotalByte.Text = SizeSuffix(e.TotalBytesToReceive);
            CurrentByte.Text = SizeSuffix(e.BytesReceived);

            PART_ProgressionBar.Value = e.ProgressPercentage;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Web.ReportStatus -= Web_ReportStatus;
            Web.DownloadFinito -= Web_DownloadFinito;
        }
    }
}
