/*
 * Compares the local patient, supplier and address-book rows with their per-user sync records and
 * marks each sync record with a status code in controllo. For every category the user row enables,
 * each local row is matched to a sync record by the user's email and group plus a key. A local "D"
 * row turns its record into "D" or "R". An "S" record whose stored fields differ becomes "M" and
 * takes the new values, and a local row with no record gets a new record with status "". Records
 * marked "R" are gathered in the form's deletedRows list, the form fields pazisyncRow, fornsyncRow
 * and rubrsyncRow hold the record being handled, and errors on one row are reported through
 * bgWorkerContatti before the loop moves on.
 */
using Google.Apis.Auth.OAuth2;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Services;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net.Configuration;
using System.Windows.Forms;

namespace AgendaSync {
    public partial class FormSync : Form {

        /// <summary>
        /// Runs up to three passes in a fixed order: patients, then suppliers, then address book,
        /// each only when its flag on ur is true. With all three flags false it only resets
        /// deletedRows. Nothing is returned; the result is left in the sync tables and in
        /// deletedRows for the caller to read after this call. Only sync records whose email and
        /// group match ur are changed, so records of other users in the same tables keep their
        /// status.
        /// </summary>
        private void ConfrontoDaQuaderno(DataSetConfig.UtentiRow ur) {
            // A new list is made on each call, so rows marked "R" by an earlier call are no longer
            // listed. One list collects the rows of all three categories, which is why it holds
            // plain DataRow.
            deletedRows = new List<DataRow>();
            if (ur.esppazienti == true) {
                // The sync table is scanned linearly for every local row, so a pass costs the
                // number of local rows times the number of sync records. A record added further
                // down in this loop is visible to the later lookups of the same loop.
                foreach (DataSetDati.pazientiRow pazRow in dataSetDati1.pazienti) {
                    try {
                        // This is an exact, case-sensitive match on "D". Any other value,
                        // including an empty one, takes the else branch and is treated as a live
                        // row to compare or add.
                        if (pazRow.controllo == "D") {
                            // A sync record belongs to a patient through the user's email and
                            // group, both trimmed, plus the db_code trimmed at the end. If several
                            // records match, only the first one is used.
                            pazisyncRow = dataSetDati1.pazisync.Where(x => x.email.Trim() == ur.email.Trim() && x.id_gruppo.Trim() == ur.idgruppo.Trim() && x.db_code.TrimEnd() == pazRow.db_code.TrimEnd()).FirstOrDefault();
                            // A local "D" row with no sync record is left alone: nothing is
                            // created and nothing is collected.
                            if (pazisyncRow != null) {
                                // The record's earlier status plays no part here, so an "S", "M"
                                // or "" record is overwritten alike. A non-blank resourceName
                                // leaves the record marked "D". A null, empty or whitespace
                                // resourceName marks it "R" and also queues it in deletedRows.
                                if (!String.IsNullOrWhiteSpace(pazisyncRow.resourceName)) {
                                    pazisyncRow.controllo = "D";
                                } else {
                                    pazisyncRow.controllo = "R";
                                    // The row is only collected here, not removed from the table,
                                    // so later lookups in this call can still find it.
                                    deletedRows.Add(pazisyncRow);
                                }
                            }
                        } else {
                            pazisyncRow = dataSetDati1.pazisync.Where(x => x.email.Trim() == ur.email.Trim() && x.id_gruppo.Trim() == ur.idgruppo.Trim() && x.db_code.TrimEnd() == pazRow.db_code.TrimEnd()).FirstOrDefault();
                            // When a record is found, only the comparison below can change it. The
                            // local row itself is never written by this method.
                            if (pazisyncRow != null) {
                                // Only records in status "S" are compared. A record still "" from
                                // an earlier pass, or already "M", "D" or "R", keeps its status
                                // and its stored values even if the local row has changed.
                                // Example: two local rows share db_code "A1". The first creates a
                                // record with status "". The second finds that record and, because
                                // it is not "S", leaves it as the first row set it.
                                if (pazisyncRow.controllo == "S") {
                                    // noteContatti decides only whether db_note is part of the
                                    // comparison. When it is false, a change in the notes alone
                                    // leaves the record "S". If any other field differs, the copy
                                    // below still brings the new notes across.
                                    if (noteContatti == true) {
                                        // The chain stops at the first differing field, and which
                                        // field it is makes no difference, since every branch sets
                                        // the same "M". Strings are compared after removing
                                        // trailing spaces only, so "abc  " equals "abc" but " 12"
                                        // and "12" differ.
                                        if (pazisyncRow.db_note.TrimEnd() != pazRow.db_note.TrimEnd()) {
                                            pazisyncRow.controllo = "M";
                                        } else if (pazisyncRow.db_pacap.TrimEnd() != pazRow.db_pacap.TrimEnd()) {
                                            pazisyncRow.controllo = "M";
                                        } else if (pazisyncRow.db_pacellu.TrimEnd() != pazRow.db_pacellu.TrimEnd()) {
                                            pazisyncRow.controllo = "M";
                                        } else if (pazisyncRow.db_pacitta.TrimEnd() != pazRow.db_pacitta.TrimEnd()) {
                                            pazisyncRow.controllo = "M";
                                        } else if (pazisyncRow.db_padanas != pazRow.db_padanas) {
                                            pazisyncRow.controllo = "M";
                                        } else if (pazisyncRow.db_paemail.TrimEnd() != pazRow.db_paemail.TrimEnd()) {
                                            pazisyncRow.controllo = "M";
                                        } else if (pazisyncRow.db_paindir.TrimEnd() != pazRow.db_paindir.TrimEnd()) {
                                            pazisyncRow.controllo = "M";
                                        } else if (pazisyncRow.db_panome.TrimEnd() != pazRow.db_panome.TrimEnd()) {
                                            pazisyncRow.controllo = "M";
                                        } else if (pazisyncRow.db_paprovi.TrimEnd() != pazRow.db_paprovi.TrimEnd()) {
                                            pazisyncRow.controllo = "M";
                                        } else if (pazisyncRow.db_patelef.TrimEnd() != pazRow.db_patelef.TrimEnd()) {
                                            pazisyncRow.controllo = "M";
                                        } else if (pazisyncRow.db_paulte1.TrimEnd() != pazRow.db_paulte1.TrimEnd()) {
                                            pazisyncRow.controllo = "M";
                                        } else if (pazisyncRow.db_paulte2.TrimEnd() != pazRow.db_paulte2.TrimEnd()) {
                                            pazisyncRow.controllo = "M";
                                        } else if (pazisyncRow.db_paulte3.TrimEnd() != pazRow.db_paulte3.TrimEnd()) {
                                            pazisyncRow.controllo = "M";
                                        } else if (pazisyncRow.db_paultel.TrimEnd() != pazRow.db_paultel.TrimEnd()) {
                                            pazisyncRow.controllo = "M";
                                        }
                                    } else {
                                        // This is the same field list as above, without db_note.
                                        if (pazisyncRow.db_pacap.TrimEnd() != pazRow.db_pacap.TrimEnd()) {
                                            pazisyncRow.controllo = "M";
                                        } else if (pazisyncRow.db_pacellu.TrimEnd() != pazRow.db_pacellu.TrimEnd()) {
                                            pazisyncRow.controllo = "M";
                                        } else if (pazisyncRow.db_pacitta.TrimEnd() != pazRow.db_pacitta.TrimEnd()) {
                                            pazisyncRow.controllo = "M";
                                        } else if (pazisyncRow.db_padanas != pazRow.db_padanas) {
                                            pazisyncRow.controllo = "M";
                                        } else if (pazisyncRow.db_paemail.TrimEnd() != pazRow.db_paemail.TrimEnd()) {
                                            pazisyncRow.controllo = "M";
                                        } else if (pazisyncRow.db_paindir.TrimEnd() != pazRow.db_paindir.TrimEnd()) {
                                            pazisyncRow.controllo = "M";
                                        } else if (pazisyncRow.db_panome.TrimEnd() != pazRow.db_panome.TrimEnd()) {
                                            pazisyncRow.controllo = "M";
                                        } else if (pazisyncRow.db_paprovi.TrimEnd() != pazRow.db_paprovi.TrimEnd()) {
                                            pazisyncRow.controllo = "M";
                                        } else if (pazisyncRow.db_patelef.TrimEnd() != pazRow.db_patelef.TrimEnd()) {
                                            pazisyncRow.controllo = "M";
                                        } else if (pazisyncRow.db_paulte1.TrimEnd() != pazRow.db_paulte1.TrimEnd()) {
                                            pazisyncRow.controllo = "M";
                                        } else if (pazisyncRow.db_paulte2.TrimEnd() != pazRow.db_paulte2.TrimEnd()) {
                                            pazisyncRow.controllo = "M";
                                        } else if (pazisyncRow.db_paulte3.TrimEnd() != pazRow.db_paulte3.TrimEnd()) {
                                            pazisyncRow.controllo = "M";
                                        } else if (pazisyncRow.db_paultel.TrimEnd() != pazRow.db_paultel.TrimEnd()) {
                                            pazisyncRow.controllo = "M";
                                        }
                                    }
                                    // controllo was "S" on entry to this block, so "M" here can
                                    // only come from a difference found just above. All compared
                                    // fields and db_note are then overwritten with the local
                                    // values, trimmed at the end, so the stored values match the
                                    // local row. While the record stays "M", later passes skip the
                                    // comparison altogether.
                                    if (pazisyncRow.controllo == "M") {
                                        // If a copy throws partway, the catch below reports the
                                        // row, and the record keeps "M" with only some of its
                                        // fields updated.
                                        pazisyncRow.db_note = pazRow.db_note.TrimEnd();
                                        pazisyncRow.db_pacap = pazRow.db_pacap.TrimEnd();
                                        pazisyncRow.db_pacellu = pazRow.db_pacellu.TrimEnd();
                                        pazisyncRow.db_pacitta = pazRow.db_pacitta.TrimEnd();
                                        pazisyncRow.db_padanas = pazRow.db_padanas;
                                        pazisyncRow.db_paemail = pazRow.db_paemail.TrimEnd();
                                        pazisyncRow.db_paindir = pazRow.db_paindir.TrimEnd();
                                        pazisyncRow.db_panome = pazRow.db_panome.TrimEnd();
                                        pazisyncRow.db_paprovi = pazRow.db_paprovi.TrimEnd();
                                        pazisyncRow.db_patelef = pazRow.db_patelef.TrimEnd();
                                        pazisyncRow.db_paulte1 = pazRow.db_paulte1.TrimEnd();
                                        pazisyncRow.db_paulte2 = pazRow.db_paulte2.TrimEnd();
                                        pazisyncRow.db_paulte3 = pazRow.db_paulte3.TrimEnd();
                                        pazisyncRow.db_paultel = pazRow.db_paultel.TrimEnd();
                                    }
                                }
                            } else {
                                // A local row with no record gets a new one for this user and
                                // group. email and idgruppo are stored as ur holds them,
                                // untrimmed; later lookups still find the record because they trim
                                // both sides.
                                pazisyncRow                 = dataSetDati1.pazisync.NewpazisyncRow();
                                pazisyncRow.email           = ur.email;
                                pazisyncRow.id_gruppo       = ur.idgruppo;
                                // Status "" marks a record that is not "S", so later passes
                                // neither compare nor update it until its status changes.
                                pazisyncRow.controllo = "";
                                // db_code is stored trimmed at the end, as the lookup compares
                                // it, so a local code with trailing spaces matches its own record
                                // on the next pass.
                                pazisyncRow.db_code = pazRow.db_code.TrimEnd();
                                pazisyncRow.db_note = pazRow.db_note.TrimEnd();
                                pazisyncRow.db_pacap = pazRow.db_pacap.TrimEnd();
                                pazisyncRow.db_pacellu = pazRow.db_pacellu.TrimEnd();
                                pazisyncRow.db_pacitta = pazRow.db_pacitta.TrimEnd();
                                pazisyncRow.db_padanas = pazRow.db_padanas;
                                pazisyncRow.db_paemail = pazRow.db_paemail.TrimEnd();
                                pazisyncRow.db_paindir = pazRow.db_paindir.TrimEnd();
                                pazisyncRow.db_panome = pazRow.db_panome.TrimEnd();
                                pazisyncRow.db_paprovi = pazRow.db_paprovi.TrimEnd();
                                pazisyncRow.db_patelef = pazRow.db_patelef.TrimEnd();
                                pazisyncRow.db_paulte1 = pazRow.db_paulte1.TrimEnd();
                                pazisyncRow.db_paulte2 = pazRow.db_paulte2.TrimEnd();
                                pazisyncRow.db_paulte3 = pazRow.db_paulte3.TrimEnd();
                                pazisyncRow.db_paultel = pazRow.db_paultel.TrimEnd();
                                // The row enters the table only here, after all fields are set. If
                                // any copy above throws, the new row never reaches the table, and
                                // the next call tries to create it again.
                                dataSetDati1.pazisync.AddpazisyncRow(pazisyncRow);
                            }
                        }
                    } catch (Exception ex) {
                        // percentuale is post-incremented: the row name is reported at the current
                        // value and the exception message at the value one higher, and the counter
                        // stays raised for later reports. The loop then goes on with the next row,
                        // so one bad row does not stop the pass.
                        bgWorkerContatti.ReportProgress(this.percentuale++, string.Format("Errore controllo pazienti: {0} ", pazRow.db_panome.Trim()));
                        bgWorkerContatti.ReportProgress(this.percentuale, ex.Message);
                    }
                }
            }
            // Suppliers follow the same rules as patients: the lookup uses email, group and
            // db_code trimmed at the end, only "S" records are compared, and new records start as "".
            if (ur.espfornitori == true) {
                foreach (DataSetDati.fornitorRow forRow in dataSetDati1.fornitor) {
                    try {
                        if (forRow.controllo == "D") {
                            fornsyncRow = dataSetDati1.fornsync.Where(x => x.email.Trim() == ur.email.Trim() && x.id_gruppo.Trim() == ur.idgruppo.Trim() && x.db_code.TrimEnd() == forRow.db_code.TrimEnd()).FirstOrDefault();
                            if (fornsyncRow != null) {
                                if (!String.IsNullOrWhiteSpace(fornsyncRow.resourceName)) {
                                    fornsyncRow.controllo = "D";
                                } else {
                                    fornsyncRow.controllo = "R";
                                    deletedRows.Add(fornsyncRow);
                                }
                            }
                        } else {
                            fornsyncRow = dataSetDati1.fornsync.Where(x => x.email.Trim() == ur.email.Trim() && x.id_gruppo.Trim() == ur.idgruppo.Trim() && x.db_code.TrimEnd() == forRow.db_code.TrimEnd()).FirstOrDefault();
                            if (fornsyncRow != null) {
                                // As with patients, only "S" records are compared, and a record in
                                // any other status keeps its stored values.
                                if (fornsyncRow.controllo == "S") {
                                    if (noteContatti == true) {
                                        // With noteContatti true, db_note is compared first. The
                                        // other nine fields are the same in both branches.
                                        if (fornsyncRow.db_note.TrimEnd() != forRow.db_note.TrimEnd()) {
                                            fornsyncRow.controllo = "M";
                                        } else if (fornsyncRow.db_focap.TrimEnd() != forRow.db_focap.TrimEnd()) {
                                            fornsyncRow.controllo = "M";
                                        } else if (fornsyncRow.db_focellu.TrimEnd() != forRow.db_focellu.TrimEnd()) {
                                            fornsyncRow.controllo = "M";
                                        } else if (fornsyncRow.db_focitta.TrimEnd() != forRow.db_focitta.TrimEnd()) {
                                            fornsyncRow.controllo = "M";
                                        } else if (fornsyncRow.db_foemail.TrimEnd() != forRow.db_foemail.TrimEnd()) {
                                            fornsyncRow.controllo = "M";
                                        } else if (fornsyncRow.db_fofax.TrimEnd() != forRow.db_fofax.TrimEnd()) {
                                            fornsyncRow.controllo = "M";
                                        } else if (fornsyncRow.db_foindir.TrimEnd() != forRow.db_foindir.TrimEnd()) {
                                            fornsyncRow.controllo = "M";
                                        } else if (fornsyncRow.db_fonome.TrimEnd() != forRow.db_fonome.TrimEnd()) {
                                            fornsyncRow.controllo = "M";
                                        } else if (fornsyncRow.db_foprovi.TrimEnd() != forRow.db_foprovi.TrimEnd()) {
                                            fornsyncRow.controllo = "M";
                                        } else if (fornsyncRow.db_fotelef.TrimEnd() != forRow.db_fotelef.TrimEnd()) {
                                            fornsyncRow.controllo = "M";
                                        }
                                    } else {
                                        // These are the same nine fields, without db_note.
                                        if (fornsyncRow.db_focap.TrimEnd() != forRow.db_focap.TrimEnd()) {
                                            fornsyncRow.controllo = "M";
                                        } else if (fornsyncRow.db_focellu.TrimEnd() != forRow.db_focellu.TrimEnd()) {
                                            fornsyncRow.controllo = "M";
                                        } else if (fornsyncRow.db_focitta.TrimEnd() != forRow.db_focitta.TrimEnd()) {
                                            fornsyncRow.controllo = "M";
                                        } else if (fornsyncRow.db_foemail.TrimEnd() != forRow.db_foemail.TrimEnd()) {
                                            fornsyncRow.controllo = "M";
                                        } else if (fornsyncRow.db_fofax.TrimEnd() != forRow.db_fofax.TrimEnd()) {
                                            fornsyncRow.controllo = "M";
                                        } else if (fornsyncRow.db_foindir.TrimEnd() != forRow.db_foindir.TrimEnd()) {
                                            fornsyncRow.controllo = "M";
                                        } else if (fornsyncRow.db_fonome.TrimEnd() != forRow.db_fonome.TrimEnd()) {
                                            fornsyncRow.controllo = "M";
                                        } else if (fornsyncRow.db_foprovi.TrimEnd() != forRow.db_foprovi.TrimEnd()) {
                                            fornsyncRow.controllo = "M";
                                        } else if (fornsyncRow.db_fotelef.TrimEnd() != forRow.db_fotelef.TrimEnd()) {
                                            fornsyncRow.controllo = "M";
                                        }
                                    }
                                    // db_focodfi, db_fopaiva and db_fosito are copied on "M" but
                                    // are not part of the comparison above. A change in only those
                                    // fields therefore leaves the record "S"; they are refreshed
                                    // only when a compared field also differs.
                                    if (fornsyncRow.controllo == "M") {
                                        fornsyncRow.db_note = forRow.db_note.TrimEnd();
                                        fornsyncRow.db_focap = forRow.db_focap.TrimEnd();
                                        fornsyncRow.db_focellu = forRow.db_focellu.TrimEnd();
                                        fornsyncRow.db_focitta = forRow.db_focitta.TrimEnd();
                                        fornsyncRow.db_focodfi = forRow.db_focodfi.TrimEnd();
                                        fornsyncRow.db_foemail = forRow.db_foemail.TrimEnd();
                                        fornsyncRow.db_fofax = forRow.db_fofax.TrimEnd();
                                        fornsyncRow.db_foindir = forRow.db_foindir.TrimEnd();
                                        fornsyncRow.db_fonome = forRow.db_fonome.TrimEnd();
                                        fornsyncRow.db_fopaiva = forRow.db_fopaiva.TrimEnd();
                                        fornsyncRow.db_foprovi = forRow.db_foprovi.TrimEnd();
                                        fornsyncRow.db_fosito = forRow.db_fosito.TrimEnd();
                                        fornsyncRow.db_fotelef = forRow.db_fotelef.TrimEnd();
                                    }
                                }
                            } else {
                                // New supplier records also take the three fields that the
                                // comparison skips, so they start with every copied field filled
                                // from the local row.
                                fornsyncRow                 = dataSetDati1.fornsync.NewfornsyncRow();
                                fornsyncRow.email           = ur.email;
                                fornsyncRow.id_gruppo       = ur.idgruppo;
                                fornsyncRow.controllo = "";
                                fornsyncRow.db_code = forRow.db_code.TrimEnd();
                                fornsyncRow.db_note = forRow.db_note.TrimEnd();
                                fornsyncRow.db_focap = forRow.db_focap.TrimEnd();
                                fornsyncRow.db_focellu = forRow.db_focellu.TrimEnd();
                                fornsyncRow.db_focitta = forRow.db_focitta.TrimEnd();
                                fornsyncRow.db_focodfi = forRow.db_focodfi.TrimEnd();
                                fornsyncRow.db_foemail = forRow.db_foemail.TrimEnd();
                                fornsyncRow.db_fofax = forRow.db_fofax.TrimEnd();
                                fornsyncRow.db_foindir = forRow.db_foindir.TrimEnd();
                                fornsyncRow.db_fonome = forRow.db_fonome.TrimEnd();
                                fornsyncRow.db_fopaiva = forRow.db_fopaiva.TrimEnd();
                                fornsyncRow.db_foprovi = forRow.db_foprovi.TrimEnd();
                                fornsyncRow.db_fosito = forRow.db_fosito.TrimEnd();
                                fornsyncRow.db_fotelef = forRow.db_fotelef.TrimEnd();
                                dataSetDati1.fornsync.AddfornsyncRow(fornsyncRow);
                            }
                        }
                    } catch (Exception ex) {
                        // This is reported the same way as patient errors, but with the supplier
                        // name. The same counter keeps rising across all three passes.
                        bgWorkerContatti.ReportProgress(this.percentuale++, string.Format("Errore controllo fornitori: {0} ", forRow.db_fonome.Trim()));
                        bgWorkerContatti.ReportProgress(this.percentuale, ex.Message);
                    }
                }
            }
            // Address-book rows come from dataSetUser1 instead of dataSetDati1, and they are keyed
            // by name instead of db_code.
            if (ur.esprubrica == true) {
                // This pass only edits the rubrsync table; the rubrica rows are read and never
                // changed.
                foreach (DataSetUser.rubricaRow rubRow in dataSetUser1.rubrica) {
                    try {
                        if (rubRow.controllo == "D") {
                            // The key is db_runome trimmed on both sides and upper-cased, so "abc
                            // " and " ABC" reach the same record. Two entries whose names differ
                            // only in case or surrounding spaces therefore share one record, and
                            // only the first match is used.
                            rubrsyncRow = dataSetUser1.rubrsync.Where(x => x.email.Trim() == ur.email.Trim() && x.id_gruppo.Trim() == ur.idgruppo.Trim() && x.db_runome.Trim().ToUpper() == rubRow.db_runome.Trim().ToUpper()).FirstOrDefault();
                            if (rubrsyncRow != null) {
                                if (!String.IsNullOrWhiteSpace(rubrsyncRow.resourceName)) {
                                    rubrsyncRow.controllo = "D";
                                } else {
                                    rubrsyncRow.controllo = "R";
                                    deletedRows.Add(rubrsyncRow);
                                }
                            }
                        } else {
                            rubrsyncRow = dataSetUser1.rubrsync.Where(x => x.email.Trim() == ur.email.Trim() && x.id_gruppo.Trim() == ur.idgruppo.Trim() && x.db_runome.Trim().ToUpper() == rubRow.db_runome.Trim().ToUpper()).FirstOrDefault();
                            if (rubrsyncRow != null) {
                                // Only "S" records are compared, as in the other two passes.
                                if (rubrsyncRow.controllo == "S") {
                                    if (noteContatti == true) {
                                        if (rubrsyncRow.db_note.TrimEnd() != rubRow.db_note.TrimEnd()) {
                                            rubrsyncRow.controllo = "M";
                                        } else if (rubrsyncRow.db_ru2tele.TrimEnd() != rubRow.db_ru2tele.TrimEnd()) {
                                            rubrsyncRow.controllo = "M";
                                        } else if (rubrsyncRow.db_ru3tele.TrimEnd() != rubRow.db_ru3tele.TrimEnd()) {
                                            rubrsyncRow.controllo = "M";
                                        } else if (rubrsyncRow.db_ru4tele.TrimEnd() != rubRow.db_ru4tele.TrimEnd()) {
                                            rubrsyncRow.controllo = "M";
                                        } else if (rubrsyncRow.db_rucap.TrimEnd() != rubRow.db_rucap.TrimEnd()) {
                                            rubrsyncRow.controllo = "M";
                                        } else if (rubrsyncRow.db_rucitta.TrimEnd() != rubRow.db_rucitta.TrimEnd()) {
                                            rubrsyncRow.controllo = "M";
                                        } else if (rubrsyncRow.db_ruemail.TrimEnd() != rubRow.db_ruemail.TrimEnd()) {
                                            rubrsyncRow.controllo = "M";
                                        } else if (rubrsyncRow.db_rufax.TrimEnd() != rubRow.db_rufax.TrimEnd()) {
                                            rubrsyncRow.controllo = "M";
                                        } else if (rubrsyncRow.db_ruindir.TrimEnd() != rubRow.db_ruindir.TrimEnd()) {
                                            rubrsyncRow.controllo = "M";
                                        } else if (rubrsyncRow.db_runome.TrimEnd() != rubRow.db_runome.TrimEnd()) {
                                            // The name is compared after TrimEnd only and is
                                            // case-sensitive, in both branches, although the
                                            // lookup ignores case. Example: stored "ABC", local
                                            // "abc". The lookup matches, this check finds them
                                            // different, the record becomes "M", and the copy
                                            // stores "abc".
                                            rubrsyncRow.controllo = "M";
                                        } else if (rubrsyncRow.db_ruprovi.TrimEnd() != rubRow.db_ruprovi.TrimEnd()) {
                                            rubrsyncRow.controllo = "M";
                                        } else if (rubrsyncRow.db_rusuffi.TrimEnd() != rubRow.db_rusuffi.TrimEnd()) {
                                            rubrsyncRow.controllo = "M";
                                        } else if (rubrsyncRow.db_rutelef.TrimEnd() != rubRow.db_rutelef.TrimEnd()) {
                                            rubrsyncRow.controllo = "M";
                                        }
                                    } else {
                                        if (rubrsyncRow.db_ru2tele.TrimEnd() != rubRow.db_ru2tele.TrimEnd()) {
                                            rubrsyncRow.controllo = "M";
                                        } else if (rubrsyncRow.db_ru3tele.TrimEnd() != rubRow.db_ru3tele.TrimEnd()) {
                                            rubrsyncRow.controllo = "M";
                                        } else if (rubrsyncRow.db_ru4tele.TrimEnd() != rubRow.db_ru4tele.TrimEnd()) {
                                            rubrsyncRow.controllo = "M";
                                        } else if (rubrsyncRow.db_rucap.TrimEnd() != rubRow.db_rucap.TrimEnd()) {
                                            rubrsyncRow.controllo = "M";
                                        } else if (rubrsyncRow.db_rucitta.TrimEnd() != rubRow.db_rucitta.TrimEnd()) {
                                            rubrsyncRow.controllo = "M";
                                        } else if (rubrsyncRow.db_ruemail.TrimEnd() != rubRow.db_ruemail.TrimEnd()) {
                                            rubrsyncRow.controllo = "M";
                                        } else if (rubrsyncRow.db_rufax.TrimEnd() != rubRow.db_rufax.TrimEnd()) {
                                            rubrsyncRow.controllo = "M";
                                        } else if (rubrsyncRow.db_ruindir.TrimEnd() != rubRow.db_ruindir.TrimEnd()) {
                                            rubrsyncRow.controllo = "M";
                                        } else if (rubrsyncRow.db_runome.TrimEnd() != rubRow.db_runome.TrimEnd()) {
                                            rubrsyncRow.controllo = "M";
                                        } else if (rubrsyncRow.db_ruprovi.TrimEnd() != rubRow.db_ruprovi.TrimEnd()) {
                                            rubrsyncRow.controllo = "M";
                                        } else if (rubrsyncRow.db_rusuffi.TrimEnd() != rubRow.db_rusuffi.TrimEnd()) {
                                            rubrsyncRow.controllo = "M";
                                        } else if (rubrsyncRow.db_rutelef.TrimEnd() != rubRow.db_rutelef.TrimEnd()) {
                                            rubrsyncRow.controllo = "M";
                                        }
                                    }
                                    // "M" here comes only from the comparison above. The copy
                                    // includes db_runome, so after a case-only or leading-space
                                    // change the stored name follows the local one.
                                    if (rubrsyncRow.controllo == "M") {
                                        rubrsyncRow.db_note = rubRow.db_note.TrimEnd();
                                        rubrsyncRow.db_ru2tele = rubRow.db_ru2tele.TrimEnd();
                                        rubrsyncRow.db_ru3tele = rubRow.db_ru3tele.TrimEnd();
                                        rubrsyncRow.db_ru4tele = rubRow.db_ru4tele.TrimEnd();
                                        rubrsyncRow.db_rucap = rubRow.db_rucap.TrimEnd();
                                        rubrsyncRow.db_rucitta = rubRow.db_rucitta.TrimEnd();
                                        rubrsyncRow.db_ruemail = rubRow.db_ruemail.TrimEnd();
                                        rubrsyncRow.db_rufax = rubRow.db_rufax.TrimEnd();
                                        rubrsyncRow.db_ruindir = rubRow.db_ruindir.TrimEnd();
                                        rubrsyncRow.db_runome = rubRow.db_runome.TrimEnd();
                                        rubrsyncRow.db_ruprovi = rubRow.db_ruprovi.TrimEnd();
                                        rubrsyncRow.db_rusuffi = rubRow.db_rusuffi.TrimEnd();
                                        rubrsyncRow.db_rutelef = rubRow.db_rutelef.TrimEnd();
                                    }
                                }
                            } else {
                                // No db_code is set on new address-book records. The name copied
                                // below is what later lookups match on.
                                rubrsyncRow                 = dataSetUser1.rubrsync.NewrubrsyncRow();
                                rubrsyncRow.email           = ur.email;
                                rubrsyncRow.id_gruppo       = ur.idgruppo;
                                rubrsyncRow.controllo = "";
                                rubrsyncRow.db_note = rubRow.db_note.TrimEnd();
                                rubrsyncRow.db_ru2tele = rubRow.db_ru2tele.TrimEnd();
                                rubrsyncRow.db_ru3tele = rubRow.db_ru3tele.TrimEnd();
                                rubrsyncRow.db_ru4tele = rubRow.db_ru4tele.TrimEnd();
                                rubrsyncRow.db_rucap = rubRow.db_rucap.TrimEnd();
                                rubrsyncRow.db_rucitta = rubRow.db_rucitta.TrimEnd();
                                rubrsyncRow.db_ruemail = rubRow.db_ruemail.TrimEnd();
                                rubrsyncRow.db_rufax = rubRow.db_rufax.TrimEnd();
                                rubrsyncRow.db_ruindir = rubRow.db_ruindir.TrimEnd();
                                rubrsyncRow.db_runome = rubRow.db_runome.TrimEnd();
                                rubrsyncRow.db_ruprovi = rubRow.db_ruprovi.TrimEnd();
                                rubrsyncRow.db_rusuffi = rubRow.db_rusuffi.TrimEnd();
                                rubrsyncRow.db_rutelef = rubRow.db_rutelef.TrimEnd();
                                // The record is added at once, so a later entry with the same name
                                // up to case and surrounding spaces finds this record with status
                                // "" and leaves it unchanged.
                                dataSetUser1.rubrsync.AddrubrsyncRow(rubrsyncRow);
                            }
                        }
                    } catch (Exception ex) {
                        // This is reported with the address-book name, using the same counter as
                        // the other two passes.
                        bgWorkerContatti.ReportProgress(this.percentuale++, string.Format("Errore controllo rubrica: {0} ", rubRow.db_runome.Trim()));
                        bgWorkerContatti.ReportProgress(this.percentuale, ex.Message);
                    }
                }
            }
        }
    }
}
