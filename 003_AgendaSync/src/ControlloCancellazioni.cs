namespace AgendaSync
{
    /// <summary>
    /// Conferma delle cancellazioni arrivate da Google per il calendario di un medico: le righe di
    /// Controllo lasciate senza spunta non vengono cancellate da Quaderno. Chiude con OK per
    /// confermare la scelta.
    /// </summary>
    public partial class ControlloCancellazioni : FormElenco
    {
        public ControlloCancellazioni(DataSetLog dataSetLog, string medico, string calendario)
        {
            Mostra("Appuntamenti cancellati su Google nel calendario " + calendario + " di " + medico.Trim() + ": lasciare la spunta su quelli da cancellare anche in Quaderno.", dataSetLog, "Controllo", true);
            Text = "Controllo cancellazioni";
            TopMost = true;
        }
    }
}
