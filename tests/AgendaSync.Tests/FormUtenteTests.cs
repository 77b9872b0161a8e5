/*
 * Checks the account setup flow from start to disk. Both configurations are loaded into
 * Program.config and a Config window is opened on their data sets. Its New handler opens the
 * account editor, which the callback fills and saves. The file at Program.fileConfig is then read
 * back to check the stored account.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace AgendaSync.Tests
{
    /// <summary>
    /// L'editor degli account Google aperto dalla configurazione, come lo apre il pulsante Nuovo.
    /// </summary>
    public class FormUtenteTests
    {
        [Fact]
        public void Dalla_configurazione_un_account_nuovo_si_salva_con_medico_e_studio()
        {
            using (var cartella = new Cartella())
            {
                // Both loads must succeed first, because Config is built from the data sets they
                // fill.
                Assert.True(Program.config.CaricaConfigQuaderno());
                Assert.True(Program.config.CaricaConfigurazioni());
                using (var config = new Config(Program.config.DataSetConfig, Program.config.DataSetConfigQuaderno, Program.config.DataSetConfigLocale))
                {
                    config.Show();
                    string medico = null;
                    // Every window opened while btnNuovo_Click runs goes through this callback.
                    // The result must hold exactly one entry, so only the account editor may
                    // appear.
                    var finestre = Finestre.Rispondi(f =>
                    {
                        if (f is FormUtente)
                        {
                            // Read before saving, to check which doctor the editor preselects for
                            // a new account.
                            medico = Finestre.Campo<ComboBox>(f, "cmbMedico").Text;
                            Finestre.Campo<TextBox>(f, "txtGmail").Text = "studio@example.com";
                            // Il clic su Salva toglie il fuoco alla casella e ne convalida il valore
                            f.ValidateChildren();
                            Finestre.Esegui(f, "BtnSalva_Click");
                        }
                        else
                        {
                            // Any other window is closed with OK so the click can finish.
                            f.DialogResult = DialogResult.OK;
                        }
                    }, () => Finestre.Esegui(config, "btnNuovo_Click"));

                    Assert.Equal(new[] { "Configurazione account" }, finestre);
                    Assert.Equal("Rossi Mario", medico);
                }
                // Read into a fresh data set after Config is disposed, so the checks cover what
                // was written to the file rather than the rows in memory.
                var salvata = new DataSetConfig();
                salvata.ReadXml(Program.fileConfig);
                var account = salvata.Utenti.Single();
                Assert.Equal("studio@example.com", account.email);
                Assert.True(account.attivo);
                Assert.Equal(1, account.medico);
                Assert.Equal(1, account.studio);
            }
        }
    }
}
