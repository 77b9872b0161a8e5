/*
 * Runs one synchronization cycle on a background worker between the quaderno data and Google
 * Calendar, one configured calendar at a time, and supplies the helpers that update or delete rows
 * of the appucale sync table. DoWork loads the quaderno data. For each active configured user it
 * gets a Calendar service, gathers changes from the quaderno and, depending on mode and cycle
 * count, from Calendar, applies the pending operations and can remove past events. In reset mode
 * it instead imports from Calendar, empties that user's sync rows and clears the online calendar.
 * After a normal cycle that was not cancelled, ControlloMediciFuoriSincro cancels online events
 * whose appointment now belongs to a doctor who is not configured. Work is coordinated through
 * shared form fields such as service, qry, percentuale and syncError, and each appucale write goes
 * either to USER/appucale.db through SQLite or to the USER folder through GUtils.EseguiQuery, as
 * Program.config.dbsqlite selects.
 */
using AgendaSync.Exceptions;
using AgendaSync.Modelli;
using AgendaSync.Utili;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Windows.Forms;

namespace AgendaSync
{
    public partial class FormSync : Form
    {
        /// <summary>
        /// Worker entry point for one cycle. It reports progress text through bgWorker and records
        /// any failure in syncError instead of letting exceptions leave the worker.
        /// </summary>
        private void BackgroundWorkerSync_DoWork(object sender, DoWorkEventArgs e)
        {
            // Any exception not handled per calendar, including a rethrown DbfException, ends the
            // whole cycle here with syncError set; percentuale keeps its last value instead of
            // being forced to 100.
            try
            {
                // While either flag is set the cycle returns at once, with no progress message and
                // syncError untouched; the same check is repeated before each calendar.
                if (Costanti.FileManutenzione || Costanti.FileAggiorna)
                    return;
                // posizioneCalendario is the 1-based position of the current calendar. It advances for
                // skipped, failed and completed calendars alike, so percPerCal * posizioneCalendario
                // always marks the end of that calendar's slice.
                int posizioneCalendario = 1;

                // Recomputed every cycle from whether the file exists in the credentials folder.
                riprendiTutto = File.Exists(Program.pathCredenziali + "syncall.pix");

                // The cycle counter is later compared with cicliLeggiCalendar to decide whether
                // Calendar is read in automatic mode.
                cicloInCorso++;
                inizioSincro = DateTime.Now;
                percentuale = 1;
                syncError = false;

                // Each calendar gets an equal slice of the 0–100 range; for example, 4 active
                // calendars give 25 points each, so the second calendar ends at 50.
                percPerCal = 100 / calendariAttivi;

                bgWorker.ReportProgress(percentuale, "Avvio sincronizzazione - " + DateTime.Now.ToString(dtFormat));

                bgWorker.ReportProgress(percentuale, "Lettura dati da quaderno...");

                // Runs only on the first cycle. It uses the first configuration row's server path,
                // so an empty Configurazioni table throws and ends up in the outer catch.
                if (firstRun)
                {
                    Program.logger.Debug("Controllo dbcode duplicati");
                    int cntDup = GUtils.EliminaDbcodeDuplicati(dataSetConfigLocale1.Configurazioni.First().PercorsoServer);
                    Program.logger.Debug($"Rigenerati {cntDup} db_xxcode in Appunta");
                    firstRun = false;
                }

                // When loading fails, the whole cycle goes to the "Sincronizzazione fallita"
                // branch and no calendar is processed.
                if (CaricaDatiQuaderno())
                {
                    bgWorker.ReportProgress(percentuale, "Fine lettura dati da quaderno...(con data maggiore di oggi o data modifica > " + minSincro.ToString(dtFormat) + ")");

                    // eseguo il backup di appucale.dbf
                    if (dataSetUser1.appucale.Count > 0)
                        GUtils.BackupAppucale(percorsoQuaderno + "USER");

                    // elenco dei medici da sincronizzare 
                    // attenzione: ci possono essere anche studi ed in caso di sincronizzazione delle note giornaliere viene scatenato l'errore 'conto note studio'
                    // (se ci sono studi con lo stesso nome di un medico verranno sincronizzate anche le note di questi ultimi anche se i db_apmedic sembrano diversi, fate attenzione)
                    foreach (DataSetConfig.UtentiRow row in dataSetConfig1.Utenti.Where(x => x.attivo && (x.IsaltrasedeNull() || x.altrasede == (!resettaTutto && x.altrasede))))
                    {
                        // The loop takes only active rows. With resettaTutto false, the altrasede
                        // test compares altrasede with itself and always passes. With resettaTutto
                        // true it becomes altrasede == false, so rows marked altrasede are left
                        // out of a reset, while rows with a null altrasede are always included.
                        if (Costanti.FileManutenzione || Costanti.FileAggiorna)
                            return;
                        if (bgWorker.CancellationPending)
                            break;

                        // controllo se il percorso del quaderno è raggiungibile
                        if (!Utili.Network.IsNetworkPathReachable(percorsoQuaderno))
                        {
                            // A reachability failure returns from the whole cycle, skipping the
                            // remaining calendars and the final 100% report, without setting
                            // syncError.
                            Program.logger.Warn(String.Format("Interrompo sincronizzazione! Impossibile accedere a: {0}", percorsoQuaderno));
                            bgWorker.ReportProgress(percentuale++, String.Format("Interrompo sincronizzazione! Impossibile accedere a: {0}", percorsoQuaderno));
                            return;
                        }

                        // Counted before the studio check, so skipped studio rows are included in
                        // calendariSync.
                        calendariSync++;

                        // se si tratta di note giornaliere, non è possibile sincronizzare le note qualora il medico sia in realtà uno studio
                        if (row.medico == 0 && row.studio != 0)
                        {
                            // A row with medico 0 and a studio gets only a message. Its slice is
                            // consumed by advancing posizioneCalendario before continue, because
                            // the increment at the loop's end would be skipped.
                            bgWorker.ReportProgress(percentuale, "Le note del giorno non possono essere sincronizzate su uno studio in particolare, correggere le configurazioni - " + DateTime.Now.ToString(dtFormat));
                            posizioneCalendario++;
                            continue;
                        }

                        try
                        {

                            // Post-increment reports the current percentage and then advances it
                            // by one; the other percentuale++ calls below work the same way.
                            bgWorker.ReportProgress(percentuale++, String.Format("Verifico accesso {0} al calendario {1} - ", row.email, row.calendario) + DateTime.Now.ToString(dtFormat));

                            // ottengo l'accesso alla Api di Google; il servizio del calendario precedente non serve più
                            service?.Dispose();
                            // A null service means access failed and leads to the failure branch
                            // below, which marks the cycle as errored but moves on to the next
                            // calendar.
                            service = Utili.Google.GetService(row.email);
                            if (service != null)
                            {
                                if (!row.IsultimosyncNull())
                                    Program.logger.Debug(String.Format("Datetime ultimosync ({0}): {1}", row.calendario, row.ultimosync.ToString()));

                                // The lower bound of the upload window is the last sync plus one
                                // second, but never earlier than 1825 days back. For example, a
                                // null ultimosync, or one six years old, gives now minus 1825 days
                                // plus one second.
                                ultimoUpload = !row.IsultimosyncNull() && DateTime.Compare(row.ultimosync, DateTime.Now.AddDays(-1825)) > 0 ? row.ultimosync.AddSeconds(1) : DateTime.Now.AddDays(-1825).AddSeconds(1);
                                Program.logger.Debug(String.Format("Datetime ultimoUpload ({0}): {1}", row.calendario, ultimoUpload.ToString()));

                                bgWorker.ReportProgress(percentuale++, "Controllo codici duplicati...");
                                // Duplicate cleanup runs before AggiornoAppucale, and both run
                                // before any quaderno or Calendar reads for this calendar.
                                CancelloDuplicatiAppucale();
                                AggiornoAppucale();

                                if (!resettaTutto)
                                {
                                    // Quaderno changes are gathered only for calendars not marked
                                    // altrasede, while a null altrasede counts as not marked.
                                    if (row.IsaltrasedeNull() || !row.altrasede)
                                    {
                                        // lettura dati dal quaderno
                                        bgWorker.ReportProgress(percentuale++, "Ricerca modifiche in Quaderno...");
                                        PopolaArchivioDaQuaderno(row);
                                    }

                                    // non leggo i dati da Calendar se non al primo ciclo in avvio o se al primo ciclo in test
                                    if ((Program.isAutomatico && cicloInCorso >= cicliLeggiCalendar) || Program.isManuale)
                                    {
                                        // lettura dati da Calendar
                                        bgWorker.ReportProgress(percentuale++, "Ricerca modifiche in Calendar...");
                                        // Calendar is read in every manual run, but in automatic
                                        // mode only once cicloInCorso has reached
                                        // cicliLeggiCalendar. AggiornoAppucale is called again
                                        // first so the Calendar pass starts from the table as
                                        // updated by the quaderno pass.
                                        AggiornoAppucale();
                                        PopolaArchivioDaCalendar(row, false, false);
                                    }

                                    // Breaking here skips the operations for this calendar and
                                    // leads to the "Interruzione forzata" branch after the loop,
                                    // which sets syncError.
                                    if (bgWorker.CancellationPending)
                                        break;

                                    // esecuzione operazioni
                                    bgWorker.ReportProgress(percentuale++, "Sincronizzo...");
                                    // Applies the operations collected by the two Popola calls for
                                    // this row.
                                    EseguiOperazioni(row);

                                    // cancello gli appuntamenti passati
                                    if (cancellaVecchiGoogle)
                                    {
                                        if (row.IsaltrasedeNull() || !row.altrasede)
                                        {
                                            // Same gate as the Calendar read above, so past events
                                            // are removed online only in cycles that also read
                                            // Calendar.
                                            if (Program.isManuale || (Program.isAutomatico && cicloInCorso >= cicliLeggiCalendar))
                                            {
                                                Program.logger.Debug("Cancello appuntamenti passati su google");
                                                bgWorker.ReportProgress(percentuale++, "Cancello appuntamenti passati su google...");

                                                // After the online deletion, the local rows for this
                                                // medico dated before today are marked as done with
                                                // response OK, and both operation flags are cleared.
                                                CancellaDaCalendar(row);

                                                qry = new StringBuilder("UPDATE appucale SET ");
                                                qry.Append(" db_operaqu  = 0 ,");
                                                qry.Append(" db_operaca  = 0 ,");
                                                qry.Append(" db_request  = 'Cancello appuntamenti passati su google', ");
                                                qry.Append(" db_respons  = 'OK' ");
                                                // The same SQL text is sent to either store; DATE()
                                                // is evaluated by the database, not by .NET.
                                                qry.Append(" WHERE db_apdata < DATE() AND db_apmedic = " + row.medico.ToString() + "  ; ");
                                                if (Program.config.dbsqlite)
                                                    SQLiteHelp.EseguiTransazione(Path.Combine(percorsoQuaderno, "USER", "appucale.db"), qry.ToString(), null);
                                                else
                                                    GUtils.EseguiQuery(percorsoQuaderno + "USER", qry.ToString());
                                            }
                                        }
                                    }

                                    // Stores in memory the window start computed before this
                                    // calendar's work began.
                                    row.ultimosync = ultimoUpload;

                                    // Jumps to the end of this calendar's slice, discarding the
                                    // single-point increments made above; for example, the third
                                    // of four calendars ends at 75.
                                    percentuale = percPerCal * posizioneCalendario;

                                    bgWorker.ReportProgress(percentuale, $"Completata sincronizzazione calendario: {row.calendario} " + DateTime.Now.ToString(dtFormat));
                                }
                                else
                                {
                                    // QUI resettaTutto = true
                                    // lettura nuovi appuntamenti da Calendar
                                    bgWorker.ReportProgress(percentuale++, "Lettura nuovi Appuntamenti su Calendar...");
                                    // The reset path reads from Calendar with the second flag set
                                    // to true, which the normal path passes as false.
                                    PopolaArchivioDaCalendar(row, true, false);

                                    if (bgWorker.CancellationPending)
                                        break;

                                    // esecuzione operazioni
                                    bgWorker.ReportProgress(percentuale++, "Acquisizione Appuntamenti...");
                                    // Operations run before the sync rows are deleted, so what was
                                    // read from Calendar is applied first.
                                    EseguiOperazioni(row);

                                    // reset archivio sincronizzazione
                                    bgWorker.ReportProgress(percentuale++, "Reset archivio sincronizzazione del medico...");
                                    // Removes every sync row of this medico, whatever its state.
                                    qry = new StringBuilder("DELETE FROM appucale ");
                                    qry.Append(" WHERE db_apmedic = " + row.medico.ToString() + " ; ");
                                    if (Program.config.dbsqlite)
                                        SQLiteHelp.EseguiTransazione(Path.Combine(percorsoQuaderno, "USER", "appucale.db"), qry.ToString(), null);
                                    else
                                        GUtils.EseguiQuery(percorsoQuaderno + "USER", qry.ToString());

                                    // cancello tutti gli appuntamenti del calendar
                                    bgWorker.ReportProgress(percentuale++, "Azzeramento calendario online...");
                                    // The online calendar is cleared only after the local sync
                                    // rows are gone, and the row's appucalecount is then set to
                                    // zero in memory.
                                    ResetCalendario(row);

                                    row.appucalecount = 0;

                                    percentuale = percPerCal * posizioneCalendario;
                                    bgWorker.ReportProgress(percentuale, "Azzeramento Concluso...");
                                }
                            }
                            else
                            {
                                // A missing service counts as an error for the cycle, but the loop
                                // continues with the next calendar at the end of this one's slice.
                                syncError = true;
                                percentuale = percPerCal * posizioneCalendario;
                                bgWorker.ReportProgress(percentuale, "Accesso al calendario fallito!!!");
                            }
                        }
                        catch (DbfException dbfe)
                        {
                            // DbfException is rethrown so it escapes the per-calendar handler and
                            // stops the whole cycle through the outer catch, while other
                            // exceptions only mark this calendar as failed.
                            throw dbfe;
                        }
                        catch (Exception exc)
                        {
                            // Any other failure is reported and logged, and the loop continues
                            // with the next calendar.
                            syncError = true;
                            percentuale = percPerCal * posizioneCalendario;
                            bgWorker.ReportProgress(percentuale, String.Format("Errore calendario {0}: {1} - ", row.calendario, exc.Message));
                            Program.logger.Error(String.Format("Errore sync calendario {0}: {1} - ", row.calendario, exc.Message));
                        }
                        // Reached after a success, a missing service or a caught error; a break or
                        // a rethrown DbfException skips it.
                        posizioneCalendario++;
                    }

                    // A cancellation seen by any break inside the loop leads to the else branch
                    // instead.
                    if (!bgWorker.CancellationPending)
                    {
                        // Sincronizzazione completata
                        if (!resettaTutto)
                            ControlloMediciFuoriSincro();  // NEW 20/07/2017
                        // The final 100% is reported in both modes, but the out-of-sync check runs
                        // only in a normal cycle, not a reset.
                        percentuale = 100;
                        if (!resettaTutto)
                            bgWorker.ReportProgress(percentuale, "Fine sincronizzazione - " + DateTime.Now.ToString(dtFormat));
                        else
                            bgWorker.ReportProgress(percentuale, "Fine reset - " + DateTime.Now.ToString(dtFormat));
                    }
                    else
                    {
                        // A user cancellation is treated as a failed cycle.
                        syncError = true;
                        // Sincronizzazione interrotta
                        percentuale = 100;
                        bgWorker.ReportProgress(percentuale, "Interruzione forzata - " + DateTime.Now.ToString(dtFormat));
                    }
                }
                else
                {
                    // Reached when CaricaDatiQuaderno returns false.
                    syncError = true;
                    // Sincronizzazione interrotta

                    percentuale = 100;
                    bgWorker.ReportProgress(percentuale, "Sincronizzazione fallita - " + DateTime.Now.ToString(dtFormat));
                }
            }
            catch (Exception exc)
            {
                syncError = true;
                bgWorker.ReportProgress(percentuale, "Errore durante la sincronizzazione: " + exc.Message);
                Program.logger.Error("Errore durante la sincronizzazione: " + exc.Message);
            }
        }

        /// <summary>
        /// On .NET Framework this attribute is what allows the AccessViolationException handler
        /// below to receive that exception at all.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]  // porta ad evitare il crash per disco corrotto e ioexceptions non gestite
        private void ControlloMediciFuoriSincro()
        {
            try
            {
                // Evento is reused for every appointment; each Get either assigns it or throws, so
                // no stale value reaches the update.
                Event Evento = null;
                // The counter and start time are passed by reference to ControlloQuota, so its
                // changes carry over from one request to the next.
                DateTime inizioElab = DateTime.Now;
                int conta = 0;
                DataSetUser.appucaleRow row = null;
                DataSetConfig.UtentiRow medicoConfig = null;

                Program.logger.Debug("Controllo appuntamenti medici non sincronizzati");
                // Only appunta rows whose controllo is blank or "D" are checked, and each is
                // matched to its sync row by db_xxcode.
                bgWorker.ReportProgress(percentuale++, "Controllo appuntamenti medici non sincronizzati - " + DateTime.Now.ToString(dtFormat));

                // controllo prima tutti i documenti di appuntamenti come: nuovi, da cancellare
                foreach (DataSetUser.appuntaRow appu in dataSetUser1.appunta.Where(x => string.IsNullOrEmpty(x.controllo.Trim()) || x.controllo.Trim() == "D"))
                {
                    // cerco appucale di questi appuntamenti
                    row = dataSetUser1.appucale.Where(x => x.db_xxcode == appu.db_xxcode).FirstOrDefault();
                    // se l'appuntamento esiste in sincronizzazione
                    if ((row != null) && (appu.db_apmedic != row.db_apmedic) && !string.IsNullOrEmpty(row.db_caidcal) && !string.IsNullOrEmpty(row.db_caid))
                    {
                        // se il medico di appuntamento non esiste più dai medici configurati, significa che è stato cambiato medico ed è quindi un fuori sincro
                        if (dataSetConfig1.Utenti.Where(x => x.attivo && x.medico == appu.db_apmedic).Count() <= 0)
                        {
                            // Reached only when the sync row has a Calendar id and event id, its
                            // medico differs from the appointment's, and the appointment's medico
                            // matches no active configured user.
                            Program.logger.Debug("Cancello appuntamento online: " + row.db_xxcode);
                            try
                            {

                                // The service is chosen from the medico stored in the sync row,
                                // whose calendar holds the event; this lookup ignores the attivo
                                // flag.
                                medicoConfig = dataSetConfig1.Utenti.Where(x => x.medico == row.db_apmedic).FirstOrDefault();
                                if (medicoConfig != null)
                                {
                                    // elimino i dati vecchi dal google calendar
                                    service = Utili.Google.GetService(medicoConfig.email);
                                    if (service == null)
                                    {
                                        Program.logger.Debug("Impossibile inizializzare il servizio google calendar api per l'email: " + medicoConfig.email);
                                        // The continue still runs the finally block, which
                                        // disposes the shared service.
                                        continue;
                                    }

                                    getRequest = service.Events.Get(row.db_caidcal.Trim(), row.db_caid.Trim());
                                    // Ids are trimmed because the stored values may carry padding.
                                    getRequest.TimeZone = Program.timeZone;

                                    ControlloQuota(ref conta, ref inizioElab);
                                    // Up to three attempts for the Get request.
                                    for (int i = 1; i <= 3; i++)
                                    {
                                        try
                                        {
                                            Evento = getRequest.Execute();
                                            break;
                                        }
                                        catch
                                        {
                                            // Waits 3, 6 and then 9 seconds; after the third
                                            // failure it rethrows, so the last wait still happens
                                            // before the error is raised.
                                            System.Threading.Thread.Sleep(3000 * i);
                                            if (i == 3)
                                                throw;
                                        }
                                    }
                                    if (Evento != null)
                                    {
                                        // An event already cancelled online is not updated again,
                                        // but its sync row is still deleted below.
                                        if (Evento.Status != "cancelled")
                                        {
                                            // The shared "pixel" property is set to SKIP at the
                                            // same time as the status change, so it goes out in
                                            // the same update.
                                            Evento.ExtendedProperties.Shared["pixel"] = "SKIP";
                                            Evento.Status = "cancelled";

                                            // The update is retried in the same way as the Get.
                                            updateReq = service.Events.Update(Evento, row.db_caidcal.Trim(), row.db_caid.Trim());
                                            ControlloQuota(ref conta, ref inizioElab);
                                            for (int i = 1; i <= 3; i++)
                                            {
                                                try
                                                {
                                                    Evento = updateReq.Execute();
                                                    break;
                                                }
                                                catch
                                                {
                                                    System.Threading.Thread.Sleep(3000 * i);
                                                    if (i == 3)
                                                        throw;
                                                }
                                            }

                                            Program.logger.Debug("Cancellato su calendar appuntamento medico non sincronizzato: " + Evento.Summary);
                                            // Counts events cancelled online for the cycle's
                                            // summary.
                                            apCancellatiOn++;

                                            // Medico 0 marks daily notes, which are logged without
                                            // doctor name or times.
                                            if (row.db_apmedic == 0)
                                            {
                                                dataSetLog1.LogSincro.AddLogSincroRow(
                                                    "Note giornaliere",
                                                    dataSetConfig1.Utenti.Where(x => x.medico == row.db_apmedic).FirstOrDefault().calendario,
                                                    "Cancellazione",
                                                    "Google",
                                                    "Note giornaliere",
                                                    row.db_apdata.ToString("dd/MM/yyyy"),
                                                    "", "",
                                                    row.db_casumma != row.db_note
                                                );
                                                bgWorker.ReportProgress(percentuale++, String.Format("Nota cancellata online: {0} ", row.db_apdata));
                                            }
                                            else
                                            {
                                                // First() throws when AGENDAMEDICI has no matching
                                                // code, and that exception is handled by the generic
                                                // catch. Times are formatted as "00.00" and any
                                                // comma is turned into a colon; for example, 9.3
                                                // gives "09,30" under a comma culture and then
                                                // "09:30".
                                                dataSetLog1.LogSincro.AddLogSincroRow(
                                                    dataSetConfigQuaderno1.AGENDAMEDICI.Where(x => x.db_code == row.db_apmedic).First().db_agmedesc,
                                                    dataSetConfig1.Utenti.Where(x => x.medico == row.db_apmedic).FirstOrDefault().calendario,
                                                    "Cancellazione",
                                                    "Google",
                                                    row.db_apdescr.Trim(),
                                                    row.db_apdata.ToString("dd/MM/yyyy"),
                                                    row.db_aporein.ToString("00.00").Replace(",", ":"),
                                                    row.db_aporeou.ToString("00.00").Replace(",", ":"),
                                                    row.db_casumma != row.db_note
                                                );
                                                bgWorker.ReportProgress(percentuale++, String.Format("Appuntamento cancellato online: {0} ({1})", row.db_apdescr.Trim(), row.db_apdata.ToString("dd/MM/yyyy")));
                                            }
                                        }
                                    }

                                    // Runs whether the event was cancelled now, was already
                                    // cancelled, or the Get returned null.
                                    CancellaRigaAppucale(row);
                                }
                                else
                                {
                                    Program.logger.Debug("Il medico non esiste nelle configurazioni della sincronizzazione: " + row.db_apmedic.ToString());
                                }
                            }
                            catch (Google.GoogleApiException gae)
                            {
                                // A 404 means the event no longer exists online, so the sync row
                                // is simply deleted; it is still counted in errCanc.
                                if (gae.Error != null && gae.Error.Code == 404)
                                {
                                    // appuntamento non trovato sul google calendar, semplicemente lo elimino dalla tabella d'appoggio
                                    errCanc++;
                                    Program.logger.Error("Errore Google Api: " + gae.Message);
                                    CancellaRigaAppucale(row);
                                }
                                else
                                {
                                    errCanc++;
                                    Program.logger.Error("Errore Google Api: " + gae.Message);
                                    // Other API errors keep the sync row and mark it KO with the
                                    // message, adding one to its retry counter.
                                    RipetiOperazioneAppucale(row, gae.Message);

                                    if (row.db_apmedic == 0)
                                    {
                                        bgWorker.ReportProgress(percentuale++, String.Format("Errore cancellazione nota online: {0} ", row.db_apdata));
                                    }
                                    else
                                    {
                                        bgWorker.ReportProgress(percentuale++, String.Format("Errore cancellazione appuntamento online: {0} ({1})", row.db_apdescr.Trim(), row.db_apdata.ToString("dd/MM/yyyy")));
                                    }
                                    // The raw API message is reported after the summary line.
                                    bgWorker.ReportProgress(percentuale, gae.Message); // NEW 11/07/2017
                                }
                            }
                            catch (AccessViolationException aviex)
                            {
                                // Unlike the other handlers, this one leaves the sync row
                                // untouched and only logs and reports. The logged query is
                                // whatever qry last held.
                                errCanc++;
                                Program.logger.Error("Errore DB: " + aviex.Message);
                                Program.logger.Error("Query: " + qry.ToString());
                                bgWorker.ReportProgress(percentuale, aviex.Message); // NEW 11/07/2017
                            }
                            catch (Exception exc)
                            {
                                // Any other error, including a failed retry rethrown from the
                                // loops, marks the row KO like a non-404 API error.
                                errCanc++;
                                Program.logger.Error("Errore: " + exc.Message);
                                Program.logger.Error("Query: " + qry.ToString());
                                RipetiOperazioneAppucale(row, exc.Message);
                                if (row.db_apmedic == 0)
                                {
                                    bgWorker.ReportProgress(percentuale++, String.Format("Errore cancellazione nota online: {0} ", row.db_apdata));
                                }
                                else
                                {
                                    bgWorker.ReportProgress(percentuale++, String.Format("Errore cancellazione appuntamento online: {0} ({1})", row.db_apdescr.Trim(), row.db_apdata.ToString("dd/MM/yyyy")));
                                }
                                bgWorker.ReportProgress(percentuale, exc.Message); // NEW 11/07/2017
                            }
                            finally
                            {
                                // The shared service field is disposed after each handled
                                // appointment, so the next one gets a new service from GetService.
                                service?.Dispose();
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Failures outside the per-appointment handler, such as in the query filters, end
                // the check with a report; the cycle still reports 100% afterwards.
                Program.logger.Error("Errore ControlloMediciFuoriSincro: " + exc.Message);
                bgWorker.ReportProgress(percentuale++, String.Format("Errore Controllo Medici Fuori Sincronizzazione: {0} - ", exc.Message) + DateTime.Now.ToString(dtFormat));
            }
        }

        /// <summary>
        /// Marks a sync row as failed. The flags are cleared in memory and in the table, the
        /// response becomes KO, the message is stored as the request text, and the attempt counter
        /// goes up by one.
        /// </summary>
        private void RipetiOperazioneAppucale(DataSetUser.appucaleRow row, string message)
        {
            row.db_operaqu = 0;
            row.db_operaca = 0;
            row.db_respons = "KO";

            qry = new StringBuilder("UPDATE appucale SET ");
            // The counter is capped at 999; for example, 5 becomes 6, while 998 and 999 both
            // become 999.
            qry.Append(" db_caseque  = " + (Convert.ToInt32(row.db_caseque + 1) > 999 ? 999 : Convert.ToInt32(row.db_caseque + 1)).ToString() + ",");
            qry.Append(" db_operaqu  = 0,");
            qry.Append(" db_operaca  = 0 ,");
            // With SQLite the message is bound as a parameter through the ? placeholder. Otherwise
            // it is placed inline after GUtils.SanificaPerDbf, inside single quotes.
            qry.Append(" db_request  = " + (Program.config.dbsqlite ? "?," : " '" + GUtils.SanificaPerDbf(message, 0) + "', "));
            qry.Append(" db_respons  = 'KO'");
            qry.Append(" WHERE db_xxcode = '" + row.db_xxcode + "' ; ");
            if (Program.config.dbsqlite)
            {
                // sqliteParams is a shared field, so it is cleared before the message is added as
                // its only entry; a null message is stored as an empty string.
                sqliteParams.Clear();
                sqliteParams.Add("@ex", message ?? "");
                SQLiteHelp.EseguiTransazione(Path.Combine(percorsoQuaderno, "USER", "appucale.db"), qry.ToString(), sqliteParams);
            }
            else
                GUtils.EseguiQuery(percorsoQuaderno + "USER", qry.ToString());
        }

        /// <summary>
        /// Clears the row's flags in memory and deletes the sync row from the table.
        /// </summary>
        private void CancellaRigaAppucale(DataSetUser.appucaleRow row)
        {
            // The flags are cleared on the in-memory row as well, since the row stays in
            // dataSetUser1 after the table row is gone.
            row.db_operaqu = 0;
            row.db_operaca = 0;

            qry = new StringBuilder("DELETE FROM appucale ");
            // The delete is keyed only on db_xxcode, so every table row sharing that code is
            // removed.
            qry.Append(" WHERE db_xxcode = '" + row.db_xxcode + "' ; ");
            if (Program.config.dbsqlite)
                SQLiteHelp.EseguiTransazione(Path.Combine(percorsoQuaderno, "USER", "appucale.db"), qry.ToString(), null);
            else
                GUtils.EseguiQuery(percorsoQuaderno + "USER", qry.ToString());
        }

        /// <summary>
        /// soloCa clears only db_operaca and soloQu clears only db_operaqu; with both false both
        /// are cleared, and with both true neither changes, but the row is still written back.
        /// </summary>
        private void AnnullaOperazioniAppucale(DataSetUser.appucaleRow row, bool soloCa = false, bool soloQu = false)
        {
            if (!soloQu)
                row.db_operaca = 0;
            if (!soloCa)
                row.db_operaqu = 0;
            ImpostoOperazioniAppucale(row);
        }

        /// <summary>
        /// Writes the row's current in-memory db_operaca and db_operaqu to the table row with the
        /// same db_xxcode, so the in-memory values must be set before this call.
        /// </summary>
        private void ImpostoOperazioniAppucale(DataSetUser.appucaleRow row)
        {
            qry = new StringBuilder("UPDATE appucale SET ");
            qry.Append(" db_operaca  = " + row.db_operaca.ToString() + " , ");
            qry.Append(" db_operaqu  = " + row.db_operaqu.ToString());
            qry.Append(" WHERE db_xxcode = '" + row.db_xxcode + "' ; ");
            if (Program.config.dbsqlite)
                SQLiteHelp.EseguiTransazione(Path.Combine(percorsoQuaderno, "USER", "appucale.db"), qry.ToString(), null);
            else
                GUtils.EseguiQuery(percorsoQuaderno + "USER", qry.ToString());
        }
    }
}
