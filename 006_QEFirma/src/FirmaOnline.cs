/*
 * Sends the PDF to a signing service, waits for a paired tablet to sign it, then puts the returned
 * signature images into the PDF. The constructor builds the DocumentoConFile for the service from
 * App.parametri, shows the AlertWireless countdown window and fetches the device list. Avvia pairs
 * a device first when no guid is stored, then starts the worker. Worker_DoWork uploads, polls
 * until files come back, three minutes pass or the worker is cancelled, appends ID and attachment
 * images as new pages, and downloads one image per position for pdfsealer.iniziadigitale. Errors
 * travel in _error to Worker_RunWorkerCompleted, which cancels the upload or, after a device
 * change, restarts it.
 */
using CalbeVia;
using CalbeVia.Modelli;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Timers;
using System.Windows;
using itextsharp = iTextSharp;

namespace QEFirma
{
    public class FirmaOnline
    {
        AlertWireless info;
        SceltaDispositivo winSceltaDispo;
        OpenApiClient _apiClient;
        DocumentoConFile doc;
        bool firmato;
        BackgroundWorker worker;
        string _error;
        string dispositivo;
        string guid;
        bool resetting;
        /// <summary>
        /// Remaining time shown in the window: set to three minutes, lowered by one second on each
        /// timer tick and reset when the device changes.
        /// </summary>
        TimeSpan contatore;
        TimeSpan secondo = new TimeSpan(0, 0, 1);
        Timer timer;

        /// <summary>
        /// True when any file name returned by Pronto contains "[ALLEGATO"; false before any poll
        /// has returned names.
        /// </summary>
        bool ContieneAllegati { get { return this.nomiFileOnline != null ? this.nomiFileOnline.Where(x=> x.Contains("[ALLEGATO")).Count() > 0 : false ; } }
        string[] nomiFileOnline;

        List<CalbeVia.Modelli.Dispositivi> lista;
        public FirmaOnline()
        {
            _apiClient = new OpenApiClient(App.config.UrlApi, "<API_USER>", "<API_PASSWORD>");
            firmato = false;

            // The device file holds the device name on its first line and its guid on the second;
            // a file with fewer than two lines throws here.
            if (File.Exists(App.fileDispositivo))
            {
                string[] datiDispositivo = File.ReadAllLines(App.fileDispositivo);
                dispositivo = datiDispositivo[0];
                guid =  datiDispositivo[1];
            }
            doc = new DocumentoConFile();
            doc.Guid = guid;
            doc.AbilitaAllegati = true;
            doc.Motivo = App.parametri.motivo;
            doc.File = App.parametri.percorso;
            doc.NomeFile = System.IO.Path.GetFileName(doc.File);
            

            // The patient code is the name of the PDF's parent folder cut to six characters, e.g.
            // a folder named ABCDEFGH gives ABCDEF.
            doc.Codpaz =  System.IO.Directory.GetParent(doc.File).Name;
            if (doc.Codpaz.Length > 6)
            {
                doc.Codpaz = doc.Codpaz.Substring(0, 6);
            }
            // For files in a TEMP folder the code comes from the file name instead: in
            // report#123456.pdf the last '#' is at index 6, so the six characters from index 7 of
            // report#123456 give 123456. Fewer than six characters after the '#' make Substring
            // throw.
            if (doc.Codpaz.Trim().ToUpper() == "TEMP")
            {
                int posCodpaz = doc.NomeFile.LastIndexOf('#');
                if (posCodpaz >= 0)
                {
                    doc.Codpaz =  System.IO.Path.GetFileNameWithoutExtension(doc.NomeFile).Substring(posCodpaz + 1, 6);
                }
            }
            doc.Licenza =  App.quaderno.licenza;

            doc.Titolo = App.parametri.motivo;
            // One entry per signature position, joined with ';': Nominativi as "suffisso
            // nominativo", Posizioni as "pagina,sinistra,sopra,destra,sotto", so two positions
            // give e.g. "1,10,20,110,70;2,10,20,110,70".
            doc.Nominativi =  string.Join(";" , App.parametri.firme.Select(x=> x.suffisso + " " + x.nominativo).ToArray());
            doc.Posizioni =  string.Join(";" , App.parametri.firme.Select(x => x.pagina + "," + x.sinistra + "," + x.sopra + "," + x.destra + "," + x.sotto).ToArray());
            info = new AlertWireless(doc.Motivo, "", 
                string.Join(Environment.NewLine, App.parametri.firme.Select(x=> x.suffisso + Environment.NewLine + x.nominativo).ToArray() ));
            
            // The hash is built from licence, patient code and file name, and is also stored in
            // App.parametri.hash.
            doc.HashMd5 = Helper.CalculateMD5(App.quaderno.licenza + doc.Codpaz + doc.NomeFile);
            App.parametri.hash = doc.HashMd5;
            
            contatore = new TimeSpan(0, 3, 0);
            info.txtTempo.Text = contatore.ToString(@"mm\:ss");
            info.txtDispositivo.Text = dispositivo;
            info.btnAbort.Click += BtnAbort_Click;
            info.btnCambia.Click += BtnCambia_Click;
            InitBgWorker();

            info.Show();
            Application.Current.MainWindow = info;

            try
            {
                File.AppendAllText(App.fileLog, "Ricavo lista dispositivi" + Environment.NewLine );
                // A failed request is only logged and leaves lista null; the change-device button
                // is made visible only when more than one device comes back.
                lista = _apiClient.ListaDispositivi("1", App.quaderno.licenza);
                if(lista.Count > 1)
                {
                    info.btnCambia.Visibility = Visibility.Visible;
                }
            }
            catch(Exception ex)
            {
                File.AppendAllText(App.fileLog, "Errore richiesta lista dispositivi: " + ex.Message + Environment.NewLine );
            }
        }

        private void BtnCambia_Click(object sender, RoutedEventArgs e)
        {
            winSceltaDispo = new SceltaDispositivo(lista);
            if(winSceltaDispo.ShowDialog() == true)
            {
                // Choosing the device already in use does nothing. Otherwise the new guid and name
                // wait in fields while the worker is cancelled; the completion handler sees
                // resetting, cancels the upload and restarts it for the new device. Abort stays
                // disabled until that restart enables it again.
                if(doc.Guid != winSceltaDispo.dispositivoSel.Id)
                {
                    guid = winSceltaDispo.dispositivoSel.Id;
                    dispositivo = winSceltaDispo.dispositivoSel.Modello;
                    resetting = true;
                    worker.CancelAsync();
                    info.btnAbort.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Inizializza il worker della procedura di firma
        /// </summary>
        private void InitBgWorker()
        {
            worker = new BackgroundWorker();
            worker.WorkerSupportsCancellation = true;
            worker.WorkerReportsProgress = true;
            worker.ProgressChanged += Worker_ProgressChanged;
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
        }
        /// <summary>
        /// ReportProgress from the timer raises this on the UI thread, so the countdown text is
        /// only touched there.
        /// </summary>
        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            info.txtTempo.Text = contatore.ToString(@"mm\:ss");
        }
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // resetting is set only by a device change; the cancelled run has just left its
            // user-abort message in _error, which is cleared before the restart.
            if(resetting)
            {
                // The previous upload is cancelled on the service before the same doc is uploaded
                // again with the new guid; if that cancel fails the procedure ends.
                if(_apiClient.Annulla("1", doc))
                {
                    resetting = false;
                    doc.Guid = guid;
                    this.info.txtDispositivo.Text = dispositivo;
                    info.btnAbort.IsEnabled = true;
                    contatore = new TimeSpan(0, 3, 0);
                    _error = "";
                    worker.RunWorkerAsync();
                }
                else
                {
                    MessageBox.Show("Errore reset documento!", App.errCaption, MessageBoxButton.OK, MessageBoxImage.Warning);
                    info.Close();
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(_error))
                {
                    File.AppendAllText(App.fileLog, "Errore: " + _error + Environment.NewLine + "Annullo caricamento" + Environment.NewLine);
                    // Any run ending with an error, including timeout and user abort, cancels the
                    // upload on the service; the result of that call is not checked.
                    _apiClient.Annulla("1", doc);
                    MessageBox.Show(_error, App.errCaption, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                
                if(!string.IsNullOrEmpty(_apiClient.ErrorMessage))
                {
                    File.AppendAllText(App.fileLog, "Errore API: " + _apiClient.ErrorMessage + Environment.NewLine);
                }
                info.Close();
            }
            
        }
        /// <summary>
        /// Effettua la firma del documento, chiama i vari metodi di firmaonline in sequenza
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                File.AppendAllText(App.fileLog, string.Format("Carico documento online Licenza({0}) Codice({1}) NomeFile({2})" , doc.Licenza, doc.Codpaz, doc.NomeFile) + Environment.NewLine);
                if (_apiClient.Carica("1", doc))
                {
                    File.AppendAllText(App.fileLog, "Attendo firma" + Environment.NewLine);

                    

                    // cnt counts one-second sleeps, so the limit of 180 gives three minutes;
                    // Pronto is polled on every sixth pass, about every six seconds and at most 30
                    // times. The timer only drives the displayed countdown, not the exit.
                    // Cancellation is checked only in this loop, so abort and device change take
                    // effect during the wait.
                    int cnt = 0;
                    timer = new Timer(1000);
                    timer.AutoReset = true;
                    timer.Elapsed += Timer_Elapsed;
                    timer.Enabled = true;
                    while (!firmato  && cnt < 180 && !worker.CancellationPending)
                    {

                        System.Threading.Thread.Sleep(1000);
                        cnt++;
                        if (cnt % 6 == 0)
                        {
                            nomiFileOnline = _apiClient.Pronto("1", doc);
                            // Signed means the service returned at least one file name; the names
                            // are kept for the attachment check below.
                            firmato = nomiFileOnline != null && nomiFileOnline.Length > 0;
                        }

                    }
                    timer.Stop();
                    timer.Dispose();
                    File.AppendAllText(App.fileLog, "Fine attesa firmato: " + firmato.ToString() + Environment.NewLine);

                    if (firmato)
                    {
                        int cntFiles = 0;
                        // For the document title configured as App.docAutFirma, the ID image
                        // NomeFile-ID.png is downloaded and added as a new last page before any
                        // attachments.
                        if(doc.Titolo.Trim().Equals(App.docAutFirma, StringComparison.InvariantCultureIgnoreCase))
                        {   
                            string pathFileOutputIDCard = System.IO.Path.Combine(App.currDir,  "firma_ID.png");
                            this.AppendiFileAlPdf(doc.NomeFile + "-ID.png", pathFileOutputIDCard);
                        }
                        

                        if(this.ContieneAllegati)
                        {
                            // Each attachment is downloaded to allegato_0.png, allegato_1.png and
                            // so on, and added as one more last page in the order the service
                            // returned them.
                            foreach(var item in this.nomiFileOnline.Where(x=> x.Contains("[ALLEGATO")))
                            {
                                string pathOut = System.IO.Path.Combine(App.currDir,  "allegato_" + cntFiles + ".png" );
                                this.AppendiFileAlPdf(item, pathOut);
                                cntFiles++;

                            }
                        }

                        cntFiles = 0;
                        foreach (PosizioneFirma item in App.parametri.firme)
                        {
                            // Position i is downloaded as NomeFile-i.png into firma_i.png, so the
                            // service's images follow the order of App.parametri.firme. cntFiles
                            // is raised before the log line, so the log counts from 1.
                            string fileName = String.Format("firma_{0}.png", cntFiles);
                            string fileOut = System.IO.Path.Combine(App.currDir, fileName);
                            File.AppendAllText(App.fileLog, "Scarico: " +  fileName + Environment.NewLine);
                            item.firmato = _apiClient.Scarica("1", new CalbeVia.Modelli.Documento(){ Licenza = doc.Licenza, Codpaz = doc.Codpaz, NomeFile = doc.NomeFile + "-" + cntFiles + ".png"}, fileOut);
                            cntFiles++;
                            if(item.firmato)
                            {
                                File.AppendAllText(App.fileLog, "Inizio digitale " + cntFiles + Environment.NewLine);
                                item.fileNamePng = fileName;
                                pdfsealer.iniziadigitale(item);
                            } else {
                                // The first failed download stops the loop and leaves later
                                // positions unsigned, which also keeps Finito from being called
                                // below.
                                _error = "Una firma non è stata acquisita correttamente, si prega di ripetere la procedura, grazie!";
                                break;
                            }
                        }
                        File.AppendAllText(App.fileLog, "Rimuovo i file temporanei" + Environment.NewLine);
                        // Deletes every PNG directly in App.currDir, covering signature, ID and
                        // attachment downloads; the stamp in the CONFIG subfolder is not matched.
                        foreach (string item in Directory.GetFiles(App.currDir, "*.png"))
                        {
                            File.Delete(item);
                        }
                        // Finito is reported only when every position was downloaded; a failure
                        // there is logged but does not set _error.
                        if (App.parametri.firme.All(x => x.firmato))
                        {
                            if(!_apiClient.Finito("1", doc))
                            {
                                File.AppendAllText(App.fileLog, "Errore API Finito: " + _apiClient.ErrorMessage + Environment.NewLine);
                            }
                        }

                    } else {
                        if(worker.CancellationPending)
                        {
                            _error = "Processo di firma interrotto dall'utente!";
                        }else {
                            _error = "Processo di firma interrotto per timeout, sono passati 3 minuti!";
                        }
                    }
                } else {
                    _error = "Errore caricamento file!";
                    if(!string.IsNullOrEmpty(_apiClient.ErrorMessage))
                    {
                        _error += Environment.NewLine + _apiClient.ErrorMessage;
                    }
                }
            }
            catch(Exception ex)
            {
                // A failure inside the wait leaves the countdown timer running unless stopped here.
                if (timer != null)
                {
                    timer.Stop();
                    timer.Dispose();
                }
                // Any exception, including a failed download or PDF write in AppendiFileAlPdf,
                // ends the run with its message plus the API client's last error.
                _error = ex.Message + " " + _apiClient.ErrorMessage;
            }
        }
        
        /// <summary>
        /// Downloads one image from the service into fileDest and appends it to the PDF at
        /// App.parametri.percorso as a new last page. The PDF is written to a "[TEMP]"-prefixed
        /// copy in the same folder, which then replaces the original. A failed download throws, and
        /// PDF or IO errors are logged and rethrown, so the caller's catch ends the run.
        /// </summary>
        private void AppendiFileAlPdf (string nomeFile , string fileDest)
        {

            if (_apiClient.Scarica("1", new CalbeVia.Modelli.Documento(){ Licenza = doc.Licenza, Codpaz = doc.Codpaz, NomeFile = nomeFile}, fileDest))
            {
                string pdfName = System.IO.Path.GetFileName(App.parametri.percorso);
                string dirName = System.IO.Path.GetDirectoryName(App.parametri.percorso);
                string pathSrc = App.parametri.percorso;
                string pathDest = dirName + "\\[TEMP]" + pdfName;

                bool OpOk = false;
                try {
                    using (Stream inputPdfStream = new FileStream(pathSrc, FileMode.Open, FileAccess.Read, FileShare.Read))
                    using (Stream inputPngStream = new FileStream(fileDest, FileMode.Open, FileAccess.Read, FileShare.Read))
                    using (Stream outputPdfStream = new FileStream(pathDest, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        var reader = new itextsharp::text.pdf.PdfReader(inputPdfStream);
                        int totalPages = reader.NumberOfPages;

                        // The new page takes the size and rotation of page 1; the image is scaled,
                        // keeping its proportions, to fit 10 points less each way and placed 10
                        // points from the bottom-left corner, e.g. a 595 by 842 page allows at
                        // most 585 by 832.
                        itextsharp::text.Rectangle pageSize = reader.GetPageSizeWithRotation(1);
                        itextsharp::text.pdf.PdfStamper stamper = new itextsharp::text.pdf.PdfStamper(reader, outputPdfStream);
                        stamper.InsertPage(totalPages + 1, pageSize);
                        itextsharp::text.pdf.PdfContentByte content = stamper.GetOverContent(totalPages + 1);
                                
                        itextsharp::text.Image img = itextsharp::text.Image.GetInstance(inputPngStream);
                        img.ScaleToFit(pageSize.Width - 10, pageSize.Height - 10);

                        img.SetAbsolutePosition(10, 10);
                        content.AddImage(img);
                                
                        // Closing the stamper writes the finished PDF to outputPdfStream, so the
                        // streams must stay open until this call.
                        stamper.Close();

                    }

                    OpOk = true;
                }
                catch (itextsharp::text.DocumentException ex)
                {
                    File.AppendAllText(App.fileLog, "Errore aggiunta immagine ID: " + ex.Message + Environment.NewLine);
                    throw;
                }
                catch (IOException ex) {
                    File.AppendAllText(App.fileLog, "Errore aggiunta immagine ID: " + ex.Message + Environment.NewLine);
                    throw;
                }
                // The original is only deleted after the new file was fully written; a failed
                // download or write leaves the PDF untouched and stops the signing, so the server
                // is not told the job is done without it.
                if ( OpOk )
                {
                    File.Delete(App.parametri.percorso);
                    
                    if(File.Exists(pathDest))
                    {
                        File.Move(pathDest, App.parametri.percorso);
                    }
                }
            }
            else
            {
                throw new Exception("Errore scaricamento " + nomeFile);
            }
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Runs on a thread-pool thread every second; progress is reported only while the count
            // is not negative and the worker is running.
            this.contatore = contatore.Subtract(secondo);
            if(contatore.TotalSeconds >= 0 && worker.IsBusy)
            {
                worker.ReportProgress(1);
            }
        }

        private void BtnAbort_Click(object sender, RoutedEventArgs e)
        {
            // Cancellation is only a request: the worker stops at its next wait-loop check, and
            // Worker_RunWorkerCompleted then reports the abort.
            if(worker != null && worker.IsBusy)
            {
                worker.CancelAsync();
                info.btnAbort.IsEnabled = false;
            }
        }
        /// <summary>
        /// Avvia la procedura di firma
        /// </summary>
        public void Avvia()
        {
            // Without a stored guid the QRCode dialog is shown to pair a tablet, after which the
            // device file is read again. If it now holds a guid, doc.Guid is updated, since the
            // constructor copied the empty one; otherwise the window closes without uploading.
            if (String.IsNullOrEmpty(guid))
            {
                MessageBox.Show("Prima di firmare si deve associare un tablet a questo pc! Adesso aprirò la schermata di configurazione, inserisci un nome per identificare il dispositivo.", App.errCaption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                QRCode code = new QRCode();
                code.ShowDialog();
                if (File.Exists(App.fileDispositivo))
                {
                    string[] datiDispositivo = File.ReadAllLines(App.fileDispositivo);
                    guid =  datiDispositivo[1];
                }
                if(!string.IsNullOrEmpty(guid))
                {
                    doc.Guid = guid;
                    worker.RunWorkerAsync();
                }
                else
                {
                    info.Close();
                }

            }
            else
            {
                worker.RunWorkerAsync();
            }

        }
    }
}
