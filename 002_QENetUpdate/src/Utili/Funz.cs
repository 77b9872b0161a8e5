/*
 * Starts the configured program, opens folders in Explorer, checks installed runtimes and
 * libraries, and runs dependency installers. esegui builds the argument list, which is an optional
 * unlock code from Pixel followed by every command-line argument after the first two. Unless
 * App.skipInEsecuzione is set, it asks IsRunning whether the same executable path is already
 * running, then quotes each argument and starts the process. InstallDipendenze takes a file list
 * such as the one FindMatchingFiles returns, pairs each file with its dependency by file name, and
 * runs each installer elevated from the temp folder, one at a time. IsCompatible reads the
 * framework release number from the registry for 4.5 to 4.8, and parses dotnet --list-runtimes for
 * 5 and 6.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace QENetUpdate.Utili
{
    public static class Funz
    {

        /// <summary>
        /// Lancio l'eseguibile 
        /// </summary>

        public static void esegui()

        {



            App.Output("Lancio " + App.config.eseguibile, Modelli.Costanti.AlertLevel.Info);
            // The unlock code, when present, is added first, so the launched program receives it
            // as its first argument, ahead of the forwarded ones.
            System.Collections.Generic.List<string> args = new System.Collections.Generic.List<string>();
            if (App.config.propagaCodice)
            {
                // tipoCodice is cast directly to Pixel.tipoSblocco, so its integer must follow
                // that enum's order: 0 DataTempo, 1 ConLicenza, 2 AgeSync. Any other value yields
                // an empty string, which the quoting below still passes on as "".
                args.Add(Pixel.CalcolaCodiceSblocco((Pixel.tipoSblocco)App.config.tipoCodice));

            }
            // The first two command-line arguments are dropped; with arguments x y -a b, only -a
            // and b are forwarded.
            args.AddRange(App.argomenti.Args.Skip(2));

            if(!App.skipInEsecuzione ) //se nell'habilitazione ho messo la spunta  'skipInEsecuzione' posso lanciare la stessa applicazione anche se è gia in esecuzione
            { 
	            // The check compares upper-cased full paths, so a same-named executable started
	            // from another folder does not block this launch.
	            if(IsRunning(App.exeToStart.ToUpper()))
	            {
	                App.Output("Attenzione, l'applicazione " + App.config.nome + " è già in esecuzione!", Modelli.Costanti.AlertLevel.Warning);
	                return;
	            }
	        }
            // An argument that is non-empty and contains no space, tab or double quote is passed
            // bare. Otherwise it is wrapped in quotes: each inner quote gets a backslash and any
            // backslashes just before it are doubled, and trailing backslashes are doubled so they
            // cannot escape the closing quote. Example: a b\ becomes "a b\\" and say "hi" becomes
            // "say \"hi\"".
            Process.Start(App.exeToStart, string.Join(" ", args.Select(a => a.Length > 0 && a.IndexOfAny(new[] { ' ', '\t', '"' }) < 0 ? a
                : "\"" + Regex.Replace(Regex.Replace(a, @"(\\*)""", @"$1$1\"""), @"(\\+)$", "$1$1") + "\"")));


        }




        // Method to open a folder in the system's file explorer
        /// <summary>
        /// Lancio cartella passata come parametro
        /// </summary>
        /// <param name="folderPath"></param>
        public static void OpenFolder(string folderPath)
        {
            // A missing folder is reported in a message box and Explorer is not started.
            if (Directory.Exists(folderPath))
            {
                ProcessStartInfo startInfo = new ProcessStartInfo
                {
                    Arguments = folderPath,
                    FileName = "explorer.exe"
                };

                Process.Start(startInfo);
            }
            else
            {
                System.Windows.MessageBox.Show(string.Format("{0} La cartella non esiste!", folderPath));
            }
        }



        /// <summary>
        /// Utilizzo avanzato quando il programma è a 64 bit e ha bisogno di librerie di Sistema 32 bit (SQLCE 32...)
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static bool ControlloVersioneDaRegistro(string key, string versione)
        {
            // The result stays false on every failure path: a missing value, an unparsable version
            // or an exception.
            bool esiste = false;

            try
            {
                // Registry.GetValue needs a full key path that starts with the hive name. If the
                // key itself is absent it returns null, ToString throws, and the catch below
                // yields false. If only the Version value is missing, the "" default gives false.
                string valore = Microsoft.Win32.Registry.GetValue(key, "Version", "").ToString();
                //HKLM\Wow6432Node\Microsoft\Microsoft SQL Server Compact Edition\v3.5
                if (!string.IsNullOrEmpty(valore))
                {
                    Version versioneCorrente = new Version(valore);
                    Version daConfrontare = new Version(versione);
                    // Version compares component by component, so a stored 3.5.8080 satisfies a
                    // minimum of 3.5.
                    if (versioneCorrente >= daConfrontare)
                    {
                        esiste = true;
                    }
                }

            }
            catch (Exception ex)
            {
                // Errors are only logged at Info level, and the method returns false.
                App.Output("Errore controllo versione librerie" + ex.Message, Modelli.Costanti.AlertLevel.Info);
            }
            return esiste;
        }


        public static List<string> FindMatchingFiles(List<Modelli.Dipendenza> dipendenze, string downloadFolder)
        {

            // Only the top level of downloadFolder is listed. A file matches when its name equals
            // some dependency's Nome exactly, with case taken into account.
            return Directory.GetFiles(downloadFolder)
                .Where(filePath => dipendenze.Any(d => Path.GetFileName(filePath) == d.Nome))
                .ToList();
        }

        public static void InstallDipendenze(List<Modelli.Dipendenza> dipendenze, List<string> matchingFiles)
        {


            // The dictionary is keyed by the Dipendenza object. If two files map to the same
            // dependency, Add throws ArgumentException, and that is not caught here.
            var matchingDipendenzaFiles = new Dictionary<Modelli.Dipendenza, string>();
            foreach (string filePath in matchingFiles)
            {
                // When several dependencies share a Nome, only the first one in the list is used.
                var dipendenza = dipendenze.FirstOrDefault(d => Path.GetFileName(filePath) == d.Nome);
                if (dipendenza != null)
                {
                    matchingDipendenzaFiles.Add(dipendenza, filePath);
                }
            }
            foreach (var kvp in matchingDipendenzaFiles)
            {
                var dipendenza = kvp.Key;
                var filePath = kvp.Value;


                // Installers run one after another, because InstallDipendenza blocks until each
                // one exits.
                InstallDipendenza(dipendenza, filePath);
            }
        }

        private static void InstallDipendenza(Modelli.Dipendenza dipendenza, string filePath)
        {

            try
            {

                var tempDir = Path.GetTempPath();
                // The package is copied into the user temp folder under its dependency name,
                // overwriting any earlier copy, and it runs from there with the temp folder as its
                // working directory.
                var destPath = Path.Combine(Path.GetTempPath(), dipendenza.Nome);
                File.Copy(Path.GetFullPath(filePath), destPath, true);

                App.Output("Installo " + destPath + " " + dipendenza.InstallParam, Modelli.Costanti.AlertLevel.Info);
                using var process = new Process();
                process.StartInfo.FileName = destPath;
                process.StartInfo.WorkingDirectory = tempDir;
                process.StartInfo.Arguments = dipendenza.InstallParam;
                // UseShellExecute must be true for the runas verb to request elevation. If the
                // user declines the prompt, Start throws and the catch below logs it.
                process.StartInfo.UseShellExecute = true;
                process.StartInfo.Verb = "runas"; // Run as administrator
                process.Start();
                // Blocks the calling thread until the installer finishes.
                process.WaitForExit();

                // Exit codes 0 and 3010 are both logged as success. Any other code is logged as an
                // error but not thrown.
                if (process.ExitCode == 0 || process.ExitCode == 3010)
                {
                    App.Output("Installazione " + dipendenza.Nome + " completata", Modelli.Costanti.AlertLevel.Info);
                }
                else
                {
                    App.Output("Installazione " + dipendenza.Nome + $" fallita, codice uscita: { process.ExitCode}", Modelli.Costanti.AlertLevel.Error);
                }
            }
            catch (Exception ex)
            {

                // Failures never propagate, so InstallDipendenze moves on to the next dependency.
                App.Output("Errore installazione " + dipendenza.Nome + ": " + ex.Message, Modelli.Costanti.AlertLevel.Error);
            }


        }




        /// <summary>
        /// Returns true unless a known requirement is missing. NET3, NET35, NET4 and NOTFOUND fall
        /// to default and pass without any check, so IsCompatible() with its default argument
        /// returns true without reading the registry.
        /// </summary>
        public static bool IsCompatible(DotNetRelease req = DotNetRelease.NET4)
        {
            switch (req)
            {
                case DotNetRelease.NET45:
                case DotNetRelease.NET451:
                case DotNetRelease.NET452:
                case DotNetRelease.NET46:
                case DotNetRelease.NET461:
                case DotNetRelease.NET462:
                case DotNetRelease.NET47:
                case DotNetRelease.NET471:
                case DotNetRelease.NET472:
                case DotNetRelease.NET48:
                    // This works because DotNetRelease values rise with the version. Release
                    // 461808 maps to NET472, which passes a NET471 requirement but fails a NET48
                    // one.
                    if (GetRelease() < req)
                        return false;
                    break;
                case DotNetRelease.NET5:
                    // Only the major version of the Windows Desktop runtime is checked.
                    if (GetNewVersion(5) == DotNetRelease.NOTFOUND)
                        return false;
                    break;
                case DotNetRelease.NET6:
                    if (GetNewVersion(6) == DotNetRelease.NOTFOUND)
                        return false;
                    break;
                default:
                    break;
            }
            return true;
        }



        /// <summary>
        /// Thresholds are tested from highest to lowest and the first hit wins, so 394802 up to
        /// 460797 gives NET462, and anything below 378389 gives NOTFOUND. A non-zero release
        /// argument skips the registry read.
        /// </summary>
        private static DotNetRelease GetRelease(int release = 0)
        {
            int check = release != 0 ? release : GetVersion();

            if (check >= 528040)
                return DotNetRelease.NET48;
            if (check >= 461808)
                return DotNetRelease.NET472;
            if (check >= 461308)
                return DotNetRelease.NET471;
            if (check >= 460798)
                return DotNetRelease.NET47;
            if (check >= 394802)
                return DotNetRelease.NET462;
            if (check >= 394254)
                return DotNetRelease.NET461;
            if (check >= 393295)
                return DotNetRelease.NET46;
            if (check >= 379893)
                return DotNetRelease.NET452;
            if (check >= 378675)
                return DotNetRelease.NET451;
            if (check >= 378389)
                return DotNetRelease.NET45;

            return DotNetRelease.NOTFOUND;
        }

        private static int GetVersion()
        {
            int result = 0;
            using (Microsoft.Win32.RegistryKey ndpKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32).OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\"))
            {
                // A missing Release value converts to 0, which GetRelease maps to NOTFOUND.
                result = Convert.ToInt32(ndpKey.GetValue("Release"));
            }
            return result;
        }

        private static DotNetRelease GetOldVersion()
        {
            // Takes the last subkey name, strips its first character and parses the rest
            // invariantly: v4.0 gives 4.0 and NET4, and v3.5 gives NET35.
            string[] versions = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP").GetSubKeyNames();

            //Utilizzo l'ultima sottochiave di NDP
            //v2.0.50727
            //v3.5
            //v4.0
            double version = Convert.ToDouble(versions[versions.Length - 1].Remove(0, 1),System.Globalization.CultureInfo.InvariantCulture);

            if (version >= 4)
                return DotNetRelease.NET4;
            if (version >= 3.5)
                return DotNetRelease.NET35;
            if (version >= 3)
                return DotNetRelease.NET3;


            return DotNetRelease.NOTFOUND;
        }

        private static DotNetRelease GetNewVersion(int v)
        {
            try
            {

                // Runs through cmd /C so that dotnet is found on PATH. Only standard output is
                // captured, so if dotnet is absent no runtime lines appear and the result is
                // NOTFOUND.
                Process process = new Process() { StartInfo = { 
                    UseShellExecute = false, 
                    RedirectStandardOutput = true, 
                    CreateNoWindow = true, 
                    FileName = "cmd.exe", 
                    Arguments = "/C dotnet --list-runtimes" } };

                process.Start();
                // All output is read before WaitForExit, so the child cannot block on a full
                // output pipe.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();



                // Captures the token after each Microsoft.WindowsDesktop.App entry: for
                // Microsoft.WindowsDesktop.App 6.0.25 [folder], group 1 is 6.0.25. The dots are
                // unescaped, so they match any character.
                Regex regex = new Regex(@"Microsoft.WindowsDesktop.App\s(.*?)\s", RegexOptions.IgnoreCase);
                foreach (Match match in regex.Matches(output))
                    if (match.Groups[1].Value[0] - '0' == v)
                        switch (v)
                        {
                            case 5:
                                return DotNetRelease.NET5;
                            case 6:
                                return DotNetRelease.NET6;
                            default:
                                break;
                        }
            }
            catch (Exception ex)
            {

                // Errors are logged and fall through to NOTFOUND.
                App.Output("Errore recupero NET " + ex.Message, Modelli.Costanti.AlertLevel.Info);
            }


            return DotNetRelease.NOTFOUND;
        }

        /// <summary>
        /// key is the CLSID subkey name. The default value of its InprocServer32 subkey gives the
        /// server DLL path, and that file's FileVersion is compared with versione.
        /// </summary>
        internal static bool ControlloVersioneDaRegistroGAC(string key, string versione)
        {
            bool esiste = false;

            try
            {
                string localizzazione;
                string path = @"CLSID\" + key;

                // A missing class or InprocServer32 subkey makes the chained OpenSubKey return
                // null. The next call then throws, which ends in the catch with false.
                localizzazione =
                    Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(path).OpenSubKey("InprocServer32").GetValue("").ToString();
                //[HKEY_LOCAL_MACHINE\SOFTWARE\Classes\CLSID\{31520AC2-F16B-48EF-B60E-2AC9460A9910}\InprocServer32] @ = "C:\WINDOWS\system32\mscoree.dll"
                if (File.Exists(localizzazione))
                {
                    // If FileVersion is null or not in dotted numeric form, the Version
                    // constructor throws and the result is false.
                    Version versioneCorrente = new Version(FileVersionInfo.GetVersionInfo(localizzazione).FileVersion);
                    Version daConfrontare = new Version(versione);
                    if (versioneCorrente >= daConfrontare)
                    {
                        esiste = true;
                    }
                }

            }
            catch (Exception ex)
            {
                //STO INFORMANDO SE NON SI RIESCE A RECUPERARE VERSIONE DELLE DUE LIBRERIE
                App.Output("Errore controllo versione librerie" + ex.Message, Modelli.Costanti.AlertLevel.Info);
            }

            return esiste;
        }

        public static string RetriveQuadernnoInternetVersion()

        {
            return "";
        }
        
        public static bool EsisteChiaveConfig(string key)
        {
            // Checks only that a setting with this name is defined in the application Settings,
            // not what value it holds.
            return Properties.Settings.Default.Properties.Cast<SettingsProperty>().Any(p => p.Name == key);
        }

        /// <summary>
        /// Verifica se il processo è già in esecuzione
        /// </summary>
        /// <param name="exePath"></param>
        /// <returns></returns>
        public static bool IsRunning(string exePath)
        {
            // GetProcessesByName needs the bare name without folder or extension. The upper-cased
            // full path is kept for the exact match below.
            string processName = Path.GetFileNameWithoutExtension(exePath); 
            string exeToStart=exePath.ToUpper();

            Process[] sameProcess = Process.GetProcessesByName(processName);

            // In debug mode every same-named process is logged. Reading MainModule can throw for a
            // process of different bitness or higher privilege, so those entries log the error
            // message instead.
            if(App.debug)
            {
                App.log.AppendLine("processo da lanciare: " + exeToStart);
                foreach(Process p in sameProcess)
                {
                    try
                    {
                        App.log.AppendLine(string.Format("stesso processo in esecuzione: {0} {1}", p.Id, p.MainModule.FileName));
                    }
                    catch (Exception ex)
                    {
                        App.log.AppendLine(string.Format("stesso processo in esecuzione: {0} {1}", p.Id, ex.Message));
                    }
                }
            }
            // A process whose module cannot be read counts as no match, so an inaccessible copy
            // does not block the launch.
            return sameProcess.Any(p =>
            {
                try
                {
                    return p.MainModule.FileName.ToUpper().Equals(exeToStart);
                }
                catch
                {
                    return false;
                }
            });


        }

        /// <summary>
        /// Members are numbered in version order, and IsCompatible relies on that through its &lt;
        /// comparison. A new member must be inserted at its version's position.
        /// </summary>
        public enum DotNetRelease
        {
            NOTFOUND = 0,
            NET3 = 1,
            NET35 = 2,
            NET4 = 3,
            NET45 = 4,
            NET451 = 5,
            NET452 = 6,
            NET46 = 7,
            NET461 = 8,
            NET462 = 9,
            NET47 = 10,
            NET471 = 11,
            NET472 = 12,
            NET48 = 13,
            NET5 = 14,
            NET6 = 15


        }

    }
}
