/*
 * Turns rows of the appucale table into Google Calendar events and writes calendar and offline
 * changes back into that table, using either a SQLite file under the USER folder or an ODBC
 * connection, as chosen by Program.config.dbsqlite. AggiornoAppucale reloads the in-memory table
 * and CancelloDuplicatiAppucale deletes repeated rows that have no calendar id. The two Modifiche
 * methods each rewrite one row, trying up to three times. They share the qry, odbcCmd,
 * odbcConnectionUser and sqliteParams fields, so after a call those fields hold whatever that call
 * last built. The CSV handler exports patients, suppliers and address-book entries into three
 * files.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using AgendaSync.Utili;
using System.Security.Cryptography;
using System.Security.AccessControl;
using System.Security.Principal;

namespace AgendaSync
{
  public partial class FormSync : Form
  {
    /// <summary>
    /// Builds a new Event from one appucale row without sending it anywhere. Shared extended
    /// properties carry pixel, studio, xxcode and licence, plus appacod from the first appunta row
    /// with the same xxcode when that code is non-blank. When esportaPrestazioniInAppuntamento is
    /// set, the looked-up items are added joined by ';', so ["A","B"] becomes "A;B". The lookup
    /// result is kept in the prestazioni field rather than a local, so it stays there after the
    /// call. Each key is added once, so Dictionary.Add never meets a duplicate key here.
    /// </summary>
    private Event GeneraNuovoEventoCalendar(DataSetUser.appucaleRow appucale)
    {
      Event evento = null;

      Dictionary<string, string> extendedProperties = new Dictionary<string, string>();
      extendedProperties.Add("pixel", appucale.db_apmedic.ToString());
      extendedProperties.Add("studio", appucale.db_apstudi.ToString());
      extendedProperties.Add("xxcode", appucale.db_xxcode);

      extendedProperties.Add("licenza", Program.codLicenza);

      DataSetUser.appuntaRow appuntaRow = dataSetUser1.appunta.Where(x => x.db_xxcode == appucale.db_xxcode).FirstOrDefault();
      if (appuntaRow != null)
      {
        if (!string.IsNullOrWhiteSpace(appuntaRow.db_appacod))
        {
          extendedProperties.Add("appacod", appuntaRow.db_appacod);
        }
      }

      if (esportaPrestazioniInAppuntamento)
      {
        prestazioni = GUtils.GetPreventByApXxcode(_preventTableAdapter, dataSetDati1, odbcConnectionDati, connStringDati, appucale.db_xxcode, false);
        if (prestazioni != null && prestazioni.Length > 0)
        {
          extendedProperties.Add("prestazioni", string.Join(";", prestazioni));
        }
      }
      // A blank description becomes "Ferie" only when db_ico equals Program.charFerie. The note
      // goes through DecodeEmoji when gestConfermati is set, which mirrors the EncodeEmoji applied
      // when AggiornoAppucaleModificheOnline stores the event description back.
      evento = new Event()
      {
        Summary = ((string.IsNullOrEmpty(appucale.db_apdescr.Trim()) && !string.IsNullOrEmpty(appucale.db_ico) && appucale.db_ico == Program.charFerie) ? "Ferie" : appucale.db_apdescr.Trim()),
        Description = gestConfermati ? GUtils.DecodeEmoji(appucale.db_note.Trim()) : appucale.db_note.Trim(),
        ExtendedProperties = new Event.ExtendedPropertiesData()
        {
          Shared = extendedProperties
        }
      };

      // A row with db_apmedic equal to zero becomes an all-day event whose summary is replaced by
      // "Nota giornaliera". Start and End both use the same yyyy-MM-dd date string.
      if (appucale.db_apmedic == 0M)
      {
        evento.Summary = "Nota giornaliera";
        evento.Start = new EventDateTime()
        {
          Date = appucale.db_apdata.Date.ToString("yyyy-MM-dd")
        };
        evento.End = new EventDateTime()
        {
          Date = appucale.db_apdata.Date.ToString("yyyy-MM-dd")
        };
      }
      else
      {
        // The location is the description of the AGENDASTUDI row whose code matches db_apstudi, or
        // an empty string when no row matches.
        var studioNome = dataSetConfigQuaderno1.AGENDASTUDI.Where(x => x.db_code == appucale.db_apstudi).FirstOrDefault()?.db_agstdescr ?? "";
        evento.Location = studioNome;
        // Start and end times are decimals whose fractional digits are the minutes, not a fraction
        // of an hour. For 9.3, ToString("00.00") gives "09.30": Substring(0,2) yields hour 9, and
        // Substring(3,2) skips the separator and yields minute 30, giving 09:30 Europe/Rome. A
        // value whose minute part exceeds 59 makes the DateTime constructor throw.
        evento.Start = new EventDateTime()
        {
          DateTime = new DateTime(appucale.db_apdata.Year, appucale.db_apdata.Month, appucale.db_apdata.Day, Convert.ToInt16(appucale.db_aporein.ToString("00.00").Substring(0, 2)), Convert.ToInt16(appucale.db_aporein.ToString("00.00").Substring(3, 2)), 0), TimeZone = "Europe/Rome",
        };
        evento.End = new EventDateTime()
        {
          DateTime = new DateTime(appucale.db_apdata.Year, appucale.db_apdata.Month, appucale.db_apdata.Day, Convert.ToInt16(appucale.db_aporeou.ToString("00.00").Substring(0, 2)), Convert.ToInt16(appucale.db_aporeou.ToString("00.00").Substring(3, 2)), 0), TimeZone = "Europe/Rome",
        };
      }
      return evento;
    }
    /// <summary>
    /// Empties the in-memory appucale table and refills it completely, from appucale.db with SQLite
    /// or through the generated table adapter with ODBC. Any failure is logged and rethrown to the
    /// caller, which may leave the table empty.
    /// </summary>
    private void AggiornoAppucale()
    {
      try
      {
        this.dataSetUser1.appucale.Clear();
        if (Program.config.dbsqlite)
        {
          SQLiteHelp.FillDataTable(this.dataSetUser1.appucale, Path.Combine(this.percorsoQuaderno, "USER", "appucale.db"), "SELECT * FROM Appucale");
        }
        else
        {
          // The using statement stores the new connection in the shared field and disposes it when
          // the fill ends. The other methods open their own connections instead of reusing this
          // one.
          using (this.odbcConnectionUser = new OdbcConnection(this.connStringUser))
            new DataSetUserTableAdapters.appucaleTableAdapter()
            {
              Connection = this.odbcConnectionUser
            }.Fill(this.dataSetUser1.appucale);
        }
      }
      catch (Exception ex)
      {
        Program.logger.Error("Errore Aggiorno Appucale: " + ex.Message);
        throw ex;
      }
    }
    /// <summary>
    /// For every xxcode that occurs more than once, deletes the copies whose db_caid is null or
    /// blank; copies that carry a calendar id are kept. For example, three rows with code X, one of
    /// them with a caid, lose the other two. If no copy has a caid, all copies are deleted. The
    /// number of deleted rows is logged only when it is positive, and errors are logged and
    /// rethrown.
    /// </summary>
    private void CancelloDuplicatiAppucale()
    {
      try
      {
        int cancellati = 0;
        if (Program.config.dbsqlite)
        {
          // On SQLite one statement does the whole job: the subquery picks the duplicated codes
          // and the outer DELETE removes their rows that have no id.
          StringBuilder qry = new StringBuilder("DELETE FROM appucale WHERE (db_caid IS NULL OR TRIM(db_caid) = '') AND db_xxcode IN (SELECT db_xxcode FROM (SELECT db_xxcode, COUNT(*) as cnt FROM appucale GROUP BY db_xxcode HAVING COUNT(*) > 1))");
          cancellati = SQLiteHelp.EseguiTransazione(Path.Combine(this.percorsoQuaderno, "USER", "appucale.db"), qry.ToString(), null);
        }
        else
        {
          // On ODBC the duplicated codes are first read into a typed appucale table, where only
          // db_xxcode is filled. A second connection then deletes those codes one at a time.
          DataSetUser.appucaleDataTable dataTable = new DataSetUser.appucaleDataTable();
          using (this.odbcConnectionUser = new OdbcConnection(this.connStringUser))
          {
            this.odbcCmd = new OdbcCommand(string.Format("SELECT db_xxcode FROM appucale GROUP BY db_xxcode HAVING COUNT(*) > 1 ; "), this.odbcConnectionUser);
            this.odbcDataAdapter = new OdbcDataAdapter(this.odbcCmd);
            this.odbcDataAdapter.Fill(dataTable);
          }
          using (this.odbcConnectionUser = new OdbcConnection(this.connStringUser))
          {
            // One open connection serves every per-code delete, and their affected counts add up
            // into cancellati.
            this.odbcConnectionUser.Open();
            foreach (DataSetUser.appucaleRow row in dataTable)
            {
              // This uses the ODBC source's ISNULL, EMPTY and ALLTRIM functions in place of
              // SQLite's IS NULL and TRIM. The single ? marker is bound to the current code.
              StringBuilder qry = new StringBuilder("DELETE FROM appucale WHERE (ISNULL(db_caid) OR EMPTY(ALLTRIM(db_caid))) AND db_xxcode = ?");
              this.odbcCmd = new OdbcCommand(qry.ToString(), this.odbcConnectionUser);
              this.odbcCmd.CommandType = CommandType.Text;
              this.odbcCmd.Parameters.AddWithValue("@p1", row.db_xxcode);
              cancellati += this.odbcCmd.ExecuteNonQuery();
            }
          }
        }
        if (cancellati <= 0)
          return;
        Program.logger.Info("Cancellati " + cancellati + " record duplicati in appucale");
      }
      catch (Exception ex)
      {
        Program.logger.Error("Errore cancellazione duplicati Appucale: " + ex.Message);
        throw ex;
      }
    }
    /// <summary>
    /// Copies the date, times, doctor, studio, title, note and timestamps of an appunta row into
    /// the matching appucale row. It sets db_stato to the given value and clears db_operaca. On
    /// failure it logs the query and retries after 1 s and then 2 s. If the third try fails and the
    /// row has an xxcode, it calls AnnullaOperazioniAppucale and rethrows. The attribute lets the
    /// AccessViolationException handler run on .NET Framework.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    private void AggiornoAppucaleModificheOffline(DataSetConfig.UtentiRow uteRow, DataSetUser.appuntaRow appu, DataSetUser.appucaleRow appucale, bool setXcode, int stato)
    {
      for (int index = 1; index <= 3; ++index)
      {
        try
        {
          // When the user wants initials, the title becomes one capital letter and a dot per word,
          // so "mario rossi" becomes "M.R.". Repeated spaces produce empty pieces, which are
          // skipped.
          if (uteRow.iniziali)
          {
            this.iniziali = "";
            foreach (string parola in appu.db_apdescr.Trim().Split(' '))
            {
              if (!string.IsNullOrEmpty(parola.Trim()))
                this.iniziali = this.iniziali + parola.Trim().Substring(0, 1).ToUpper() + ".";
            }
          }
          this.qry = new StringBuilder("UPDATE appucale SET ");
          this.qry.Append(" db_apdata = ? , ");
          // Times are written inline as decimals. "HH,mm" treats the comma as a literal, giving
          // "09,30", which becomes "09.30", the same form that GeneraNuovoEventoCalendar reads
          // back.
          this.qry.Append(" db_aporein = " + appu.db_apdata.ToString("HH,mm").Replace(',', '.') + " , ");
          this.qry.Append(" db_aporeou = " + appu.db_apdataou.ToString("HH,mm").Replace(',', '.') + " , ");
          this.qry.Append(" db_apmedic = " + Convert.ToDecimal(appu.db_apmedic).ToString() + " , ");
          this.qry.Append(" db_apstudi = " + Convert.ToDecimal(appu.db_apstudi).ToString() + " , ");
          // With SQLite the title is a parameter. With ODBC it is inlined as a quoted literal
          // after SanificaPerDbf, which is called with 0 for initials and with
          // Program.titoloLength otherwise.
          if (Program.config.dbsqlite)
            this.qry.Append(" db_apdescr = ? , ");
          else if (uteRow.iniziali)
            this.qry.Append(" db_apdescr = '" + GUtils.SanificaPerDbf(this.iniziali, 0) + "' , ");
          else
            this.qry.Append(" db_apdescr = '" + GUtils.SanificaPerDbf(appu.db_apdescr, Program.titoloLength) + "' , ");
          this.qry.Append(" db_note = ? , ");
          this.qry.Append(" db_datatam = ? , ");
          this.qry.Append(" db_apdatai = ? , ");
          this.qry.Append(" db_stato = " + stato.ToString() + " , ");
          this.qry.Append(" db_operaca = 0 ");
          // With setXcode the row is found by its calendar id pair and receives the xxcode.
          // Otherwise the row is found by xxcode alone.
          if (setXcode)
          {
            this.qry.Append(" , db_xxcode = ? ");
            this.qry.Append(" WHERE db_caid = ? AND db_caidcal = ? ; ");
          }
          else
            this.qry.Append(" WHERE db_xxcode = ? ; ");
          // The ? markers are positional, so parameters are added in the same order as the markers
          // in the text: date, then title on SQLite only, note, two timestamps, then xxcode, and
          // then caid and caidcal when setXcode is set. Adding or reordering a marker requires the
          // same change in both branches.
          if (Program.config.dbsqlite)
          {
            this.sqliteParams.Clear();
            this.sqliteParams.Add("@p1", appu.db_apdata.Date);
            string descrizione;
            // The SQLite title is cut to Program.titoloLength characters, so with a limit of 30 a
            // 40-character title keeps its first 30. A null title becomes "".
            if (!uteRow.iniziali)
              descrizione = appu.db_apdescr == null || appu.db_apdescr.Length <= Program.titoloLength ? appu.db_apdescr ?? "" : appu.db_apdescr.Substring(0, Program.titoloLength);
            else
              descrizione = this.iniziali;
            this.sqliteParams.Add("@titolo", descrizione);
            this.sqliteParams.Add("@note", appu.db_note ?? "");
            this.sqliteParams.Add("@p2", appu.db_datatim);
            this.sqliteParams.Add("@p3", appu.db_apdatai);
            if (setXcode)
            {
              this.sqliteParams.Add("@xxcode", appucale.db_xxcode ?? "");
              this.sqliteParams.Add("@caid", appucale.db_caid ?? "");
              this.sqliteParams.Add("@caidcal", appucale.db_caidcal ?? "");
            }
            else
              this.sqliteParams.Add("@xxcode", appu.db_xxcode ?? "");
            SQLiteHelp.EseguiTransazione(Path.Combine(this.percorsoQuaderno, "USER", "appucale.db"), this.qry.ToString(), this.sqliteParams);
          }
          else
          {
            using (this.odbcConnectionUser = new OdbcConnection(this.connStringUser))
            {
              this.odbcCmd = new OdbcCommand(this.qry.ToString(), this.odbcConnectionUser);
              this.odbcCmd.CommandType = CommandType.Text;
              this.odbcCmd.Parameters.Add("@p1", OdbcType.Date).Value = appu.db_apdata.Date;
              this.odbcCmd.Parameters.Add("@note", OdbcType.Text).Value = appu.db_note ?? "";
              this.odbcCmd.Parameters.Add("@p2", OdbcType.DateTime).Value = appu.db_datatim;
              this.odbcCmd.Parameters.Add("@p3", OdbcType.DateTime).Value = appu.db_apdatai;
              if (setXcode)
              {
                this.odbcCmd.Parameters.AddWithValue("@xxcode", appucale.db_xxcode ?? "");
                this.odbcCmd.Parameters.AddWithValue("@caid", appucale.db_caid ?? "");
                this.odbcCmd.Parameters.AddWithValue("@caidcal", appucale.db_caidcal ?? "");
              }
              else
                this.odbcCmd.Parameters.AddWithValue("@xxcode", appu.db_xxcode ?? "");
              this.odbcConnectionUser.Open();
              this.odbcCmd.ExecuteNonQuery();
            }
          }
          // Success leaves the retry loop. The pause below runs only after a failed attempt that
          // was not the last.
          break;
        }
        catch (AccessViolationException ex)
        {
          Program.logger.Error("Errore AggiornoAppucaleModificheOffline AccessViolationException DB: " + ex.Message);
          Program.logger.Error("Query: " + this.qry.ToString());
          if (index == 3)
          {
            if (!string.IsNullOrWhiteSpace(appucale.db_xxcode))
              this.AnnullaOperazioniAppucale(appucale, false, false);
            // An access violation is rethrown as a plain Exception that carries only its message.
            throw new Exception(ex.Message);
          }
        }
        catch (Exception ex)
        {
          Program.logger.Error("Errore AggiornoAppucaleModificheOffline DB: " + ex.Message);
          Program.logger.Error("Query: " + this.qry.ToString());
          if (index == 3)
          {
            if (!string.IsNullOrWhiteSpace(appucale.db_xxcode))
              this.AnnullaOperazioniAppucale(appucale, false, false);
            throw;
          }
        }
        Thread.Sleep(1000 * index);
      }
    }
    /// <summary>
    /// After a calendar call, stores the event returned by the calendar in the row with the given
    /// xxcode. It saves the title, the description in db_casumma, the id, the organizer email, the
    /// sequence, the pixel value, the start and end, the creation and update times, and the request
    /// text, and it sets db_respons to 'OK'. One ODBC connection is kept open across all three
    /// attempts, with pauses of 1 s and 2 s between them.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    private void AggiornoAppucaleModificheOnline(DataSetConfig.UtentiRow uteRow, DataSetUser.appucaleRow appucale, Event evento, string request)
    {
      using (this.odbcConnectionUser = new OdbcConnection(this.connStringUser))
      {
        for (int index = 1; index <= 3; ++index)
        {
          try
          {
            this.qry = new StringBuilder("UPDATE appucale SET ");
            // An existing db_stato is kept. When it is null, the absolute value of db_operaqu is
            // used instead, so -2 becomes 2. db_operaqu is then reset to 0.
            this.qry.Append(" db_stato  = " + (!appucale.Isdb_statoNull() ? appucale.db_stato.ToString("0") : Convert.ToInt32(Math.Abs(appucale.db_operaqu)).ToString()) + " , ");
            this.qry.Append(" db_operaqu  = 0 ,");
            // On ODBC the title is an inlined literal, so the first ? is db_casumma. On SQLite
            // db_cadescr takes @titolo first and db_casumma takes @note second.
            this.qry.Append(!Program.config.dbsqlite ? " db_cadescr = '" + (evento.Summary != null ? GUtils.SanificaPerDbf(evento.Summary, Program.titoloLength) : "") + "' , " : " db_cadescr = ? , ");
            this.qry.Append(" db_casumma = ? , ");
            this.qry.Append(" db_caid = ? , ");
            // The db_caidcal marker and its parameter are added under the same condition, which
            // keeps the positional parameters aligned.
            bool hasOrganizerEmail = evento.Organizer != null && evento.Organizer.Email != null;
            if (hasOrganizerEmail)
              this.qry.Append(" db_caidcal = ? , ");
            // The sequence is capped at 999 and defaults to 0, so a sequence of 1200 is stored as
            // 999.
            this.qry.Append(" db_caseque = " + (!evento.Sequence.HasValue ? 0 : (evento.Sequence.Value > 999 ? 999 : evento.Sequence.Value)).ToString() + " , ");
            this.qry.Append(" db_capixel = " + this.CercaPixel(uteRow, evento, true) + " , ");
            // A timed start stores the date and the start time. An all-day start, which has only a
            // Date string, stores that string as the date and sets both times to 8.00. In that
            // case db_caoreou stays 8.00 unless End also has a DateTime. If Start has neither
            // value, db_cadata is left unchanged.
            if (evento.Start.DateTime.HasValue)
            {
              this.qry.Append(" db_cadata = ? , ");
              this.qry.Append(" db_caorein = " + evento.Start.DateTime.Value.ToString("HH,mm").Replace(',', '.') + " , ");
            }
            else if (evento.Start.Date != null)
            {
              this.qry.Append(" db_cadata = ? , ");
              this.qry.Append(" db_caorein = 8.00 , ");
              this.qry.Append(" db_caoreou = 8.00 , ");
            }
            if (evento.End.DateTime.HasValue)
              this.qry.Append(" db_caoreou = " + evento.End.DateTime.Value.ToString("HH,mm").Replace(',', '.') + " , ");
            if (evento.Created.HasValue)
              this.qry.Append(" db_cacreat = ? , ");
            if (evento.Updated.HasValue)
              this.qry.Append(" db_caupdat = ? , ");
            this.qry.Append(" db_request  = ?, ");
            this.qry.Append(" db_respons  = 'OK' ");
            this.qry.Append(" WHERE db_xxcode = ? ; ");
            if (Program.config.dbsqlite)
            {
              this.sqliteParams.Clear();
              string titoloEvento = evento.Summary == null || evento.Summary.Length <= Program.titoloLength ? evento.Summary ?? "" : evento.Summary.Substring(0, Program.titoloLength);
              this.sqliteParams.Add("@titolo", titoloEvento);
              string noteEvento;
              // Descriptions are passed through EncodeEmoji when gestConfermati is set, which
              // pairs with DecodeEmoji in GeneraNuovoEventoCalendar.
              if (!this.gestConfermati)
                noteEvento = evento.Description ?? "";
              else
                noteEvento = GUtils.EncodeEmoji(evento.Description ?? "");
              this.sqliteParams.Add("@note", noteEvento);
              this.sqliteParams.Add("@caid", evento.Id ?? "");
              if (hasOrganizerEmail)
                this.sqliteParams.Add("@caidcal", evento.Organizer.Email.Trim());
              if (evento.Start.DateTime.HasValue)
                this.sqliteParams.Add("@p1", evento.Start.DateTime.Value.Date);
              else if (evento.Start.Date != null)
                this.sqliteParams.Add("@p1", evento.Start.Date);
              if (evento.Created.HasValue)
                this.sqliteParams.Add("@p2", evento.Created.Value);
              if (evento.Updated.HasValue)
                this.sqliteParams.Add("@p3", evento.Updated.Value);
              this.sqliteParams.Add("@request", request ?? "");
              this.sqliteParams.Add("@xxcode", appucale.db_xxcode ?? "");
              SQLiteHelp.EseguiTransazione(Path.Combine(this.percorsoQuaderno, "USER", "appucale.db"), this.qry.ToString(), this.sqliteParams);
            }
            else
            {
              this.odbcCmd = new OdbcCommand(this.qry.ToString(), this.odbcConnectionUser);
              this.odbcCmd.CommandType = CommandType.Text;
              this.odbcCmd.Parameters.Add("@note", OdbcType.Text).Value = !this.gestConfermati ? evento.Description ?? "" : GUtils.EncodeEmoji(evento.Description ?? "");
              this.odbcCmd.Parameters.AddWithValue("@caid", evento.Id ?? "");
              if (hasOrganizerEmail)
                this.odbcCmd.Parameters.AddWithValue("@caidcal", evento.Organizer.Email.Trim());
              if (evento.Start.DateTime.HasValue)
                this.odbcCmd.Parameters.Add("@p1", OdbcType.Date).Value = evento.Start.DateTime.Value.Date;
              else if (evento.Start.Date != null)
                this.odbcCmd.Parameters.Add("@p1", OdbcType.Date).Value = evento.Start.Date;
              if (evento.Created.HasValue)
                this.odbcCmd.Parameters.Add("@p2", OdbcType.DateTime).Value = evento.Created.Value;
              if (evento.Updated.HasValue)
                this.odbcCmd.Parameters.Add("@p3", OdbcType.DateTime).Value = evento.Updated.Value;
              this.odbcCmd.Parameters.AddWithValue("@request", request ?? "");
              this.odbcCmd.Parameters.AddWithValue("@xxcode", appucale.db_xxcode ?? "");
              // The connection is shared across retries, so it is opened only when it is not
              // already open.
              if (this.odbcConnectionUser.State != ConnectionState.Open)
                this.odbcConnectionUser.Open();
              this.odbcCmd.ExecuteNonQuery();
            }
            break;
          }
          catch (AccessViolationException ex)
          {
            Program.logger.Error("Errore AggiornoAppucaleModificheOnline AccessViolationException DB: " + ex.Message);
            Program.logger.Error("Query: " + this.qry.ToString());
            if (index == 3)
              throw new Exception(ex.Message);
          }
          catch (Exception ex)
          {
            Program.logger.Error("Errore AggiornoAppucaleModificheOnline DB: " + ex.Message);
            Program.logger.Error("Query: " + this.qry.ToString());
            if (index == 3)
              throw ex;
          }
          Thread.Sleep(1000 * index);
        }
      }
    }
    /// <summary>
    /// Loads contacts with CaricaContattiQuaderno(true). Each patient, supplier and address-book
    /// row whose controllo field is blank becomes one Csv row. After each source the rows are
    /// written with DoFileCsv under that source's name and the table is cleared, so each file holds
    /// only one source. A row that throws is logged and skipped. A false load result or any other
    /// error is logged and shown in a message box.
    /// </summary>
    private void btnExportCsv_Click(object sender, EventArgs e)
    {
      try
      {
        Cursor.Current = Cursors.WaitCursor;

        if (this.CaricaContattiQuaderno(true))
        {
          dataSetDati1.Csv.Clear();
          foreach (DataSetDati.pazientiRow row in dataSetDati1.pazienti.Where(x => string.IsNullOrWhiteSpace(x.controllo)))
          {
            try
            {
              DataSetDati.CsvRow newCsvRow = dataSetDati1.Csv.NewCsvRow();
              newCsvRow.Name = row.db_panome.Trim();
              // DividiCognomeNome returns two parts: element 0 fills Given_Name and element 1
              // fills Family_Name.
              string[] nome = GUtils.DividiCognomeNome(row.db_panome);
              newCsvRow.Given_Name = nome[0];
              newCsvRow.Family_Name = nome[1];
              // Patients and suppliers carry their database code in custom field 1 and their kind
              // in custom field 2. Address-book rows carry only the RUBRICA kind, in field 1.
              newCsvRow._Custom_Field_1___Type = "QEDBCODE";
              newCsvRow._Custom_Field_1___Value = row.db_code;
              newCsvRow._Custom_Field_2___Type = "QE";
              newCsvRow._Custom_Field_2___Value = "PAZIENTE";
              // Email and phone columns are filled only for non-blank values, so absent numbers
              // leave their columns empty. Calling Trim on a null field throws, and that row is
              // skipped.
              if (!string.IsNullOrEmpty(row.db_paemail.Trim()))
              {
                newCsvRow._E_mail_1___Type = "*";
                newCsvRow._E_mail_1___Value = row.db_paemail.Trim();
              }
              if (!string.IsNullOrEmpty(row.db_patelef.Trim()))
              {
                newCsvRow._Phone_1___Type = "Home";
                newCsvRow._Phone_1___Value = row.db_patelef.Trim();
              }
              if (!string.IsNullOrEmpty(row.db_pacellu.Trim()))
              {
                newCsvRow._Phone_2___Type = "Mobile";
                newCsvRow._Phone_2___Value = row.db_pacellu.Trim();
              }
              if (!string.IsNullOrEmpty(row.db_paultel.Trim()))
              {
                newCsvRow._Phone_3___Type = "Work";
                newCsvRow._Phone_3___Value = row.db_paultel.Trim();
              }
              // The birthday is exported only when it differs from the nullDatetime field.
              if (row.db_padanas != this.nullDatetime)
                newCsvRow.Birthday = row.db_padanas.ToString("yyyy-MM-dd");
              newCsvRow.Group_Membership = "Quaderno_Contatti ::: * myContacts";
              newCsvRow._Address_1___Street = row.db_paindir.Trim();
              newCsvRow._Address_1___City = row.db_pacitta.Trim();
              newCsvRow._Address_1___Postal_Code = row.db_pacap.Trim();
              // Notes are copied only when noteContatti is set.
              if (this.noteContatti)
                newCsvRow.Notes = row.db_note.Trim();
              dataSetDati1.Csv.AddCsvRow(newCsvRow);
            }
            catch (Exception ex)
            {
              Program.logger.Error("Errore esportazione paziente: " + ex.Message);
            }
          }
          this.DoFileCsv("Pazienti");
          dataSetDati1.Csv.Clear();
          foreach (DataSetDati.fornitorRow row in dataSetDati1.fornitor.Where(x => string.IsNullOrWhiteSpace(x.controllo)))
          {
            try
            {
              DataSetDati.CsvRow newCsvRow = dataSetDati1.Csv.NewCsvRow();
              newCsvRow.Name = row.db_fonome.Trim();
              string[] nome = GUtils.DividiCognomeNome(row.db_fonome);
              newCsvRow.Given_Name = nome[0];
              newCsvRow.Family_Name = nome[1];
              newCsvRow._Custom_Field_1___Type = "QEDBCODE";
              newCsvRow._Custom_Field_1___Value = row.db_code;
              newCsvRow._Custom_Field_2___Type = "QE";
              newCsvRow._Custom_Field_2___Value = "FORNITORE";
              if (!string.IsNullOrEmpty(row.db_foemail.Trim()))
              {
                newCsvRow._E_mail_1___Type = "*";
                newCsvRow._E_mail_1___Value = row.db_foemail.Trim();
              }
              if (!string.IsNullOrEmpty(row.db_fotelef.Trim()))
              {
                newCsvRow._Phone_1___Type = "Home";
                newCsvRow._Phone_1___Value = row.db_fotelef.Trim();
              }
              if (!string.IsNullOrEmpty(row.db_focellu.Trim()))
              {
                newCsvRow._Phone_2___Type = "Mobile";
                newCsvRow._Phone_2___Value = row.db_focellu.Trim();
              }
              if (!string.IsNullOrEmpty(row.db_fofax.Trim()))
              {
                newCsvRow._Phone_3___Type = "WorkFax";
                newCsvRow._Phone_3___Value = row.db_fofax.Trim();
              }
              newCsvRow.Group_Membership = "Quaderno_Contatti ::: * myContacts";
              newCsvRow._Address_1___Street = row.db_foindir.Trim();
              newCsvRow._Address_1___City = row.db_focitta.Trim();
              newCsvRow._Address_1___Postal_Code = row.db_focap.Trim();
              if (this.noteContatti)
                newCsvRow.Notes = row.db_note.Trim();
              dataSetDati1.Csv.AddCsvRow(newCsvRow);
            }
            catch (Exception ex)
            {
              Program.logger.Error("Errore esportazione fornitore: " + ex.Message);
            }
          }
          this.DoFileCsv("Fornitori");
          dataSetDati1.Csv.Clear();
          foreach (DataSetUser.rubricaRow row in dataSetUser1.rubrica.Where(x => string.IsNullOrWhiteSpace(x.controllo)))
          {
            try
            {
              DataSetDati.CsvRow newCsvRow = dataSetDati1.Csv.NewCsvRow();
              newCsvRow.Name = row.db_runome.Trim();
              string[] nome = GUtils.DividiCognomeNome(row.db_runome);
              newCsvRow.Given_Name = nome[0];
              newCsvRow.Family_Name = nome[1];
              newCsvRow._Custom_Field_1___Type = "QE";
              newCsvRow._Custom_Field_1___Value = "RUBRICA";
              if (!string.IsNullOrEmpty(row.db_ruemail.Trim()))
              {
                newCsvRow._E_mail_1___Type = "*";
                newCsvRow._E_mail_1___Value = row.db_ruemail.Trim();
              }
              if (!string.IsNullOrEmpty(row.db_rutelef.Trim()))
              {
                newCsvRow._Phone_1___Type = "Home";
                newCsvRow._Phone_1___Value = row.db_rutelef.Trim();
              }
              if (!string.IsNullOrEmpty(row.db_ru2tele.Trim()))
              {
                newCsvRow._Phone_2___Type = "Mobile";
                newCsvRow._Phone_2___Value = row.db_ru2tele.Trim();
              }
              if (!string.IsNullOrEmpty(row.db_ru3tele.Trim()))
              {
                newCsvRow._Phone_3___Type = "Work";
                newCsvRow._Phone_3___Value = row.db_ru3tele.Trim();
              }
              // Only address-book entries use a fourth phone column, which holds the fax number.
              // Suppliers put their fax in the third column.
              if (!string.IsNullOrEmpty(row.db_rufax.Trim()))
              {
                newCsvRow._Phone_4___Type = "WorkFax";
                newCsvRow._Phone_4___Value = row.db_rufax.Trim();
              }
              newCsvRow.Group_Membership = "Quaderno_Contatti ::: * myContacts";
              newCsvRow._Address_1___Street = row.db_ruindir.Trim();
              newCsvRow._Address_1___City = row.db_rucitta.Trim();
              newCsvRow._Address_1___Postal_Code = row.db_rucap.Trim();
              if (this.noteContatti)
                newCsvRow.Notes = row.db_note.Trim();
              dataSetDati1.Csv.AddCsvRow(newCsvRow);
            }
            catch (Exception ex)
            {
              Program.logger.Error("Errore esportazione contatto: " + ex.Message);
            }
          }
          this.DoFileCsv("Rubrica");
          dataSetDati1.Csv.Clear();
          // Explorer opens on the TEMP folder formed by appending "TEMP" directly to
          // Program.pathLocale, the folder where the three CSV files are written.
          Process.Start("explorer.exe", "\"" + Program.pathLocale + "TEMP\"");
        }
        else
        {
          Program.logger.Error("Errore durante la procedura di esportazione");
          MessageBox.Show("Errore durante la procedura di esportazione");
        }
      }
      catch (Exception ex)
      {
        Program.logger.Error("Errore durante la procedura di esportazione: " + ex.Message);
        MessageBox.Show("Errore durante la procedura di esportazione: " + ex.Message);
      }
      // The cursor is reset after both the success path and the error path, because every
      // exception is caught above.
      Cursor.Current = Cursors.Default;
    }
  }
}
