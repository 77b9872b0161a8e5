namespace QENetUpdate.Modelli.Richieste
{
    /// <summary>
    /// Modello di autorizzazione
    /// </summary>
    public class Autorizzazione
    {
        /// <summary>
        /// Username
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Password
        /// </summary>
        public string Password { get; set; }
    }
}
