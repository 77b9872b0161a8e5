/*
 * Pulls events from a Google Calendar through the Calendar v3 API, one page at a time, and
 * reconciles each event with the local appointment tables held in the form's datasets.
 * PopolaArchivioDaCalendar builds a list request whose time window depends on soloNuovi, on
 * whether the user row has a last-sync date and on consideraFuturiOnline, and tries each page up
 * to three times. It then routes every non-recurring event by the action code CercaPixel returns.
 * Most routes end in ModificaAppuntaDaCalendar, ModificaSpostamento or AnnullaOperazioniAppucale,
 * with the appucale link found through the event id or the shared "xxcode" property. When
 * importaNuoviPaz is set, CercaPaziente reads patient fields from the event and
 * InseriscoNuovoPaziente writes them to a .PIX file. The shared ultimoUpload field advances to the
 * newest Updated time seen, and the next call reads it back to set dataMinima.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Google;
using Google.Apis;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Services;
using Google.Apis.Util.Store;
using System.Data.SQLite;
using AgendaSync.Estensioni;
using log4net;
using System.IO;
using System.Threading;
using AgendaSync.Modelli;
using System.Linq;

namespace AgendaSync
{
    public partial class FormSync : Form
    {
        #region METODI

        /// <summary>
        /// soloNuovi limits the read to events starting today or later and turns off the branch
        /// that updates linked appointments. resetSingolo suppresses every bgWorker.ReportProgress
        /// call, but logging still happens. Any exception that escapes the per-event handling is
        /// logged and rethrown to the caller.
        /// </summary>
        private void PopolaArchivioDaCalendar(DataSetConfig.UtentiRow uteRow, bool soloNuovi, bool resetSingolo = false)
        {
            try
            {
                Paziente nuovoPaziente;
                int qtt_online = 0;
                int pag = 1;
                // dataElab is captured once, so every "today or later" test in the run compares
                // against the same date, even if the run crosses midnight.
                DateTime dataElab = DateTime.Now;
                bool erroreOnline = false;

                // dataMinima is ultimoUpload clamped to at most 20 days back. For example, if the
                // last upload was 60 days ago, the window starts at today minus 20 days. If it was
                // yesterday, it starts yesterday.
                DateTime dataMinima = ultimoUpload;
                if (DateTime.Compare(dataMinima, DateTime.Today.AddDays(-20)) < 0)
                {
                    dataMinima = DateTime.Today.AddDays(-20);
                }

                DataSetUser.appucaleRow appucaleRow = null;
                string db_xxcode = "";

                string act = "";
                // A null token asks for the first page. The do-while runs again while the response
                // carries a non-empty NextPageToken.
                string pageToken = null;

                do
                {
                    // A fresh request is built for every page, so the same filters are applied
                    // again together with the current page token.
                    EventsResource.ListRequest request = service.Events.List(uteRow.idcalendario);
                    // Four windows are possible. A full sync with an earlier sync reads either
                    // future events or changes since dataMinima. A new-only sync reads future events.
                    // A full sync that has never run has no time filter at all.
                    if (!soloNuovi && !uteRow.IsultimosyncNull())
                    {
                        if (consideraFuturiOnline)
                        {
                            request.TimeMin = DateTime.Today; 
                        }
                        else
                        {
                            request.UpdatedMin = dataMinima; //carica solo i nuovi
                        }
                    }
                    else if(soloNuovi)
                    {
                        request.TimeMin = DateTime.Today;
                    }
                    // Ordering by Updated returns the oldest changes first within the filtered
                    // set.
                    request.TimeZone = Program.timeZone;
                    request.ShowDeleted = true;             //prende anche i cancellati
                    request.OrderBy = EventsResource.ListRequest.OrderByEnum.Updated;
                    request.PageToken = pageToken;

                    Events events = null;
                    // The loop makes three attempts (tentativo 1, 2 and 3). After each failure it
                    // sleeps 5, 10 and then 15 seconds, including after the last one, before the
                    // check below throws.
                    for (int tentativo = 1; tentativo < 4; tentativo++)
                    {
                        try
                        {
                            events = request.Execute();
                            erroreOnline = false;
                            break;
                        }
                        catch (Exception e)
                        {
                            // True here means the last attempt
                            // failed. A successful Execute resets it to false, so the check after
                            // the loop throws only when every attempt failed.
                            erroreOnline = true;
                            pageToken = null;
                            Program.logger.Error("Errore API google: " + e.Message);
                            if (!resetSingolo)
                            {
                                bgWorker.ReportProgress(this.percentuale++, "Errore API google: " + e.Message);
                            }
                            Thread.Sleep(5000 * tentativo);
                        }
                    }

                    // This throw ends paging for the whole calendar. Pages already processed keep
                    // their effects, and the outer catch logs the error again and rethrows it.
                    if (erroreOnline)
                    {
                        throw new Exception("Impossibile accedere al calendario google: " + uteRow.calendario);
                    }

                    // An empty or missing Items list only produces a "no modified events" progress
                    // message. The page token is still read below, so paging goes on normally.
                    if (events.Items != null && events.Items.Count > 0)
                    {
                        // qtt_online counts only events without recurrence rules. Recurring
                        // masters are never processed. The loop below also drops events whose
                        // EventType is null, so the count can be higher than the number of events
                        // handled.
                        qtt_online = events.Items.Where(x => x.Recurrence == null).Count();
                        if (consideraFuturiOnline | soloNuovi)
                        {
                            Program.logger.Debug(string.Format("PopolaArchivioDaCalendar {0} eventi online futuri (pagina {1})", qtt_online, pag));
                        }
                        else
                        {
                            Program.logger.Debug(string.Format("PopolaArchivioDaCalendar {0} eventi online modificati dopo {1} (pagina {2})", qtt_online, dataMinima.ToString(dtFormat), pag));
                        }

                        if (!resetSingolo)
                        {
                            if (consideraFuturiOnline)
                            {
                                bgWorker.ReportProgress(this.percentuale++, string.Format("Elaborazione {0} eventi online futuri (pagina {1})", qtt_online, pag));
                            }
                            else
                            {
                                bgWorker.ReportProgress(this.percentuale++, string.Format("Elaborazione {0} eventi online modificati dopo {1} (pagina {2})", qtt_online, dataMinima.ToString(dtFormat), pag));
                            }
                        }

                        // Each event is handled inside its own try block, so a failure on one
                        // event is logged and the loop moves on to the next.
                        foreach (var eventItem in events.Items.Where(x => x.Recurrence == null && x.EventType != null))
                        {
                            // This check sits outside the per-event try. Its throw leaves the
                            // foreach and the page loop, which aborts the whole sync after the
                            // modal dialog is closed.
                            if (eventItem.Id.Length > 254)
                            {
                                Program.logger.Error("ID overflow " + eventItem.Summary);
                                MessageBox.Show("Attenzione l'identificativo dell'appuntamento su google calendar supera la lunghezza massima prevista. Si prega di contattare l'assistenza di Fabrikam Gestionale, grazie.", "Fabrikam Gestionale S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                throw new Exception("L'id dell'appuntamento su google calendar supera la lunghezza massima prevista");
                            }

                            // Debug tags mark cancelled events, timed events and all-day events.
                            // An all-day event has only Start.Date set, as a "yyyy-MM-dd" string.
                            if (debug)
                            {
                                if (eventItem.Status == "cancelled")
                                {
                                    Program.logger.Debug("DELGOO: " + eventItem.Summary + " " + (eventItem.Start.DateTime.HasValue ? eventItem.Start.DateTime.Value.ToString("yyyy-MM-dd HH:mm") : (eventItem.Start.Date ?? "")));
                                }
                                else if (eventItem.Start.DateTime.HasValue)
                                {
                                    Program.logger.Debug("AAGOO: " + eventItem.Summary + " " + eventItem.Start.DateTime.Value.ToString("yyyy-MM-dd HH:mm"));
                                }
                                else if (eventItem.Start.Date != null)
                                {
                                    Program.logger.Debug("NAGOO: " + eventItem.Summary + " " + eventItem.Start.Date);
                                }
                            }

                            try
                            {
                                // appuntaRow is a form field shared with other methods. It and the
                                // locals are cleared so that a match from the previous event
                                // cannot be reused for this one.
                                appuntaRow = null;
                                appucaleRow = null;
                                db_xxcode = "";
                                act = "";

                                // The string returned by CercaPixel picks the branch. "SKIP" and
                                // "RES" are ignored, "ALTRASEDE" and "NEW" have their own
                                // branches, and any other value, including "MOV" and "-1", goes to
                                // the branch for linked events.
                                act = CercaPixel(uteRow, eventItem);
                                Program.logger.Debug("Cerca Pixel: " + act);

                                // Ignored events still move ultimoUpload forward, so the next
                                // 20-day window can start after them.
                                if (act == "SKIP" || act == "RES")
                                {
                                    if (eventItem.Updated.HasValue)
                                    {
                                        ultimoUpload = DateTime.Compare(eventItem.Updated.Value, ultimoUpload) > 0 ? eventItem.Updated.Value : ultimoUpload;
                                    }
                                    continue;
                                }

                                if (act == "ALTRASEDE")
                                {
                                    try
                                    {
                                        // This branch needs a shared "xxcode" property and an
                                        // event id. TryGetValue writes the property into
                                        // db_xxcode, which is then kept for the rest of this
                                        // event.
                                        if (eventItem.ExtendedProperties != null && eventItem.ExtendedProperties.Shared != null 
                                            && eventItem.ExtendedProperties.Shared.TryGetValue("xxcode", out db_xxcode) && eventItem.Id != null)
                                        {
                                            // Only timed events whose start year is below 2900 are
                                            // handled here. All-day events fall through this
                                            // branch untouched.
                                            if (eventItem.Start.DateTime.HasValue && eventItem.Start.DateTime.Value.Year < 2900)
                                            {
                                                // idStudio starts as the user's studio. When the
                                                // user row has a nomesede, it is replaced by the
                                                // event's "studio" value and mapped through
                                                // MapStudi. For example, with sede A and event
                                                // studio "3", a row (A, StudioSorg 3, StudioDest 7)
                                                // gives "7". With no such row, the value stays "3".
                                                idStudio = uteRow.studio.ToString();
                                                if (!string.IsNullOrEmpty(uteRow.nomesede))
                                                {
                                                    // If the event has no "studio" key, TryGetValue sets
                                                    // idStudio to null. No MapStudi row then matches, so
                                                    // it stays null.
                                                    eventItem.ExtendedProperties.Shared.TryGetValue("studio", out idStudio);

                                                    int? stdi = dataSetConfig1.MapStudi.Where(x => x.NomeSede == uteRow.nomesede && x.StudioSorg.ToString() == idStudio).Select(x => (int?)x.StudioDest).FirstOrDefault();
                                                    idStudio = stdi.HasValue ? stdi.ToString() : idStudio;
                                                }

                                                // The link is matched on the trimmed Google event id
                                                // and the trimmed calendar id together, so the same
                                                // event id in another calendar does not match.
                                                appucaleRow = dataSetUser1.appucale.Where(x => x.db_caid.Trim() == eventItem.Id.Trim() && x.db_caidcal.Trim() == uteRow.idcalendario.Trim()).FirstOrDefault();

                                                if (appucaleRow != null)
                                                {
                                                    // A cancelled event with a link is passed with the
                                                    // final delete flag set to true and no idStudio. Any
                                                    // other linked event is updated with the mapped
                                                    // studio.
                                                    if (eventItem.Status == "cancelled" && appucaleRow != null)
                                                    {
                                                        ModificaAppuntaDaCalendar(uteRow, eventItem, appucaleRow, false, act, true);
                                                    }
                                                    else
                                                    {
                                                        ModificaAppuntaDaCalendar(uteRow, eventItem, appucaleRow, false, act, false, idStudio);
                                                    }
                                                }
                                                else
                                                {
                                                    // Without a link, cancelled events are ignored. A
                                                    // new appointment is created only when the event
                                                    // starts on or after the run date, so an event from
                                                    // yesterday is never imported here.
                                                    if(eventItem.Status != "cancelled")
                                                    {
                                                        if ((eventItem.Start.DateTime.HasValue && eventItem.Start.DateTime.Value.Date >= dataElab.Date)
                                                        || (eventItem.Start.Date != null && DateTime.Parse(eventItem.Start.Date).Date >= dataElab.Date))
                                                        {
                                                            ModificaAppuntaDaCalendar(uteRow, eventItem, appucaleRow, true, act, false, idStudio);
                                                        }
                                                    }
                                                }
                                            }

                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        // The continue skips the ultimoUpload update at the end of
                                        // the loop, so a failed event from another sede does not
                                        // move the high-water mark.
                                        Program.logger.Error(string.Format("Errore recupero appuntamento da altra sede: {0}", e.Message));
                                        continue;
                                    }
                                }
                                else if (act == "NEW")
                                {
                                    //IMPORTO IL PAZIENTE
                                    if (importaNuoviPaz)
                                    {
                                        try
                                        {
                                            // CercaPaziente returns null when the event has none
                                            // of the patient properties. In that case no import is
                                            // attempted and the appointment is still handled
                                            // below.
                                            nuovoPaziente = CercaPaziente(eventItem);
                                            if (nuovoPaziente != null)
                                            {
                                                // A name or surname missing from the event counts as empty.
                                                nuovoPaziente.nome = nuovoPaziente.nome ?? "";
                                                nuovoPaziente.cognome = nuovoPaziente.cognome ?? "";
                                                Program.logger.Debug("Nuovo Paziente da importare: " + nuovoPaziente.nome + " " + nuovoPaziente.cognome + " " + nuovoPaziente.cf + " " + nuovoPaziente.piva + " " + nuovoPaziente.tel + " " + nuovoPaziente.cell + " " + nuovoPaziente.email + " ");
                                                // A patient counts as existing when db_panome equals
                                                // "nome cognome" or "cognome nome", trimmed and
                                                // compared without case. For example, nome N and
                                                // cognome C match a stored "c n".
                                                paziente = dataSetDati1.pazienti.Where(x => x.db_panome.Trim().Equals(nuovoPaziente.nome.Trim() + " " + nuovoPaziente.cognome.Trim(), StringComparison.InvariantCultureIgnoreCase) || x.db_panome.Trim().Equals(nuovoPaziente.cognome.Trim() + " " + nuovoPaziente.nome.Trim(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                                                if (paziente == null)
                                                {
                                                    InseriscoNuovoPaziente(nuovoPaziente);
                                                    if (!resetSingolo)
                                                    {
                                                        bgWorker.ReportProgress(percentuale, "Inserito nuovo paziente: " + nuovoPaziente.nome.Trim() + " " + nuovoPaziente.cognome.Trim());
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            // A failed patient import is only logged. Handling of
                                            // the appointment continues after it.
                                            Program.logger.Error("Errore Importazione Pazienti: " + e.Message);
                                        }
                                    }

                                    // Duplicate detection runs when either soloNuovi or
                                    // gestioneDuplicati is set. Otherwise the event goes straight
                                    // to insertion below.
                                    if (soloNuovi || gestioneDuplicati)
                                    {
                                        trovato = false;
                                        // A timed event counts as a duplicate when a row not
                                        // marked "D" has the same doctor, the exact start and end,
                                        // and a description equal to the Summary as normalised by
                                        // ComparaGoogleAppunta. This assumes End.DateTime is set
                                        // whenever Start.DateTime is.
                                        if (eventItem.Start.DateTime.HasValue)
                                        {
                                            trovato = dataSetUser1.appunta.Where(x => x.controllo != "D" && x.db_apmedic == uteRow.medico && x.db_apdata == eventItem.Start.DateTime.Value && x.db_apdataou == eventItem.End.DateTime.Value 
                                            && x.db_apdescr.Trim().ToLower() == eventItem.Summary.ComparaGoogleAppunta()).Count() > 0;
                                        }
                                        else if (eventItem.Start.Date != null && uteRow.medico == 0)
                                        {
                                            // An all-day event is compared only by date string,
                                            // and only when the user's medico is 0. For any other
                                            // medico, all-day events are skipped, and ultimoUpload
                                            // does not advance for them.
                                            trovato = dataSetUser1.appunta.Where(x => x.controllo != "D" && x.db_apmedic == uteRow.medico && x.db_apdata.ToString("yyyy-MM-dd") == eventItem.Start.Date).Count() > 0;
                                        }
                                        else if (eventItem.Start.Date != null && uteRow.medico != 0)
                                        {
                                            continue;
                                        }


                                        // With gestioneDuplicati, a link found by event id
                                        // replaces the date-based result. trovato then depends
                                        // only on whether appunta still holds a row with the
                                        // link's xxcode.
                                        if (gestioneDuplicati)
                                        {
                                            try
                                            {
                                                if (eventItem.Id != null)
                                                {
                                                    appucaleRow = dataSetUser1.appucale.Where(x => x.db_caid.Trim() == eventItem.Id.Trim() && x.db_caidcal.Trim() == uteRow.idcalendario.Trim()).FirstOrDefault();
                                                }

                                                if (appucaleRow != null)
                                                {
                                                    // Single quotes are removed from the code before it
                                                    // is placed inside the quoted SQL literal. The query
                                                    // counts the matching rows in the archive at
                                                    // percorsoQuaderno.
                                                    trovato = GUtils.SqlScalarQuery(percorsoQuaderno, "SELECT COUNT(*) FROM appunta WHERE db_xxcode='" + appucaleRow.db_xxcode.Trim().Replace("'", "") + "';") > 0;
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                Program.logger.Error(string.Format("Errore recupero codice univoco evento online: {0}", e.Message));
                                                if (!resetSingolo)
                                                {
                                                    bgWorker.ReportProgress(percentuale, string.Format("Errore recupero codice univoco evento online: {0}", e.Message));
                                                }
                                                continue;
                                            }

                                            // A link that still points to an existing appointment
                                            // is updated in place instead of creating a new one.
                                            if (appucaleRow != null && trovato)
                                            {
                                                ModificaAppuntaDaCalendar(uteRow, eventItem, appucaleRow, false, act);
                                            }
                                        }

                                        // Insertion happens only when no duplicate was found and
                                        // the event starts on or after the run date. The link
                                        // found above, if any, is passed along.
                                        if (!trovato)
                                        {
                                            if ((eventItem.Start.DateTime.HasValue && eventItem.Start.DateTime.Value.Date >= dataElab.Date)
                                                || (eventItem.Start.Date != null && DateTime.Parse(eventItem.Start.Date).Date >= dataElab.Date))
                                            {
                                                ModificaAppuntaDaCalendar(uteRow, eventItem, appucaleRow, true, act);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Without duplicate handling, every event dated today or
                                        // later is inserted with no link row.
                                        if ((eventItem.Start.DateTime.HasValue && eventItem.Start.DateTime.Value.Date >= dataElab.Date)
                                            || (eventItem.Start.Date != null && DateTime.Parse(eventItem.Start.Date).Date >= dataElab.Date))
                                        {
                                            ModificaAppuntaDaCalendar(uteRow, eventItem, null, true, act);
                                        }
                                    }                                    
                                }
                                else
                                {
                                    // Linked-event processing is turned off for new-only syncs, so
                                    // these action codes do nothing when soloNuovi is set.
                                    if (!soloNuovi)
                                    {
                                        try
                                        {
                                            // The link is looked up by the event's xxcode first
                                            // and by the Google id second. Both comparisons are
                                            // exact, with no trimming, unlike the ALTRASEDE
                                            // lookup.
                                            if (eventItem.ExtendedProperties != null && eventItem.ExtendedProperties.Shared != null && eventItem.ExtendedProperties.Shared.TryGetValue("xxcode", out db_xxcode))
                                            {
                                                Program.logger.Debug("xxcode trovato nell'evento su calendar: " + db_xxcode);
                                                appucaleRow = dataSetUser1.appucale.Where(x => x.db_xxcode == db_xxcode).FirstOrDefault();
                                            }

                                            if (appucaleRow == null && eventItem.Id != null)
                                            {
                                                // If the xxcode property was missing, TryGetValue
                                                // has left db_xxcode null. Later IsNullOrEmpty tests
                                                // rely on that.
                                                appucaleRow = dataSetUser1.appucale.Where(x => x.db_caid == eventItem.Id).FirstOrDefault();
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            Program.logger.Error(string.Format("Errore recupero codice univoco evento online: {0}", e.Message));
                                            if (!resetSingolo)
                                            {
                                                bgWorker.ReportProgress(percentuale, string.Format("Errore recupero codice univoco evento online: {0}", e.Message));
                                            }
                                            // A failed lookup skips the event without advancing
                                            // ultimoUpload.
                                            continue;
                                        }

                                        if (appucaleRow != null)
                                        {
                                            Program.logger.Debug("appuntamento trovato nella tabella di sincronizzazione (appucale)");
                                            trovato = true;
                                            // trovatoDaCancellare is a form field, so it is reset
                                            // here before the "-1" case may set it.
                                            trovatoDaCancellare = false;

                                            // With gestioneDuplicati, a link counts only if
                                            // appunta still contains a row with its xxcode.
                                            // Otherwise the else branch below clears the link's
                                            // pending operations.
                                            if (gestioneDuplicati)
                                            {
                                                trovato = GUtils.SqlScalarQuery(percorsoQuaderno, "SELECT COUNT(*) FROM appunta WHERE db_xxcode='" + appucaleRow.db_xxcode.Trim().Replace("'", "") + "';") > 0;
                                            }

                                            if (trovato)
                                            {
                                                switch (act)
                                                {
                                                    // "MOV" goes to ModificaSpostamento with the
                                                    // existing link and does not compare update times.
                                                    case "MOV":
                                                        ModificaSpostamento(uteRow, eventItem, appucaleRow);
                                                        break;
                                                    // "-1" deletes the appointment only when a row that
                                                    // is not deleted has the link's xxcode. With
                                                    // cancellaRx, rows whose fourth db_apopzio character
                                                    // (SUBSTR is 1-based) is 'R' or 'X' are left out.
                                                    // For example, "ABCR" is excluded, so that
                                                    // appointment survives.
                                                    case "-1":

                                                        trovatoDaCancellare = GUtils.SqlScalarQuery(percorsoQuaderno, "SELECT COUNT(*) FROM appunta WHERE !deleted() " + (cancellaRx ? " AND SUBSTR(db_apopzio,4,1)<>'R' AND SUBSTR(db_apopzio,4,1)<>'X'" : "") + " AND db_xxcode='" + appucaleRow.db_xxcode.Trim().Replace("'", "") + "';") > 0;
                                                        if (trovatoDaCancellare)
                                                        {
                                                            // db_operaca is set to 3 on the link before the
                                                            // delete call, and to 0 before the link's operations
                                                            // are cancelled when there is nothing to delete.
                                                            appucaleRow.db_operaca = 3;
                                                            ModificaAppuntaDaCalendar(uteRow, eventItem, appucaleRow, false, act, true);
                                                        }
                                                        else
                                                        {
                                                            Program.logger.Debug("appuntamento da cancellare non trovato in appunta xxcode:" + appucaleRow.db_xxcode);
                                                            appucaleRow.db_operaca = 0;
                                                            AnnullaOperazioniAppucale(appucaleRow, true);
                                                        }
                                                        break;
                                                    default:
                                                        try
                                                        {
                                                            // Reading a null column from a typed DataRow throws.
                                                            // Falling back to MinValue makes any event that has
                                                            // an Updated time count as newer, so it gets
                                                            // applied.
                                                            dataModCalendar = appucaleRow.db_caupdat;
                                                        }
                                                        catch (Exception)
                                                        {
                                                            Program.logger.Debug("non ho la data modifica su calendar");
                                                            dataModCalendar = DateTime.MinValue;
                                                        }

                                                        // Both timestamps go through TrimMilliseconds before
                                                        // the comparison. An event whose Updated time is
                                                        // missing is always applied.
                                                        if (eventItem.Updated.HasValue && eventItem.Updated.Value.TrimMilliseconds() <= dataModCalendar.TrimMilliseconds())
                                                        {
                                                            Program.logger.Debug("ho già l'ultima versione");
                                                        }
                                                        else
                                                        {
                                                            ModificaAppuntaDaCalendar(uteRow, eventItem, appucaleRow, false, act);
                                                        }
                                                        break;
                                                }
                                            }
                                            else
                                            {

                                                // The link exists but its appointment is gone, so
                                                // the link's pending operations are cancelled
                                                // instead of recreating the appointment.
                                                Program.logger.Debug("appuntamento non trovato in appunta xxcode:" + appucaleRow.db_xxcode);
                                                appucaleRow.db_operaca = 0;
                                                AnnullaOperazioniAppucale(appucaleRow, true);
                                            }
                                        }
                                        else
                                        {
                                            Program.logger.Debug("appuntamento non trovato nella tabella di sincronizzazione (appucale) id:" + eventItem.Id);
                                            // An event with no link is considered only if it
                                            // starts on or after the run date and is not a "-1"
                                            // deletion. Past or cancelled unlinked events are
                                            // ignored.
                                            if ((eventItem.Start.DateTime.HasValue && eventItem.Start.DateTime.Value.Date >= dataElab.Date) 
                                                || (eventItem.Start.Date != null && DateTime.Parse(eventItem.Start.Date).Date >= dataElab.Date))
                                            {
                                                if (act.Trim() != "-1")
                                                {
                                                    if (gestioneDuplicati)
                                                    {
                                                        trovato = false;
                                                        if (eventItem.Start.DateTime.HasValue)
                                                        {
                                                            // This is the same date, doctor and description
                                                            // match as in the "NEW" branch. All-day events with
                                                            // a non-zero medico are skipped here too.
                                                            trovato = dataSetUser1.appunta.Where(x => x.controllo != "D" && x.db_apmedic == uteRow.medico && x.db_apdata == eventItem.Start.DateTime.Value && x.db_apdataou == eventItem.End.DateTime.Value
                                                            && x.db_apdescr.Trim().ToLower() == eventItem.Summary.ComparaGoogleAppunta()).Count() > 0;
                                                        }
                                                        else if (eventItem.Start.Date != null && uteRow.medico == 0)
                                                        {
                                                            trovato = dataSetUser1.appunta.Where(x => x.controllo != "D" && x.db_apmedic == uteRow.medico && x.db_apdata.ToString("yyyy-MM-dd") == eventItem.Start.Date).Count() > 0;
                                                        }
                                                        else if (eventItem.Start.Date != null && uteRow.medico != 0)
                                                        {
                                                            continue;
                                                        }


                                                        // When the event carries an xxcode, the result of
                                                        // the xxcode lookup in appunta replaces the date
                                                        // match. It also fills the shared appuntaRow that
                                                        // the relink step below needs.
                                                        if (!string.IsNullOrEmpty(db_xxcode))
                                                        {
                                                            appuntaRow = dataSetUser1.appunta.Where(x => x.db_xxcode == db_xxcode).FirstOrDefault();
                                                            trovato = appuntaRow != null;
                                                        }
                                                        Program.logger.Debug("Esito ricerca per data in appunta: " + trovato.ToString());
                                                        // No matching appointment exists, so it is recreated
                                                        // from the event with the insert flag set.
                                                        if (!trovato)
                                                        {
                                                            Program.logger.Debug("Reinserisco appuntamento in appunta");
                                                            ModificaAppuntaDaCalendar(uteRow, eventItem, appucaleRow, true, act);
                                                        }
                                                        else if (appuntaRow != null && appucaleRow == null)
                                                        {
                                                            Program.logger.Debug("Ricreo record in appucale per riallacciare");
                                                            ModificaAppuntaDaCalendar(uteRow, eventItem, appucaleRow, true, act);
                                                            AggiornoAppucale();

                                                            appucaleRow = dataSetUser1.appucale.Where(x => x.db_caid == eventItem.Id).FirstOrDefault();
                                                            appucaleRow.db_xxcode = db_xxcode;
                                                            AggiornoAppucaleModificheOffline(uteRow, appuntaRow, appucaleRow, true, 9);
                                                            AnnullaOperazioniAppucale(appucaleRow);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Without duplicate handling, every unlinked event
                                                        // dated today or later is inserted.
                                                        ModificaAppuntaDaCalendar(uteRow, eventItem, appucaleRow, true, act);
                                                    }
                                                }
                                            }
                                        }
                                    }                                    
                                }

                                // Only events that reach this point move ultimoUpload forward.
                                // Events left by continue or by an exception do not.
                                if (eventItem.Updated.HasValue)
                                {
                                    ultimoUpload = DateTime.Compare(eventItem.Updated.Value, ultimoUpload) > 0 ? eventItem.Updated.Value : ultimoUpload;
                                }
                            }
                            catch (Exception e)
                            {
                                Program.logger.Error("Errore elaborazione evento online: " + e.Message);
                                if (!resetSingolo)
                                {
                                    bgWorker.ReportProgress(percentuale, string.Format("Errore elaborazione evento online: {0}", e.Message));
                                } 
                            }
                        }
                    }
                    else
                    {
                        if (!resetSingolo)
                        {
                            bgWorker.ReportProgress(this.percentuale++, string.Format("Non sono presenti eventi modificati su Google."));
                        }
                    }
                    // pag is used only in the log and progress messages.
                    pag++;

                    pageToken = events.NextPageToken;
                } while (!string.IsNullOrEmpty(pageToken));
            }
            catch (Exception e)
            {
                // The error is logged here and rethrown, so the caller still sees the failure.
                Program.logger.Error("Errore PopolaArchivioDaCalendar: " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// The path is built by plain string concatenation, so percorsoQuaderno must end with a
        /// directory separator for TEMP to be created inside it.
        /// </summary>
        private void InseriscoNuovoPaziente(Paziente nuovoPaziente)
        {
            if (!Directory.Exists(percorsoQuaderno + "TEMP"))
            {
                Directory.CreateDirectory(percorsoQuaderno + "TEMP");
            }
            if (!Directory.Exists(percorsoQuaderno + "TEMP/IMPORTAPAZIENTI"))
            {
                Directory.CreateDirectory(percorsoQuaderno + "TEMP/IMPORTAPAZIENTI");
            }

            // The file name is the lowercased, trimmed nome followed directly by cognome, with no
            // separator. Characters that are not valid in file names become '_'. For example, nome
            // "Ann" and cognome "O/Neil" give "anno_neil.PIX" on Windows. nome and cognome must
            // not be null, which the caller ensures.
            string filePaziente = nuovoPaziente.nome.ToLower().Trim() + nuovoPaziente.cognome.ToLower().Trim() + ".PIX";
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                filePaziente = filePaziente.Replace(c, '_');
            }
            // An existing file is never overwritten. Two patients whose names produce the same
            // file name end up as one file, holding the data of the first one.
            if (!File.Exists(percorsoQuaderno + "TEMP/IMPORTAPAZIENTI/" + filePaziente))
            {
                File.WriteAllLines(percorsoQuaderno + "TEMP/IMPORTAPAZIENTI/" + filePaziente, nuovoPaziente.GetArray());
            }                
        }

        /// <summary>
        /// Reads up to seven shared properties into a new Paziente. A key that is missing leaves
        /// its field null, because TryGetValue writes the default value. Without ExtendedProperties
        /// or Shared, nothing is read.
        /// </summary>
        private Paziente CercaPaziente(Event evento)
        {
            Paziente paz = new Paziente();
            bool ok = false;
            bool read = false;
            if (evento.ExtendedProperties != null && evento.ExtendedProperties.Shared != null)
                read = evento.ExtendedProperties.Shared.TryGetValue("qePaNome", out paz.nome);
            // ok accumulates with OR, so a single property present on the event is enough to
            // return a patient.
            ok |= read;
            if (evento.ExtendedProperties != null && evento.ExtendedProperties.Shared != null)
                read = evento.ExtendedProperties.Shared.TryGetValue("qePaCognome", out paz.cognome);
            ok |= read;
            if (evento.ExtendedProperties != null && evento.ExtendedProperties.Shared != null)
                read = evento.ExtendedProperties.Shared.TryGetValue("qePaCf", out paz.cf);
            ok |= read;
            if (evento.ExtendedProperties != null && evento.ExtendedProperties.Shared != null)
                read = evento.ExtendedProperties.Shared.TryGetValue("qePaPiva", out paz.piva);
            ok |= read;
            if (evento.ExtendedProperties != null && evento.ExtendedProperties.Shared != null)
                read = evento.ExtendedProperties.Shared.TryGetValue("qePaTel", out paz.tel);
            ok |= read;
            if (evento.ExtendedProperties != null && evento.ExtendedProperties.Shared != null)
                read = evento.ExtendedProperties.Shared.TryGetValue("qePaCell", out paz.cell);
            ok |= read;
            if (evento.ExtendedProperties != null && evento.ExtendedProperties.Shared != null)
                read = evento.ExtendedProperties.Shared.TryGetValue("qePaEmail", out paz.email);
            ok |= read;


            // When none of the seven keys is found, the method returns null instead of an empty
            // patient. The caller tests for null before importing.
            if (!ok)
                paz = null;
            return paz;
        }
        #endregion
    }
}
