using CIE.MRTD.SDK.PCSC;
using CIE.MRTD.SDK.Util;
using CieReader.SmartCardEvents;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace CieReader
{
    class Program
    {
        // Constants
        public const string logName = "CieReader.log";
        private const int SecondiAttesaMassima = 30;
        internal const int ATTACH_PARENT_PROCESS = -1;

        // Read modes
        public enum ReadMode
        {
            Cie = 0,
            TS = 1
        }

        // DllImports for console management
        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool AllocConsole();

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool FreeConsole();

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool AttachConsole(int dwProcessId);

        // Static properties
        public static string OutputFolder { get; set; }
        public static bool UscitaAutomatica { get; set; }
        public static SmartCard Lettore { get; set; }
        public static ReadMode Mode { get; set; }

        static void Main(string[] args)
        {
            // Must run before anything else so argument errors and early exits are already logged.
            Diagnostica.Inizializza(args);
            // The CAN is masked inside DescriviParametri, so it never reaches the log in clear
            // text.
            Diagnostica.Scrivi("Parametri ricevuti: " + DescriviParametri(args));

            // Silent mode is detected before the parsing loop because the console has to be set up
            // or skipped before any message is printed.
            bool silentMode = args.Any(a => a.Equals("-s", StringComparison.OrdinalIgnoreCase) ||
                                            a.Equals("--silent", StringComparison.OrdinalIgnoreCase));
            if (!silentMode)
            {
                ConsoleManager.EnsureConsole();
            }

            string canCode = null;
            string outputFolderArg = null;
            SmartCard sc = null;

            // Parse arguments
            for (int i = 0; i < args.Length; i++)
            {
                // The loop consumes the value after -m, -c and -o by advancing i, so those values
                // are never taken for options themselves.
                if (args[i].Equals("-m", StringComparison.OrdinalIgnoreCase) ||
                    args[i].Equals("--mode", StringComparison.OrdinalIgnoreCase))
                {
                    if (i + 1 < args.Length)
                    {
                        string modeValue = args[i + 1].Trim('"');
                        // A number is accepted without a range check, so "-m 5" sets a mode
                        // outside the enum and reaches the "not supported" branch in Main.
                        if (int.TryParse(modeValue, out int modeInt))
                            Mode = (ReadMode)modeInt;
                        else if (Enum.TryParse(modeValue, true, out ReadMode modeEnum))
                            Mode = modeEnum;
                        else
                        {
                            ConsoleHelper.WriteError("Valore del parametro -m non valido. Deve essere 0, 1, 'Cie' o 'TS'.");
                            // These early returns happen before the output folder is handled, so
                            // no outcome file is written and no automatic exit is registered.
                            return;
                        }
                        i++;
                    }
                    else
                    {
                        ConsoleHelper.WriteError("Il parametro -m richiede un valore.");
                        return;
                    }
                }
                else if (args[i].Equals("-s", StringComparison.OrdinalIgnoreCase) ||
                         args[i].Equals("--silent", StringComparison.OrdinalIgnoreCase))
                {
                    silentMode = true;
                }
                else if (args[i].Equals("-c", StringComparison.OrdinalIgnoreCase))
                {
                    if (i + 1 < args.Length)
                    {
                        canCode = args[i + 1];
                        i++;
                    }
                    else
                    {
                        ConsoleHelper.WriteError("Il parametro -c richiede un valore.");
                        return;
                    }
                }
                else if (args[i].Equals("-o", StringComparison.OrdinalIgnoreCase) ||
                         args[i].Equals("--output", StringComparison.OrdinalIgnoreCase))
                {
                    if (i + 1 < args.Length)
                    {
                        outputFolderArg = args[i + 1].Trim('"');
                        i++;
                    }
                    else
                    {
                        ConsoleHelper.WriteError("Il parametro -o richiede un valore.");
                        return;
                    }
                }
                else
                {
                    // Nel log rimane traccia esplicita dei parametri non riconosciuti
                    // (le opzioni di diagnostica sono gestite altrove).
                    if (!args[i].TrimStart('-', '/').Equals("diag", StringComparison.OrdinalIgnoreCase) &&
                        !args[i].TrimStart('-', '/').Equals("log", StringComparison.OrdinalIgnoreCase))
                        Diagnostica.Avviso("Parametro non riconosciuto e ignorato: " + args[i]);
                }
            }

            // Creazione della cartella di output: la sua presenza attiva l'uscita automatica.
            if (!string.IsNullOrEmpty(outputFolderArg))
            {
                try
                {
                    if (!Directory.Exists(outputFolderArg))
                        Directory.CreateDirectory(outputFolderArg);
                    OutputFolder = outputFolderArg;
                    // Passing -o is what switches on the timed automatic exit; without it the
                    // program waits for a key press.
                    UscitaAutomatica = true;
                    // I percorsi presentati sono relativi e dipendono dalla directory di lavoro
                    // del processo: senza questa riga di registro "non trova nulla" risulta
                    // indistinguibile da "non ha scritto nulla".
                    Diagnostica.Scrivi("Cartella di output richiesta : " + outputFolderArg);
                    Diagnostica.Scrivi("Cartella di output effettiva : " + PercorsoAssoluto(outputFolderArg));
                    Diagnostica.Scrivi("Directory di lavoro          : " + Directory.GetCurrentDirectory());
                    Diagnostica.Scrivi("Uscita automatica a fine lettura: ATTIVA (parametro -o presente)");
                }
                catch (Exception ex)
                {
                    Diagnostica.Errore("Creazione della cartella di output non riuscita", ex);
                    ConsoleHelper.WriteError("Errore nella creazione della cartella di output: " + ex.Message);
                    ChiudiApplicazione(1, "cartella di output non creabile");
                    return;
                }
            }

            // Validate CAN
            if (string.IsNullOrEmpty(canCode) || canCode.Length != 6 || !canCode.All(char.IsDigit))
            {
                // EsciConErrore ends the process through Environment.Exit, so nothing after this
                // runs with a bad CAN. Because the folder was created just above, the error is
                // also written to DatiCIE.txt.
                EsciConErrore("Codice CAN non valido! Deve essere composto da 6 caratteri numerici.");
            }

            ConsoleHelper.SilentMode = silentMode;
            ConsoleHelper.ShowApplicationHeader();

            if (Mode == ReadMode.TS)
            {
                sc = HandleTS(sc);
                ChiudiApplicazione(0, "lettura della tessera sanitaria completata");
            }
            else if (Mode == ReadMode.Cie)
            {
                // The returned SmartCard is not used afterwards; every path through HandleCie ends
                // the process with ChiudiApplicazione.
                sc = HandleCie(silentMode, canCode, sc);
            }
            else
            {
                EsciConErrore("Modalità di lettura non supportata.");
            }
        }

        /// <summary>
        /// Registra nel registro diagnostico i lettori visibili al PC/SC dopo l'avvio del
        /// monitoraggio.  Se l'elenco e vuoto lo si vede subito nel file
        /// invece che doverlo ricavare dalla coda degli errori.
        /// </summary>
        private static void RegistraLettori(SmartCard sc)
        {
            if (!Diagnostica.Attiva)
                return;

            try
            {
                // Called after StartMonitoring so the list shows what PC/SC actually sees once
                // monitoring is running.
                string[] lettori = sc.ListReaders();
                if (lettori == null || lettori.Length == 0)
                {
                    Diagnostica.Avviso("Nessun lettore registrato nel sottosistema PC/SC");
                    return;
                }
                Diagnostica.Scrivi("Lettori registrati: " + lettori.Length);
                foreach (string lettore in lettori)
                {
                    string stato;
                    try
                    {
                        // A failing state query for one reader is logged in that reader's line
                        // instead of aborting the whole list.
                        stato = sc.GetState(lettore).ToString();
                    }
                    catch (Exception exStato)
                    {
                        stato = "stato non leggibile (" + exStato.GetType().Name + ")";
                    }
                    Diagnostica.Scrivi("    -> " + lettore + "  [" + stato + "]");
                }
            }
            catch (Exception ex)
            {
                // Il registro non blocca: se ListReaders non e disponibile il
                // motivo lo dice l'eccezione e resta nel file.
                Diagnostica.Errore("Elenco dei lettori non disponibile", ex);
            }
        }

        private static void EsciConErrore(string messaggio)
        {
            ConsoleHelper.WriteError(messaggio);
            Diagnostica.Scrivi("USCITA ANTICIPATA: " + messaggio);
            
            if (!string.IsNullOrEmpty(OutputFolder))
            {
                try
                {
                    // Overwrites DatiCIE.txt in code page 1252, so batch callers find an error
                    // outcome in the same file name a successful read would use.
                    using (StreamWriter writer = new StreamWriter(Path.Combine(OutputFolder, "DatiCIE.txt"), false, Encoding.GetEncoding(1252)))
                    {
                        writer.WriteLine("Errore di lettura");
                        writer.WriteLine("Messaggio: " + messaggio);
                    }
                }
                catch (Exception exScrittura)
                {
                    Diagnostica.Errore("Impossibile scrivere l'esito di errore", exScrittura);
                }
            }
            
            ChiudiApplicazione(1, messaggio);
        }

        // -------------------------------------------------------------------
        // Diagnostica: helper di sola lettura comune a piu punti d'uscita.
        // -------------------------------------------------------------------

        /// <summary>
        /// Percorso assoluto di un argomento relativo, per non dover dedurre a occhio
        /// dove cerchiamo i file.  Non solleva mai: se la risoluzione fallisce restituisce il
        /// percorso grezzo cosi come e', con la ragione accanto.
        /// </summary>
        private static string PercorsoAssoluto(string percorso)
        {
            try
            {
                // GetFullPath resolves against the current working directory, which is why that
                // directory is logged right after.
                return Path.GetFullPath(percorso);
            }
            catch (Exception ex)
            {
                return percorso + " (non risolvibile: " + ex.Message + ")";
            }
        }

        /// <summary>
        /// Riga degli argomenti da scrivere nel registro.  Il valore che segue "-c" non va mai
        /// registrato per intero: e l'unico dato sensibile che il REGISTRO potrebbe ricevere.
        /// Lo si maschera lasciandone solo la lunghezza e le prime due cifre.
        /// </summary>
        private static string DescriviParametri(string[] args)
        {
            if (args == null || args.Length == 0)
                return "(nessuno)";
            List<string> elaborati = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                elaborati.Add(args[i]);
                // Only the value right after "-c" is masked; skipping it with i++ keeps it from
                // being logged a second time.
                if (args[i].Equals("-c", StringComparison.OrdinalIgnoreCase) && i + 1 < args.Length)
                {
                    elaborati.Add(Diagnostica.MascheraCan(args[i + 1]));
                    i++;   // Il valore mascherato e gia aggiunto sopra.
                }
            }
            return string.Join(" ", elaborati.ToArray());
        }

        /// <summary>
        /// Attesa di un tasto TOLLERANTE ALL'ASSENZA DI CONSOLE.
        /// Con l'input rediretto non c'e una console interattiva e un Console.ReadKey
        /// finirebbe in eccezione; ogni errore dell'attesa viene solo registrato.
        /// </summary>
        private static void AttesaTastoSicura(string messaggio)
        {
            try
            {
                // Redirected input has no interactive key to wait for, so the method returns at
                // once instead of blocking.
                if (Console.IsInputRedirected)
                {
                    Diagnostica.Scrivi("Nessuna console interattiva: non attendo alcun tasto.");
                    return;
                }
                ConsoleHelper.WriteWarning(messaggio);
                Console.ReadKey();
            }
            catch (Exception exAttesa)
            {
                Diagnostica.Scrivi("Attesa tasto non possibile (" + exAttesa.GetType().Name + "): proseguo con la chiusura.");
            }
        }

        /// <summary>
        /// Chiusura CENTRALIZZATA.  Ogni percorso di uscita dovrebbe passare di qui:
        /// lascia nel registro sia il motivo sia il codice di ritorno, cosi si vede nel file
        /// non solo come e finito ma da quale via.
        /// </summary>
        public static void ChiudiApplicazione(int codiceUscita, string motivo)
        {
            Diagnostica.Scrivi("Chiusura applicazione (codice " + codiceUscita + "): " + motivo);
            Diagnostica.Scrivi("--------------------------------------------------------");
            try
            {
                // Lettore may already have been disposed on the operator exit path; any exception
                // from a second Dispose is only logged.
                if (Lettore != null)
                    Lettore.Dispose();
            }
            catch (Exception ex)
            {
                Diagnostica.Errore("Rilascio del lettore non riuscito", ex);
            }
            // Environment.Exit ends the process straight away, even when called from a card event
            // thread, so callers must not expect to continue after it.
            Environment.Exit(codiceUscita);
        }

        private static SmartCard HandleTS(SmartCard sc)
        {
            SmartCardClass.SmartCardClass tesseraSanitaria = new SmartCardClass.SmartCardClass();
            foreach (string dato in tesseraSanitaria.GetDataFromSmartCard())
                ConsoleHelper.WriteInfo(dato);
            return sc;
        }

        private static SmartCard HandleCie(bool silentMode, string canCode, SmartCard sc)
        {
            try
            {
                // Step 1: inizializzazione del lettore
                ConsoleHelper.WriteStep("1", "Inizializzazione lettore smart card...");
                Diagnostica.Passo("1", "Inizializzazione lettore smart card");
                sc = new SmartCard();
                // Stored in the static field so ChiudiApplicazione can release the reader from any
                // exit path, including event handlers.
                Lettore = sc;
                
                // Event handlers
                sc.onRemoveCard += new CardEventHandler(CardRemoved.Handle);
                // The lambda captures sc and canCode, so the insertion handler reads with the CAN
                // validated in Main.
                sc.onInsertCard += (readerName) => CardInserted.Handle(readerName, sc, canCode);
                ConsoleHelper.WriteComplete("Lettore smart card inizializzato con successo");
                Diagnostica.Ok("Lettore inizializzato");
                
                // Step 2: avvio monitoraggio
                ConsoleHelper.WriteStep("2", "Avvio monitoraggio lettori...");
                Diagnostica.Passo("2", "Avvio monitoraggio lettori");
                try
                {
                    sc.StartMonitoring(true);
                }
                catch (Exception)
                {
                    // Nessun lettore collegato: l'esito viene scritto nel file di log
                    // della cartella di output, se indicata.
                    if (!string.IsNullOrEmpty(OutputFolder))
                    {
                        // This file is CieReader.log in the output folder, separate from the
                        // diagnostic log beside the executable.
                        using (StreamWriter writer = new StreamWriter(Path.Combine(OutputFolder, logName)))
                        {
                            writer.WriteLine("Nessun Lettore di Smart Card Rilevato");
                        }
                    }
                    // Rethrowing lets the outer catch stop monitoring, dispose the reader and exit
                    // with code 1.
                    throw;  // Rilancia per gestirlo nel catch principale
                }
                ConsoleHelper.WriteComplete("Monitoraggio avviato con successo");
                Diagnostica.Ok("Monitoraggio avviato");

                // I lettori gia visibili al PC/SC a questo punto stanno nel registro:
                // se l'elenco e VUOTO nonostante un lettore fisico collegato, il segnale
                // si vede subito senza cercarlo fra le righe sotto.
                RegistraLettori(sc);

                // Istruzioni per l'utente
                Console.WriteLine();
                ConsoleHelper.WriteStatus("🎯 Sistema pronto per la lettura della carta CIE");
                ConsoleHelper.WriteInfo("Inserire la carta nel lettore per iniziare la lettura dei dati.");
                
                // Wait for user input or card
                if (UscitaAutomatica)
                {
                    // La modalità automatica non attende l'operatore: resta in attesa della
                    // carta per un tempo massimo e poi termina.  La lettura avviene
                    // nell'evento CardInserted.
                    Diagnostica.Scrivi("In attesa della carta (massimo " + SecondiAttesaMassima + " secondi), poi chiusura automatica.");
                    DateTime fineAttesa = DateTime.Now.AddSeconds(SecondiAttesaMassima);
                    // A fixed 30-second wait: it ends early only if the CardInserted handler exits
                    // the process itself; otherwise the process closes with code 2.
                    while (DateTime.Now < fineAttesa)
                        Thread.Sleep(250);
                    ChiudiApplicazione(2, "nessuna carta letta entro il tempo massimo");
                }
                else
                {
                    AttesaTastoSicura("Premere un tasto qualsiasi per terminare l'applicazione...");
                    
                    // Cleanup
                    ConsoleHelper.WriteInfo("Arresto del monitoraggio in corso...");
                    Diagnostica.Scrivi("Arresto del monitoraggio richiesto dall'operatore.");
                    // StopMonitoring comes before Dispose, and ChiudiApplicazione then disposes
                    // Lettore once more.
                    sc.StopMonitoring(true);
                    sc.Dispose();
                    ConsoleHelper.WriteSuccess("Applicazione terminata correttamente.");
                    ChiudiApplicazione(0, "chiusura richiesta dall'operatore");
                }
            }
            catch (Exception ex)
            {
                // Clean up resources
                try
                {
                    if (sc != null)
                    {
                        sc.StopMonitoring(false);
                        sc.Dispose();
                    }
                }
                catch { }

                // Ensure console is available for error output
                if (!silentMode && !AttachConsole(ATTACH_PARENT_PROCESS))
                {
                    AllocConsole();
                }

                // Force write error message
                Console.WriteLine();
                ConsoleHelper.WriteErrorForced("Errore durante l'inizializzazione dell'applicazione:");
                ConsoleHelper.WriteErrorForced(ex.Message);
                Console.WriteLine();
                Diagnostica.Errore("Inizializzazione dell'applicazione non riuscita", ex);

                // Wait before closing se non automatico
                if (!silentMode && !UscitaAutomatica)
                {
                    AttesaTastoSicura("Premere un tasto per chiudere l'applicazione...");
                    ConsoleManager.ReleaseConsole();
                }
                else
                {
                    // In silent or automatic mode there is no key wait; the short pause only gives
                    // the message time to appear before exit.
                    ConsoleHelper.WriteWarning("Chiusura automatica in 0.5 secondi...");
                    Thread.Sleep(500);
                }
                ChiudiApplicazione(1, "errore in fase di inizializzazione");
            }

            return sc;
        }
    }
}
