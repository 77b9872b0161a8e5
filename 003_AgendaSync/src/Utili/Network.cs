using System;
using System.IO;
using System.Net;

namespace AgendaSync.Utili
{
    internal static class Network
    {
        /// <summary>
        /// Vero se la cartella è raggiungibile. Per un file (nome con estensione) basta che sia
        /// raggiungibile la sua cartella: il file può mancare, i chiamanti lo controllano dopo.
        /// </summary>
        internal static bool IsNetworkPathReachable(string path)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(path))
                {
                    return false;
                }
                string cartella = Path.HasExtension(path) ? Path.GetDirectoryName(path) : path;
                return Directory.Exists(cartella);
            }
            catch (Exception ex)
            {
                Program.logger.Error("Percorso non raggiungibile: " + path + " " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Vero se l'indirizzo dell'impostazione TestConnessione risponde.
        /// </summary>
        internal static bool CheckForInternetConnection()
        {
            try
            {
                using (var client = new WebClient())
                using (client.OpenRead(Properties.Settings.Default.TestConnessione))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Program.logger.Warn("Connessione ad internet assente: " + ex.Message);
                return false;
            }
        }
    }
}
