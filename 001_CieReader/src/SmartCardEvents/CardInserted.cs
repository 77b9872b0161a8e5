/*
 * Reads an inserted identity card from start to finish and leaves the result in the output folder.
 * Handle connects exclusively with retries, checks for a SAC chip, runs PACE with the CAN, reads
 * DG14, authenticates the chip, and then saves the data and photo through C_CIE. Before any card
 * I/O it starts a stopwatch for per-step timings, arms a one-shot 45-second watchdog and deletes
 * earlier outputs, so DatiCIE.txt ends up holding either new data or a two-line error outcome. The
 * watchdog and the normal path share the LucchettoEsito lock and static timer; UpdateLogHeader
 * rewrites the log's first line at each milestone.
 */
using CIE.MRTD.SDK.EAC;
using CIE.MRTD.SDK.PARSERLIB;
using CIE.MRTD.SDK.PCSC;
using CIE.MRTD.SDK.Util;
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace CieReader.SmartCardEvents
{
    class CardInserted
    {
        /// <summary>
        /// Up to five Connect attempts; the waits between them start at BASE_RETRY_DELAY_MS and
        /// double each time.
        /// </summary>
        private const int MAX_CONNECTION_RETRIES = 5;
        private const int BASE_RETRY_DELAY_MS = 300;
        /// <summary>
        /// Pause after a successful connection, before the first command is sent to the card.
        /// </summary>
        private const int STABILIZZAZIONE_MS = 500;

        // Nome del file scritto dalla lettura.
        private const string NomeFileDati = "DatiCIE.txt";

        // Durata massima della lettura: oltre questo limite la connessione PC/SC senza
        // timeout puo' restare bloccata (es. chip non SAC, carta spostata) e lasciare la
        // finestra aperta senza risultato finche' l'utente non rimuove la carta. Al
        // superamento si scrive un esito di errore e, con l'uscita automatica,
        // l'applicazione si chiude.
        private const int SECONDI_MASSIMI_LETTURA = 45;

        /// <summary>
        /// One-shot timer armed by AvviaGuardiano and disposed by FermaGuardiano; being static,
        /// each Handle call replaces it.
        /// </summary>
        private static System.Threading.Timer guardiano;
        // Held while DatiCIE.txt is written and by the watchdog until it has closed, so the
        // watchdog and the read never write the file or close the program at the same time.
        private static readonly object LucchettoEsito = new object();
        /// <summary>
        /// Shared state of Tempo, reset by AvviaCronometro at the start of every Handle call.
        /// </summary>
        private static System.Diagnostics.Stopwatch cronometro;
        private static long msUltimoPasso;
        /// <summary>
        /// Every path, including the early return for a non-SAC chip and any exception, runs the
        /// finally block, which stops the watchdog, releases the reader if it was connected and
        /// writes the final log header.
        /// </summary>
        internal static void Handle(string reader, SmartCard sc, string canCode)

        {
            // Becomes true only when ConnettiConTentativi returns, because that method either
            // returns true or throws; it decides whether finally must disconnect.
            bool connesso = false;
            // Set only after the data file is saved; it selects the final header text and exit
            // code 0 or 1.
            bool esitoPositivo = false;

            ConsoleHelper.WriteReader(reader);
            Diagnostica.Scrivi("");
            Diagnostica.Scrivi("--- CARTA RILEVATA nel lettore: " + reader + " ---");
            Diagnostica.Scrivi("CAN in uso: " + Diagnostica.MascheraCan(canCode));

            // Clock and watchdog start before the connection, so a hang while connecting also
            // counts toward the time limit.
            AvviaCronometro();
            AvviaGuardiano();
            UpdateLogHeader("Carta inserita nel lettore: " + reader);
            // With old outputs gone, an interrupted read leaves no stale data; a failure then
            // writes an error outcome in their place.
            PulisciRisultatoPrecedente();

            ConsoleHelper.WriteProgress("Attendere prego, lettura dati in corso. L'operazione potrebbe richiedere qualche secondo...");
            Console.WriteLine();

            try
            {
                ConsoleHelper.WriteStep("1", "Connessione al lettore...");
                Diagnostica.Passo("1", "Connessione al lettore (modalità esclusiva)");
                connesso = ConnettiConTentativi(reader, sc);
                UpdateLogHeader("Connessione con il lettore stabilita con successo");
                ConsoleHelper.WriteComplete("Connessione stabilita con successo");
                Diagnostica.Ok("Connessione stabilita" + Tempo());
                RegistraAtr(reader, sc);

                EAC eac = new EAC(sc);

                ConsoleHelper.WriteStep("2", "Verifica tipo di chip...");
                Diagnostica.Passo("2", "Verifica del tipo di chip");
                // This return still passes through finally, so the read is reported as failed and
                // exits with code 1 under automatic exit.
                if (!eac.IsSAC())
                {
                    ConsoleHelper.WriteError("Il chip non è SAC, Autenticazione BAC con MRZ non disponibile.");
                    Diagnostica.Avviso("Chip senza SAC: autenticazione PACE non applicabile, la carta non è una CIE.");
                    UpdateLogHeader("Carta non riconosciuta come CIE (chip non SAC)");
                    ScriviEsito("Errore di lettura", "Messaggio: La carta appoggiata non è una Carta d'Identità Elettronica. Se è una tessera sanitaria va inserita nello slot a contatto, non appoggiata sull'antenna.");
                    return;
                }
                ConsoleHelper.WriteInfo("Chip SAC rilevato, procedo con autenticazione PACE");
                Diagnostica.Ok("Chip SAC rilevato" + Tempo());

                ConsoleHelper.WriteStep("3", "Esecuzione autenticazione PACE...");
                Diagnostica.Passo("3", "Autenticazione PACE con il CAN");
                try
                {
                    eac.PACE(canCode);
                }
                catch (Exception exPace)
                {
                    Diagnostica.Errore("PACE fallita: il CAN non corrisponde alla carta", exPace);
                    UpdateLogHeader("Errore nell'autenticazione PACE: CAN code invalido");
                    // The new message contains "PACE", which MessaggioOperatore matches first, so
                    // the user sees the CAN hint; the library's own message goes only to the
                    // diagnostics log above.
                    throw new Exception("Errore nell autenticazione PACE CAN code invalido");
                }
                ConsoleHelper.WriteComplete("Autenticazione PACE completata");
                Diagnostica.Ok("PACE completata" + Tempo());

                UpdateLogHeader("Inizio autenticazione chip e lettura dati");

                ConsoleHelper.WriteStep("4", "Lettura DG14...");
                Diagnostica.Passo("4", "Lettura DG14");
                // Steps 4 to 6 run in sequence on the same EAC instance after PACE; a failure in
                // any of them lands in the outer catch.
                eac.ReadDG(DG.DG14);
                ConsoleHelper.WriteComplete("DG14 letto con successo");
                Diagnostica.Ok("DG14 letto" + Tempo());

                ConsoleHelper.WriteStep("5", "Autenticazione chip...");
                Diagnostica.Passo("5", "Autenticazione del chip");
                eac.ChipAuthentication();
                ConsoleHelper.WriteComplete("Autenticazione chip completata con successo");
                UpdateLogHeader("Chip autenticato con successo");
                Diagnostica.Ok("Chip autenticato" + Tempo());

                ConsoleHelper.WriteStep("6", "Creazione oggetto CIE...");
                Diagnostica.Passo("6", "Estrazione dei dati dalla carta");
                C_CIE objCIE = new C_CIE(eac);
                ConsoleHelper.WriteComplete("Oggetto CIE creato con successo");
                Console.WriteLine();
                ConsoleHelper.WriteSuccess("✅ Lettura dati completata con successo!");
                UpdateLogHeader("Lettura dati completata con successo");

                string outputDir = Program.OutputFolder;
                // The exception is caught below, but ScriviEsito also returns without writing when
                // the folder is empty, so only console and diagnostics record this case.
                if (string.IsNullOrEmpty(outputDir))
                {
                    throw new InvalidOperationException("La cartella di output non è stata specificata.");
                }

                // Holding LucchettoEsito keeps the watchdog's ScriviEsito from writing DatiCIE.txt
                // while saveOnTextFile is writing it.
                lock (LucchettoEsito)
                    objCIE.saveOnTextFile(
                        Path.Combine(outputDir, NomeFileDati),
                        Path.Combine(outputDir, "DatiCIE.jpeg"));
                // Si registra l'esito, non il contenuto: il log e' esterno al programma.
                Diagnostica.Ok("Dati salvati in " + outputDir + " (contenuto non registrato per riservatezza)" + Tempo());

                esitoPositivo = true;

                ConsoleHelper.WriteInfo("È possibile rimuovere la carta dal lettore.");
                Console.WriteLine();
            }
            catch (Exception ex)
            {
                // Covers any failure from steps 1 to 6 or the save: the user-facing outcome comes
                // from MessaggioOperatore, while the raw message goes to console and diagnostics.
                Diagnostica.Errore("Lettura della carta non riuscita", ex);
                ScriviEsito("Errore di lettura", "Messaggio: " + MessaggioOperatore(ex));
                ConsoleHelper.WriteError("Errore durante la lettura: " + ex.Message);
            }
            finally
            {
                // Stopped first, so the watchdog cannot fire during the disconnect or the normal
                // close.
                FermaGuardiano();

                if (connesso)
                {
                    try
                    {
                        // A failed disconnect is only logged, so the header update and exit below
                        // still happen.
                        sc.Disconnect(Disposition.RESET_CARD);
                        Diagnostica.Scrivi("Lettore rilasciato (disconnessione eseguita).");
                    }
                    catch (Exception exDisc)
                    {
                        Diagnostica.Errore("Disconnessione dal lettore non riuscita", exDisc);
                    }
                }

                UpdateLogHeader(
                    esitoPositivo
                    ? "Lettura completata con successo"
                    : "Lettura non riuscita");

                // Exit code 0 on success and 1 on any failure; the watchdog uses 3.
                if (Program.UscitaAutomatica)
                {
                    Program.ChiudiApplicazione(esitoPositivo ? 0 : 1,
                        esitoPositivo ? "lettura completata" : "lettura non riuscita");
                }
            }

        }

        private static void AvviaCronometro()
        {
            cronometro = System.Diagnostics.Stopwatch.StartNew();
            msUltimoPasso = 0;
        }

        // Tempo dall'ultimo passo e dall'inizio della lettura.
        private static string Tempo()
        {
            // Returns empty if no stopwatch exists yet. Example: a call at 1200 ms gives "[+1200
            // ms, totale 1200 ms]" and a later one at 1500 ms gives "[+300 ms, totale 1500 ms]",
            // because each call moves msUltimoPasso forward.
            if (cronometro == null) return string.Empty;
            long totale = cronometro.ElapsedMilliseconds;
            long delta = totale - msUltimoPasso;
            msUltimoPasso = totale;
            return "  [+" + delta + " ms, totale " + totale + " ms]";
        }

        private static void AvviaGuardiano()
        {
            try
            {
                // Due time is 45 × 1000 = 45000 ms with an infinite period, so the callback runs
                // at most once per timer, on a pool thread while Handle may still be blocked.
                // Monitor locks are reentrant, so the nested lock inside ScriviEsito on the same
                // thread does not block.
                guardiano = new System.Threading.Timer(delegate
                {
                    lock (LucchettoEsito)
                    {
                        Diagnostica.Avviso("Lettura non conclusa entro " + SECONDI_MASSIMI_LETTURA
                            + " secondi: chiusura forzata per liberare il lettore.");
                        ScriviEsito("Errore di lettura", "Messaggio: La lettura si è interrotta. Probabilmente la carta è stata spostata durante l'operazione: riappoggiarla e riprovare senza muoverla.");
                        if (Program.UscitaAutomatica)
                        {
                            Program.ChiudiApplicazione(3, "lettura oltre il tempo massimo");
                        }
                    }
                }, null, SECONDI_MASSIMI_LETTURA * 1000, System.Threading.Timeout.Infinite);
            }
            catch (Exception ex)
            {
                // If the timer cannot be created, the read goes on without a time limit.
                Diagnostica.Errore("Avvio del guardiano non riuscito", ex);
            }
        }

        private static void FermaGuardiano()
        {
            try
            {
                // Dispose(WaitHandle) returns true when the handle will be signalled once pending
                // callbacks finish; WaitOne then blocks until a running callback, including its
                // outcome write and possible exit, is over.
                if (guardiano != null)
                {
                    // Waits for a callback that has already begun, so its outcome and exit code 3
                    // never run alongside the normal close.
                    using (ManualResetEvent fermato = new ManualResetEvent(false))
                        if (guardiano.Dispose(fermato))
                            fermato.WaitOne();
                    // Cleared so a repeated call does nothing.
                    guardiano = null;
                }
            }
            catch
            {
                // niente da fare
            }
        }

        // Registra l'ATR della carta: identifica il modello e aiuta a distinguere un
        // CIE da una tessera sanitaria senza dover indovinare dalla grafica.
        private static void RegistraAtr(string reader, SmartCard sc)
        {
            // Skipped entirely when diagnostics are off.
            if (!Diagnostica.Attiva) return;
            try
            {
                byte[] atr = sc.GetATR(reader);
                if (atr == null || atr.Length == 0)
                {
                    Diagnostica.Avviso("ATR non disponibile per questa carta");
                    return;
                }
                // Uppercase two-digit hex with a single space between bytes; for example, bytes
                // 0x3B and 0x8F give "3B 8F".
                StringBuilder sb = new StringBuilder();
                foreach (byte b in atr)
                {
                    if (sb.Length > 0) sb.Append(' ');
                    sb.Append(b.ToString("X2"));
                }
                Diagnostica.Scrivi("ATR della carta: " + sb.ToString());
            }
            catch (Exception ex)
            {
                Diagnostica.Errore("Lettura dell'ATR non riuscita", ex);
            }
        }

        // Converte l'eccezione in poche parole comprensibili, senza codici
        // esadecimali: il file di esito e' destinato all'utente, non al supporto.
        private static string MessaggioOperatore(Exception ex)
        {
            // A null exception or message falls through to the generic text with an empty detail.
            string testo = ex != null && ex.Message != null ? ex.Message : string.Empty;

            // Checks run in order and the first match wins. Only this test ignores case; the code
            // tests use case-sensitive Contains against the uppercase form produced by the "X08"
            // format in ConnettiConTentativi.
            if (testo.IndexOf("PACE", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return "Il codice CAN non corrisponde a questa carta. Controllare le 6 cifre stampate sul fronte della CIE, in basso a destra.";
            }
            if (testo.Contains("8010000B"))
            {
                return "Il lettore è occupato da un'altra applicazione. Chiudere i programmi di firma digitale (Namirial, Dike, ArubaSign, Bit4id) e riprovare. (codice 8010000B)";
            }
            if (testo.Contains("80100066"))
            {
                return "Il lettore non riesce a comunicare con la carta. Di solito manca il driver del produttore del lettore: contattare l'assistenza. (codice 80100066)";
            }
            if (testo.Contains("8010002E"))
            {
                return "Nessun lettore di smart card disponibile. Verificare che il lettore sia collegato alla porta USB. (codice 8010002E)";
            }
            // Both codes yield the same text, which cites only the first code.
            if (testo.Contains("8010001D") || testo.Contains("8010001E"))
            {
                return "Il servizio Smart Card di Windows non è attivo. Contattare l'assistenza. (codice 8010001D)";
            }
            if (testo.Contains("80100067"))
            {
                return "La carta non viene alimentata dal lettore. Riappoggiarla o provare a pulirne il chip. (codice 80100067)";
            }

            // Unmatched messages are passed on verbatim after a generic prefix.
            return "Lettura non riuscita. Dettaglio tecnico: " + testo;
        }

        private static bool ConnettiConTentativi(string reader, SmartCard sc)
        {
            for (int tentativo = 1; tentativo <= MAX_CONNECTION_RETRIES; tentativo++)
            {
                if (tentativo > 1)
                {
                    // Attempt 2 waits 300 ms, 3 waits 600, 4 waits 1200 and 5 waits 2400, for 4500
                    // ms in all; the first attempt has no wait.
                    int delayMs = BASE_RETRY_DELAY_MS * (int)Math.Pow(2, tentativo - 2);
                    ConsoleHelper.WriteInfo(
                        string.Format("Tentativo di riconnessione {0}/{1} tra {2}ms...",
                            tentativo,
                            MAX_CONNECTION_RETRIES,
                            delayMs));
                    Diagnostica.Scrivi("    Attendo " + delayMs + "ms prima del tentativo " + tentativo);
                    Thread.Sleep(delayMs);
                }

                // On a false result the PC/SC result code is read from LastSCardResult and the
                // loop continues.
                if (sc.Connect(reader, Share.EXCLUSIVE, Protocol.T1))
                {
                    Diagnostica.Scrivi("    Connessione riuscita al tentativo " + tentativo);
                    Thread.Sleep(STABILIZZAZIONE_MS);
                    return true;
                }

                // Eight uppercase hex digits, matching the keys in SpiegaCodice and the codes
                // tested by MessaggioOperatore.
                string errore = sc.LastSCardResult.ToString("X08");
                ConsoleHelper.WriteWarning(
                    string.Format("Tentativo {0} fallito: {1}", tentativo, errore));
                Diagnostica.Avviso("Tentativo " + tentativo + " fallito, codice " + errore
                    + " - " + SpiegaCodice(errore));
            }

            // Only the last attempt's result is reported. The thrown message carries that code, so
            // MessaggioOperatore can map it for the user.
            string ultimoErrore = sc.LastSCardResult.ToString("X08");
            ConsoleHelper.WriteError(
                string.Format("Impossibile stabilire la connessione dopo {0} tentativi. Ultimo errore: {1}",
                    MAX_CONNECTION_RETRIES,
                    ultimoErrore));

            throw new InvalidOperationException(
                string.Format("Impossibile stabilire la connessione dopo {0} tentativi. Ultimo errore: {1} ({2})",
                    MAX_CONNECTION_RETRIES,
                    ultimoErrore,
                    SpiegaCodice(ultimoErrore)));
        }

        // Codici SCARD piu' frequenti, per orientare il supporto in fase di diagnosi.
        private static string SpiegaCodice(string codiceEsadecimale)
        {
            // ToUpperInvariant lets lowercase input match; unknown codes get a fixed fallback
            // text.
            switch (codiceEsadecimale.ToUpperInvariant())
            {
                case "8010000B": return "lettore occupato da un'altra applicazione (sharing violation)";
                case "8010000C": return "nessuna carta nel lettore";
                case "8010000F": return "protocollo non negoziabile con la carta";
                case "80100065": return "ATR della carta non riconosciuto dal lettore";
                case "80100066": return "la carta non risponde al reset: possibile driver del lettore inadeguato";
                case "80100067": return "carta presente ma non alimentata";
                case "80100069": return "carta rimossa dal lettore";
                case "8010001D": return "servizio Smart Card di Windows non attivo";
                case "8010002E": return "nessun lettore disponibile";
                default: return "codice non catalogato";
            }
        }

        // Rimuove gli output di una lettura precedente: un esito positivo non deve
        // restare leggibile se la lettura corrente fallisce a meta'.
        private static void PulisciRisultatoPrecedente()
        {
            // Without an output folder nothing is deleted.
            if (string.IsNullOrEmpty(Program.OutputFolder)) return;
            string[] obsoleti = { NomeFileDati, "DatiCIE.jpeg" };
            foreach (string nomeFile in obsoleti)
            {
                // Each file has its own try block, so if one delete fails the other file is still
                // tried.
                try
                {
                    string percorso = Path.Combine(Program.OutputFolder, nomeFile);
                    if (File.Exists(percorso))
                    {
                        File.Delete(percorso);
                        Diagnostica.Scrivi("Rimosso il risultato della lettura precedente: " + nomeFile);
                    }
                }
                catch (Exception ex)
                {
                    Diagnostica.Errore("Impossibile rimuovere " + nomeFile + " della lettura precedente", ex);
                }
            }
        }

        // File di esito: deve distinguere "lettura fallita" da cassetto vuoto.
        private static void ScriviEsito(string primaRiga, string secondaRiga)
        {
            // Without an output folder it returns silently, and no outcome file is written.
            if (string.IsNullOrEmpty(Program.OutputFolder)) return;
            try
            {
                Encoding windows1252 = Encoding.GetEncoding(1252);
                // Same name as the data file, and the writer overwrites rather than appends, so
                // DatiCIE.txt holds either data or this two-line outcome.
                string percorso = Path.Combine(Program.OutputFolder, NomeFileDati);
                lock (LucchettoEsito)
                    using (StreamWriter sw = new StreamWriter(percorso, false, windows1252))
                    {
                        sw.WriteLine(primaRiga);
                        sw.WriteLine(secondaRiga);
                    }
            }
            catch (Exception ex)
            {
                Diagnostica.Errore("Impossibile scrivere il file di esito", ex);
            }
        }


        private static void UpdateLogHeader(string headerMessage)
        {
            try
            {
                // Any failure here, including a missing output folder, is caught below and logged,
                // so a header update never stops the read.
                string logPath = Path.Combine(Program.OutputFolder, Program.logName);
                // Il log viene riscritto per intero per aggiornare la prima riga:
                // va usata la stessa codifica di append (CP-1252), altrimenti le
                // scritture successive e la rilettura concatenerebbero codifiche
                // diverse e corromperebbero le lettere accentate.
                Encoding windows1252 = Encoding.GetEncoding(1252);

                string[] existingLines;
                if (File.Exists(logPath))
                {
                    existingLines = File.ReadAllLines(logPath, windows1252);
                }
                else
                {
                    existingLines = new string[0];
                }

                string newHeader = string.Format("[{0}] {1}", DateTime.Now, headerMessage);
                if (existingLines.Length > 0)
                {
                    // Only the first line is replaced and later lines are kept; a missing or empty
                    // log becomes a single header line.
                    existingLines[0] = newHeader;
                }
                else
                {
                    existingLines = new string[] { newHeader };
                }

                File.WriteAllLines(logPath, existingLines, windows1252);
            }
            catch (Exception ex)
            {
                Diagnostica.Errore("Aggiornamento di CieReader.log non riuscito", ex);
            }

        }

    }
}
