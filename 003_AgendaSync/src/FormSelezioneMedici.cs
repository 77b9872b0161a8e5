using System.Windows.Forms;

namespace AgendaSync
{
    /// <summary>
    /// Scelta dei medici per cui creare un calendario ciascuno (colonna selezione di
    /// AGENDAMEDICI). Chiude con OK per confermare la scelta.
    /// </summary>
    public partial class FormSelezioneMedici : FormElenco
    {
        public FormSelezioneMedici(DataSetConfigQuaderno dataSetConfigQuaderno, DataSetConfig dataSetConfig)
        {
            Mostra("Selezionare i medici per cui creare un calendario.", dataSetConfigQuaderno, "AGENDAMEDICI", true);
            Text = "Selezione medici";
            Load += (s, e) =>
            {
                foreach (DataGridViewColumn colonna in gridElenco.Columns)
                {
                    colonna.Visible = colonna.DataPropertyName == "selezione" || colonna.DataPropertyName == "db_agmedesc";
                }
            };
        }
    }
}
