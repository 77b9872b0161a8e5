using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace CalbeVia.Tests
{
    /// <summary>
    /// Starts the stand-in API server (stubs/ApiServer) as a child process on a free loopback port,
    /// with a data folder of its own, and ends it when the tests are done.
    /// </summary>
    public class ServerApi : IDisposable
    {
        public const string Utente = "utente";
        public const string Password = "segreto";

        readonly Process processo;
        readonly string cartella = Path.Combine(Path.GetTempPath(), "ApiServer-" + Guid.NewGuid().ToString("N"));

        public string Url { get; }
        public string Cartella => cartella;

        public ServerApi() : this(Utente, Password) { }

        protected ServerApi(string utente, string password)
        {
            var libera = new TcpListener(IPAddress.Loopback, 0);
            libera.Start();
            int porta = ((IPEndPoint)libera.LocalEndpoint).Port;
            libera.Stop();

            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ApiServer.exe");
            string argomenti = $"{porta} \"{cartella}\" {utente} {password}";
            bool mono = Type.GetType("Mono.Runtime") != null;
            processo = Process.Start(new ProcessStartInfo(mono ? "mono" : exe, mono ? $"\"{exe}\" {argomenti}" : argomenti)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // the server writes its first line once it listens
            if (processo.StandardOutput.ReadLine() == null)
                throw new InvalidOperationException("ApiServer non avviato");
            Url = "http://127.0.0.1:" + porta + "/";
        }

        public void Dispose()
        {
            processo.Kill();
            processo.WaitForExit();
            Directory.Delete(cartella, true);
        }
    }
}
