namespace AgendaSync
{
    /// <summary>
    /// Mappa degli studi per sede (MapStudi: NomeSede, StudioSorg, StudioDest), usata dagli account
    /// di un'altra sede. Chiude con OK tenendo le modifiche, che si salvano con la configurazione.
    /// </summary>
    public partial class MapStudiSedi : FormElenco
    {
        public MapStudiSedi(DataSetConfig dataSetConfig)
        {
            Mostra("Per ogni sede, lo studio di Quaderno (origine) e lo studio della sede (destinazione).", dataSetConfig, "MapStudi", false);
            Text = "Mappa studi per sede";
            btnConferma.Text = "OK";
            gridElenco.AllowUserToAddRows = true;
            gridElenco.AllowUserToDeleteRows = true;
            btnAnnulla.Click += (s, e) => dataSetConfig.MapStudi.RejectChanges();
        }
    }
}
