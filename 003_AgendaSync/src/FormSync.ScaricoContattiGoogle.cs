/*
 * Reads the Google contacts that belong to one user's configured contact group and links each one
 * to a local patient, supplier or address-book row, then writes those link tables back to the
 * database over ODBC. ScaricoContattiGoogle pages through the People API connections of
 * "people/me" and keeps only members of the user's group. For each kept contact, the user-defined
 * field "QE" picks the table and "QEDBCODE" supplies the code to match. Linked rows are marked "S"
 * when already present or added with "O" when new. AggiornaDbSync later saves whatever these
 * in-memory tables hold.
 */
using Google.Apis.Auth.OAuth2;
using Google.Apis.Auth.OAuth2.Flows;
using Google.Apis.Auth.OAuth2.Responses;
using Google.Apis.PeopleService.v1;
using Google.Apis.PeopleService.v1.Data;
using Google.Apis.Services;
using Google.Apis.Util.Store;
using WeldaTix.iCal;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Linq;
using System.Net.Mail;
using System.Net.Mime;
using System.Threading;
using System.Windows.Forms;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Event = Google.Apis.Calendar.v3.Data.Event;
using System.Data.SQLite;
using System.Diagnostics;
using System.Security.Policy;
using System.Xml.XPath;

namespace AgendaSync
{
    public partial class FormSync : Form
    {
        #region Scrittura Google Contatti

        /// <summary>
        /// Fills the pazisync, fornsync and rubrsync tables for the group in ur, using the shared
        /// peopleService, the two data sets, bgWorkerContatti and the percentuale counter. It
        /// changes only in-memory rows; nothing reaches the database until AggiornaDbSync runs. A
        /// failed page request or any other error outside the per-contact handling is logged and
        /// rethrown to the caller.
        /// </summary>
        private void ScaricoContattiGoogle(DataSetConfig.UtentiRow ur)
        {
            try
            {
                // Set after each attempt: true after a failed call, false after a successful one;
                // after the retry loop it decides whether the whole download is aborted.
                bool errorGoogle = false;

                PeopleResource.ConnectionsResource.ListRequest request;
                string pagetoken = null;
                ListConnectionsResponse r = null;

                // Gathers group members across every page, so a group spread over several pages is
                // handled as one list below.
                List<Google.Apis.PeopleService.v1.Data.Person> person_valid = new List<Person>();
                do
                {
                    // Retry per errori che occasionalmente si generano da parte di google
                    request = peopleService.People.Connections.List("people/me");
                    // Only the fields used later are requested: names for address-book matching,
                    // memberships for the group filter and userDefined for the "QE" and "QEDBCODE"
                    // keys.
                    request.PersonFields = "names,memberships,userDefined";
                    request.PageSize = 2000;
                    request.PageToken = pagetoken;
                    // Up to three attempts per page, sleeping 10, 20 and then 30 seconds after
                    // each failure, including after the last one, before giving up.
                    for (int retryCount = 1; retryCount < 4; retryCount++)
                    {
                        try
                        {
                            // The same request object, with the page token it was built with, is
                            // executed again on each retry.
                            r = request.Execute();
                            errorGoogle = false;
                            break;
                        }
                        catch (Exception ex)
                        {
                            errorGoogle = true;
                            pagetoken = null;
                            Program.logger.Error("Errore API google: " + ex.Message);
                            // percentuale is increased on every progress report, so errors also
                            // advance the progress value.
                            bgWorkerContatti.ReportProgress(percentuale++, "Errore API google: " + ex.Message);
                            Thread.Sleep(10000 * retryCount);
                        }
                    }
                    // Reached only when all three attempts failed; the exception goes to the outer
                    // catch, which logs it and rethrows.
                    if (errorGoogle)
                    {
                        throw new Exception("Fallimento richiesta API Google!");
                    }

                    if (!errorGoogle && r != null && r.Connections != null)
                    {
                        // Caricamento di tutti i contatti letti da Google spostati nei gruppi QE
                        foreach (var person in r.Connections)
                        {
                            // The stored group id carries the "contactGroups/" prefix but the
                            // membership id does not. For example, "contactGroups/X" is compared
                            // as "X". This loop is outside the per-contact try, so a contact with
                            // no memberships, or a membership other than a contact group's, is
                            // passed over here rather than read.
                            if (person.Memberships != null && person.Memberships.Where(x => x.ContactGroupMembership != null && x.ContactGroupMembership.ContactGroupId == ur.idgruppo.Replace("contactGroups/", "")).Count() > 0)
                            {
                                person_valid.Add(person);
                            }

                        }

                        // Carries the cursor to the next page; the do/while stops when Google
                        // returns no further token.
                        pagetoken = r.NextPageToken;
                    }

                }
                while (!String.IsNullOrEmpty(pagetoken));
                // An empty list means no contact on any page belonged to the group, so only a
                // progress message is sent.
                if (person_valid.Count > 0)
                {
                    bgWorkerContatti.ReportProgress(percentuale++, string.Format("Il gruppo {0} contiene {1} contatti", ur.gruppo.Trim(), person_valid.Count()));
                    // Caricamento di tutti i contatti letti da Google filtrati nel gruppo QE
                    foreach (var person in person_valid)
                    {
                        if (person != null)
                        {
                            // Errors for a single contact are caught here so one bad contact does
                            // not stop the rest. For example, a "RUBRICA" contact whose Names is
                            // null or empty throws when the name is built and is only logged at
                            // Debug level.
                            try
                            {
                                string tipoContatto;
                                // When the key appears more than once, the value of the first
                                // match is used.
                                if (person.UserDefined != null && person.UserDefined.Where(x => x.Key == "QE").Count() > 0)
                                {
                                    tipoContatto = person.UserDefined.Where(x => x.Key == "QE").FirstOrDefault().Value;
                                }
                                else
                                {
                                    tipoContatto = "";
                                }


                                string dbcode;
                                // A missing "QEDBCODE" becomes an empty string, which the lookups
                                // below compare against trimmed, upper-cased codes.
                                if (person.UserDefined != null && person.UserDefined.Where(x => x.Key == "QEDBCODE").Count() > 0)
                                {
                                    dbcode = person.UserDefined.Where(x => x.Key == "QEDBCODE").FirstOrDefault().Value;
                                }
                                else
                                {
                                    dbcode = "";
                                }

                                // Contacts without a "QE" value are skipped, and a value that
                                // matches none of the three cases leaves every table unchanged.
                                if (!String.IsNullOrEmpty(tipoContatto))
                                {
                                    switch (tipoContatto)
                                    {
                                        case "PAZIENTE":
                                            pazisyncRow = null;
                                            // Matches on trimmed email and group and on the code
                                            // ignoring case and trailing or leading blanks, so
                                            // "abc " matches "ABC". Any matching rows, whether one
                                            // or several, are all marked "S" with the contact's
                                            // resourceName and the case ends.
                                            pazisyncRows = dataSetDati1.pazisync.Where(x => x.email.Trim() == ur.email.Trim() && x.id_gruppo.Trim() == ur.idgruppo.Trim()
                                            && x.db_code.Trim().ToUpper() == dbcode.Trim().ToUpper()
                                            ).ToArray();
                                            //Controllo se ci sono pazienti duplicati e li salto
                                            if (pazisyncRows.Length > 0)
                                            {
                                                Program.logger.Warn("Trovato " + pazisyncRows.Length + " pazienti duplicati con dbcode " + dbcode + ", li marco per non esportarli nuovamente");
                                                foreach (var duplicato in pazisyncRows)
                                                {
                                                    duplicato.controllo = "S";
                                                    duplicato.resourceName = person.ResourceName;
                                                }
                                                break;
                                            }

                                            // Second lookup, reached only when no row matched by
                                            // code: an existing link is found through the exact
                                            // Google resourceName instead.
                                            pazisyncRow = dataSetDati1.pazisync.Where(x => x.email.Trim() == ur.email.Trim() && x.id_gruppo.Trim() == ur.idgruppo.Trim()
                                    && x.resourceName == person.ResourceName
                                    ).FirstOrDefault();
                                            if (pazisyncRow != null)
                                            {
                                                pazisyncRow.controllo = "S";
                                                pazisyncRow.resourceName = person.ResourceName;
                                                break;
                                            }
                                            // Cerco il paziente a cui associare

                                            paziRow = dataSetDati1.pazienti.Where(x => x.db_code.Trim().ToUpper() == dbcode.Trim().ToUpper()).FirstOrDefault();

                                            if (paziRow != null)
                                            {

                                                // A new link row starts with controllo "O" and
                                                // copies the patient fields with trailing blanks
                                                // removed; the date field db_padanas is copied
                                                // unchanged.
                                                pazisyncRow = dataSetDati1.pazisync.NewpazisyncRow();
                                                pazisyncRow.email = ur.email;
                                                pazisyncRow.id_gruppo = ur.idgruppo;
                                                pazisyncRow.resourceName = person.ResourceName;
                                                pazisyncRow.controllo = "O";
                                                pazisyncRow.db_code = paziRow.db_code.TrimEnd();
                                                pazisyncRow.db_note = paziRow.db_note.TrimEnd();
                                                pazisyncRow.db_pacap = paziRow.db_pacap.TrimEnd();
                                                pazisyncRow.db_pacellu = paziRow.db_pacellu.TrimEnd();
                                                pazisyncRow.db_pacitta = paziRow.db_pacitta.TrimEnd();
                                                pazisyncRow.db_padanas = paziRow.db_padanas;
                                                pazisyncRow.db_paemail = paziRow.db_paemail.TrimEnd();
                                                pazisyncRow.db_paindir = paziRow.db_paindir.TrimEnd();
                                                pazisyncRow.db_panome = paziRow.db_panome.TrimEnd();
                                                pazisyncRow.db_paprovi = paziRow.db_paprovi.TrimEnd();
                                                pazisyncRow.db_patelef = paziRow.db_patelef.TrimEnd();
                                                pazisyncRow.db_paulte1 = paziRow.db_paulte1.TrimEnd();
                                                pazisyncRow.db_paulte2 = paziRow.db_paulte2.TrimEnd();
                                                pazisyncRow.db_paulte3 = paziRow.db_paulte3.TrimEnd();
                                                pazisyncRow.db_paultel = paziRow.db_paultel.TrimEnd();

                                                // The row is only added to the in-memory table here
                                                // and is written to the database by AggiornaDbSync.
                                                dataSetDati1.pazisync.AddpazisyncRow(pazisyncRow);
                                            }

                                            break;
                                        case "FORNITORE":
                                            // Suppliers are matched only by code, with no
                                            // resourceName fallback, and only the first matching
                                            // row is marked "S".
                                            fornsyncRow = dataSetDati1.fornsync.Where(x => x.email.Trim() == ur.email.Trim() && x.id_gruppo.Trim() == ur.idgruppo.Trim()
                                            && x.db_code.Trim().ToUpper() == dbcode.Trim().ToUpper()
                                            ).FirstOrDefault();
                                            if (fornsyncRow != null)
                                            {
                                                fornsyncRow.controllo = "S";
                                                fornsyncRow.resourceName = person.ResourceName;
                                                break;
                                            }
                                            // As for patients, a supplier code with no master row
                                            // leaves fornsync untouched for this contact.
                                            fornRow = dataSetDati1.fornitor.Where(x => x.db_code.Trim().ToUpper() == dbcode.Trim().ToUpper()).FirstOrDefault();
                                            if (fornRow != null)
                                            {
                                                // New supplier link rows start with controllo "O"
                                                // and copy the supplier fields with trailing blanks
                                                // removed.
                                                fornsyncRow = dataSetDati1.fornsync.NewfornsyncRow();
                                                fornsyncRow.email = ur.email;
                                                fornsyncRow.id_gruppo = ur.idgruppo;
                                                fornsyncRow.resourceName = person.ResourceName;
                                                fornsyncRow.controllo = "O";
                                                fornsyncRow.db_code = fornRow.db_code.TrimEnd();
                                                fornsyncRow.db_note = fornRow.db_note.TrimEnd();
                                                fornsyncRow.db_focap = fornRow.db_focap.TrimEnd();
                                                fornsyncRow.db_focellu = fornRow.db_focellu.TrimEnd();
                                                fornsyncRow.db_focitta = fornRow.db_focitta.TrimEnd();
                                                fornsyncRow.db_focodfi = fornRow.db_focodfi.TrimEnd();
                                                fornsyncRow.db_foemail = fornRow.db_foemail.TrimEnd();
                                                fornsyncRow.db_fofax = fornRow.db_fofax.TrimEnd();
                                                fornsyncRow.db_foindir = fornRow.db_foindir.TrimEnd();
                                                fornsyncRow.db_fonome = fornRow.db_fonome.TrimEnd();
                                                fornsyncRow.db_fopaiva = fornRow.db_fopaiva.TrimEnd();
                                                fornsyncRow.db_foprovi = fornRow.db_foprovi.TrimEnd();
                                                fornsyncRow.db_fosito = fornRow.db_fosito.TrimEnd();
                                                fornsyncRow.db_fotelef = fornRow.db_fotelef.TrimEnd();

                                                dataSetDati1.fornsync.AddfornsyncRow(fornsyncRow);
                                            }
                                            break;
                                        case "RUBRICA":
                                            // Address-book entries are matched by name because
                                            // they may carry no code. For example, FamilyName
                                            // "Rossi" and GivenName "Mario" give "Rossi Mario",
                                            // which is compared as "ROSSIMARIO" after spaces are
                                            // removed and the text is upper-cased.
                                            string nomeCompleto = person.Names.FirstOrDefault().FamilyName + " " + person.Names.FirstOrDefault().GivenName;
                                            // The address-book tables live in dataSetUser1, not
                                            // dataSetDati1, and are saved through the USER
                                            // connection.
                                            rubrsyncRow = dataSetUser1.rubrsync.Where(x => x.email.Trim() == ur.email.Trim() && x.id_gruppo.Trim() == ur.idgruppo.Trim()
                                            && x.db_runome.Replace(" ", "").Trim().ToUpper() == nomeCompleto.Replace(" ", "").Trim().ToUpper()
                                            ).FirstOrDefault();

                                            // Unlike the other two cases, the found or not-found
                                            // branches use if/else, so the break at the end of the
                                            // case serves both.
                                            if (rubrsyncRow != null)
                                            {
                                                rubrsyncRow.controllo = "S";
                                                rubrsyncRow.resourceName = person.ResourceName;

                                            }
                                            else
                                            {
                                                //prendo il nome e cognome da google per verificare se c'è nella raccolta
                                                rubrRow = dataSetUser1.rubrica.Where(x => x.db_runome.Replace(" ", "").Trim().ToUpper() == nomeCompleto.Replace(" ", "").Trim().ToUpper()).FirstOrDefault();

                                                if (rubrRow != null)//nel caso di rubrica i codici non esistono se per esempio è stato creato in google
                                                {
                                                    // The new address-book link copies the rubrica
                                                    // fields with trailing blanks removed and starts
                                                    // with controllo "O".
                                                    rubrsyncRow = dataSetUser1.rubrsync.NewrubrsyncRow();
                                                    rubrsyncRow.email = ur.email;
                                                    rubrsyncRow.id_gruppo = ur.idgruppo;
                                                    rubrsyncRow.resourceName = person.ResourceName;
                                                    rubrsyncRow.controllo = "O";
                                                    rubrsyncRow.db_note = rubrRow.db_note.TrimEnd();
                                                    rubrsyncRow.db_ru2tele = rubrRow.db_ru2tele.TrimEnd();
                                                    rubrsyncRow.db_ru3tele = rubrRow.db_ru3tele.TrimEnd();
                                                    rubrsyncRow.db_ru4tele = rubrRow.db_ru4tele.TrimEnd();
                                                    rubrsyncRow.db_rucap = rubrRow.db_rucap.TrimEnd();
                                                    rubrsyncRow.db_rucitta = rubrRow.db_rucitta.TrimEnd();
                                                    rubrsyncRow.db_ruemail = rubrRow.db_ruemail.TrimEnd();
                                                    rubrsyncRow.db_rufax = rubrRow.db_rufax.TrimEnd();
                                                    rubrsyncRow.db_ruindir = rubrRow.db_ruindir.TrimEnd();
                                                    rubrsyncRow.db_runome = rubrRow.db_runome.TrimEnd();
                                                    rubrsyncRow.db_ruprovi = rubrRow.db_ruprovi.TrimEnd();
                                                    rubrsyncRow.db_rusuffi = rubrRow.db_rusuffi.TrimEnd();
                                                    rubrsyncRow.db_rutelef = rubrRow.db_rutelef.TrimEnd();

                                                    dataSetUser1.rubrsync.AddrubrsyncRow(rubrsyncRow);
                                                }
                                            }
                                            break;
                                    }
                                }

                            }
                            catch (Exception ex)
                            {
                                // Logged at Debug level only, so per-contact failures do not
                                // appear in error-level logs.
                                Program.logger.Debug("Errore recupero campi personalizzati da Google: " + ex.Message);
                            }
                        }
                    }
                }
                else
                {

                    // Also reached when every page came back without connections.
                    bgWorkerContatti.ReportProgress(percentuale++, string.Format("Il gruppo {0} non contiene contatti", ur.gruppo.Trim()));
                }

            }
            catch (Exception ex)
            {

                // The original exception is logged and then rethrown, so the caller still sees the
                // failure.
                Program.logger.Error("Errore Scarico Contatti da Google: " + ex.Message);

                throw ex;
            }

        }

        #endregion Scrittura Google Contatti

        #region Aggiornamenti DB
        /// <summary>
        /// Saves the three link tables in turn: rubrsync to the USER database, then fornsync and
        /// pazisync to the DATI database, each through its own new connection. The connection
        /// objects are stored in the form's fields and disposed at the end of each using block.
        /// </summary>
        private void AggiornaDbSync()
        {
            try
            {
                // The connection string is built from percorsoQuaderno plus the database name
                // "USER"; the DATI blocks below use the same pattern.
                using (odbcConnectionUser = new OdbcConnection(GUtils.GetConnectionString(percorsoQuaderno + "USER", true, true, false)))
                {
                    AgendaSync.DataSetUserTableAdapters.rubrsyncTableAdapter rubrsyncTableAdapter = new AgendaSync.DataSetUserTableAdapters.rubrsyncTableAdapter();
                    rubrsyncTableAdapter.Connection = odbcConnectionUser;
                    // With ContinueUpdateOnError, a row that fails to save is marked with a row
                    // error and the adapter goes on with the remaining rows instead of throwing.
                    rubrsyncTableAdapter.Adapter.ContinueUpdateOnError = true;

                    // Update sends inserts for the rows added with "O" and updates for rows
                    // changed to "S", according to each row's state.
                    rubrsyncTableAdapter.Adapter.Update(dataSetUser1.rubrsync);
                }
                // Only the first row with an error is logged, by name, even when several rows
                // failed.
                if (dataSetUser1.rubrsync.HasErrors)
                {
                    Program.logger.Error("Errore AggiornaDbSync Rubrica Riga in errore: " + dataSetUser1.rubrsync.Where(x => x.HasErrors == true).FirstOrDefault().db_runome);
                }

                using (odbcConnectionDati = new OdbcConnection(GUtils.GetConnectionString(percorsoQuaderno + "DATI", true, true, false)))
                {


                    AgendaSync.DataSetDatiTableAdapters.fornsyncTableAdapter fornsyncTableAdapter = new AgendaSync.DataSetDatiTableAdapters.fornsyncTableAdapter();
                    fornsyncTableAdapter.Connection = odbcConnectionDati;
                    fornsyncTableAdapter.Adapter.ContinueUpdateOnError = true;
                    // Same handling as for rubrsync: failing rows are marked and skipped, and the
                    // rest are saved.
                    fornsyncTableAdapter.Adapter.Update(dataSetDati1.fornsync);


                }
                if (dataSetDati1.fornsync.HasErrors)
                {
                    // Supplier rows with errors are reported by code, and again only the first one
                    // is logged.
                    Program.logger.Error("Errore AggiornaDbSync Fornitori Riga in errore: " + dataSetDati1.fornsync.Where(x => x.HasErrors == true).FirstOrDefault().db_code);
                }

                // A separate connection to DATI is opened for pazisync, so the supplier and
                // patient saves do not share a connection.
                using (odbcConnectionDati = new OdbcConnection(GUtils.GetConnectionString(percorsoQuaderno + "DATI", true, true, false)))
                {

                    AgendaSync.DataSetDatiTableAdapters.pazisyncTableAdapter pazisyncTableAdapter = new AgendaSync.DataSetDatiTableAdapters.pazisyncTableAdapter();
                    pazisyncTableAdapter.Connection = odbcConnectionDati;
                    pazisyncTableAdapter.Adapter.ContinueUpdateOnError = true;
                    pazisyncTableAdapter.Adapter.Update(dataSetDati1.pazisync);


                }
                if (dataSetDati1.pazisync.HasErrors)
                {
                    // Only the first patient link row with an error is logged, identified by its
                    // code.
                    Program.logger.Error("Errore AggiornaDbSync Pazienti Riga in errore: " + dataSetDati1.pazisync.Where(x => x.HasErrors == true).FirstOrDefault().db_code);
                }
            }
            catch (Exception ex)
            {
                // Reached for failures that ContinueUpdateOnError does not absorb, such as a
                // connection that cannot be opened. The exception is logged and rethrown, so any
                // table not yet saved stays unsaved.
                Program.logger.Error("Errore AggiornaDbSync " + ex.Message);

                throw ex;
            }
        }
        #endregion Aggiornamenti DB

    }
}
