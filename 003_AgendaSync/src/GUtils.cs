/*
 * Gathers static helpers for a program that keeps a FoxPro-style appointment store (APPUNTA,
 * appucale and related DBF tables reached through the Visual FoxPro ODBC driver) in step with
 * Google Calendar. Base-36 record codes are built and incremented here, and GetXXCode turns them
 * into unique nine-character appointment codes that the repair routines reuse. Other helpers
 * create, migrate, back up and restore the DBF tables, escape text for inline SQL, swap emoji for
 * stored placeholders, split names and pick a free studio for a new online appointment. Most
 * database helpers open their own connection from GetConnectionString, and several wrap their work
 * in Set Deleted Off and Set Deleted On so soft-deleted rows take part. Results and settings pass
 * through shared static fields on Program such as titoloLength, agendaCondivisa and the storico
 * paths.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace AgendaSync
{
    internal static class GUtils
    {
        /// <summary>
        /// Maps each code character to its digit value in base 36: letters run from Z as 0 to A as
        /// 25 and digits from 9 as 26 to 0 as 35. ConvertDbCode reads through it, so it must stay
        /// the exact inverse of caratteri; any character outside these 36 upper-case ones throws
        /// KeyNotFoundException.
        /// </summary>
        static Dictionary<char, int> dicCaratteri = new Dictionary<char, int>
        {
        { 'Z' ,   0},
        { 'Y' ,   1},
        { 'X' ,   2},
        { 'W' ,   3},
        { 'V' ,   4},
        { 'U' ,   5},
        { 'T' ,   6},
        { 'S' ,   7},
        { 'R' ,   8},
        { 'Q' ,   9},
        { 'P' ,  10},
        { 'O' ,  11},
        { 'N' ,  12},
        { 'M' ,  13},
        { 'L' ,  14},
        { 'K' ,  15},
        { 'J' ,  16},
        { 'I' ,  17},
        { 'H' ,  18},
        { 'G' ,  19},
        { 'F' ,  20},
        { 'E' ,  21},
        { 'D' ,  22},
        { 'C' ,  23},
        { 'B' ,  24},
        { 'A' ,  25},
        { '9' ,  26},
        { '8' ,  27},
        { '7' ,  28},
        { '6' ,  29},
        { '5' ,  30},
        { '4' ,  31},
        { '3' ,  32},
        { '2' ,  33},
        { '1' ,  34},
        { '0' ,  35}
        };

        /// <summary>
        /// Digit table indexed by value, the reverse of dicCaratteri: caratteri[0] is 'Z' and
        /// caratteri[35] is '0'. Its length, 36, is the base for every encode and increment below.
        /// </summary>
        static char[] caratteri = new char[]{ 'Z', 'Y', 'X', 'W', 'V', 'U', 'T', 'S', 'R', 'Q', 'P', 'O', 'N', 'M', 'L', 'K', 'J', 'I', 'H', 'G', 'F', 'E', 'D', 'C', 'B', 'A', '9', '8', '7', '6', '5', '4', '3', '2', '1', '0'};

        /// <summary>
        /// Reads the first six characters as a base-36 number, most significant first, and adds
        /// one. For "ZZZZZY" the digits sum to 1, so the result is 2; a code shorter than six
        /// characters throws IndexOutOfRangeException and characters past the sixth are ignored.
        /// </summary>
        public static int ConvertDbCode(string code)
        {
            //P3Q9K3
            var total = 1.0;
            var arrayCaratteri = code.ToCharArray();
            for (int i = 0; i < 6; i++)
            {
                // Position i carries weight 36^(5-i); Math.Pow returns a double, so the sum is
                // kept in a double and truncated to int only on return.
                total += dicCaratteri[arrayCaratteri[i]] * Math.Pow(dicCaratteri.Count, (5 - i));
            }
            return (int)total;
        }

        /// <summary>
        /// Encodes record + 1 as exactly six base-36 digits, most significant first, using
        /// caratteri. For record 0 the value 1 gives five 'Z' (zero) digits and a final 'Y',
        /// "ZZZZZY"; a value of 36^6 or more makes the first index exceed the table and throw.
        /// </summary>
        internal static string GetNextDBCode(int record)
        {
            string stringa = "";
            record = record + 1;
            for (int i = 5; i >= 0; i-- )
            {
                // Each pass takes the digit for 36^i by division done in double and floored, then
                // keeps the remainder for the lower positions.
                stringa += caratteri[(Int32)Math.Floor(record / Math.Pow(caratteri.Length, i))].ToString();
                record = (Int32)(record % Math.Pow(caratteri.Length, i));
            }
            return stringa;
        }

         /// <summary>
         /// Same encoding with a selectable width: nine digits when isXxcode is true, six
         /// otherwise. GetXXCode calls it with (1, true) when the table holds no code yet, which
         /// encodes the value 2 as "ZZZZZZZZX".
         /// </summary>
         public static string GetNextDBCode(int record, bool isXxcode = false)
        {
            string stringa = "";
            record++;
            // offset is the highest exponent, so the loop writes offset + 1 characters.
            int offset = (isXxcode) ? 8 : 5 ;
            for (int i = offset; i >= 0; i--)
            {
                stringa += caratteri[(Int32)Math.Floor(record / Math.Pow(caratteri.Length, i))].ToString();
                // The remainder is computed in double and cast back, leaving record below 36^i for
                // the next, lower digit.
                record = (Int32)(record % Math.Pow(caratteri.Length, i));
            }
            return stringa;
        }

        /// <summary>
        /// Adds one to a code in place, starting from its last character within six or nine
        /// positions. '0' is the highest digit (35), so it rolls over to 'Z' (0) and the carry
        /// moves left; any other character becomes the next entry of caratteri and the loop stops.
        /// "ZZZZZY" becomes "ZZZZZX" and "ZZZZY0" becomes "ZZZZXZ". A code of only '0' wraps to all
        /// 'Z', characters beyond the width are copied unchanged, and a shorter code throws.
        /// </summary>
        public static string GetNextDBCode(string code, bool isXxcode = false)
        {
            char[] arrayCaratteri = code.ToCharArray();
            int offset = (isXxcode) ? 8 : 5;
            for (int i = offset; i >= 0; i--)
            {
                if (arrayCaratteri[i] == '0')
                {
                    arrayCaratteri[i] = 'Z';
                }
                else
                {
                    arrayCaratteri[i] = caratteri[Array.IndexOf(caratteri, arrayCaratteri[i]) + 1];
                    break;
                }

            }
            return new string(arrayCaratteri);
        }

        /// <summary>
        /// Produces a nine-character appointment code not yet present in APPUNTA. It takes the
        /// highest existing nine-character code, steps one past it with GetNextDBCode and probes up
        /// to ten successive candidates with COUNT queries until one is free. Deleted rows are made
        /// visible first so a code held only by a deleted record is not handed out again. Any
        /// database error is logged with the last query text and ends in the same exception as
        /// running out of candidates, so callers get either a code or an exception.
        /// </summary>
        internal static string GetXXCode(string percorsoQuaderno, DateTime ? evento = null)
        {
            string sql = "";
            string lastCode = "";
            bool esito = false;
            string codiceUnivoco = "";
            int tentativi = 1;
            try
            {
                // The connection points at the USER folder under percorsoQuaderno, so that path
                // must end with a separator.
                using (var connUser = new OdbcConnection(GetConnectionString(percorsoQuaderno + "USER", true, true, false)))
                {
                    connUser.Open();
                    // Set Deleted Off makes the following queries include soft-deleted rows; Set
                    // Deleted On at the end switches this connection back.
                    var cmdu = new OdbcCommand("Set Deleted Off;", connUser);
                    // sql is updated before each statement so the catch block can log which
                    // statement was running when it failed.
                    sql = cmdu.CommandText;
                    cmdu.ExecuteNonQuery();
                    // Calcolo codice univoco
                    var cmdMinimo = new OdbcCommand(string.Format("SELECT MIN({1}) FROM {0} WHERE LEN(ALLTRIM({1}))=={2} AND NOT EMPTY(ALLTRIM({1})) ; ", "appunta", "db_xxcode", 9), connUser);
                    // Under machine collation strings compare by character code, where digits sort
                    // before letters, while caratteri gives values in the opposite order; so the
                    // smallest string is the highest code. Of "ZZZZZZZZX" (value 2) and
                    // "ZZZZZZZZY" (value 1), MIN returns the first. Only codes whose trimmed
                    // length is nine take part, so six-character codes are ignored.
                    sql = cmdMinimo.CommandText;
                    object ris = cmdMinimo.ExecuteScalar();
                    // MIN over no nine-character code gives a database null: the first code is used.
                    if (ris != null && ris != DBNull.Value)
                    {
                        // lastCode is kept only for the error log in the catch block.
                        lastCode = ris.ToString();
                        codiceUnivoco = GetNextDBCode(ris.ToString(), true);
                    }
                    else
                    {
                        codiceUnivoco = GetNextDBCode(1, true);
                    }
                    // At most ten candidates are tried; if each one already exists esito stays
                    // false and the method throws after the connection is closed.
                    for (int i = 0; i < 10; i++)
                    {
                        // The candidate is placed in the SQL text directly; it is built only from
                        // caratteri, so it contains no quote character.
                        var cmdConta = new OdbcCommand(string.Format("SELECT COUNT(*) FROM {0} WHERE {1} = '{2}'; ", "appunta", "db_xxcode", codiceUnivoco), connUser);
                        sql = cmdConta.CommandText;
                        object conteggio = cmdConta.ExecuteScalar();
                        // The cast expects the driver to return COUNT(*) as decimal; any other
                        // type throws InvalidCastException, which the catch turns into the failure
                        // exception below.
                        if (conteggio != null && (decimal)conteggio == 0)
                        {
                            esito = true;
                            break;
                        }
                        else
                        {
                            tentativi++;
                            // A taken candidate is incremented again, so the search walks upward
                            // from the highest code found.
                            codiceUnivoco = GetNextDBCode(codiceUnivoco, true);
                        }
                    }
                    var cmdc = new OdbcCommand("Set Deleted On;", connUser);
                    sql = cmdc.CommandText;
                    cmdc.ExecuteNonQuery();

                }
            }
            catch (Exception ecu)
            {
                // The error is only logged here; the exception thrown below does not carry the
                // original message.
                Program.logger.Error("Errore calcolo db_xxcode: " + ecu.Message + " query: " + sql + " ultimo: " + lastCode);
            }
            if (!esito)
            {
                throw new Exception("Errore nel calcolo codice univoco!");
            }
            return codiceUnivoco;
        }

        /// <summary>
        /// Writes a non-negative value in the base given by baseChars, prepending one digit per
        /// pass, and pads a one-character result with a leading "Z". With caratteri, 5 gives "ZU"
        /// and 37 gives "YY". The pad is the literal "Z", which is the zero digit only for
        /// caratteri, and a negative value produces a negative index and throws.
        /// </summary>
        internal static string IntToString(int value, char[] baseChars)
        {
            string result = string.Empty;
            int targetBase = baseChars.Length;

            // A do-while runs at least once, so zero still yields baseChars[0] before the padding.
            do
            {
                result = baseChars[value % targetBase] + result;
                value /= targetBase;
            }
            while (value > 0);

            if (result.Length < 2)
            {
                result = "Z" + result;
            }
            return result;
        }

        /// <summary>
        /// Builds either an ODBC string for the Visual FoxPro driver over a folder of free DBF
        /// tables or an OLE DB string for the VFPOLEDB provider. esclusivo affects only the ODBC
        /// form and cancellati only the OLE DB form, where true writes DELETED=0. The ODBC form
        /// uses path as SourceDB exactly as given; the OLE DB form appends a backslash to it.
        /// </summary>
        internal static string GetConnectionString(string path, bool isOdbc, bool cancellati = true, bool esclusivo = false)
        {
            string conn;
            if (isOdbc)
            {
                // The braces around the driver name would be read as a placeholder inside the
                // format string, so the name is passed in as argument {0}.
                conn = "Driver={0};SourceType=DBF;Exclusive=" + ((esclusivo) ? "YES" : "NO") + ";Collate=Machine;NULL=NO;";
                conn += "BACKGROUNDFETCH=NO;SourceDB={1}";
                conn = string.Format(conn, "{Microsoft Visual FoxPro Driver}", path);
            }
            else
            {
                conn = "Provider=VFPOLEDB.1;Data Source={0};Collating Sequence=general;";
                conn += ((cancellati) ? "DELETED=0;" : "DELETED=1;");
                conn = string.Format(conn, path + @"\");
            }
            return conn;
        }

        /// <summary>
        /// Returns the column schema of one DBF table: the folder is the full path with the file
        /// name removed, and the table restriction is the file name without extension. Callers read
        /// the "column_name", "type_name" and "length" columns of the result.
        /// </summary>
        internal static DataTable GetDataTableDBF(string strFileName)
        {
            var connStr = @"Driver={Microsoft Visual FoxPro Driver};" + "SourceType=DBF;SourceDB=" + Path.GetFullPath(strFileName).Replace(Path.GetFileName(strFileName), "") + ";Exclusive=No";
            var conn = new OdbcConnection(connStr);
            conn.Open();
            // The Columns restrictions are catalog, schema, table and column; only the table is
            // set.
            string[] restrictions = { null, null, Path.GetFileNameWithoutExtension(strFileName), null };
            var dt = conn.GetSchema("Columns", restrictions);
            conn.Close();
            return dt;
        }

        /// <summary>
        /// Recreates the appucale table: any appucale .cdx, .dbf and .fpt files in percorso are
        /// deleted, then a FREE table named fileName is created with the full column list. The
        /// deleted names are fixed while the created table takes its name from fileName. Any
        /// failure, including a file still in use, is rethrown with the original message appended.
        /// </summary>
        internal static void CreaArchivio(string percorso, string fileName)
        {
            try
            {
                Program.logger.Info("Avviata procedura creazione archivio appucale");
                if (File.Exists(percorso + @"\appucale.cdx"))
                {
                    File.Delete(percorso + @"\appucale.cdx");
                }
                if (File.Exists(percorso + @"\appucale.dbf"))
                {
                    File.Delete(percorso + @"\appucale.dbf");
                }
                if (File.Exists(percorso + @"\appucale.fpt"))
                {
                    File.Delete(percorso + @"\appucale.fpt");
                }
                // These column widths and the presence of db_ico and statoinvit are what
                // AggiornaArchivio checks on existing tables, so both lists move together.
                string queryCreazione = "CREATE TABLE '" + percorso + @"\" + fileName + "' FREE (db_apdata D, db_aporein N(5, 2),db_aporeou N(5,2),db_apmedic N(2),db_apstudi N(2),db_apdescr C(100),db_note M, db_datatam T,db_xxcode C(9), db_apdatai D,db_caid C(254),db_cadata D, db_caorein N(5, 2),db_caoreou N(5,2),db_cadescr C(100),db_casumma M, db_cacreat T,db_caupdat T, db_capixel N(2),db_caidcal C(100),db_caseque N(3),db_operaqu N(2),db_operaca N(2),db_request M, db_respons M,db_stato N(1),db_ico C(1),statoinvit N(1));";
                using (var con = new OdbcConnection(GUtils.GetConnectionString(percorso, true)))
                {
                    OdbcCommand dbfCreat = new OdbcCommand();
                    dbfCreat.CommandType = System.Data.CommandType.Text;
                    dbfCreat.Connection = con;
                    con.Open();
                    dbfCreat.CommandText = queryCreazione ;
                    Program.logger.Debug("Creo archivio appucale: " + queryCreazione);
                    dbfCreat.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw new Exception("Errore creazione tabella dbf!" + Environment.NewLine + e.Message);
            }
        }

        /// <summary>
        /// Same delete-then-create sequence for the appupazi table, with the fixed file names
        /// appupazi.* and a patient column list that includes db_code C(6) and a memo db_log.
        /// </summary>
        internal static void CreaArchivioAppuPazi(string percorso, string fileName)
        {
            try
            {
                if (File.Exists(percorso + @"\appupazi.cdx"))
                {
                    File.Delete(percorso + @"\appupazi.cdx");
                }
                if (File.Exists(percorso + @"\appupazi.dbf"))
                {
                    File.Delete(percorso + @"\appupazi.dbf");
                }
                if (File.Exists(percorso + @"\appupazi.fpt"))
                {
                    File.Delete(percorso + @"\appupazi.fpt");
                }

                string queryCreazione = "CREATE TABLE '" + percorso + @"\" + fileName + "' FREE (db_panome C(100), db_pacogno C(100), db_pacf C(16), db_papiva C(11), db_patel C(30),db_pacell C(30),db_paemail C(100), db_code C(6), db_log M, db_datai D );";
                using (var con = new OdbcConnection(GUtils.GetConnectionString(percorso, true)))
                {
                    OdbcCommand dbfCreat = new OdbcCommand();
                    dbfCreat.CommandType = System.Data.CommandType.Text;
                    dbfCreat.Connection = con;
                    con.Open();
                    dbfCreat.CommandText = queryCreazione;
                    Program.logger.Debug("Creo archivio appupazi: " + queryCreazione);
                    dbfCreat.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw new Exception("Errore creazione tabella dbf!" + Environment.NewLine + e.Message);
            }
        }

        /// <summary>
        /// Recreates one of three contact tables whose files are named after fileName; its existing
        /// .cdx, .dbf and .fpt files are deleted first. Only "rubrsync", "pazisync" and "fornsync"
        /// have a column list in the switch. Each list starts with email and id_gruppo columns
        /// followed by the fields of that contact kind.
        /// </summary>
        internal static void CreaArchivioContatti(string percorso, string fileName)
        {
            try
            {
                string queryCreazione = "";
                if (File.Exists(percorso + @"\" + fileName + ".cdx"))
                {
                    File.Delete(percorso + @"\" + fileName + ".cdx");
                }
                if (File.Exists(percorso + @"\" + fileName + ".dbf"))
                {
                    File.Delete(percorso + @"\" + fileName + ".dbf");
                }
                if (File.Exists(percorso + @"\" + fileName + ".fpt"))
                {
                    File.Delete(percorso + @"\" + fileName + ".fpt");
                }
                switch (fileName)
                {
                    case "rubrsync":
                        queryCreazione = "CREATE TABLE '" + percorso + @"\" + fileName + "' FREE (email C(254),id_gruppo C(254), db_runome C(40), db_rusuffi C(16),db_ruindir C(40),db_rucitta C(35),db_rucap C(5),db_ruprovi C(2),db_rutelef C(15), db_ru2tele C(15),db_rufax C(15), db_note M,db_ru3tele C(15),db_ru4tele C(15), db_ruemail C(40) )";
                        break;
                    case "pazisync":
                        queryCreazione = "CREATE TABLE '" + percorso + @"\" + fileName + "' FREE (email C(254),id_gruppo C(254), db_code C(6), db_panome C(45),db_patelef C(15),db_pacellu C(15),db_paultel C(15),db_paulte1 C(15),db_paulte2 C(15), db_paulte3 C(15),db_paindir C(40), db_pacitta C(40),db_pacap C(5),db_paprovi C(2), db_padanas D,db_paemail C(90),db_note M );";
                        break;
                    case "fornsync":
                        queryCreazione = "CREATE TABLE '" + percorso + @"\" + fileName + "' FREE (email C(254),id_gruppo C(254), db_code C(6), db_fonome C(35),db_focodfi C(16),db_fopaiva C(11),db_foindir C(40),db_focitta C(40),db_foprovi C(2), db_focap C(5),db_fotelef C(15), db_fofax C(15),db_focellu C(15),db_note M, db_foemail C(40),db_fosito C(80) );";
                        break;
                    default:
                        break;
                }
                using (var con = new OdbcConnection(GUtils.GetConnectionString(percorso, true)))
                {
                    OdbcCommand dbfCreat = new OdbcCommand();
                    dbfCreat.CommandType = System.Data.CommandType.Text;
                    dbfCreat.Connection = con;
                    con.Open();
                    dbfCreat.CommandText = queryCreazione ;
                    Program.logger.Debug("Creo archivio: " + queryCreazione);
                    dbfCreat.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw new Exception("Errore creazione tabella dbf!" + Environment.NewLine + e.Message);
            }
        }

        /// <summary>
        /// Upgrades an existing appucale table in place from its schema: db_caid is widened to 254
        /// and db_apdescr and db_cadescr to 100 characters, db_ico and statoinvit are added when
        /// absent and db_modific is dropped when present. All needed statements are joined into one
        /// command, so nothing runs when the table is already current. The existence check looks
        /// for appucale.dbf while the schema is read for fileName. A missing db_caid, db_apdescr or
        /// db_cadescr column makes First() throw and, like any error, is logged, shown and followed
        /// by a request to exit.
        /// </summary>
        internal static void AggiornaArchivio(string percorso, string fileName)
        {
            try
            {
                if (System.IO.File.Exists(percorso + @"\appucale.dbf"))
                {
                    DataTable table = GetDataTableDBF(percorso + @"\" + fileName);
                    StringBuilder sql = new StringBuilder();
                    // Schema lengths arrive as objects, so each is turned into text and parsed;
                    // only columns narrower than the target are altered, wider ones are left
                    // alone.
                    if (int.Parse(table.AsEnumerable().Where(myRow => myRow["column_name"].ToString() == "db_caid").Select(myRow => myRow["length"]).First().ToString()) < 254)
                    {
                        sql.Append("ALTER TABLE '" + percorso + @"\" + fileName + "' ALTER COLUMN db_caid C(254);");
                    }
                    if (table.AsEnumerable().Where(myRow => myRow["column_name"].ToString() == "db_ico").Count() <= 0)
                    {
                        sql.Append("ALTER TABLE '" + percorso + @"\" + fileName + "' ADD COLUMN db_ico C(1);");
                    }
                    if (int.Parse(table.AsEnumerable().Where(myRow => myRow["column_name"].ToString() == "db_apdescr").Select(myRow => myRow["length"]).First().ToString()) < 100)
                    {
                        sql.Append("ALTER TABLE '" + percorso + @"\" + fileName + "' ALTER COLUMN db_apdescr C(100);");
                    }
                    if (int.Parse(table.AsEnumerable().Where(myRow => myRow["column_name"].ToString() == "db_cadescr").Select(myRow => myRow["length"]).First().ToString()) < 100)
                    {
                        sql.Append("ALTER TABLE '" + percorso + @"\" + fileName + "' ALTER COLUMN db_cadescr C(100);");
                    }
                    if (table.AsEnumerable().Where(myRow => myRow["column_name"].ToString() == "db_modific").Count() > 0)
                    {
                        sql.Append("ALTER TABLE '" + percorso + @"\" + fileName + "' DROP COLUMN db_modific;");
                    }
                    if (table.AsEnumerable().Where(myRow => myRow["column_name"].ToString() == "statoinvit").Count() <= 0)
                    {
                        sql.Append("ALTER TABLE '" + percorso + @"\" + fileName + "' ADD statoinvit N(1);");
                    }
                    if (sql.Length > 0)
                    {
                        using (var con = new OdbcConnection(GetConnectionString(percorso, true)))
                        {
                            OdbcCommand dbfCreat = new OdbcCommand
                            {
                                CommandType = System.Data.CommandType.Text,
                                Connection = con,
                                CommandText = sql.ToString()
                            };
                            con.Open();
                            Program.logger.Info("Aggiorno archivio appucale: " + sql.ToString());
                            dbfCreat.ExecuteNonQuery();
                        }
                    }
                    table.Clear();
                }
            }
            catch (Exception e)
            {
                Program.logger.Error("Errore aggiornamento archivio dbf!" + Environment.NewLine + e.Message);
                MessageBox.Show("Errore aggiornamento archivio dbf!" + Environment.NewLine + e.Message);
                // Application.Exit asks the message loops to close and then returns, so control
                // still comes back to the caller.
                Application.Exit();
            }
        }

        /// <summary>
        /// Verifica se l'archivio possiede la struttura richiesta
        /// </summary>
        internal static string[][] ControllaArchivio(string percorso, string fileName, int skip)
        {
            // Stays null when the table file does not exist or reading fails, so callers must
            // handle a null result.
            string[][] items = null;
            try
            {
                if (System.IO.File.Exists(percorso + @"\" + fileName))
                {
                    DataTable dt = GetDataTableDBF(percorso + @"\" + fileName);
                    // Side effect: the width of db_apdescr becomes Program.titoloLength, which
                    // ComparaGoogleAppunta uses to cut event titles to the stored width.
                    Program.titoloLength = int.Parse(dt.AsEnumerable().Where(myRow => myRow["column_name"].ToString() == "db_apdescr").Select(myRow => myRow["length"]).First().ToString());
                    // Each item is a {name, type} pair in schema order; skip drops that many
                    // leading columns first.
                    items = dt.AsEnumerable().Skip(skip).Select(myRow => new string[] { myRow["column_name"].ToString(), myRow["type_name"].ToString() }).ToArray();
                    dt.Clear();
                }
            }
            catch (Exception e)
            {
                Program.logger.Error("Errore Controllo archivio " + fileName + " dbf!" + Environment.NewLine + e.Message);
                MessageBox.Show("Errore Controllo archivio " + fileName + " dbf!" + Environment.NewLine + e.Message);
                Application.Exit();
            }
            return items;
        }

        /// <summary>
        /// Creates an empty DBF table whose columns follow the DataTable's columns; no rows are
        /// copied. percorso is joined to fileName without a separator, so it must end with one. On
        /// success the result is true, and any failure is rethrown wrapped, so false is never
        /// returned.
        /// </summary>
        internal static bool DataTableIntoDBF(string percorso, string fileName, DataTable dataTable)
        {
            bool creato = false;
            try
            {
                List<string> headerNames = new List<string>();
                if (System.IO.File.Exists(percorso + fileName + ".dbf"))
                {
                    System.IO.File.Delete(percorso + fileName + ".dbf");
                }
                // Create DB Table
                string strCreate = "create table " + fileName + " (";
                foreach (DataColumn column in dataTable.Columns)
                {
                    string nomeColonna = column.ColumnName;
                    string type = column.DataType.ToString();
                    // Strings are created as 100-character text columns, booleans as 10-character
                    // text, and date values as TimeStamp.
                    switch (type)
                    {
                        case "System.String":
                            type = "varchar(100)";
                            break;
                        case "System.Boolean":
                            type = "varchar(10)";
                            break;
                        case "System.Int32":
                            type = "int";
                            break;
                        case "System.Double":
                            type = "Double";
                            break;
                        case "System.DateTime":
                            type = "TimeStamp";
                            break;
                    }
                    strCreate = strCreate + "[" + nomeColonna + "] " + type + ",";
                    headerNames.Add(nomeColonna);
                }
                // The trailing comma is replaced by the closing parenthesis, e.g. "create table t
                // ([a] varchar(100),[b] int)".
                strCreate = strCreate.Substring(0, strCreate.Length - 1) + ")";

                using (var myDBFConn = new OdbcConnection(GUtils.GetConnectionString(percorso, true)))
                {
                    OdbcCommand dbfCreat = new OdbcCommand();
                    dbfCreat.Connection = myDBFConn;
                    myDBFConn.Open();
                    dbfCreat.CommandText = strCreate;
                    dbfCreat.ExecuteNonQuery();

                }
                creato = true;
            }
            catch (Exception e)
            {
                throw new Exception("Errore creazione tabella dbf!" + Environment.NewLine + e.Message);
            }
            return creato;
        }


        /// <summary>
        /// Deletes duplicate upcoming appointments from APPUNTA and returns how many rows were
        /// deleted. Rows are duplicates when date, start, end, doctor and trimmed description all
        /// match; in each such group the first row's db_xxcode is kept and every row with a
        /// different code is deleted through the typed table adapter. With three matching rows
        /// coded A, B and C, A stays and the method returns 2. Rows that share the kept code are
        /// never removed.
        /// </summary>
        internal static int EliminaDuplicati(string percorsoQuaderno)
        {
            DateTime timbro = DateTime.Now;
            int nAppunta = 0;
            var datiApp = new DataSetUser.appuntaDataTable();
            List<DataSetUser.appuntaRow> righeDaRimuovere;
            //read appuntamenti futuri
            using (var connQuaderno = new OdbcConnection(GetConnectionString(percorsoQuaderno + "USER", true, true, false)))
            {
                connQuaderno.Open();
                // The filter keeps empty slots (no studio and no doctor), rows with a description
                // and rows marked with Program.charFerie, limited to rows dated today or later or
                // whose db_datatim is at or after now or the @p1 bound, and dated before the @p2
                // bound. The controllo column flags deleted rows with 'D'.
                OdbcCommand aqCmd = new OdbcCommand(string.Format("SELECT *,IIF(deleted(),'D','') as controllo FROM APPUNTA where ((db_apstudi = 0 AND db_apmedic = 0) OR (db_apdescr <> '') OR (db_guardia = '{0}')) AND ( db_apdata >= DATE() OR db_datatim >= DATETIME() OR db_datatim >= ? ) AND db_apdata < ? ;", Program.charFerie), connQuaderno);
                Program.logger.Debug(aqCmd.CommandText);
                // ODBC parameters bind by position, so the Add calls must follow the order of the
                // ? marks. When syncall.pix exists in the credentials folder @p1 is
                // DateTime.MinValue, which lets a row with any db_datatim pass that test;
                // otherwise it repeats the current time.
                aqCmd.Parameters.Add("@p1", OdbcType.DateTime).Value = (File.Exists(Program.pathCredenziali + @"syncall.pix")) ? DateTime.MinValue : DateTime.Now;
                aqCmd.Parameters.Add("@p2", OdbcType.DateTime).Value = new DateTime(3000, 1, 1);
                var odbcDataAdapter = new OdbcDataAdapter(aqCmd);
                odbcDataAdapter.Fill(datiApp);
            }
            //select duplicati
            var duplicates = datiApp
                .GroupBy(x => new { x.db_apdata, x.db_aporein, x.db_aporeou, x.db_apmedic, db_apdescr = x.db_apdescr.Trim() })
                .Select(group => new { Key = group.Key, min = group.Min(g => g.db_datatim), Name = group.Select(g => g.db_xxcode).FirstOrDefault(), Count = group.Count() })
                .Where(g => g.Count > 1)
                .ToList();
            righeDaRimuovere = new List<DataSetUser.appuntaRow>();
            foreach (var appu in duplicates)
            {
                // Selects every row with the same key whose code differs from the kept one; ToList
                // takes a snapshot before any row is changed.
                foreach (var riga in datiApp.Where(x => x.db_xxcode != appu.Name
                                                        && x.db_apdata == appu.Key.db_apdata
                                                        && x.db_aporein == appu.Key.db_aporein
                                                        && x.db_aporeou == appu.Key.db_aporeou
                                                        && x.db_apmedic == appu.Key.db_apmedic
                                                        && x.db_apdescr.Trim() == appu.Key.db_apdescr.Trim())
                                            .ToList())
                {
                    righeDaRimuovere.Add(riga);
                    nAppunta++;
                }
            }
            if (nAppunta > 0)
            {
                foreach (var riga in righeDaRimuovere)
                {
                    // Every removed row gets the same timestamp taken at the start, then is marked
                    // Deleted so Update sends a delete for each of them.
                    riga.db_datatim = timbro;
                    riga.Delete();
                }
                // The connection is handed to the adapter closed; DataAdapter.Update opens and
                // closes it itself.
                using (var connQuaderno = new OdbcConnection(GetConnectionString(percorsoQuaderno + "USER", true, true, false)))
                {
                    AgendaSync.DataSetUserTableAdapters.appuntaTableAdapter adapterUser = new DataSetUserTableAdapters.appuntaTableAdapter();
                    adapterUser.Connection = connQuaderno;
                    adapterUser.Update(datiApp);
                }
            }
            datiApp.Clear();
            return nAppunta;
        }


        /// <summary>
        /// Gives a fresh unique code to every APPUNTA record whose db_xxcode is blank, deleted
        /// records included, and returns the number of records updated. Record numbers are
        /// collected first and the reader is closed before any UPDATE runs. GetXXCode is called
        /// once per record, each time after the previous record has been updated.
        /// </summary>
        internal static int RipopolaDbcode(string percorsoQuaderno)
        {
            int righemodificate = 0;
            List<string> ids = new List<string>();
            using (var connUser = new OdbcConnection(GetConnectionString(percorsoQuaderno + "USER", true, true, false)))
            {
                connUser.Open();
                var userCmd = new OdbcCommand("Set Deleted Off;", connUser);
                Program.logger.Debug(userCmd.CommandText);
                userCmd.ExecuteNonQuery();
                // STRTRAN removes all spaces, so a code field of only blanks matches; recno()
                // identifies the physical record for the UPDATE that follows.
                userCmd = new OdbcCommand("SELECT recno() FROM APPUNTA where (STRTRAN(db_xxcode,' ','') = '') ;", connUser);
                Program.logger.Debug(userCmd.CommandText);
                using (var reader = userCmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // tengo una lista di recno da aggiornare
                        ids.Add((reader[0]).ToString());
                    }
                }
                foreach (string s in ids)
                {
                    userCmd = new OdbcCommand("UPDATE APPUNTA SET db_xxcode = '" + GetXXCode(percorsoQuaderno) + "' WHERE recno() = " + s + " ;", connUser);
                    Program.logger.Debug(userCmd.CommandText);
                    userCmd.ExecuteNonQuery();
                    righemodificate++;
                }
                userCmd = new OdbcCommand("Set Deleted On;", connUser);
                Program.logger.Debug(userCmd.CommandText);
                userCmd.ExecuteNonQuery();
            }
                return righemodificate;
            }

         /// <summary>
         /// Scans every APPUNTA record, deleted ones included, for NUL characters in seven text
         /// fields and rewrites the affected records with each NUL turned into a space. Affected
         /// rows are gathered in a dictionary keyed by recno() while the reader is open, and the
         /// parameterised UPDATE runs only after it is closed. All seven fields are written back
         /// for an affected record, the clean ones with the values as read.
         /// </summary>
         internal static int CorreggiCaratteriNull(string percorsoQuaderno)
        {
            int righemodificate = 0;
            using (var connUser = new OdbcConnection(GetConnectionString(percorsoQuaderno + "USER", true, true, false)))
            {
                connUser.Open();
                var userCmd = new OdbcCommand("Set Deleted Off;", connUser);
                Program.logger.Debug(userCmd.CommandText);
                userCmd.ExecuteNonQuery();
                var selectCmd = new OdbcCommand("SELECT recno() as recno, db_xxcode,db_appacod,db_apdescr,db_note,db_guardia,db_apopzio,db_applcod FROM APPUNTA", connUser);
                Dictionary<int, Modelli.AppuntaDaSanificare> dic = new Dictionary<int, Modelli.AppuntaDaSanificare>();
                int id;
                bool daUpdare = false;
                Modelli.AppuntaDaSanificare campi;
                using (var reader = selectCmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        daUpdare = false;
                        campi = new Modelli.AppuntaDaSanificare();
                        id = reader.GetInt32(0);
                        // Each check is a separate if rather than one || chain, so every field is
                        // stored in campi even after an earlier one already needed fixing; the
                        // UPDATE writes all seven.
                        if (CheckNullValues(reader, "db_xxcode", campi)) daUpdare = true;
                        if (CheckNullValues(reader, "db_appacod", campi)) daUpdare = true;
                        if (CheckNullValues(reader, "db_apdescr", campi)) daUpdare = true;
                        if (CheckNullValues(reader, "db_note", campi)) daUpdare = true;
                        if (CheckNullValues(reader, "db_guardia", campi)) daUpdare = true;
                        if (CheckNullValues(reader, "db_apopzio", campi)) daUpdare = true;
                        if (CheckNullValues(reader, "db_applcod", campi)) daUpdare = true;
                        if (daUpdare)
                        {
                            dic.Add(id, campi);
                        }
                    }
                }
                foreach (var dicItem in dic)
                {
                    userCmd = new OdbcCommand("UPDATE APPUNTA SET db_xxcode = ? , db_appacod = ? , db_apdescr = ?, db_note = ?, db_guardia = ?, db_apopzio = ?, db_applcod = ? WHERE recno()=?", connUser);
                    // Parameters bind by position to the ? marks: the seven field values in column
                    // order, then the record number compared with recno().
                    userCmd.Parameters.AddWithValue("@p1", dicItem.Value.Xxcode);
                    userCmd.Parameters.AddWithValue("@p2", dicItem.Value.Appacod);
                    userCmd.Parameters.AddWithValue("@p3", dicItem.Value.Apdescr);
                    userCmd.Parameters.AddWithValue("@p4", dicItem.Value.Dbnote);
                    userCmd.Parameters.AddWithValue("@p5", dicItem.Value.Guardia);
                    userCmd.Parameters.AddWithValue("@p6", dicItem.Value.Apopzio);
                    userCmd.Parameters.AddWithValue("@p7", dicItem.Value.Applcod);
                    userCmd.Parameters.AddWithValue("@p8", dicItem.Key);
                    userCmd.ExecuteNonQuery();
                }
                userCmd = new OdbcCommand("Set Deleted On;", connUser);
                Program.logger.Debug(userCmd.CommandText);
                userCmd.ExecuteNonQuery();
            }
            return righemodificate;
        }

        /// <summary>
        /// Ricerca gli appuntamenti che hanno un codice duplicato e assegna nuovi codici univoci alle righe duplicate
        /// </summary>
        internal static int EliminaDbcodeDuplicati(string percorsoQuaderno)
        {
            int righemodificate = 0;
            List<Modelli.Recnos> righe = new List<Modelli.Recnos>();
            using (var connUser = new OdbcConnection(GetConnectionString(percorsoQuaderno + "USER", true, true, false)))
            {
                connUser.Open();
                var userCmd = new OdbcCommand("Set Deleted Off;", connUser);
                Program.logger.Debug(userCmd.CommandText);
                userCmd.ExecuteNonQuery();
                // The subquery finds each code used more than once; with Set Deleted Off above,
                // deleted records also count as holders of a code.
                userCmd = new OdbcCommand("SELECT recno() recno, db_xxcode FROM APPUNTA WHERE db_xxcode IN (SELECT db_xxcode FROM APPUNTA GROUP BY db_xxcode HAVING COUNT(db_xxcode) > 1) ;", connUser);
                Program.logger.Debug(userCmd.CommandText);
                using (var reader = userCmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // tengo una lista di recno da aggiornare
                        righe.Add(new Modelli.Recnos { recno = reader[0].ToString(), db_xxcode = reader[1].ToString() });
                    }
                }
                // old holds the code of the group being walked; a change of code marks the row
                // that keeps it.
                string old = "";
                // recno is held as text and sorted as a number, so of records 9 and 10 sharing a
                // code, 10 comes first. The first record of each group keeps its code and every
                // following one gets a fresh code.
                foreach (Modelli.Recnos r in righe.OrderBy(x => x.db_xxcode).ThenByDescending(x => decimal.Parse(x.recno)))
                {
                    if (old != r.db_xxcode)
                    {
                        old = r.db_xxcode;
                    }
                    else
                    {
                        // righe was fully read before the loop, so updating records here does not
                        // disturb the iteration; each new code comes from its own GetXXCode call.
                        userCmd = new OdbcCommand("UPDATE APPUNTA SET db_xxcode = '" + GetXXCode(percorsoQuaderno) + "' WHERE recno() = " + r.recno + " ;", connUser);
                        Program.logger.Debug(userCmd.CommandText);
                        userCmd.ExecuteNonQuery();
                        righemodificate++;
                    }
                }
                userCmd = new OdbcCommand("Set Deleted On;", connUser);
                Program.logger.Debug(userCmd.CommandText);
                userCmd.ExecuteNonQuery();
            }
            return righemodificate;
        }


        /// <summary>
        /// Reads one field as text, replaces each NUL character with a space and stores the result
        /// in the model property for that field name, returning true only if a NUL was found. A
        /// database null reads as an empty string, and a field name outside the seven cases is
        /// checked but stored nowhere.
        /// </summary>
        private static bool CheckNullValues(OdbcDataReader reader, string campo, Modelli.AppuntaDaSanificare tmpAppunta)
        {
            bool sanificato = false;
            string value = reader[campo].ToString();
            if (value.Contains('\0'))
            {
                sanificato = true;
                value = value.Replace("\0", " ");
            }

            switch (campo)
            {
                case "db_xxcode":
                    tmpAppunta.Xxcode = value;
                    break;
                case "db_apdescr":
                    tmpAppunta.Apdescr = value;
                    break;
                case "db_apopzio":
                    tmpAppunta.Apopzio = value;
                    break;
                case "db_appacod":
                    tmpAppunta.Appacod = value;
                    break;
                case "db_applcod":
                    tmpAppunta.Applcod = value;
                    break;
                case "db_note":
                    tmpAppunta.Dbnote = value;
                    break;
                case "db_guardia":
                    tmpAppunta.Guardia = value;
                    break;
            }
            return sanificato;
        }

        /// <summary>
        /// Doubles each single quote so the text can sit inside a quoted SQL literal.
        /// </summary>
        private static string ReplaceEscape(string str)
        {
            return str.Replace("'", "''");

        }
        /// <summary>
        /// Prepares text for a quoted SQL literal: NUL characters become spaces and quotes are
        /// doubled, so "l'ora" followed by a NUL becomes "l''ora ". Null and empty input both give
        /// an empty string.
        /// </summary>
        internal static string SanificaPerDb(string str)
        {
            if (!String.IsNullOrEmpty(str))
            {
                if (str.Contains('\0'))
                {
                    str = str.Replace("\0", " ");
                }
                str = ReplaceEscape(str);
            }
            else
            {
                str = "";
            }
            return str;
        }

        
        /// <summary>
        /// Migrates settings from the previous program's files in the server CONFIG folder once the
        /// user confirms. PALM_CA3.PIX supplies calendar names, one per line, and PALM_VE3.PIX
        /// holds one user in each block of thirty lines, read into Utenti rows with a Google lookup
        /// of each calendar id. Users set to doctor 0, one calendar for all doctors, are disabled;
        /// if one was active and the user agrees, all rows are replaced by one new calendar per
        /// selected doctor that copies the old calendar's sharing. Any exception ends the migration
        /// with a message box and keeps the rows added so far.
        /// </summary>
        internal static void RecuperoConfig(DataSetConfig dataSetConfig1, DataSetConfigLocale dataSetConfigLocale, DataSetConfigQuaderno dataSetConfigQuaderno1)
        {
            DateTime adesso = DateTime.Now;
            try
            {
                // The file must have more than one line before the user is asked anything; it is
                // read again from the start below.
                if (File.Exists(Program.pathServer + @"CONFIG\PALM_VE3.PIX")
                    && File.ReadLines(Program.pathServer + @"CONFIG\PALM_VE3.PIX").Count() > 1
                    && MessageBox.Show("Il programma per la sincronizzazione con Google Calendar è stato aggiornato per soddisfare i requisiti di sicurezza necessari. Accertarsi di avere una copia di backup di Registro Clinico recente. Si vuole procedere con il recupero delle impostazioni precedenti?", "Registro Clinico S.R.L - Google Calendar Sync", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == System.Windows.Forms.DialogResult.Yes
                    )
                {
                    Cursor.Current = Cursors.WaitCursor;

                    int indiceTmp;
                    DateTime dateTimeTmp;
                    string[] elencoCalendari = new string[] { };
                    // Without PALM_CA3.PIX no user is imported and only the archive lookup at the
                    // end can run.
                    if (File.Exists(Program.pathServer + @"CONFIG\PALM_CA3.PIX"))
                    {
                        elencoCalendari = File.ReadAllLines(Program.pathServer + @"CONFIG\PALM_CA3.PIX");
                        string temp;
                        using (StreamReader sr = new StreamReader(Program.pathServer + @"CONFIG\PALM_VE3.PIX", Encoding.Default))
                        {
                            // i counts lines from 1, and i % 30 gives the line's place in its
                            // block; the thirtieth line gives 0, which commits the row and starts
                            // a new one. A final block shorter than thirty lines is never added.
                            int i = 1;
                            DataSetConfig.UtentiRow row = dataSetConfig1.Utenti.NewUtentiRow();
                            while (!sr.EndOfStream && (temp = sr.ReadLine()) != null)
                            {
                                if (i % 30 == 1)
                                {
                                    row.attivo = temp.Trim() == "S";
                                }
                                if (i % 30 == 2)
                                {
                                    row.email = temp.Trim();
                                }
                                if (i % 30 == 3 && int.TryParse(temp.Trim(), out indiceTmp))
                                {
                                    indiceTmp--;
                                    if (elencoCalendari.Length > indiceTmp)
                                    {
                                        row.calendario = elencoCalendari[indiceTmp] ?? "";
                                        // The sign-in prompt appears only when no row already
                                        // added for this email has credentials, so each account is
                                        // asked once.
                                        if (dataSetConfig1.Utenti.Where(x => x.email == row.email && x.credenziali).Count() == 0)
                                        {
                                            MessageBox.Show(string.Format("Adesso verrà aperto il browser se necessario, si prega di inserire le vostre credenziali gmail per consentire l'accesso dell'account {0} al calendario {1}", row.email, row.calendario), "Registro Clinico S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        }
                                        Cursor.Current = Cursors.WaitCursor;
                                        // credenziali becomes true only when the lookup returns a
                                        // non-empty calendar id.
                                        row.idcalendario = Utili.Google.RecuperoIdCalendario(row.email, row.calendario);
                                        if (!string.IsNullOrEmpty(row.idcalendario))
                                        {
                                            row.credenziali = true;
                                        }
                                    }
                                }
                                if (i % 30 == 9)
                                {
                                    row.telefono = temp.Trim() == "S";
                                }
                                if (i % 30 == 10)
                                {
                                    row.iniziali = temp.Trim() == "S";
                                }
                                if (i % 30 == 13)
                                {
                                    row.medico = int.Parse(temp.Trim()) - 1;
                                }
                                if (i % 30 == 14)
                                {
                                    row.studio = int.Parse(temp.Trim());
                                }
                                if (i % 30 == 16)
                                {
                                    // An unreadable date falls back to the time captured when the
                                    // migration started.
                                    if (DateTime.TryParse(temp.Trim(), out dateTimeTmp))
                                    {
                                        row.ultimosync = dateTimeTmp;
                                    }
                                    else
                                    {
                                        row.ultimosync = adesso;
                                    }
                                }
                                if (i % 30 == 0)
                                {
                                    dataSetConfig1.Utenti.AddUtentiRow(row);
                                    row = dataSetConfig1.Utenti.NewUtentiRow();
                                }
                                i++;
                            }
                        }
                        string emailFinale = "";
                        string idcalendario = "";
                        // Every doctor-0 row is cleared and disabled whether or not the conversion
                        // is accepted; when several active ones are accepted, the last one's email
                        // and calendar are used.
                        foreach (var riga in dataSetConfig1.Utenti)
                        {
                            if (riga.medico == 0)
                            {
                                if(riga.attivo)
                                {
                                    if (System.Windows.Forms.MessageBox.Show("Attenzione, il programma precedente era impostato per sincronizzare tutti i medici sullo stesso calendario, adesso questa configurazione verrà convertita creando un calendario specifico per ogni medico e recuperando le condivisioni esistenti, si vuole procedere?", "Registro Clinico S.R.L - Google Calendar Sync", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == System.Windows.Forms.DialogResult.Yes)
                                    {
                                        Cursor.Current = Cursors.WaitCursor;
                                        emailFinale = riga.email;
                                        idcalendario = riga.idcalendario;
                                    }
                                }
                                riga.studio = 0;
                                riga.attivo = false;
                                riga.calendario = "";
                                riga.idcalendario = "";
                            }
                        }
                        // Both values are set only after the user accepted the conversion for an
                        // active row with a calendar id.
                        if (emailFinale != "" && idcalendario != "")
                        {
                            // The migrated rows are discarded here; only the rows created in the
                            // loop below remain.
                            dataSetConfig1.Utenti.Clear();
                            var service = Utili.Google.GetService(emailFinale);
                            if (service != null)
                            {
                                // The old calendar's access list is read once and copied to every
                                // new calendar.
                                var acl = service.Acl.List(idcalendario).Execute();
                                FormSelezioneMedici frmSelMedici = new FormSelezioneMedici(dataSetConfigQuaderno1, dataSetConfig1);
                                if (frmSelMedici.ShowDialog() == DialogResult.OK)
                                {
                                    Cursor.Current = Cursors.WaitCursor;
                                    // Only doctors whose selezione flag is true after the dialog
                                    // get a calendar.
                                    foreach (var medico in dataSetConfigQuaderno1.AGENDAMEDICI.Where(x => x.selezione == true))
                                    {
                                        var calendar = new Google.Apis.Calendar.v3.Data.Calendar();
                                        // Spaces in the trimmed description become underscores, so
                                        // "Dr A B " gives the summary "Agenda_Dr_A_B".
                                        calendar.Summary = "Agenda_" + medico.db_agmedesc.Trim().Replace(" ", "_");
                                        calendar.Description = "Agenda sincronizzata con Registro Clinico";
                                        calendar.TimeZone = "Europe/Rome";

                                        // Each calendar is created on the account of the converted
                                        // row, with the same summary stored in the new Utenti row.
                                        var createdCalendar = service.Calendars.Insert(calendar).Execute();

                                        DataSetConfig.UtentiRow row = dataSetConfig1.Utenti.NewUtentiRow();

                                        row.attivo = true;
                                        row.calendario = calendar.Summary;
                                        row.idcalendario = createdCalendar.Id;
                                        row.iniziali = false;
                                        row.telefono = false;
                                        row.email = emailFinale;
                                        row.medico = medico.db_code;
                                        // Doctor 0 gets studio 0; any other doctor takes
                                        // db_agmestcod from the agenda table.
                                        if (row.medico == 0)
                                        {
                                            row.studio = 0;
                                        }
                                        else
                                        {
                                            row.studio = medico.db_agmestcod;
                                        }
                                        dataSetConfig1.Utenti.AddUtentiRow(row);
                                        // db_agmecolorargb is read as "r,g,b" in decimal; anything
                                        // without three parts leaves the calendar's colours
                                        // unchanged, while "255,128,0" becomes "#FF8000".
                                        var colore = medico.db_agmecolorargb.Split(',');
                                        if (colore.Count() == 3)
                                        {
                                            var upCalendar = service.CalendarList.Get(createdCalendar.Id).Execute();
                                            upCalendar.BackgroundColor = string.Format("#{0:X2}{1:X2}{2:X2}", int.Parse(colore[0]), int.Parse(colore[1]), int.Parse(colore[2]));
                                            upCalendar.ForegroundColor = "#ffffff";
                                            // The Calendar API applies hex background and
                                            // foreground colours in a calendar list update only
                                            // when colorRgbFormat is set.
                                            var up = service.CalendarList.Update(upCalendar, createdCalendar.Id);
                                            up.ColorRgbFormat = true;
                                            up.Execute();
                                        }
                                        // Owner entries are skipped because the creating account
                                        // already owns the new calendar; the other rules are
                                        // inserted without notification emails.
                                        foreach (var aclu in acl.Items.Where(x => x.Role != "owner"))
                                        {
                                            var request = service.Acl.Insert(aclu, createdCalendar.Id);
                                            request.SendNotifications = false;
                                            request.Execute();
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (File.Exists(Program.pathServer + @"CONFIG\PALM_PE3.PIX"))
                    {
                        // storico: true makes a missing startup or guide file throw, which ends in
                        // the catch below.
                        RecuperoStorico(dataSetConfig1, dataSetConfigLocale, storico: true);
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Errore recupero configurazioni dalla versione precedente! " + e.Message, "Registro Clinico S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Locates the archive folders from the local STARTUP.PIX and the guida.dbf table it points
        /// to, and stores them in Program's storico paths. The APPUNTA entry decides the
        /// appointment folder: on the guide's drive it sets the storico setting and PercorsoServer,
        /// while the server's USER folder marks a shared agenda. The PAZIENTI entry gives the
        /// patient folder used by GetPazByCode and the other patient lookups. A missing STARTUP.PIX
        /// or guida.dbf throws only when storico is true; otherwise the method just returns.
        /// </summary>
        internal static void RecuperoStorico(DataSetConfig dataSetConfig1 = null, DataSetConfigLocale dataSetConfigLocale = null, bool storico = false)
        {
            string cartellaConfig = Path.Combine(Program.pathLocale, "CONFIG");
            string fileStartup = Path.Combine(cartellaConfig, "STARTUP.PIX");
            Program.logger.Debug("Avvio procedura calcolo storico: " + fileStartup);
            if (File.Exists(fileStartup))
            {
                Program.logger.Debug("Startup trovato!");
                string[] rStartup = File.ReadAllLines(fileStartup);
                /* la posizione nei file di startup è 
                 * array[9] = unità di disco
                 * array[10] = percorso file
                 */
                Program.pathGuidaStorico = rStartup[9].Trim() + ":" + rStartup[10].Trim();
                // With "D" and "\RC\" on those lines the guide folder is "D:\RC\"; the query below
                // appends guida.dbf directly, so the path line must end with a separator.
                Program.logger.Debug("Percorso guida storico: " + Program.pathGuidaStorico);
                if (storico)
                {
                    AgendaSync.Utili.Network.IsNetworkPathReachable(Program.pathGuidaStorico);
                }
                string guidaFile = Path.Combine(Program.pathGuidaStorico, "guida.dbf");
                if (File.Exists(guidaFile))
                {
                    using (DataTable guidaData = new DataTable("guida"))
                    {
                        string percorso = "";
                        using (OdbcConnection myDBFConn = new OdbcConnection(GetConnectionString(Program.pathGuidaStorico, true)))
                        {
                            myDBFConn.Open();
                            // The table is named by its full path, which again needs
                            // pathGuidaStorico to end with a separator.
                            OdbcCommand myCMD = new OdbcCommand("SELECT db_nomi,db_guida,db_chiave2 FROM " + Program.pathGuidaStorico + "guida.dbf ; ", myDBFConn);
                            OdbcDataAdapter dataAdapter = new OdbcDataAdapter(myCMD);
                            dataAdapter.Fill(guidaData);
                        }
                        bool storicoAppunta = false;
                        // First() throws when guida.dbf has no APPUNTA row, and a blank path makes
                        // the Substring below throw; the path is upper-cased and trimmed before
                        // the checks.
                        percorso = guidaData.Select("db_nomi = 'APPUNTA'").First()["db_guida"].ToString().ToUpper().Trim();
                        Program.logger.Debug("Percorso storico appunta: " + percorso);
                        // The first character of the path is compared with the drive letter: for
                        // "D:\ARCH\USER\" under drive "D" the storico setting becomes true and
                        // PercorsoServer becomes "D:\ARCH\".
                        if (rStartup[9].Trim().ToUpper() == percorso.Substring(0, 1))
                        {
                            storicoAppunta = true;
                            if (dataSetConfigLocale != null)
                            {
                                dataSetConfigLocale.Configurazioni.First().PercorsoServer = percorso.Replace(@"USER\", "");
                            }
                        }
                        else if (percorso == @"USER\" || percorso == @"USER" || percorso.Equals((Program.pathServer + @"USER\"), StringComparison.InvariantCultureIgnoreCase) || percorso.Equals((Program.pathServer + @"USER"), StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Four spellings count as the server's USER folder: relative with or
                            // without the trailing backslash, or absolute under pathServer, case
                            // ignored for the absolute ones. Any other path that misses the drive
                            // test is used as read.
                            Program.agendaCondivisa = true;
                            Program.logger.Debug("Agenda condivisa!");
                            percorso = Program.pathServer + @"user\";
                            if (dataSetConfigLocale != null)
                            {
                                dataSetConfigLocale.Configurazioni.First().PercorsoServer = Program.pathServer;
                            }
                        }


                        // The appointment and appucale archive paths always receive the same
                        // folder.
                        Program.pathAppuntaStorico = percorso;
                        Program.pathAppucaleStorico = percorso;
                        Program.logger.Debug("Storicizzo tutto: " + storicoAppunta.ToString());
                        percorso = guidaData.Select("db_nomi = 'PAZIENTI'").First()["db_guida"].ToString().ToUpper().Trim();
                        Program.logger.Debug("Percorso storico pazienti: " + percorso);
                        // A relative DATI\ entry is resolved against the server path; any other
                        // value is used as stored.
                        if (percorso == "DATI\\")
                        {
                            percorso = Program.pathServer + @"dati\";
                        }

                        Program.pathPazientiStorico = percorso;
                        Program.logger.Debug("Percorso cartella storico: " + Program.pathPazientiStorico);
                        guidaData.Clear();
                        if (dataSetConfig1 != null)
                        {
                            dataSetConfig1.Impostazioni.First().storico = storicoAppunta;
                        }
                    }
                }
                else
                {
                    if (storico)
                    {
                        throw new Exception("File guida storico non rintracciato: " + guidaFile);
                    }
                }
            }
            else
            {
                if (storico)
                {
                    throw new Exception("Percorso guida storico non rintracciato sul file: " + Program.pathLocale + @"CONFIG\STARTUP.PIX");
                }
            }
        }

        /// <summary>
        /// Builds one line of phone numbers from three pairs of patient fields, each pair shown
        /// only when at least one of its two values is non-blank. Backslashes inside numbers become
        /// dashes, so "12\34" with an empty second number gives "Telefono: 12-34 -" after the final
        /// trim.
        /// </summary>
        internal static string TrovaTelefono(DataSetDati.pazientiRow paziente)
        {
            string result = "";
            if ((paziente.db_patelef.Trim() + paziente.db_paulte1.Trim()).Length > 0)
            {
                result += "Telefono: " + paziente.db_patelef.Trim().Replace(@"\", "-") + " - " + paziente.db_paulte1.Trim().Replace(@"\", "-") + " ";
            }
            if ((paziente.db_pacellu.Trim() + paziente.db_paulte2.Trim()).Length > 0)
            {
                result += "Cellulare: " + paziente.db_pacellu.Trim().Replace(@"\", "-") + " - " + paziente.db_paulte2.Trim().Replace(@"\", "-") + " ";
            }
            if ((paziente.db_paultel.Trim() + paziente.db_paulte3.Trim()).Length > 0)
            {
                result += "Tel Ufficio: " + paziente.db_paultel.Trim().Replace(@"\", "-") + " - " + paziente.db_paulte3.Trim().Replace(@"\", "-") + " ";
            }
            return result.Trim();
        }



        /// <summary>
        /// Splits a full name at its first space and returns the two parts in reverse slot order:
        /// element 1 gets the text before the space and element 0 the rest, both trimmed, so "AAA
        /// BBB" gives ["BBB", "AAA"]. Any exception, such as a null input, is logged and the two
        /// empty strings are returned.
        /// </summary>
        internal static string[] DividiCognomeNome(string nominativo)
        {
            string[] cogNom = { "", "" };
            try
            {
                int nomeIndex;
                int spaziIniziali;
                int spaceIndex;

                // The appended space means IndexOf always finds one, so a single word "AAA" gives
                // "AAA" in element 1 and an empty element 0.
                string eval = nominativo.Trim() + " ";

                // eval is trimmed but the cut is applied to the untrimmed input, so leading spaces
                // are added to the index: "  AAA BBB" has two leading spaces and its space at 3 in
                // eval, giving a cut at 5.
                spaziIniziali = nominativo.Length - nominativo.TrimStart(' ').Length;

                // Regex matches do not overlap, so three spaces in a row count as one double
                // space.
                int doppiSpazi = Regex.Matches(eval.Trim(), @"  ").Count;
                int spazi = Regex.Matches(eval.Trim(), @" ").Count;
                spaceIndex = eval.IndexOf(" ");
                nomeIndex = eval.IndexOf(" ");

                if (spazi > 2 && spaceIndex >= 0)
                {
                    if (eval.Substring(spaceIndex).Trim().IndexOf(" ") >= 0 || eval.Substring(0, spaceIndex).Trim().IndexOf(" ") >= 0)
                    {
                        nomeIndex = spaceIndex + 1 + spaziIniziali;
                    }
                    else
                    {
                        nomeIndex = spaziIniziali + nomeIndex;
                    }
                }
                else
                {
                    nomeIndex = spaziIniziali + nomeIndex;
                }

                cogNom[1] = nominativo.Substring(0, nomeIndex).Trim();
                cogNom[0] = nominativo.Substring(nomeIndex).Trim();
                // Two or more double spaces, as in "AAA  BBB  CCC", return the whole original
                // string, leading spaces included, in element 1 and a single space in element 0.
                if (doppiSpazi >= 2 || (spaceIndex < 0 && (cogNom[1].Trim().IndexOf(" ") >= 0 || cogNom[0].Trim().IndexOf(" ") >= 0)))
                {
                    cogNom[1] = nominativo;
                    cogNom[0] = " ";
                    return cogNom;
                }
            }
            catch (Exception err)
            {
                Program.logger.Error(err.Message);
            }
            return cogNom;
        }

        /// <summary>
        /// Sanifiche stringa riformattandola con ritorno a capo
        /// </summary>
        internal static string SanificaPerDbf(string description, int maxLength = 0)
        {
            // Returns text ready to sit between single quotes in a FoxPro command: quotes doubled,
            // text over 200 characters split into literals joined with "' + '", and each line
            // break turned into '+chr(13)+chr(10)+' so the literal closes, adds CR LF and reopens.
            // "a\nb" becomes "a'+chr(13)+chr(10)+'b", which the caller wraps as
            // 'a'+chr(13)+chr(10)+'b'. Null or empty input gives an empty string.
            string safeField = "";
            if (!String.IsNullOrEmpty(description))
            {
                // Quotes are doubled after the maxLength cut, so a quote counts as one character
                // and the cut never splits a doubled quote.
                safeField = description.Trim();
                if (maxLength > 0 && safeField.Length > maxLength)
                {
                    safeField = safeField.Substring(0, maxLength);
                }
                safeField = safeField.Replace("'", "''");
                // The 200-character split happens before line breaks are replaced, so each break
                // counts as one or two characters there rather than the nineteen of its marker.
                if (safeField.Length > 200)
                {
                    safeField = SplitStringaLunga(safeField, 200).Replace("\r\n", "'+chr(13)+chr(10)+'").Replace("\n", "'+chr(13)+chr(10)+'");
                }
                else
                {
                    safeField = safeField.Replace("\r\n", "'+chr(13)+chr(10)+'").Replace("\n", "'+chr(13)+chr(10)+'");
                }
                // Only the first 20 line breaks stay as CR LF; from the 21st on, every marker
                // becomes a single space.
                if (safeField.IndexOf("'+chr(13)+chr(10)+'") > 0)
                {
                    string tmp = safeField;
                    int pos;
                    int counter = 0;
                    do
                    {
                        pos = tmp.IndexOf("'+chr(13)+chr(10)+'");
                        if (pos > 0)
                        {
                            counter++;
                            // The 19-character marker is overwritten with 19 spaces in the scratch
                            // copy, so positions in tmp stay aligned with safeField and the next
                            // IndexOf finds the following marker.
                            tmp = tmp.Remove(pos, 19);
                            tmp = tmp.Insert(pos, "                   ");
                            if (counter > 20)
                            {
                                // At the 21st marker the tail of safeField from that position is
                                // cut off, its markers replaced by spaces, and appended again.
                                tmp = safeField.Substring(pos);
                                safeField = safeField.Remove(pos);
                                safeField += tmp.Replace("'+chr(13)+chr(10)+'", " ");
                                break;
                            }
                        }
                    } while (pos >= 0);
                }
            }
            return safeField;
        }

        /// <summary>
        /// Cuts str into chunkSize pieces, the last one shorter, and joins them with "' + '", which
        /// closes a quoted literal, concatenates and opens the next. A 450-character string becomes
        /// pieces of 200, 200 and 50 characters. The final Remove drops the five characters of the
        /// trailing separator, so str must not be empty.
        /// </summary>
        private static string SplitStringaLunga(string str, int chunkSize)
        {
            string outStr = "";
            List<string> chunkList = Enumerable.Range(0, str.Length / chunkSize).Select(i => str.Substring(i * chunkSize, chunkSize)).ToList();
            if (str.Length > chunkList.Count() * chunkSize)
            {
                chunkList.Add(str.Substring(chunkList.Count() * chunkSize));
            }
            foreach (string s in chunkList)
            {
                outStr += s + @"' + '";
            }
            outStr = outStr.Remove(outStr.Length - 5);
            return outStr;
        }

        /// <summary>
        /// Normalises a path for comparison: resolved through Uri, made absolute, stripped of
        /// trailing separators and upper-cased, so "c:\dati\" becomes "C:\DATI". A relative path
        /// cannot be parsed by Uri and throws UriFormatException.
        /// </summary>
        internal static string NormalizePath(string path)
        {
            return Path.GetFullPath(new Uri(path).LocalPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).ToUpperInvariant();
        }

        /// <summary>
        /// Looks up one patient by code in the archive patient folder on a fresh connection;
        /// returns null when no folder is set, when no row matches or when the query fails, which
        /// is only logged.
        /// </summary>
        internal static DataSetDati.pazientiRow GetPazByCode(string db_appacod)
        {
            DataSetDati.pazientiRow result = null;
            try
            {
                if (!string.IsNullOrEmpty(Program.pathPazientiStorico))
                {
                    using (var connDati = new OdbcConnection(GetConnectionString(Program.pathPazientiStorico, true)))
                    {
                        connDati.Open();
                        AgendaSync.DataSetDatiTableAdapters.pazientiTableAdapter adapterDati = new DataSetDatiTableAdapters.pazientiTableAdapter();
                        adapterDati.Connection = connDati;
                        result = adapterDati.GetDataByCode(db_appacod).FirstOrDefault();
                    }
                }
            }
            catch (Exception err)
            {
                Program.logger.Error(err.Message);
            }
            return result;
        }

        /// <summary>
        /// Finds a patient by code in the loaded table, also matching the name only on a shared
        /// agenda when tuttodila is false. In that case names must agree with trailing spaces and
        /// case ignored, and a miss falls back to GetPazByNomeCodice on the archive. Errors are
        /// logged and rethrown, unlike in the archive lookups.
        /// </summary>
        internal static DataSetDati.pazientiRow RicercaPaziente(DataSetDati dataSetDati1, bool tuttodila, string nome, string dbcode)
        {
            DataSetDati.pazientiRow paziente = null;
            try
            {
                Program.logger.Debug("Ricerca paziente: " + dbcode);
                // The two conditions cover every case: the else branch runs exactly when tuttodila
                // is false and the agenda is shared.
                if (tuttodila || (!tuttodila && !Program.agendaCondivisa))
                {
                    paziente = dataSetDati1.pazienti.Where(x => x.db_code.Equals(dbcode, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                }
                else if (!tuttodila && Program.agendaCondivisa)
                {
                    paziente = dataSetDati1.pazienti.Where(x => x.db_code.Equals(dbcode, StringComparison.InvariantCultureIgnoreCase) && x.db_panome.TrimEnd().Equals(nome.TrimEnd(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                    if (paziente == null)
                    {
                        paziente = GUtils.GetPazByNomeCodice(nome, dbcode);
                    }
                }
            }
            catch (Exception err)
            {
                Program.logger.Error(err.Message);
                throw;
            }

            return paziente;
        }

        /// <summary>
        /// Returns the first archive patient whose name matches, or null when the archive folder is
        /// unset, nothing matches or the query fails; "AAA" is sent as AAA followed by 37 spaces.
        /// </summary>
        internal static DataSetDati.pazientiRow GetPazByNome(string nome)
        {
            DataSetDati.pazientiRow result = null;
            try
            {
                if (!string.IsNullOrEmpty(Program.pathPazientiStorico))
                {
                    using (var connDati = new OdbcConnection(GetConnectionString(Program.pathPazientiStorico, true)))
                    {
                        connDati.Open();
                        AgendaSync.DataSetDatiTableAdapters.pazientiTableAdapter adapterDati = new DataSetDatiTableAdapters.pazientiTableAdapter();
                        adapterDati.Connection = connDati;
                        nome = nome.PadRight(40).Substring(0, 40); // padding per query - il nome nel dbf ha 40 caratteri
                        result = adapterDati.GetDataByNome(nome).FirstOrDefault();
                    }
                }
            }
            catch (Exception err)
            {
                Program.logger.Error(err.Message);
            }
            return result;
        }

        /// <summary>
        /// Same lookup as GetPazByNome with the code as an extra filter; the adapter takes the code
        /// first and the name second.
        /// </summary>
        internal static DataSetDati.pazientiRow GetPazByNomeCodice(string nome, string codice)
        {
            DataSetDati.pazientiRow result = null;
            try
            {

                if (!string.IsNullOrEmpty(Program.pathPazientiStorico))
                {
                    using (var connDati = new OdbcConnection(GetConnectionString(Program.pathPazientiStorico, true)))
                    {
                        connDati.Open();
                        AgendaSync.DataSetDatiTableAdapters.pazientiTableAdapter adapterDati = new DataSetDatiTableAdapters.pazientiTableAdapter();
                        adapterDati.Connection = connDati;
                        nome = nome.PadRight(40).Substring(0, 40); // padding per query - il nome nel dbf ha 40 caratteri
                        result = adapterDati.GetDataByNomeCodice(codice, nome).FirstOrDefault();
                    }
                }
            }
            catch (Exception err)
            {
                Program.logger.Error(err.Message);
            }

            return result;
        }

        /// <summary>
        /// Raises logging to DEBUG everywhere: each repository's threshold, each existing logger's
        /// level and finally the root logger of the default repository. The casts expect log4net's
        /// Hierarchy repositories, and loggers without their own level take the root's.
        /// </summary>
        internal static void TurnOnLoggingDebug()
        {
            foreach (log4net.Repository.ILoggerRepository repository in log4net.LogManager.GetAllRepositories())
            {
                repository.Threshold = repository.LevelMap["DEBUG"];
                log4net.Repository.Hierarchy.Hierarchy hier = (log4net.Repository.Hierarchy.Hierarchy)repository;
                foreach (log4net.Core.ILogger log in hier.GetCurrentLoggers())
                {
                    ((log4net.Repository.Hierarchy.Logger)log).Level = hier.LevelMap["DEBUG"];
                }
            }
            log4net.Repository.Hierarchy.Hierarchy h = (log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository();
            h.Root.Level = h.LevelMap["DEBUG"];
        }

        /// <summary>
        /// Reports whether the file loads as an XML DataSet; any exception, including a missing
        /// file, gives false. The loaded data is discarded either way.
        /// </summary>
        internal static bool Conf_IntegrityCheck(string file)
        {
            DataSet data = new DataSet();
            try
            {
                data.ReadXml(file);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                data.Clear();
            }
        }

        /// <summary>
        /// Reads the installation code from CONFIG\AZIENDA.PIX under pathServer: characters 2 to 6
        /// of the first line parsed as an integer. A value from 1 to 99998 is stored in
        /// Program.codLicenza without leading zeros, so "X00123" yields "123", and true is
        /// returned. A missing file or a value outside the range shows a warning and returns false;
        /// an empty file or a first line shorter than six characters throws.
        /// </summary>
        internal static bool ControlloConfAzienda(string pathServer)
        {
            string fileLicenza = Path.GetFullPath(Path.Combine(pathServer, @"CONFIG\AZIENDA.PIX"));
            if (File.Exists(fileLicenza))
            {
                int iLicenza;
                // A failed parse leaves 0, which the range check rejects.
                int.TryParse(File.ReadAllLines(fileLicenza)[0].Substring(1, 5), out iLicenza);
                if (iLicenza > 0 && iLicenza < 99999)
                {
                    Program.codLicenza = iLicenza.ToString();
                }
                else
                {
                    MessageBox.Show("Attenzione, non è possibile ricavare il codice azienda dell'installazione di Registro Clinico!", "Registro Clinico S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            else
            {
                MessageBox.Show("Attenzione, il programma non risiede nel percorso predefinito!", "Registro Clinico S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Normalises an event title for comparison with stored descriptions: trimmed, lower-cased
        /// and cut to Program.titoloLength, which ControllaArchivio reads from the db_apdescr
        /// width. With titoloLength 0 no cut is made; null or empty gives an empty string.
        /// </summary>
        internal static string ComparaGoogleAppunta(string summary)
        {
            int titoloLenght = Program.titoloLength;

            string db_appudesc;
            if (!String.IsNullOrEmpty(summary))
            {
                db_appudesc = summary.Trim().ToLower();
                if (titoloLenght > 0 && db_appudesc.Length > titoloLenght)
                {
                    db_appudesc = db_appudesc.Substring(0, titoloLenght);
                }
            }
            else
            {
                db_appudesc = "";
            }
            return db_appudesc;
        }

        /// <summary>
        /// Returns the end time as "HH.mm", the same hours.minutes form that
        /// ConvertiDataQuadernoToDateTime reads, or "23.59" when the end falls on another calendar
        /// day. 10:00 to 11:30 gives "11.30"; an event ending the next morning gives "23.59".
        /// </summary>
        internal static string CalcoloOrarioFine(DateTime inizio, DateTime fine)
        {
            string output = fine.ToString("HH.mm");
            if ((inizio.Date.Day != fine.Date.Day) || (inizio.Date.Month != fine.Date.Month) || (inizio.Date.Year != fine.Date.Year))
            {
                output = "23.59";
            }
            return output;
        }

        /// <summary>
        /// True when the text contains any placeholder from unicodeMap, the stored form;
        /// ContainsEmoji below looks for the emoji form instead.
        /// </summary>
        internal static bool ContainsMarkup(string input)
        {
            foreach (var coppia in GUtils.unicodeMap)
            {
                if (input.Contains(coppia[1]))
                {
                    return true;
                }
            }
            return false;
        }
        internal static bool ContainsEmoji(string input)
        {
            foreach (var coppia in GUtils.unicodeMap)
            {
                if (input.Contains(coppia[0]))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// For the unicodeMap entry at the same index, the 1-based position in the option string
        /// that flags it; CalcolaDbApopzio and NoteAddOptions subtract one to index it.
        /// </summary>
        static int[] indiciUniMapOpzioniNote = { 6 };

        /// <summary>
        /// Pairs of emoji and placeholder text: EncodeEmoji writes the second element in place of
        /// the first, DecodeEmoji the reverse. It needs at least as many entries as
        /// indiciUniMapOpzioniNote.
        /// </summary>
        static string[][] unicodeMap = {  new string[] { "✅","{confermato}" }
                                };

        /// <summary>
        /// Builds the option string for an appointment: it starts from opzio and, when the note
        /// contains a placeholder, sets the flag position of that placeholder to 'S'. With an empty
        /// opzio and the note "ok {confermato}" the result is eight spaces with 'S' in the sixth
        /// place, "     S  ". A non-empty opzio shorter than the flag position makes Remove throw.
        /// </summary>
        internal static string CalcolaDbApopzio(string note, string opzio = "")
        {
            String result = "";
            if (!string.IsNullOrEmpty(opzio))
            {
                result = opzio;
            }
            if (!string.IsNullOrEmpty(note) && GUtils.ContainsMarkup(note))
            {
                if (string.IsNullOrEmpty(result))
                {
                    // Eight spaces give a blank option string long enough for the flag position.
                    result = "        ";
                }
                for (int i = 0; i < indiciUniMapOpzioniNote.Length; i++)
                {
                    if (note.Contains(unicodeMap[i][1]))
                    {
                        result = result.Remove(indiciUniMapOpzioniNote[i] - 1, 1).Insert(indiciUniMapOpzioniNote[i] - 1, "S");
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns opzio with its sixth character set to 'S', the same flag CalcolaDbApopzio sets,
        /// so "NNNNNNNN" gives "NNNNNSNN". An empty string means no change: null input, fewer than
        /// six characters, or the flag already set.
        /// </summary>
        internal static string MettiConfermato(string opzio)
        {
            string result = "";
            if (!string.IsNullOrEmpty(opzio) && opzio.Length > 5 && opzio[5] != 'S')
            {
                result = opzio.Remove(5, 1).Insert(5, "S");
            }
            return result;
        }

        /// <summary>
        /// Maps a response status, case ignored, to the StatoInvito member of that name and returns
        /// its numeric value as text for the one-digit statoinvit column.
        /// </summary>
        internal static string RicavaStatoInvitoPerDb(string responseStatus)
        {
            Modelli.Costanti.StatoInvito result = Modelli.Costanti.StatoInvito.needsAction;
            Enum.TryParse(responseStatus, true, out result);
            return ((int)result).ToString();
        }

        /// <summary>
        /// Appends the placeholder to input for each flag set to 'S' in opt, unless input already
        /// holds it. opt must reach the flag position.
        /// </summary>
        internal static void NoteAddOptions(ref string input, string opt)
        {
            // Example: opt "     S  " and input "ok" turn input into "ok {confermato}"; a second
            // call adds nothing because the placeholder is already there.
            for (int i = 0; i < indiciUniMapOpzioniNote.Length; i++)
            {
                if (!string.IsNullOrEmpty(opt) && opt.Length >= indiciUniMapOpzioniNote[i] && opt[indiciUniMapOpzioniNote[i] - 1] == 'S')
                {
                    if (!input.Contains(unicodeMap[i][1]))
                    {
                        input = input + " " + unicodeMap[0][1];
                    }
                }
            }
        }

        /// <summary>
        /// Replaces each emoji with its placeholder, so "✅ ok" becomes "{confermato} ok";
        /// DecodeEmoji undoes it.
        /// </summary>
        internal static string EncodeEmoji(string input)
        {
            foreach (var coppia in GUtils.unicodeMap)
            {
                input = input.Replace(coppia[0], coppia[1]);
            }
            return input;
        }
        internal static string DecodeEmoji(string input)
        {
            foreach (var coppia in GUtils.unicodeMap)
            {
                input = input.Replace(coppia[1], coppia[0]);
            }

            return input;
        }

        public static bool ValidaEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
            {
                Program.logger.Error("Validazione email: email vuota!");
                return false;
            }
            try
            {
                // Normalize the domain
                email = Regex.Replace(email, @"(@)(.+)$", DomainMapper,
                                      RegexOptions.None);
            }
            catch (ArgumentException e)
            {
                Program.logger.Error("Validazione email: " + e.Message);
                return false;
            }
            try
            {
                // The pattern needs exactly one @, no whitespace, and a dot after the @ with text
                // on both sides.
                return Regex.IsMatch(email,
                      @"^[^@\s]+@[^@\s]+\.[^@\s]+$",
                      RegexOptions.IgnoreCase);
            }
            catch (Exception e)
            {
                Program.logger.Error("Validazione email: " + e.Message);
                return false;
            }
            // Called by Regex.Replace for the one match of "@" plus the rest: group 1 is the @ and
            // group 2 the domain, which IdnMapping turns into its ASCII (punycode) form. An
            // invalid domain makes GetAscii throw ArgumentException, caught above.
            string DomainMapper(Match match)
            {
                // IdnMapping class with default property values.
                IdnMapping idn = new IdnMapping();
                string domainName = idn.GetAscii(match.Groups[2].Value);
                return match.Groups[1].Value + domainName;
            }
        }

        /// <summary>
        /// Copies the appucale store next to itself: the SQLite file when Program.config.dbsqlite
        /// is set, otherwise the .dbf and .fpt pair. Each non-empty file gets a ".ultimo.bck" copy
        /// on every call and a ".mattina.bck" copy when none exists or the existing one was last
        /// written on another day of the year. RipristinoAppucale reads these same names. A missing
        /// file throws on Length; that and any other error is logged and stops the remaining
        /// copies.
        /// </summary>
        internal static void BackupAppucale(string percorso)
        {
            try
            {
                string[] fileDaCopiare;
                if (Program.config.dbsqlite)
                {
                    fileDaCopiare = new string[]{ percorso+ @"\appucale.db" } ;
                }
                else
                {
                    fileDaCopiare = new string[] { percorso + @"\appucale.dbf",
                                percorso + @"\appucale.fpt"} ;

                }
                foreach (var nomef in fileDaCopiare)
                {
                    FileInfo info = new FileInfo(nomef);
                    // Zero-length files are skipped, so their existing backups are kept.
                    if (info.Length > 0)
                    {
                        FileInfo infoMattina = new FileInfo(nomef + ".mattina.bck");
                        if (!infoMattina.Exists)
                        {
                            File.Copy(nomef, nomef + ".mattina.bck", true);
                        }
                        else
                        {
                            if (DateTime.Now.DayOfYear != infoMattina.LastWriteTime.DayOfYear)
                            {
                                File.Copy(nomef, nomef + ".mattina.bck", true);
                            }
                        }
                        File.Copy(nomef, nomef + ".ultimo.bck", true);
                    }
                }
            }
            catch (Exception err)
            {
                Program.logger.Error("Backup db: " + err.Message);
            }
        }

        /// <summary>
        /// Restores appucale under percorso\USER from whichever backup holds more rows, preferring
        /// ".ultimo.bck" on a tie. Backups are first copied into percorso\TEMP under fixed names so
        /// they can be counted, and the finally block deletes those copies whether or not the
        /// restore succeeds. percorso must end with a separator. Both backups empty or absent
        /// throws, and every error is rethrown as DbfException. With 120 rows in the morning copy
        /// and none in the last copy, the morning one is restored.
        /// </summary>
        internal static void RipristinoAppucale(string percorso)
        {
            int righeMattina = 0;
            int righeUltimo = 0;
            string appuSqlite = percorso + @"USER\appucale.db";
            string appudbf = percorso + @"USER\appucale.dbf";
            string appufpt = percorso + @"USER\appucale.fpt";
            string[] dbfAndFpt = new string[]    {percorso + @"TEMP\mattina.dbf"
                                                , percorso + @"TEMP\mattina.fpt"
                                                , percorso + @"TEMP\ultimo.dbf"
                                                , percorso + @"TEMP\ultimo.fpt"
                                                , percorso + @"TEMP\mattina.db"
                                                , percorso + @"TEMP\ultimo.db"
                                                };
            DataSetUser.appucaleDataTable tempAppu = new DataSetUser.appucaleDataTable();
            try
            {
                // CreateDirectory does nothing when TEMP already exists.
                Directory.CreateDirectory(percorso + @"TEMP");
                if (Program.config.dbsqlite)
                {
                    if (new FileInfo(appuSqlite + ".mattina.bck").Exists)
                    {
                        File.Copy(appuSqlite + ".mattina.bck", dbfAndFpt[4], true);
                    }
                    if (new FileInfo(appuSqlite + ".ultimo.bck").Exists)
                    {
                        File.Copy(appuSqlite + ".ultimo.bck", dbfAndFpt[5], true);
                    }
                    righeMattina = Utili.SQLiteHelp.EseguiScalar(dbfAndFpt[4], "SELECT COUNT(*) FROM appucale");
                    righeUltimo = Utili.SQLiteHelp.EseguiScalar( dbfAndFpt[5] , "SELECT COUNT(*) FROM appucale" );
                    //ripristina dal db più grande
                    if (righeUltimo >= righeMattina && righeUltimo > 0)
                    {
                        // The SQLite restore copies from the TEMP copy and deletes it; the finally
                        // block removes the rest.
                        File.Copy(dbfAndFpt[5], appuSqlite, true);
                        File.Delete(dbfAndFpt[5]);
                    }
                    else if (righeMattina > righeUltimo && righeMattina > 0)
                    {
                        File.Copy(dbfAndFpt[4], appuSqlite, true);
                        File.Delete(dbfAndFpt[4]);
                    }
                    else
                    {
                        throw new Exception("Non è possibile effettuare un ripristino, i database di backup sono vuoti!");
                    }
                }
                else
                {
                    if (new FileInfo(appudbf + ".mattina.bck").Exists)
                    {
                        File.Copy(appudbf + ".mattina.bck", dbfAndFpt[0], true);
                    }
                    if (new FileInfo(appudbf + ".ultimo.bck").Exists)
                    {
                        File.Copy(appudbf + ".ultimo.bck", dbfAndFpt[2], true);
                    }
                    if (new FileInfo(appufpt + ".mattina.bck").Exists)
                    {
                        File.Copy(appufpt + ".mattina.bck", dbfAndFpt[1], true);
                    }
                    if (new FileInfo(appufpt + ".ultimo.bck").Exists)
                    {
                        File.Copy(appufpt + ".ultimo.bck", dbfAndFpt[3], true);
                    }
                    if (File.Exists(percorso + @"TEMP\mattina.dbf"))
                    {
                        // ODBC opens the TEMP folder as a database, so each copied .dbf is queried
                        // as a table named after its file.
                        using (var myDBFConn = new OdbcConnection(GetConnectionString(percorso + "TEMP", true)))
                        {
                            myDBFConn.Open();

                            OdbcDataAdapter dataAdapter = new OdbcDataAdapter(new OdbcCommand("SELECT * FROM mattina") { Connection = myDBFConn });
                            dataAdapter.Fill(tempAppu);
                            righeMattina = tempAppu.Count;
                        }
                    }
                    // tempAppu is reused for both counts and Fill appends, so it is emptied before
                    // the second fill.
                    tempAppu.Clear();
                    if (File.Exists(percorso + @"TEMP\ultimo.dbf"))
                    {
                        using (var myDBFConn = new OdbcConnection(GetConnectionString(percorso + "TEMP", true)))
                        {
                            myDBFConn.Open();
                            OdbcDataAdapter dataAdapter = new OdbcDataAdapter(new OdbcCommand("SELECT * FROM ultimo") { Connection = myDBFConn });
                            dataAdapter.Fill(tempAppu);
                            righeUltimo = tempAppu.Count;
                        }
                    }
                    //ripristina dal db più grande
                    if(righeUltimo >= righeMattina && righeUltimo > 0)
                    {
                         // The DBF restore copies straight from the USER backups; the TEMP copies
                         // only served for counting.
                         File.Copy(percorso + @"USER\appucale.dbf.ultimo.bck", appudbf, true);
                        File.Copy(percorso + @"USER\appucale.fpt.ultimo.bck", appufpt, true);
                    }
                    else if(righeMattina > righeUltimo && righeMattina > 0)
                    {
                        File.Copy(percorso + @"USER\appucale.dbf.mattina.bck", appudbf, true);
                        File.Copy(percorso + @"USER\appucale.fpt.mattina.bck", appufpt, true);
                    }
                    else
                    {
                        throw new Exception("Non è possibile effettuare un ripristino, i database di backup sono vuoti!");
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exceptions.DbfException("Ripristino db: " + e.Message);
            }
            finally
            {
                foreach (string s in dbfAndFpt)
                {
                    if (File.Exists(s))
                    {
                        File.Delete(s);
                    }

                }
            }
        }

        /// <summary>
        /// Runs one scalar query against the USER folder with deleted rows visible and converts the
        /// result to int; a null result becomes 0, as Convert.ToInt32 gives for null.
        /// </summary>
        internal static int SqlScalarQuery(string percorsoQuaderno, string query)
        {
            int res = 0;
            using (var connUser = new OdbcConnection(GetConnectionString(percorsoQuaderno + "USER", true, true, false)))
            {
                connUser.Open();
                var userCmd = new OdbcCommand("Set Deleted Off;", connUser);
                Program.logger.Debug(userCmd.CommandText);
                userCmd.ExecuteNonQuery();
                userCmd = new OdbcCommand(query, connUser);
                Program.logger.Debug(userCmd.CommandText);
                res = Convert.ToInt32(userCmd.ExecuteScalar());
                userCmd = new OdbcCommand("Set Deleted On;", connUser);
                Program.logger.Debug(userCmd.CommandText);
                userCmd.ExecuteNonQuery();
            }
            return res;
        }

        /// <summary>
        /// Executes one non-query command against the DBF folder on its own connection and returns
        /// the driver's affected-row count.
        /// </summary>
        internal static int EseguiQuery(string percorsoCartellaDbf, string query)
        {
            int result = 0;
            using (var con = new OdbcConnection(GetConnectionString(percorsoCartellaDbf, true)))
            {
                OdbcCommand cmd = new OdbcCommand(query, con);
                cmd.CommandType = CommandType.Text;
                con.Open();
                result = cmd.ExecuteNonQuery();
            }
            return result;
        }

        /// <summary>
        /// Finds one appointment by code on the caller's connection, which must already be open;
        /// with includiCancellati the lookup runs between Set Deleted Off and Set Deleted On so
        /// deleted rows can match. Returns null when nothing matches.
        /// </summary>
        internal static DataSetUser.appuntaRow GetAppuntaByXxcode(DataSetUserTableAdapters.appuntaTableAdapter appuntaTableAdapter, OdbcConnection odbcConnectionUser, string db_xxcode, bool includiCancellati)
        {
            Program.logger.Debug("cerco in appunta: " + db_xxcode);
            if (includiCancellati)
            {
                new OdbcCommand("Set Deleted Off;", odbcConnectionUser).ExecuteNonQuery();
            }
            appuntaTableAdapter.Connection = odbcConnectionUser;
            DataSetUser.appuntaRow appuntaRow = appuntaTableAdapter.GetDataByXXCode(db_xxcode).FirstOrDefault();
            if (includiCancellati)
            {
                new OdbcCommand("Set Deleted On;", odbcConnectionUser).ExecuteNonQuery();
            }

            Program.logger.Debug(appuntaRow != null ? "trovato" : "non trovato");
            return appuntaRow;
        }
        /// <summary>
        /// Returns the db_proncod values of the prevent rows linked to an appointment code and
        /// fills dataSetDati.prevent as a side effect. The lookup runs on a new connection built
        /// from connString and disposed at the end. The result is null when no row matches or on an
        /// error, which is logged.
        /// </summary>
        internal static string[] GetPreventByApXxcode(DataSetDatiTableAdapters.preventTableAdapter  preventTableAdapter , DataSetDati dataSetDati, OdbcConnection odbcConnectionDati, string connString, string db_xxcode, bool includiCancellati = false)
        {
            Program.logger.Debug("cerco prestazioni legate all'appuntamento: " + db_xxcode);
            string[] result = null;
            try
            {
                using (odbcConnectionDati = new OdbcConnection(connString))
                {
                    odbcConnectionDati.Open();
                    if (includiCancellati)
                    {
                        new OdbcCommand("Set Deleted Off;", odbcConnectionDati).ExecuteNonQuery();
                    }
                    preventTableAdapter.Connection = odbcConnectionDati;
                    preventTableAdapter.FillByApXxcod(dataSetDati.prevent, db_xxcode);
                    if(dataSetDati.prevent.Count > 0)
                    {
                        result = dataSetDati.prevent.AsEnumerable().Select(row => row["db_proncod"]?.ToString()).ToArray();
                    }
                    if (includiCancellati)
                    {
                        new OdbcCommand("Set Deleted On;", odbcConnectionDati).ExecuteNonQuery();
                    }
                }
            }
            catch (Exception err)
            {
                Program.logger.Error("Errore ricerca prestazioni: " + err.ToString());
            }
            return result;
        }

        /// <summary>
        /// Chooses the studio for a new online appointment, trying three sources in order until one
        /// gives a non-zero studio: a day exception of this doctor whose time span contains the
        /// start, then the doctor's weekly schedule, then a studio free of bookings at that time
        /// and not claimed by another doctor, studioScelto first and then studios 1 to
        /// AGENDASTUDI.Count - 1. Returns 0 when nothing fits; errors are logged and the value
        /// found so far is returned.
        /// </summary>
        internal static byte GetStudioByMedico(DataSetUserTableAdapters.appuntaTableAdapter appuntaTableAdapter, DataSetUserTableAdapters.appantaTableAdapter appantaTableAdapter,string connStringUser, int idMedico, DateTime appInizio, DateTime appFine , int studioScelto)
        {
            Program.logger.Debug(string.Format("Ricerco lo studio per il medico {0} per il nuovo appuntamento online: {1}", idMedico, appInizio.ToString("g")));
            byte result = 0;
            var readAppunta = new DataSetUser.appuntaDataTable();
            DataSetUser.appantaDataTable eccezioniGiorno = new DataSetUser.appantaDataTable();
            try
            {
                // prendo la riga dello studio secondo la configurazione online
                using (var conn = new OdbcConnection(connStringUser))
                {
                    conn.Open();
                    appantaTableAdapter.Connection = conn;
                    eccezioniGiorno = appantaTableAdapter.GetDataByStudiDelGiorno(appInizio.Date);
                    if (eccezioniGiorno.Count > 0)
                    {
                        // Only this doctor's exception rows are kept for the first step; Select
                        // returns rows, so they are copied into a new table.
                        DataRow[] delMedico = eccezioniGiorno.Select(String.Format("db_apmedic = {0}", idMedico));
                        eccezioniGiorno = new DataSetUser.appantaDataTable();
                        delMedico.CopyToDataTable(eccezioniGiorno, LoadOption.OverwriteChanges);
                    }
                }
                foreach (var eGiorno in eccezioniGiorno.ToList())
                {
                    // A start equal to the exception's start or end time counts as inside it.
                    DateTime inizioEccezione = ConvertiDataQuadernoToDateTime(eGiorno.db_apdata, eGiorno.db_aporein);
                    DateTime fineEccezione = ConvertiDataQuadernoToDateTime(eGiorno.db_apdata, eGiorno.db_aporeou);
                    if (inizioEccezione <= appInizio && appInizio <= fineEccezione)
                    {
                        result = (byte)eGiorno.db_apstudi;
                        break;
                    }
                }
                if (result == 0)
                {
                    // prendo la configurazione dello studio da orari
                    AgendaSync.Modelli.Medico medico = Program.config.Medici.Where(x => x.Id == idMedico).FirstOrDefault();
                    if (medico != null)
                    {
                        result = GetStudioDaOrario(medico, appInizio);
                    }
                }
                if (result == 0)
                {
                    // prendo la riga dello studio secondo l'agenda
                    using (var conn = new OdbcConnection(connStringUser))
                    {
                        conn.Open();
                        appantaTableAdapter.Connection = conn;
                        // The exception rows are reloaded unfiltered here: CercaLibero and
                        // IsStudioNonAssociato must see every doctor's claim on a studio, not only
                        // this doctor's.
                        eccezioniGiorno = appantaTableAdapter.GetDataByStudiDelGiorno(appInizio.Date);

                        appuntaTableAdapter.Connection = conn;
                        readAppunta = appuntaTableAdapter.GetDataByGiorno(appInizio.Date);
                    }
                    result = CercaLibero(readAppunta, eccezioniGiorno, (byte)studioScelto, idMedico , appInizio, appFine);
                    // se non trovo spazio nello studio preferito, cerco in qualunque altro
                    if (result == 0)
                    {
                        for (byte i = 1; i < Program.config.DataSetConfigQuaderno.AGENDASTUDI.Count; i++)
                        {
                            result = CercaLibero(readAppunta, eccezioniGiorno, i, idMedico, appInizio, appFine);
                            if (result > 0)
                            {
                                break;
                            }
                        }

                    }
                }

            }
            catch (Exception err)
            {
                Program.logger.Error("Errore ricerca studio: " + err.ToString());
            }
            Program.logger.Debug(string.Format("studio{0}trovato {1}", result > 0 ? " " : " non ", result));
            return result;
        }

        /// <summary>
        /// Returns indice when the studio has no booking overlapping [appInizio, appFine) and is
        /// not claimed by another doctor, otherwise 0. Every booking of the day in that studio
        /// counts, whatever its doctor.
        /// </summary>
        private static byte CercaLibero(DataSetUser.appuntaDataTable appunta, DataSetUser.appantaDataTable appanta, byte indice , int idMedico , DateTime appInizio, DateTime appFine)
        {
            DateTime iniEsistente;
            DateTime finEsistente;
            bool intervalloLibero = true;
            foreach (DataSetUser.appuntaRow a in appunta.Where(x => x.db_apstudi == indice).ToList())
            {
                iniEsistente = ConvertiDataQuadernoToDateTime(a.db_apdata, a.db_aporein);
                finEsistente = ConvertiDataQuadernoToDateTime(a.db_apdata, a.db_aporeou);
                // Overlap means the existing appointment starts inside [start, end), ends inside
                // (start, end), or starts before the start and ends at or after the end.
                if ((iniEsistente >= appInizio && iniEsistente < appFine)
                    || (finEsistente > appInizio && finEsistente < appFine)
                    || (iniEsistente < appInizio && finEsistente >= appFine)
                    )
                {
                    // Example: an existing 10:00-10:30 booking and a new 10:15-10:45 request
                    // overlap through the end-time test, while a booking ending exactly at 10:15
                    // does not.
                    intervalloLibero = false;
                    break;
                }
            }
            // Other doctors are those with a positive Id different from idMedico.
            if (intervalloLibero && IsStudioNonAssociato(Program.config.Medici.Where(m => m.Id > 0 && m.Id != idMedico).ToArray(), indice, appanta, appInizio))
            {
                return indice;
            }
            return 0;
        }

        /// <summary>
        /// Returns the studio of the morning or evening shift whose window contains the start time,
        /// ends included, or 0 when neither does. With a morning of 09:00-13:00 in studio 2, a
        /// 13:00 start returns 2.
        /// </summary>
        private static byte GetStudioDaOrario(AgendaSync.Modelli.Medico medico, DateTime inizioApp)
        {
            AgendaSync.Modelli.Giorno programma = medico.OrarioLavorativo.Settimana[inizioApp.DayOfWeek];
            if ((inizioApp.TimeOfDay >= programma.Mattina.Da && inizioApp.TimeOfDay <= programma.Mattina.A))
            {
                return programma.Mattina.Studio;
            }
            else if ((inizioApp.TimeOfDay >= programma.Sera.Da && inizioApp.TimeOfDay <= programma.Sera.A))
            {
                return programma.Sera.Studio;
            }
            return 0;
        }

        /// <summary>
        /// A studio counts as unclaimed unless a day exception for it covers the start time,
        /// whatever doctor it belongs to, or one of the given doctors' schedules places that doctor
        /// there at that time.
        /// </summary>
        private static bool IsStudioNonAssociato(AgendaSync.Modelli.Medico[] medici , int iStudio, DataSetUser.appantaDataTable eccezioniGiorno, DateTime inizioApp)
        {
            bool studioNonAssociato = true;
            foreach (DataSetUser.appantaRow e in eccezioniGiorno.Where(x => x.db_apstudi == iStudio).ToList())
            {
                DateTime inizioEccezione = ConvertiDataQuadernoToDateTime(e.db_apdata, e.db_aporein);
                DateTime fineEccezione = ConvertiDataQuadernoToDateTime(e.db_apdata, e.db_aporeou);
                if (inizioEccezione <= inizioApp && inizioApp <= fineEccezione)
                {
                    studioNonAssociato = false;
                }
            }
            if (studioNonAssociato)
            {
                foreach (AgendaSync.Modelli.Medico m in medici)
                {
                    if (GetStudioDaOrario(m, inizioApp) == iStudio)
                    {
                        studioNonAssociato = false;
                        break;
                    }
                }
            }
            return studioNonAssociato;
        }

        /// <summary>
        /// Combines a date with an agenda time stored as decimal hours.minutes, so 14.05 becomes
        /// 14:05 on that day. The value is formatted as "00.00" and split at fixed positions, so
        /// the culture's one-character decimal separator does not matter. Negative values count as
        /// midnight, and minutes above 59 roll into the hour through TimeSpan, so 9.75 gives 10:15.
        /// Any failure is rethrown as a plain exception carrying the message.
        /// </summary>
        public static DateTime ConvertiDataQuadernoToDateTime(DateTime giorno, decimal ora)
        {
            DateTime outDate = DateTime.MinValue;
            TimeSpan tempo = new TimeSpan(0, 0, 0);
            try
            {
                if (ora < 0)
                {
                    ora = 0;
                }
                tempo = new TimeSpan(Convert.ToInt16(ora.ToString("00.00").Substring(0, 2)), Convert.ToInt16(ora.ToString("00.00").Substring(3, 2)), 0);
                outDate = new DateTime(giorno.Year, giorno.Month, giorno.Day, tempo.Hours, tempo.Minutes, 0);
            }
            catch (Exception err)
            {
                throw new Exception("Errore conversione data decimal in datetime " + err.Message);
            }
            return outDate;
        }
    }
}
