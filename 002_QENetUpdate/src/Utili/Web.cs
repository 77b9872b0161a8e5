/*
 * Downloads files with WebClient, either plainly, with a bearer token, or with a code query
 * parameter. Each download first probes connectivity through CheckForInternetConnection and throws
 * a WebException if the probe fails. Progress and completion callbacks are forwarded to the static
 * events DownloadFinito and ReportStatus, and also written to the console. Because those events
 * are static, every subscriber receives notifications from every download started through this
 * class.
 */
using System;
using System.ComponentModel;
using System.Net;
using QENetUpdate.Properties;

namespace QENetUpdate.Utili
{
    internal static class Web
    {
        /// <summary>
        /// Subscribers get only the event arguments, not the sending WebClient.
        /// </summary>
        public delegate void Finito(AsyncCompletedEventArgs e);

        public delegate void Status(DownloadProgressChangedEventArgs e);

        public static event Finito? DownloadFinito;
        public static event Status? ReportStatus;

        /// <summary>
        /// Download di un file da URL
        /// </summary>
        /// <param name="URL">URL da scaricare</param>
        /// <param name="Percorso">Percorso di salvataggio</param>
        /// <param name="IsAsyncDownload">True per download Asincrono</param>
        public static void DownloadFile(string URL, string Percorso, bool IsAsyncDownload = false)
        {
            // The probe runs before any client is created, so being offline surfaces as a
            // WebException with ConnectFailure status, the same exception type as a transfer
            // error.
            if (!CheckForInternetConnection())
            {
                throw new WebException("Connessione Internet Assente!", WebExceptionStatus.ConnectFailure);
            }

            using var client = new WebClient();

            client.DownloadProgressChanged += MyWebClient_DownloadProgressChanged;
            client.DownloadFileCompleted += MyWebClient_DownloadFileCompleted;

            // WebClient raises DownloadProgressChanged and DownloadFileCompleted for asynchronous
            // downloads. The synchronous branch returns when the file is written or throws.
            if (IsAsyncDownload)
            {
                client.DownloadFileAsync(new Uri(URL), Percorso);
            }
            else
            {
                client.DownloadFile(new Uri(URL), Percorso);
            }
        }

        /// <summary>
        /// Download di un file da URL autenticato
        /// </summary>
        /// <param name="token">Token per autorizzazione</param>
        /// <param name="URL">URL da scaricare</param>
        /// <param name="Percorso">Percorso di salvataggio</param>
        /// <param name="IsAsyncDownload">True per download Asincrono</param>
        public static void DownloadFileAuth(string token, string URL, string Percorso, bool IsAsyncDownload = false)
        {
            if (!CheckForInternetConnection())
            {
                throw new WebException("Connessione Internet Assente!", WebExceptionStatus.ConnectFailure);
            }

            using var client = new WebClient();
            // The header value is "Bearer " followed by the token as given, with no validation.
            client.Headers[HttpRequestHeader.Authorization] = "Bearer " + token;

            client.DownloadProgressChanged += MyWebClient_DownloadProgressChanged;
            client.DownloadFileCompleted += MyWebClient_DownloadFileCompleted;

            if (IsAsyncDownload)
            {
                client.DownloadFileAsync(new Uri(URL), Percorso);
            }
            else
            {
                client.DownloadFile(new Uri(URL), Percorso);
            }
        }

        /// <summary>
        /// Download di un file da URL
        /// </summary>
        /// <param name="URL">URL da scaricare</param>
        /// <param name="AuthCode">Codice di autorizzazione</param>
        /// <param name="File">Soluzione e File</param>
        /// <param name="IsAsyncDownload">True per download Asincrono</param>
        public static void DownloadPixelFile(string URL, string? AuthCode, string File,
            bool IsAsyncDownload = false)
        {
            if (!CheckForInternetConnection())
            {
                throw new WebException("Connessione Internet Assente!", WebExceptionStatus.ConnectFailure);
            }

            using var client = new WebClient();

            var DownLink = URL + File + "&code=" + AuthCode;

            client.DownloadProgressChanged += MyWebClient_DownloadProgressChanged;
            client.DownloadFileCompleted += MyWebClient_DownloadFileCompleted;

            if (IsAsyncDownload)
            {
                client.DownloadFileAsync(new Uri(DownLink), File);
            }
            else
            {
                client.DownloadFile(new Uri(DownLink), File);
            }
        }

        /// <summary>
        /// Download di un file dal server
        /// </summary>
        /// <param name="cartella">Soluzione</param>
        /// <param name="file">File</param>
        /// <param name="IsAsync">True per download Asincrono</param>
        public static void DownloadFromServer(string cartella, string file, int licenza = 1, bool IsAsync = false)
        {
            string URL = "http://www.updates.example/aggio/download_aggiornamento_ric.asp?file=";
            // Only the file name goes into the URL, while the full path is the save target. For
            // example, cartella "sol" and file "C:\t\a.zip" request "...?file=/sol/a.zip" and save
            // to C:\t\a.zip.
            DownloadFile(URL + "/" + cartella + "/" + System.IO.Path.GetFileName(file), file, IsAsync);
        }

        /// <summary>
        /// Evento al termine del Download
        /// </summary>
        private static void MyWebClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // An event with no subscribers is null, so it is checked before being raised.
            if ((DownloadFinito is not null))
            {
                DownloadFinito(e);
            }

            Console.WriteLine("Download completato.");
        }

        /// <summary>
        /// Evento di Notifica Download
        /// </summary>
        private static void MyWebClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            if ((ReportStatus is not null))
            {
                ReportStatus(e);
            }

            Console.WriteLine($"Downloading {e.ProgressPercentage}%");
        }

        public static bool CheckForInternetConnection()
        {
            // The setting value "SKIP" bypasses the probe and always reports a connection.
            if (Settings.Default.TestConnessione == "SKIP")
            {
                return true;
            }

            try
            {
                using var client = new WebClient();
                // The stream is disposed without being read, because only reaching the configured
                // URL matters.
                using (client.OpenRead(Settings.Default.TestConnessione))
                {
                    return true;
                }
            }
            catch (WebException)
            {
                return false;
            }
            catch
            {
                return false;
            }
        }
    }
}
