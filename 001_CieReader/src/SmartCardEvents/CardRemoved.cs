/*
 * Handles card removal: appends a note to the log, prints a farewell on the console, pauses 1.5
 * seconds and closes the application with code 0.
 */
using CIE.MRTD.SDK.Util;
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace CieReader.SmartCardEvents
{
    class CardRemoved
    {
        internal static void Handle(string reader)
        {
            Diagnostica.Scrivi("Carta rimossa dal lettore: " + reader);
            try
            {
                string logPath = Path.Combine(Program.OutputFolder, Program.logName);
                // Appends in CP-1252, like UpdateLogHeader; Write adds no line terminator, and a
                // failure is only logged, so closing still happens.
                using (StreamWriter sw = new StreamWriter(logPath, true, Encoding.GetEncoding(1252)))
                {
                    sw.Write("Carta rimossa dal lettore");
                }
            }
            catch (Exception ex)
            {
                Diagnostica.Errore("Aggiornamento del log alla rimozione della carta non riuscito", ex);
            }

            Console.WriteLine();
            ConsoleHelper.WriteWarning("Carta rimossa dal lettore");
            ConsoleHelper.WriteInfo("Chiusura applicazione...");
            Console.WriteLine();
            ConsoleHelper.WriteSuccess("Grazie per aver utilizzato CIE Reader!");
            Console.WriteLine();
            Thread.Sleep(1500);

            // Exit code 0, whether or not a read had finished.
            Program.ChiudiApplicazione(0, "carta rimossa dal lettore");
        }
    }
}
