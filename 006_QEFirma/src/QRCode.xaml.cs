/*
 * Runs the window that pairs this computer with one of the devices registered on the licence. The
 * constructor reads the saved device name and key from App.fileDispositivo, loads the licence's
 * devices through OpenApiClient, binds them to the grid and ticks the one whose name matches.
 * Adding a name starts one background worker that requests an access link and renders it as a QR
 * code. When the code is shown, a second worker polls for the device key, saves name and key to
 * the file, and the window then closes. Ticking, unticking or deleting rows rewrites or deletes
 * that same file, and _isLoading keeps the checkbox handlers from reacting to their own changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using CalbeVia;
using CalbeVia.Modelli;
using QRCoder;
using System.Drawing.Imaging;

namespace QEFirma
{
    public partial class QRCode : Window
    {
        /// <summary>
        /// Created in the constructor and shared by both workers and the remove button; stays null
        /// if its own construction throws.
        /// </summary>
        OpenApiClient _apiClient;
        private BackgroundWorker generaQrCode;
        private BackgroundWorker aspettaLogin;
        /// <summary>
        /// Written on the worker thread by GeneraQrCode_DoWork and read on the UI thread once that
        /// worker completes.
        /// </summary>
        private System.Drawing.Bitmap qrCodeImage;
        /// <summary>
        /// Set only by GeneraQrCode_DoWork and shown by its completion handler.
        /// </summary>
        private string error;

        /// <summary>
        /// Name of the device in play: the file's first line, the ticked row's Modello or the name
        /// just typed; blank means none.
        /// </summary>
        private string _dispositivo;
        /// <summary>
        /// Second line of the device file, when the file has one.
        /// </summary>
        private string _guid;
        /// <summary>
        /// Re-entry guard: while true, checkbox events caused by this class's own list changes are
        /// ignored.
        /// </summary>
        private bool _isLoading;

        /// <summary>
        /// Bound as the grid's ItemsSource and edited in place, so each edit is followed by
        /// gridLista.Items.Refresh().
        /// </summary>
        List<CalbeVia.Modelli.Dispositivi> lista;

        public QRCode()
        {
            InitializeComponent();

            // Both start blank, so a missing file leaves no row ticked.
            _dispositivo = _guid = "";

            if (File.Exists(App.fileDispositivo))
            {
                // The file layout is the device name on the first line and, optionally, its key on
                // the second.
                string[] testo = File.ReadAllLines(App.fileDispositivo);
                _dispositivo = testo[0];
                if (testo.Length > 1)
                {
                    _guid = testo[1];
                }
            }

            try
            {
                File.AppendAllText(App.fileLog, $"Avvio ricerca dispositivi registrati su licenza: {App.quaderno.licenza}" + Environment.NewLine);

                _apiClient = new OpenApiClient(App.config.UrlApi, "API_USERNAME", "API_PASSWORD");
                lista = _apiClient.ListaDispositivi("1", App.quaderno.licenza);

                File.AppendAllText(App.fileLog, $"Lista dispositivi totale: {lista.Count}" + Environment.NewLine);

                gridLista.ItemsSource = lista;

                generaQrCode = new BackgroundWorker();
                generaQrCode.DoWork += GeneraQrCode_DoWork;
                generaQrCode.RunWorkerCompleted += GeneraQrCode_RunWorkerCompleted;

                // Cancellation is enabled because the polling loop checks CancellationPending
                // between requests.
                aspettaLogin = new BackgroundWorker();
                aspettaLogin.WorkerSupportsCancellation = true;
                aspettaLogin.DoWork += AspettaLogin_DoWork;
                aspettaLogin.RunWorkerCompleted += AspettaLogin_RunWorkerCompleted;

                // The list panel is shown first; the QR panel appears only after a new name is
                // accepted.
                namePanel.Visibility = Visibility.Visible;
                qrcodePanel.Visibility = Visibility.Hidden;

                if (!String.IsNullOrEmpty(_dispositivo))
                {
                    File.AppendAllText(App.fileLog, $"Dispositivo rilevato: {_dispositivo}" + Environment.NewLine);

                    // Case- and whitespace-insensitive match: a saved "tablet a" matches a Modello
                    // of "TABLET A ". Only the first match is ticked.
                    var disp = lista.Where(x => x.Modello.ToUpper().Trim() == _dispositivo.ToUpper().Trim()).FirstOrDefault();
                    if (disp != null)
                    {
                        disp.Selezionato = true;
                    }
                }
            }
            catch (Exception exc)
            {
                // _apiClient is still null if the OpenApiClient constructor itself threw, and a
                // failure can leave the list and the workers unassigned, so the error is shown and
                // Aggiungi is disabled.
                File.AppendAllText(App.fileLog, exc.Message + Environment.NewLine + _apiClient?.ErrorMessage);
                MessageBox.Show(exc.Message, App.errCaption, MessageBoxButton.OK, MessageBoxImage.Warning);
                btnAggiungi.IsEnabled = false;
            }
        }

        /// <summary>
        /// Runs on the UI thread after polling ends, whether a key arrived, polling was cancelled
        /// or GetGuid threw.
        /// </summary>
        private void AspettaLogin_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Waits 3 seconds before each request, so the first query goes out 3 seconds after the QR
        /// code appears. It keeps polling until a non-empty key comes back. The key is saved on the
        /// line after the name, the layout the constructor reads.
        /// </summary>
        private void AspettaLogin_DoWork(object sender, DoWorkEventArgs e)
        {
            string guid = "";
            while (String.IsNullOrEmpty(guid) && !aspettaLogin.CancellationPending)
            {
                System.Threading.Thread.Sleep(3000);
                guid = _apiClient.GetGuid("1", App.quaderno.licenza, _dispositivo).Guid;
            }
            if (!String.IsNullOrEmpty(guid))
            {
                File.WriteAllLines(App.fileDispositivo, new string[] { _dispositivo, guid });
            }
        }

        /// <summary>
        /// Runs on the UI thread, so it can update the controls that DoWork must not touch.
        /// </summary>
        private void GeneraQrCode_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            File.AppendAllText(App.fileLog, $"Generazione qrcode terminata" + Environment.NewLine);

            progressbar.Visibility = Visibility.Hidden;
            txtInfo.Visibility = Visibility.Hidden;
            txtAttendi.Visibility = Visibility.Visible;

            // Polling for the key starts only when an image was produced; otherwise the window
            // stays open with the error text.
            if (qrCodeImage != null)
            {
                imgqrcode.Source = BitmapToImageSource(qrCodeImage);
                aspettaLogin.RunWorkerAsync();
            }    

            if (!String.IsNullOrEmpty(error))
            {
                File.AppendAllText(App.fileLog, error + Environment.NewLine);
                txtError.Text = "Errore generazione qrcode";
            }
        }

        /// <summary>
        /// Runs off the UI thread and reports only through qrCodeImage and error. Its checks run in
        /// order: failed request, device already holding a key, then a missing link.
        /// </summary>
        private void GeneraQrCode_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                File.AppendAllText(App.fileLog, $"Avvio generazione qrcode" + Environment.NewLine);

                var accesso = _apiClient.LinkAccesso("1", App.quaderno.licenza, _dispositivo);

                if (accesso == null || !String.IsNullOrEmpty(_apiClient.ErrorMessage))
                {
                    error = "Errore richiesta link di accesso: " + _apiClient.ErrorMessage;
                    return;
                }

                // A key already returned for this name means the server sees it as paired, so no
                // new code is generated.
                if (!String.IsNullOrEmpty(accesso.Guid))
                {
                    error = "Questo dispositivo risulta già registrato, eliminalo dalla lista e rigenera il qrcode.";
                    return;
                }

                if (!String.IsNullOrEmpty(accesso.Link))
                {
                    try
                    {
                        File.AppendAllText(App.fileLog, $"Link calcolato: {accesso.Link}" + Environment.NewLine);

                        // ECC level Q lets a scanner recover the data with roughly a quarter of
                        // the code damaged. GetGraphic(20) draws each module 20 pixels square. The
                        // using blocks dispose the generator objects, but the returned bitmap is
                        // kept.
                        using (QRCodeGenerator qrGenerator = new QRCodeGenerator())
                        using (QRCodeData qrCodeData = qrGenerator.CreateQrCode(accesso.Link, QRCodeGenerator.ECCLevel.Q))
                        using (QRCoder.QRCode qrCode = new QRCoder.QRCode(qrCodeData))
                            qrCodeImage = qrCode.GetGraphic(20);

                        if (qrCodeImage == null)
                        {
                            error = "Errore generazione qrcode";
                        }                            
                    }
                    catch (Exception)
                    {
                        error = "Errore generazione qrcode";
                    }
                }
                else
                {
                    error = "Errore generazione link";
                }
            }
            catch (Exception exc)
            {
                // Catches failures outside the QR drawing step, such as an exception from
                // LinkAccesso or from writing the log.
                error = "Errore generazione qrcode: " + exc.Message + _apiClient.ErrorMessage;
            }
        }

        /// <summary>
        /// Saves the bitmap to memory as BMP. BitmapCacheOption.OnLoad decodes it fully during
        /// EndInit, so the image still works after the stream is disposed at the end of the using
        /// block.
        /// </summary>
        BitmapImage BitmapToImageSource(System.Drawing.Bitmap bitmap)
        {
            using (System.IO.MemoryStream memory = new System.IO.MemoryStream())
            {
                bitmap.Save(memory, ImageFormat.Bmp);
                memory.Position = 0;
                BitmapImage bitmapimage = new BitmapImage();
                bitmapimage.BeginInit();
                bitmapimage.StreamSource = memory;
                bitmapimage.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                bitmapimage.EndInit();

                return bitmapimage;
            }
        }

        private void chkAssocia_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // IsLoaded skips events raised while the grid first fills, such as the row ticked
                // by the constructor. _isLoading skips events fired by the unticking and refresh
                // below.
                if (IsLoaded && !_isLoading)
                {
                    _isLoading = true;

                    // The row's device comes from the checkbox's DataContext, not from the grid's
                    // selected item.
                    var dispositivo = (CalbeVia.Modelli.Dispositivi)((CheckBox)e.Source).DataContext;
                    if (((CheckBox)sender).IsChecked == true)
                    {
                        // Unticking every other row keeps at most one device selected.
                        foreach (var item in lista.Where(x => x.Selezionato))
                        {
                            item.Selezionato = false;
                        }

                        dispositivo.Selezionato = true;
                        gridLista.Items.Refresh();

                        // The old pairing is deleted first. If the new row has no Id, no file is
                        // written, so the row is ticked but nothing is saved locally.
                        File.Delete(App.fileDispositivo);
                        _dispositivo = dispositivo.Modello;

                        if (!String.IsNullOrEmpty(dispositivo.Id))
                        {
                            File.WriteAllLines(App.fileDispositivo, new string[] { dispositivo.Modello, dispositivo.Id });

                            MessageBox.Show("Dispositivo Associato! Adesso puoi procedere con la firma dei documenti.", App.infoCaption, MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                    }
                    _isLoading = false;
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
                // Resets the guard so that later clicks are not ignored after a failure.
                _isLoading = false;
            }
        }

        private void chkAssocia_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (IsLoaded && !_isLoading)
                {
                    _isLoading = true;

                    var dispositivo = (CalbeVia.Modelli.Dispositivi)((CheckBox)e.Source).DataContext;
                    // Clears both the in-memory name and the saved file, so no device stays
                    // paired.
                    if (((CheckBox)sender).IsChecked == false)
                    {
                        dispositivo.Selezionato = false;
                        _dispositivo = "";
                        File.Delete(App.fileDispositivo);
                    }
                    _isLoading = false;
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
                _isLoading = false;
            }
        }

        private void btnConferma_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void gridLista_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (gridLista.SelectedItem != null)
            {
                btnRimuovi.IsEnabled = true;
            }
            else
            {
                btnRimuovi.IsEnabled = false;
            }
        }

        /// <summary>
        /// _isLoading stays set during the whole removal, and finally clears it on every exit path,
        /// including the return in the catch.
        /// </summary>
        private void btnRimuovi_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _isLoading = true;

                if (gridLista.SelectedItem != null)
                {
                    var dispositivo = (CalbeVia.Modelli.Dispositivi)gridLista.SelectedItem;
                    // The row is removed locally only after the server confirms; a false result
                    // leaves everything unchanged and shows no message.
                    if (_apiClient.Disassocia("1", App.quaderno.licenza, dispositivo.Id))
                    {
                        lista.Remove(dispositivo);
                        gridLista.Items.Refresh();

                        // The local pairing is removed only when the deleted device was the
                        // associated (ticked) one.
                        if (dispositivo.Selezionato && File.Exists(App.fileDispositivo))
                        {
                            File.Delete(App.fileDispositivo);
                        }
                        MessageBox.Show($"Dispositivo Eliminato: {dispositivo.Modello} {dispositivo.Id}");
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
                return;
            }
            finally
            {
                _isLoading = false;
            }
        }

        /// <summary>
        /// Rejects an empty name or one already in the list, using the constructor's matching rule,
        /// by showing the error text and keeping the list panel. Otherwise it switches to the QR
        /// panel and starts generation.
        /// </summary>
        private void btnAggiungi_Click(object sender, RoutedEventArgs e)
        {
            NuovoDispositivo nuovo = new NuovoDispositivo();
            if (nuovo.ShowDialog() == true)
            {
                if (String.IsNullOrEmpty(nuovo.txtInDispositivo.Text))
                {
                    txtInDispositivoErr.Visibility = Visibility.Visible;
                    return;
                }

                var disp = lista.Where(x => x.Modello.ToUpper().Trim() == nuovo.txtInDispositivo.Text.ToUpper().Trim()).FirstOrDefault();
                if (disp != null)
                {
                    txtInDispositivoErr.Visibility = Visibility.Visible;
                    return;
                }

                _dispositivo = nuovo.txtInDispositivo.Text.Trim();
                txtDispositivo.Text = _dispositivo;
                namePanel.Visibility = Visibility.Hidden;
                qrcodePanel.Visibility = Visibility.Visible;

                generaQrCode.RunWorkerAsync();
            }

        }
    }
}
