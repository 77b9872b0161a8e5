/*
 * Exercises the FormUtente account procedures against the Google services reached through
 * Utili.Google. Accesso first points the service store at the test folder and writes client
 * credentials and a saved token for Email under Program.pathCredenziali. Each test then does one
 * of three things: creates, lists and deletes calendars and groups; rebuilds per-doctor calendars
 * from PIX files through GUtils.RecuperoConfig; or removes the saved files to see the account
 * become unreachable.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace AgendaSync.Tests
{
    /// <summary>
    /// Le procedure degli account Google di FormUtente sulla sostituzione di stubs/GoogleServices,
    /// con un token già salvato per l'account come lo lascia un accesso concluso.
    /// </summary>
    public class GoogleTests
    {
        internal const string Email = "studio@example.com";

        /// <summary>
        /// Must run before any Utili.Google call. It sets GOOGLESERVICES_STORE to a folder inside
        /// the test directory and writes the two files the sign-in reads, naming the token file
        /// after the e-mail address.
        /// </summary>
        internal static void Accesso(Cartella cartella)
        {
            Environment.SetEnvironmentVariable("GOOGLESERVICES_STORE", Path.Combine(cartella.Radice, "google"));
            File.WriteAllText(Program.pathCredenziali + "client_secret.json", "{\"installed\":{\"client_id\":\"agendasync.apps.googleusercontent.com\",\"client_secret\":\"segreto\",\"auth_uri\":\"https://accounts.google.com/o/oauth2/auth\",\"token_uri\":\"https://oauth2.googleapis.com/token\",\"redirect_uris\":[\"http://localhost\"]}}");
            File.WriteAllText(Program.pathCredenziali + "Google.Apis.Auth.OAuth2.Responses.TokenResponse-" + Email, "{\"access_token\":\"a\",\"token_type\":\"Bearer\",\"expires_in\":3599,\"refresh_token\":\"r\",\"scope\":\"https://www.googleapis.com/auth/calendar https://www.googleapis.com/auth/contacts\",\"Issued\":\"2026-01-01T00:00:00\",\"IssuedUtc\":\"2026-01-01T00:00:00Z\"}");
        }

        [Fact]
        public void FormUtente_elenca_crea_e_cancella_calendari_e_gruppi_dell_account()
        {
            using (var cartella = new Cartella())
            {
                Accesso(cartella);
                var config = new DataSetConfig();
                var quaderno = new DataSetConfigQuaderno();
                // Both creation forms share one quaderno data set with the editor, so the lists
                // the editor reads land where the asserts look.
                using (var utente = new FormUtente(config, quaderno, nuovo: true))
                using (var nuovoCalendario = new FormNuovoCalendario(Email, quaderno))
                using (var nuovoGruppo = new FormNuovoGruppo(Email, quaderno))
                {
                    // The editor's list and delete handlers address the account typed in this box.
                    Finestre.Campo<TextBox>(utente, "txtGmail").Text = Email;

                    Assert.True(nuovoCalendario.CreaCalendario("Agenda_Rossi"));
                    // CreaCalendario keeps the new id in newCalId, and a lookup by title must
                    // return the same id.
                    Assert.Equal(nuovoCalendario.newCalId, Utili.Google.RecuperoIdCalendario(Email, "Agenda_Rossi"));
                    Finestre.Esegui(utente, "LeggoListaCalendari");
                    // The account's primary calendar is titled with the e-mail address. Ordering
                    // on t != Email puts it first, because false sorts before true.
                    Assert.Equal(new[] { Email, "Agenda_Rossi" }, quaderno.Calendari.Select(c => c.Titolo).OrderBy(t => t != Email));

                    Assert.True(nuovoGruppo.CreaGruppo("Pazienti"));
                    Finestre.Esegui(utente, "LeggoListaGruppi");
                    Assert.Contains(quaderno.Gruppi, g => g.Id == nuovoGruppo.idNuovoGruppo && g.Titolo == "Pazienti");

                    Finestre.Campo<ComboBox>(utente, "cmbCalendari").SelectedValue = nuovoCalendario.newCalId;
                    // Deleting asks for exactly one confirmation, which is answered Yes;
                    // afterwards the lookup by title returns an empty string.
                    Assert.Single(Finestre.Rispondi(f => f.DialogResult = DialogResult.Yes, () => Finestre.Esegui(utente, "BtCancellaCal_Click")));
                    Assert.Equal("", Utili.Google.RecuperoIdCalendario(Email, "Agenda_Rossi"));

                    Finestre.Campo<ComboBox>(utente, "cmbGruppi").SelectedValue = nuovoGruppo.idNuovoGruppo;
                    Assert.Single(Finestre.Rispondi(f => f.DialogResult = DialogResult.Yes, () => Finestre.Esegui(utente, "BtCancellaGruppo_Click")));
                    // The list is read again so the check sees the service after the deletion, not
                    // the earlier rows.
                    Finestre.Esegui(utente, "LeggoListaGruppi");
                    Assert.DoesNotContain(quaderno.Gruppi, g => g.Titolo == "Pazienti");
                }
            }
        }

        /// <summary>
        /// Il programma precedente sincronizzava tutti i medici su un solo calendario condiviso:
        /// il recupero crea un calendario per ogni medico scelto, con il colore del medico e le
        /// condivisioni del vecchio calendario.
        /// </summary>
        [Fact]
        public void Il_recupero_della_configurazione_precedente_crea_un_calendario_per_medico()
        {
            using (var cartella = new Cartella())
            {
                Accesso(cartella);
                Assert.True(Program.config.CaricaConfigQuaderno());
                using (var service = Utili.Google.GetService(Email))
                {
                    // The old shared calendar, with one reader share that the new calendar must
                    // carry over.
                    string vecchio = service.Calendars.Insert(new Google.Apis.Calendar.v3.Data.Calendar { Summary = "Agenda Studio" }).Execute().Id;
                    service.Acl.Insert(new Google.Apis.Calendar.v3.Data.AclRule { Role = "reader", Scope = new Google.Apis.Calendar.v3.Data.AclRule.ScopeData { Type = "user", Value = "segreteria@example.com" } }, vecchio).Execute();
                }
                // The block written to PALM_VE3.PIX has 30 lines; entries left unset become empty
                // lines through the ?? "".
                var blocco = new string[30];
                blocco[0] = "S";
                blocco[1] = Email;
                blocco[2] = "1";
                blocco[12] = "1";
                blocco[13] = "1";
                cartella.Pix("PALM_VE3.PIX", blocco.Select(r => r ?? "").ToArray());
                // PALM_CA3.PIX names the old calendar by its title, matching the calendar created
                // above.
                cartella.Pix("PALM_CA3.PIX", "Agenda Studio");
                var quaderno = Program.config.DataSetConfigQuaderno;
                // Un account della stessa e-mail salvato dall'editor degli account, che non tocca credenziali
                var editor = Program.config.DataSetConfig.Utenti.NewUtentiRow();
                editor.email = Email;
                editor.attivo = true;
                editor.medico = 1;
                editor.studio = 1;
                Program.config.DataSetConfig.Utenti.AddUtentiRow(editor);

                // The doctor selection form gets one doctor marked and is closed with OK; every
                // other prompt is answered Yes.
                var finestre = Finestre.Rispondi(f =>
                {
                    if (f is FormSelezioneMedici)
                    {
                        quaderno.AGENDAMEDICI.First(m => m.db_agmedesc == "Rossi Mario").selezione = true;
                    }
                    f.DialogResult = f is FormSelezioneMedici ? DialogResult.OK : DialogResult.Yes;
                }, () => GUtils.RecuperoConfig(Program.config.DataSetConfig, Program.config.DataSetConfigLocale, quaderno));

                Assert.Contains("Selezione medici", finestre);
                // Recovery must end with a single account row for the e-mail address, not a new
                // row beside the one the editor saved.
                var utente = Program.config.DataSetConfig.Utenti.Single();
                // The calendar title is Agenda_ followed by the selected doctor's description,
                // with the space between names turned into an underscore.
                Assert.Equal("Agenda_Rossi_Mario", utente.calendario);
                Assert.Equal(1, utente.medico);
                Assert.Equal(utente.idcalendario, Utili.Google.RecuperoIdCalendario(Email, "Agenda_Rossi_Mario"));
                using (var service = Utili.Google.GetService(Email))
                {
                    // The colour and the share are read back from the service itself, so they show
                    // what the calendar was actually created with.
                    Assert.Equal("#FF0000", service.CalendarList.Get(utente.idcalendario).Execute().BackgroundColor);
                    Assert.Contains(service.Acl.List(utente.idcalendario).Execute().Items, r => r.Role == "reader" && r.Scope.Value == "segreteria@example.com");
                }
            }
        }

        [Fact]
        public void Senza_token_salvato_l_account_non_si_raggiunge()
        {
            using (var cartella = new Cartella())
            {
                Accesso(cartella);
                // With both saved files gone, GetService returns null and the lookup returns an
                // empty string instead of throwing.
                File.Delete(Program.pathCredenziali + "Google.Apis.Auth.OAuth2.Responses.TokenResponse-" + Email);
                File.Delete(Program.pathCredenziali + "client_secret.json");
                Assert.Null(Utili.Google.GetService(Email));
                Assert.Equal("", Utili.Google.RecuperoIdCalendario(Email, Email));
            }
        }
    }
}
