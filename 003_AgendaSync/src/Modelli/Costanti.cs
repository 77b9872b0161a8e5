using System.IO;

namespace AgendaSync.Modelli
{
    internal static class Costanti
    {
        /// <summary>
        /// Titolo dei messaggi, lo stesso del programma.
        /// </summary>
        internal static string MsgTitolo => Program.mioTitolo;

        /// <summary>
        /// Vero mentre sul server esiste CONFIG\MANUTENZ.PIX: il quaderno è in manutenzione e il
        /// programma si chiude.
        /// </summary>
        internal static bool FileManutenzione => File.Exists(Program.pathServer + @"CONFIG\MANUTENZ.PIX");

        /// <summary>
        /// Vero mentre sul server esiste CONFIG\AGGIORNA.PIX: il quaderno è in aggiornamento e il
        /// programma si chiude.
        /// </summary>
        internal static bool FileAggiorna => File.Exists(Program.pathServer + @"CONFIG\AGGIORNA.PIX");

        /// <summary>
        /// Risposta di un invitato, il valore è quello salvato in statoinvit.
        /// </summary>
        internal enum StatoInvito
        {
            needsAction = 0,
            declined = 1,
            tentative = 2,
            accepted = 3
        }
    }
}
