/*
 * Writes Google Calendar events into the appucale sync table, and walks the local appunta table to
 * send its changes the other way. Each write builds an SQL string in the form field qry. The
 * string mixes literal numbers with positional ? placeholders. It is then run either through
 * SQLiteHelp on USER/appucale.db or over an ODBC connection to the USER folder, depending on
 * Program.config.dbsqlite. The fields qry, sqliteParams, odbcCmd and odbcConnectionUser are shared
 * by every method here, and each call overwrites them. A pixel of "-1", which CercaPixel returns
 * for cancelled events, makes ModificaAppuntaDaCalendar write db_operaca 3.
 * PopolaArchivioDaQuaderno pairs appunta and appucale rows by db_xxcode and passes each pair to
 * ModificaAppuntaDaQuaderno or MuoviCalendario.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Data.Odbc;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using log4net;
using WeldaTix;
using AgendaSync.Utili;
using System.Text;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Services;
using Google.Apis.Util.Store;
using System.Runtime.ExceptionServices;
using AgendaSync.Exceptions;
using System.Net.Mail;
using WeldaTix.iCal;

namespace AgendaSync
{
    public partial class FormSync : System.Windows.Forms.Form
    {

        /// <summary>
        /// Rewrites the calendar columns of the appucale row whose db_xxcode matches, using the
        /// Google event, and sets db_operaca to 4. On the .NET Framework,
        /// HandleProcessCorruptedStateExceptions lets the AccessViolationException handler below
        /// receive that exception instead of the process ending.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void ModificaSpostamento(DataSetConfig.UtentiRow uteRow, Event eventItem, DataSetUser.appucaleRow appucale)
        {
            try
            {

                // qry is a field, not a local, because both catch blocks log it; assigning it
                // first means the logged text is the statement this call built.
                qry = new StringBuilder("UPDATE appucale SET ");
                qry.Append(" db_caid = ? , ");
                // A timed start stores its date as a parameter and its clock time as a literal
                // number. An all-day event has only Start.Date, so it gets a fixed 8.00 for both
                // start and end.
                if (eventItem.Start.DateTime.HasValue)
                {
                    qry.Append(" db_cadata = ? , ");
                    // The format places a literal comma between hours and minutes, and Replace
                    // turns it into a dot, so 14:30 becomes 14.30. The minutes are the two
                    // decimals, not a fraction of an hour, and the separator does not depend on
                    // the culture.
                    qry.Append(" db_caorein = " + eventItem.Start.DateTime.Value.ToString("HH,mm").Replace(',', '.') + " , ");
                }
                else if (eventItem.Start.Date != null)
                {
                    qry.Append(" db_cadata = ? , ");
                    qry.Append(" db_caorein = 8.00 , ");
                    qry.Append(" db_caoreou = 8.00 , ");
                }
                // When End.DateTime is null, db_caoreou keeps either the 8.00 set by the all-day
                // branch or the value already stored.
                if (eventItem.End.DateTime.HasValue)
                {
                    qry.Append(" db_caoreou = " + eventItem.End.DateTime.Value.ToString("HH,mm").Replace(',', '.') + " , ");
                }

                if(Program.config.dbsqlite)
                {
                    qry.Append(" db_cadescr = ? , ");
                } else
                {
                    qry.Append(" db_cadescr = ? , ");
                }
                

                qry.Append(" db_casumma = ? , ");
                // The doctor code is concatenated into the SQL as a number rather than bound as a
                // parameter.
                qry.Append(" db_capixel = " + uteRow.medico + " , ");
                // The sequence is clamped to 999 and a null sequence is written as 0; for example,
                // 1200 is stored as 999 and 5 stays 5.
                qry.Append(" db_caseque = " + (eventItem.Sequence != null ? eventItem.Sequence.Value > 999 ? 999 : eventItem.Sequence.Value : 0) + " , ");
                qry.Append(" db_cacreat = ? , ");
                // db_caupdat and db_caidcal are set only when the event carries those values,
                // otherwise the stored ones stay. The parameters below are added under the same
                // conditions so the number of ? placeholders and values stays equal.
                if (eventItem.Updated != null)
                {
                    qry.Append(" db_caupdat = ? , ");
                }

                if (eventItem.Organizer != null && eventItem.Organizer.Email != null)
                {
                    qry.Append(" db_caidcal = ? , ");
                }


                // The operation code is the last SET item and has no trailing comma, which is why
                // every earlier item ends in ", ".
                qry.Append(" db_operaca = 4 ");

                qry.Append(" WHERE db_xxcode = ? ; ");

                // Parameters are added in the order their ? placeholders appear in qry, because
                // ODBC binds ? by position and ignores the names. The SQLite list is filled in the
                // same order. Here that order is caid, cadata, cadescr, casumma, cacreat, the
                // optional caupdat and caidcal, then xxcode.
                if(Program.config.dbsqlite)
                {
                    sqliteParams.Clear();
                    sqliteParams.Add("@caid", eventItem.Id ?? "");
                    if (eventItem.Start.DateTime != null)
                    {
                        sqliteParams.Add("@p1", eventItem.Start.DateTime.Value.Date);
                    }
                    else if (eventItem.Start.Date != null)
                    {
                        sqliteParams.Add("@p1", eventItem.Start.Date);
                    }
                    // A summary longer than Program.titoloLength is cut to that length; for
                    // example, with 40 a 55-character title keeps its first 40 characters. A null
                    // summary becomes an empty string. By position, this value fills db_cadescr
                    // and the description fills db_casumma.
                    sqliteParams.Add("@titolo", (eventItem.Summary != null && eventItem.Summary.Length > Program.titoloLength ? eventItem.Summary.Substring(0, Program.titoloLength) : eventItem.Summary ?? ""));
                    sqliteParams.Add("@note", eventItem.Description ?? "");
                    // Created is read through .Value, so the event must carry a creation time for
                    // this write to proceed.
                    sqliteParams.Add("@p2", eventItem.Created.Value);
                    if (eventItem.Updated != null)
                    {
                        sqliteParams.Add("@p3", eventItem.Updated.Value);
                    }
                    if (eventItem.Organizer != null && eventItem.Organizer.Email != null)
                    {
                        sqliteParams.Add("@caidcal", eventItem.Organizer.Email.Trim());
                    }
                    sqliteParams.Add("@xxcode", appucale.db_xxcode);
                    SQLiteHelp.EseguiTransazione(Path.Combine(percorsoQuaderno, "USER", "appucale.db"), qry.ToString(), sqliteParams);     
                } else
                {
                    // A new connection is opened for this one statement, and the using block
                    // closes it whether or not ExecuteNonQuery throws.
                    using (odbcConnectionUser = new OdbcConnection(GUtils.GetConnectionString(percorsoQuaderno + "USER", true)))
                    {

                        odbcCmd = new System.Data.Odbc.OdbcCommand(qry.ToString(), odbcConnectionUser);
                        odbcCmd.CommandType = System.Data.CommandType.Text;

                        odbcCmd.Parameters.Add("@caid", OdbcType.VarChar).Value = eventItem.Id ?? "";
                        if (eventItem.Start.DateTime != null)
                        {
                            odbcCmd.Parameters.Add("@p1", OdbcType.Date).Value = eventItem.Start.DateTime.Value.Date;
                        }
                        else if (eventItem.Start.Date != null)
                        {
                            odbcCmd.Parameters.Add("@p1", OdbcType.Date).Value = eventItem.Start.Date;
                        }
                        odbcCmd.Parameters.Add("@titolo", OdbcType.VarChar).Value = (eventItem.Summary != null && eventItem.Summary.Length > Program.titoloLength ? eventItem.Summary.Substring(0, Program.titoloLength) : eventItem.Summary ?? "");
                        odbcCmd.Parameters.Add("@note", OdbcType.Text).Value = eventItem.Description ?? "";
                        odbcCmd.Parameters.Add("@p2", OdbcType.DateTime).Value = eventItem.Created.Value;
                        if (eventItem.Updated != null)
                        {
                            odbcCmd.Parameters.Add("@p3", OdbcType.DateTime).Value = eventItem.Updated.Value;
                        }
                        if (eventItem.Organizer != null && eventItem.Organizer.Email != null)
                        {
                            odbcCmd.Parameters.Add("@caidcal", OdbcType.VarChar).Value = eventItem.Organizer.Email.Trim();
                        }
                        odbcCmd.Parameters.Add("@xxcode", OdbcType.VarChar).Value = appucale.db_xxcode;
                        odbcConnectionUser.Open();
                        odbcCmd.ExecuteNonQuery();
                    }
                }
                

            } catch (AccessViolationException eus)
            {
                // Both handlers log the message and the SQL text, which holds the literal times
                // and codes but not the bound values, and then rethrow. The access violation is
                // rethrown as a plain Exception that carries only its message.
                Program.logger.Error(("Errore DB: " + eus.Message));
                Program.logger.Error("Query: " + qry.ToString());
                throw new Exception(eus.Message);
            }
            catch (Exception ex)
            {
                Program.logger.Error(("Errore: " + ex.Message));
                Program.logger.Error("Query: " + qry.ToString());
                throw ex;
            }

        }

		
        /// <summary>
        /// Applies one Google event to appucale in one of three ways. With cancella it marks the
        /// row deleted with db_operaca 3. With nuovo it inserts a new row. Otherwise it updates the
        /// calendar columns of the row with appucale.db_xxcode. pixel decides the operation code,
        /// and studio, when given, goes into db_apstudi as literal SQL text.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void ModificaAppuntaDaCalendar(DataSetConfig.UtentiRow uteRow, Event eventItem, DataSetUser.appucaleRow appucale,  bool nuovo, string pixel, bool cancella = false, string studio = null)
        {
            try
            {
                
                if (cancella)
                {
                    
                    // The condition is false only when nonCancellareInQuaderno is set and
                    // avvisaSeCancello is not; in that single case a cancelled event leaves the
                    // row untouched.
                    if (!nonCancellareInQuaderno || (nonCancellareInQuaderno && avvisaSeCancello))
                    {
                        qry = new StringBuilder("UPDATE appucale SET ");

                        if (eventItem.Updated != null)
                        {
                            qry.Append(" db_caupdat = ? , ");
                        }

                        // Only the update time and operation code 3 are written; the other
                        // calendar columns keep their last values.
                        qry.Append(" db_operaca = 3 ");

                        qry.Append(" WHERE db_xxcode = ? ; ");

                        if(Program.config.dbsqlite)
                        {
                            sqliteParams.Clear();
                            // @p1 is added only when the db_caupdat placeholder was added to qry,
                            // so both lists stay the same length.
                            if (eventItem.Updated != null)
                            {
                                sqliteParams.Add("@p1", eventItem.Updated.Value);
                            }
                            sqliteParams.Add("@xxcode", appucale.db_xxcode);
                            SQLiteHelp.EseguiTransazione(Path.Combine(percorsoQuaderno, "USER", "appucale.db"), qry.ToString(), sqliteParams);
                        } else
                        {
                            using (odbcConnectionUser = new OdbcConnection(GUtils.GetConnectionString(percorsoQuaderno + "USER", true)))
                            {

                                odbcCmd = new System.Data.Odbc.OdbcCommand(qry.ToString(), odbcConnectionUser);
                                odbcCmd.CommandType = System.Data.CommandType.Text;

                                if (eventItem.Updated != null)
                                {
                                    odbcCmd.Parameters.Add("@p1", OdbcType.DateTime).Value = eventItem.Updated.Value;
                                }
                                odbcCmd.Parameters.Add("@xxcode", OdbcType.VarChar).Value = appucale.db_xxcode;
                                odbcConnectionUser.Open();
                                odbcCmd.ExecuteNonQuery();
                            }
                        }

                    }


                } else
                { 
                    if (nuovo)
                    {
                        // The column list names 26 columns. The VALUES part below appends one item
                        // per column in the same order, and each item is marked by a trailing
                        // column-name comment.
                        qry = new StringBuilder("INSERT INTO appucale ( db_apdata , db_aporein, db_aporeou,db_apmedic,db_apstudi,db_apdescr,db_note,db_datatam ,");
                        qry.Append(" db_xxcode,db_apdatai,db_caid, db_cadata,db_caorein,db_caoreou,db_cadescr,db_casumma,db_cacreat,db_caupdat,db_capixel,db_caidcal, db_caseque, db_operaqu, db_operaca, db_request,db_respons, db_stato )");
                        qry.Append(" VALUES ( ");
                        // Empty date columns are written as NULL for SQLite and as the literal {}
                        // on the ODBC path.
                        qry.Append(Program.config.dbsqlite ? " NULL ," : " {} , "); //db_apdata
                        qry.Append(" 0, "); //db_aporein
                        qry.Append(" 0, "); //db_aporeou
                        // The local-side columns start with zero times, -1 for the doctor and a
                        // blank description and note, and db_operaqu is 0.
                        qry.Append(" -1, "); //db_apmedic

                        // An explicit studio wins. Otherwise the studio is looked up from the
                        // doctor and the event's times, and -1 is stored when no doctor is set,
                        // the event is all-day (it has no times) or the lookup returns 0 or less.
                        if (string.IsNullOrEmpty(studio))
                        {
                            studioMedico = 0;
                            if (uteRow.medico > 0 && eventItem.Start.DateTime != null)
                            {
                                // This lookup reads Start.DateTime.Value and End.DateTime.Value,
                                // which an all-day event does not have.
                                studioMedico = GUtils.GetStudioByMedico(_appuntaTableAdapter, _appantaTableAdapter, connStringUser, uteRow.medico, eventItem.Start.DateTime.Value, eventItem.End.DateTime.Value, uteRow.studio);
                            }
                            // For example, a lookup result of 3 is written as 3, and a result of 0
                            // is written as -1.
                            qry.Append((studioMedico > 0 ? studioMedico.ToString() : " -1 ") + " , "); //db_apstudi
                        }
                        else
                        {
                            // studio is concatenated as it is, so it must already be valid numeric
                            // SQL text.
                            qry.Append(studio + " , "); //db_apstudi
                        }

                        qry.Append(" ' ' , "); //db_apdescr
                        qry.Append(" '' , "); //db_note
                        qry.Append(Program.config.dbsqlite ? " NULL ," : " {} , " ); //db_datatam 
                        qry.Append(" ' ' , "); //db_xxcode
                        qry.Append(Program.config.dbsqlite ? " NULL ," : " {} , " ); //db_apdatai
                        qry.Append(" ? , "); //db_caid

                        //db_cadata
                        if (eventItem.Start.DateTime != null)
                        {
                            qry.Append(" ? , "); 
                            // The format uses a literal dot directly, so 09:05 becomes 09.05. The
                            // end time comes from GUtils.CalcoloOrarioFine, which gets both start
                            // and end, rather than from the end's own clock time.
                            qry.Append(" " + eventItem.Start.DateTime.Value.ToString("HH.mm") + " , "); //db_caorein
                            if (eventItem.End.DateTime !=null)
                            {
                                qry.Append(" " + GUtils.CalcoloOrarioFine(eventItem.Start.DateTime.Value, eventItem.End.DateTime.Value) + " , "); //db_caoreou
                            }
                        }
                        else if (eventItem.Start.Date != null)
                        {
                            // An all-day event, which has only Start.Date, gets a fixed 8.00 for
                            // both times, as in the update paths.
                            qry.Append(" ? , "); //db_cadata
                            qry.Append(" 8.00 , "); //db_caorein
                            qry.Append(" 8.00 , "); //db_caoreou
                        }

                        if (Program.config.dbsqlite)
                        {
                            qry.Append(" ? , "); //db_cadescr
                        } else
                        {
                            qry.Append(" ? , "); //db_cadescr
                        }
                        
                        qry.Append(" ? , "); //db_casumma
                        qry.Append(" ? , "); //db_cacreat
                        // db_caupdat always has a placeholder on insert, so @p3 below falls back
                        // to Created when the event has no Updated time.
                        qry.Append(" ? , "); //db_caupdat
                        qry.Append(uteRow.medico + " , "); //db_capixel
                        qry.Append(" ? , "); //db_caidcal

                        // Same clamp as elsewhere: a null sequence gives 0 and anything above 999
                        // gives 999.
                        qry.Append((eventItem.Sequence != null ? eventItem.Sequence.Value > 999 ? 999 : eventItem.Sequence.Value : 0) + " , "); //db_caseque
                        qry.Append(" 0, "); //db_operaqu
                        // nuovo is always true inside this INSERT branch, so the code is 3 when
                        // pixel trims to "-1" and 1 otherwise. pixel is trimmed, so it must not be
                        // null.
                        qry.Append(" " + (pixel.Trim() == "-1" ? "3" :  nuovo ? "1" : "2")  + " , "); //db_operaca
                        qry.Append(" '', "); //db_request
                        qry.Append(" '', "); //db_respons
                        qry.Append(" 0 "); //db_stato

                        qry.Append(" ); ");

                        // Without an organizer e-mail, the user's configured idcalendario is used,
                        // so the inserted row still gets a calendar id.
                        string idCalendario = eventItem.Organizer != null && eventItem.Organizer.Email != null ? eventItem.Organizer.Email.Trim() : uteRow.idcalendario;

                        if (Program.config.dbsqlite)
                        {
                            sqliteParams.Clear();
                            sqliteParams.Add("@caid", eventItem.Id ?? "");
                            if (eventItem.Start.DateTime != null)
                            {
                                sqliteParams.Add("@p1", eventItem.Start.DateTime.Value.Date);
                            } else if (eventItem.Start.Date != null)
                            {
                                sqliteParams.Add("@p1", eventItem.Start.Date);
                            }
                            sqliteParams.Add("@titolo", (eventItem.Summary != null && eventItem.Summary.Length > Program.titoloLength ? eventItem.Summary.Substring(0, Program.titoloLength) : eventItem.Summary ?? ""));
                            // With gestConfermati, the description passes through
                            // GUtils.EncodeEmoji before it is stored; otherwise it is stored as
                            // received.
                            sqliteParams.Add("@note", !gestConfermati ? eventItem.Description ?? "" : GUtils.EncodeEmoji((eventItem.Description ?? "")));
                            sqliteParams.Add("@p2", eventItem.Created.Value);
                            if (eventItem.Updated != null)
                            {
                                sqliteParams.Add("@p3", eventItem.Updated.Value);
                            } else
                            {
                                sqliteParams.Add("@p3", eventItem.Created.Value);
                            }
                            // These are seven values for the seven ? placeholders in VALUES: caid,
                            // cadata, cadescr, casumma, cacreat, caupdat and caidcal. An insert
                            // has no WHERE clause, so there is no @xxcode.
                            sqliteParams.Add("@caidcal", idCalendario);
                            SQLiteHelp.EseguiTransazione(Path.Combine(percorsoQuaderno, "USER", "appucale.db"), qry.ToString(), sqliteParams);
                        }
                        else
                        {
                            using (odbcConnectionUser = new OdbcConnection(GUtils.GetConnectionString(percorsoQuaderno + "USER", true)))
                            {

                                odbcCmd = new System.Data.Odbc.OdbcCommand(qry.ToString(), odbcConnectionUser);
                                odbcCmd.CommandType = System.Data.CommandType.Text;

                                odbcCmd.Parameters.Add("@caid", OdbcType.VarChar).Value = eventItem.Id ?? "";
                                if (eventItem.Start.DateTime != null)
                                {
                                    odbcCmd.Parameters.Add("@p1", OdbcType.Date).Value = eventItem.Start.DateTime.Value.Date;
                                } else if (eventItem.Start.Date != null)
                                {
                                    odbcCmd.Parameters.Add("@p1", OdbcType.Date).Value = eventItem.Start.Date;
                                }
                                odbcCmd.Parameters.Add("@titolo", OdbcType.VarChar).Value = (eventItem.Summary != null && eventItem.Summary.Length > Program.titoloLength ? eventItem.Summary.Substring(0, Program.titoloLength) : eventItem.Summary ?? "");
                                odbcCmd.Parameters.Add("@note", OdbcType.Text).Value = !gestConfermati ? eventItem.Description ?? "" : GUtils.EncodeEmoji((eventItem.Description ?? ""));
                                odbcCmd.Parameters.Add("@p2", OdbcType.DateTime).Value = eventItem.Created.Value;
                                if (eventItem.Updated != null)
                                {
                                    odbcCmd.Parameters.Add("@p3", OdbcType.DateTime).Value = eventItem.Updated.Value;
                                }
                                else
                                {
                                    odbcCmd.Parameters.Add("@p3", OdbcType.DateTime).Value = eventItem.Created.Value; 
                                }
                                odbcCmd.Parameters.Add("@caidcal", OdbcType.VarChar).Value = idCalendario;
                                odbcConnectionUser.Open();
                                odbcCmd.ExecuteNonQuery();
                            }
                        }
                    }
                    else
                    {
                        // Updates the row selected by db_xxcode. nuovo is false here, so
                        // db_operaca becomes 2, or 3 when pixel trims to "-1".
                        qry = new StringBuilder("UPDATE appucale SET ");

                        // A given studio overwrites db_apstudi; without one, the stored studio is
                        // kept.
                        if (!string.IsNullOrEmpty(studio))
                        {
                            qry.Append(" db_apstudi = " + studio + " , ");
                        }

                        qry.Append(" db_caid = ? , ");

                        if (eventItem.Start.DateTime.HasValue)
                        {
                            qry.Append(" db_cadata = ? , ");
                            // The start time is written as hours.minutes with a literal dot; for
                            // example, 16:45 becomes 16.45.
                            qry.Append(" db_caorein = " + eventItem.Start.DateTime.Value.ToString("HH.mm") + " , ");
                        }
                        else if (eventItem.Start.Date != null)
                        {
                            qry.Append(" db_cadata = ? , ");
                            qry.Append(" db_caorein = 8.00 , ");
                            qry.Append(" db_caoreou = 8.00 , ");
                        }

                        // GUtils.CalcoloOrarioFine also reads Start.DateTime.Value, so this line
                        // needs a timed start whenever End.DateTime is set.
                        if (eventItem.End.DateTime.HasValue)
                        {
                            qry.Append(" db_caoreou = " + GUtils.CalcoloOrarioFine(eventItem.Start.DateTime.Value, eventItem.End.DateTime.Value) + " , ");
                        }

                        if (Program.config.dbsqlite)
                        {
                            qry.Append(" db_cadescr = ? , ");
                        } else
                        {
                            qry.Append(" db_cadescr = ? , ");
                        }

                        qry.Append(" db_casumma = ? , ");
                        qry.Append(" db_capixel = " + (nuovo ? uteRow.medico : uteRow.medico)  + " , ");
                        qry.Append(" db_caseque = " + (eventItem.Sequence != null ? eventItem.Sequence.Value > 999 ? 999 : eventItem.Sequence.Value : 0) + " , ");
                        qry.Append(" db_cacreat = ? , ");
                        if (eventItem.Updated.HasValue)
                        {
                            qry.Append(" db_caupdat = ? , ");
                        }

                        if (eventItem.Organizer != null && eventItem.Organizer.Email != null)
                        {
                            qry.Append(" db_caidcal = ? , ");
                        }

                        qry.Append(" db_operaca = " + (pixel.Trim() == "-1" ? "3"  : (nuovo ? "1" : "2"))  + ",");
                        // statoinvit reflects only the first attendee's response, converted by
                        // GUtils.RicavaStatoInvitoPerDb, and is 0 when there are no attendees. It
                        // is the last SET item, which is why the operation code before it ends in
                        // a comma.
                        qry.Append(" statoinvit = " + (eventItem.Attendees != null && eventItem.Attendees.Count > 0 ? GUtils.RicavaStatoInvitoPerDb(eventItem.Attendees[0].ResponseStatus) : "0"));

                        qry.Append(" WHERE db_xxcode = ? ; ");

                        // The parameter order is caid, cadata, cadescr, casumma, cacreat, the
                        // optional caupdat and caidcal, then xxcode. db_apstudi, the times and the
                        // codes are literals and take no parameter.
                        if (Program.config.dbsqlite)
                        {
                            sqliteParams.Clear();
                            sqliteParams.Add("@caid", eventItem.Id ?? "");
                            if (eventItem.Start.DateTime != null)
                            {
                                sqliteParams.Add("@p1", eventItem.Start.DateTime.Value.Date);
                            }
                            else if (eventItem.Start.Date != null)
                            {
                                sqliteParams.Add("@p1", eventItem.Start.Date);
                            }
                            sqliteParams.Add("@titolo", (eventItem.Summary != null && eventItem.Summary.Length > Program.titoloLength ? eventItem.Summary.Substring(0, Program.titoloLength) : eventItem.Summary ?? ""));
                            sqliteParams.Add("@note", !gestConfermati ? eventItem.Description ?? "" : GUtils.EncodeEmoji((eventItem.Description ?? "")));
                            sqliteParams.Add("@p2", eventItem.Created.Value);
                            if (eventItem.Updated != null)
                            {
                                sqliteParams.Add("@p3", eventItem.Updated.Value);
                            }
                            if (eventItem.Organizer != null && eventItem.Organizer.Email != null)
                            {
                                sqliteParams.Add("@caidcal", eventItem.Organizer.Email.Trim());
                            }
                            sqliteParams.Add("@xxcode", appucale.db_xxcode);
                            SQLiteHelp.EseguiTransazione(Path.Combine(percorsoQuaderno, "USER", "appucale.db"), qry.ToString(), sqliteParams);
                        }
                        else
                        {
                            using (odbcConnectionUser = new OdbcConnection(GUtils.GetConnectionString(percorsoQuaderno + "USER", true)))
                            {

                                odbcCmd = new System.Data.Odbc.OdbcCommand(qry.ToString(), odbcConnectionUser);
                                odbcCmd.CommandType = System.Data.CommandType.Text;

                                odbcCmd.Parameters.Add("@caid", OdbcType.VarChar).Value = eventItem.Id ?? "";
                                if (eventItem.Start.DateTime != null)
                                {
                                    odbcCmd.Parameters.Add("@p1", OdbcType.Date).Value = eventItem.Start.DateTime.Value.Date;
                                }
                                else if (eventItem.Start.Date != null)
                                {
                                    odbcCmd.Parameters.Add("@p1", OdbcType.Date).Value = eventItem.Start.Date;
                                }
                                odbcCmd.Parameters.Add("@titolo", OdbcType.VarChar).Value = (eventItem.Summary != null && eventItem.Summary.Length > Program.titoloLength ? eventItem.Summary.Substring(0, Program.titoloLength) : eventItem.Summary ?? "");
                                odbcCmd.Parameters.Add("@note", OdbcType.Text).Value = !gestConfermati ? eventItem.Description ?? "" : GUtils.EncodeEmoji((eventItem.Description ?? ""));
                                odbcCmd.Parameters.Add("@p2", OdbcType.DateTime).Value = eventItem.Created.Value;
                                if (eventItem.Updated != null)
                                {
                                    odbcCmd.Parameters.Add("@p3", OdbcType.DateTime).Value = eventItem.Updated.Value;
                                }
                                if (eventItem.Organizer != null && eventItem.Organizer.Email != null)
                                {
                                    odbcCmd.Parameters.Add("@caidcal", OdbcType.VarChar).Value = eventItem.Organizer.Email.Trim();
                                }
                                odbcCmd.Parameters.Add("@xxcode", OdbcType.VarChar).Value = appucale.db_xxcode;
                                odbcConnectionUser.Open();
                                odbcCmd.ExecuteNonQuery();
                            }
                        }
                    }
                }

            }
            catch (AccessViolationException eus)
            {
                // Same logging and rethrow as in ModificaSpostamento; the method name in each
                // message tells the two sources apart in the log.
                Program.logger.Error(("Errore DB ModificaAppuntaDaCalendar: " + eus.Message));
                Program.logger.Error("Query ModificaAppuntaDaCalendar: " + qry.ToString());
                throw new Exception(eus.Message);
            }
            catch (Exception ex)
            {
                Program.logger.Error(("Errore ModificaAppuntaDaCalendar: " + ex.Message));
                Program.logger.Error("Query ModificaAppuntaDaCalendar: " + qry.ToString());
                throw ex;
            }
        }

		
		/// <summary>
		/// Classifies an event for the user by checking, in order: the user's altrasede flag, a
		/// cancelled status, a foreign licence, then the pixel stored in the event's shared
		/// extended properties. With salvaSuDb false it returns a label (ALTRASEDE, SKIP, RES, NEW,
		/// MOV), "-1" or the matching pixel. With salvaSuDb true every label becomes "0", so only
		/// "0", "-1" or the pixel come back.
		/// </summary>
		private string CercaPixel(DataSetConfig.UtentiRow uteRow, Google.Apis.Calendar.v3.Data.Event evento, bool salvaSuDb = false)
        {
            // Both fields are reset first. TryGetValue sets its out argument to null when the key
            // is missing, so either field may be null afterwards; the later checks use == and
            // IsNullOrEmpty, which accept null.
            extPixel = extLicenza = "";
            if (evento.ExtendedProperties != null && evento.ExtendedProperties.Shared != null)
            {
                evento.ExtendedProperties.Shared.TryGetValue("pixel", out extPixel);
            }
            if (evento.ExtendedProperties != null && evento.ExtendedProperties.Shared != null)
            {
                evento.ExtendedProperties.Shared.TryGetValue("licenza", out extLicenza);
            }

            // A user flagged altrasede short-circuits every other check, including the cancelled
            // status.
            if (!uteRow.IsaltrasedeNull() && uteRow.altrasede)
            {
                if (!salvaSuDb)
                {
                    return "ALTRASEDE";
                } else
                {
                    return "0";
                }
            }

            // A cancelled event yields "-1" even when salvaSuDb is true, unless its pixel is SKIP.
            // RES is reported only when salvaSuDb is false and the trimmed summary is exactly RES.
            if(evento.Status == "cancelled")
            {
                if (extPixel == "SKIP")
                {
                    if (!salvaSuDb)
                    {
                        return "SKIP";
                    } else
                    {
                        return "0";
                    }
                    
                }
                if (!salvaSuDb && evento.Summary != null && evento.Summary.Trim() == "RES")
                {
                    return "RES";
                } else
                {
                    return "-1";
                }
            }

            // A licence code that is set, is not 9999 and differs from Program.codLicenza makes
            // the event NEW whatever its pixel says.
            if (!string.IsNullOrEmpty(extLicenza) && extLicenza != "9999" && extLicenza != Program.codLicenza)
            {
                if (!salvaSuDb)
                {
                    return "NEW";
                }
                else
                {
                    return "0";
                }
            }

            // An event with no stored pixel is treated as NEW, like the foreign-licence case
            // above.
            if (string.IsNullOrEmpty(extPixel))
            {
                if (!salvaSuDb)
                {
                    return "NEW";
                } else
                {
                    return "0";
                }
            }

            // The comparison uses trimmed text. For example, with medico 12 a pixel "12" falls
            // through and is returned, while a pixel "7" gives MOV, or "0" when saving.
            if(extPixel.Trim() != uteRow.medico.ToString().Trim())
            {
                if (!salvaSuDb)
                {
                    return "MOV";
                }
                else
                {
                    return "0";
                }
            }

            // The stored pixel is returned untrimmed, exactly as read from the extended
            // properties.
            return extPixel;
        }

		
		/// <summary>
		/// Sends local appunta changes toward the calendar. It first detects an appucale table that
		/// was emptied after earlier syncs. Then, for each unprocessed appointment, it decides
		/// between a new calendar entry, an update or a move to another doctor's calendar.
		/// </summary>
		private void PopolaArchivioDaQuaderno(DataSetConfig.UtentiRow uteRow)
        {
            try
            {
                DataSetUser.appucaleRow appuCale = null;
                // Only rows where db_operaqu or db_operaca is 0 are counted; this count drives
                // both the empty-table check and the creation rule below.
                countAppucale = dataSetUser1.appucale.Where(r => r.db_operaqu == 0 || r.db_operaca == 0).Count();

                // An empty table is treated as a problem only if this user has synced before and a
                // nonzero count was saved. Choosing No aborts with DbfException. Choosing Yes
                // restores from backups, calls AggiornoAppucale and recounts.
                if (!uteRow.IsultimosyncNull() && !uteRow.IsappucalecountNull() && uteRow.appucalecount > 0 && countAppucale==0)
                {
                    Program.logger.Error("Rilevato appucale vuoto dopo che erano stati già sincronizzati appuntamenti");
                    if (MessageBox.Show("L'archivio di sincronizzazione per l'agenda " + uteRow.calendario + " è vuoto!" + Environment.NewLine + "Premere sì per tentare un ripristino automatico dai file di backup, premere no per interrompere e contattare l'assistenza di Quaderno!", "Esempio Soft S.R.L - Google Calendar Sync", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Error) == System.Windows.Forms.DialogResult.No)
                    {
                        throw new DbfException("Procedura interrotta dall'utente, appucale vuoto per: " + uteRow.calendario);
                    } else
                    {   
                        GUtils.RipristinoAppucale(percorsoQuaderno);
                        AggiornoAppucale();
                        countAppucale = dataSetUser1.appucale.Where(r => r.db_operaqu == 0 || r.db_operaca == 0).Count();
                        MessageBox.Show("Procedura di ripristino completata correttamente", "Esempio Soft S.R.L - Google Calendar Sync", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    }
                }

                // The saved count is overwritten only with a nonzero value, so a table that later
                // empties still differs from it and triggers the check above.
                if (countAppucale > 0)
                {
                    uteRow.appucalecount = countAppucale;
                } 

                // Only rows whose controllo is empty or D are visited. Every visited row except D
                // rows is set to S at the end of its iteration, so later runs skip it.
                foreach (DataSetUser.appuntaRow appu in dataSetUser1.appunta.Where(r => r.controllo == "" || r.controllo == "D"))
                {
                    // The matching appucale row shares db_xxcode; a null result means the
                    // appointment has no sync row yet.
                    appuCale = dataSetUser1.appucale.Where(r => r.db_xxcode == appu.db_xxcode).FirstOrDefault();

                    // Inside the sync window, or with riprendiTutto, missing rows can be created.
                    // Outside it, only rows that already have an appucale match are sent again.
                    if (appu.db_apdata.Date >= inizioSincro.Date || riprendiTutto)
                    {
                        if (appuCale == null && appu.controllo != "D")
                        {
                            // A missing row is created when the count is 0, when the appointment
                            // changed after minSincro, or when its date is inside the window. For
                            // example, with riprendiTutto an older appointment is sent only if the
                            // count is 0 or it changed after minSincro.
                            if(countAppucale == 0  || appu.db_datatim > minSincro || appu.db_apdata.Date >= inizioSincro.Date)
                            {
                                ModificaAppuntaDaQuaderno(uteRow, appu, true);
                            }
                        }
                        else
                        {
                            // An existing pair is sent again when the local change time db_datatim
                            // is later than the stored db_datatam, or when the row has no calendar
                            // id yet. A D row with no match does nothing here.
                            if (appuCale != null && (appu.db_datatim > appuCale.db_datatam || string.IsNullOrWhiteSpace(appuCale.db_caid)))
                            {
                                // A different doctor means the event belongs to another calendar,
                                // so the pair goes through MuoviCalendario instead of a plain
                                // update.
                                if (appu.db_apmedic == appuCale.db_apmedic)
                                {
                                    ModificaAppuntaDaQuaderno(uteRow, appu, false, false, appuCale);
                                } else
                                {
                                    MuoviCalendario(uteRow, appu, appuCale);
                                }
                            }
                        }
                    } else
                    {
                        // Outside the window, a blank db_caid does not cause a resend; only a
                        // newer local change does.
                        if(appuCale != null && appu.db_datatim > appuCale.db_datatam)
                        {
                            if (appu.db_apmedic == appuCale.db_apmedic)
                            {
                                ModificaAppuntaDaQuaderno(uteRow, appu, false, false, appuCale);
                            }
                            else
                            {
                                MuoviCalendario(uteRow, appu, appuCale);
                            }
                        }
                    }

                    // D rows keep their mark, so they remain selected by the filter above on later
                    // runs.
                    if (appu.controllo != "D")
                    {
                        appu.controllo = "S";
                    }
                }

            }
            catch (Exception ex)
            {
                // The error is logged with the method name and rethrown to the caller.
                Program.logger.Error("Errore PopolaArchivioDaQuaderno: " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Sets db_operaqu to 4 on the in-memory appucale row before calling
        /// ModificaAppuntaDaQuaderno with its move flag set, so the callee receives a row already
        /// marked.
        /// </summary>
        private void MuoviCalendario(DataSetConfig.UtentiRow uteRow, DataSetUser.appuntaRow appu, DataSetUser.appucaleRow appucale)
        {
            appucale.db_operaqu = 4;
            ModificaAppuntaDaQuaderno(uteRow, appu, false, true, appucale);
        }

    }
}
