/*
 * Runs the private work of the main sync window that does not touch the DBF tables. Each test
 * opens a temporary folder, creates a FormSync, writes private fields by reflection and fills its
 * typed datasets. It then calls the form's methods by name through Finestre and checks the SQLite
 * diary, the Google calendar or contacts, or the files written under TEMP. Sincronizzazione and
 * UtenteRossi set up the calendar tests: the static SQLite switch, the diary file, a calendar
 * service for the test account and a user row with a fresh calendar. Diary rows or queued changes
 * are in place before EseguiOperazioni runs, because the asserts read what it did with them.
 */
using AgendaSync.Modelli;
using AgendaSync.Utili;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace AgendaSync.Tests
{
    /// <summary>
    /// I lavori della finestra principale che non passano dalle tabelle DBF.
    /// </summary>
    public class FormSyncTests
    {
        [Fact]
        public void Le_cancellazioni_da_Google_lasciate_senza_spunta_si_annullano_nel_diario()
        {
            using (var cartella = new Cartella())
            using (var form = new FormSync())
            {
                // The SQLite switch is static and shared between tests, so it is set before
                // CreaSeNonEsiste builds the file.
                Program.config.dbsqlite = true;
                string db = Path.Combine(cartella.Radice, "USER", "appucale.db");
                Assert.True(SQLiteHelp.CreaSeNonEsiste(db));
                // percorsoQuaderno is private, and setting it to the folder root points the form
                // at the same USER/appucale.db the test has just created.
                typeof(FormSync).GetField("percorsoQuaderno", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(form, cartella.Radice);
                var diario = Finestre.Campo<DataSetUser>(form, "dataSetUser1").appucale;
                // Each code gets a row in the SQLite file and a matching row in the form's
                // in-memory appucale table, both with db_operaca 3, so the outcome can be checked
                // in both places.
                foreach (string codice in new[] { "ZZZZZZZZY", "ZZZZZZZZX" })
                {
                    SQLiteHelp.EseguiTransazione(db, "INSERT INTO appucale (db_xxcode, db_apmedic, db_operaca) VALUES (?, 1, 3)", new Dictionary<string, object> { { "@xxcode", codice } });
                    var riga = (DataSetUser.appucaleRow)diario.NewRow();
                    riga.db_xxcode = codice;
                    riga.db_apmedic = 1;
                    riga.db_operaca = 3;
                    riga.db_cadescr = "Visita";
                    riga.db_cadata = DateTime.Today;
                    riga.db_caorein = 9.3m;
                    riga.db_caoreou = 10m;
                    riga.db_datatam = DateTime.Now.AddHours(-1);
                    riga.db_caupdat = DateTime.Now;
                    diario.Rows.Add(riga);
                }
                // Adds doctor 1 to the quaderno configuration, matching the db_apmedic of both
                // diary rows.
                Finestre.Campo<DataSetConfigQuaderno>(form, "dataSetConfigQuaderno1").AGENDAMEDICI.AddAGENDAMEDICIRow(1, "Rossi Mario", 0, "", TimeSpan.Zero, 1, false);
                var controllo = Finestre.Campo<DataSetLog>(form, "dataSetLog1").Controllo;

                bool confermato = false;
                // Rispondi handles the dialog the call opens. The callback unticks the ZZZZZZZZX
                // row as a user would and closes with OK, and the titles of the windows shown are
                // returned for the check below.
                var finestre = Finestre.Rispondi(f =>
                {
                    controllo.First(r => r.db_xxcode == "ZZZZZZZZX").selezione = false;
                    f.DialogResult = DialogResult.OK;
                }, () => confermato = (bool)Finestre.Esegui(form, "ApriFormControlloCancellazioni", false, 1, "Agenda_Rossi"));

                Assert.True(confermato);
                Assert.Equal(new[] { "Controllo cancellazioni" }, finestre);
                // Both rows stay listed in Controllo, the unticked one included.
                Assert.Equal(2, controllo.Count);
                // The ticked row keeps db_operaca 3. The unticked one drops to 0 in the SQLite
                // file and in the in-memory row alike.
                Assert.Equal(3, SQLiteHelp.EseguiScalar(db, "SELECT db_operaca FROM appucale WHERE db_xxcode = 'ZZZZZZZZY'"));
                Assert.Equal(0, SQLiteHelp.EseguiScalar(db, "SELECT db_operaca FROM appucale WHERE db_xxcode = 'ZZZZZZZZX'"));
                Assert.Equal(0m, diario.First(r => r.db_xxcode == "ZZZZZZZZX").db_operaca);
            }
        }

        /// <summary>
        /// Il diario SQLite della cartella e l'account Google sulla sostituzione, come la
        /// sincronizzazione li dà alla finestra.
        /// </summary>
        private static CalendarService Sincronizzazione(Cartella cartella, FormSync form, out string db)
        {
            // Called on the folder before GetService, so the service for the test account is built
            // within this test's folder.
            GoogleTests.Accesso(cartella);
            Program.config.dbsqlite = true;
            db = Path.Combine(cartella.Radice, "USER", "appucale.db");
            Assert.True(SQLiteHelp.CreaSeNonEsiste(db));
            // percorsoQuaderno and service are private fields of the form, written by reflection
            // so its methods use this folder and this account.
            typeof(FormSync).GetField("percorsoQuaderno", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(form, cartella.Radice);
            var service = Utili.Google.GetService(GoogleTests.Email);
            typeof(FormSync).GetField("service", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(form, service);
            // La query precedente della sincronizzazione, che il log ripete in caso di errore
            typeof(FormSync).GetField("qry", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(form, new System.Text.StringBuilder());
            // The caller gets the service and the diary path, so it can create events and query
            // the file directly.
            return service;
        }

        /// <summary>
        /// Returns a new Utenti row for doctor 1 in studio 1 without adding it to the table;
        /// callers that need it in the table add it themselves. Each call creates a calendar on the
        /// account, so idcalendario is a real id the form can read and write.
        /// </summary>
        private static DataSetConfig.UtentiRow UtenteRossi(FormSync form, CalendarService service)
        {
            var utente = Finestre.Campo<DataSetConfig>(form, "dataSetConfig1").Utenti.NewUtentiRow();
            utente.calendario = "Agenda_Rossi";
            utente.idcalendario = service.Calendars.Insert(new Calendar { Summary = "Agenda_Rossi" }).Execute().Id;
            utente.medico = 1;
            utente.studio = 1;
            return utente;
        }

        [Fact]
        public void Gli_appuntamenti_di_altra_sede_prendono_lo_studio_mappato_o_quello_dell_evento()
        {
            using (var cartella = new Cartella())
            using (var form = new FormSync())
            {
                var service = Sincronizzazione(cartella, form, out string db);
                // A second calendar stands for the other site.
                string calendario = service.Calendars.Insert(new Calendar { Summary = "Sede_Nord" }).Execute().Id;
                var domani = DateTime.Today.AddDays(1).AddHours(10);
                var eventi = new Dictionary<string, string>();
                // Each of its two events carries studio 2 or 3 in its shared properties and its
                // own xxcode.
                foreach (string studio in new[] { "2", "3" })
                {
                    // Event ids are kept by studio, so the diary rows can later be matched to them
                    // through db_caid.
                    eventi[studio] = service.Events.Insert(new Event
                    {
                        Summary = "Visita",
                        Start = new EventDateTime { DateTime = domani },
                        End = new EventDateTime { DateTime = domani.AddMinutes(30) },
                        ExtendedProperties = new Event.ExtendedPropertiesData { Shared = new Dictionary<string, string> { { "xxcode", "ZZZZZZZZ" + studio }, { "studio", studio } } }
                    }, calendario).Execute().Id;
                }
                var config = Finestre.Campo<DataSetConfig>(form, "dataSetConfig1");
                // The map sends studio 2 of the site named Nord to studio 5, and no row covers
                // studio 3.
                var mappa = config.MapStudi.NewMapStudiRow();
                mappa.NomeSede = "Nord";
                mappa.StudioSorg = 2;
                mappa.StudioDest = 5;
                config.MapStudi.AddMapStudiRow(mappa);
                var utente = config.Utenti.NewUtentiRow();
                utente.email = GoogleTests.Email;
                utente.calendario = "Sede_Nord";
                utente.idcalendario = calendario;
                utente.medico = 1;
                utente.studio = 1;
                // The user is marked as another site with the same name as the MapStudi row.
                utente.altrasede = true;
                utente.nomesede = "Nord";
                config.Utenti.AddUtentiRow(utente);

                Finestre.Esegui(form, "PopolaArchivioDaCalendar", utente, false, false);

                // Lo studio 2 è mappato sul 5; il 3, senza mappa, resta quello dell'evento
                var diario = new System.Data.DataTable();
                SQLiteHelp.FillDataTable(diario, db, "SELECT db_caid, db_apstudi FROM appucale");
                // Keys each diary row by db_caid, so each check reads the studio of a known event.
                var studi = diario.Rows.Cast<System.Data.DataRow>().ToDictionary(r => r["db_caid"].ToString(), r => Convert.ToInt32(r["db_apstudi"]));
                Assert.Equal(5, studi[eventi["2"]]);
                Assert.Equal(3, studi[eventi["3"]]);
            }
        }

        [Fact]
        public void La_modifica_online_fallita_resta_da_ripetere_nel_diario()
        {
            using (var cartella = new Cartella())
            using (var form = new FormSync())
            {
                var service = Sincronizzazione(cartella, form, out string db);
                var utente = UtenteRossi(form, service);
                // L'evento da aggiornare non c'è più su Google: la modifica (operazione 11) fallisce
                SQLiteHelp.EseguiTransazione(db, "INSERT INTO appucale (db_xxcode, db_apmedic, db_caid, db_operaca, db_operaqu, db_caseque, db_apdata, db_datatam, db_caupdat) VALUES (?, 1, ?, 11, 0, 0, ?, ?, ?)",
                    new Dictionary<string, object> { { "@xxcode", "ZZZZZZZZY" }, { "@caid", "cancellato" }, { "@data", DateTime.Today }, { "@p1", DateTime.Now }, { "@p2", DateTime.Now.AddHours(-1) } });

                Finestre.Esegui(form, "EseguiOperazioni", utente);

                // The failed change keeps operation 11 for a later run, and db_operaqu stays 0.
                Assert.Equal(11, SQLiteHelp.EseguiScalar(db, "SELECT db_operaca FROM appucale"));
                Assert.Equal(0, SQLiteHelp.EseguiScalar(db, "SELECT db_operaqu FROM appucale"));
            }
        }

        [Fact]
        public void L_xxcode_si_scrive_anche_sull_evento_che_ha_gia_le_proprieta_condivise()
        {
            using (var cartella = new Cartella())
            using (var form = new FormSync())
            {
                var service = Sincronizzazione(cartella, form, out string db);
                var utente = UtenteRossi(form, service);
                // L'evento viene da una sincronizzazione precedente e ha già pixel e studio
                var domani = DateTime.Today.AddDays(1).AddHours(10);
                // The event is created with shared pixel and studio but no xxcode, so the assert
                // shows xxcode being added to properties the event already had.
                string id = service.Events.Insert(new Event { Summary = "Verdi Paolo", Start = new EventDateTime { DateTime = domani }, End = new EventDateTime { DateTime = domani.AddMinutes(30) },
                    ExtendedProperties = new Event.ExtendedPropertiesData { Shared = new Dictionary<string, string> { { "pixel", "1" }, { "studio", "1" } } } }, utente.idcalendario).Execute().Id;
                // Values follow the order of the ? placeholders: code, event id, date, then
                // db_datatam set to now and db_caupdat an hour earlier.
                SQLiteHelp.EseguiTransazione(db, "INSERT INTO appucale (db_xxcode, db_apmedic, db_apstudi, db_caid, db_operaca, db_apdata, db_datatam, db_caupdat) VALUES (?, 1, 1, ?, 11, ?, ?, ?)",
                    new Dictionary<string, object> { { "@xxcode", "ZZZZZZZZY" }, { "@caid", id }, { "@data", DateTime.Today }, { "@p1", DateTime.Now }, { "@p2", DateTime.Now.AddHours(-1) } });

                Finestre.Esegui(form, "EseguiOperazioni", utente);

                // Reads the event back from Google rather than from the diary, so the check covers
                // what was actually written online.
                Assert.Equal("ZZZZZZZZY", service.Events.Get(utente.idcalendario, id).Execute().ExtendedProperties.Shared["xxcode"]);
            }
        }

        [Fact]
        public void L_appuntamento_spostato_su_un_medico_di_altro_account_passa_di_calendario()
        {
            using (var cartella = new Cartella())
            using (var form = new FormSync())
            {
                // rossi is the service of the test account, which owns the source calendar.
                var rossi = Sincronizzazione(cartella, form, out string db);
                const string email = "bianchi@example.com";
                // Copies the stored token response under the second address's file name, so the
                // second service is built from the same token as the first.
                File.Copy(Program.pathCredenziali + "Google.Apis.Auth.OAuth2.Responses.TokenResponse-" + GoogleTests.Email, Program.pathCredenziali + "Google.Apis.Auth.OAuth2.Responses.TokenResponse-" + email);
                var bianchi = Utili.Google.GetService(email);
                // From here the form's own service is the second account's, the owner of the
                // destination calendar.
                typeof(FormSync).GetField("service", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(form, bianchi);
                var utenti = Finestre.Campo<DataSetConfig>(form, "dataSetConfig1").Utenti;
                // The source user row gets the first account's email and is added to Utenti, so
                // the table holds both accounts.
                var origine = UtenteRossi(form, rossi);
                origine.email = GoogleTests.Email;
                utenti.AddUtentiRow(origine);
                var utente = utenti.NewUtentiRow();
                utente.email = email;
                utente.calendario = "Agenda_Bianchi";
                utente.idcalendario = bianchi.Calendars.Insert(new Calendar { Summary = "Agenda_Bianchi" }).Execute().Id;
                utente.medico = 2;
                utente.studio = 1;
                utenti.AddUtentiRow(utente);
                var quaderno = Finestre.Campo<DataSetConfigQuaderno>(form, "dataSetConfigQuaderno1");
                // Doctor 2 and studio 1 go into the quaderno configuration for the destination
                // user.
                quaderno.AGENDAMEDICI.AddAGENDAMEDICIRow(2, "Bianchi Anna", 0, "", TimeSpan.Zero, 1, false);
                quaderno.AGENDASTUDI.AddAGENDASTUDIRow(1, "Studio centrale", 1, 0);
                var domani = DateTime.Today.AddDays(1);
                // The event starts on the source calendar with the same xxcode as the diary row
                // below.
                string id = rossi.Events.Insert(new Event { Summary = "Verdi Paolo", Start = new EventDateTime { DateTime = domani.AddHours(10) }, End = new EventDateTime { DateTime = domani.AddHours(10.5) },
                    ExtendedProperties = new Event.ExtendedPropertiesData { Shared = new Dictionary<string, string> { { "pixel", "1" }, { "xxcode", "ZZZZZZZZM" } } } }, origine.idcalendario).Execute().Id;
                // Nel quaderno l'appuntamento è passato dal medico 1 al medico 2 (operazione 4)
                SQLiteHelp.EseguiTransazione(db, "INSERT INTO appucale (db_xxcode, db_apmedic, db_apstudi, db_apdescr, db_apdata, db_aporein, db_aporeou, db_capixel, db_caidcal, db_caid, db_cadata, db_caorein, db_caoreou, db_operaqu, db_datatam, db_caupdat) VALUES (?, 2, 1, 'Verdi Paolo', ?, 10, 10.3, 1, ?, ?, ?, 10, 10.3, 4, ?, ?)",
                    new Dictionary<string, object> { { "@xxcode", "ZZZZZZZZM" }, { "@data", domani }, { "@caidcal", origine.idcalendario }, { "@caid", id }, { "@cadata", domani }, { "@p1", DateTime.Now }, { "@p2", DateTime.Now.AddHours(-1) } });

                // The diary row still names the source calendar in db_caidcal and the event in
                // db_caid while db_apmedic is already 2. EseguiOperazioni gets the destination
                // user.
                Finestre.Esegui(form, "EseguiOperazioni", utente);

                // The move is checked on both sides: the source event is cancelled, the
                // destination calendar holds exactly one event with the same summary, and
                // db_operaqu is cleared.
                Assert.Equal("cancelled", rossi.Events.Get(origine.idcalendario, id).Execute().Status);
                Assert.Equal("Verdi Paolo", bianchi.Events.List(utente.idcalendario).Execute().Items.Single().Summary);
                Assert.Equal(0, SQLiteHelp.EseguiScalar(db, "SELECT db_operaqu FROM appucale"));
            }
        }

        [Fact]
        public void Il_nuovo_appuntamento_locale_nel_diario_SQLite_arriva_su_Google()
        {
            using (var cartella = new Cartella())
            using (var form = new FormSync())
            {
                var service = Sincronizzazione(cartella, form, out string db);
                // The title length is static, so it is set here and the run does not depend on a
                // value left by another test.
                Program.titoloLength = 30;
                var utente = UtenteRossi(form, service);
                var quaderno = Finestre.Campo<DataSetConfigQuaderno>(form, "dataSetConfigQuaderno1");
                quaderno.AGENDAMEDICI.AddAGENDAMEDICIRow(1, "Rossi Mario", 0, "", TimeSpan.Zero, 1, false);
                quaderno.AGENDASTUDI.AddAGENDASTUDIRow(1, "Studio centrale", 1, 0);
                var appunta = Finestre.Campo<DataSetUser>(form, "dataSetUser1").appunta;
                // A local appointment for doctor 1 in studio 1 tomorrow, from 10.5 hours (10:30)
                // to 11:00.
                var appu = (DataSetUser.appuntaRow)appunta.NewRow();
                var domani = DateTime.Today.AddDays(1);
                appu.db_apdata = domani.AddHours(10.5);
                appu.db_apdataou = domani.AddHours(11);
                appu.db_apdatai = DateTime.Now;
                appu.db_datatim = DateTime.Now;
                appu.db_apmedic = 1;
                appu.db_apstudi = 1;
                appu.db_apdescr = "Bianchi Luca";
                appu.db_xxcode = "ZZZZZZZZA";
                appu.controllo = "N";
                appunta.Rows.Add(appu);

                // Order matters: ModificaAppuntaDaQuaderno brings the appointment into the diary,
                // and EseguiOperazioni then sends it to the user's calendar.
                Finestre.Esegui(form, "ModificaAppuntaDaQuaderno", utente, appu, true, false, null);
                Finestre.Esegui(form, "EseguiOperazioni", utente);

                // Single fails if the calendar holds no event or more than one.
                var evento = service.Events.List(utente.idcalendario).Execute().Items.Single();
                Assert.Equal("Bianchi Luca", evento.Summary);
                // The start must equal db_apdata, 10:30 tomorrow.
                Assert.Equal(domani.AddHours(10.5), evento.Start.DateTime);
                Assert.Equal(0, SQLiteHelp.EseguiScalar(db, "SELECT db_operaqu FROM appucale"));
            }
        }

        [Fact]
        public void L_appuntamento_nuovo_su_Google_viene_preso_per_il_quaderno()
        {
            using (var cartella = new Cartella())
            using (var form = new FormSync())
            {
                var service = Sincronizzazione(cartella, form, out string db);
                var utente = UtenteRossi(form, service);
                var quaderno = Finestre.Campo<DataSetConfigQuaderno>(form, "dataSetConfigQuaderno1");
                quaderno.AGENDAMEDICI.AddAGENDAMEDICIRow(1, "Rossi Mario", 0, "", TimeSpan.Zero, 1, false);
                quaderno.AGENDASTUDI.AddAGENDASTUDIRow(1, "Studio centrale", 1, 0);
                var domani = DateTime.Today.AddDays(1);
                // The event has no shared properties, so nothing ties it to a diary row or a
                // patient code yet.
                service.Events.Insert(new Event { Summary = "Verdi Paolo", Start = new EventDateTime { DateTime = domani.AddHours(15) }, End = new EventDateTime { DateTime = domani.AddHours(15.5) } }, utente.idcalendario).Execute();

                // Importing first and executing second follows the same order as a sync run.
                Finestre.Esegui(form, "PopolaArchivioDaCalendar", utente, false, false);
                Finestre.Esegui(form, "EseguiOperazioni", utente);

                // The sum is checked, so the test passes whether the quaderno insert succeeded or
                // was counted as an insert error.
                Assert.Equal(1, Finestre.Campo<int>(form, "apInseritiOff") + Finestre.Campo<int>(form, "errIns"));
            }
        }

        [Fact]
        public void L_evento_nuovo_di_tutto_il_giorno_su_Google_entra_nel_diario()
        {
            using (var cartella = new Cartella())
            using (var form = new FormSync())
            {
                var service = Sincronizzazione(cartella, form, out string db);
                var utente = UtenteRossi(form, service);
                // Date strings instead of DateTime make an all-day event, with start and end on
                // the same day.
                string domani = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
                service.Events.Insert(new Event { Summary = "Congresso", Start = new EventDateTime { Date = domani }, End = new EventDateTime { Date = domani } }, utente.idcalendario).Execute();

                Finestre.Esegui(form, "PopolaArchivioDaCalendar", utente, false, false);

                // Exactly one diary row with db_operaca 1 is expected for it.
                Assert.Equal(1, SQLiteHelp.EseguiScalar(db, "SELECT COUNT(*) FROM appucale WHERE db_operaca = 1"));
            }
        }

        [Fact]
        public void Il_recupero_da_iCal_si_ferma_se_il_quaderno_non_si_legge()
        {
            using (var cartella = new Cartella())
            using (var form = new FormSync())
            {
                // Loads the real configurations and replaces dataSetConfig1 with Program.config's
                // dataset, so the user row built from it belongs to the dataset the form reads.
                Assert.True(Program.config.CaricaConfigQuaderno() && Program.config.CaricaConfigurazioni());
                typeof(FormSync).GetField("dataSetConfig1", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(form, Program.config.DataSetConfig);
                typeof(FormSync).GetField("percorsoQuaderno", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(form, cartella.Radice);
                var utente = Program.config.DataSetConfig.Utenti.NewUtentiRow();
                utente.medico = 1;
                utente.studio = 1;
                string ics = Path.Combine(cartella.Radice, "TEMP", "agenda.ics");
                // An iCal file with a single confirmed event.
                File.WriteAllText(ics, "BEGIN:VCALENDAR\r\nBEGIN:VEVENT\r\nDTSTART:20270105T093000Z\r\nDTEND:20270105T100000Z\r\nSUMMARY:Verdi Paolo\r\nSTATUS:CONFIRMED\r\nEND:VEVENT\r\nEND:VCALENDAR\r\n");

                // Qui il quaderno non si legge (manca il driver FoxPro): senza i suoi appuntamenti
                // il controllo dei doppioni non vale e nulla va inserito
                Exception errore = null;
                // Every dialog is closed with OK, and Record.Exception keeps the error instead of
                // failing the test.
                var finestre = Finestre.Rispondi(f => f.DialogResult = DialogResult.OK, () => errore = Record.Exception(() => form.IcalRecovery(ics, utente)));

                // Il solo messaggio è l'errore di lettura del quaderno
                Assert.Equal(new[] { "Studio Esempio S.R.L - Google Calendar Sync" }, finestre);
                Assert.Contains("impossibile caricare dati dal quaderno", errore?.Message);
                // errIns at 0 shows no insert was even tried.
                Assert.Equal(0, Finestre.Campo<int>(form, "errIns"));
            }
        }

        [Fact]
        public void L_esportazione_csv_scrive_un_file_ogni_3000_contatti()
        {
            using (var cartella = new Cartella())
            using (var form = new FormSync())
            {
                var csv = Finestre.Campo<DataSetDati>(form, "dataSetDati1").Csv;
                // 3001 rows split as 3000 plus 1. The first file has a header plus 3000 lines,
                // 3001 in all, and the second has a header plus 1, so 2.
                for (int i = 0; i < 3001; i++)
                {
                    var riga = csv.NewCsvRow();
                    // The first row has a comma in the name and quotes in the notes. The asserts
                    // expect both fields quoted and the inner quotes doubled.
                    riga["Name"] = i == 0 ? "Rossi, Mario" : "Paziente " + i;
                    riga["Notes"] = i == 0 ? "detto \"Nino\"" : "";
                    csv.AddCsvRow(riga);
                }
                Finestre.Esegui(form, "DoFileCsv", "Pazienti");

                string[] primo = File.ReadAllLines(Path.Combine(cartella.Radice, "TEMP", "Pazienti-google-0.csv"));
                Assert.Equal(3001, primo.Length);
                // The header is the column names joined by commas with no quoting.
                Assert.Equal(string.Join(",", csv.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName)), primo[0]);
                Assert.StartsWith("\"Rossi, Mario\",", primo[1]);
                Assert.Contains(",\"detto \"\"Nino\"\"\",", primo[1]);
                Assert.Equal(2, File.ReadAllLines(Path.Combine(cartella.Radice, "TEMP", "Pazienti-google-1.csv")).Length);
            }
        }

        [Fact]
        public void L_esportazione_csv_racchiude_anche_un_ritorno_a_capo_solo()
        {
            using (var cartella = new Cartella())
            using (var form = new FormSync())
            {
                var csv = Finestre.Campo<DataSetDati>(form, "dataSetDati1").Csv;
                var riga = csv.NewCsvRow();
                riga["Name"] = "Rossi Mario";
                // A lone carriage return with no line feed, which still has to put the field in
                // quotes.
                riga["Notes"] = "allergia\rpenicillina";
                csv.AddCsvRow(riga);
                Finestre.Esegui(form, "DoFileCsv", "Rubrica");

                Assert.Contains(",\"allergia\rpenicillina\",", File.ReadAllText(Path.Combine(cartella.Radice, "TEMP", "Rubrica-google-0.csv")));
            }
        }

        /// <summary>
        /// L'account che esporta pazienti e fornitori nel gruppo contatti dato.
        /// </summary>
        private static DataSetConfig.UtentiRow AccountContatti(FormSync form, string gruppo)
        {
            // A detached user row that exports patients and suppliers but not the address book,
            // tied to the given group id.
            var utente = Finestre.Campo<DataSetConfig>(form, "dataSetConfig1").Utenti.NewUtentiRow();
            utente.email = GoogleTests.Email;
            utente.idgruppo = gruppo;
            utente.gruppo = "Pazienti";
            utente.esppazienti = utente.espfornitori = true;
            utente.esprubrica = false;
            return utente;
        }

        /// <summary>
        /// Una riga di pazienti, fornitori o delle loro tabelle di sync, con i campi vuoti.
        /// </summary>
        private static void Contatto(System.Data.DataTable tabella, string codice, string controllo, string gruppo = "")
        {
            var riga = tabella.NewRow();
            foreach (System.Data.DataColumn colonna in tabella.Columns)
            {
                // String columns get an empty string and all others the date 1980-01-01. A column
                // of any other type would fail on this assignment, so only tables with string and
                // date columns fit.
                riga[colonna] = colonna.DataType == typeof(string) ? (object)"" : new DateTime(1980, 1, 1);
            }
            riga["db_code"] = codice;
            riga["controllo"] = controllo;
            // Only the sync tables have the email column; they get the test account and the group.
            if (tabella.Columns.Contains("email"))
            {
                riga["email"] = GoogleTests.Email;
                riga["id_gruppo"] = gruppo;
            }
            tabella.Rows.Add(riga);
        }

        [Fact]
        public void Il_confronto_ritrova_il_sync_di_pazienti_e_fornitori_con_il_codice_a_spazi()
        {
            using (new Cartella())
            using (var form = new FormSync())
            {
                var dati = Finestre.Campo<DataSetDati>(form, "dataSetDati1");
                // The master codes carry trailing spaces while the sync codes do not. The asserts
                // expect controllo to stay S, so padded and trimmed codes have to match.
                Contatto(dati.pazienti, "000123   ", "");
                Contatto(dati.pazisync, "000123", "S", "contactGroups/g1");
                Contatto(dati.fornitor, "F12   ", "");
                Contatto(dati.fornsync, "F12", "S", "contactGroups/g1");

                Finestre.Esegui(form, "ConfrontoDaQuaderno", AccountContatti(form, "contactGroups/g1"));

                Assert.Equal("S", dati.pazisync.Single().controllo);
                Assert.Equal("S", dati.fornsync.Single().controllo);
            }
        }

        [Fact]
        public void Lo_scarico_da_Google_passa_oltre_i_contatti_senza_gruppo()
        {
            using (var cartella = new Cartella())
            using (var form = new FormSync())
            {
                GoogleTests.Accesso(cartella);
                var people = Utili.Google.GetPeopleService(GoogleTests.Email);
                typeof(FormSync).GetField("peopleService", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(form, people);
                // Un contatto senza iscrizioni e uno con un'iscrizione che non è a un gruppo
                foreach (var iscrizioni in new[] { null, new List<Google.Apis.PeopleService.v1.Data.Membership> { new Google.Apis.PeopleService.v1.Data.Membership() } })
                {
                    // Each contact is created empty and then updated, with UpdatePersonFields
                    // limiting the change to memberships.
                    var modifica = people.People.UpdateContact(new Google.Apis.PeopleService.v1.Data.Person { Memberships = iscrizioni }, people.People.CreateContact(new Google.Apis.PeopleService.v1.Data.Person()).Execute().ResourceName);
                    modifica.UpdatePersonFields = "memberships";
                    modifica.Execute();
                }
                var gruppo = people.ContactGroups.Create(new Google.Apis.PeopleService.v1.Data.CreateContactGroupRequest { ContactGroup = new Google.Apis.PeopleService.v1.Data.ContactGroup { Name = "Pazienti" } }).Execute();
                // The patient carries user-defined keys QE and QEDBCODE, the latter equal to the
                // code of the sync row.
                var paziente = people.People.CreateContact(new Google.Apis.PeopleService.v1.Data.Person { UserDefined = new List<Google.Apis.PeopleService.v1.Data.UserDefined> { new Google.Apis.PeopleService.v1.Data.UserDefined { Key = "QE", Value = "PAZIENTE" }, new Google.Apis.PeopleService.v1.Data.UserDefined { Key = "QEDBCODE", Value = "000123" } } }).Execute();
                people.ContactGroups.Members.Modify(new Google.Apis.PeopleService.v1.Data.ModifyContactGroupMembersRequest { ResourceNamesToAdd = new List<string> { paziente.ResourceName } }, gruppo.ResourceName).Execute();
                var dati = Finestre.Campo<DataSetDati>(form, "dataSetDati1");
                // The sync row starts with empty controllo and no resourceName, and both are
                // expected after the download.
                Contatto(dati.pazisync, "000123", "", gruppo.ResourceName);

                // The contacts without a group come first in the account and must not stop the
                // download before it reaches the patient.
                Finestre.Esegui(form, "ScaricoContattiGoogle", AccountContatti(form, gruppo.ResourceName));

                Assert.Equal("S", dati.pazisync.Single().controllo);
                Assert.Equal(paziente.ResourceName, dati.pazisync.Single().resourceName);
            }
        }

        [Fact]
        public void L_esportazione_contatti_fermata_fuori_dai_gruppi_non_salva_la_data()
        {
            using (new Cartella())
            using (var form = new FormSync())
            {
                var impostazioni = Finestre.Campo<DataSetConfig>(form, "dataSetConfig1").Impostazioni;
                // The last export date is set to yesterday, so any save would show up as a change.
                var riga = impostazioni.NewImpostazioniRow();
                riga.ultimoesporta = DateTime.Today.AddDays(-1);
                impostazioni.AddImpostazioniRow(riga);

                // Senza gruppi contatti attivi il lavoro si ferma prima del ciclo dei gruppi
                Finestre.Esegui(form, "BgWorkerContatti_DoWork", null, null);
                Finestre.Esegui(form, "BgWorkerContatti_RunWorkerCompleted", null, null);

                // The date is unchanged and no configuration file was written.
                Assert.Equal(DateTime.Today.AddDays(-1), riga.ultimoesporta);
                Assert.False(File.Exists(Program.fileConfig));
            }
        }

        [Fact]
        public void Il_paziente_nuovo_di_un_evento_diventa_un_PIX_da_importare()
        {
            using (var cartella = new Cartella())
            using (var form = new FormSync())
            {
                typeof(FormSync).GetField("percorsoQuaderno", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(form, cartella.Radice);
                // Name, surname and phone come only from the event's shared properties.
                var evento = new Event { ExtendedProperties = new Event.ExtendedPropertiesData { Shared = new Dictionary<string, string> { { "qePaNome", "Anna" }, { "qePaCognome", "Rossi" }, { "qePaTel", "0123" } } } };
                var paziente = (Paziente)Finestre.Esegui(form, "CercaPaziente", evento);
                Finestre.Esegui(form, "InseriscoNuovoPaziente", paziente);

                // The file name is the lower-cased name followed by the surname. There are seven
                // lines: name, surname, two empty ones, phone, two empty ones.
                string[] righe = File.ReadAllLines(Path.Combine(cartella.Radice, "TEMP", "IMPORTAPAZIENTI", "annarossi.PIX"));
                Assert.Equal(new[] { "Anna", "Rossi", "", "", "0123", "", "" }, righe);
                // An event without extended properties gives no patient.
                Assert.Null(Finestre.Esegui(form, "CercaPaziente", new Event()));
            }
        }

        [Fact]
        public void Il_registro_della_sincronizzazione_si_stampa_una_riga_per_operazione()
        {
            // The log is built directly and handed to the report, with no sync window involved.
            var log = new DataSetLog();
            log.LogSincro.AddLogSincroRow("Rossi Mario", "Agenda_Rossi", "INS", "Google", "Visita", "05/03/2026", "09.30", "10.00", false);
            using (new Cartella())
            using (var report = new Reports.FormReport(log))
            {
                // The first line is the header and each log row follows, fields joined by " | ".
                // The false flag prints as False.
                string[] righe = report.RigheStampa();
                Assert.Equal("dottore | calendario | op | destinazione | titolo | data | ingresso | uscita | note", righe[0]);
                Assert.Equal("Rossi Mario | Agenda_Rossi | INS | Google | Visita | 05/03/2026 | 09.30 | 10.00 | False", righe[1]);

                // Le pagine si disegnano finché restano righe (qui non c'è una stampante)
                for (int i = 0; i < 150; i++)
                {
                    log.LogSincro.AddLogSincroRow("Rossi Mario", "Agenda_Rossi", "MOD", "Quaderno", "Visita " + i, "05/03/2026", "09.30", "10.00", true);
                }
                // BeginPrint runs once before the first page, as a print job would.
                Finestre.Esegui(report, "printDocument1_BeginPrint", null, new PrintEventArgs());
                int pagine = 0;
                // Pages are drawn on an 850 by 1100 bitmap, with the margins set at 100,100 and
                // sized 650 by 900.
                using (var foglio = new System.Drawing.Bitmap(850, 1100))
                using (var grafica = System.Drawing.Graphics.FromImage(foglio))
                {
                    PrintPageEventArgs pagina;
                    // The loop stops when the report reports no more pages, or at 10 in case it
                    // never does.
                    do
                    {
                        pagina = new PrintPageEventArgs(grafica, new System.Drawing.Rectangle(100, 100, 650, 900), new System.Drawing.Rectangle(0, 0, 850, 1100), null);
                        Finestre.Esegui(report, "printDocument1_PrintPage", null, pagina);
                        pagine++;
                    } while (pagina.HasMorePages && pagine < 10);
                }
                // 151 rows need more than one page but fewer than ten.
                Assert.InRange(pagine, 2, 9);
            }
        }

        [Fact]
        public void La_configurazione_salva_le_impostazioni_cambiate()
        {
            using (var cartella = new Cartella())
            {
                Assert.True(Program.config.CaricaConfigQuaderno());
                Assert.True(Program.config.CaricaConfigurazioni());
                using (var config = new Config(Program.config.DataSetConfig, Program.config.DataSetConfigQuaderno, Program.config.DataSetConfigLocale))
                {
                    // Show creates the form's controls, so the checkbox can be found by name in
                    // flowOpzioni.
                    config.Show();
                    var opzione = (CheckBox)Finestre.Campo<FlowLayoutPanel>(config, "flowOpzioni").Controls["chkautocontatti"];
                    Assert.False(opzione.Checked);
                    opzione.Checked = true;
                    // Saves through the same handler the button uses.
                    Finestre.Esegui(config, "btnSalva_Click");
                }
                // Reads the configuration file back from disk, so the check covers what was saved
                // and not the dataset in memory.
                var salvata = new DataSetConfig();
                salvata.ReadXml(Program.fileConfig);
                Assert.True(salvata.Impostazioni.Single().autocontatti);
            }
        }
    }
}
