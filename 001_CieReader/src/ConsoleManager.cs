using System;

namespace CieReader
{
    /// <summary>
    /// Console del programma, che non ne ha una propria: si collega a quella del processo che
    /// lo ha avviato o, se non c'è, ne crea una, con le dichiarazioni kernel32 di Program.
    /// Le chiamate a kernel32 avvengono solo su Windows.
    /// </summary>
    internal static class ConsoleManager
    {
        private static bool SuWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        public static void EnsureConsole()
        {
            if (SuWindows && !Program.AttachConsole(Program.ATTACH_PARENT_PROCESS))
                Program.AllocConsole();
        }

        public static void ReleaseConsole()
        {
            if (SuWindows)
                Program.FreeConsole();
        }
    }
}
