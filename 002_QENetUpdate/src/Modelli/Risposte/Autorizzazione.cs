using System;

namespace QENetUpdate.Modelli.Risposte
{
    /// <summary>
    /// Modello di risposta per l'autorizzazione.
    /// </summary>
    public class Autorizzazione
    {
        /// <summary>
        /// Token di autorizzazione.
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// Data e ora di scadenza del token.
        /// </summary>
        public DateTime Expiration { get; set; }
    }
}
