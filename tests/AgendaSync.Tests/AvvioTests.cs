/*
 * Runs the built program as its own process on a throwaway Cartella folder and checks what it
 * leaves on disk. The build output is copied under PIXELIB\AgendaSync and started directly or
 * through mono. The program gets up to a minute to write its settings file, then three more
 * seconds in which it must not exit. An empty AGGIORNA.PIX must then make it exit with code 0, and
 * only after that are both settings files read back and compared with the folder root.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace AgendaSync.Tests
{
    public class AvvioTests
    {
        /// <summary>
        /// Il programma, copiato in PIXELIB\AgendaSync della cartella, parte come processo a sé,
        /// ricava i percorsi, carica i .PIX e crea le sue impostazioni, e resta aperto finché
        /// CONFIG\AGGIORNA.PIX non annuncia un aggiornamento: allora si chiude da sé.
        /// </summary>
        [Fact]
        public void Il_programma_parte_sulla_cartella_e_carica_la_configurazione()
        {
            using (var cartella = new Cartella())
            {
                // CodeBase e non Location: xunit può eseguire da una copia del solo assembly
                string origine = Path.GetDirectoryName(new Uri(typeof(Program).Assembly.CodeBase).LocalPath);
                string destinazione = Path.Combine(cartella.Radice, "PIXELIB", "AgendaSync");
                foreach (string file in Directory.GetFiles(origine, "*", SearchOption.AllDirectories))
                {
                    // Keeps the path relative to the build folder, the +1 dropping the separator:
                    // origine C:\bin and file C:\bin\x\a.dll give x\a.dll under destinazione.
                    string copia = Path.Combine(destinazione, file.Substring(origine.Length + 1));
                    Directory.CreateDirectory(Path.GetDirectoryName(copia));
                    File.Copy(file, copia);
                }
                bool mono = Type.GetType("Mono.Runtime") != null;
                // Under Mono the interpreter runs AgendaSync.exe from the working directory;
                // standard error is redirected so the assertion below can show it.
                var avvio = new ProcessStartInfo(mono ? "mono" : Path.Combine(destinazione, "AgendaSync.exe"), mono ? "AgendaSync.exe" : "")
                {
                    WorkingDirectory = destinazione,
                    UseShellExecute = false,
                    RedirectStandardError = true,
                };
                avvio.EnvironmentVariables["MONO_IOMAP"] = "all";
                string impostazioni = Path.Combine(cartella.Radice, "CONFIG", "AgendaSync", "AgendaSync.xml");
                string locale = Path.Combine(cartella.Radice, "CONFIG", "AgendaSync", "AgendaSyncLocale.xml");

                using (Process processo = Process.Start(avvio))
                {
                    try
                    {
                        // At most 600 waits of 100 ms, about 60 seconds, ending early once the
                        // settings file exists or the process has ended.
                        for (int i = 0; i < 600 && !processo.HasExited && !File.Exists(impostazioni); i++)
                        {
                            Thread.Sleep(100);
                        }
                        // Un caricamento fallito chiude il programma
                        Thread.Sleep(3000);
                        // Standard error is read only when the process has ended, to show why it
                        // stopped.
                        Assert.False(processo.HasExited, processo.HasExited ? processo.StandardError.ReadToEnd() : "");

                        cartella.Pix("AGGIORNA.PIX", "");
                        Assert.True(processo.WaitForExit(30000));
                        Assert.Equal(0, processo.ExitCode);
                    }
                    finally
                    {
                        // Kills the process if an assertion failed while it was still running, so
                        // no copy keeps running in the temporary folder.
                        if (!processo.HasExited)
                        {
                            processo.Kill();
                        }
                    }
                }

                var config = new DataSetConfig();
                config.ReadXml(impostazioni);
                Assert.Equal(cartella.Radice, config.Impostazioni.Single().percorso);
                Assert.True(config.Impostazioni.Single().primoavvio);
                var configLocale = new DataSetConfigLocale();
                configLocale.ReadXml(locale);
                Assert.Equal(cartella.Radice, configLocale.Configurazioni.Single().PercorsoServer);
                string log = Path.Combine(destinazione, "log", "AgendaSync.log");
                // The log is optional; when present, 2 matches the two names in AGSTUMED.PIX.
                if (File.Exists(log))
                {
                    Assert.Contains("Medici caricati: 2", File.ReadAllText(log));
                }
            }
        }
    }
}
