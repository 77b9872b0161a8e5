/*
 * Gathers helpers that work on the shared static state in App. STUUtils probes a Wacom STU pad,
 * records the model in App.Tavoletta and App.Pad, and shows a logo on the pad. Helper reads and
 * writes registry settings for the embedded browser and Adobe Reader, renders the PDF into page
 * images and an HTML page, and locates the installation and its company code in App.quaderno.
 * XmlUtils serializes objects such as Config to XML files and reads them back. Many methods log to
 * App.fileLog and turn exceptions into a false or default result. ControlloConfAzienda reads the
 * pathServer that ControlloConfRete sets, so the two run in that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace QEFirma
{
    #region funzioni comuni

    /// <summary>
    /// Drives the pad through two libraries: FlWizCOMLib's WizCtl, and wgssSTU for a direct serial
    /// or USB connection when App.config.RDP is set.
    /// </summary>
    internal static class STUUtils
    {
        #region funzioni comuni

        /// <summary>
        /// Connects through WizCtl, classifies the pad by its reported width, sets App.Tavoletta
        /// and, for a known model, App.Pad, then disconnects. The result is true whenever the pad
        /// connected, even if its width matched no supported model, so callers also need
        /// App.Tavoletta. An exception raised before the pad is marked connected, including a
        /// FileNotFoundException for missing SDK files, is logged and leaves the result false.
        /// </summary>
        internal static bool RilevoModello()
        {
            bool connesso = false;
            try
            {
                System.IO.File.AppendAllText(App.fileLog, "Verifico Presenza di una tavoletta STU" + Environment.NewLine);

                FlWizCOMLib.WizCtl wizard = new FlWizCOMLib.WizCtl();

                // The licence is assigned only when App.libNuove is set, and before PadConnect.
                if (App.libNuove)
                {
                    wizard.Licence = "<WACOM_SIGNATURE_SDK_LICENCE>";
                }

                if (wizard.PadConnect())
                {
                    Console.WriteLine("Pad detected: " + wizard.PadWidth.ToString() + " x " + wizard.PadHeight.ToString());

                    // Width 320 is treated as the STU-430 family and width 800 as the
                    // STU-520/530/540 family. The tPad arguments are, in order, signatureLineY,
                    // whoY, whyY, the text, button and signature-line font sizes, and buttonWidth;
                    // for example, the 800-wide pad gets 300, 360 and 390 for the three y
                    // positions.
                    if (wizard.PadWidth == 320)
                    {
                        System.IO.File.AppendAllText(App.fileLog, "Rilevato modello 430 " + Environment.NewLine);
                        App.Tavoletta = App.Tavolette.Quattroetrenta;

                        App.Pad = new tPad("STU-430 or ePad", 100, 130, 150, 10, 12, 16, 110);
                    }
                    else if (wizard.PadWidth == 800)
                    {
                        System.IO.File.AppendAllText(App.fileLog, "Rilevato modello 530-540 " + Environment.NewLine);
                        App.Tavoletta = App.Tavolette.Cinquetrenta;

                        App.Pad = new tPad("STU-520 or STU-530 or STU-540", 300, 360, 390, 16, 22, 32, 110);
                    }
                    else
                    {
                        // Any other width sets only App.Tavoletta to Nessuna and leaves App.Pad as
                        // it was.
                        System.IO.File.AppendAllText(App.fileLog, "Modello non compatibile " + Environment.NewLine);
                        App.Tavoletta = App.Tavolette.Nessuna;
                    }

                    // The flag is set before Reset, Display and PadDisconnect, so if one of those
                    // throws, the error is logged and true is still returned.
                    connesso = true;
                    wizard.Reset();
                    wizard.Display();
                    wizard.PadDisconnect();
                }
                else
                {
                    System.IO.File.AppendAllText(App.fileLog, "Impossibile connettersi al tablet STU" + Environment.NewLine);
                }
            }
            catch (System.IO.FileNotFoundException ex)
            {
                System.IO.File.AppendAllText(App.fileLog, "Impossibile inizializzare i driver Wacom - assicurati che le librerie Signature SDK e i componenti .NET siano stati installati. " + ex.Message + Environment.NewLine);
            }
            catch (System.Exception ex)
            {
                System.IO.File.AppendAllText(App.fileLog, "Impossibile inizializzare il tablet: " + ex.Message + Environment.NewLine);
            }
            return connesso;
        }

        /// <summary>
        /// Shows a logo on the pad, using Risorse\logo_studio.png if it exists and Risorse\logo.png
        /// otherwise. With App.config.RDP it talks to the tablet through wgssSTU, over USB when
        /// RemoteFX is set and over the configured COM port and baud rate otherwise. Without RDP it
        /// works only when App.libNuove is set, goes through WizCtl, and shows the logo only on an
        /// 800-wide pad. Errors are logged rather than passed to the caller.
        /// </summary>
        internal static void VisualizzaLogo()
        {
            try
            {
                if (App.config.RDP)
                {
                    wgssSTU.Tablet tablet = new wgssSTU.Tablet();
                    wgssSTU.ProtocolHelper protocolHelper = new wgssSTU.ProtocolHelper();
                    wgssSTU.IUsbDevice iUsbDevice = null;

                    if (App.config.RemoteFX)
                    {
                        wgssSTU.UsbDevices usbDevices = new wgssSTU.UsbDevices();
                        // With RemoteFX the first enumerated USB device is used; when none is
                        // found, the exception thrown here is logged by the outer catch.
                        if (usbDevices.Count == 0)
                        {
                            throw new Exception("Nessuna Tavoletta Wacom STU rilevata!");
                        }
                        iUsbDevice = usbDevices[0];
                    }
                    wgssSTU.IErrorCode errorCode;

                    if (App.config.RemoteFX)
                    {
                        errorCode = tablet.usbConnect(iUsbDevice, true);
                    }
                    else
                    {
                        // On the serial path iUsbDevice stays null. The baud rate from config is
                        // cast to uint.
                        errorCode = tablet.serialConnect(App.config.com, (uint)App.config.baud, true);
                    }

                    // The code treats errorCode.value 0 as a successful connection; any other
                    // value is thrown with the library's message and logged by the outer catch.
                    if (errorCode.value == 0)
                    {
                        wgssSTU.ICapability capability = tablet.getCapability();
                        tablet.getInformation();
                        // The blank screen-sized bitmap is replaced by the logo file when either
                        // file exists. When neither exists, the tablet is disconnected before the
                        // exception is thrown.
                        System.Drawing.Image orig = new System.Drawing.Bitmap((int)capability.screenWidth, (int)capability.screenHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                        if (File.Exists(App.currDir + "\\Risorse\\logo_studio.png"))
                        {
                            orig = System.Drawing.Image.FromFile(App.currDir + "\\Risorse\\logo_studio.png");
                        }
                        else if (File.Exists(App.currDir + "\\Risorse\\logo.png"))
                        {
                            orig = System.Drawing.Image.FromFile(App.currDir + "\\Risorse\\logo.png");
                        }
                        else
                        {
                            tablet.disconnect();
                            throw new Exception("Immagine logo non presente!");
                        }

                        MemoryStream memoryStream = new MemoryStream();
                        orig.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                        // The image is encoded as PNG and passed to flattenColor24 with the pad's
                        // screen width and height; writeImage then sends those bytes to the
                        // tablet.
                        byte[] imageData = (byte[])protocolHelper.flattenColor24(memoryStream.ToArray(), capability.screenWidth, capability.screenHeight);
                        tablet.writeImage(4, imageData);
                        protocolHelper = null;
                        memoryStream.Dispose();
                        tablet.disconnect();
                        tablet = null;
                    }
                    else
                    {
                        throw new Exception(errorCode.message);
                    }
                }
                else
                {
                    // Without RDP nothing is shown unless App.libNuove is set.
                    if (!App.libNuove) return;

                    System.IO.File.AppendAllText(App.fileLog, "Visualizzo logo alla fine" + Environment.NewLine);
                    FlWizCOMLib.WizCtl wizard = new FlWizCOMLib.WizCtl();

                    if (App.libNuove)
                    {
                        wizard.Licence = "<WACOM_SIGNATURE_SDK_LICENCE>";
                    }

                    if (wizard.PadConnect())
                    {
                        Console.WriteLine("Pad detected: " + wizard.PadWidth.ToString() + " x " + wizard.PadHeight.ToString());

                        // This check also overwrites App.Tavoletta, so a 320-wide pad is recorded
                        // as Nessuna after this call, whatever RilevoModello set earlier.
                        if (wizard.PadWidth == 800)
                        {
                            System.IO.File.AppendAllText(App.fileLog, "Rilevato modello 530-540 " + Environment.NewLine);
                            App.Tavoletta = App.Tavolette.Cinquetrenta;
                        }
                        else
                        {
                            System.IO.File.AppendAllText(App.fileLog, "Modello non compatibile " + Environment.NewLine);
                            App.Tavoletta = App.Tavolette.Nessuna;
                        }

                        if (App.Tavoletta == App.Tavolette.Cinquetrenta)
                        {
                            try
                            {
                                // On success the pad is left connected with the logo displayed;
                                // Reset and PadDisconnect are called only when showing the logo
                                // throws. With neither logo file present, nothing is drawn.
                                if (File.Exists(App.currDir + "\\Risorse\\logo_studio.png"))
                                {
                                    wizard.Reset();
                                    ((FlWizCOMLib.IWizCtl2)wizard).AddObject(FlWizCOMLib.ObjectType.ObjectImage, "Image", "center", "middle", App.currDir + "\\Risorse\\logo_studio.png", null);
                                    wizard.Display();
                                }
                                else if (File.Exists(App.currDir + "\\Risorse\\logo.png"))
                                {
                                    wizard.Reset();
                                    ((FlWizCOMLib.IWizCtl2)wizard).AddObject(FlWizCOMLib.ObjectType.ObjectImage, "Image", "center", "middle", App.currDir + "\\Risorse\\logo.png", null);
                                    wizard.Display();
                                }
                            }
                            catch (Exception ex)
                            {
                                // The display error is logged first, then the pad is reset and
                                // released; a failure during that cleanup gets its own log line,
                                // so it does not replace the first message.
                                System.IO.File.AppendAllText(App.fileLog, "Errore nella visualizzazione del logo: " + ex.Message + Environment.NewLine);
                                try
                                {
                                    if (wizard != null)
                                    {
                                        wizard.Reset();
                                        wizard.PadDisconnect();
                                    }
                                }
                                catch (Exception e)
                                {
                                    System.IO.File.AppendAllText(App.fileLog, "Disconnessione non riuscita: " + e.Message + Environment.NewLine);
                                }
                            }
                        }
                    }
                    else
                    {
                        System.IO.File.AppendAllText(App.fileLog, "Impossibile connettersi al tablet" + Environment.NewLine);
                    }
                }
            }
            catch (System.IO.FileNotFoundException e)
            {
                // A FileNotFoundException, for example when the library's assemblies cannot be
                // loaded, is logged with an installation hint; any other exception is logged with
                // its bare message.
                string str = "Impossibile inizializzare la libreria Wacom Signature Control - assicurati che i componenti siano installati.  Ulteriori informazioni:\n\n" + e.Message;
                System.IO.File.AppendAllText(App.fileLog, str + Environment.NewLine);
            }
            catch (Exception e)
            {
                System.IO.File.AppendAllText(App.fileLog, e.Message + Environment.NewLine);
            }
        }

        /// <summary>
        /// True only when the InprocServer32 default value under the given CLSID names a DLL that
        /// exists and whose product major version is above 3. For example, a DLL at version 4.x
        /// gives true and one at 3.x gives false. If a registry key is missing, OpenSubKey returns
        /// null and the chained call throws; that exception is logged and the result stays false.
        /// </summary>
        internal static bool ControlloVersione()
        {
            bool siDrivers = false;
            try
            {
                if (Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("CLSID\\{963B1D81-38B8-492E-ACBE-74801D009E9E}").OpenSubKey("InprocServer32").GetValue("").ToString() is string percorsoDll && (System.IO.File.Exists(percorsoDll) && System.Diagnostics.FileVersionInfo.GetVersionInfo(percorsoDll).ProductMajorPart > 3)) siDrivers = true;
            }
            catch (Exception e)
            {
                System.IO.File.AppendAllText(App.fileLog, "Errore recupero versione librerie Florentis: " + e.Message + Environment.NewLine);
            }

            return siDrivers;
        }

        #endregion

    }

    /// <summary>
    /// Screen layout for one pad model: the vertical positions signatureLineY, whoY and whyY, the
    /// button width, and three Verdana fonts of the given sizes.
    /// </summary>
    class tPad
    {
        public string Model;
        public stdole.IFontDisp TextFont;
        public stdole.IFontDisp ButtonFont;
        public stdole.IFontDisp SigLineFont;
        public int signatureLineY;
        public int whoY;
        public int whyY;
        public int buttonWidth;

        private string padFont = "Verdana";

        internal tPad(string model, int signatureLineY, int whoY, int whyY, int textFontSize, int buttonFontSize, int signLineSize, int buttonWidth)
        {
            this.Model = model;
            this.signatureLineY = signatureLineY;
            this.whoY = whoY;
            this.whyY = whyY;
            this.buttonWidth = buttonWidth;

            this.TextFont = this.SetFontProperties(padFont, textFontSize);
            this.ButtonFont = this.SetFontProperties(padFont, buttonFontSize);
            this.SigLineFont = this.SetFontProperties(padFont, signLineSize);
        }

        /// <summary>
        /// Creates an OLE StdFont and sets its face and point size through its IFontDisp interface.
        /// </summary>
        private stdole.IFontDisp SetFontProperties(string fontName, int fontSize)
        {
            stdole.IFontDisp pfont = (stdole.IFontDisp)new stdole.StdFontClass();
            pfont.Name = fontName;
            pfont.Size = fontSize;
            return pfont;
        }
    }

    class Vertice
    {
        public float X { get; set; }
        public float Y { get; set; }

        public Vertice(float x, float y)
        {
            X = x;
            Y = y;
        }
    }

    /// <summary>
    /// Registry probes for the browser emulation setting and Adobe Reader, PDF page rendering to
    /// images and HTML, installation-path discovery and small conversion utilities. A registry
    /// access denied for lack of permission is logged with the same message in each method, and the
    /// method returns its default result.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// On a 64-bit system this reads the Wow6432Node key, which is the 32-bit view of SOFTWARE.
        /// </summary>
        private static string InternetExplorerRootKey
        {
            get
            {
                return Environment.Is64BitOperatingSystem
                    ? @"SOFTWARE\\Wow6432Node\\Microsoft\\Internet Explorer"
                    : @"SOFTWARE\\Microsoft\\Internet Explorer";
            }
        }

        /// <summary>
        /// Evaluated once, when the class is initialised. The get and set methods open it under
        /// HKEY_CURRENT_USER, so the emulation setting applies to the current user only.
        /// </summary>
        private static string BrowserEmulationKey = InternetExplorerRootKey + @"\Main\FeatureControl\FEATURE_BROWSER_EMULATION";


        /// <summary>
        /// Get the major Internet Explorer version number.
        /// </summary>
        /// <returns>IE major version number.</returns>
        public static int GetInternetExplorerMajorVersion()
        {
            int result = 0;

            try
            {
                Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(InternetExplorerRootKey);

                if (rk != null)
                {
                    // The svcVersion takes priority over version. 
                    // When fixes are required, for example going from IE 11.0.9 to 11.0.10, only the svcVersion is updated.
                    object svcVersion = rk.GetValue("svcVersion", null) ?? rk.GetValue("Version", null);

                    if (svcVersion != null)
                    {
                        string version = svcVersion.ToString();
                        // Only the part before the first dot is parsed, so a value like "11.0.x"
                        // gives 11.
                        int separator = version.IndexOf('.');

                        // A value with no dot, or whose leading part is not a number, leaves the
                        // result at 0; SetBrowserEmulationVersion() maps that to Version7.
                        if (separator != -1)
                        {
                            int.TryParse(version.Substring(0, separator), out result);
                        }
                    }
                }
            }
            catch (System.Security.SecurityException )
            {
                System.IO.File.AppendAllText(App.fileLog, "L'utente non ha i permessi per leggere dal registro di Windows" + Environment.NewLine);
            }
            catch (UnauthorizedAccessException )
            {
                System.IO.File.AppendAllText(App.fileLog, "L'utente non ha i permessi per leggere dal registro di Windows" + Environment.NewLine);
            }
            catch (Exception ex)
            {
                System.IO.File.AppendAllText(App.fileLog, "Errore: " + ex.Message + Environment.NewLine);
            }

            return result;
        }

        /// <summary>
        /// Get the Browser Emulation Version
        /// </summary>
        public static BrowserEmulationVersion GetBrowserEmulationVersion()
        {
            BrowserEmulationVersion result = BrowserEmulationVersion.Default;

            try
            {
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(BrowserEmulationKey, writable: true);
                if (key != null)
                {
                    // The value is keyed by the executable's file name, taken from the first
                    // command-line argument, which is the name the browser emulation feature looks
                    // up.
                    string programName = System.IO.Path.GetFileName(Environment.GetCommandLineArgs()[0]);
                    object value = key.GetValue(programName, null);

                    if (null != value)
                    {
                        // The stored DWORD is cast straight to the enum, so a number that is not
                        // one of its members comes back as that raw value.
                        result = (BrowserEmulationVersion)Convert.ToInt32(value);
                    }
                }
            }
            catch (System.Security.SecurityException )
            {
                System.IO.File.AppendAllText(App.fileLog, "L'utente non ha i permessi per leggere dal registro di Windows" + Environment.NewLine);
            }
            catch (UnauthorizedAccessException )
            {
                System.IO.File.AppendAllText(App.fileLog, "L'utente non ha i permessi per leggere dal registro di Windows" + Environment.NewLine);
            }
            catch (Exception ex)
            {
                System.IO.File.AppendAllText(App.fileLog, "Errore: " + ex.Message + Environment.NewLine);
            }

            return result;
        }


        /// <summary>
        /// Set the desired Browser Emulation version.
        /// </summary>
        /// <param name="browserEmulationVersion">Desired browser emulation version.</param>
        /// <returns>True if the change was successful, otherwise false.</returns>
        public static bool SetBrowserEmulationVersion(BrowserEmulationVersion browserEmulationVersion)
        {
            bool result = false;
            try
            {
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(BrowserEmulationKey, writable: true);

                // The key is opened, not created; if it is absent, nothing is written and false is
                // returned.
                if (key != null)
                {
                    string programName = System.IO.Path.GetFileName(Environment.GetCommandLineArgs()[0]);

                    // Default is stored by removing the value, so GetBrowserEmulationVersion then
                    // falls back to Default too.
                    if (browserEmulationVersion != BrowserEmulationVersion.Default)
                    {
                        // if it's a valid value, update or create the value
                        key.SetValue(programName, (int)browserEmulationVersion, Microsoft.Win32.RegistryValueKind.DWord);
                    }
                    else
                    {
                        // otherwise, remove the existing value
                        key.DeleteValue(programName, throwOnMissingValue: false);
                    }
                    // The result is true once the write or delete has gone through, whichever
                    // branch ran.
                    System.IO.File.AppendAllText(App.fileLog, "Impostata versione web browser: " +browserEmulationVersion.ToString() + Environment.NewLine);
                    result = true;
                }
            }
            catch (System.Security.SecurityException )
            {
                System.IO.File.AppendAllText(App.fileLog, "L'utente non ha i permessi per leggere dal registro di Windows" + Environment.NewLine);
            }
            catch (UnauthorizedAccessException )
            {
                System.IO.File.AppendAllText(App.fileLog, "L'utente non ha i permessi per leggere dal registro di Windows" + Environment.NewLine);
            }
            catch (Exception ex)
            {
                System.IO.File.AppendAllText(App.fileLog, "Errore: " + ex.Message + Environment.NewLine);
            }

            return result;
        }

        /// <summary>
        /// Determine the proper Browser Emulation version and set it.
        /// </summary>
        /// <returns>True if the change was successful, otherwise false.</returns>
        public static bool SetBrowserEmulationVersion()
        {
            // Maps the IE major version to an emulation value: 11 and above gives Version11, 10, 9
            // and 8 get their own values, and anything else, including the 0 from a failed read,
            // gives Version7.
            int ieVersion = GetInternetExplorerMajorVersion();

            BrowserEmulationVersion emulationCode;
            if (ieVersion >= 11)
            {
                emulationCode = BrowserEmulationVersion.Version11;
            }
            else
            {
                switch (ieVersion)
                {
                    case 10:
                        emulationCode = BrowserEmulationVersion.Version10;
                        break;
                    case 9:
                        emulationCode = BrowserEmulationVersion.Version9;
                        break;
                    case 8:
                        emulationCode = BrowserEmulationVersion.Version8;
                        break;
                    default:
                        emulationCode = BrowserEmulationVersion.Version7;
                        break;
                }
            }

            return SetBrowserEmulationVersion(emulationCode);
        }

        /// <summary>
        /// Determine if the browser emulation is set.
        /// </summary>
        /// <returns>True is the browser emulation is properly set, otherwise false.</returns>
        public static bool IsBrowserEmulationSet() {
            System.IO.File.AppendAllText(App.fileLog, "Leggo versione di web browser impostata" + Environment.NewLine);
            // Any stored value other than Default counts as set, even one that does not match the
            // installed IE version.
            return GetBrowserEmulationVersion() != BrowserEmulationVersion.Default;
        }

        /// <summary>
        /// Looks for Adobe under HKLM\SOFTWARE, falling back to SOFTWARE\Policies\Adobe. When
        /// Acrobat Reader has a DC subkey, the result is true only if an InstallPath default value
        /// names an existing folder; InstallPath is tried under Acrobat Reader\DC first and under
        /// Adobe Acrobat\DC second. Without DC, any subkey of Acrobat Reader counts as an
        /// installation. Errors are logged and leave the result false.
        /// </summary>
        public static bool CheckAdobeReader()
        {
            bool ret = false;
            try
            {
                Microsoft.Win32.RegistryKey Key = null;
                Microsoft.Win32.RegistryKey AdobeKey = null;
                Key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE");
                if (Key != null)
                {
                    AdobeKey = Key.OpenSubKey("Adobe");
                    if (AdobeKey == null)
                    {
                        Microsoft.Win32.RegistryKey PolicyKey = Key.OpenSubKey("Policies");
                        if (PolicyKey != null)
                        {
                            AdobeKey = PolicyKey.OpenSubKey("Adobe");
                        }
                        else
                        {
                            // Neither an Adobe key nor a Policies key exists, so the method
                            // returns false at once.
                            return false;
                        }
                    }
                }


                if (AdobeKey != null)
                {
                    Microsoft.Win32.RegistryKey AcrobatKey = AdobeKey.OpenSubKey("Acrobat Reader");
                    if (AcrobatKey != null)
                    {

                        string[] arrAcrobatKey = AcrobatKey.GetSubKeyNames();
                        if (arrAcrobatKey.Contains("DC"))
                        {

                            try
                            {
                                Microsoft.Win32.RegistryKey RegistrySubKey = null;
                                Microsoft.Win32.RegistryKey dcKey =AcrobatKey.OpenSubKey("DC");
                                if (dcKey != null)
                                {
                                    RegistrySubKey = dcKey.OpenSubKey("InstallPath");
                                        
                                }

                                // In the fallback chain, a missing Adobe Acrobat or DC key, or an
                                // InstallPath with no default value, throws. That exception is
                                // rethrown with a message about the DC key, logged by the outer
                                // catch, and the result stays false.
                                if(RegistrySubKey == null)
                                {
                                    RegistrySubKey = AdobeKey.OpenSubKey("Adobe Acrobat")
                                                                 .OpenSubKey("DC")
                                                                 .OpenSubKey("InstallPath");
                                }


                                if (RegistrySubKey != null)
                                {
                                    object objInstallPath = RegistrySubKey.GetValue("");
                                    var strInstallPath = objInstallPath.ToString();
                                    if (!string.IsNullOrEmpty(strInstallPath) && System.IO.Directory.Exists(strInstallPath))
                                    {
                                        ret = true;
                                    }
                                }

                            }

                            catch (Exception ex)
                            {
                                throw new Exception("Chiave di registro Adobe Acrobat DC non trovata: " + ex.Message);
                            }
                        }
                        else
                        {
                            // Without DC, any version subkey under Acrobat Reader is taken as an
                            // installation, with no path check.
                            if (arrAcrobatKey.Length > 0)
                            {
                                ret = true;
                            }
                        }
                    }
                }
            }
            catch (System.Security.SecurityException )
            {
                System.IO.File.AppendAllText(App.fileLog, "L'utente non ha i permessi per leggere dal registro di Windows" + Environment.NewLine);
            }
            catch (UnauthorizedAccessException )
            {
                System.IO.File.AppendAllText(App.fileLog, "L'utente non ha i permessi per leggere dal registro di Windows" + Environment.NewLine);
            }
            catch (Exception ex)
            {
                System.IO.File.AppendAllText(App.fileLog, "Errore: " + ex.Message + Environment.NewLine);
            }
            return ret;
        }

        /// <summary>
        /// Renders each page of the PDF at App.parametri.percorso into App.tempFolder as
        /// html_page_N.jpeg, with N starting at 1, through Ghostscript's GeneratePageThumb with
        /// 300, 300. It returns the paths in page order. It also sets App.isHtml and moves
        /// App.fileHtml into App.tempFolder, deleting any earlier copy.
        /// </summary>
        internal static List<string> GeneraImmagini()
        {
            System.IO.File.AppendAllText(App.fileLog, "Preparo HTML" + Environment.NewLine);
            App.isHtml = true;

            // Path.Combine returns its second part unchanged when that part is already rooted, so
            // a second call keeps the same path.
            App.fileHtml = System.IO.Path.Combine(App.tempFolder, App.fileHtml);
            // File.Delete does not fail when the file is absent, so the first run needs no
            // existence check.
            System.IO.File.Delete(App.fileHtml);

            List<string> lstImages = new List<string>();

            // The reader is used here to count the pages, and it is closed before Ghostscript
            // opens the file.
            iTextSharp.text.pdf.PdfReader reader = new iTextSharp.text.pdf.PdfReader(App.parametri.percorso);
            int w = (int)reader.GetPageSize(1).Width;
            int h = (int)reader.GetPageSize(1).Height;
            int NumberOfPages = reader.NumberOfPages;
            reader.Close();

            string filePDF = App.parametri.percorso;

            String nameFile = App.tempFolder;
            
            for (int i = 1; i <= NumberOfPages; i++)
            {
                nameFile = System.IO.Path.Combine(App.tempFolder, string.Format("html_page_{0}.jpeg", i));
                GhostscriptSharp.GhostscriptWrapper.GeneratePageThumb(filePDF, nameFile, i, 300, 300);
                lstImages.Add(nameFile);
            }

            return lstImages;
        }

        internal static void GeneraHtml()
        {

            // GeneraImmagini also rewrites App.fileHtml, so the final write goes to the path it
            // prepared in App.tempFolder.
            var lstImages = GeneraImmagini();

            var sb = new System.Text.StringBuilder();
            sb.AppendLine("<!DOCTYPE html>");
            sb.AppendLine("<html>");
            sb.AppendLine("<head>");
            sb.AppendLine("</head>");
            sb.AppendLine("<body>");

            foreach (var image in lstImages)
            {
                // The local image path goes into src as it is, between single quotes, and each
                // page is scaled to the full page width.
                sb.AppendLine("<div><img src='"+ image +"' style='width:100%;'></div>");
            }

            sb.AppendLine("</body>");
            sb.AppendLine("</html>");

            System.IO.File.WriteAllText(App.fileHtml, sb.ToString());

        }

        /// <summary>
        /// Draws image scaled onto a new bitmap of width by height, using high-quality settings and
        /// the source's resolution. The using block disposes the input image, so callers must not
        /// use it afterwards; the returned bitmap belongs to the caller.
        /// </summary>
        internal static System.Drawing.Bitmap ResizeImage(System.Drawing.Image image, int width, int height)
        {
            var destRect = new System.Drawing.Rectangle(0, 0, width, height);
            var destImage = new System.Drawing.Bitmap(width, height);

            using (image)
            {
                destImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);

                using (var graphics = System.Drawing.Graphics.FromImage(destImage))
                {
                    // SourceCopy overwrites destination pixels, alpha included, instead of
                    // blending them with the empty bitmap.
                    graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                    graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                    graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

                    using (var wrapMode = new System.Drawing.Imaging.ImageAttributes())
                    {
                        // TileFlipXY makes sampling past the source border read mirrored pixels
                        // instead of transparent ones, so the scaled edges do not fade.
                        wrapMode.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
                        graphics.DrawImage(image, destRect, 0, 0, image.Width, image.Height, System.Drawing.GraphicsUnit.Pixel, wrapMode);
                    }
                }
            }

            return destImage;
        }

        /// <summary>
        /// Copies region src of the file, in source pixels, into dest on a new bitmap. Any part of
        /// the bitmap that dest does not cover stays white.
        /// </summary>
        internal static System.Drawing.Bitmap cropAtRect(string image, System.Drawing.Rectangle dest, System.Drawing.Rectangle src)
        {
            // The bitmap has dest's size, but dest's X and Y still offset the drawing; with dest
            // at (10, 0), for example, the first 10 columns stay white and the right edge of the
            // copy falls outside the bitmap.
            var b = new System.Drawing.Bitmap(dest.Width, dest.Height);

            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(b))
            {
                g.FillRectangle(System.Drawing.Brushes.White, 0, 0, dest.Width, dest.Height);
            }
            // Image.FromFile keeps the file locked until the image is disposed; the using block
            // releases it right after drawing.
            using (var img = (System.Drawing.Bitmap)System.Drawing.Image.FromFile(image))
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(b))
            { 
                g.DrawImage(img, dest, src, System.Drawing.GraphicsUnit.Pixel);
            }
            return b;
        }


        /// <summary>
        /// The &amp;&amp; operator stops at the first failure, and ControlloConfAzienda relies on
        /// the pathServer that ControlloConfRete has just set.
        /// </summary>
        internal static bool ControlloConfigQuaderno()
        {
            return ControlloConfRete()  && ControlloConfAzienda();
        }

        /// <summary>
        /// Sets App.quaderno.pathLocale two folders above the executable's folder and then decides
        /// App.quaderno.pathServer. With no CONFIG\CONFRETE.pix, or one whose first line is empty,
        /// pathServer is pathLocale. Otherwise the trimmed first line must be an existing folder,
        /// and it becomes pathServer. The method returns false, after a warning box, only when that
        /// folder is missing.
        /// </summary>
        internal static bool ControlloConfRete()
        {

            App.quaderno.pathLocale = System.IO.Path.GetDirectoryName(
                   System.Reflection.Assembly.GetEntryAssembly().Location);

            // For an executable in ROOT\A\B this gives ROOT\. GetFullPath keeps the trailing
            // separator from "..\..\", so pathLocale + "CONFIG\\..." forms a valid path.
            App.quaderno.pathLocale = System.IO.Path.GetFullPath(System.IO.Path.Combine(App.quaderno.pathLocale, @"..\..\"));
            
            
            //inizializziamo pathserver col percorso locale, che poi modificheremo se c'è CONFRETE.pix
            if (System.IO.File.Exists(App.quaderno.pathLocale + "CONFIG\\CONFRETE.pix"))
            {
                //un file di configurazione rete è presente significa che l'installazione è un client
                //quindi si leggono i percorsi di rete da mettere poi nei percorsi di lavoro
                App.quaderno.isServer = false;
                string[] pixArrayLinesRete;
                pixArrayLinesRete = System.IO.File.ReadAllLines(App.quaderno.pathLocale + "CONFIG\\CONFRETE.pix");
                // An empty first line, or an empty CONFRETE.pix, means this machine is itself the
                // server.
                if (pixArrayLinesRete.Length == 0 || string.IsNullOrEmpty(pixArrayLinesRete[0]))
                {
                    App.quaderno.isServer = true;
                    App.quaderno.pathServer = PathAddBackslash(App.quaderno.pathLocale);
                }
                else
                {
                    //if server path not exist then error
                    if (!System.IO.Directory.Exists(pixArrayLinesRete[0].Trim()))
                    {
                        System.Windows.MessageBox.Show("Il pc è un client ma il percorso server non è raggiungibile!", App.errCaption, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                        return false;
                    }

                    // The server path gets a trailing separator, so later code can append file
                    // names to it directly.
                    App.quaderno.pathServer = PathAddBackslash(pixArrayLinesRete[0].Trim());
                }

            }
            else
            {
                App.quaderno.pathServer = PathAddBackslash(App.quaderno.pathLocale);
            }

            return true;
        }

        /// <summary>
        /// Trims trailing whitespace and then makes sure the path ends with a separator, in the
        /// style it already uses. On Windows, "C:\QE" becomes "C:\QE\", "a/b" becomes "a/b/", and a
        /// path that already ends with either separator is returned unchanged.
        /// </summary>
        internal static string PathAddBackslash(string path)
        {
            string DIR_BACKSLASH = System.IO.Path.DirectorySeparatorChar.ToString();
            string DIR_SLASH = System.IO.Path.AltDirectorySeparatorChar.ToString();
            path = path.TrimEnd();
            if (path.EndsWith(DIR_BACKSLASH) || path.EndsWith(DIR_SLASH))
            {
                return path;
            }

            if(path.Contains(DIR_SLASH))
            {
                return path + DIR_SLASH;
            }
            else 
            {
                return path + DIR_BACKSLASH;
            }
        }

        /// <summary>
        /// Reads CONFIG\AZIENDA.PIX under pathServer and takes the company code from characters 2
        /// to 6 of its first line; for example, a line "X00123…" gives 123, which is stored in
        /// App.quaderno.licenza. A missing file, or a code outside 1 to 99998, shows a warning and
        /// returns false.
        /// </summary>
        internal static bool ControlloConfAzienda()
        {

          
            if (System.IO.File.Exists(System.IO.Path.GetFullPath(System.IO.Path.Combine(App.quaderno.pathServer, @"CONFIG", "AZIENDA.PIX"))))
            {
                var pixArrayLinesAzienda = System.IO.File.ReadAllLines(System.IO.Path.GetFullPath(System.IO.Path.Combine(App.quaderno.pathServer, @"CONFIG", "AZIENDA.PIX")));

                int _codaz;
                
                // The first line must be at least six characters long; an empty file or a shorter
                // line makes the index or Substring throw, and no catch surrounds this code. A
                // non-numeric code parses to 0, which fails the range check.
                int.TryParse(pixArrayLinesAzienda[0].Substring(1, 5), out _codaz);

                if (_codaz > 0 && _codaz < 99999)
                {
                    App.quaderno.licenza = _codaz;
                }
                else
                {
                    System.Windows.MessageBox.Show("Attenzione, non è possibile ricavare il codice azienda dell'installazione di Quaderno Elettronico!", "Quaderno Elettronico Firma Errore!", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                    return false;
                }
                
            }
            else
            {
                System.Windows.MessageBox.Show("Attenzione, il programma non risiede nel percorso predefinito!", "Quaderno Elettronico Firma Errore!", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                return false;
            }

            return true;
        }

        /// <summary> 
        /// Passing a reference of a UIElement object as a parameter, function copies XAML of this UIElement 
        /// into a stream, loads content into a  newly created object and returns it. Thus, a deep copy of a 
        /// UIElement object is created. 
        /// </summary>  
        /// <param name="element">A reference of a UIElement to be copied. </param>  
        /// <returns>Returns a deep copy of an input parameter.</returns> 
        public static T DeepCopy<T>(this T element) where T : System.Windows.UIElement
        {
            // The element is round-tripped through XamlWriter and XamlReader, so the copy holds
            // only what XAML serialization keeps; event handlers attached to the original are not
            // carried over.
            return (T)System.Windows.Markup.XamlReader.Load(
            new System.Xml.XmlTextReader(new System.IO.StringReader(System.Windows.Markup.XamlWriter.Save(element))));
        }


        /// <summary>
        /// Calculates the MAC address for the machine QE Firma is ruuning on
        /// </summary>
        public static string GetMacAddress()
        {
               
            // Returns the address of the first interface listed as Ethernet or Gigabit Ethernet,
            // whether or not it is up, as six two-digit upper-case hex groups joined by colons.
            // Other interface types are skipped. With no such interface, or on error, the text
            // "non disponibile" is returned.
            string physicalAddress = "non disponibile";

            try
            {

                foreach (System.Net.NetworkInformation.NetworkInterface nic in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (nic.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Ethernet ||
                        nic.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.GigabitEthernet)
                    {
                        physicalAddress = string.Join(":", nic.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")).ToArray());
                        break;
                    }

                }
                

            }
            catch (Exception ex)
            {
                System.IO.File.AppendAllText(App.fileLog, "Errore: " + ex.Message + Environment.NewLine);
            }


            return physicalAddress;
        }


        public static string CalculateMD5(string input)
        {
            // ASCII encoding turns characters outside ASCII into '?' before hashing, so different
            // non-ASCII inputs can give the same hash. The result is 32 upper-case hex digits.
            byte[] bufferInput = System.Text.Encoding.ASCII.GetBytes(input);
            var md5Calculator = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] bufferMd5 = md5Calculator.ComputeHash(bufferInput);
            return ByteArrayToString(bufferMd5);
        }

        /// <summary>
        /// Two upper-case hex digits per byte with no separators, so { 0x0A, 0xFF } gives "0AFF"
        /// and an empty array gives "".
        /// </summary>
        public static string ByteArrayToString(byte[] arrInput)
        {
            int i;
            var sOutput = new System.Text.StringBuilder(arrInput.Length);
            for (i = 0; i <= arrInput.Length - 1; i++)
            {
                sOutput.Append(arrInput[i].ToString("X2"));
            }
            return sOutput.ToString();
        }

    }

    public static class XmlUtils
    {
        /// <summary>
        /// Writes the document through an XmlTextWriter into a string; a null document gives an
        /// empty string.
        /// </summary>
        public static string GetXMLAsString(System.Xml.XmlDocument xml)
        {
            string xmlString = "";
            if (xml != null)
            {
                System.IO.StringWriter sw = new System.IO.StringWriter();
                System.Xml.XmlTextWriter tx = new System.Xml.XmlTextWriter(sw);
                xml.WriteTo(tx);
                xmlString = sw.ToString();
            }

            return xmlString;
        }

        /// <summary>
        /// Does nothing when the file name is empty. XmlWriter.Create replaces an existing file,
        /// and serializer or I/O errors reach the caller.
        /// </summary>
        internal static void SerializeObjectToXMLFile<T>(string XmlFilename, T obj)
        {
            if (String.IsNullOrEmpty(XmlFilename))
                return;

            try
            {
                var xs = new System.Xml.Serialization.XmlSerializer(typeof(T));
                using (var xw = System.Xml.XmlWriter.Create(XmlFilename))

                    xs.Serialize(xw, obj);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns default(T) for an empty file name. A missing file (FileMode.Open) or XML that
        /// does not match T throws to the caller, which is why Config.CaricaConfigurazioni checks
        /// that the file exists first.
        /// </summary>
        internal static T DeserializeXMLFileToObject<T>(string XmlFilename)
        {
            T returnObject = default(T);

            if (String.IsNullOrEmpty(XmlFilename))
                return default(T);

            try
            {
                var xs = new System.Xml.Serialization.XmlSerializer(typeof(T));
                using (var rd = new System.IO.FileStream(XmlFilename, System.IO.FileMode.Open, System.IO.FileAccess.Read))

                    returnObject = (T)xs.Deserialize(rd);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return returnObject;
        }
    }

    #endregion
}
