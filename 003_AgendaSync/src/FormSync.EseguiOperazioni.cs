using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Linq;
using System.Data;
using System.Text;
using System.Runtime.ExceptionServices;
using System.Data.Odbc;
using AgendaSync.Utili;

namespace AgendaSync
{
    public partial class FormSync : Form
    {
        /// <summary>
        /// Runs on the background worker and handles rows one at a time. Google requests are
        /// preceded by ControlloQuota and mostly wrapped in a three-attempt retry, and each ODBC
        /// command built here opens a fresh connection inside a using block. Most of the work for a
        /// row sits inside try blocks, so a failed row is recorded and the loop moves on. The
        /// attribute lets the AccessViolationException handlers below receive that corrupted-state
        /// exception under .NET Framework, where it would otherwise skip catch blocks.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void EseguiOperazioni(DataSetConfig.UtentiRow uteRow)
        {
            // Agenda row linked to the current appucale row through db_xxcode. The insert, update,
            // delete, move and attendee branches reassign it, and later read it for time
            // conversion, for its stored db_datatim and for the shared event properties, so every
            // branch that reads it sets it first.
            DataSetUser.appuntaRow appuntaRow = null;
            // Configuration rows of the previous and of the new doctor, filled only in the branch
            // that moves an event to another calendar.
            DataSetConfig.UtentiRow uteRowOrig, UteRowDest;
            // Calendar service for the previous doctor's Google account, built only when that
            // account's email differs from the new doctor's.
            Google.Apis.Calendar.v3.CalendarService ServiceOrig;
            // Google event being fetched, edited and sent back. Each successful Execute replaces
            // it, so after a retry loop it holds the copy returned by the server.
            Google.Apis.Calendar.v3.Data.Event gEvent = null;
            // start and quota are passed by reference to ControlloQuota before the Google
            // requests, so whatever that method changes in them carries over from one request, and
            // one row, to the next.
            DateTime start = DateTime.Now;

            Int32 quota = 0;
            // Estimate of the work to do, used only to scale progress. It counts rows with
            // db_datatam later than db_caupdat, a pending db_operaca and no db_operaqu, so the
            // loop below may visit more rows than this number.
            Int32 noReqOrErr = 0;
            // Number of operations per progress step. It starts at 1, so with few rows percentuale
            // advances on every processed operation.
            Int32 floodControl = 1;
            // Running count of operations this pass actually attempts. It is compared with
            // floodControl to decide when percentuale moves.
            Int32 numOpeTot = 0;
            // Set true only after the INSERT into Appunta reports an affected row. It then keeps
            // the insert failure handler from marking the row KO, and it enables the logging,
            // bookkeeping and calendar steps that follow the insert.
            bool isScartaTitoliBrevi = false;
            // True when the user has neither a doctor code nor a studio code. Such users get
            // day-note wording in logs and messages, and the inserted agenda note keeps the
            // original calendar title in front of the summary.
            bool isNonCancellare = uteRow.medico == 0 && uteRow.studio == 0;                            // Nota
            // Deletions coming from the calendar (db_operaca 3) reach Appunta only while this
            // stays true. Its value changes only when avvisaSeCancello makes the form ask.
            bool isCalendarSincroCancellazioni = true;
            // True when altrasede is set and not null. Inserted agenda rows then get the
            // description Occupato and an empty note, inserts take the studio from appucale
            // unchanged, updates also write a positive appucale studio, and the stamping of the
            // calendar event after an insert is skipped.
            bool isOccupato =((!uteRow.IsaltrasedeNull()) && uteRow.altrasede);
            // Set when an attendee was added or a date or time changed, so that Google notifies
            // guests. It is reset for each row because the request's SendUpdates setting depends
            // on it.
            bool isSetAttendees = false;
            
            // Empties the Controllo table of the log data set before the pass; nothing in this
            // method adds rows to it.
            dataSetLog1.Controllo.Clear();

            // Called before both the count and the loop, which read dataSetUser1.appucale.
            AggiornoAppucale();

            noReqOrErr += dataSetUser1.appucale.Where(x => x.db_datatam > x.db_caupdat && x.db_operaca != decimal.Zero && x.db_operaqu == decimal.Zero).Count();

            Program.logger.Debug("Operazioni calcolate da effettuare: " + noReqOrErr);

            // floodControl is noReqOrErr / percPerCal in integer division, computed only when the
            // estimate exceeds a nonzero percPerCal. For example, 250 operations with percPerCal
            // 100 give 2, so percentuale rises on every second operation, while 80 operations
            // leave it at 1. A zero percPerCal skips the division entirely.
            if (noReqOrErr > percPerCal && percPerCal != 0)
            {
                floodControl = noReqOrErr / percPerCal;
            }
            // Keeps the divisor of the modulo checks at 1 or more. Integer division can give zero
            // or less, for instance with a negative percPerCal, and a zero divisor would throw on
            // the first operation.
            if (floodControl <= 0)
            {
                floodControl = 1;
            }

            // Control.Invoke runs apriControlloCancellazioni on the form's UI thread and waits for
            // it. It passes the notes-user flag, the doctor code and the calendar name, and its
            // boolean result decides whether calendar deletions may remove agenda rows in this
            // pass.
            if (avvisaSeCancello)
            {
                isCalendarSincroCancellazioni = (bool) Invoke(apriControlloCancellazioni,
                    new object[] {isNonCancellare, uteRow.medico, uteRow.calendario});
            }

            // Visits rows whose db_datatam is later than db_caupdat, or that carry a db_operaca. A
            // row with only a db_operaqu and a db_datatam that is not later is skipped. Rows whose
            // two codes are both zero still enter the loop but match no branch below.
            foreach (var appucale in dataSetUser1.appucale.Where(x => x.db_datatam > x.db_caupdat || x.db_operaca != decimal.Zero))
            {
                // Per-row form fields are cleared first so that the attendee flag, patient match
                // and error text of the previous row cannot leak into this one.
                isSetAttendees = false;
                paziente = null;
                // rowErrorMsg is read after the calendar update and cancel branches to decide
                // whether the row is marked failed, so it has to start empty.
                rowErrorMsg = "";
                // A null db_xxcode is logged as VUOTO.
                Program.logger.Debug("Elaboro XXCODE: " + (appucale.db_xxcode ?? "VUOTO") + " OP da fare sul calendar: " + appucale.db_operaqu +
                                     " OP da fare su quaderno: " + appucale.db_operaca);

                // Both sides changed, and the timestamps pick one. When db_datatam is not later
                // than db_caupdat, db_operaqu is cleared; otherwise db_operaca is cleared. For
                // example, db_datatam at 10:00 and db_caupdat at 10:05 keep only db_operaca, so
                // the row is then handled by the branch that writes to Appunta.
                if (appucale.db_operaca != decimal.Zero && appucale.db_operaqu != decimal.Zero)
                {
                    if (appucale.db_datatam <= appucale.db_caupdat)
                    {
                        // The in-memory row changes before the store, so the branch tests below
                        // already see the cleared code.
                        appucale.db_operaqu = decimal.Zero;

                        // Only db_operaqu is reset in the store, and the row is addressed by
                        // db_xxcode.
                        qry = new StringBuilder("UPDATE appucale SET ");
                        qry.Append(" db_operaqu = 0 ");
                        qry.Append(" WHERE db_xxcode = '" + appucale.db_xxcode + "' ; ");
                        // Program.config.dbsqlite selects where appucale lives: the SQLite file
                        // USER/appucale.db below percorsoQuaderno, or the ODBC source behind
                        // connStringUser, which also serves Appunta.
                        if (Program.config.dbsqlite)
                        {
                            SQLiteHelp.EseguiTransazione(Path.Combine(percorsoQuaderno, "USER", "appucale.db"), qry.ToString());
                        }
                        else
                        {
                            // The using statement assigns the shared odbcConnectionUser field and
                            // disposes the connection at the end of the block. The field therefore
                            // keeps a disposed connection afterwards, and each later ODBC step
                            // here builds a new one.
                            using (odbcConnectionUser = new OdbcConnection(connStringUser))
                            {
                                odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser)
                                {
                                    CommandType = CommandType.Text
                                };

                                odbcConnectionUser.Open();

                                odbcCmd.ExecuteNonQuery();
                            }
                        }
                    }
                    else
                    {
                        // The agenda side is newer, so the pending write into Appunta is dropped
                        // and the calendar-side operation stays for the second main branch.
                        appucale.db_operaca = decimal.Zero;

                        // Same statement shape as above, resetting db_operaca instead, through the
                        // same choice of store.
                        qry = new StringBuilder("UPDATE appucale SET ");
                        qry.Append(" db_operaca = 0 ");
                        qry.Append(" WHERE db_xxcode = '" + appucale.db_xxcode + "' ; ");
                        if (Program.config.dbsqlite)
                        {
                            SQLiteHelp.EseguiTransazione(Path.Combine(percorsoQuaderno, "USER", "appucale.db"), qry.ToString());
                        }
                        else
                        {
                            using (odbcConnectionUser = new OdbcConnection(connStringUser))
                            {
                                odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser)
                                {
                                    CommandType = CommandType.Text
                                };

                                odbcConnectionUser.Open();

                                odbcCmd.ExecuteNonQuery();
                            }
                        }
                    }

                }

                // Operations that write calendar data into Appunta. After the conflict step, a row
                // reaches at most one of the two main branches.
                if (appucale.db_operaca != decimal.Zero && appucale.db_operaqu == decimal.Zero)
                {
                    // Code 1 inserts a new agenda row, and only for the user whose doctor code
                    // equals db_capixel. With a different or null db_capixel, the row falls
                    // through the other code tests, matches none and is only logged as not
                    // executed.
                    if ((appucale.db_operaca == decimal.One && !appucale.Isdb_capixelNull() && appucale.db_capixel == uteRow.medico))
                    {
                        // Reset for each insert, so that the failure handler can tell an insert
                        // that never happened from a failure in the steps after it.
                        isScartaTitoliBrevi = false;
                        numOpeTot++;

                        // numOpeTot % floodControl == 0 moves percentuale one step. With
                        // floodControl 3, the 3rd, 6th and 9th operations each add one.
                        if (numOpeTot % floodControl == 0)
                        {
                            percentuale++;
                        }

                        try
                        {
                            // The calendar title up to the first '|' is the name to match. For
                            // example, 'ABC | text' becomes 'ABC', and a title without '|' is only
                            // trimmed.
                            titolo = appucale.db_cadescr.Trim();
                            if (titolo.IndexOf('|') >= 0)
                            {
                                titolo = titolo.Substring(0, titolo.IndexOf('|')).Trim();
                            }
                            // Exact match on the trimmed, upper-cased patient name. Several
                            // matches give the first and none gives null, and every db_panome
                            // compared has to be non-null for Trim to work.
                            paziente = dataSetDati1.pazienti.Where(x => x.db_panome.Trim().ToUpper() == titolo.ToUpper()).FirstOrDefault();

                            // A fresh agenda code is generated for the new row and stored in the
                            // in-memory appucale row at once. An empty result aborts the insert
                            // through the generic catch below, which marks the row -1.
                            appucale.db_xxcode = GUtils.GetXXCode(percorsoQuaderno);
                            if (string.IsNullOrEmpty(appucale.db_xxcode))
                            {
                                throw new Exception("errore calcolo nuovo db code!");
                            }

                            // The column list is fixed up to db_xxcode, then extended with one
                            // column per appuntaNuoviCampi entry, whose first element is the
                            // column name. The VALUES part has to append exactly one value per
                            // entry, in the same order.
                            qry = new StringBuilder("INSERT INTO Appunta( db_apdata , db_aporein, db_aporeou,db_apstudi,db_apmedic,db_appacod,db_apdescr,db_note,db_guardia ,");
                            qry.Append(" db_apprior,db_apopzio, db_apritar, db_apassis, db_apdatai, db_aprichi,db_applcod,db_datatim,db_xxcode ");
                            if (appuntaNuoviCampi != null)
                            {
                                foreach (string[] element in appuntaNuoviCampi)
                                {
                                    qry.Append("," + element[0].ToString());
                                }
                            }
                            qry.Append(" )");
                            qry.Append("VALUES ( ");
                            // Question marks are positional ODBC parameters. They bind in the
                            // order of the Parameters.Add calls below: db_apdata, db_note,
                            // db_apdatai, db_datatim. The @ names play no part in the matching.
                            qry.Append(" ? , "); //db_apdata
                            // Times are decimal hours with minutes after the separator. The comma
                            // is replaced so the literal reads as a number whatever the current
                            // culture; for example, 9,30 becomes 9.30.
                            qry.Append(appucale.db_caorein.ToString().Replace(',', '.') + " , ");
                            qry.Append(appucale.db_caoreou.ToString().Replace(',', '.') + " , ");
                            // For an Occupato user, the appucale studio goes in unchanged.
                            // Otherwise a positive appucale studio is used, and zero or less falls
                            // back to the user's studio code.
                            qry.Append(((isOccupato) ? appucale.db_apstudi.ToString() : ((appucale.db_apstudi > 0) ? appucale.db_apstudi.ToString() : uteRow.studio.ToString())) + " , ");
                            qry.Append(uteRow.medico.ToString() + " , ");
                            // Code of the matched patient, or an empty string when no patient
                            // matched or the match has no code.
                            qry.Append(" '" + ((paziente != null && !string.IsNullOrEmpty(paziente.db_code)) ? paziente.db_code.Trim() : "") + "' , ");   //db_appacod
                            // The fixed text Occupato for such users; otherwise the title passed
                            // through SanificaPerDbf, with Program.titoloLength as its second
                            // argument.
                            qry.Append(" '" + ((isOccupato) ? "Occupato" : GUtils.SanificaPerDbf(titolo, Program.titoloLength)) + "' , ");     //db_apdescr
                            qry.Append(" ? , ");    //db_note
                            qry.Append(" 'V' , "); //db_guardia
                            qry.Append(" 0, "); //db_apprior
                            // With gestConfermati, the option field is derived from the calendar
                            // summary by CalcolaDbApopzio, starting from an empty previous value;
                            // otherwise it stays empty.
                            qry.Append(string.Format(" '{0}' , ", (gestConfermati) ? GUtils.CalcolaDbApopzio(appucale.db_casumma, "") : "")); //db_apopzio
                            qry.Append(" '' , "); //db_apritar
                            qry.Append(" 0 , "); //db_apassis
                            qry.Append(" ? , ");//db_apdatai
                            qry.Append(" 0 , ");//db_aprichi
                            qry.Append(" '' , ");//db_applcod
                            qry.Append(" ? , ");//db_datatim
                            qry.Append(" '" + appucale.db_xxcode + "' "); //db_xxcode
                            // One filler per extra column: an empty string when the column's type,
                            // its second element upper-cased, is listed in Program.dbfCharType,
                            // otherwise 0.
                            if (appuntaNuoviCampi != null)
                            {
                                foreach (string[] nameField in appuntaNuoviCampi)
                                {
                                    if (Program.dbfCharType.Contains(nameField[1].ToString().ToUpper()))
                                    {
                                        qry.Append(" , '' ");
                                    }
                                    else
                                    {
                                        qry.Append(" , 0 ");
                                    }
                                }
                            }
                            qry.Append(" ); ");

                            // Rows affected by the INSERT. With zero, nothing was written, no
                            // error is recorded, and the row keeps code 1, so a later pass tries
                            // the insert again.
                            int cRecord = 0;
                            using (odbcConnectionUser = new OdbcConnection(connStringUser))
                            {
                                odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser) { CommandType = CommandType.Text };
                                // The parameters follow the question marks in order: the date part
                                // of the appointment, the note, the sync start date and the sync
                                // start timestamp.
                                odbcCmd.Parameters.Add("@p1", OdbcType.Date).Value = appucale.db_cadata.Date;
                                // For Occupato users the note is empty.
                                if (isOccupato)
                                {
                                    odbcCmd.Parameters.Add("@note", OdbcType.Text).Value = "";
                                }
                                else if (isNonCancellare)
                                {
                                    // For notes users, the full original calendar title is kept in
                                    // front of the summary whenever a title was extracted; with an
                                    // empty title, only the summary goes in, with null turned into
                                    // an empty string.
                                    odbcCmd.Parameters.Add("@note", OdbcType.Text).Value = (String.IsNullOrEmpty(titolo) ? (appucale.db_casumma ?? "") : "Nome inserito su internet: " + appucale.db_cadescr.Trim() + "\r\n" + appucale.db_casumma);
                                }
                                else
                                {
                                    // Other users get just the summary, with null turned into an
                                    // empty string.
                                    odbcCmd.Parameters.Add("@note", OdbcType.Text).Value = appucale.db_casumma ?? "";
                                }
                                // inizioSincro supplies both db_apdatai (its date) and db_datatim
                                // (the full timestamp) of the new row.
                                odbcCmd.Parameters.Add("@p2", OdbcType.Date).Value = inizioSincro.Date;
                                odbcCmd.Parameters.Add("@p3", OdbcType.DateTime).Value = inizioSincro;
                                if (odbcConnectionUser.State != ConnectionState.Open) odbcConnectionUser.Open();

                                cRecord = odbcCmd.ExecuteNonQuery();
                            }
                            // On success the flag is set before the row is read back, so a failure
                            // during the read-back no longer marks the insert as failed.
                            if (cRecord > 0)
                            {
                                Program.logger.Debug("Inserito su quaderno " + odbcCmd.CommandText);
                                // apInseritiOff counts agenda inserts made from calendar data.
                                apInseritiOff++;
                                isScartaTitoliBrevi = true;

                                using (odbcConnectionUser = new OdbcConnection(connStringUser))
                                {
                                    // Reloads the new row by its agenda code through a table
                                    // adapter on a fresh connection. The reloaded values feed the
                                    // time conversion and the calendar properties below, and
                                    // FirstOrDefault leaves null if the code is not found.
                                    appuntaRow = new AgendaSync.DataSetUserTableAdapters.appuntaTableAdapter { Connection = odbcConnectionUser }.GetDataByXXCode(appucale.db_xxcode).FirstOrDefault();
                                }
                            }
                        }
                        catch (AccessViolationException av)
                        {
                            // Access violations from the driver are counted and reported, but the
                            // row's codes are not changed here, so it keeps code 1 for a later
                            // pass.
                            errIns++;
                            Program.logger.Error("Errore DB inserimento offline: " + av.Message);
                            Program.logger.Error("Query inserimento offline: " + qry.ToString());
                            bgWorker.ReportProgress(percentuale, av.Message);
                        }
                        catch (Exception ex)
                        {
                            errIns++;
                            Program.logger.Error("Errore inserimento offline: " + ex.Message);
                            Program.logger.Error("Query inserimento offline: " + qry.ToString());
                            // The row is marked failed only if the insert itself did not succeed.
                            // The stored row then gets -1, the error text and KO, which the check
                            // at the end of the loop reads.
                            if (!isScartaTitoliBrevi)
                            {
                                appucale.db_operaca = -1;
                                appucale.db_respons = "KO";
                                qry = new StringBuilder("UPDATE appucale SET ");
                                qry.Append(" db_operaca = -1, ");
                                // The message goes in as a parameter for SQLite, but for ODBC as a
                                // quoted literal passed through SanificaPerDbf, where the only
                                // parameters are the two ids.
                                qry.Append(" db_request  = " + ((Program.config.dbsqlite)?("?,"):(" '" + GUtils.SanificaPerDbf(ex.Message, 0) + "', ")));
                                qry.Append(" db_respons  = 'KO'");
                                // The stored row is found by event id and calendar id. db_xxcode
                                // in memory was replaced at the start of this attempt, and nothing
                                // above has written the new value to appucale.
                                qry.Append(" WHERE db_caid = ? AND db_caidcal = ? ; ");

                                if (Program.config.dbsqlite)
                                {
                                    // sqliteParams is a shared list, cleared before each use. Its
                                    // entries follow the order of the question marks: message,
                                    // event id, calendar id.
                                    sqliteParams.Clear();
                                    sqliteParams.Add("@ex", ex.Message ?? "");
                                    sqliteParams.Add("@caid", appucale.db_caid ?? "");
                                    sqliteParams.Add("@caidcal", appucale.db_caidcal ?? "");

                                    SQLiteHelp.EseguiTransazione(Path.Combine(percorsoQuaderno, "USER", "appucale.db"), qry.ToString(), sqliteParams);
                                }
                                else
                                {
                                    using (odbcConnectionUser = new OdbcConnection(connStringUser))
                                    {
                                        odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser) { CommandType = CommandType.Text };
                                        // The two ids bind positionally, in the order of the WHERE
                                        // clause.
                                        odbcCmd.Parameters.Add("@caid", OdbcType.VarChar).Value = appucale.db_caid ?? "";
                                        odbcCmd.Parameters.Add("@caidcal", OdbcType.VarChar).Value = appucale.db_caidcal ?? "";

                                        odbcConnectionUser.Open();

                                        odbcCmd.ExecuteNonQuery();
                                    }
                                }
                            }
                            // Notes users get a date-only message; other users also see the
                            // calendar title.
                            if (isNonCancellare)
                            {
                                bgWorker.ReportProgress(percentuale, $"Errore inserimento nota offline: {appucale.db_cadata:dd/MM/yyyy}");
                            }
                            else
                            {
                                bgWorker.ReportProgress(percentuale, $"Errore inserimento appuntamento offline: {appucale.db_cadescr.Trim()} ({appucale.db_cadata:dd/MM/yyyy})");
                            }
                            // A second progress message carries the raw exception text.
                            bgWorker.ReportProgress(percentuale, ex.Message);
                        }

                        // Post-insert steps run only after a successful insert: log, mark the row
                        // done, convert the stored times, update the appucale bookkeeping, then
                        // stamp the Google event with the new agenda code.
                        if (isScartaTitoliBrevi)
                        {
                            try
                            {
                                if (isNonCancellare)
                                {
                                    // The last argument tells whether the calendar summary has
                                    // non-blank text.
                                    dataSetLog1.LogSincro.AddLogSincroRow("Note giornaliere", uteRow.calendario, "Inserimento", "Quaderno",
                                        "Note giornaliere", appucale.db_cadata.ToString("dd/MM/yyyy"), "", "", (!String.IsNullOrWhiteSpace(appucale.db_casumma)));

                                    bgWorker.ReportProgress(percentuale, $"Nota inserita offline: {appucale.db_cadata:dd/MM/yyyy}");
                                }
                                else
                                {
                                    // First looks up the doctor's description by code and throws
                                    // when no AGENDAMEDICI row matches. That exception is caught
                                    // below and counted in errIns, the rest of this try block is
                                    // skipped, and the calendar step after it still runs.
                                    dataSetLog1.LogSincro.AddLogSincroRow(dataSetConfigQuaderno1.AGENDAMEDICI.Where(e => e.db_agmedcod == uteRow.medico.ToString()).First().db_agmedesc, uteRow.calendario, "Inserimento", "Quaderno",
                                        appucale.db_cadescr.Trim(), appucale.db_cadata.ToString("dd/MM/yyyy"), appucale.db_caorein.ToString("00.00").Replace(",", ":"), appucale.db_caoreou.ToString("00.00").Replace(",", ":"),
                                        (!String.IsNullOrWhiteSpace(appucale.db_casumma)));

                                    bgWorker.ReportProgress(percentuale, $"Appuntamento inserito offline: {titolo} ({appucale.db_cadata:dd/MM/yyyy})");
                                }

                                // Marks the operation done with state 9 in memory;
                                // AggiornoAppucaleModificheOffline below receives the same 9.
                                appucale.db_operaca = decimal.Zero;
                                appucale.db_stato = 9;

                                try
                                {
                                    // db_aporein is formatted as 00.00, so the first two
                                    // characters are the hours and the two after the separator are
                                    // the minutes. For example, 9.3 becomes 09.30, that is 09:30.
                                    // Negative values are clamped to 0 first.
                                    if (appuntaRow.db_aporein < 0) appuntaRow.db_aporein = 0;
                                    timeIn = new TimeSpan(Convert.ToInt16(appuntaRow.db_aporein.ToString("00.00").Substring(0, 2)), Convert.ToInt16(appuntaRow.db_aporein.ToString("00.00").Substring(3, 2)), 0);
                                }
                                catch (Exception ex)
                                {
                                    // Any conversion failure falls back to 00:00 and is reported,
                                    // and processing continues.
                                    Program.logger.Error("Errore conversione decimal db_aporein in datetime " + ex.Message + " : " + appuntaRow.db_aporein.ToString());
                                    bgWorker.ReportProgress(percentuale, "Errore conversione valore in orario: " + appuntaRow.db_aporein.ToString());
                                    timeIn = new TimeSpan(0, 0, 0);
                                }

                                try
                                {
                                    if (appuntaRow.db_aporeou < 0) appuntaRow.db_aporeou = 0;
                                    // Same conversion for the end time, with the same clamping and
                                    // fallback.
                                    timeOut = new TimeSpan(Convert.ToInt16(appuntaRow.db_aporeou.ToString("00.00").Substring(0, 2)), Convert.ToInt16(appuntaRow.db_aporeou.ToString("00.00").Substring(3, 2)), 0);
                                }
                                catch (Exception ex)
                                {
                                    Program.logger.Error("Errore conversione decimal db_aporeou in datetime " + ex.Message + " : " + appuntaRow.db_aporeou.ToString());
                                    bgWorker.ReportProgress(percentuale, "Errore conversione valore in orario: " + appuntaRow.db_aporeou.ToString());
                                    timeOut = new TimeSpan(0, 0, 0);
                                }

                                // The start keeps the stored date and takes the converted start
                                // time. The end uses the same day with the end time, and seconds
                                // are zeroed in both.
                                appuntaRow.db_apdata = new DateTime(appuntaRow.db_apdata.Year, appuntaRow.db_apdata.Month, appuntaRow.db_apdata.Day,
                                    timeIn.Hours, timeIn.Minutes, 0);

                                appuntaRow.db_apdataou = new DateTime(appuntaRow.db_apdata.Year, appuntaRow.db_apdata.Month, appuntaRow.db_apdata.Day,
                                    timeOut.Hours, timeOut.Minutes, 0);

                                // This insert path passes true and state 9; the move path below
                                // passes false and 6.
                                AggiornoAppucaleModificheOffline(uteRow, appuntaRow, appucale, true, 9);
                            }
                            catch (Exception ex)
                            {
                                // A failure in the logging or bookkeeping steps counts as an
                                // insert error, leaves the row's codes alone, and still lets the
                                // calendar step run.
                                errIns++;
                                Program.logger.Error("Errore AggiornoAppucaleModificheOffline: " + ex.Message);
                            }

                            try
                            {
                                // Skipped for Occupato users, whose event is not stamped.
                                if (!isOccupato)
                                {
                                    // ControlloQuota is called before each Google request is
                                    // executed.
                                    ControlloQuota(ref quota, ref start);
                                    // Fetches the event by db_caid from the user's calendar, with
                                    // times in Program.timeZone.
                                    getRequest = service.Events.Get(uteRow.idcalendario.Trim(), appucale.db_caid.Trim());
                                    getRequest.TimeZone = Program.timeZone;

                                    /*********** RETRY ***********/
                                    for (var i = 1; i <= 3; i++)
                                    {
                                        // Up to three attempts. After each failure it sleeps 3, 6
                                        // and then 9 seconds, and it rethrows the last exception
                                        // after the third sleep, so a persistent failure costs 18
                                        // seconds of waiting before it reaches the handler.
                                        try
                                        {
                                            gEvent = getRequest.Execute();
                                            break;
                                        }
                                        catch
                                        {
                                            System.Threading.Thread.Sleep(3000 * i);
                                            if (i == 3) throw;
                                        }
                                    }
                                    /*********** RETRY ***********/

                                    gEvent.Status = "confirmed";
                                    // Shared properties stamped on the event: the pixel, xxcode,
                                    // licenza and studio keys, with xxcode and studio taken from
                                    // the reloaded agenda row.
                                    var datiExt = new Dictionary<string, string>();
                                    datiExt.Add("pixel", uteRow.medico.ToString());
                                    datiExt.Add("xxcode", appuntaRow.db_xxcode);
                                    datiExt.Add("licenza", Program.codLicenza);
                                    datiExt.Add("studio", appuntaRow.db_apstudi.ToString());
                                    // When the event already has shared properties, these four
                                    // keys are overwritten or added, and other keys are kept.
                                    if (gEvent?.ExtendedProperties != null && gEvent.ExtendedProperties.Shared != null)
                                    {
                                        foreach (var item in datiExt)
                                        {
                                            gEvent.ExtendedProperties.Shared[item.Key] = item.Value;
                                        }
                                    }
                                    else
                                    {
                                        // Without a shared dictionary, a new one is built from
                                        // these keys, and private properties are carried over if
                                        // the event had any.
                                        gEvent.ExtendedProperties = new Google.Apis.Calendar.v3.Data.Event.ExtendedPropertiesData { Shared = datiExt, Private__ = gEvent.ExtendedProperties?.Private__ ?? null };
                                    }

                                    ControlloQuota(ref quota, ref start);
                                    // Sends the whole edited event, now confirmed, back to the
                                    // same calendar and id.
                                    updateReq = service.Events.Update(gEvent, uteRow.idcalendario.Trim(), appucale.db_caid.Trim());

                                    /*********** RETRY ***********/
                                    for (var i = 1; i <= 3; i++)
                                    {
                                        try
                                        {
                                            // Same retry; the returned event is what the
                                            // bookkeeping call below receives.
                                            gEvent = updateReq.Execute();
                                            break;
                                        }
                                        catch
                                        {
                                            System.Threading.Thread.Sleep(3000 * i);
                                            if (i == 3) throw;
                                        }
                                    }
                                    /*********** RETRY ***********/

                                    AggiornoAppucaleModificheOnline(uteRow, appucale, gEvent, "inserito su quaderno");
                                }
                            }
                            catch (Google.GoogleApiException gex)
                            {
                                // Only GoogleApiException is caught around the calendar step. The
                                // row then gets code 11 with KO; the end-of-loop check ignores
                                // this positive code, and on a later pass the code 11 branch
                                // repeats just this stamping.
                                errIns++;
                                Program.logger.Error("Errore GoogleApi inserimento offline: " + gex.Message);
                                appucale.db_operaca = 11;
                                appucale.db_respons = "KO";
                                qry = new StringBuilder("UPDATE appucale SET ");
                                qry.Append(" db_operaca  = 11,");
                                qry.Append(" db_request  = 'xxcode da impostare su calendar', ");
                                qry.Append(" db_respons  = 'KO'");
                                // The row is addressed by the agenda code generated for this
                                // insert.
                                qry.Append(" WHERE db_xxcode = '" + appucale.db_xxcode + "' ; ");

                                if (Program.config.dbsqlite)
                                {
                                    SQLiteHelp.EseguiTransazione(Path.Combine(percorsoQuaderno, "USER", "appucale.db"), qry.ToString());
                                }
                                else
                                {
                                    using (odbcConnectionUser = new OdbcConnection(connStringUser))
                                    {
                                        odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser) { CommandType = CommandType.Text };

                                        odbcConnectionUser.Open();

                                        odbcCmd.ExecuteNonQuery();
                                    }
                                }
                                if (isNonCancellare)
                                {
                                    bgWorker.ReportProgress(percentuale, $"Errore inserimento nota offline: {appucale.db_cadata:dd/MM/yyyy}");
                                }
                                else
                                {
                                    bgWorker.ReportProgress(percentuale, $"Errore inserimento appuntamento offline: {appucale.db_cadescr.Trim()} ({appucale.db_cadata:dd/MM/yyyy})");
                                }
                                bgWorker.ReportProgress(percentuale, gex.Message);
                            }
                        }
                    }
                    else
                    {
                        // Code 2 rewrites an existing agenda row from calendar data, and only when
                        // the row's db_apmedic equals this user's doctor code.
                        if (appucale.db_operaca == 2 && !appucale.Isdb_apmedicNull() && appucale.db_apmedic == uteRow.medico)
                        {
                            numOpeTot++;

                            if (numOpeTot % floodControl == 0)
                            {
                                percentuale++;
                            }
                            try
                            {
                                using (odbcConnectionUser = new OdbcConnection(connStringUser))
                                {
                                    odbcConnectionUser.Open();
                                    // Fetches the agenda row for db_xxcode through GUtils on an
                                    // opened connection; null means the agenda no longer has it.
                                    appuntaRow = GUtils.GetAppuntaByXxcode(_appuntaTableAdapter, odbcConnectionUser, appucale.db_xxcode, true);
                                }
                                if (appuntaRow != null)
                                {
                                    // Same title extraction as the insert: the text before the
                                    // first '|', trimmed.
                                    titolo = appucale.db_cadescr.Trim();
                                    if (titolo.IndexOf('|') >= 0)
                                    {
                                        titolo = titolo.Substring(0, titolo.IndexOf('|')).Trim();
                                    }

                                    // Patient search by title and by the agenda row's patient
                                    // code. The result drives the initials and the phone lookup.
                                    paziente = GUtils.RicercaPaziente(dataSetDati1, tuttodila, titolo, appuntaRow.db_appacod);

                                    if (paziente != null)
                                    {
                                        // Initials of the patient name: each non-empty word gives
                                        // its first letter upper-cased followed by a dot, so 'Xx
                                        // Yy' gives 'X.Y.'; extra spaces add nothing.
                                        iniziali = "";
                                        foreach (string element in paziente.db_panome.Trim().Split(' '))
                                        {
                                            if (!string.IsNullOrEmpty(element.Trim()))
                                            {
                                                iniziali += element.Trim().Substring(0, 1).ToUpper() + ".";
                                            }
                                        }
                                    }

                                    // The phone number is looked up only when the user's telefono
                                    // flag is set and a patient matched; otherwise it is empty and
                                    // nothing is removed.
                                    if (paziente != null && uteRow.telefono)
                                    {
                                        telefono = GUtils.TrovaTelefono(paziente);
                                    }
                                    else
                                    {
                                        telefono = "";
                                    }

                                    // Every occurrence of the patient's phone number is removed
                                    // from the calendar summary before the summary becomes the
                                    // agenda note.
                                    noteTmp = appucale.db_casumma;
                                    if (!string.IsNullOrEmpty(telefono))
                                    {
                                        noteTmp = noteTmp.Replace(telefono, "");
                                    }

                                    // When the agenda description differs from the extracted
                                    // title, the full calendar title is kept in front of the note
                                    // unless it equals the patient's initials. For example, a
                                    // calendar title 'X.Y.' for a patient with those initials adds
                                    // nothing.
                                    if (appuntaRow.db_apdescr.Trim() != titolo)
                                    {
                                        if (appucale.db_cadescr.Trim() != iniziali)
                                        {
                                            note = "Nome inserito su internet: " + appucale.db_cadescr.Trim() + "\r\n" + noteTmp;
                                        }
                                        else
                                        {
                                            note = noteTmp;
                                        }
                                    }
                                    else
                                    {
                                        // Notes users get the original title in front only once;
                                        // the Contains test stops the prefix from piling up on
                                        // later syncs of the same note.
                                        if (isNonCancellare && !noteTmp.Contains("Nome inserito su internet:"))
                                        {
                                            noteTmp = "Nome inserito su internet: " + appucale.db_cadescr.Trim() + "\r\n" + noteTmp;
                                        }
                                        note = noteTmp;
                                    }

                                    // Agenda update. The studio is written only for Occupato users
                                    // with a positive appucale studio.
                                    qry = new StringBuilder("UPDATE Appunta SET ");
                                    if (isOccupato && appucale.db_apstudi > 0)
                                    {
                                        qry.Append($" db_apstudi = {appucale.db_apstudi} , ");
                                    }

                                    qry.Append(" db_note = ? , ");
                                    qry.Append(" db_apdata = ? , ");
                                    // Times are written as numeric literals with a dot, and the
                                    // note and date are the two positional parameters bound below.
                                    qry.Append(" db_aporein = " + appucale.db_caorein.ToString().Replace(',', '.') + " , ");
                                    qry.Append(" db_aporeou = " + appucale.db_caoreou.ToString().Replace(',', '.') + " , ");

                                    // In automatic mode with invitations, and while StoResettando
                                    // is not set, an accepted invitation (statoinvit equal to
                                    // StatoInvito.accepted) passes the current option field
                                    // through MettiConfermato; any other invitation state keeps
                                    // the field as it is.
                                    if (abilitaInvitati && Program.isAutomatico && !StoResettando)
                                    {
                                        qry.Append(string.Format(" db_apopzio = '{0}' ", (appucale.statoinvit == (int)Modelli.Costanti.StatoInvito.accepted) ? GUtils.MettiConfermato(appuntaRow.db_apopzio) : appuntaRow.db_apopzio));
                                    }
                                    else
                                    {
                                        // Otherwise, with gestConfermati the option field is
                                        // recomputed by CalcolaDbApopzio from the summary and the
                                        // current value. Without it, the current value is kept,
                                        // and null or empty becomes ''.
                                        qry.Append(string.Format(" db_apopzio = '{0}' ", (gestConfermati) ? GUtils.CalcolaDbApopzio(appucale.db_casumma, appuntaRow.db_apopzio) : (!string.IsNullOrEmpty(appuntaRow.db_apopzio)) ? appuntaRow.db_apopzio : ""));
                                    }
                                    qry.Append(" WHERE db_xxcode = '" + appucale.db_xxcode + "' ; ");

                                    using (odbcConnectionUser = new OdbcConnection(connStringUser))
                                    {
                                        odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser) { CommandType = CommandType.Text };

                                        // Parameter order matches the UPDATE: the note first
                                        // (empty for Occupato users), then the date part of
                                        // db_cadata.
                                        odbcCmd.Parameters.Add("@note", OdbcType.Text).Value = (isOccupato) ? "" : note;
                                        odbcCmd.Parameters.Add("@p1", OdbcType.Date).Value = appucale.db_cadata.Date;

                                        odbcConnectionUser.Open();

                                        odbcCmd.ExecuteNonQuery();
                                    }

                                    // odbcCmd.CommandText still holds the statement just run, so
                                    // the log shows it with its question marks.
                                    Program.logger.Debug("Modificato su quaderno " + odbcCmd.CommandText);
                                    apModificatiOff++;

                                    if (isNonCancellare)
                                    {
                                        // A changed value is logged as the old and the new value
                                        // joined by ' -> ', and an unchanged one appears once. The
                                        // last argument is true when the summary differs from the
                                        // stored note.
                                        dataSetLog1.LogSincro.AddLogSincroRow("Note giornaliere", uteRow.calendario, "Modifica", "Quaderno",
                                            "Note giornaliere", ((appucale.db_apdata != appucale.db_cadata) ? appucale.db_apdata.ToString("dd/MM/yyyy") + " -> " + appucale.db_cadata.ToString("dd/MM/yyyy") : appucale.db_cadata.ToString("dd/MM/yyyy")), "", "",
                                            (appucale.db_casumma != appucale.db_note));

                                        bgWorker.ReportProgress(percentuale, $"Note aggiornate offline: {appucale.db_cadata:dd/MM/yyyy} ");
                                    }
                                    else
                                    {
                                        dataSetLog1.LogSincro.AddLogSincroRow(dataSetConfigQuaderno1.AGENDAMEDICI.Where(e => e.db_agmedcod == uteRow.medico.ToString()).First().db_agmedesc, uteRow.calendario, "Modifica", "Quaderno",
                                            ((appucale.db_apdescr.Trim() != appucale.db_cadescr.Trim()) ? appucale.db_apdescr.Trim() + " -> " + appucale.db_cadescr.Trim() : appucale.db_cadescr.Trim()), ((appucale.db_apdata != appucale.db_cadata) ? appucale.db_apdata.ToString("dd/MM/yyyy") + " -> " + appucale.db_cadata.ToString("dd/MM/yyyy") : appucale.db_cadata.ToString("dd/MM/yyyy")),
                                            ((appucale.db_aporein != appucale.db_caorein) ? appucale.db_aporein.ToString("00.00").Replace(",", ":") + " -> " + appucale.db_caorein.ToString("00.00").Replace(",", ":") : appucale.db_caorein.ToString("00.00").Replace(",", ":")),
                                            ((appucale.db_aporeou != appucale.db_caoreou) ? appucale.db_aporeou.ToString("00.00").Replace(",", ":") + " -> " + appucale.db_caoreou.ToString("00.00").Replace(",", ":") : appucale.db_caoreou.ToString("00.00").Replace(",", ":")),
                                            (appucale.db_casumma != appucale.db_note));

                                        bgWorker.ReportProgress(percentuale, $"Appuntamento aggiornato offline: {appucale.db_cadescr.Trim()} ({appucale.db_cadata:dd/MM/yyyy})");
                                    }

                                    // Bookkeeping after the update: the code is cleared, the state
                                    // set to 8, and the agenda-side copies (note, date and times)
                                    // set to the values just written, so both sides now match.
                                    qry = new StringBuilder("UPDATE appucale SET ");
                                    qry.Append(" db_operaca = 0, ");
                                    qry.Append(" db_stato = 8 , ");
                                    qry.Append(" db_note = ? , ");
                                    qry.Append(" db_apdata = ? , ");
                                    qry.Append(" db_aporeou = " + appucale.db_caoreou.ToString().Replace(',', '.') + " , ");
                                    qry.Append(" db_aporein = " + appucale.db_caorein.ToString().Replace(',', '.') + " , ");
                                    // db_datatam takes the db_datatim of the agenda row as read
                                    // before the update; the UPDATE above does not change that
                                    // column.
                                    qry.Append(" db_datatam = ? ");
                                    qry.Append(" WHERE db_xxcode = '" + appucale.db_xxcode + "' ; ");

                                    if (Program.config.dbsqlite)
                                    {
                                        // Entries in question-mark order: note, date, timestamp.
                                        sqliteParams.Clear();
                                        sqliteParams.Add("@note", (note ?? ""));
                                        sqliteParams.Add("@p1", appucale.db_cadata.Date);
                                        sqliteParams.Add("@p2", appuntaRow.db_datatim);

                                        SQLiteHelp.EseguiTransazione(Path.Combine(percorsoQuaderno, "USER", "appucale.db"), qry.ToString(), sqliteParams);
                                    }
                                    else
                                    {
                                        using (odbcConnectionUser = new OdbcConnection(connStringUser))
                                        {
                                            odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser) { CommandType = CommandType.Text };
                                            // The ODBC parameters bind in the same order as the
                                            // SQLite entries.
                                            odbcCmd.Parameters.Add("@note", OdbcType.Text).Value = note;
                                            odbcCmd.Parameters.Add("@p1", OdbcType.Date).Value = appucale.db_cadata.Date;
                                            odbcCmd.Parameters.Add("@p2", OdbcType.DateTime).Value = appuntaRow.db_datatim;
                                            odbcConnectionUser.Open();

                                            odbcCmd.ExecuteNonQuery();
                                        }
                                    }
                                }
                                else
                                {
                                    // No agenda row has this code, so the appucale row is deleted
                                    // instead of updated.
                                    qry = new StringBuilder("DELETE FROM appucale ");
                                    qry.Append(" WHERE db_xxcode = '" + appucale.db_xxcode + "' ; ");

                                    if (Program.config.dbsqlite)
                                    {
                                        SQLiteHelp.EseguiTransazione(Path.Combine(percorsoQuaderno, "USER", "appucale.db"), qry.ToString());
                                    }
                                    else
                                    {
                                        using (odbcConnectionUser = new OdbcConnection(connStringUser))
                                        {
                                            odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser) { CommandType = CommandType.Text };

                                            odbcConnectionUser.Open();

                                            odbcCmd.ExecuteNonQuery();
                                        }
                                    }
                                }
                            }
                            catch (AccessViolationException av)
                            {
                                // Access violations are only counted and reported here, and the
                                // row keeps code 2.
                                errMod++;
                                Program.logger.Error("Errore DB modifico offline: " + av.Message);
                                Program.logger.Error("Query modifico offline: " + qry.ToString());
                                bgWorker.ReportProgress(percentuale, av.Message);
                            }
                            catch (Exception ex)
                            {
                                errMod++;
                                Program.logger.Error("Errore modifico offline: " + ex.Message);
                                Program.logger.Error("Query modifico offline: " + qry.ToString());
                                // Any other failure stores -2 with the message and KO, and the end
                                // of the loop then decides whether to retry the row.
                                appucale.db_operaca = -2;
                                appucale.db_respons = "KO";
                                qry = new StringBuilder("UPDATE appucale SET ");
                                qry.Append(" db_operaca = -2, ");
                                qry.Append(" db_request  = " + ((Program.config.dbsqlite) ? ("?,") : (" '" + GUtils.SanificaPerDbf(ex.Message, 0) + "', ")));
                                qry.Append(" db_respons  = 'KO'");
                                qry.Append(" WHERE db_xxcode = '" + appucale.db_xxcode + "' ; ");

                                if (Program.config.dbsqlite)
                                {
                                    sqliteParams.Clear();
                                    sqliteParams.Add("@ex", ex.Message ?? "");

                                    SQLiteHelp.EseguiTransazione(Path.Combine(percorsoQuaderno, "USER", "appucale.db"), qry.ToString(), sqliteParams);
                                }
                                else
                                {
                                    using (odbcConnectionUser = new OdbcConnection(connStringUser))
                                    {
                                        odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser) { CommandType = CommandType.Text };

                                        if (odbcConnectionUser.State != ConnectionState.Open) odbcConnectionUser.Open();

                                        odbcCmd.ExecuteNonQuery();
                                    }
                                }
                                // Error messages here show db_apdata, the agenda-side date, rather
                                // than the calendar date.
                                if (isNonCancellare)
                                {
                                    bgWorker.ReportProgress(percentuale, $"Errore aggiornamento note offline: {appucale.db_apdata:dd/MM/yyyy} ");
                                }
                                else
                                {
                                    bgWorker.ReportProgress(percentuale, $"Errore aggiornamento appuntamento offline: {appucale.db_cadescr.Trim()} ({appucale.db_apdata:dd/MM/yyyy})");
                                }
                                bgWorker.ReportProgress(percentuale, ex.Message);
                            }
                        }
                        else
                        {
                            // Code 3 deletes the agenda row, only for this user's doctor code and
                            // only while deletions are allowed for this pass. When they are not
                            // allowed, the row falls through, is logged as not executed and keeps
                            // code 3.
                            if (appucale.db_operaca == 3 && !appucale.Isdb_apmedicNull() && appucale.db_apmedic == uteRow.medico && isCalendarSincroCancellazioni)
                            {
                                numOpeTot++;

                                if (numOpeTot % floodControl == 0)
                                {
                                    percentuale++;
                                }
                                try
                                {
                                    using (odbcConnectionUser = new OdbcConnection(connStringUser))
                                    {
                                        odbcConnectionUser.Open();
                                        appuntaRow = GUtils.GetAppuntaByXxcode(_appuntaTableAdapter, odbcConnectionUser, appucale.db_xxcode, true);
                                    }

                                    // When the row is found, it is deleted and the appucale row is
                                    // kept as a record with state 7. When it is missing, the
                                    // appucale row itself is deleted.
                                    if (appuntaRow != null)
                                    {
                                        using (odbcConnectionUser = new OdbcConnection(connStringUser))
                                        {
                                            qry = new StringBuilder("DELETE FROM Appunta ");
                                            qry.Append(" WHERE db_xxcode = '" + appucale.db_xxcode + "' ; ");

                                            odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser) { CommandType = CommandType.Text };

                                            odbcConnectionUser.Open();
                                            odbcCmd.ExecuteNonQuery();
                                        }
                                        Program.logger.Debug("Cancellato su quaderno " + odbcCmd.CommandText);
                                        // apCancellatiOff counts agenda deletions made from
                                        // calendar data.
                                        apCancellatiOff++;

                                        if (isNonCancellare)
                                        {
                                            dataSetLog1.LogSincro.AddLogSincroRow("Note giornaliere", uteRow.calendario, "Cancellazione", "Quaderno",
                                                "Note giornaliere", appucale.db_cadata.ToString("dd/MM/yyyy"), "", "", (appucale.db_casumma != appucale.db_note));

                                            bgWorker.ReportProgress(percentuale, $"Nota cancellata offline: {appucale.db_cadata.Date:dd/MM/yyyy}");
                                        }
                                        else
                                        {
                                            dataSetLog1.LogSincro.AddLogSincroRow(dataSetConfigQuaderno1.AGENDAMEDICI.Where(e => e.db_agmedcod == uteRow.medico.ToString()).First().db_agmedesc, uteRow.calendario, "Cancellazione", "Quaderno",
                                                appucale.db_cadescr.Trim(), appucale.db_cadata.ToString("dd/MM/yyyy"), appucale.db_caorein.ToString("00.00").Replace(",", ":"), appucale.db_caoreou.ToString("00.00").Replace(",", ":"), (appucale.db_casumma != appucale.db_note));

                                            bgWorker.ReportProgress(percentuale, $"Appuntamento cancellato offline: {appucale.db_cadescr.Trim()} ({appucale.db_cadata:dd/MM/yyyy})");
                                        }

                                        // Bookkeeping after the delete: the code is cleared, the
                                        // state set to 7, the agenda-side fields aligned with the
                                        // calendar values, and db_datatam set from the deleted
                                        // row's db_datatim.
                                        qry = new StringBuilder("UPDATE appucale SET ");
                                        qry.Append(" db_operaca = 0, ");
                                        qry.Append(" db_stato = 7 , ");
                                        qry.Append(" db_note = ? , ");
                                        qry.Append(" db_apdata = ? , ");
                                        qry.Append(" db_aporeou = " + appucale.db_caoreou.ToString().Replace(',', '.') + " , ");
                                        qry.Append(" db_aporein = " + appucale.db_caorein.ToString().Replace(',', '.') + " , ");
                                        qry.Append(" db_datatam = ?  ");
                                        qry.Append(" WHERE db_xxcode = '" + appucale.db_xxcode + "' ; ");

                                        if (Program.config.dbsqlite)
                                        {
                                            sqliteParams.Clear();
                                            // The stored note becomes the calendar summary, with
                                            // null turned into an empty string.
                                            sqliteParams.Add("@note", (appucale.db_casumma ?? ""));
                                            sqliteParams.Add("@p1", appucale.db_cadata.Date);
                                            sqliteParams.Add("@p2", appuntaRow.db_datatim);

                                            SQLiteHelp.EseguiTransazione(Path.Combine(percorsoQuaderno, "USER", "appucale.db"), qry.ToString(), sqliteParams);
                                        }
                                        else
                                        {
                                            using (odbcConnectionUser = new OdbcConnection(connStringUser))
                                            {
                                                odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser) { CommandType = CommandType.Text };
                                                odbcCmd.Parameters.Add("@note", OdbcType.Text).Value = (appucale.db_casumma ?? "");
                                                odbcCmd.Parameters.Add("@p1", OdbcType.Date).Value = appucale.db_cadata.Date;
                                                odbcCmd.Parameters.Add("@p2", OdbcType.DateTime).Value = appuntaRow.db_datatim;
                                                odbcConnectionUser.Open();

                                                odbcCmd.ExecuteNonQuery();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        qry = new StringBuilder("DELETE FROM appucale ");
                                        qry.Append(" WHERE db_xxcode = '" + appucale.db_xxcode + "' ; ");

                                        if (Program.config.dbsqlite)
                                        {
                                            SQLiteHelp.EseguiTransazione(Path.Combine(percorsoQuaderno, "USER", "appucale.db"), qry.ToString());
                                        }
                                        else
                                        {
                                            using (odbcConnectionUser = new OdbcConnection(connStringUser))
                                            {
                                                odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser) { CommandType = CommandType.Text };

                                                odbcConnectionUser.Open();
                                                odbcCmd.ExecuteNonQuery();
                                            }
                                        }
                                    }
                                }
                                catch (AccessViolationException av)
                                {
                                    // Counted and reported only; the row keeps code 3.
                                    errCanc++;
                                    Program.logger.Error("Errore DB cancello offline: " + av.Message);
                                    Program.logger.Error("Query cancello offline: " + qry.ToString());
                                    bgWorker.ReportProgress(percentuale, av.Message);
                                }
                                catch (Exception ex)
                                {
                                    errCanc++;
                                    Program.logger.Error("Errore cancello offline: " + ex.Message);
                                    Program.logger.Error("Query cancello offline: " + qry.ToString());
                                    // Other failures store -3 with the message and KO.
                                    appucale.db_operaca = -3;
                                    appucale.db_respons = "KO";
                                    qry = new StringBuilder("UPDATE appucale SET ");
                                    qry.Append(" db_operaca = -3, ");
                                    qry.Append(" db_request  = " + ((Program.config.dbsqlite) ? ("?,") : (" '" + GUtils.SanificaPerDbf(ex.Message, 0) + "', ")));
                                    qry.Append(" db_respons  = 'KO'");
                                    qry.Append(" WHERE db_xxcode = '" + appucale.db_xxcode + "' ; ");

                                    if (Program.config.dbsqlite)
                                    {
                                        sqliteParams.Clear();
                                        sqliteParams.Add("@ex", ex.Message ?? "");

                                        SQLiteHelp.EseguiTransazione(Path.Combine(percorsoQuaderno, "USER", "appucale.db"), qry.ToString(), sqliteParams);
                                    }
                                    else
                                    {
                                        using (odbcConnectionUser = new OdbcConnection(connStringUser))
                                        {
                                            odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser) { CommandType = CommandType.Text };

                                            if (odbcConnectionUser.State != ConnectionState.Open) odbcConnectionUser.Open();

                                            odbcCmd.ExecuteNonQuery();
                                        }
                                    }
                                    if (isNonCancellare)
                                    {
                                        // This notes message uses the yyyy-MM-dd format, unlike
                                        // the other messages.
                                        bgWorker.ReportProgress(percentuale, $"Errore cancellazione nota offline: {appucale.db_apdata.Date:yyyy-MM-dd}");
                                    }
                                    else
                                    {
                                        bgWorker.ReportProgress(percentuale, $"Errore cancellazione appuntamento offline: {appucale.db_cadescr.Trim()} ({appucale.db_apdata:dd/MM/yyyy})");
                                    }
                                    bgWorker.ReportProgress(percentuale, ex.Message);
                                }
                            }
                            else
                            {
                                // Code 4 moves an appointment into this user's agenda. The test
                                // uses db_capixel, and the UPDATE below also sets db_apmedic to
                                // this user's doctor code.
                                if (appucale.db_operaca == 4 && !appucale.Isdb_capixelNull() && appucale.db_capixel == uteRow.medico)
                                {
                                    numOpeTot++;

                                    if (numOpeTot % floodControl == 0)
                                    {
                                        percentuale++;
                                    }
                                    try
                                    {
                                        using (odbcConnectionUser = new OdbcConnection(connStringUser))
                                        {
                                            odbcConnectionUser.Open();
                                            appuntaRow = GUtils.GetAppuntaByXxcode(_appuntaTableAdapter, odbcConnectionUser, appucale.db_xxcode, true);
                                        }

                                        if (appuntaRow != null)
                                        {
                                            // Unlike code 2, the patient search uses the agenda
                                            // description, and the comparison below uses the full
                                            // trimmed calendar title rather than the part before
                                            // '|'.
                                            paziente = GUtils.RicercaPaziente(dataSetDati1, tuttodila, appuntaRow.db_apdescr, appuntaRow.db_appacod);

                                            if (paziente != null)
                                            {
                                                iniziali = "";
                                                foreach (string element in paziente.db_panome.Trim().Split(' '))
                                                {
                                                    if (!string.IsNullOrEmpty(element.Trim()))
                                                    {
                                                        iniziali += element.Trim().Substring(0, 1).ToUpper() + ".";
                                                    }
                                                }
                                            }

                                            if (paziente != null && uteRow.telefono)
                                            {
                                                telefono = GUtils.TrovaTelefono(paziente);
                                            }
                                            else
                                            {
                                                telefono = "";
                                            }

                                            noteTmp = appucale.db_casumma;
                                            if (!string.IsNullOrEmpty(telefono))
                                            {
                                                noteTmp = noteTmp.Replace(telefono, "");
                                            }

                                            // Same note rule as code 2: a differing title is kept
                                            // in front unless it equals the patient's initials.
                                            if (appuntaRow.db_apdescr.Trim() != appucale.db_cadescr.Trim())
                                            {
                                                if (appucale.db_cadescr.Trim() != iniziali)
                                                {
                                                    note = "Nome inserito su internet: " + appucale.db_cadescr.Trim() + "\r\n" + noteTmp;
                                                }
                                                else
                                                {
                                                    note = noteTmp;
                                                }
                                            }
                                            else
                                            {
                                                note = noteTmp;
                                            }

                                            qry = new StringBuilder("UPDATE Appunta SET ");
                                            qry.Append(" db_note = ? , ");
                                            qry.Append(" db_apdata = ? , ");
                                            qry.Append(" db_aporein = " + appucale.db_caorein.ToString().Replace(',', '.') + " , ");
                                            qry.Append(" db_aporeou = " + appucale.db_caoreou.ToString().Replace(',', '.') + " , ");
                                            // Writing db_apmedic assigns the row to this user's
                                            // doctor.
                                            qry.Append(" db_apmedic = " + uteRow.medico.ToString() + " ");
                                            qry.Append(" WHERE db_xxcode = '" + appucale.db_xxcode + "' ; ");

                                            using (odbcConnectionUser = new OdbcConnection(connStringUser))
                                            {
                                                odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser) { CommandType = CommandType.Text };
                                                odbcCmd.Parameters.Add("@note", OdbcType.Text).Value = note;
                                                odbcCmd.Parameters.Add("@p1", OdbcType.Date).Value = appucale.db_cadata.Date;
                                                odbcConnectionUser.Open();

                                                odbcCmd.ExecuteNonQuery();
                                            }
                                            Program.logger.Debug("Spostato su quaderno " + odbcCmd.CommandText);
                                            // Moves are counted together with updates in
                                            // apModificatiOff.
                                            apModificatiOff++;

                                            if (isNonCancellare)
                                            {
                                                dataSetLog1.LogSincro.AddLogSincroRow("Note giornaliere", uteRow.calendario, "Spostamento", "Quaderno",
                                                    "Note giornaliere", appucale.db_cadata.ToString("dd/MM/yyyy"), "", "", (appucale.db_casumma != appucale.db_note));

                                                bgWorker.ReportProgress(percentuale, $"Note spostate offline: {appucale.db_cadata:dd/MM/yyyy} ");
                                            }
                                            else
                                            {
                                                dataSetLog1.LogSincro.AddLogSincroRow(dataSetConfigQuaderno1.AGENDAMEDICI.Where(e => e.db_agmedcod == uteRow.medico.ToString()).First().db_agmedesc, uteRow.calendario, "Spostamento", "Quaderno",
                                                    ((appucale.db_apdescr.Trim() != appucale.db_cadescr.Trim()) ? appucale.db_apdescr.Trim() + " -> " + appucale.db_cadescr.Trim() : appucale.db_cadescr.Trim()), ((appucale.db_apdata != appucale.db_cadata) ? appucale.db_apdata.ToString("dd/MM/yyyy") + " -> " + appucale.db_cadata.ToString("dd/MM/yyyy") : appucale.db_cadata.ToString("dd/MM/yyyy")),
                                                    ((appucale.db_aporein != appucale.db_caorein) ? appucale.db_aporein.ToString("00.00").Replace(",", ":") + " -> " + appucale.db_caorein.ToString("00.00").Replace(",", ":") : appucale.db_caorein.ToString("00.00").Replace(",", ":")),
                                                    ((appucale.db_aporeou != appucale.db_caoreou) ? appucale.db_aporeou.ToString("00.00").Replace(",", ":") + " -> " + appucale.db_caoreou.ToString("00.00").Replace(",", ":") : appucale.db_caoreou.ToString("00.00").Replace(",", ":")),
                                                    (appucale.db_casumma != appucale.db_note));

                                                bgWorker.ReportProgress(percentuale, $"Appuntamento spostato offline: {appucale.db_cadescr.Trim()} ({appucale.db_cadata:dd/MM/yyyy})");
                                            }

                                            // State 6 and the request text mark the move done in
                                            // memory before the bookkeeping call.
                                            appucale.db_operaca = decimal.Zero;
                                            appucale.db_stato = 6;
                                            appucale.db_request = "spostato su quaderno";

                                            using (odbcConnectionUser = new OdbcConnection(connStringUser))
                                            {
                                                odbcConnectionUser.Open();
                                                // Reloads the row after the update, so the
                                                // conversion and bookkeeping below use the stored
                                                // values, including the new doctor.
                                                appuntaRow = new AgendaSync.DataSetUserTableAdapters.appuntaTableAdapter { Connection = odbcConnectionUser }.GetDataByXXCode(appucale.db_xxcode).FirstOrDefault();
                                            }

                                            try
                                            {
                                                // Same start-time conversion as in the insert path:
                                                // clamp negatives to 0, split the 00.00 text, fall
                                                // back to 00:00 on failure.
                                                if (appuntaRow.db_aporein < 0) appuntaRow.db_aporein = 0;
                                                timeIn = new TimeSpan(Convert.ToInt16(appuntaRow.db_aporein.ToString("00.00").Substring(0, 2)), Convert.ToInt16(appuntaRow.db_aporein.ToString("00.00").Substring(3, 2)), 0);
                                            }
                                            catch (Exception ex)
                                            {
                                                Program.logger.Error("Errore conversione decimal db_aporein in datetime " + ex.Message + " : " + appuntaRow.db_aporein.ToString());
                                                bgWorker.ReportProgress(percentuale, "Errore conversione valore in orario: " + appuntaRow.db_aporein.ToString());
                                                timeIn = new TimeSpan(0, 0, 0);
                                            }

                                            try
                                            {
                                                if (appuntaRow.db_aporeou < 0) appuntaRow.db_aporeou = 0;
                                                timeOut = new TimeSpan(Convert.ToInt16(appuntaRow.db_aporeou.ToString("00.00").Substring(0, 2)), Convert.ToInt16(appuntaRow.db_aporeou.ToString("00.00").Substring(3, 2)), 0);
                                            }
                                            catch (Exception ex)
                                            {
                                                Program.logger.Error("Errore conversione decimal db_aporeou in datetime " + ex.Message + " : " + appuntaRow.db_aporeou.ToString());
                                                bgWorker.ReportProgress(percentuale, "Errore conversione valore in orario: " + appuntaRow.db_aporeou.ToString());
                                                timeOut = new TimeSpan(0, 0, 0);
                                            }

                                            appuntaRow.db_apdata = new DateTime(appuntaRow.db_apdata.Year, appuntaRow.db_apdata.Month, appuntaRow.db_apdata.Day,
                                                timeIn.Hours, timeIn.Minutes, 0);

                                            appuntaRow.db_apdataou = new DateTime(appuntaRow.db_apdata.Year, appuntaRow.db_apdata.Month, appuntaRow.db_apdata.Day,
                                                timeOut.Hours, timeOut.Minutes, 0);

                                            // false and 6 mark the move path, against true and 9
                                            // for the insert path.
                                            AggiornoAppucaleModificheOffline(uteRow, appuntaRow, appucale, false, 6);

                                            ControlloQuota(ref quota, ref start);
                                            // After the agenda move, the calendar event is
                                            // re-stamped with the new doctor code.
                                            getRequest = service.Events.Get(uteRow.idcalendario.Trim(), appucale.db_caid.Trim());
                                            getRequest.TimeZone = Program.timeZone;

                                            /*********** RETRY ***********/
                                            for (var i = 1; i <= 3; i++)
                                            {
                                                try
                                                {
                                                    // Same three-attempt retry; a final failure lands in
                                                    // the generic handler below and marks the row -4.
                                                    gEvent = getRequest.Execute();
                                                    break;
                                                }
                                                catch
                                                {
                                                    System.Threading.Thread.Sleep(3000 * i);
                                                    if (i == 3) throw;
                                                }
                                            }
                                            /*********** RETRY ***********/
                                            gEvent.Status = "confirmed";
                                            // Only pixel and licenza are rewritten here, directly
                                            // in the event's existing shared properties, and the
                                            // confirmed status is sent with them.
                                            gEvent.ExtendedProperties.Shared["pixel"] = uteRow.medico.ToString();
                                            gEvent.ExtendedProperties.Shared["licenza"] = Program.codLicenza;

                                            ControlloQuota(ref quota, ref start);
                                            updateReq = service.Events.Update(gEvent, uteRow.idcalendario.Trim(), appucale.db_caid.Trim());

                                            /*********** RETRY ***********/
                                            for (var i = 1; i <= 3; i++)
                                            {
                                                try
                                                {
                                                    gEvent = updateReq.Execute();
                                                    break;
                                                }
                                                catch
                                                {
                                                    System.Threading.Thread.Sleep(3000 * i);
                                                    if (i == 3) throw;
                                                }
                                            }
                                            /*********** RETRY ***********/

                                            AggiornoAppucaleModificheOnline(uteRow, appucale, gEvent, "spostato su quaderno");
                                        }
                                    }
                                    catch (AccessViolationException av)
                                    {
                                        // Counted and reported only; the row keeps code 4.
                                        errMod++;
                                        Program.logger.Error("Errore DB sposto offline: " + av.Message);
                                        Program.logger.Error("Query sposto offline: " + qry.ToString());
                                        bgWorker.ReportProgress(percentuale, av.Message);
                                    }
                                    catch (Exception ex)
                                    {
                                        errMod++;
                                        Program.logger.Error("Errore sposto offline: " + ex.Message);
                                        Program.logger.Error("Query sposto offline: " + qry.ToString());
                                        // Other failures raise db_caseque by one in memory and in
                                        // the store and set -4 with KO. The end-of-loop check
                                        // compares that counter with 3; for example, a counter
                                        // that reaches 4 hands the row to
                                        // AnnullaOperazioniAppucale.
                                        appucale.db_operaca = -4;
                                        appucale.db_respons = "KO";
                                        qry = new StringBuilder("UPDATE appucale SET ");
                                        appucale.db_caseque++;
                                        qry.Append(" db_caseque = " + (Convert.ToInt32(appucale.db_caseque)) + ", ");
                                        qry.Append(" db_operaca = -4, ");
                                        qry.Append(" db_operaca = -4, ");
                                        qry.Append(" db_request  = " + ((Program.config.dbsqlite) ? ("?,") : (" '" + GUtils.SanificaPerDbf(ex.Message, 0) + "', ")));
                                        qry.Append(" db_respons  = 'KO'");
                                        qry.Append(" WHERE db_xxcode = '" + appucale.db_xxcode + "' ; ");

                                        if (Program.config.dbsqlite)
                                        {
                                            sqliteParams.Clear();
                                            sqliteParams.Add("@ex", ex.Message ?? "");

                                            SQLiteHelp.EseguiTransazione(Path.Combine(percorsoQuaderno, "USER", "appucale.db"), qry.ToString(), sqliteParams);
                                        }
                                        else
                                        {
                                            using (odbcConnectionUser = new OdbcConnection(connStringUser))
                                            {
                                                odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser) { CommandType = CommandType.Text };

                                                if (odbcConnectionUser.State != ConnectionState.Open) odbcConnectionUser.Open();

                                                odbcCmd.ExecuteNonQuery();
                                            }
                                        }
                                        // Messages show db_apdata, the agenda-side date.
                                        if (isNonCancellare)
                                        {
                                            bgWorker.ReportProgress(percentuale, $"Errore spostamento note offline: {appucale.db_apdata:dd/MM/yyyy} ");
                                        }
                                        else
                                        {
                                            bgWorker.ReportProgress(percentuale, $"Errore spostamento appuntamento offline: {appucale.db_cadescr.Trim()} ({appucale.db_apdata:dd/MM/yyyy})");
                                        }
                                        bgWorker.ReportProgress(percentuale, ex.Message);
                                    }
                                }
                                else
                                {
                                    // Code 11 repeats the stamping of shared properties that
                                    // failed after an insert into the agenda; no agenda write
                                    // happens here.
                                    if (appucale.db_operaca == 11 && !appucale.Isdb_apmedicNull() && appucale.db_apmedic == uteRow.medico)
                                    {
                                        numOpeTot++;

                                        if (numOpeTot % floodControl == 0)
                                        {
                                            percentuale++;
                                        }
                                        try
                                        {
                                            ControlloQuota(ref quota, ref start);
                                            getRequest = service.Events.Get(uteRow.idcalendario.Trim(), appucale.db_caid.Trim());
                                            getRequest.TimeZone = Program.timeZone;

                                            /*********** RETRY ***********/
                                            for (var i = 1; i <= 3; i++)
                                            {
                                                try
                                                {
                                                    gEvent = getRequest.Execute();
                                                    break;
                                                }
                                                catch
                                                {
                                                    System.Threading.Thread.Sleep(3000 * i);
                                                    if (i == 3) throw;
                                                }
                                            }
                                            /*********** RETRY ***********/
                                            gEvent.Status = "confirmed";
                                            // Keys written: pixel, studio (from appucale), xxcode
                                            // and licenza. Existing values for these keys are
                                            // overwritten, and other shared keys are kept.
                                            var datiExt = new Dictionary<string, string>();
                                            datiExt.Add("pixel", uteRow.medico.ToString());
                                            datiExt.Add("studio", appucale.db_apstudi.ToString());
                                            datiExt.Add("xxcode", appucale.db_xxcode);
                                            datiExt.Add("licenza", Program.codLicenza);
                                            if (gEvent?.ExtendedProperties != null && gEvent.ExtendedProperties.Shared != null)
                                            {
                                                foreach (var item in datiExt)
                                                {
                                                    gEvent.ExtendedProperties.Shared[item.Key] = item.Value;
                                                }
                                            }
                                            else
                                            {
                                                // Without shared properties, a new dictionary is
                                                // built from these keys, and any private properties
                                                // are kept.
                                                gEvent.ExtendedProperties = new Google.Apis.Calendar.v3.Data.Event.ExtendedPropertiesData { Shared = datiExt, Private__ = gEvent.ExtendedProperties?.Private__ ?? null };
                                            }

                                            ControlloQuota(ref quota, ref start);
                                            updateReq = service.Events.Update(gEvent, uteRow.idcalendario.Trim(), appucale.db_caid.Trim());

                                            /*********** RETRY ***********/
                                            for (var i = 1; i <= 3; i++)
                                            {
                                                try
                                                {
                                                    gEvent = updateReq.Execute();
                                                    break;
                                                }
                                                catch
                                                {
                                                    System.Threading.Thread.Sleep(3000 * i);
                                                    if (i == 3) throw;
                                                }
                                            }
                                            /*********** RETRY ***********/
                                            Program.logger.Debug($"Aggiornato xxcode su calendar {appucale.db_xxcode} {gEvent.Summary}");

                                            // Passes the stamped event to
                                            // AggiornoAppucaleModificheOnline.
                                            AggiornoAppucaleModificheOnline(uteRow, appucale, gEvent, "aggiornato xxcode su calendar");
                                        }
                                        catch (AccessViolationException av)
                                        {
                                            // Counted and reported only, so the row keeps code 11.
                                            // qry holds whatever query text was built last, since
                                            // this branch builds none before its calls.
                                            errMod++;
                                            Program.logger.Error("Errore DB modifica online: " + av.Message);
                                            Program.logger.Error("Query modifica online: " + qry.ToString());
                                            bgWorker.ReportProgress(percentuale, av.Message);
                                        }
                                        catch (Exception ex)
                                        {
                                            errMod++;
                                            Program.logger.Error("Errore modifica online: " + ex.Message);
                                            Program.logger.Error("Query modifica online: " + qry.ToString());
                                            // Other failures store -11 with KO; the end of the
                                            // loop then turns the row back into 11 or cancels it.
                                            appucale.db_operaca = -11;
                                            appucale.db_respons = "KO";
                                            qry = new StringBuilder("UPDATE appucale SET ");
                                            qry.Append(" db_operaca  = -11,");
                                            qry.Append(" db_request  = " + ((Program.config.dbsqlite) ? ("?,") : (" '" + GUtils.SanificaPerDbf(ex.Message, 0) + "', ")));
                                            qry.Append(" db_respons  = 'KO'");
                                            qry.Append(" WHERE db_xxcode = '" + appucale.db_xxcode + "' ; ");

                                            if (Program.config.dbsqlite)
                                            {
                                                sqliteParams.Clear();
                                                sqliteParams.Add("@ex", ex.Message ?? "");

                                                SQLiteHelp.EseguiTransazione(Path.Combine(percorsoQuaderno, "USER", "appucale.db"), qry.ToString(), sqliteParams);
                                            }
                                            else
                                            {
                                                using (odbcConnectionUser = new OdbcConnection(connStringUser))
                                                {
                                                    odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser) { CommandType = CommandType.Text };

                                                    odbcConnectionUser.Open();

                                                    odbcCmd.ExecuteNonQuery();
                                                }
                                            }
                                            if (isNonCancellare)
                                            {
                                                bgWorker.ReportProgress(percentuale, $"Errore aggiornamento note online: {appucale.db_apdata:dd/MM/yyyy} ");
                                            }
                                            else
                                            {
                                                bgWorker.ReportProgress(percentuale, $"Errore aggiornamento appuntamento online: {appucale.db_cadescr.Trim()} ({appucale.db_apdata:dd/MM/yyyy})");
                                            }
                                            bgWorker.ReportProgress(percentuale, ex.Message);
                                        }
                                    }
                                    else
                                    {
                                        Program.logger.Debug("Non ho eseguito l'operazione");
                                    }
                                }
                            }
                        }
                    }
                }
                else if (appucale.db_operaca == decimal.Zero && appucale.db_operaqu != decimal.Zero)
                {
                    // Code 1 creates a new event in this user's calendar.
                    if (appucale.db_operaqu == 1 && !appucale.Isdb_apmedicNull() && appucale.db_apmedic == uteRow.medico)
                    {
                        try
                        {
                            numOpeTot++;

                            if (numOpeTot % floodControl == 0)
                            {
                                percentuale++;
                            }

                            // Builds the new event from the appucale row.
                            gEvent = GeneraNuovoEventoCalendar(appucale);
                            // In automatic mode with invitations, the patient found through the
                            // in-memory agenda row is added as the only attendee when the email
                            // passes ValidaEmail, and isSetAttendees then has Google send updates.
                            if (abilitaInvitati && Program.isAutomatico && !StoResettando)
                            {
                                appuntaRow = dataSetUser1.appunta.Where(x => x.db_xxcode == appucale.db_xxcode).FirstOrDefault();
                                if (appuntaRow != null)
                                {
                                    paziente = GUtils.RicercaPaziente(dataSetDati1, tuttodila, appuntaRow.db_apdescr, appuntaRow.db_appacod);
                                    if (paziente != null && GUtils.ValidaEmail(paziente.db_paemail))
                                    {
                                        gEvent.Attendees = new List<Google.Apis.Calendar.v3.Data.EventAttendee>();
                                        gEvent.Attendees.Add(new Google.Apis.Calendar.v3.Data.EventAttendee { Email = paziente.db_paemail.Trim() });
                                        isSetAttendees = true;
                                    }
                                }
                            }
                            ControlloQuota(ref quota, ref start);
                            // Inserted into uteRow.idcalendario. SendUpdates All asks Google to
                            // notify every attendee.
                            Google.Apis.Calendar.v3.EventsResource.InsertRequest insertReq = service.Events.Insert(gEvent, uteRow.idcalendario);
                            if (isSetAttendees)
                            {
                                insertReq.SendUpdates = Google.Apis.Calendar.v3.EventsResource.InsertRequest.SendUpdatesEnum.All;
                            }

                            /*********** RETRY ***********/
                            for (var i = 1; i <= 3; i++)
                            {
                                // Same three-attempt retry. The returned event carries the id
                                // Google assigned, and it is passed to
                                // AggiornoAppucaleModificheOnline below.
                                try
                                {
                                    gEvent = insertReq.Execute();
                                    break;
                                }
                                catch
                                {
                                    System.Threading.Thread.Sleep(3000 * i);
                                    if (i == 3) throw;
                                }
                            }
                            /*********** RETRY ***********/
                            Program.logger.Debug($"Inserito su calendar {appucale.db_xxcode} {gEvent.Summary} {gEvent.Start.DateTime?.ToString() ?? gEvent.Start.Date ?? ""}");
                            // apInseritiOn counts events created on the calendar.
                            apInseritiOn++;

                            // Here a zero db_apmedic, not isNonCancellare, selects the note
                            // wording.
                            if (appucale.db_apmedic == decimal.Zero)
                            {
                                dataSetLog1.LogSincro.AddLogSincroRow("Note giornaliere", uteRow.calendario, "Inserimento", "Google", "Note giornaliere", appucale.db_apdata.ToString("dd/MM/yyyy"),
                                    "", "", (appucale.db_casumma != appucale.db_note));

                                bgWorker.ReportProgress(percentuale, $"Nota inserita online: {appucale.db_apdata:dd/MM/yyyy}");
                            }
                            else
                            {
                                // Log values are the agenda-side description, date and times,
                                // because those are what was sent.
                                dataSetLog1.LogSincro.AddLogSincroRow(dataSetConfigQuaderno1.AGENDAMEDICI.Where(e => e.db_agmedcod == uteRow.medico.ToString()).First().db_agmedesc, uteRow.calendario, "Inserimento", "Google", appucale.db_apdescr.Trim(), appucale.db_apdata.ToString("dd/MM/yyyy"),
                                    appucale.db_aporein.ToString("00.00").Replace(",", ":"), appucale.db_aporeou.ToString("00.00").Replace(",", ":"), (appucale.db_casumma != appucale.db_note));

                                bgWorker.ReportProgress(percentuale, $"Appuntamento inserito online: {appucale.db_apdescr.Trim()} ({appucale.db_apdata:dd/MM/yyyy})");
                            }

                            // Records the result for this row together with the created event.
                            AggiornoAppucaleModificheOnline(uteRow, appucale, gEvent, "inserito su calendar");
                        }
                        catch (AccessViolationException av)
                        {
                            // Counted and reported only; the row keeps code 1 for the calendar
                            // side.
                            errIns++;
                            Program.logger.Error("Errore DB inserisco online: " + av.Message);
                            Program.logger.Error("Query inserisco online: " + qry.ToString());
                            bgWorker.ReportProgress(percentuale, av.Message);
                        }
                        catch (Exception ex)
                        {
                            errIns++;
                            Program.logger.Error("Errore inserisco online: " + ex.Message);
                            Program.logger.Error("Query inserisco online: " + qry.ToString());
                            // Other failures store -1 with KO. If the end-of-loop check rearms the
                            // row, it becomes 1 again, and a later pass repeats the insert.
                            appucale.db_operaqu = -1;
                            appucale.db_respons = "KO";
                            qry = new StringBuilder("UPDATE appucale SET ");
                            qry.Append(" db_operaqu  = -1 ,");
                            qry.Append(" db_request  = " + ((Program.config.dbsqlite) ? ("?,") : (" '" + GUtils.SanificaPerDbf(ex.Message, 0) + "', ")));
                            qry.Append(" db_respons  = 'KO'");
                            qry.Append(" WHERE db_xxcode = '" + appucale.db_xxcode + "' ; ");

                            if (Program.config.dbsqlite)
                            {
                                sqliteParams.Clear();
                                sqliteParams.Add("@ex", ex.Message ?? "");

                                SQLiteHelp.EseguiTransazione(Path.Combine(percorsoQuaderno, "USER", "appucale.db"), qry.ToString(), sqliteParams);
                            }
                            else
                            {
                                using (odbcConnectionUser = new OdbcConnection(connStringUser))
                                {
                                    odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser) { CommandType = CommandType.Text };

                                    odbcConnectionUser.Open();

                                    odbcCmd.ExecuteNonQuery();
                                }
                            }
                            // Note wording is again chosen by a zero db_apmedic.
                            if (appucale.db_apmedic == decimal.Zero)
                            {
                                bgWorker.ReportProgress(percentuale, $"Errore inserimento nota online: {appucale.db_apdata:dd/MM/yyyy}");
                            }
                            else
                            {
                                bgWorker.ReportProgress(percentuale, $"Errore inserimento appuntamento online: {appucale.db_apdescr.Trim()} ({appucale.db_apdata:dd/MM/yyyy})");
                            }
                            bgWorker.ReportProgress(percentuale, ex.Message);
                        }
                    }
                    else
                    {
                        // Codes 2 and 7 both rewrite the existing event from agenda data.
                        if ((appucale.db_operaqu == 2 || appucale.db_operaqu == 7) && !appucale.Isdb_apmedicNull() && appucale.db_apmedic == uteRow.medico)
                        {
                            numOpeTot++;

                            if (numOpeTot % floodControl == 0)
                            {
                                percentuale++;
                            }

                            try
                            {
                                ControlloQuota(ref quota, ref start);
                                // Reads the current event first, so that only the fields set below
                                // change and its other properties are preserved.
                                getRequest = service.Events.Get(uteRow.idcalendario.Trim(), appucale.db_caid.Trim());
                                getRequest.TimeZone = Program.timeZone;

                                /*********** RETRY ***********/
                                for (var i = 1; i <= 3; i++)
                                {
                                    try
                                    {
                                        gEvent = getRequest.Execute();
                                        break;
                                    }
                                    catch
                                    {
                                        System.Threading.Thread.Sleep(3000 * i);
                                        if (i == 3) throw;
                                    }
                                }
                                /*********** RETRY ***********/
                                gEvent.Status = "confirmed";

                                // When the event has shared properties, studio is always
                                // rewritten, xxcode and licenza are added only when missing so
                                // existing values stay, and prestazioni follows the agenda when
                                // exporting is enabled. Events without shared properties are sent
                                // without any of these keys.
                                if (gEvent?.ExtendedProperties != null && gEvent.ExtendedProperties.Shared != null)
                                {
                                    if (gEvent.ExtendedProperties.Shared.ContainsKey("studio"))
                                    {
                                        gEvent.ExtendedProperties.Shared["studio"] = appucale.db_apstudi.ToString();
                                    }
                                    else
                                    {
                                        gEvent.ExtendedProperties.Shared.Add("studio", appucale.db_apstudi.ToString());
                                    }
                                    if (!gEvent.ExtendedProperties.Shared.ContainsKey("xxcode"))
                                    {
                                        gEvent.ExtendedProperties.Shared.Add("xxcode", appucale.db_xxcode);
                                    }
                                    if (!gEvent.ExtendedProperties.Shared.ContainsKey("licenza"))
                                    {
                                        gEvent.ExtendedProperties.Shared.Add("licenza", Program.codLicenza);
                                    }


                                    if (esportaPrestazioniInAppuntamento)
                                    {
                                        // The services linked to this agenda code are joined with
                                        // ';'; for example, two entries A and B become 'A;B'. An
                                        // empty or null result removes an existing prestazioni
                                        // key.
                                        prestazioni = GUtils.GetPreventByApXxcode(_preventTableAdapter, dataSetDati1, odbcConnectionDati, connStringDati, appucale.db_xxcode, false);
                                        if (prestazioni != null && prestazioni.Length > 0)
                                        {
                                            if (!gEvent.ExtendedProperties.Shared.ContainsKey("prestazioni"))
                                            {
                                                gEvent.ExtendedProperties.Shared.Add("prestazioni", String.Join(";", prestazioni));
                                            }
                                            else
                                            {
                                                gEvent.ExtendedProperties.Shared["prestazioni"] = string.Join(";", prestazioni);
                                            }
                                        }
                                        else if (gEvent.ExtendedProperties.Shared.ContainsKey("prestazioni"))
                                        {
                                            gEvent.ExtendedProperties.Shared.Remove("prestazioni");
                                        }
                                    }
                                }

                                // Title and description come from the agenda side; with
                                // gestConfermati, the note goes through DecodeEmoji first.
                                gEvent.Summary = appucale.db_apdescr.Trim();
                                gEvent.Description = (gestConfermati) ? GUtils.DecodeEmoji(appucale.db_note.Trim()) : appucale.db_note.Trim();

                                // A zero doctor code makes an all-day entry whose start and end
                                // are the same yyyy-MM-dd date.
                                if (appucale.db_apmedic == decimal.Zero)
                                {
                                    gEvent.Start = new Google.Apis.Calendar.v3.Data.EventDateTime()
                                    {
                                        Date = appucale.db_apdata.Date.ToString("yyyy-MM-dd")
                                    };
                                    gEvent.End = new Google.Apis.Calendar.v3.Data.EventDateTime()
                                    {
                                        Date = appucale.db_apdata.Date.ToString("yyyy-MM-dd")
                                    };
                                }
                                else
                                {
                                    // The location is the studio description from AGENDASTUDI for
                                    // the row's studio code, or empty when none matches.
                                    gEvent.Location = dataSetConfigQuaderno1.AGENDASTUDI.Where(s => s.db_agstcod == appucale.db_apstudi.ToString()).FirstOrDefault()?.db_agstdescr ?? "";
                                    // The start comes from db_aporein: 14.45 formats as 14.45, or
                                    // 14,45 under a comma culture, giving 14:45 on db_apdata in
                                    // the Europe/Rome zone. The end is built the same way from
                                    // db_aporeou.
                                    gEvent.Start = new Google.Apis.Calendar.v3.Data.EventDateTime()
                                    {
                                        DateTime = new DateTime(appucale.db_apdata.Year, appucale.db_apdata.Month, appucale.db_apdata.Day,
                                        Convert.ToInt16(appucale.db_aporein.ToString("00.00").Substring(0, 2)), Convert.ToInt16(appucale.db_aporein.ToString("00.00").Substring(3, 2)), 0),

                                        TimeZone = "Europe/Rome"
                                    };

                                    gEvent.End = new Google.Apis.Calendar.v3.Data.EventDateTime()
                                    {
                                        DateTime = new DateTime(appucale.db_apdata.Year, appucale.db_apdata.Month, appucale.db_apdata.Day,
                                        Convert.ToInt16(appucale.db_aporeou.ToString("00.00").Substring(0, 2)), Convert.ToInt16(appucale.db_aporeou.ToString("00.00").Substring(3, 2)), 0),

                                        TimeZone = "Europe/Rome"
                                    };
                                }

                                // In automatic mode with invitations, a change of date or of
                                // either time against the calendar copy makes Google notify
                                // attendees. The patient is added as attendee only if the event
                                // has none yet.
                                if (abilitaInvitati && Program.isAutomatico && !StoResettando)
                                {
                                    if (appucale.db_apdata != appucale.db_cadata || appucale.db_aporein != appucale.db_caorein || appucale.db_aporeou != appucale.db_caoreou)
                                    {
                                        isSetAttendees = true;
                                        if (gEvent.Attendees == null || gEvent.Attendees.Count == 0)
                                        {
                                            appuntaRow = dataSetUser1.appunta.Where(x => x.db_xxcode == appucale.db_xxcode).FirstOrDefault();

                                            if (appuntaRow != null)
                                            {
                                                paziente = GUtils.RicercaPaziente(dataSetDati1, tuttodila, appuntaRow.db_apdescr, appuntaRow.db_appacod);
                                                if (paziente != null && GUtils.ValidaEmail(paziente.db_paemail))
                                                {
                                                    gEvent.Attendees = new List<Google.Apis.Calendar.v3.Data.EventAttendee>();
                                                    gEvent.Attendees.Add(new Google.Apis.Calendar.v3.Data.EventAttendee { Email = paziente.db_paemail.Trim() });
                                                }
                                            }
                                        }
                                    }
                                }

                                ControlloQuota(ref quota, ref start);
                                updateReq = service.Events.Update(gEvent, uteRow.idcalendario.Trim(), appucale.db_caid.Trim());
                                // isSetAttendees may be true here with the existing attendee list
                                // left as it was; notification then goes to the guests already on
                                // the event.
                                if (isSetAttendees)
                                {
                                    updateReq.SendUpdates = Google.Apis.Calendar.v3.EventsResource.UpdateRequest.SendUpdatesEnum.All;
                                }

                                /*********** RETRY ***********/
                                for (var i = 1; i <= 3; i++)
                                {
                                    // Same retry; the type of the final exception decides which
                                    // handler below runs.
                                    try
                                    {
                                        gEvent = updateReq.Execute();
                                        break;
                                    }
                                    catch
                                    {
                                        System.Threading.Thread.Sleep(3000 * i);
                                        if (i == 3) throw;
                                    }
                                }
                                /*********** RETRY ***********/

                                Program.logger.Debug($"Modificato su calendar {appucale.db_xxcode} {gEvent.Summary} {gEvent.Start.DateTime?.ToString() ?? gEvent.Start.Date ?? ""}");

                                // apModificatiOn counts events updated on the calendar.
                                apModificatiOn++;

                                if (isNonCancellare)
                                {
                                    dataSetLog1.LogSincro.AddLogSincroRow("Note giornaliere", uteRow.calendario, "Modifica", "Google",
                                        "Note giornaliere", appucale.db_apdata.ToString("dd/MM/yyyy"), "", "", (appucale.db_casumma != appucale.db_note));

                                    bgWorker.ReportProgress(percentuale, $"Nota aggiornata online: {appucale.db_apdata:dd/MM/yyyy} ");
                                }
                                else
                                {
                                    // On this side the arrow runs from the calendar value to the
                                    // agenda value, the reverse of the agenda-side logs.
                                    dataSetLog1.LogSincro.AddLogSincroRow(dataSetConfigQuaderno1.AGENDAMEDICI.Where(e => e.db_agmedcod == uteRow.medico.ToString()).First().db_agmedesc, uteRow.calendario, "Modifica", "Google",
                                        ((appucale.db_apdescr.Trim() != appucale.db_cadescr.Trim()) ? appucale.db_cadescr.Trim() + " -> " + appucale.db_apdescr.Trim() : appucale.db_apdescr.Trim()), ((appucale.db_apdata != appucale.db_cadata) ? appucale.db_cadata.ToString("dd/MM/yyyy") + " -> " + appucale.db_apdata.ToString("dd/MM/yyyy") : appucale.db_apdata.ToString("dd/MM/yyyy")),
                                        ((appucale.db_aporein != appucale.db_caorein) ? appucale.db_caorein.ToString("00.00").Replace(",", ":") + " -> " + appucale.db_aporein.ToString("00.00").Replace(",", ":") : appucale.db_aporein.ToString("00.00").Replace(",", ":")),
                                        ((appucale.db_aporeou != appucale.db_caoreou) ? appucale.db_caoreou.ToString("00.00").Replace(",", ":") + " -> " + appucale.db_aporeou.ToString("00.00").Replace(",", ":") : appucale.db_aporeou.ToString("00.00").Replace(",", ":")),
                                        (appucale.db_casumma != appucale.db_note));

                                    bgWorker.ReportProgress(percentuale, $"Appuntamento aggiornato online: {appucale.db_apdescr.Trim()} ({appucale.db_apdata:dd/MM/yyyy})");
                                }

                                // Passes the updated event and the request text to the
                                // bookkeeping.
                                AggiornoAppucaleModificheOnline(uteRow, appucale, gEvent, "modificato su calendar");
                            }
                            catch (AccessViolationException av)
                            {
                                // Counted and reported only. rowErrorMsg stays empty, so the
                                // common handler below is not triggered.
                                errMod++;
                                Program.logger.Error("Errore DB modifica online: " + av.Message);
                                Program.logger.Error("Query modifica online: " + qry.ToString());
                                bgWorker.ReportProgress(percentuale, av.Message);
                            }
                            catch (Google.GoogleApiException gex)
                            {
                                // A 404, or a 403 whose first error reason is forbidden, means the
                                // event cannot be updated. The row gets -1 with KO, which the end
                                // of the loop may turn into code 1, so a later pass inserts a
                                // fresh event.
                                if ((gex.Error != null) && (gex.Error.Code == 404 || (gex.Error.Code == 403 && gex.Error.Errors != null && gex.Error.Errors.FirstOrDefault().Reason.ToUpper() == "FORBIDDEN")))
                                {
                                    errMod++;
                                    Program.logger.Error("Errore GoogleApi modifica online: " + gex.Message);
                                    Program.logger.Error("Query modifica online: " + qry.ToString());
                                    // On this path rowErrorMsg stays empty, so the common handler
                                    // below does not run a second time.
                                    appucale.db_operaqu = -1;
                                    appucale.db_respons = "KO";
                                    qry = new StringBuilder("UPDATE appucale SET ");
                                    qry.Append(" db_operaqu  = -1,");
                                    qry.Append(" db_request  = " + ((Program.config.dbsqlite) ? ("?,") : (" '" + GUtils.SanificaPerDbf(gex.Message, 0) + "', ")));
                                    qry.Append(" db_respons  = 'KO'");
                                    qry.Append(" WHERE db_xxcode = '" + appucale.db_xxcode + "' ; ");

                                    if (Program.config.dbsqlite)
                                    {
                                        sqliteParams.Clear();
                                        sqliteParams.Add("@ex", gex.Message ?? "");

                                        SQLiteHelp.EseguiTransazione(Path.Combine(percorsoQuaderno, "USER", "appucale.db"), qry.ToString(), sqliteParams);
                                    }
                                    else
                                    {
                                        using (odbcConnectionUser = new OdbcConnection(connStringUser))
                                        {
                                            odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser) { CommandType = CommandType.Text };

                                            odbcConnectionUser.Open();

                                            odbcCmd.ExecuteNonQuery();
                                        }
                                    }
                                    if (isNonCancellare)
                                    {
                                        bgWorker.ReportProgress(percentuale, $"Errore aggiornamento note online: {appucale.db_apdata:dd/MM/yyyy} ");
                                    }
                                    else
                                    {
                                        bgWorker.ReportProgress(percentuale, $"Errore aggiornamento appuntamento online: {appucale.db_cadescr.Trim()} ({appucale.db_apdata:dd/MM/yyyy})");
                                    }
                                    bgWorker.ReportProgress(percentuale, gex.Message);
                                }
                                else
                                {
                                    // Other Google errors reach the common failure handling below
                                    // through rowErrorMsg.
                                    rowErrorMsg = gex.Message;
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any other exception also goes through rowErrorMsg.
                                rowErrorMsg = ex.Message;
                            }

                            // Common failure handling. In the store db_caseque is raised by one,
                            // capped at 999 (so 998 becomes 999 and 999 stays 999), and the row
                            // gets -2 with KO.
                            if (!string.IsNullOrEmpty(rowErrorMsg))
                            {
                                errMod++;
                                Program.logger.Error("Errore modifica online: " + rowErrorMsg);
                                Program.logger.Error("Query modifica online: " + qry.ToString());
                                appucale.db_operaqu = -2;
                                appucale.db_respons = "KO";
                                qry = new StringBuilder("UPDATE appucale SET ");
                                qry.Append(" db_caseque  = " + ((Convert.ToInt32(appucale.db_caseque + 1) > 999) ? 999 : Convert.ToInt32(appucale.db_caseque + 1)) + ",");
                                qry.Append(" db_operaqu  = -2,");
                                qry.Append(" db_request  = " + ((Program.config.dbsqlite) ? ("?,") : (" '" + GUtils.SanificaPerDbf(rowErrorMsg, 0) + "', ")));
                                qry.Append(" db_respons  = 'KO'");
                                qry.Append(" WHERE db_xxcode = '" + appucale.db_xxcode + "' ; ");

                                if (Program.config.dbsqlite)
                                {
                                    sqliteParams.Clear();
                                    sqliteParams.Add("@ex", rowErrorMsg ?? "");

                                    SQLiteHelp.EseguiTransazione(Path.Combine(percorsoQuaderno, "USER", "appucale.db"), qry.ToString(), sqliteParams);
                                }
                                else
                                {
                                    using (odbcConnectionUser = new OdbcConnection(connStringUser))
                                    {
                                        odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser) { CommandType = CommandType.Text };

                                        odbcConnectionUser.Open();

                                        odbcCmd.ExecuteNonQuery();
                                    }
                                }
                                if (isNonCancellare)
                                {
                                    bgWorker.ReportProgress(percentuale, $"Errore aggiornamento note online: {appucale.db_apdata:dd/MM/yyyy} ");
                                }
                                else
                                {
                                    bgWorker.ReportProgress(percentuale, $"Errore aggiornamento appuntamento online: {appucale.db_cadescr.Trim()} ({appucale.db_apdata:dd/MM/yyyy})");
                                }
                                bgWorker.ReportProgress(percentuale, rowErrorMsg);
                            }
                        }
                        else
                        {
                            // Code 3 cancels the event by setting its status to cancelled and
                            // updating it, rather than issuing a delete request.
                            if (appucale.db_operaqu == 3 && !appucale.Isdb_apmedicNull() && appucale.db_apmedic == uteRow.medico)
                            {
                                numOpeTot++;

                                if (numOpeTot % floodControl == 0)
                                {
                                    percentuale++;
                                }

                                try
                                {
                                    // Get and Update each use their own quota check and retry.
                                    ControlloQuota(ref quota, ref start);
                                    getRequest = service.Events.Get(uteRow.idcalendario.Trim(), appucale.db_caid.Trim());
                                    getRequest.TimeZone = Program.timeZone;

                                    /*********** RETRY ***********/
                                    for (var i = 1; i <= 3; i++)
                                    {
                                        try
                                        {
                                            gEvent = getRequest.Execute();
                                            break;
                                        }
                                        catch
                                        {
                                            System.Threading.Thread.Sleep(3000 * i);
                                            if (i == 3) throw;
                                        }
                                    }
                                    /*********** RETRY ***********/
                                    gEvent.Status = "cancelled";

                                    ControlloQuota(ref quota, ref start);
                                    updateReq = service.Events.Update(gEvent, uteRow.idcalendario.Trim(), appucale.db_caid.Trim());

                                    /*********** RETRY ***********/
                                    for (var i = 1; i <= 3; i++)
                                    {
                                        try
                                        {
                                            gEvent = updateReq.Execute();
                                            break;
                                        }
                                        catch
                                        {
                                            System.Threading.Thread.Sleep(3000 * i);
                                            if (i == 3) throw;
                                        }
                                    }
                                    /*********** RETRY ***********/
                                    Program.logger.Debug($"Cancellato su calendar {appucale.db_xxcode} {gEvent.Summary} {gEvent.Start.DateTime?.ToString() ?? gEvent.Start.Date ?? ""}");

                                    // apCancellatiOn counts events cancelled on the calendar.
                                    apCancellatiOn++;

                                    if (appucale.db_apmedic == decimal.Zero)
                                    {
                                        dataSetLog1.LogSincro.AddLogSincroRow("Note giornaliere", uteRow.calendario, "Cancellazione", "Google",
                                            "Note giornaliere", appucale.db_apdata.ToString("dd/MM/yyyy"), "", "", (appucale.db_casumma != appucale.db_note));

                                        // The date here is printed with its default format, time
                                        // included.
                                        bgWorker.ReportProgress(percentuale, $"Nota cancellata online: {appucale.db_apdata} ");
                                    }
                                    else
                                    {
                                        dataSetLog1.LogSincro.AddLogSincroRow(dataSetConfigQuaderno1.AGENDAMEDICI.Where(e => e.db_agmedcod == uteRow.medico.ToString()).First().db_agmedesc, uteRow.calendario, "Cancellazione", "Google",
                                            appucale.db_apdescr.Trim(), appucale.db_apdata.ToString("dd/MM/yyyy"), appucale.db_aporein.ToString("00.00").Replace(",", ":"), appucale.db_aporeou.ToString("00.00").Replace(",", ":"), (appucale.db_casumma != appucale.db_note));

                                        bgWorker.ReportProgress(percentuale, $"Appuntamento cancellato online: {appucale.db_apdescr.Trim()} ({appucale.db_apdata:dd/MM/yyyy})");
                                    }

                                    // Records the cancellation with the returned event.
                                    AggiornoAppucaleModificheOnline(uteRow, appucale, gEvent, "cancellato su calendar");
                                }
                                catch (AccessViolationException av)
                                {
                                    // Counted and reported only; the row keeps code 3.
                                    errCanc++;
                                    Program.logger.Error("Errore DB cancella online: " + av.Message);
                                    Program.logger.Error("Query cancella online: " + qry.ToString());
                                    bgWorker.ReportProgress(percentuale, av.Message);
                                }
                                catch (Google.GoogleApiException gex)
                                {
                                    // A 404, or a 403 whose first error reason is forbidden,
                                    // counts as a completed cancellation: the row is set to 0 with
                                    // OK, counted and logged like a normal one.
                                    if ((gex.Error != null) && (gex.Error.Code == 404 || (gex.Error.Code == 403 && gex.Error.Errors != null && gex.Error.Errors.FirstOrDefault().Reason.ToUpper() == "FORBIDDEN")))
                                    {
                                        appucale.db_operaqu = decimal.Zero;
                                        appucale.db_respons = "OK";
                                        qry = new StringBuilder("UPDATE appucale SET ");
                                        qry.Append(" db_operaqu  = 0,");
                                        qry.Append(" db_request  = 'cancellato su calendar', ");
                                        qry.Append(" db_respons  = 'OK'");
                                        qry.Append(" WHERE db_xxcode = '" + appucale.db_xxcode + "' ; ");

                                        if (Program.config.dbsqlite)
                                        {
                                            SQLiteHelp.EseguiTransazione(Path.Combine(percorsoQuaderno, "USER", "appucale.db"), qry.ToString());
                                        }
                                        else
                                        {
                                            using (odbcConnectionUser = new OdbcConnection(connStringUser))
                                            {
                                                odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser) { CommandType = CommandType.Text };

                                                odbcConnectionUser.Open();

                                                odbcCmd.ExecuteNonQuery();
                                            }
                                        }
                                        // The counter and log match the normal success path, so
                                        // both outcomes look the same in the summary.
                                        apCancellatiOn++;
                                        if (appucale.db_apmedic == decimal.Zero)
                                        {
                                            dataSetLog1.LogSincro.AddLogSincroRow("Note giornaliere", uteRow.calendario, "Cancellazione", "Google",
                                                "Note giornaliere", appucale.db_apdata.ToString("dd/MM/yyyy"), "", "", (appucale.db_casumma != appucale.db_note));

                                            bgWorker.ReportProgress(percentuale, $"Nota cancellata online: {appucale.db_apdata} ");
                                        }
                                        else
                                        {
                                            dataSetLog1.LogSincro.AddLogSincroRow(dataSetConfigQuaderno1.AGENDAMEDICI.Where(e => e.db_agmedcod == uteRow.medico.ToString()).First().db_agmedesc, uteRow.calendario, "Cancellazione", "Google",
                                                appucale.db_apdescr.Trim(), appucale.db_apdata.ToString("dd/MM/yyyy"), appucale.db_aporein.ToString("00.00").Replace(",", ":"), appucale.db_aporeou.ToString("00.00").Replace(",", ":"), (appucale.db_casumma != appucale.db_note));

                                            bgWorker.ReportProgress(percentuale, $"Appuntamento cancellato online: {appucale.db_apdescr.Trim()} ({appucale.db_apdata:dd/MM/yyyy})");
                                        }
                                    }
                                    else
                                    {
                                        rowErrorMsg = gex.Message;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    rowErrorMsg = ex.Message;
                                }

                                // Other failures: db_caseque is raised, capped at 999, and the row
                                // gets -3 with KO.
                                if (!string.IsNullOrEmpty(rowErrorMsg))
                                {
                                    errCanc++;
                                    Program.logger.Error("Errore cancella online: " + rowErrorMsg);
                                    Program.logger.Error("Query cancella online: " + qry.ToString());
                                    appucale.db_operaqu = -3;
                                    appucale.db_respons = "KO";
                                    qry = new StringBuilder("UPDATE appucale SET ");
                                    qry.Append(" db_caseque  = " + ((Convert.ToInt32(appucale.db_caseque + 1) > 999) ? 999 : Convert.ToInt32(appucale.db_caseque + 1)) + ",");
                                    qry.Append(" db_operaqu  = -3,");
                                    qry.Append(" db_request  = " + ((Program.config.dbsqlite) ? ("?,") : (" '" + GUtils.SanificaPerDbf(rowErrorMsg, 0) + "', ")));
                                    qry.Append(" db_respons  = 'KO'");
                                    qry.Append(" WHERE db_xxcode = '" + appucale.db_xxcode + "' ; ");

                                    if (Program.config.dbsqlite)
                                    {
                                        sqliteParams.Clear();
                                        sqliteParams.Add("@ex", rowErrorMsg ?? "");

                                        SQLiteHelp.EseguiTransazione(Path.Combine(percorsoQuaderno, "USER", "appucale.db"), qry.ToString(), sqliteParams);
                                    }
                                    else
                                    {
                                        using (odbcConnectionUser = new OdbcConnection(connStringUser))
                                        {
                                            odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser) { CommandType = CommandType.Text };

                                            odbcConnectionUser.Open();

                                            odbcCmd.ExecuteNonQuery();
                                        }
                                    }
                                    if (appucale.db_apmedic == decimal.Zero)
                                    {
                                        bgWorker.ReportProgress(percentuale, $"Errore cancellazione nota online: {appucale.db_apdata} ");
                                    }
                                    else
                                    {
                                        bgWorker.ReportProgress(percentuale, $"Errore cancellazione appuntamento online: {appucale.db_apdescr.Trim()} ({appucale.db_apdata:dd/MM/yyyy})");
                                    }
                                    bgWorker.ReportProgress(percentuale, rowErrorMsg);
                                }
                            }
                            else
                            {
                                // Code 4 moves the event from the calendar recorded in db_caidcal
                                // to this user's calendar.
                                if (appucale.db_operaqu == 4 && !appucale.Isdb_apmedicNull() && appucale.db_apmedic == uteRow.medico)
                                {
                                    numOpeTot++;

                                    if (numOpeTot % floodControl == 0)
                                    {
                                        percentuale++;
                                    }
                                    try
                                    {
                                        // The event still lies on the calendar of its old doctor (db_capixel);
                                        // db_apmedic is already the new one.
                                        uteRowOrig = dataSetConfig1.Utenti.Where(x => x.medico == appucale.db_capixel).FirstOrDefault();
                                        // Both the previous and the new doctor need a
                                        // configuration row. Otherwise the move is dropped: the
                                        // code is set to 0 with OK and a request text saying the
                                        // online move was annulled.
                                        UteRowDest = dataSetConfig1.Utenti.Where(x => x.medico == appucale.db_apmedic).FirstOrDefault();
                                        if (uteRowOrig != null && UteRowDest != null)
                                        {
                                            // With different emails, the old event is fetched and
                                            // cancelled through a service for the previous
                                            // account, then a new event is built and inserted
                                            // through this user's service. With the same email, a
                                            // single Events.Move is followed by a re-read and an
                                            // update.
                                            if (uteRowOrig.email != UteRowDest.email)
                                            {
                                                // Utili.Google.GetService builds the service for the
                                                // previous account's email.
                                                ServiceOrig = Utili.Google.GetService(uteRowOrig.email);
                                                getRequest = ServiceOrig.Events.Get(appucale.db_caidcal.Trim(), appucale.db_caid.Trim());
                                                getRequest.TimeZone = Program.timeZone;
                                                // Here the quota check follows the creation of the
                                                // request and still precedes its execution.
                                                ControlloQuota(ref quota, ref start);

                                                /*********** RETRY ***********/
                                                for (var i = 1; i <= 3; i++)
                                                {
                                                    try
                                                    {
                                                        gEvent = getRequest.Execute();
                                                        break;
                                                    }
                                                    catch
                                                    {
                                                        System.Threading.Thread.Sleep(3000 * i);
                                                        if (i == 3) throw;
                                                    }
                                                }
                                                /*********** RETRY ***********/
                                                gEvent.ExtendedProperties.Shared["pixel"] = "SKIP";
                                                // The old event's pixel key is set to SKIP before
                                                // the event is cancelled.
                                                gEvent.Status = "cancelled";
                                                updateReq = ServiceOrig.Events.Update(gEvent, appucale.db_caidcal.Trim(), appucale.db_caid.Trim());
                                                ControlloQuota(ref quota, ref start);

                                                /*********** RETRY ***********/
                                                for (var i = 1; i <= 3; i++)
                                                {
                                                    try
                                                    {
                                                        gEvent = updateReq.Execute();
                                                        break;
                                                    }
                                                    catch
                                                    {
                                                        System.Threading.Thread.Sleep(3000 * i);
                                                        if (i == 3) throw;
                                                    }
                                                }
                                                /*********** RETRY ***********/
                                                gEvent = GeneraNuovoEventoCalendar(appucale);
                                                // In automatic mode with invitations, a changed date
                                                // or time adds the patient as attendee of the new
                                                // event.
                                                if (abilitaInvitati && Program.isAutomatico && !StoResettando)
                                                {
                                                    if (appucale.db_apdata != appucale.db_cadata || appucale.db_aporein != appucale.db_caorein || appucale.db_aporeou != appucale.db_caoreou)
                                                    {
                                                        isSetAttendees = true;
                                                        appuntaRow = dataSetUser1.appunta.Where(x => x.db_xxcode == appucale.db_xxcode).FirstOrDefault();

                                                        if (appuntaRow != null)
                                                        {
                                                            paziente = GUtils.RicercaPaziente(dataSetDati1, tuttodila, appuntaRow.db_apdescr, appuntaRow.db_appacod);
                                                            if (paziente != null && GUtils.ValidaEmail(paziente.db_paemail))
                                                            {
                                                                gEvent.Attendees = new List<Google.Apis.Calendar.v3.Data.EventAttendee>();
                                                                gEvent.Attendees.Add(new Google.Apis.Calendar.v3.Data.EventAttendee { Email = paziente.db_paemail.Trim() });
                                                            }
                                                        }
                                                    }
                                                }
                                                // The new event is inserted in this user's calendar.
                                                // The event Google returns, with its new id, is what
                                                // the bookkeeping call below receives.
                                                Google.Apis.Calendar.v3.EventsResource.InsertRequest insertReq = service.Events.Insert(gEvent, uteRow.idcalendario);
                                                if (isSetAttendees)
                                                {
                                                    insertReq.SendUpdates = Google.Apis.Calendar.v3.EventsResource.InsertRequest.SendUpdatesEnum.All;
                                                }

                                                ControlloQuota(ref quota, ref start);

                                                /*********** RETRY ***********/
                                                for (var i = 1; i <= 3; i++)
                                                {
                                                    try
                                                    {
                                                        gEvent = insertReq.Execute();
                                                        break;
                                                    }
                                                    catch
                                                    {
                                                        System.Threading.Thread.Sleep(3000 * i);
                                                        if (i == 3) throw;
                                                    }
                                                }
                                                /*********** RETRY ***********/
                                            }
                                            else
                                            {
                                                ControlloQuota(ref quota, ref start);
                                                // Moves the event by id from db_caidcal to this
                                                // user's calendar.
                                                Google.Apis.Calendar.v3.EventsResource.MoveRequest moveReq = service.Events.Move(appucale.db_caidcal.Trim(), appucale.db_caid.Trim(), uteRow.idcalendario);

                                                /*********** RETRY ***********/
                                                for (var i = 1; i <= 3; i++)
                                                {
                                                    try
                                                    {
                                                        gEvent = moveReq.Execute();
                                                        break;
                                                    }
                                                    catch
                                                    {
                                                        System.Threading.Thread.Sleep(3000 * i);
                                                        if (i == 3) throw;
                                                    }
                                                }
                                                /*********** RETRY ***********/

                                                ControlloQuota(ref quota, ref start);
                                                // Re-reads the moved event once, without the retry
                                                // loop, so the edits below start from the server's
                                                // copy.
                                                gEvent = service.Events.Get(uteRow.idcalendario.Trim(), appucale.db_caid.Trim()).Execute();

                                                // pixel becomes the new doctor code. studio, xxcode,
                                                // licenza and prestazioni follow the same rules as
                                                // the code 2 update.
                                                gEvent.ExtendedProperties.Shared["pixel"] = appucale.db_apmedic.ToString();
                                                if (gEvent.ExtendedProperties.Shared.ContainsKey("studio"))
                                                {
                                                    gEvent.ExtendedProperties.Shared["studio"] = appucale.db_apstudi.ToString();
                                                }
                                                else
                                                {
                                                    gEvent.ExtendedProperties.Shared.Add("studio", appucale.db_apstudi.ToString());
                                                }
                                                if (!gEvent.ExtendedProperties.Shared.ContainsKey("xxcode"))
                                                {
                                                    gEvent.ExtendedProperties.Shared.Add("xxcode", appucale.db_xxcode);
                                                }
                                                if (!gEvent.ExtendedProperties.Shared.ContainsKey("licenza"))
                                                {
                                                    gEvent.ExtendedProperties.Shared.Add("licenza", Program.codLicenza);
                                                }

                                                if (esportaPrestazioniInAppuntamento)
                                                {
                                                    prestazioni = GUtils.GetPreventByApXxcode(_preventTableAdapter, dataSetDati1, odbcConnectionDati, connStringDati, appucale.db_xxcode, false);
                                                    if (prestazioni != null && prestazioni.Length > 0)
                                                    {
                                                        if (!gEvent.ExtendedProperties.Shared.ContainsKey("prestazioni"))
                                                        {
                                                            gEvent.ExtendedProperties.Shared.Add("prestazioni", String.Join(";", prestazioni));
                                                        }
                                                        else
                                                        {
                                                            gEvent.ExtendedProperties.Shared["prestazioni"] = string.Join(";", prestazioni);
                                                        }
                                                    }
                                                    else if (gEvent.ExtendedProperties.Shared.ContainsKey("prestazioni"))
                                                    {
                                                        gEvent.ExtendedProperties.Shared.Remove("prestazioni");
                                                    }
                                                }

                                                // Status, title, description, times and attendees
                                                // are then set exactly as in the code 2 update.
                                                gEvent.Status = "confirmed";
                                                gEvent.Summary = appucale.db_apdescr.Trim();
                                                gEvent.Description = (gestConfermati) ? GUtils.DecodeEmoji(appucale.db_note.Trim()) : appucale.db_note.Trim();

                                                if (appucale.db_apmedic == decimal.Zero)
                                                {
                                                    gEvent.Start = new Google.Apis.Calendar.v3.Data.EventDateTime()
                                                    {
                                                        Date = appucale.db_apdata.Date.ToString("yyyy-MM-dd")
                                                    };
                                                    gEvent.End = new Google.Apis.Calendar.v3.Data.EventDateTime()
                                                    {
                                                        Date = appucale.db_apdata.Date.ToString("yyyy-MM-dd")
                                                    };
                                                }
                                                else
                                                {
                                                    gEvent.Location = dataSetConfigQuaderno1.AGENDASTUDI.Where(s => s.db_agstcod == appucale.db_apstudi.ToString()).FirstOrDefault()?.db_agstdescr ?? "";
                                                    gEvent.Start = new Google.Apis.Calendar.v3.Data.EventDateTime()
                                                    {
                                                        DateTime = new DateTime(appucale.db_apdata.Year, appucale.db_apdata.Month, appucale.db_apdata.Day,
                                                        Convert.ToInt16(appucale.db_aporein.ToString("00.00").Substring(0, 2)), Convert.ToInt16(appucale.db_aporein.ToString("00.00").Substring(3, 2)), 0),

                                                        TimeZone = "Europe/Rome"
                                                    };

                                                    gEvent.End = new Google.Apis.Calendar.v3.Data.EventDateTime()
                                                    {
                                                        DateTime = new DateTime(appucale.db_apdata.Year, appucale.db_apdata.Month, appucale.db_apdata.Day,
                                                        Convert.ToInt16(appucale.db_aporeou.ToString("00.00").Substring(0, 2)), Convert.ToInt16(appucale.db_aporeou.ToString("00.00").Substring(3, 2)), 0),

                                                        TimeZone = "Europe/Rome"
                                                    };
                                                }

                                                if (abilitaInvitati && Program.isAutomatico && !StoResettando)
                                                {
                                                    if (appucale.db_apdata != appucale.db_cadata || appucale.db_aporein != appucale.db_caorein || appucale.db_aporeou != appucale.db_caoreou)
                                                    {
                                                        isSetAttendees = true;
                                                        if (gEvent.Attendees == null || gEvent.Attendees.Count == 0)
                                                        {
                                                            appuntaRow = dataSetUser1.appunta.Where(x => x.db_xxcode == appucale.db_xxcode).FirstOrDefault();

                                                            if (appuntaRow != null)
                                                            {
                                                                paziente = GUtils.RicercaPaziente(dataSetDati1, tuttodila, appuntaRow.db_apdescr, appuntaRow.db_appacod);
                                                                if (paziente != null && GUtils.ValidaEmail(paziente.db_paemail))
                                                                {
                                                                    gEvent.Attendees = new List<Google.Apis.Calendar.v3.Data.EventAttendee>();
                                                                    gEvent.Attendees.Add(new Google.Apis.Calendar.v3.Data.EventAttendee { Email = paziente.db_paemail.Trim() });
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                // Final update of the moved event, notifying
                                                // attendees when isSetAttendees is set.
                                                ControlloQuota(ref quota, ref start);
                                                updateReq = service.Events.Update(gEvent, uteRow.idcalendario.Trim(), appucale.db_caid.Trim());
                                                if (isSetAttendees)
                                                {
                                                    updateReq.SendUpdates = Google.Apis.Calendar.v3.EventsResource.UpdateRequest.SendUpdatesEnum.All;
                                                }

                                                /*********** RETRY ***********/
                                                for (var i = 1; i <= 3; i++)
                                                {
                                                    try
                                                    {
                                                        gEvent = updateReq.Execute();
                                                        break;
                                                    }
                                                    catch
                                                    {
                                                        System.Threading.Thread.Sleep(3000 * i);
                                                        if (i == 3) throw;
                                                    }
                                                }
                                                /*********** RETRY ***********/
                                            }

                                            // Both move paths end here with gEvent holding the
                                            // event on this user's calendar.
                                            Program.logger.Debug($"Spostato su calendar {appucale.db_xxcode} {gEvent.Summary} {gEvent.Start.DateTime?.ToString() ?? gEvent.Start.Date ?? ""}");

                                            apModificatiOn++;

                                            if (isNonCancellare)
                                            {
                                                dataSetLog1.LogSincro.AddLogSincroRow("Note giornaliere", uteRow.calendario, "Spostamento", "Google",
                                                    "Note giornaliere", appucale.db_apdata.ToString("dd/MM/yyyy"), "", "", (appucale.db_casumma != appucale.db_note));

                                                bgWorker.ReportProgress(percentuale, $"Nota spostata online: {appucale.db_apdata:dd/MM/yyyy} ");
                                            }
                                            else
                                            {
                                                dataSetLog1.LogSincro.AddLogSincroRow(dataSetConfigQuaderno1.AGENDAMEDICI.Where(e => e.db_agmedcod == uteRow.medico.ToString()).First().db_agmedesc, uteRow.calendario, "Spostamento", "Google",
                                                    ((appucale.db_apdescr.Trim() != appucale.db_cadescr.Trim()) ? appucale.db_cadescr.Trim() + " -> " + appucale.db_apdescr.Trim() : appucale.db_apdescr.Trim()), ((appucale.db_apdata != appucale.db_cadata) ? appucale.db_cadata.ToString("dd/MM/yyyy") + " -> " + appucale.db_apdata.ToString("dd/MM/yyyy") : appucale.db_apdata.ToString("dd/MM/yyyy")),
                                                    ((appucale.db_aporein != appucale.db_caorein) ? appucale.db_caorein.ToString("00.00").Replace(",", ":") + " -> " + appucale.db_aporein.ToString("00.00").Replace(",", ":") : appucale.db_aporein.ToString("00.00").Replace(",", ":")),
                                                    ((appucale.db_aporeou != appucale.db_caoreou) ? appucale.db_caoreou.ToString("00.00").Replace(",", ":") + " -> " + appucale.db_aporeou.ToString("00.00").Replace(",", ":") : appucale.db_aporeou.ToString("00.00").Replace(",", ":")),
                                                    (appucale.db_casumma != appucale.db_note));

                                                bgWorker.ReportProgress(percentuale, $"Appuntamento spostato online: {appucale.db_apdescr.Trim()} ({appucale.db_apdata:dd/MM/yyyy})");
                                            }

                                            // Records the move with the final event.
                                            AggiornoAppucaleModificheOnline(uteRow, appucale, gEvent, "spostato online");
                                        }
                                        else
                                        {
                                            // The in-memory row is cleared too, so the end-of-loop
                                            // check does not pick it up.
                                            appucale.db_operaqu = decimal.Zero;
                                            appucale.db_respons = "OK";
                                            qry = new StringBuilder("UPDATE appucale SET ");
                                            qry.Append(" db_operaqu  = 0,");
                                            qry.Append(" db_request  = 'spostamento online annullato', ");
                                            qry.Append(" db_respons  = 'OK'");
                                            qry.Append(" WHERE db_xxcode = '" + appucale.db_xxcode + "' ; ");

                                            if (Program.config.dbsqlite)
                                            {
                                                SQLiteHelp.EseguiTransazione(Path.Combine(percorsoQuaderno, "USER", "appucale.db"), qry.ToString());
                                            }
                                            else
                                            {
                                                using (odbcConnectionUser = new OdbcConnection(connStringUser))
                                                {
                                                    odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser) { CommandType = CommandType.Text };

                                                    odbcConnectionUser.Open();

                                                    odbcCmd.ExecuteNonQuery();
                                                }
                                            }
                                        }
                                    }
                                    catch (AccessViolationException av)
                                    {
                                        // Counted and reported only; the row keeps code 4.
                                        errMod++;
                                        Program.logger.Error("Errore DB sposta online: " + av.Message);
                                        Program.logger.Error("Query sposta online: " + qry.ToString());
                                        bgWorker.ReportProgress(percentuale, av.Message);
                                    }
                                    catch (Exception ex)
                                    {
                                        errMod++;
                                        Program.logger.Error("Errore sposta online: " + ex.Message);
                                        Program.logger.Error("Query sposta online: " + qry.ToString());
                                        // Other failures store -4 with KO and db_caseque plus one
                                        // in the store, capped at 999.
                                        appucale.db_operaqu = -4;
                                        appucale.db_respons = "KO";
                                        qry = new StringBuilder("UPDATE appucale SET ");
                                        qry.Append(" db_caseque  = " + ((Convert.ToInt32(appucale.db_caseque + 1) > 999) ? 999 : Convert.ToInt32(appucale.db_caseque + 1)) + ",");
                                        qry.Append(" db_operaqu  = -4,");
                                        qry.Append(" db_request  = " + ((Program.config.dbsqlite) ? ("?,") : (" '" + GUtils.SanificaPerDbf(ex.Message, 0) + "', ")));
                                        qry.Append(" db_respons  = 'KO'");
                                        qry.Append(" WHERE db_xxcode = '" + appucale.db_xxcode + "' ; ");

                                        if (Program.config.dbsqlite)
                                        {
                                            sqliteParams.Clear();
                                            sqliteParams.Add("@ex", ex.Message ?? "");

                                            SQLiteHelp.EseguiTransazione(Path.Combine(percorsoQuaderno, "USER", "appucale.db"), qry.ToString(), sqliteParams);
                                        }
                                        else
                                        {
                                            using (odbcConnectionUser = new OdbcConnection(connStringUser))
                                            {
                                                odbcCmd = new OdbcCommand(qry.ToString(), odbcConnectionUser) { CommandType = CommandType.Text };

                                                odbcConnectionUser.Open();

                                                odbcCmd.ExecuteNonQuery();
                                            }
                                        }
                                        if (isNonCancellare)
                                        {
                                            bgWorker.ReportProgress(percentuale, $"Errore spostamento note online: {appucale.db_apdata:dd/MM/yyyy} ");
                                        }
                                        else
                                        {
                                            bgWorker.ReportProgress(percentuale, $"Errore spostamento appuntamento online: {appucale.db_cadescr.Trim()} ({appucale.db_apdata:dd/MM/yyyy})");
                                        }
                                        bgWorker.ReportProgress(percentuale, ex.Message);
                                    }
                                }
                                else
                                {
                                    Program.logger.Debug("Non ho eseguito l'operazione");
                                }
                            }
                        }
                    }
                }

                // Failed rows (a negative code, KO and a non-empty agenda code) are either given
                // up or rearmed. A db_caseque above 3 hands the row to AnnullaOperazioniAppucale;
                // otherwise both codes are made positive again in memory (for example -2 becomes
                // 2) and passed to ImpostoOperazioniAppucale. The access violation handlers set
                // neither a negative code nor KO, so those rows are not touched here.
                if ((appucale.db_operaqu < 0 || appucale.db_operaca < 0) && (!appucale.Isdb_responsNull()) && appucale.db_respons == "KO" && (!string.IsNullOrEmpty(appucale.db_xxcode)))
                {
                    if (appucale.db_caseque > 3)
                    {
                        AnnullaOperazioniAppucale(appucale, false, false);
                    }
                    else
                    {
                        // Math.Abs leaves zero and positive codes unchanged, so only the failed
                        // side changes.
                        appucale.db_operaca = Math.Abs(appucale.db_operaca);
                        appucale.db_operaqu = Math.Abs(appucale.db_operaqu);
                        ImpostoOperazioniAppucale(appucale);
                    }
                }

                // Cancellation is checked after each row, so the current row is finished first.
                // percentuale is then forced to 100 and the method returns without visiting the
                // remaining rows.
                if (bgWorker.CancellationPending)
                {
                    percentuale = 100;
                    bgWorker.ReportProgress(percentuale, "Richiesta interruzione forzata - " + DateTime.Now.ToString(dtFormat));
                    return;
                }
            }
        }
    }
}
