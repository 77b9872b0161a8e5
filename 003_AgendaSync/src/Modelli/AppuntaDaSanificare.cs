namespace AgendaSync.Modelli
{
    /// <summary>
    /// Campi di testo di un record di APPUNTA con i caratteri NUL già sostituiti da spazi.
    /// </summary>
    internal class AppuntaDaSanificare
    {
        public string Xxcode { get; set; }
        public string Appacod { get; set; }
        public string Apdescr { get; set; }
        public string Dbnote { get; set; }
        public string Guardia { get; set; }
        public string Apopzio { get; set; }
        public string Applcod { get; set; }
    }

    /// <summary>
    /// Numero di record e codice di un appuntamento di APPUNTA.
    /// </summary>
    internal class Recnos
    {
        public string recno { get; set; }
        public string db_xxcode { get; set; }
    }
}
