namespace AgendaSync.Modelli
{
    /// <summary>
    /// Nuovo paziente letto dalle proprietà qePa* di un evento. I campi sono pubblici perché vengono
    /// passati come out a TryGetValue; quelli non presenti restano null.
    /// </summary>
    internal class Paziente
    {
        public string nome;
        public string cognome;
        public string cf;
        public string piva;
        public string tel;
        public string cell;
        public string email;

        /// <summary>
        /// Righe del file .PIX di importazione, una per campo nell'ordine dei campi; un campo null
        /// diventa una riga vuota.
        /// </summary>
        public string[] GetArray()
        {
            return new string[] { nome ?? "", cognome ?? "", cf ?? "", piva ?? "", tel ?? "", cell ?? "", email ?? "" };
        }
    }
}
