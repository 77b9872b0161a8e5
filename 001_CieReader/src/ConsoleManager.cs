using System;
using System.Runtime.InteropServices;

namespace CieReader
{
    /// <summary>
    /// Console del programma, che non ne ha una propria: si collega a quella del processo che
    /// lo ha avviato o, se non c'è, ne crea una.  Le chiamate a kernel32 avvengono solo su Windows.
    /// </summary>
    internal static class ConsoleManager
    {
        private const int ATTACH_PARENT_PROCESS = -1;

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool AllocConsole();

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool FreeConsole();

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool AttachConsole(int dwProcessId);

        private static bool SuWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        public static void EnsureConsole()
        {
            if (SuWindows && !AttachConsole(ATTACH_PARENT_PROCESS))
                AllocConsole();
        }

        public static void ReleaseConsole()
        {
            if (SuWindows)
                FreeConsole();
        }
    }
}
