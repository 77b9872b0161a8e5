/*
 * Starts the signing application and routes it from the command line. It checks a time-based
 * unlock code in args[0], recreates the log and loads the configuration. It then uses args[1] to
 * pick a one-shot mode (lab alert, QR code, certificate selection or registration, logo) or to
 * sign the PDF named by args[1]. For a PDF it fills Parametri with the path, the reason and a list
 * of PosizioneFirma, taken either from the interactive EditorPdf or from groups of eight
 * arguments. It then hands off to online signing, stamp signing, or a tablet loop that signs one
 * position at a time. ControlloTipoFirma must run before signing because it sets the static mode
 * flags the later branches read, and the exit and unhandled-exception handlers delete the images
 * the run produced.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using System.Security.Principal;
using System.Windows.Threading;
using System.Windows.Interop;
using AxAcroPDFLib;

namespace QEFirma
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
        #region costanti e variabili
        /// <summary>
        /// Raw command line, stored statically; Application_Startup and RicavoPosizioniFirme index
        /// into it directly.
        /// </summary>
        public static String[] args;
        /// <summary>
        /// Only a bare file name until Application_Startup joins it to the executable's folder.
        /// </summary>
        public static string fileLog = "log.pix";
        public static string outputpdf;
        public static string fileConfig = "config.xml";
        public static string fileDispositivo = "disposit.pix";
        public static string fileHtml = "preview_firma.html";
        public static Boolean isHtml = false;
        internal const string infoCaption = "Quaderno Elettronico Firma";
        internal const string errCaption = "Quaderno Elettronico Firma Errore!";
        public static string password;
        /// <summary>
        /// When true the unlock-code check is skipped; it starts false and nothing in this class
        /// changes it.
        /// </summary>
        public static Boolean isSviluppo = false;
        public static Boolean horiz = false;
        public static Boolean A5 = false;
        /// <summary>
        /// FEA, FirmaOnline, FirmaTimbro and stepover are only ever set to true by
        /// ControlloTipoFirma from systable.pix, and they choose the signing branch later in
        /// Application_Startup.
        /// </summary>
        public static Boolean FEA = false;
        public static Boolean FirmaOnline = false;
        public static Boolean FirmaTimbro = false;
        public static Boolean stepover = false;
        public static string concate = "";
        public static string firmabase64 = "";
        /// <summary>
        /// Paths set during Application_Startup; they stay null if the run stops earlier, which is
        /// why the exit code tests currDir before using it.
        /// </summary>
        internal static string currDir, currExe, pathConfig, tempFolder, configFolder;
        internal static Parametri parametri;
        internal static Config config;
        internal static Boolean libNuove;
        internal static Boolean isLandscape;
        /// <summary>
        /// The numeric values match the model strings accepted from config.tipopad ("430", "530",
        /// "1031"); Nessuna is used for any other non-empty value.
        /// </summary>
        internal enum Tavolette { Nessuna = 0, Quattroetrenta = 430, Cinquetrenta = 530, Milletrentuno = 1031 };
        /// <summary>
        /// Keeps this default unless the tablet section overwrites it or STUUtils.RilevoModello is
        /// called on the path that detects the model.
        /// </summary>
        internal static Tavolette Tavoletta = Tavolette.Milletrentuno;
        internal static tPad Pad;
        internal static Quaderno quaderno = new Quaderno();
        /// <summary>
        /// Created lazily in the signing loop, the first time FEA is set, and then reused for later
        /// signatures.
        /// </summary>
        internal static NamirialSDK namirialSDK;
        internal const String docAutFirma = "CONSENSO ARCHIVIAZIONE SOSTITUTIVA";
        #endregion

        /// <summary>
        /// The order matters: the unlock code is checked before anything is written, the log and
        /// configuration exist before any mode runs, and the mode keywords are tested before
        /// args[1] is treated as a PDF path.
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            args = e.Args;
            if (args.Length == 0)
            {
                System.Windows.MessageBox.Show("Il programma non può essere lanciato senza parametri!", errCaption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                this.Shutdown();
                return;
            }

            // A wrong or unparsable code ends the run before the log file is touched.
            if (!isSviluppo && !ControlloCodiceSblocco(args[0]))
            {
                System.Windows.MessageBox.Show("Il codice di sblocco non è valido!", errCaption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                this.Shutdown();
                return;
            }

            currExe = Assembly.GetExecutingAssembly().Location;
            currDir = Path.GetDirectoryName(currExe);

            // GetFullPath resolves the "..\.." so TEMP and CONFIG sit two levels above the
            // executable; configFolder is what ControlloTipoFirma reads, while pathConfig and
            // fileDispositivo use the CONFIG folder beside the executable.
            tempFolder = Path.GetFullPath(Path.Combine(currDir, @"..\..\TEMP\"));
            configFolder = Path.GetFullPath(Path.Combine(currDir, @"..\..\CONFIG\"));

            fileLog = Path.Combine(currDir, fileLog);

            // The log is recreated on every run; WriteAllLines puts each argument on its own line
            // before the environment details are appended.
            if (File.Exists(fileLog))
            {
                File.Delete(fileLog);
            }
            File.WriteAllLines(fileLog, args);
            File.AppendAllText(fileLog, "Directory corrente: " + currDir + Environment.NewLine);
            File.AppendAllText(fileLog, "Utente loggato: " + Environment.UserName + Environment.NewLine);
            File.AppendAllText(fileLog, "Run as: " + WindowsIdentity.GetCurrent().Name + Environment.NewLine);
            libNuove = STUUtils.ControlloVersione();
            // Logs ">4" when STUUtils.ControlloVersione returned true and "3" otherwise; libNuove
            // later decides tablet detection and whether a preview window is shown.
            File.AppendAllText(fileLog, "Versione librerie wacom: " + (libNuove ? ">4" : "3") + Environment.NewLine);

            pathConfig = Path.Combine(currDir, "CONFIG", fileConfig);
            config = Config.CaricaConfigurazioni(pathConfig);
            fileDispositivo = Path.Combine(currDir, "CONFIG", fileDispositivo);

            // The configuration must pass this check before any mode runs; on failure the run
            // simply shuts down.
            if (!Helper.ControlloConfigQuaderno())
            {
                this.Shutdown();
                return;
            }


            // From here on args[1] is either a mode keyword or the PDF path; without it the run
            // stops at the missing-PDF message below.
            if (args.Length > 1 && args[1] == "lab")
            {
                // Lab mode needs args[2] to be one of four fixed words, and that word is passed on
                // to AlertLab.
                if (args.Length < 3 || (args[2] != "pincode" && args[2] != "carico" && args[2] != "scarico" && args[2] != "controllo"))
                {
                    System.Windows.MessageBox.Show("Il metodo passato per la firma non è corretto!", errCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                    this.Shutdown();
                    return;
                }
                // A failed check has already shown its message and called Shutdown, so returning
                // is enough.
                if (!ControlloTipoFirma()) return;
                AlertLab aw = new AlertLab(args[2]);
                aw.Show();
                // Returns without Shutdown so the application stays up while the lab window is
                // open; the QR code branch does the same.
                return;
            }

            if (args.Length > 1 && args[1] == "qrcode")
            {
                QRCode qr = new QRCode();
                qr.Show();
                return;
            }

            // The certificate and logo modes each do a single call and then end the application.
            if (args.Length > 1 && args[1] == "configcert")
            {
                CertUtils.SelezioneCertificato();
                this.Shutdown();
                return;
            }

            if (args.Length > 1 && args[1] == "cert")
            {
                pdfsealer.RegistraCertificato();
                this.Shutdown();
                return;
            }

            if (args.Length > 1 && args[1] == "logo")
            {
                STUUtils.VisualizzaLogo();
                this.Shutdown();
                return;
            }

            // The PDF path needs the signing-type flags too, so a missing systable.pix stops it
            // here.
            if (!ControlloTipoFirma()) return;

            parametri = new Parametri();

            #region controlligenerali
            // Here args[1] must name an existing file with a .pdf extension; ToLower makes the
            // match case-insensitive, so "A.PDF" is accepted.
            if (args.Length < 2 || String.IsNullOrEmpty(args[1]))
            {
                System.Windows.MessageBox.Show("Nessun pdf in ingresso specificato", errCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                this.Shutdown();
                return;
            }
            if (!File.Exists(args[1]) || Path.GetExtension(args[1]).ToLower() != ".pdf")
            {
                System.Windows.MessageBox.Show("Il file:\n" + args[1] + "\n da firmare non esiste o non è valido", errCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                this.Shutdown();
                return;
            }
            parametri.percorso = args[1];
            if (args.Length < 3 || String.IsNullOrEmpty(args[2]))
            {
                System.Windows.MessageBox.Show("Manca il motivo della firma", errCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                this.Shutdown();
                return;
            }
            parametri.motivo = args[2];
            #endregion

            // Interactive placement. Explicit shutdown mode keeps the application alive when the
            // editor dialog closes, so the run can go on to sign.
            if (args.Length > 6 && args[6] == "0")
            {
                System.Windows.Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;


                List<string> firmatari = new List<string>();
                // The signer names come from the same slots the eight-argument groups use:
                // args[3]/args[4] are the suffix and name of the first group (starting at 3), and
                // args[11]/args[12] those of the second group (starting at 11).
                if (!String.IsNullOrEmpty(args[4])) { firmatari.Add((args[3] != null ? (args[3] + " ") : "") + args[4]); }
                if (args.Length > 12 && !String.IsNullOrEmpty(args[12])) { firmatari.Add((args[11] != null ? (args[11] + " ") : "") + args[12]); }

                EditorPdf ep = new EditorPdf(firmatari.ToArray());
                Boolean? esito = ep.ShowDialog();
                // Only a true dialog result continues, with the editor's positions replacing
                // parametri.firme; in stepover mode the positions are written to a .fir file and
                // the run ends without signing.
                if (esito != null && (Boolean)esito)
                {
                    parametri.firme = ep.firme;
                    if (stepover)
                    {
                        ScrivoFileFir();
                        this.Shutdown();
                        return;                       
                    }
                }
                else
                {
                    this.Shutdown();
                    return;
                }
            }
            else
            {
                #region controllofirme
                // After the first three arguments the rest must form whole groups of eight; for
                // example 11 arguments give one signature, 19 give two, and 10 are rejected.
                // Exactly 3 arguments pass with no signatures, so the loop below does nothing.
                if ((args.Length - 3) % 8 != 0)
                {
                    System.Windows.MessageBox.Show("Il numero di parametri che identificano i campi di firma non sono corretti!", errCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                    this.Shutdown();
                    return;
                }

                // On failure RicavoPosizioniFirme has already shown the message and called
                // Shutdown.
                if (!RicavoPosizioniFirme())
                    return;
                #endregion
            }

            // Online signing is tested before stamp signing, so it wins if both flags are set;
            // both let the application end when their main window closes, and return leaves them
            // running.
            if (FirmaOnline)
            {
                System.Windows.Application.Current.ShutdownMode = ShutdownMode.OnMainWindowClose;

                FirmaOnline firOnline = new FirmaOnline();
                firOnline.Avvia();

                return;
            }

            if (FirmaTimbro)
            {
                System.Windows.Application.Current.ShutdownMode = ShutdownMode.OnMainWindowClose;

                FirmaConTimbro firTimbro = new FirmaConTimbro();
                firTimbro.Avvia();

                return;
            }

            // On the tablet path, dialogs opened and closed in the loop must not end the
            // application; it stops at the Shutdown at the end of this method.
            System.Windows.Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            #region controlllo tavoletta
            // A configured model string takes priority. With none configured, detection is used
            // only when not under RDP and with the newer libraries; otherwise the model defaults
            // to Cinquetrenta.
            if (!String.IsNullOrEmpty(config.tipopad))
            {
                switch (config.tipopad)
                {
                    case "1031":
                        Tavoletta = Tavolette.Milletrentuno;
                        break;
                    case "530":
                        Tavoletta = Tavolette.Cinquetrenta;
                        break;
                    case "430":
                        Tavoletta = Tavolette.Quattroetrenta;
                        break;
                    default:
                        Tavoletta = Tavolette.Nessuna;
                        break;
                }
            }
            else
            {
                if (!config.RDP && libNuove)
                {
                    STUUtils.RilevoModello();                    
                }
                else
                {
                    Tavoletta = Tavolette.Cinquetrenta;
                }
            }
            #endregion

            #region firme
            Primary prim = null;
            // Signatures are handled in argument order. Each iteration shows an Alert with the
            // reason and signer, plus a Primary window when indiceSchermoWacom is above 0, and
            // closes both before the next one.
            foreach (PosizioneFirma signature in parametri.firme)
            {
                Alert aw = new Alert(parametri.motivo, signature.suffisso, signature.nominativo);
                aw.Show();
                if (config.indiceSchermoWacom > 0)
                {
                    prim = new Primary();
                    prim.Show();
                }

                if (FEA && namirialSDK == null)
                {
                    namirialSDK = new NamirialSDK();
                    // If the SDK fails to start, no signature is tried and the run goes straight
                    // to the logo and shutdown.
                    if (!namirialSDK.init)
                    {
                        aw.Close();
                        break;
                    }
                }

                // Preview 1 always shows the preview window; preview 2 shows it with the older
                // libraries, with the 430 model, or under RDP. For example, preview 2 with new
                // libraries on a 1031 outside RDP skips the window.
                if (signature.preview == 1 || (signature.preview == 2 && (!libNuove || (libNuove && (Tavoletta == Tavolette.Quattroetrenta || config.RDP)))))
                {
                    #region accertamento video primario
                    // Starts from the first screen listed and switches to any non-primary screen
                    // whose working area extends further right, so the rightmost secondary screen
                    // wins if there is one.
                    System.Windows.Forms.Screen chosen = System.Windows.Forms.Screen.AllScreens[0];
                    foreach (var screen in Screen.AllScreens.Where(s => s.Primary == false))
                    {
                        if (screen.WorkingArea.Right > chosen.WorkingArea.Right)
                            chosen = screen;
                    }
                    #endregion

                    // The chosen screen's orientation picks the landscape window MainWindow or the
                    // portrait window MainVert.
                    isLandscape = chosen.Bounds.Width > chosen.Bounds.Height;

                    // The HTML preview is built when Adobe Reader is not detected or when the
                    // configuration forces it.
                    if (!Helper.CheckAdobeReader() || config.forceHtmlViewer)
                    {
                        Helper.GeneraHtml();
                    }
                    else
                    {
                        File.AppendAllText(fileLog, "Adobe reader rilevato" + Environment.NewLine);
                    }

                    Boolean? esito = null;
                    if (isLandscape)
                    {
                        esito = new MainWindow() { txtSuffisso = { Text = signature.suffisso }, txtNome = { Text = signature.nominativo } }.ShowDialog();
                    }
                    else
                    {
                        esito = new MainVert() { txtSuffisso = { Text = signature.suffisso }, txtNome = { Text = signature.nominativo } }.ShowDialog();
                    }

                    // The signature is started only when the preview dialog returns true;
                    // cancelling skips it.
                    if (esito != null && (Boolean)esito)
                    {
                        lanciafirma.iniziaFirma(signature, false);
                    }
                }
                else
                {
                    // The second argument is true only outside RDP, with preview 2, the newer
                    // libraries and the 530 model; for example, preview 2 on a 1031 passes false.
                    lanciafirma.iniziaFirma(signature, !config.RDP && signature.preview == 2 && libNuove && Tavoletta == Tavolette.Cinquetrenta);
                }
                aw.Close();

                if (prim != null)
                { prim.Close(); }

                // If this signature did not end up signed, the remaining ones are not attempted.
                if (!signature.firmato)
                { break; }
            }
            #endregion

            // The logo is shown unless running under RDP or CONFIG\nologo.pix exists.
            if (!config.RDP && !File.Exists(Path.Combine(currDir, "CONFIG", "nologo.pix"))) { STUUtils.VisualizzaLogo(); }
            this.Shutdown();
        }

        /// <summary>
        /// Writes a .fir file beside the PDF, overwriting any existing one, with one
        /// "sopra;sinistra;pagina" line per position; sopra 100, sinistra 50, pagina 2 gives
        /// "100;50;2".
        /// </summary>
        private void ScrivoFileFir()
        {
            String fileFir = Path.Combine(Path.GetDirectoryName(parametri.percorso), Path.GetFileNameWithoutExtension(parametri.percorso) + ".fir");

            String scrivi = "";
            foreach (PosizioneFirma posizione in parametri.firme)
            {
                scrivi += posizione.sopra.ToString() + ";" + posizione.sinistra.ToString() + ";" + posizione.pagina.ToString() + Environment.NewLine;
            }

            File.WriteAllText(fileFir, scrivi);
        }

        /// <summary>
        /// Controlla se la firma è a tavoletta o firma elettronica semplice
        /// </summary>
        private Boolean ControlloTipoFirma()
        {
            // Reads the first line of systable.pix: "1" sets stepover, "4" FEA and "5"
            // FirmaOnline, with whitespace trimmed. A fourth line of "0" also sets FirmaTimbro. An
            // empty file returns true with no flag set.
            if(File.Exists(Path.Combine(configFolder, "systable.pix")))
            {
                String[] sys = File.ReadAllLines(Path.Combine(configFolder, "systable.pix"));
                if (sys.Length > 0)
                {
                    if (sys[0].Trim() == "1")
                    {
                        stepover = true;
                    }

                    else if (sys[0].Trim() == "4")
                    {
                        FEA = true;
                    }
                    else if (sys[0].Trim() == "5")
                    {
                        FirmaOnline = true;
                    }
                }
  
                if(sys.Length > 3 && sys[3].Trim() == "0")
                {
                    FirmaTimbro = true;
                }
            }
            else
            {
                // A missing file shows the message, shuts down and returns false, so callers only
                // need to return.
                System.Windows.MessageBox.Show("Controlla la configurazione per la firma da Quaderno->Add-On->Configura->Firma Elettronica. File systable.pix assente!", errCaption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                this.Shutdown();
                return false;
            }                      
            return true;
        }

        /// <summary>
        /// Walks args from index 3 with a counter from 0 to 7 that fixes each field's meaning:
        /// suffix, signer name, preview type, page, left, top, right, bottom. Only the suffix may
        /// be empty. Any empty or non-numeric field shows a message, shuts down and returns false.
        /// </summary>
        private Boolean RicavoPosizioniFirme() 
        {
            PosizioneFirma pos = null;
            int conta = 0;
            for (int i = 3; i < args.Length; i++)
            {
                switch (conta)
                {
                    case 0:
                        pos = new PosizioneFirma();
                        pos.suffisso = args[i];
                        break;
                    case 1:
                        if (String.IsNullOrEmpty(args[i]))
                        {
                            System.Windows.MessageBox.Show("Manca il nome del firmatario", errCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                            this.Shutdown();
                            return false;
                        }
                        pos.nominativo = args[i];
                        break;
                    case 2:
                        if (String.IsNullOrEmpty(args[i]))
                        {
                            System.Windows.MessageBox.Show("Non è stato inserito il tipo di anteprima su cui apporre la firma", errCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                            this.Shutdown();
                            return false;
                        }
                        try
                        {
                            // Convert.ToInt32 throws on text like "abc" or on values outside
                            // Int32; the catch turns that into the message for this field.
                            pos.preview = Convert.ToInt32(args[i]);
                        }
                        catch (Exception exc)
                        {
                            System.Windows.MessageBox.Show("Parametro tipo di anteprima non valido " + exc.Message, errCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                            this.Shutdown();
                            return false;
                        }
                        break;
                    case 3:
                        if (String.IsNullOrEmpty(args[i]))
                        {
                            System.Windows.MessageBox.Show("Non è stato inserito il numero di pagina su cui apporre la firma", errCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                            this.Shutdown();
                            return false;
                        }
                        try
                        {
                            pos.pagina = Convert.ToInt32(args[i]);
                        }
                        catch (Exception exc)
                        {
                            System.Windows.MessageBox.Show("Parametro numero di pagina non valido " + exc.Message, errCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                            this.Shutdown();
                            return false;
                        }
                        break;
                    case 4:
                        if (String.IsNullOrEmpty(args[i]))
                        {
                            System.Windows.MessageBox.Show("Non è stato inserito la posizione sinistra su cui apporre la firma", errCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                            this.Shutdown();
                            return false;
                        }
                        try
                        {
                            pos.sinistra = Convert.ToInt32(args[i]);
                        }
                        catch (Exception exc)
                        {
                            System.Windows.MessageBox.Show("Posizione sinistra non valida " + exc.Message, errCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                            this.Shutdown();
                            return false;
                        }
                        break;
                    case 5:
                        if (String.IsNullOrEmpty(args[i]))
                        {
                            System.Windows.MessageBox.Show("Non è stato inserito la posizione sopra su cui apporre la firma", errCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                            this.Shutdown();
                            return false;
                        }
                        try
                        {
                            pos.sopra = Convert.ToInt32(args[i]);
                        }
                        catch (Exception exc)
                        {
                            System.Windows.MessageBox.Show("Posizione sopra non valida " + exc.Message, errCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                            this.Shutdown();
                            return false;
                        }
                        break;
                    case 6:
                        if (String.IsNullOrEmpty(args[i]))
                        {
                            System.Windows.MessageBox.Show("Non è stato inserito la posizione destra su cui apporre la firma", errCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                            this.Shutdown();
                            return false;
                        }
                        try
                        {
                            pos.destra = Convert.ToInt32(args[i]);
                        }
                        catch (Exception exc)
                        {
                            System.Windows.MessageBox.Show("Posizione destra non valida " + exc.Message, errCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                            this.Shutdown();
                            return false;
                        }
                        break;
                    case 7:
                        if (String.IsNullOrEmpty(args[i]))
                        {
                            System.Windows.MessageBox.Show("Non è stato inserito la posizione sotto su cui apporre la firma", errCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                            this.Shutdown();
                            return false;
                        }
                        try
                        {
                            pos.sotto = Convert.ToInt32(args[i]);
                        }
                        catch (Exception exc)
                        {
                            System.Windows.MessageBox.Show("Posizione sotto non valida " + exc.Message, errCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                            this.Shutdown();
                            return false;
                        }
                        break;
                }
                // A position is added only after its eighth field is read, then the counter
                // restarts; the modulo check in Application_Startup ensures no incomplete group is
                // left over.
                conta++;
                if (conta == 8)
                {
                    parametri.firme.Add(pos);
                    conta = 0;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs on every shutdown: logs, deletes generated images, and kills the process outright
        /// when CONFIG\nologo.pix exists.
        /// </summary>
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            File.AppendAllText(fileLog, "Svuoto immagini e chiudo"+ Environment.NewLine);
            SvuotaImmagini();
            if (!String.IsNullOrEmpty(currDir) && File.Exists(Path.Combine(currDir,"CONFIG","nologo.pix")))
            {
                Process.GetCurrentProcess().Kill();
            }
        }

        /// <summary>
        /// Deletes every .png in the executable's folder, plus the page thumbnails and HTML page
        /// images in TEMP. The first exception stops the remaining deletions and is reported in a
        /// message box.
        /// </summary>
        private void SvuotaImmagini()
        {
            try
            {
                if (!String.IsNullOrEmpty(currDir) && Directory.Exists(currDir))
                {
                    foreach (string delfile in Directory.GetFiles(currDir, "*.png"))
                    {
                        File.Delete(delfile);
                    }
                }
                if (!String.IsNullOrEmpty(tempFolder) && Directory.Exists(tempFolder))
                {
                    foreach (string delfile in Directory.GetFiles(tempFolder, "firma_thumb_page_*.png"))
                    {
                        File.Delete(delfile);
                    }
                    foreach (string delfile in Directory.GetFiles(tempFolder, "html_page_*.jpeg"))
                    {
                        File.Delete(delfile);
                    }
                }
                if (isHtml)
                {
                    File.Delete(fileHtml);
                }
            }
            catch (Exception exc)
            {
                System.Windows.MessageBox.Show("Eccezione Cancellazione Immagini! " + exc.Message, errCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Any exception not caught on the UI thread ends the run after the message and the image
        /// cleanup.
        /// </summary>
        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            System.Windows.MessageBox.Show("Eccezione imprevista! " + e.Exception.Message, errCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
            SvuotaImmagini();
            this.Shutdown();
        }

        /// <summary>
        /// Builds a number from the current date in "dMMyyyy" form followed by the seconds since
        /// midnight, unpadded. The passed code is parsed as UInt64, and anything unparsable counts
        /// as 0. If the built number is N, codes from N-59 to N+59 are accepted, while N-60 and
        /// N+60 are rejected.
        /// </summary>
        private Boolean ControlloCodiceSblocco(String codice)
        {
            DateTime now = DateTime.Now;
            int now_sec = now.Hour * 3600 + now.Minute * 60 + now.Second;
            UInt64 code = UInt64.Parse(now.ToString("dMMyyyy") + now_sec.ToString());
            UInt64 code_passed = 0;
            UInt64.TryParse(codice, out code_passed);

            if ((code - 60 < code_passed) && (code_passed < code + 60))
                return true;
            return false;
        }
    }
}
