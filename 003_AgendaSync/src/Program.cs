using AgendaSync.Utili;
using log4net;
using log4net.Config;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace AgendaSync
{
    internal static class Program
    {
        internal static readonly ILog logger = LogManager.GetLogger(typeof(Program));

        internal static Configurazione config;

        // Modalità di avvio, dalla riga di comando passata dal programma di avvio
        internal static bool isAutomatico;
        internal static bool isManuale;
        internal static bool isDebug;
        internal static bool isStarted;
        // Impostato da GUtils.RecuperoStorico
        internal static bool agendaCondivisa;

        // Percorsi, tutti con il separatore finale perché il codice li concatena
        internal static string pathLocale;
        internal static string pathServer;
        internal static string pathCredenziali;
        internal static string fileConfig;
        internal static string fileConfigLocal;

        // Percorsi dell'archivio storico, impostati da GUtils.RecuperoStorico
        internal static string pathGuidaStorico;
        internal static string pathAppuntaStorico;
        internal static string pathAppucaleStorico;
        internal static string pathPazientiStorico;

        // Carattere di db_guardia che segna le ferie in APPUNTA
        internal static string charFerie = "F";
        // Codice azienda, impostato da GUtils.ControlloConfAzienda
        internal static string codLicenza;
        internal static string timeZone = "Europe/Rome";
        internal static string mioTitolo = "AgendaSync - Google Calendar Sync";
        // Tipi dei campi DBF a cui si assegna una stringa vuota (gli altri 0)
        internal static readonly List<string> dbfCharType = new List<string> { "C", "M", "V", "CHAR", "VARCHAR", "MEMO" };
        // Larghezza di db_apdescr in APPUNTA, impostata da GUtils.ControllaArchivio
        internal static int titoloLength;

        /// <summary>
        /// Argomenti: AUTOMATICO (avvio automatico, senza messaggi) e DEBUG (icone da img\ relativa);
        /// senza AUTOMATICO il programma è in modalità manuale. Gli altri argomenti sono ignorati.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            XmlConfigurator.Configure();

            foreach (string arg in args)
            {
                switch (arg.Trim().TrimStart('/', '-').ToUpperInvariant())
                {
                    case "AUTOMATICO":
                        isAutomatico = true;
                        break;
                    case "DEBUG":
                        isDebug = true;
                        break;
                }
            }
            isManuale = !isAutomatico;

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Il programma risiede in <locale>\PIXELIB\AgendaSync
            string exePath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            pathLocale = AggiungiSeparatore(Path.GetFullPath(Path.Combine(exePath, "..", "..")));

            // CONFIG\CONFRETE.pix indica che la postazione è un client: la prima riga è il percorso
            // del server, vuota se la postazione è il server
            pathServer = pathLocale;
            string fileRete = Path.Combine(pathLocale, "CONFIG", "CONFRETE.pix");
            if (File.Exists(fileRete))
            {
                string[] righe = File.ReadAllLines(fileRete);
                if (righe.Length > 0 && !string.IsNullOrEmpty(righe[0].Trim()))
                {
                    if (!Directory.Exists(righe[0].Trim()))
                    {
                        MessageBox.Show("Il pc è un client ma il percorso server non è raggiungibile!", mioTitolo, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    pathServer = AggiungiSeparatore(righe[0].Trim());
                }
            }

            pathCredenziali = AggiungiSeparatore(Path.Combine(pathLocale, "CONFIG", "AgendaSync"));
            Directory.CreateDirectory(pathCredenziali);
            fileConfig = pathCredenziali + "AgendaSync.xml";
            fileConfigLocal = pathCredenziali + "AgendaSyncLocale.xml";

            logger.Info("Avvio AgendaSync, locale " + pathLocale + ", server " + pathServer + (isAutomatico ? ", automatico" : ", manuale"));

            if (!GUtils.ControlloConfAzienda(pathServer))
            {
                return;
            }

            config = new Configurazione();

            Application.Run(new FormSync());
        }

        private static string AggiungiSeparatore(string path)
        {
            return path.EndsWith("\\") || path.EndsWith("/") ? path : path + Path.DirectorySeparatorChar;
        }
    }
}
