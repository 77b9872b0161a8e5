using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace CieReader
{
    /// <summary>
    /// Registro di diagnostica conservato vicino all'eseguibile.
    ///
    /// Questo registro rende l'esecuzione ricostruibile a posteriori.
    ///
    /// Regole deliberate, per non fare danno.
    ///   - INERTE di default: senza attivazione non scrive nulla e non cambia nulla.
    ///   - Si attiva con l'opzione da riga di comando "--diag" (o "--log") oppure creando
    ///     accanto all'eseguibile "CieReader.config" contenente "diagnostica=true".
    ///   - Un errore di scrittura NON deve mai bloccare la lettura della carta: ogni
    ///     metodo e protetto e ingoia le eccezioni interne.
    ///   - Il CAN NON finisce mai nel registro in chiaro: si registra solo la sua forma mascherata.
    /// </summary>
    internal static class Diagnostica
    {
        /// <summary>File di configurazione facoltativo, accanto all'eseguibile.</summary>
        private const string NomeFileConfig = "CieReader.config";

        /// <summary>Per quanti giorni si conservano i file di diagnostica prima di rimuoverli.</summary>
        private const int GiorniConservazioneLog = 30;

        /// <summary>
        /// Serialises appends from the card event handlers and the main thread, so two lines never
        /// interleave inside the shared log file.
        /// </summary>
        private static readonly object Lucchetto = new object();

        /// <summary>La diagnostica e realmente attiva in questa esecuzione.</summary>
        public static bool Attiva { get; private set; }

        /// <summary>Percorso del file di registro corrente (null se inattiva o non scrivibile).</summary>
        public static string PercorsoLog { get; private set; }

        /// <summary>
        /// Inizializza il registro.  Va chiamato il piu presto possibile, prima di qualunque
        /// altra operazione che possa fallire: e proprio quello che serve a capire l'errore.
        /// </summary>
        public static void Inizializza(string[] args = null)
        {
            // Every failure in here, including an unreadable config file, lands in the catch below
            // and leaves the log inert rather than stopping the reader.
            try
            {
                string cartellaExe = CartellaEseguibile();

                bool daRigaComando = ChiestoDaRigaComando(args);
                // The command line wins: the config file is only read when neither "--diag" nor
                // "--log" was passed.
                Attiva = daRigaComando || LeggiConfigurazione(Path.Combine(cartellaExe, NomeFileConfig));

                if (!Attiva)
                    return;   // Uso ordinario: nessun file, nessun cambiamento sulla postazione.

                // May yield null when neither folder is writable; Scrivi then drops every line
                // while Attiva stays true.
                PercorsoLog = PercorsoLogScrivibile(cartellaExe);
                // Cleanup runs after today's file name is chosen, in the folder that holds it (the
                // temporary folder when the program folder is not writable), and today's file was
                // just touched by the write probe, so it is never older than the limit.
                RimuoviLogVecchi(PercorsoLog != null ? Path.GetDirectoryName(PercorsoLog) : cartellaExe);

                Scrivi("");
                Scrivi("========================================================");
                Scrivi("AVVIO CIEREADER");
                Scrivi("Versione   : " + VersioneApplicazione());
                Scrivi("Eseguibile : " + cartellaExe);
                Scrivi("Utente     : " + Environment.UserName + " su " + Environment.MachineName);
                Scrivi("Sistema    : " + Environment.OSVersion + (Environment.Is64BitProcess ? " (processo a 64 bit)" : " (processo a 32 bit)"));
                Scrivi("Log attivo : " + (daRigaComando ? "richiesto con --diag" : "file CieReader.config"));
                Scrivi("========================================================");
            }
            catch
            {
                // Mai interrompere l'applicazione per un problema di diagnostica.
                Attiva = false;
            }
        }

        /// <summary>Scrive una riga di testo cosi com'e.  Non scrive nulla se inattiva.</summary>
        public static void Scrivi(string messaggio)
        {
            // Both checks are needed: Attiva can be true with no usable path when every candidate
            // folder refused the write probe.
            if (!Attiva || string.IsNullOrEmpty(PercorsoLog))
                return;

            try
            {
                lock (Lucchetto)
                {
                    // Each line reopens and closes the file, so whatever was written before a
                    // crash or Environment.Exit is already on disk.
                    File.AppendAllText(PercorsoLog,
                        string.Format("[{0:HH:mm:ss.fff}] {1}{2}", DateTime.Now, messaggio, Environment.NewLine),
                        Encoding.GetEncoding(1252));
                }
            }
            catch
            {
                // Il registro non e mai un motivo di blocco della lettura.
            }
        }

        /// <summary>Segna il presidio di un passo numerato, in modo da vedere da dove si interrompe il lavoro.</summary>
        public static void Passo(string numero, string descrizione)
        {
            Scrivi("[" + numero + "] " + descrizione);
        }

        public static void Ok(string messaggio)
        {
            Scrivi("    OK  -> " + messaggio);
        }

        public static void Avviso(string messaggio)
        {
            Scrivi("    ATTENZIONE -> " + messaggio);
        }

        /// <summary>
        /// Registra un'eccezione con il contesto in cui e avvenuta.  Si risale la catena
        /// delle eccezioni interne (fino a cinque livelli): il messaggio in cima alla catena
        /// dice raramente qualcosa di utile.
        /// </summary>
        public static void Errore(string contesto, Exception eccezione)
        {
            Scrivi("    ERRORE -> " + contesto);
            Exception corrente = eccezione;
            int livello = 0;
            // Stops after five levels, so a very deep or self-referencing chain cannot make the
            // log grow without end.
            while (corrente != null && livello < 5)
            {
                Scrivi(new string(' ', 8 + livello * 2) + corrente.GetType().Name + ": " + corrente.Message);
                corrente = corrente.InnerException;
                livello++;
            }
            // Only the outermost exception's stack is used; inner exceptions contribute just their
            // type and message above.
            if (eccezione != null && !string.IsNullOrEmpty(eccezione.StackTrace))
            {
                // Si tiene solo la prima riga dello stack: identifica il punto del codice
                // dove e scattato.
                Scrivi("        Punto del codice: " + PrimaRigaStack(eccezione.StackTrace));
            }
        }

        /// <summary>Forma del CAN utile alla diagnosi senza rivelarlo: le prime due cifre e la lunghezza.</summary>
        public static string MascheraCan(string can)
        {
            // Null and empty both give a readable placeholder, so the log always shows whether a
            // CAN was passed at all.
            if (string.IsNullOrEmpty(can))
                return "(non fornito)";
            // One or two characters are fully starred; showing two of them would give the whole
            // value away.
            if (can.Length <= 2)
                return new string('*', can.Length);
            // Example: "123456" becomes "12****", keeping the length visible without the rest of
            // the digits.
            return can.Substring(0, 2) + new string('*', can.Length - 2);
        }

        // -------------------------------------------------------------------
        // Parti interne.
        // -------------------------------------------------------------------

        /// <summary>
        /// Cartella dell'eseguibile.  Si usa Assembly.Location invece di
        /// Directory.GetCurrentDirectory() perche la directory di lavoro puo cambiare:
        /// applicazioni web, pianificazioni, scorciatoie con cartella di avvio diversa.
        /// </summary>
        private static string CartellaEseguibile()
        {
            try
            {
                // Location can be empty when the assembly was loaded from memory; that case and
                // any exception fall back to the working directory.
                string percorso = Assembly.GetExecutingAssembly().Location;
                if (!string.IsNullOrEmpty(percorso))
                    return Path.GetDirectoryName(percorso);
            }
            catch
            {
            }
            return Directory.GetCurrentDirectory();
        }

        private static bool ChiestoDaRigaComando(string[] args)
        {
            if (args == null)
                return false;
            foreach (string argomento in args)
            {
                if (argomento == null)
                    continue;
                // Accepts "--diag", "-diag", "/diag" and plain "diag", in any case; every leading
                // dash and slash is removed.
                string pulito = argomento.Trim().TrimStart('-', '/');
                if (pulito.Equals("diag", StringComparison.OrdinalIgnoreCase) ||
                    pulito.Equals("log", StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Rimuove i file di diagnostica piu vecchi di 30 giorni.
        /// Tocca SOLO i nostri log, riconoscibili dal nome.  Errori ignorati.
        /// </summary>
        private static void RimuoviLogVecchi(string cartella)
        {
            try
            {
                DateTime limite = DateTime.Now.AddDays(-GiorniConservazioneLog);
                // The pattern matches only names built by PercorsoLogScrivibile, so other files in
                // the log's folder are never touched.
                foreach (string percorso in Directory.GetFiles(cartella, "CieReader_diagnostica_*.log"))
                {
                    try
                    {
                        // Age is judged by last write time, not by the date in the name: a file
                        // appended to recently survives the 30 days.
                        if (File.GetLastWriteTime(percorso) < limite)
                            File.Delete(percorso);
                    }
                    catch
                    {
                        // Un file bloccato viene lasciato in pace.
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Legge "CieReader.config": un rigo non vuoto e non commentato ("#") il cui valore
        /// (dopo l'eventuale "=") e true/1/si attiva la diagnostica.  Qualunque altro contenuto lo ignora.
        /// </summary>
        private static bool LeggiConfigurazione(string percorsoConfig)
        {
            if (!File.Exists(percorsoConfig))
                return false;

            // The first matching line wins; a later "diagnostica=false" cannot turn it back off.
            foreach (string rigo in File.ReadAllLines(percorsoConfig))
            {
                string r = rigo.Trim();
                if (r.Length == 0 || r.StartsWith("#"))
                    continue;
                // Any key is accepted: only the text after the first "=" is compared, so "xyz=1"
                // activates as well.
                int uguale = r.IndexOf('=');
                if (uguale >= 0)
                    r = r.Substring(uguale + 1).Trim();
                if (r.Equals("true", StringComparison.OrdinalIgnoreCase) ||
                    r.Equals("1", StringComparison.Ordinal) ||
                    r.Equals("si", StringComparison.OrdinalIgnoreCase) ||
                    r.Equals("sì", StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Il log va preferibilmente accanto all'eseguibile, per stare insieme a lui.
        /// Se la cartella non e scrivibile si ripiega su %TEMP%: meglio il log in un altro posto che nessun log.
        /// Il nome include la data, cosi ogni giornata ha il suo file.
        /// </summary>
        private static string PercorsoLogScrivibile(string cartellaExe)
        {
            // Example: a run on a given day writes to "CieReader_diagnostica_YYYYMMDD.log"; every
            // run that day appends to that one file.
            string nome = "CieReader_diagnostica_" + DateTime.Now.ToString("yyyyMMdd") + ".log";
            string[] candidati = { cartellaExe, Path.GetTempPath() };
            foreach (string cartella in candidati)
            {
                if (string.IsNullOrEmpty(cartella))
                    continue;
                try
                {
                    string percorso = Path.Combine(cartella, nome);
                    // Appending an empty string creates the file if needed and proves write
                    // permission without changing an existing log.
                    File.AppendAllText(percorso, string.Empty);   // Prova di scrittura reale.
                    return percorso;
                }
                catch
                {
                    // Prova con la cartella successiva.
                }
            }
            return null;
        }

        private static string VersioneApplicazione()
        {
            try
            {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
            catch
            {
                return "sconosciuta";
            }
        }

        private static string PrimaRigaStack(string stackTrace)
        {
            string[] righe = stackTrace.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            // A trace made only of line breaks gives no entries, hence the placeholder instead of
            // an index error.
            return righe.Length > 0 ? righe[0].Trim() : "(non disponibile)";
        }
    }
}
