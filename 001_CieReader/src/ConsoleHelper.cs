/*
 * Writes colored status lines to the console. Each public Write method adds its own marker and
 * color, then passes the text to Scrivi. Scrivi sets the foreground color for one WriteLine and
 * then puts the previous color back. SilentMode is a static flag shared by every caller, and it
 * hides all output except WriteErrorForced, which passes forzato = true.
 */
using System;
using System.Reflection;

namespace CieReader
{
    /// <summary>
    /// Messaggi a console, ciascuno con il suo colore.  In modalità silenziosa non si scrive
    /// nulla, tranne gli errori forzati.
    /// </summary>
    internal static class ConsoleHelper
    {
        /// <summary>
        /// Scrivi reads this on every call, so a change affects the next message. It starts false,
        /// so output appears until a caller turns it on.
        /// </summary>
        public static bool SilentMode { get; set; }

        public static void ShowApplicationHeader()
        {
            Scrivi(ConsoleColor.Cyan, "==========================================================");
            // The version shown comes from the executing assembly's metadata, not from a constant
            // in this class.
            Scrivi(ConsoleColor.Cyan, "  CIE Reader - lettura Carta d'Identità Elettronica  v" + Assembly.GetExecutingAssembly().GetName().Version);
            Scrivi(ConsoleColor.Cyan, "==========================================================");
            Scrivi(ConsoleColor.Gray, string.Empty);
        }

        public static void WriteStep(string numero, string text) { Scrivi(ConsoleColor.Cyan, "[" + numero + "] " + text); }

        public static void WriteComplete(string text) { Scrivi(ConsoleColor.Green, "    ✓ " + text); }

        public static void WriteError(string text) { Scrivi(ConsoleColor.Red, "❌ " + text); }

        public static void WriteErrorForced(string text) { Scrivi(ConsoleColor.Red, "❌ " + text, true); }

        public static void WriteInfo(string text) { Scrivi(ConsoleColor.Gray, "ℹ️  " + text); }

        public static void WriteWarning(string text) { Scrivi(ConsoleColor.Yellow, "⚠️  " + text); }

        public static void WriteSuccess(string text) { Scrivi(ConsoleColor.Green, text); }

        public static void WriteProgress(string text) { Scrivi(ConsoleColor.Magenta, "⏳ " + text); }

        public static void WriteReader(string reader) { Scrivi(ConsoleColor.Cyan, "💳 Carta rilevata nel lettore: " + reader); }

        public static void WriteStatus(string text) { Scrivi(ConsoleColor.White, text); }

        private static void Scrivi(ConsoleColor colore, string testo, bool forzato = false)
        {
            // Only the forzato argument gets past SilentMode; every other method uses the default
            // false.
            if (SilentMode && !forzato)
                return;
            // The color in use is saved and restored, so each message leaves the console color as
            // it found it.
            ConsoleColor precedente = Console.ForegroundColor;
            Console.ForegroundColor = colore;
            Console.WriteLine(testo);
            Console.ForegroundColor = precedente;
        }
    }
}
