/*
 * Starts the updater: it shows a splash screen, then on a background worker checks the
 * command-line arguments, loads the XML configuration named by the second argument, reads the
 * local, server and online versions of the target executable, and checks its required libraries
 * and dependencies, storing the outcome in statoCheck. When the worker completes, the UI thread
 * closes the splash and acts on statoCheck: it runs, installs or updates the program through
 * Prosegui, opens a download window for missing libraries or dependencies, or shows a warning.
 * Both phases share static fields such as config, quaderno, the three versions, librerie and
 * Dipendenze, so the checks must finish before the completion handler reads them.
 */
using QENetUpdate.Controlli;
using QENetUpdate.Modelli;
using static QENetUpdate.Modelli.Costanti;
using QENetUpdate.Modelli.Risposte;
using QENetUpdate.Properties;
using QENetUpdate.Utili;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Xml.Serialization;
using static QENetUpdate.Utili.Funz;

namespace QENetUpdate
{
	public partial class App : Application
	{
		internal static bool debug = false;
		internal static bool sblocco = false;
		internal static bool debugSviluppo = false;
		internal static bool skipInEsecuzione = false;

		private enum Stato
		{
			OK,
			NOPARAM,
			ERRCODE,
			ERRCONF,
			INSTALLIB,
			INSTALLDIP,
			ERROR,
			RUNNING
		}
		private Stato statoCheck;
		private string error;
		/// <summary>
		/// Evaluated on each access: if CONFIG/SKIPCODE.PIX exists beside the executable, the code
		/// in the first argument is not checked.
		/// </summary>
		private bool SkipControllo => File.Exists(Path.Combine(myExePath, "CONFIG/SKIPCODE.PIX"));

		/// <summary>
		/// The first argument is trimmed and uppercased, then compared with this constant; a
		/// mismatch ends the checks with ERRCODE.
		/// </summary>
		private const string sicurino = "A4G3_5YNC";
		internal const string windentDebug = "C:\\Windent";

		internal static string percorsoAppServer;
		internal static string myExePath;
		internal static string exeToStart;
		internal static string apiUrl;
		/// <summary>
		/// Output writes messages here only in debug mode. The buffer is flushed to
		/// netstart_log.txt during the checks and cleared, so the append in Application_Exit does
		/// not repeat those lines.
		/// </summary>
		internal static StringBuilder log = new StringBuilder();
		internal static Config config;
		public static Version verLocale;
		public static Version verOnline;
		public static Version verServer;
		internal static IEnumerable<Librerie> librerie;
		internal static QEApiClient apiClient;
		/// <summary>
		/// Filled during the library check with configured dependencies whose files are missing;
		/// the INSTALLDIP branch downloads and installs exactly these.
		/// </summary>
		internal static List<Dipendenza> Dipendenze = new List<Dipendenza>();
		internal static Quaderno quaderno = new Quaderno();

		private Splashscreen splashscreen;
		public static StartupEventArgs argomenti;

		private void Application_Startup(object sender, StartupEventArgs e)
		{
			argomenti = e;

			// Set before the worker starts, so the internet check and the API client in the worker
			// negotiate TLS 1.2 or 1.1.
			ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11;

			splashscreen = new Splashscreen();
			splashscreen.Show();
			// The checks run on the worker so the splash stays responsive; RunWorkerCompleted is
			// raised back on the UI thread, where the dialogs are opened.
			BackgroundWorker bg = new BackgroundWorker();

			bg.DoWork += BackgroundWorker_DoWork;
			bg.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorker_RunWorkerCompleted);
			bg.RunWorkerAsync();
		}

		private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			#region Checks

			// Default outcome. An exception, or an early return after a failed configuration
			// check, leaves ERROR, which the completion handler reports using error if it is set.
			statoCheck = Stato.ERROR;

			// Percorso dove si trvoa l'eseguibile di Netupdate
			myExePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

			// DEBUG: standard false
			if (EsisteChiaveConfig("Debug"))
				debug = Settings.Default.Debug;

			// API Url
			if (EsisteChiaveConfig("ApiUrl"))
				apiUrl = Settings.Default.ApiUrl;

			//SKIP 
			if (EsisteChiaveConfig("SkipInEsecuzione"))
				skipInEsecuzione = Settings.Default.SkipInEsecuzione;

			//Debug Log
			Output($@"Net Update Avviato da: {myExePath}");
			Output($"DEBUG: {debug}");
			Output($"API Url: {apiUrl}");

			// Two arguments are needed, the code in Args[0] and the configuration name in Args[1];
			// with fewer the worker stops with NOPARAM.
			if (argomenti.Args.Length > 1)
			{
				Output("Args: " + string.Join(" ", argomenti.Args));
			}
			else
			{
				statoCheck = Stato.NOPARAM;
				return;
			}

			try
			{
				// The code is enforced only when neither debugSviluppo nor SkipControllo is true.
				if (!debugSviluppo) if (!SkipControllo) if (!argomenti.Args[0].Trim().ToUpper().Equals(sicurino))
				{
					statoCheck = Stato.ERRCODE;
					return;
				}
				
				// For example, a second argument of " prog " selects CONFIG/PROG.xml next to the
				// executable.
				string file = Path.Combine(myExePath, "CONFIG", argomenti.Args[1].ToUpper().Trim() + ".xml");
				if (!File.Exists(file))
				{
					statoCheck = Stato.ERRCONF;
					return;
				}

				XmlSerializer deserializer = new XmlSerializer(typeof(Config));
				using (FileStream reader = new FileStream(file, FileMode.Open))
				{
					config = (Config)deserializer.Deserialize(reader);
				}

				// The target lies beside the updater's folder: with the updater in C:\A\NetUpdate,
				// percorso Prog and eseguibile prog.exe, GetFullPath resolves the ".." to
				// C:\A\Prog\prog.exe.
				exeToStart = Path.Combine(myExePath, "..\\", config.percorso, config.eseguibile);
				exeToStart = Path.GetFullPath(exeToStart);
				if (debugSviluppo)
					exeToStart = Path.Combine(windentDebug, "PIXELIB", config.percorso, config.eseguibile);
				Output($@"Eseguibile in: {exeToStart}");
				Output($@"Cartella: {config.percorso}");

				if (config.propagaCodice)
					Output($@"Tipo codice sicurezza: {((Pixel.tipoSblocco)config.tipoCodice)}");


				// A false result returns with statoCheck still ERROR; the same holds for
				// ControlloConfAzienda below.
				if (!Pixel.ControlloConfRete()) return;

				Output($@"Sono sul server: {quaderno.isServer}");
				Output($@"Path locale: {quaderno.pathLocale}");
				Output($@"Path server: {quaderno.pathServer}");

				Directory.CreateDirectory(quaderno.pathDownload);

				if (!Pixel.ControlloConfAzienda()) return;

				Output($"Licenza: {quaderno.licenza}");

				Pixel.ControlloVersion();
				Output($"Versione quaderno: {quaderno.version}");

				// Controllo se c'è una versione della app locale
				if (File.Exists(exeToStart))
				{
					// verLocale stays null when the executable is absent, which Prosegui treats as
					// no local installation; a FileVersion that does not parse as a Version throws
					// into the catch.
					verLocale = new Version(FileVersionInfo.GetVersionInfo(exeToStart).FileVersion);
					Output($@"Vers. locale: {verLocale}");
				}

				percorsoAppServer = Path.Combine(quaderno.pathServer, "PIXELIB", config.percorso, config.eseguibile);

				if (!quaderno.isServer && File.Exists(percorsoAppServer))
				{
					verServer = new Version(FileVersionInfo.GetVersionInfo(percorsoAppServer).FileVersion);
					Output($@"Vers. server: {verServer}");
				}
				else if (quaderno.isServer)
				{
					// On the server the server copy is the local one, so only the online version
					// can trigger an update.
					verServer = verLocale;
				}

				// IsRunning receives the uppercased full path; the SkipInEsecuzione setting
				// bypasses this check.
				if (!skipInEsecuzione && IsRunning(exeToStart.ToUpper()))
				{
					statoCheck = Stato.RUNNING;
					return;
				}

				// Without a connection verOnline and librerie stay null, so the library check is
				// skipped and Prosegui decides from the local and server versions alone.
				if (!Web.CheckForInternetConnection())
					Output("Connessione Internet Assente o impossibile stabilire una connessione sicura!");
				else
				{
					apiClient = new QEApiClient(apiUrl);
					UltimaVersione ultimaVersione = apiClient.VersioneOnline(config.eseguibile, quaderno.version);
					if (ultimaVersione != null)
					{
						verOnline = new Version(ultimaVersione.Versione);
						librerie = ultimaVersione.Librerie;
						Output($"Vers. online: {verOnline}");
					}
					else
						Output($"Errore recupero vers. online: {apiClient.ErrorMessage}");
				}

				//Scrive un log se attivo
				if (debug)
				{
					// Cleared after writing so that Application_Exit appends only the later
					// messages.
					File.AppendAllText(myExePath + "/netstart_log.txt", log.ToString());
					log.Clear();
				}

				//Controlla le librerie
				if (librerie != null)
				{
					if (librerie.Count() > 0)
					{
						foreach (Librerie lib in librerie)
						{
							if (lib.IsFramework)
							{
								// Enum.Parse throws if lib.Versione names no DotNetRelease member;
								// the outer catch then ends the run with ERROR.
								if (!IsCompatible((DotNetRelease)Enum.Parse(typeof(DotNetRelease), lib.Versione)))
								{
									Output($"NET Framework {lib.Versione} non trovato");
									statoCheck = Stato.INSTALLIB;
									lib.IsOk = false;
								}
								else
								{
									lib.IsOk = true;
									Output($"NET Framework {lib.Versione} presente");
								}
							}
							else if (!string.IsNullOrEmpty(lib.GacAssembly))
							{
								// Se è dipendenza da GAC, va guardato il Global Assembly Cache
								if (!ControlloVersioneDaRegistroGAC(lib.GacAssembly, lib.Versione))
								{
									Output($"Libreria {lib.Titolo} non trovata");
									statoCheck = Stato.INSTALLIB;
									lib.IsOk = false;
								}
								else
								{
									lib.IsOk = true;
									Output($"Libreria {lib.Titolo} presente");
								}
							}
							else if (lib.ChiaveRegistro != null)
							{
								if (!ControlloVersioneDaRegistro(lib.ChiaveRegistro, lib.Versione))
								{
									Output($"Libreria {lib.Titolo} non trovata");
									statoCheck = Stato.INSTALLIB;
									lib.IsOk = false;
								}
								else
								{
									lib.IsOk = true;
									Output($"Libreria {lib.Titolo} presente");
								}
							}
							else if (config.Dipendenze.Count() != 0)
							{
								// A configured dependency with the library's name counts as
								// missing if any of its FileDaControllare paths is absent; missing
								// ones are queued in Dipendenze.
								foreach (Dipendenza dip in config.Dipendenze)
								{
									if (dip.Nome == lib.Titolo)
									{
										bool esiste = true;
										foreach (var f in dip.FileDaControllare)
										{
											if (!File.Exists(f.Percorso))
											{
												esiste = false;
												break;
											}
										}
										if (!esiste)
										{
											Dipendenze.Add(dip);
											continue;
										}
									}
								}
								if (Dipendenze.Any(d => d.Nome == lib.Titolo))
								{
									if (statoCheck != Stato.INSTALLIB)
										statoCheck = Stato.INSTALLDIP;
									lib.IsOk = false;
									continue;
								}
								else
								{
									lib.IsOk = true;
								}
							}
						}
					}
				}

				// A missing library wins over a missing dependency, whatever their order: a missing
				// framework followed by a missing dependency ends as INSTALLIB.
				if (statoCheck == Stato.INSTALLIB || statoCheck == Stato.INSTALLDIP)
					return;

				statoCheck = Stato.OK;
			}
			catch (Exception ex)
			{
				// Combines the message with any inner exception message; statoCheck keeps whatever
				// value it had when the exception was thrown.
				error = "Errore: " + ex.Message + " " + ex.InnerException?.Message;
			}
			#endregion Checks
		}

		private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Closing the splash would otherwise leave no window open and end the application
			// under the default OnLastWindowClose mode, before any dialog appears; Shutdown is
			// called explicitly at the end.
			ShutdownMode = ShutdownMode.OnExplicitShutdown;
			splashscreen.Close();

			try
			{
				switch (statoCheck)
				{
					case Stato.OK:
						Prosegui();
						break;

					case Stato.INSTALLIB:
						Download wd = new Download();
						MainWindow = wd;
						bool? esito = wd.ShowDialog();
						// Libraries are only downloaded here; the program is not started, and the
						// user installs them and runs the updater again.
						if (esito == true)
						{
							Output("Adesso aprirò la cartella con le librerie scaricate, si prega di estrarle ed installarle, in seguito si richiede di eseguire nuovamente il programma, grazie.", AlertLevel.Warning);
							OpenFolder(Path.Combine(quaderno.pathTmp, "DOWNLOAD"));
						}
						break;

					case Stato.INSTALLDIP:
						Download wdip = new Download(Dipendenze.ToList());
						MainWindow = wdip;
						bool? esitoDip = wdip.ShowDialog();
						if (esitoDip == true)
						{
							string path = Path.Combine(quaderno.pathTmp, "DOWNLOAD");
							List<Dipendenza> dipen = Dipendenze.ToList();
							// After a successful download, files in the temporary DOWNLOAD folder
							// that match the queued dependencies are installed, and then the
							// normal version logic in Prosegui runs.
							List<string> fileTrovati = FindMatchingFiles(dipen, path);
							InstallDipendenze(dipen, fileTrovati);

							Prosegui();
						}
						break;

					case Stato.NOPARAM:
						Output($@"Attenzione, il programma non può essere lanciato senza parametri!", AlertLevel.Warning);
						break;

					case Stato.ERRCODE:
						Output($@"Attenzione, il codice passato come parametro non è valido!", AlertLevel.Warning);
						break;

					case Stato.ERRCONF:
						Output($@"Attenzione, il file di configurazione richiesto non esiste!", AlertLevel.Error);
						break;

					case Stato.RUNNING:
						Output($@"Attenzione, l'applicazione {config.nome} è già in esecuzione!", AlertLevel.Warning);
						break;

					default:
						if (!string.IsNullOrEmpty(error)) Output($@"{error}", AlertLevel.Error);
						else Output($@"Errore nel tentativo di avviare l'applicazione", AlertLevel.Error);
						break;
				}

			}
			catch (Exception ex)
			{
				Output($@"Errore nel tentativo di avviare l'applicazione: {ex.Message}", AlertLevel.Error);
			}
			// Reached after every branch, because the dialogs above are modal and have already
			// returned.
			Shutdown();
		}

		/// <summary>
		/// Chooses between running, installing and updating by comparing verLocale, verServer and
		/// verOnline, any of which may be null. Because &amp;&amp; binds tighter than ||, the first
		/// test runs the local copy when no other version is known, when the online version is not
		/// newer, or, with no online version, when the server copy is not newer. Example: local
		/// 1.2, no online version and server 1.1 runs directly; local 1.2 with online 1.3 goes to
		/// the update window.
		/// </summary>
		private void Prosegui()
		{
			// Versione installata ed aggiornato ed esecuzione direttamente l'applicativo
			if (verLocale != null &&
				((verOnline == null && verServer == null) || // Non essendoci connessione ad internet
				(verOnline != null && verOnline <= verLocale || // Se ho la vers. Online uso quella
				(verOnline == null && verServer != null && verServer <= verLocale)))) // Se non ho l'Online uso quella di server
				Funz.esegui();

			// Non esiste installazione in locale, procedo con la procedura di download
			else if (verOnline != null && verLocale == null && verServer == null)
			{
				// Reached only when there is an online version and neither a local nor a server
				// copy.
				Install p = new Install();
				MainWindow = p;

				if (p.ShowDialog() == true)
					Funz.esegui();
			}

			// Esiste uno aggiornamento online o sul server
			else if ((verOnline != null && verLocale != null && verOnline > verLocale) ||
					 (verOnline != null && verServer != null && verOnline > verServer) ||
					 (verServer != null && verLocale != null && verServer > verLocale) ||
					 (verServer != null && verLocale == null))
			{
				// A newer online or server version, or a server copy with no local one, opens this
				// window; the program starts only if it returns true. If every version is null,
				// the error message is shown instead.
				Update u = new Update();
				MainWindow = u;

				if (u.ShowDialog() == true)
					Funz.esegui();
			}
			else
				Output($@"Errore nel tentativo di avviare l'applicazione", AlertLevel.Error);
		}

		/// <summary>
		/// Appends the messages logged since the mid-run flush.
		/// </summary>
		private void Application_Exit(object sender, ExitEventArgs e)
		{
			if (debug)
				File.AppendAllText(myExePath + "/netstart_log.txt", log.ToString());
		}

		/// <summary>
		/// Info messages are recorded only when a debug flag is set; Warning and Error messages
		/// also appear in an AlertBox.
		/// </summary>
		internal static void Output(string msg, AlertLevel level = AlertLevel.Info)
		{
			if (level != AlertLevel.Info)
				AlertBox.Show(msg, level, "Quaderno Elettronico DotNet Update");

			if (debug || debugSviluppo)
			{
				log.AppendLine(msg);
				Console.WriteLine(msg);
			}
		}
	}
}
