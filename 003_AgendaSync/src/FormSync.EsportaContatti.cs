/*
 * Pushes one configured user's pending contact changes to Google Contacts through the People API,
 * covering patients, suppliers and address-book entries, each enabled by its own flag on the user
 * row. For each kind, one pass creates rows with a blank control marker and updates rows marked
 * "M", and a second pass deletes rows marked "D" online and queues them in deletedRows. Each
 * Execute call is preceded by ControlloQuotaPeople, which shares one timestamp by reference across
 * the whole run. Resource names of newly created contacts are then added to the user's contact
 * group in batches of 50. Finally the queued rows are deleted locally and AggiornaDbSync is
 * called.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Google.Apis.Auth.OAuth2;
using Google.Apis.PeopleService.v1;
using Google.Apis.PeopleService.v1.Data;
using Google.Apis.Util.Store;

namespace AgendaSync
{
    public partial class FormSync : Form
    {
        /// <summary>
        /// Selects rows by the user's email and idgruppo, trimmed on both sides, so a row stored
        /// with trailing spaces still matches. A failure on one row is caught inside its loop,
        /// counted in errIns, errMod or errCanc, and reported; the loop then moves on, so one bad
        /// contact does not stop the rest.
        /// </summary>
        private void EsportaContatti(DataSetConfig.UtentiRow ur)
        {
            // Passed by ref to every ControlloQuotaPeople call, so that method can read and
            // replace it, and one timestamp is carried across all requests of this run rather than
            // restarting per row.
            DateTime timeRichiesta = DateTime.Now;
            Person person;
            List<Name> names;
            Name name;
            UserDefined userDefined;
            EmailAddress emailAddress;
            PhoneNumber phoneNumber;
            List<PhoneNumber> phoneNumbers;
            Birthday birthday;
            Google.Apis.PeopleService.v1.Data.Date date;
            Address address;
            Biography biography;
            // Holds the resource names returned by CreateContact for all three kinds together.
            // Updated and deleted contacts are not added, so only contacts created in this run are
            // later put into the user's contact group.
            List<string> resourceNames = new List<string>();
            // Patients are exported only when esppazienti is set on the user row.
            if (ur.esppazienti)
            {
                // Takes rows that are new (blank or whitespace marker) or modified ("M"). Rows
                // marked "D" are left for the second loop, so deletions run after all creates and
                // updates of this kind.
                foreach (DataSetDati.pazisyncRow pazienteRow in dataSetDati1.pazisync.Where(x => x.email.Trim() == ur.email.Trim() && x.id_gruppo.Trim() == ur.idgruppo.Trim() && (string.IsNullOrWhiteSpace(x.controllo) || x.controllo == "M")))
                {
                    // The try covers building the Person as well as the API calls, so an exception
                    // while reading a column or splitting the name is counted as an insert or
                    // update error like an API failure.
                    try
                    {
                        // A new row starts from an empty Person; a modified row replaces it with
                        // the server copy below.
                        person = new Person();
                        if (pazienteRow.controllo == "M")
                        {
                            // For "M" the existing contact is fetched first and the update is
                            // built on top of the returned object, so the Person sent to
                            // UpdateContact carries the server's metadata instead of being a bare
                            // new object. Only names are requested because every field in the
                            // update mask is set again below.
                            ControlloQuotaPeople(ref timeRichiesta, true);
                            getPeopleRequest = peopleService.People.Get(pazienteRow.resourceName);
                            getPeopleRequest.PersonFields = "names";
                            person = getPeopleRequest.Execute();
                        }
                        names = new List<Name>();
                        name = new Name();
                        // Element 0 of the array becomes GivenName and element 1 FamilyName; an
                        // array with fewer than two elements throws here and the row is counted as
                        // an error in the catch.
                        string[] nominativo = GUtils.DividiCognomeNome(pazienteRow.db_panome);
                        name.GivenName = nominativo[0];
                        name.FamilyName = nominativo[1];
                        names.Add(name);
                        // The names list is replaced as a whole, so on a modified contact the
                        // fetched names are overwritten by the single name built here.
                        person.Names = names;
                        // Two user-defined entries are attached: QE set to PAZIENTE and QEDBCODE
                        // set to db_code.
                        person.UserDefined = new List<UserDefined>();
                        userDefined = new UserDefined();
                        userDefined.Key = "QE";
                        userDefined.Value = "PAZIENTE";
                        person.UserDefined.Add(userDefined);
                        userDefined = new UserDefined();
                        userDefined.Key = "QEDBCODE";
                        userDefined.Value = pazienteRow.db_code;
                        person.UserDefined.Add(userDefined);
                        // An email entry is added only when db_paemail is non-empty after
                        // trimming; otherwise EmailAddresses is left as it is on the Person.
                        if (!string.IsNullOrEmpty(pazienteRow.db_paemail.Trim()))
                        {
                            person.EmailAddresses = new List<EmailAddress>();
                            emailAddress = new EmailAddress();
                            emailAddress.Value = pazienteRow.db_paemail.Trim();
                            person.EmailAddresses.Add(emailAddress);
                        }
                        // Up to six phone columns map to fixed type labels in order: db_patelef
                        // home, db_pacellu mobile, db_paultel work, db_paulte1 homeSecond,
                        // db_paulte2 mobileSecond, db_paulte3 workSecond. Example: only db_patelef
                        // "0123" and db_pacellu "333" filled gives two entries, home and mobile;
                        // blank columns add nothing.
                        phoneNumbers = new List<PhoneNumber>();
                        if (!string.IsNullOrEmpty(pazienteRow.db_patelef.Trim()))
                        {
                            phoneNumber = new PhoneNumber();
                            phoneNumber.Value = pazienteRow.db_patelef.Trim();
                            phoneNumber.Type = "home";
                            phoneNumbers.Add(phoneNumber);
                        }
                        if (!string.IsNullOrEmpty(pazienteRow.db_pacellu.Trim()))
                        {
                            phoneNumber = new PhoneNumber();
                            phoneNumber.Value = pazienteRow.db_pacellu.Trim();
                            phoneNumber.Type = "mobile";
                            phoneNumbers.Add(phoneNumber);
                        }
                        if (!string.IsNullOrEmpty(pazienteRow.db_paultel.Trim()))
                        {
                            phoneNumber = new PhoneNumber();
                            phoneNumber.Value = pazienteRow.db_paultel.Trim();
                            phoneNumber.Type = "work";
                            phoneNumbers.Add(phoneNumber);
                        }
                        if (!string.IsNullOrEmpty(pazienteRow.db_paulte1.Trim()))
                        {
                            phoneNumber = new PhoneNumber();
                            phoneNumber.Value = pazienteRow.db_paulte1.Trim();
                            phoneNumber.Type = "homeSecond";
                            phoneNumbers.Add(phoneNumber);
                        }
                        if (!string.IsNullOrEmpty(pazienteRow.db_paulte2.Trim()))
                        {
                            phoneNumber = new PhoneNumber();
                            phoneNumber.Value = pazienteRow.db_paulte2.Trim();
                            phoneNumber.Type = "mobileSecond";
                            phoneNumbers.Add(phoneNumber);
                        }
                        if (!string.IsNullOrEmpty(pazienteRow.db_paulte3.Trim()))
                        {
                            phoneNumber = new PhoneNumber();
                            phoneNumber.Value = pazienteRow.db_paulte3.Trim();
                            phoneNumber.Type = "workSecond";
                            phoneNumbers.Add(phoneNumber);
                        }
                        // The list is attached only when it has at least one number, so a row with
                        // every phone column blank leaves PhoneNumbers unset.
                        if (phoneNumbers.Count > 0) { person.PhoneNumbers = phoneNumbers; }
                        // nullDatetime is the value compared to tell an empty birth date; any
                        // other value is split into day, month and year from its Date part.
                        // Example: 1980-03-15 14:30 gives Day 15, Month 3, Year 1980, and the time
                        // is dropped.
                        if (pazienteRow.db_padanas != nullDatetime)
                        {
                            person.Birthdays = new List<Birthday>();
                            birthday = new Birthday();
                            date = new Google.Apis.PeopleService.v1.Data.Date();
                            date.Day = pazienteRow.db_padanas.Date.Day;
                            date.Month = pazienteRow.db_padanas.Date.Month;
                            date.Year = pazienteRow.db_padanas.Date.Year;
                            birthday.Date = date;
                            person.Birthdays.Add(birthday);
                        }
                        // One address is attached for every row, even when street, city and postal
                        // code are all blank after trimming.
                        person.Addresses = new List<Address>();
                        address = new Address();
                        address.StreetAddress = pazienteRow.db_paindir.Trim();
                        address.City = pazienteRow.db_pacitta.Trim();
                        address.PostalCode = pazienteRow.db_pacap.Trim();
                        person.Addresses.Add(address);
                        // noteContatti decides whether db_note is exported as the contact's
                        // biography.
                        if (noteContatti)
                        {
                            person.Biographies = new List<Biography>();
                            biography = new Biography();
                            biography.Value = pazienteRow.db_note.Trim();
                            person.Biographies.Add(biography);
                        }
                        // A blank marker means the contact does not exist online yet. The Person
                        // returned by CreateContact replaces the local one so its server-assigned
                        // ResourceName can be kept for the group step.
                        if (string.IsNullOrWhiteSpace(pazienteRow.controllo))
                        {
                            ControlloQuotaPeople(ref timeRichiesta, true);
                            person = peopleService.People.CreateContact(person).Execute();
                            resourceNames.Add(person.ResourceName);
                            apInseritiOn++;
                            // percentuale is passed to ReportProgress and then incremented, so
                            // each reported step gets the next value in one running count shared
                            // by all loops of this method.
                            bgWorkerContatti.ReportProgress(percentuale++, string.Format("Contatto inserito online: {0} ", pazienteRow.db_panome.Trim()));
                        }
                        else if (pazienteRow.controllo == "M")
                        {
                            ControlloQuotaPeople(ref timeRichiesta, true);
                            // The row's stored resourceName identifies the contact to overwrite.
                            updPeopleRequest = peopleService.People.UpdateContact(person, pazienteRow.resourceName);
                            // Only the fields listed in UpdatePersonFields are written by the
                            // update. userDefined is not listed, so the QE and QEDBCODE entries
                            // set on the Person are not sent for modified contacts.
                            updPeopleRequest.UpdatePersonFields = "names,phoneNumbers,emailAddresses,birthdays,addresses,biographies";
                            person = updPeopleRequest.Execute();
                            apModificatiOn++;
                            bgWorkerContatti.ReportProgress(percentuale++, string.Format("Contatto modificato online: {0} ", pazienteRow.db_panome.Trim()));
                        }
                    }
                    catch (Exception ex)
                    {
                        // The marker tells whether the failed row was an insert or an update,
                        // choosing errIns or errMod. The message is reported after the error line
                        // using the same progress value, and the one-second pause runs before the
                        // next row is attempted.
                        if (string.IsNullOrWhiteSpace(pazienteRow.controllo))
                        {
                            errIns++;
                            bgWorkerContatti.ReportProgress(percentuale++, string.Format("Errore inserimento contatto online: {0} ", pazienteRow.db_panome.Trim()));
                            bgWorkerContatti.ReportProgress(percentuale, ex.Message);
                            System.Threading.Thread.Sleep(1000);
                        }
                        else if (pazienteRow.controllo == "M")
                        {
                            errMod++;
                            bgWorkerContatti.ReportProgress(percentuale++, string.Format("Errore modifica contatto online: {0} ", pazienteRow.db_panome.Trim()));
                            bgWorkerContatti.ReportProgress(percentuale, ex.Message);
                            System.Threading.Thread.Sleep(1000);
                        }
                    }
                }
                // Second pass over the same table, for rows marked "D" only.
                foreach (DataSetDati.pazisyncRow pazienteRow in dataSetDati1.pazisync.Where(x => x.email.Trim() == ur.email.Trim() && x.id_gruppo.Trim() == ur.idgruppo.Trim() && x.controllo == "D"))
                {
                    try
                    {
                        ControlloQuotaPeople(ref timeRichiesta, true);
                        // The contact is removed online first, and only on success is the row
                        // queued; a failed delete leaves the local row as it is, still marked "D".
                        peopleService.People.DeleteContact(pazienteRow.resourceName).Execute();
                        // Rows are queued instead of deleted at once because DataRow.Delete while
                        // the Where query is still enumerating the table would change the table
                        // under the enumeration; deletion happens after all loops end.
                        deletedRows.Add(pazienteRow);
                        apCancellatiOn++;
                        bgWorkerContatti.ReportProgress(percentuale++, string.Format("Contatto cancellato online: {0} ", pazienteRow.db_panome.Trim()));
                    }
                    catch (Exception ex)
                    {
                        errCanc++;
                        bgWorkerContatti.ReportProgress(percentuale++, string.Format("Errore cancellazione contatto online: {0} ", pazienteRow.db_panome.Trim()));
                        bgWorkerContatti.ReportProgress(percentuale, ex.Message);
                        System.Threading.Thread.Sleep(1000);
                    }
                }
            }
            // Suppliers follow the same create, update and delete flow, with the QE tag FORNITORE,
            // three phone columns and no birthday.
            if (ur.espfornitori)
            {
                foreach (DataSetDati.fornsyncRow fornitoreRow in dataSetDati1.fornsync.Where(x => x.email.Trim() == ur.email.Trim() && x.id_gruppo.Trim() == ur.idgruppo.Trim() && (string.IsNullOrWhiteSpace(x.controllo) || x.controllo == "M")))
                {
                    try
                    {
                        // New suppliers start from an empty Person; modified ones are replaced
                        // with the fetched server copy below.
                        person = new Person();
                        if (fornitoreRow.controllo == "M")
                        {
                            ControlloQuotaPeople(ref timeRichiesta, true);
                            getPeopleRequest = peopleService.People.Get(fornitoreRow.resourceName);
                            getPeopleRequest.PersonFields = "names";
                            person = getPeopleRequest.Execute();
                        }
                        names = new List<Name>();
                        name = new Name();
                        // As for patients, element 0 is used as GivenName and element 1 as
                        // FamilyName.
                        string[] nominativo = GUtils.DividiCognomeNome(fornitoreRow.db_fonome);
                        name.GivenName = nominativo[0];
                        name.FamilyName = nominativo[1];
                        names.Add(name);
                        person.Names = names;
                        person.UserDefined = new List<UserDefined>();
                        userDefined = new UserDefined();
                        userDefined.Key = "QE";
                        userDefined.Value = "FORNITORE";
                        person.UserDefined.Add(userDefined);
                        userDefined = new UserDefined();
                        userDefined.Key = "QEDBCODE";
                        userDefined.Value = fornitoreRow.db_code;
                        person.UserDefined.Add(userDefined);
                        if (!string.IsNullOrEmpty(fornitoreRow.db_foemail.Trim()))
                        {
                            person.EmailAddresses = new List<EmailAddress>();
                            emailAddress = new EmailAddress();
                            emailAddress.Value = fornitoreRow.db_foemail.Trim();
                            person.EmailAddresses.Add(emailAddress);
                        }
                        phoneNumbers = new List<PhoneNumber>();
                        // Phone columns map in order: db_fotelef home, db_focellu mobile, db_fofax
                        // workFax; blank columns add nothing.
                        if (!string.IsNullOrEmpty(fornitoreRow.db_fotelef.Trim()))
                        {
                            phoneNumber = new PhoneNumber();
                            phoneNumber.Value = fornitoreRow.db_fotelef.Trim();
                            phoneNumber.Type = "home";
                            phoneNumbers.Add(phoneNumber);
                        }
                        if (!string.IsNullOrEmpty(fornitoreRow.db_focellu.Trim()))
                        {
                            phoneNumber = new PhoneNumber();
                            phoneNumber.Value = fornitoreRow.db_focellu.Trim();
                            phoneNumber.Type = "mobile";
                            phoneNumbers.Add(phoneNumber);
                        }
                        if (!string.IsNullOrEmpty(fornitoreRow.db_fofax.Trim()))
                        {
                            phoneNumber = new PhoneNumber();
                            phoneNumber.Value = fornitoreRow.db_fofax.Trim();
                            phoneNumber.Type = "workFax";
                            phoneNumbers.Add(phoneNumber);
                        }
                        // PhoneNumbers is set only when at least one column had a value.
                        if (phoneNumbers.Count > 0) { person.PhoneNumbers = phoneNumbers; }
                        // One address is attached even when all three fields are blank.
                        person.Addresses = new List<Address>();
                        address = new Address();
                        address.StreetAddress = fornitoreRow.db_foindir.Trim();
                        address.City = fornitoreRow.db_focitta.Trim();
                        address.PostalCode = fornitoreRow.db_focap.Trim();
                        person.Addresses.Add(address);
                        if (noteContatti)
                        {
                            person.Biographies = new List<Biography>();
                            biography = new Biography();
                            biography.Value = fornitoreRow.db_note.Trim();
                            person.Biographies.Add(biography);
                        }
                        // A blank marker creates the contact and keeps its new ResourceName for
                        // the group step.
                        if (string.IsNullOrWhiteSpace(fornitoreRow.controllo))
                        {
                            ControlloQuotaPeople(ref timeRichiesta, true);
                            person = peopleService.People.CreateContact(person).Execute();
                            resourceNames.Add(person.ResourceName);
                            apInseritiOn++;
                            bgWorkerContatti.ReportProgress(percentuale++, string.Format("Contatto inserito online: {0} ", fornitoreRow.db_fonome.Trim()));
                        }
                        else if (fornitoreRow.controllo == "M")
                        {
                            ControlloQuotaPeople(ref timeRichiesta, true);
                            updPeopleRequest = peopleService.People.UpdateContact(person, fornitoreRow.resourceName);
                            // The mask has no birthdays because suppliers never set one;
                            // userDefined is again not listed.
                            updPeopleRequest.UpdatePersonFields = "names,phoneNumbers,emailAddresses,addresses,biographies";
                            person = updPeopleRequest.Execute();
                            apModificatiOn++;
                            bgWorkerContatti.ReportProgress(percentuale++, string.Format("Contatto modificato online: {0} ", fornitoreRow.db_fonome.Trim()));
                        }
                    }
                    catch (Exception ex)
                    {
                        // Same error handling as for patients: the marker selects errIns or
                        // errMod, then a one-second pause.
                        if (string.IsNullOrWhiteSpace(fornitoreRow.controllo))
                        {
                            errIns++;
                            bgWorkerContatti.ReportProgress(percentuale++, string.Format("Errore inserimento contatto online: {0} ", fornitoreRow.db_fonome.Trim()));
                            bgWorkerContatti.ReportProgress(percentuale, ex.Message);
                            System.Threading.Thread.Sleep(1000);
                        }
                        else if (fornitoreRow.controllo == "M")
                        {
                            errMod++;
                            bgWorkerContatti.ReportProgress(percentuale++, string.Format("Errore modifica contatto online: {0} ", fornitoreRow.db_fonome.Trim()));
                            bgWorkerContatti.ReportProgress(percentuale, ex.Message);
                            System.Threading.Thread.Sleep(1000);
                        }
                    }
                }
                // Deletion pass for suppliers, run after all supplier creates and updates.
                foreach (DataSetDati.fornsyncRow fornitoreRow in dataSetDati1.fornsync.Where(x => x.email.Trim() == ur.email.Trim() && x.id_gruppo.Trim() == ur.idgruppo.Trim() && x.controllo == "D"))
                {
                    try
                    {
                        ControlloQuotaPeople(ref timeRichiesta, true);
                        peopleService.People.DeleteContact(fornitoreRow.resourceName).Execute();
                        // Queued for local deletion only after the online delete succeeded.
                        deletedRows.Add(fornitoreRow);
                        apCancellatiOn++;
                        bgWorkerContatti.ReportProgress(percentuale++, string.Format("Contatto cancellato online: {0} ", fornitoreRow.db_fonome.Trim()));
                    }
                    catch (Exception ex)
                    {
                        errCanc++;
                        bgWorkerContatti.ReportProgress(percentuale++, string.Format("Errore cancellazione contatto online: {0} ", fornitoreRow.db_fonome.Trim()));
                        bgWorkerContatti.ReportProgress(percentuale, ex.Message);
                        System.Threading.Thread.Sleep(1000);
                    }
                }
            }
            // Address-book rows come from dataSetUser1.rubrsync rather than dataSetDati1, but
            // follow the same flow.
            if (ur.esprubrica)
            {
                // Same selection rule: matching email and idgruppo, marker blank or "M".
                foreach (DataSetUser.rubrsyncRow rubricaRow in dataSetUser1.rubrsync.Where(x => x.email.Trim() == ur.email.Trim() && x.id_gruppo.Trim() == ur.idgruppo.Trim() && (string.IsNullOrWhiteSpace(x.controllo) || x.controllo == "M")))
                {
                    try
                    {
                        person = new Person();
                        // For "M" the existing contact is fetched with names only and used as the
                        // base for the update.
                        if (rubricaRow.controllo == "M")
                        {
                            ControlloQuotaPeople(ref timeRichiesta, true);
                            getPeopleRequest = peopleService.People.Get(rubricaRow.resourceName);
                            getPeopleRequest.PersonFields = "names";
                            person = getPeopleRequest.Execute();
                        }
                        names = new List<Name>();
                        name = new Name();
                        string[] nominativo = GUtils.DividiCognomeNome(rubricaRow.db_runome);
                        name.GivenName = nominativo[0];
                        name.FamilyName = nominativo[1];
                        names.Add(name);
                        person.Names = names;
                        // Only the QE entry, set to RUBRICA, is attached; these rows get no
                        // QEDBCODE.
                        person.UserDefined = new List<UserDefined>();
                        userDefined = new UserDefined();
                        userDefined.Key = "QE";
                        userDefined.Value = "RUBRICA";
                        person.UserDefined.Add(userDefined);
                        if (!string.IsNullOrEmpty(rubricaRow.db_ruemail.Trim()))
                        {
                            person.EmailAddresses = new List<EmailAddress>();
                            emailAddress = new EmailAddress();
                            emailAddress.Value = rubricaRow.db_ruemail.Trim();
                            person.EmailAddresses.Add(emailAddress);
                        }
                        phoneNumbers = new List<PhoneNumber>();
                        // Phone columns map in order: db_rutelef home, db_ru2tele mobile,
                        // db_ru3tele work, db_rufax workFax.
                        if (!string.IsNullOrEmpty(rubricaRow.db_rutelef.Trim()))
                        {
                            phoneNumber = new PhoneNumber();
                            phoneNumber.Value = rubricaRow.db_rutelef.Trim();
                            phoneNumber.Type = "home";
                            phoneNumbers.Add(phoneNumber);
                        }
                        if (!string.IsNullOrEmpty(rubricaRow.db_ru2tele.Trim()))
                        {
                            phoneNumber = new PhoneNumber();
                            phoneNumber.Value = rubricaRow.db_ru2tele.Trim();
                            phoneNumber.Type = "mobile";
                            phoneNumbers.Add(phoneNumber);
                        }
                        if (!string.IsNullOrEmpty(rubricaRow.db_ru3tele.Trim()))
                        {
                            phoneNumber = new PhoneNumber();
                            phoneNumber.Value = rubricaRow.db_ru3tele.Trim();
                            phoneNumber.Type = "work";
                            phoneNumbers.Add(phoneNumber);
                        }
                        if (!string.IsNullOrEmpty(rubricaRow.db_rufax.Trim()))
                        {
                            phoneNumber = new PhoneNumber();
                            phoneNumber.Value = rubricaRow.db_rufax.Trim();
                            phoneNumber.Type = "workFax";
                            phoneNumbers.Add(phoneNumber);
                        }
                        if (phoneNumbers.Count > 0) { person.PhoneNumbers = phoneNumbers; }
                        // One address is attached even when its fields are blank.
                        person.Addresses = new List<Address>();
                        address = new Address();
                        address.StreetAddress = rubricaRow.db_ruindir.Trim();
                        address.City = rubricaRow.db_rucitta.Trim();
                        address.PostalCode = rubricaRow.db_rucap.Trim();
                        person.Addresses.Add(address);
                        if (noteContatti)
                        {
                            person.Biographies = new List<Biography>();
                            biography = new Biography();
                            biography.Value = rubricaRow.db_note.Trim();
                            person.Biographies.Add(biography);
                        }
                        // New entries are created and their ResourceName kept for the group step.
                        if (string.IsNullOrWhiteSpace(rubricaRow.controllo))
                        {
                            ControlloQuotaPeople(ref timeRichiesta, true);
                            person = peopleService.People.CreateContact(person).Execute();
                            resourceNames.Add(person.ResourceName);
                            apInseritiOn++;
                            bgWorkerContatti.ReportProgress(percentuale++, string.Format("Contatto inserito online: {0} ", rubricaRow.db_runome.Trim()));
                        }
                        else if (rubricaRow.controllo == "M")
                        {
                            ControlloQuotaPeople(ref timeRichiesta, true);
                            updPeopleRequest = peopleService.People.UpdateContact(person, rubricaRow.resourceName);
                            // Same mask as for suppliers: no birthdays and no userDefined.
                            updPeopleRequest.UpdatePersonFields = "names,phoneNumbers,emailAddresses,addresses,biographies";
                            person = updPeopleRequest.Execute();
                            apModificatiOn++;
                            bgWorkerContatti.ReportProgress(percentuale++, string.Format("Contatto modificato online: {0} ", rubricaRow.db_runome.Trim()));
                        }
                    }
                    catch (Exception ex)
                    {
                        // The marker selects errIns or errMod; each failure is followed by a
                        // one-second pause.
                        if (string.IsNullOrWhiteSpace(rubricaRow.controllo))
                        {
                            errIns++;
                            bgWorkerContatti.ReportProgress(percentuale++, string.Format("Errore inserimento contatto online: {0} ", rubricaRow.db_runome.Trim()));
                            bgWorkerContatti.ReportProgress(percentuale, ex.Message);
                            System.Threading.Thread.Sleep(1000);
                        }
                        else if (rubricaRow.controllo == "M")
                        {
                            errMod++;
                            bgWorkerContatti.ReportProgress(percentuale++, string.Format("Errore modifica contatto online: {0} ", rubricaRow.db_runome.Trim()));
                            bgWorkerContatti.ReportProgress(percentuale, ex.Message);
                            System.Threading.Thread.Sleep(1000);
                        }
                    }
                }
                // Deletion pass for address-book rows.
                foreach (DataSetUser.rubrsyncRow rubricaRow in dataSetUser1.rubrsync.Where(x => x.email.Trim() == ur.email.Trim() && x.id_gruppo.Trim() == ur.idgruppo.Trim() && x.controllo == "D"))
                {
                    try
                    {
                        ControlloQuotaPeople(ref timeRichiesta, true);
                        peopleService.People.DeleteContact(rubricaRow.resourceName).Execute();
                        // Only successfully deleted contacts are queued for local deletion.
                        deletedRows.Add(rubricaRow);
                        apCancellatiOn++;
                        bgWorkerContatti.ReportProgress(percentuale++, string.Format("Contatto cancellato online: {0} ", rubricaRow.db_runome.Trim()));
                    }
                    catch (Exception ex)
                    {
                        errCanc++;
                        bgWorkerContatti.ReportProgress(percentuale++, string.Format("Errore cancellazione contatto online: {0} ", rubricaRow.db_runome.Trim()));
                        bgWorkerContatti.ReportProgress(percentuale, ex.Message);
                        System.Threading.Thread.Sleep(1000);
                    }
                }
            }
            // IsidgruppoNull is tested first because reading a typed DataSet column that holds
            // DBNull throws. The group step runs only when the user has a non-empty group and this
            // run created at least one contact.
            if (!ur.IsidgruppoNull() && !string.IsNullOrEmpty(ur.idgruppo) && resourceNames.Count > 0)
            {
                int cnt = resourceNames.Count;
                // Walks the collected names in steps of 50. Example: 120 names give starts 0, 50
                // and 100, with batches of 50, 50 and 20.
                for (int inizio = 0; inizio < cnt; inizio += 50)
                {
                    // Each batch gets up to three attempts (tentativo 1, 2, 3). A failure waits 1,
                    // 2 then 3 seconds before retrying; success breaks out. After the third
                    // failure the batch is skipped and those created contacts stay outside the
                    // group.
                    for (int tentativo = 1; tentativo < 4; tentativo++)
                    {
                        try
                        {
                            ModifyContactGroupMembersRequest gpRequest = new ModifyContactGroupMembersRequest();
                            // With 50 names or fewer the whole list is sent in the single
                            // iteration of the outer loop.
                            if (cnt > 50)
                            {
                                // The last batch takes only the remaining cnt - inizio names, so
                                // GetRange never reads past the end of the list.
                                if (inizio + 50 < cnt)
                                {
                                    gpRequest.ResourceNamesToAdd = resourceNames.GetRange(inizio, 50);
                                }
                                else
                                { gpRequest.ResourceNamesToAdd = resourceNames.GetRange(inizio, cnt - inizio); }
                            }
                            else { gpRequest.ResourceNamesToAdd = resourceNames; }
                            // ur.idgruppo is used directly as the contact group's resource name;
                            // the request is rebuilt on every attempt.
                            ContactGroupsResource.MembersResource.ModifyRequest request = peopleService.ContactGroups.Members.Modify(gpRequest, ur.idgruppo);
                            // The quota check sits right before Execute, so a retry also waits on
                            // it.
                            ControlloQuotaPeople(ref timeRichiesta, true);
                            request.Execute();
                        }
                        catch (Exception ex)
                        {
                            bgWorkerContatti.ReportProgress(percentuale++, "Errore API google: " + ex.Message);
                            System.Threading.Thread.Sleep(1000 * tentativo);
                            continue;
                        }
                        break;
                    }
                }
            }
            // Runs after every API call has finished; rows are deleted only from the local table
            // through DataRow.Delete.
            foreach (DataRow deletedRow in deletedRows)
            {
                deletedRow.Delete();
            }
            // Called once per user, after the local deletions, so it runs with the queued rows
            // already deleted.
            AggiornaDbSync();
        }
    }
}
