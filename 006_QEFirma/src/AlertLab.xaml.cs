/*
 * Runs one remote signing-session operation chosen by the op string on a BackgroundWorker while
 * the window shows a status line: creating a session, uploading a document, downloading signed
 * documents or listing signed ones. When the window loads the worker starts. Worker_DoWork first
 * checks App.args through VerificaParametri, which also fills the private fields the chosen
 * operation reads, then builds an OpenApiClient and dispatches. Every failure ends up as text in
 * _error, which Worker_RunWorkerCompleted logs and shows before closing the window. Each operation
 * writes its result to pincode.pix under App.tempFolder when it succeeds.
 */
using CalbeVia;
using CalbeVia.Modelli;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace QEFirma
{
    /// <summary>
    /// Interaction logic for AlertLab.xaml
    /// </summary>
    public partial class AlertLab : System.Windows.Window
    {
        /*******************************************************************************************/
        //PER IL LAB
        bool isFirmato;
        /// <summary>
        /// Operation name. "pincode", "carico", "scarico" and "controllo" select both the status
        /// text and the work done; any other value does nothing, and the window closes without a
        /// message.
        /// </summary>
        private string _op;
        /// <summary>
        /// Empty means success. Any non-empty text set by a step is what the completion handler
        /// logs and shows.
        /// </summary>
        private string _error;
        /// <summary>
        /// Session pincode: returned by CreaSessioneLab for "pincode", and read from args[3] for
        /// "carico" and "scarico".
        /// </summary>
        private string _pincode;
        /// <summary>
        /// Customer code from args[3], used only when creating a session.
        /// </summary>
        private string _cliente;
        /// <summary>
        /// Output path from args[5], where each downloaded signed PDF is written.
        /// </summary>
        private string _percorsoOut;
        /// <summary>
        /// Job code from args[4]. Only remote documents whose Lavoro equals it are downloaded.
        /// </summary>
        private string _xxlavoro;
        /// <summary>
        /// Number of signature images fetched so far for the current document, reset to zero for
        /// each document.
        /// </summary>
        private int _indiceFirma;
        private BackgroundWorker worker;
        /// <summary>
        /// Upload description built from the arguments by VerificaParametri, used only by
        /// UploadDoc.
        /// </summary>
        private DocumentoLabConFile _doc;
        /// <summary>
        /// Created in Worker_DoWork only after the parameters pass their checks.
        /// </summary>
        private OpenApiClient _apiClient;
        /*******************************************************************************************/
        //INIZIO
        public AlertLab(string op)
        {
            InitializeComponent();
            //carico i parametri
            _op = op;
            // Starting empty means the completion handler treats the run as successful unless a
            // step sets a message.
            _error = "";
            //
            switch (op)
            {
                // This switch only sets the status text; the real dispatch on the same values
                // happens in Worker_DoWork.
                case "pincode":
                    txtDescr.Text = "sto creando la sessione per il cliente";
                    break;
                case "carico":
                    txtDescr.Text = "sto caricando i documenti sulla sessione";
                    break;
                case "scarico":
                    txtDescr.Text = "sto scaricando i documenti firmati";
                    break;
                case "controllo":
                    txtDescr.Text = "sto verificando i documenti firmati";
                    break;
            }
            //
            //inizializzo il worker per le operazioni in background
            worker = new BackgroundWorker();
            // The worker is created on the UI thread in the constructor, so RunWorkerCompleted
            // comes back on that thread, and the completion handler can show a message box and
            // close the window.
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
        }
        /****************************************************************************/
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Any exception from a step, including file access or number parsing, becomes _error
            // instead of ending the worker. A message a step set before throwing is then replaced
            // by the exception message.
            try
            {
                File.AppendAllText(App.fileLog, "Verifica parametri" + Environment.NewLine);
                //
                if (VerificaParametri())
                {
                    // Reached only when VerificaParametri returns true. Otherwise _error already
                    // holds the reason, or stays empty for an unknown operation.
                    _apiClient = new OpenApiClient(App.config.UrlApi, "API_USERNAME", "API_PASSWORD");
                    //
                    switch (_op)
                    {
                        case "pincode":
                            CreoSessione();
                            break;
                        case "carico":
                            UploadDoc();
                            break;
                        case "scarico":
                            FirmaDigitale();
                            break;
                        case "controllo":
                            ControlloFirmati();
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                _error = ex.Message;
            }
        }
        /**********************************************/
        private void ControlloFirmati()
        {
            // Lists the signed documents for the licence number rather than for a pincode.
            File.AppendAllText(App.fileLog, "Inizio richiesta lista firmati" + Environment.NewLine);
            //
            var lista = _apiClient.ListaFirmatiLab("1", App.quaderno.licenza);
            //
            File.AppendAllText(App.fileLog, string.Format("Trovati {0} file firmati", lista.Count) + Environment.NewLine);
            //
            var toret = "";
            //
            foreach (var p in lista.OrderBy(x => x.Pincode))
            {
                // Each line is "pincode;job", sorted by pincode; pincode 1234 with job AB gives
                // "1234;AB". An empty list writes an empty pincode.pix.
                toret += p.Pincode + ";" + p.Lavoro + Environment.NewLine;
            }
            //
            File.WriteAllText(Path.Combine(App.tempFolder, "pincode.pix"), toret);
        }
        /**********************************************************************/
        private void FirmaDigitale()
        {
            //
            int documentiConErrori = 0;
            //
            File.AppendAllText(App.fileLog, "Inizio firma documenti per il pincode: " + _pincode + Environment.NewLine);
            //
            _apiClient.ControlloSessioneLab("1", _pincode);
            //
            var lista = _apiClient.ListaFirmatiLab("1", _pincode);
            //
            File.AppendAllText(App.fileLog, string.Format("Trovati {0} file firmati", lista.Count) + Environment.NewLine);
            //
            foreach (var p in lista.Where(x => x.Lavoro == _xxlavoro))
            {
                //
                App.parametri = new Parametri();
                // A fresh Parametri for each document replaces the app-wide App.parametri, so
                // positions from an earlier document do not carry over. It receives the motive
                // text, the output path and the MD5 value reported by the server for this
                // document.
                App.parametri.motivo = "CONFORMITÀ\u0081";
                // Every matching document is written to the same _percorsoOut path.
                App.parametri.percorso = _percorsoOut;
                App.parametri.hash = p.HashMd5;
                //
                if (!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(App.parametri.percorso))))
                {
                    // The parent folder of the full output path is created if missing, so
                    // ScaricaLab can write the PDF there.
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(App.parametri.percorso)));
                }
                //
                File.AppendAllText(App.fileLog, "Scarico pdf in: " + App.parametri.percorso + Environment.NewLine);
                //
                if (_apiClient.ScaricaLab("1", p, App.parametri.percorso))
                {
                    // Posizioni is read in groups of five; empty segments such as a trailing ";"
                    // are dropped. "1;10;20;110;60;2;10;20;110;60" has 10 entries and gives 10 / 5
                    // = 2 positions. A leftover of fewer than five entries is ignored by the
                    // integer division.
                    var posizioni = p.Posizioni.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                    //li trovo per ogni pagina disponibile
                    for (int i = 0; i < posizioni.Length / 5; i++)
                    {
                        PosizioneFirma item = new PosizioneFirma();
                        //
                        item.dataFirma = p.DataFirma; ;
                        // The signing date and recipient come from the remote record and are
                        // copied into every position of the document.
                        item.nominativo = p.Destinatario;
                        // Entry 5*i is the page and the next four are left, top, right and bottom.
                        // In the example above, position i = 1 reads page 2 from index 5 and left
                        // 10 from index 6. Non-numeric text makes Convert.ToInt32 throw, which
                        // ends the whole run with that message.
                        item.pagina = Convert.ToInt32(posizioni[5 * i]);
                        item.sinistra = Convert.ToInt32(posizioni[1 + 5 * i]);
                        item.sopra = Convert.ToInt32(posizioni[2 + 5 * i]);
                        item.destra = Convert.ToInt32(posizioni[3 + 5 * i]);
                        item.sotto = Convert.ToInt32(posizioni[4 + 5 * i]);
                        //
                        App.parametri.firme.Add(item);
                    }
                    //
                    _indiceFirma = 0;
                    //
                    foreach (var item in App.parametri.firme)
                    {
                        // _indiceFirma advances only on success, so the png names follow the remote names
                        // "NomeFile-0.png", "NomeFile-1.png" and so on.
                        var filepng = String.Format("firma_{0}.png", _indiceFirma);
                        // The png is saved under App.currDir, while the remote name asked for is
                        // the PDF's NomeFile plus "-N.png".
                        var tempFile = Path.Combine(App.currDir, filepng);
                        //
                        File.AppendAllText(App.fileLog, "Scarico: " + filepng + Environment.NewLine);
                        //
                        item.firmato = _apiClient.ScaricaLab("1", new DocumentoLab()
                        {
                            SessioneId = p.SessioneId,
                            Lavoro = p.Lavoro,
                            NomeFile = p.NomeFile + "-" + _indiceFirma.ToString() + ".png",
                        }, tempFile);
                        //
                        if (item.firmato)
                        {
                            File.AppendAllText(App.fileLog, "Inizio digitale" + Environment.NewLine);
                            //
                            item.fileNamePng = filepng;
                            // The position, now carrying the local png name, is handed to
                            // pdfsealer.iniziadigitale.
                            pdfsealer.iniziadigitale(item);
                            //
                            _indiceFirma++;
                        }
                        else
                        {
                            //ci sono errori
                            documentiConErrori++;
                            //
                            File.AppendAllText(App.fileLog, "Una firma non è stata acquisita correttamente per il documento: " + App.parametri.percorso + Environment.NewLine);
                            //
                            break;
                        }
                    }
                    //
                    File.AppendAllText(App.fileLog, "Rimuovo i file temporanei" + Environment.NewLine);
                    //
                    foreach (var file in Directory.GetFiles(App.currDir, "*.png"))
                    {
                        // This deletes every png in App.currDir, not only the ones fetched here,
                        // and runs whether or not the signatures succeeded.
                        File.Delete(file);
                    }
                    //
                    if (App.parametri.firme.All(x => x.firmato))
                    {
                        //cancello il documento dopo aver firmato tutte le pagine
                        if (_apiClient.FinitoLab("1", p))
                        {
                            // FinitoLab runs only when every position is flagged signed. After a
                            // break the failing position's flag is false, so that document stays
                            // online. With no positions, All is true on the empty list and the
                            // document is finished with no images applied. FinitoLab's result
                            // changes only the log line.
                            File.AppendAllText(App.fileLog, "Firma completata correttamente: " + p.NomeFile + Environment.NewLine);
                        }
                        else
                        {
                            File.AppendAllText(App.fileLog, "Errore cancellazione documenti online: " + p.NomeFile + Environment.NewLine);
                        }

                    }
                }
                else
                {
                    // A failed PDF download counts the document as an error and skips its
                    // signatures.
                    File.AppendAllText(App.fileLog, "Fallito scaricamento file pdf del documento!" + Environment.NewLine);
                    //
                    documentiConErrori++;
                }
            }
            //
            if (documentiConErrori > 0)
            {
                // A failed PDF or signature download counts once per document; a failed FinitoLab
                // does not count. For two failing documents the message reads "Ci sono errori su 2
                // documenti…" and pincode.pix is not written. If no document matches the job, the
                // count is zero and the pincode is saved.
                _error = String.Format("Ci sono errori su {0} documenti, consultare il log per maggiori informazioni!", documentiConErrori);
            }
            else
            {
                //salva file di avverso
                File.WriteAllText(Path.Combine(App.tempFolder, "pincode.pix"), _pincode);
            }
        }
        /*********************************************************************/
        private void UploadDoc()
        {
            // Uploads _doc to the session named by _pincode. On success the pincode is written
            // back to pincode.pix; on failure the client's ErrorMessage goes into _error.
            File.AppendAllText(App.fileLog, "Inizio upload" + Environment.NewLine);
            //
            //carico su server
            if (_apiClient.CaricaDocLab("1", _doc, _pincode))
            {
                //salva file di avverso
                File.WriteAllText(Path.Combine(App.tempFolder, "pincode.pix"), _pincode);
                //
                File.AppendAllText(App.fileLog, "File caricato correttamente: " + _doc.Path + Environment.NewLine);
            }
            else
            {
                 _error = "Errore caricamento documento online: " + _apiClient.ErrorMessage;
            }
        }
        /*********************************************************************/
        private void CreoSessione()
        {
            // Asks the server for a session tied to the licence and the customer from args[3]. A
            // null or empty pincode counts as failure.
            File.AppendAllText(App.fileLog, "Creo sessione per licenza-cliente" +  Environment.NewLine);
            //
            _pincode = _apiClient.CreaSessioneLab("1", App.quaderno.licenza, _cliente);
            //
            if (string.IsNullOrEmpty(_pincode))
            {
                _error = "Errore creazione pincode! " + _apiClient.ErrorMessage + Environment.NewLine;
            }
            else
            {
                //salva file di avverso
                File.WriteAllText(Path.Combine(App.tempFolder, "pincode.pix"), _pincode);
            }
        }
        /*********************************************************************/
        private bool VerificaParametri()
        {
            // Returns true only from a branch whose checks all pass. Each failing check stores its
            // message in _error and falls through to return false. Indices count from 0, so a
            // length check against N guards args[N-1].
            bool toret = false;
            //
            //k n lic clic
            if (_op == "pincode")
            {
                // At least four arguments, so args[3] exists.
                if (App.args.Length < 4)
                {
                    _error = "Numero parametri errato!";
                }
                else if (string.IsNullOrEmpty(App.args[3]))
                {
                    _error = "Codice Cliente assente!";
                }
                else
                {
                    _cliente = App.args[3];
                    //
                    return true;
                }
            }
            //k n lic pin xx lav pdfout cod signid nome cod_fiscale paz crit
            else if (_op == "carico")
            {
                // Twelve arguments, so args[11], the PDF path, exists; that file must also be
                // present on disk.
                if (App.args.Length < 12)
                {
                    _error = "Numero parametri errato!";
                }
                else if (string.IsNullOrEmpty(App.args[3]))
                {
                    _error = "Pincode assente!";
                }
                else if (!File.Exists(App.args[11]))
                {
                    _error = "File assente!";
                }
                else 
                {
                    _pincode = App.args[3];
                    //
                    _doc = new DocumentoLabConFile();
                    //
                    _doc.Lavoro = App.args[4];
                    // The first 6 characters of args[5] are taken, or all of a shorter title. With
                    // title "REPORT X", licence 12 and job "ab", the name is "REPORT-12-AB.pdf".
                    _doc.NomeFile = App.args[5].Substring(0, Math.Min(6, App.args[5].Length)).Trim().ToUpper() + "-" + App.quaderno.licenza.ToString() + "-" + App.args[4].Trim().ToUpper() + ".pdf";
                    _doc.Titolo = App.args[5];
                    _doc.Dispositivo = App.args[6];
                    _doc.Paziente = App.args[7];
                    _doc.Mittente = App.args[8];
                    _doc.Destinatario = App.args[9];
                    _doc.Posizioni = App.args[10];
                    _doc.Path = App.args[11];
                    // The text passed to Helper.CalculateMD5 is licence plus job plus the built
                    // file name, not the file's content.
                    _doc.HashMd5 = Helper.CalculateMD5(App.quaderno.licenza.ToString() + _doc.Lavoro + _doc.NomeFile);
                    //
                    return true;
                }
            }
            //k n lic pin xx pdfout
            else if (_op == "scarico")
            {
                // Six arguments, so args[5], the output path, exists.
                if (App.args.Length < 6)
                {
                    _error = "Numero parametri errato!";
                }
                else if (string.IsNullOrEmpty(App.args[3]))
                {
                    _error = "Pincode assente!";
                }
                else if (string.IsNullOrEmpty(App.args[4]))
                {
                    _error = "Codice lavoro assente!";
                }
                else
                {
                    _pincode = App.args[3];
                    _xxlavoro = App.args[4];
                    _percorsoOut = App.args[5];
                    //
                    return true;
                }
            }
            //k n
            else if (_op == "controllo")
            {
                // Only three arguments are required, and none is read here, because the listing
                // uses App.quaderno.licenza.
                if (App.args.Length < 3)
                {
                    _error = "Numero parametri errato!";
                }
                else
                {
                    return true;
                }
            }
            //
            return toret;
        }
        /*******************************************************************************************/
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //
            worker.RunWorkerAsync();
        }
        /*******************************************************************************************/
        private void Close_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The window is minimized instead of closed, so the worker keeps running and the
            // window closes only when the work completes.
            WindowState = System.Windows.WindowState.Minimized;
        }
        /*************************************/
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            //operazioni di fine firma e ritorno del pdf
            //
            if (!string.IsNullOrEmpty(_error))
            {
                // The error is logged before it is shown. The window closes afterwards whether the
                // operation succeeded or not.
                File.AppendAllText(App.fileLog, "Errore: " + _error + Environment.NewLine);
                //
                MessageBox.Show(_error, App.errCaption, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
            //
            this.Close();
        }

    }//****************************
}//*******************************
