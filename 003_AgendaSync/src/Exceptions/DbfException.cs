using System;

namespace AgendaSync.Exceptions
{
    /// <summary>
    /// Errore sull'archivio appucale che interrompe la sincronizzazione.
    /// </summary>
    public class DbfException : Exception
    {
        public DbfException(string message) : base(message)
        {
        }
    }
}
