// Stand-in for the web API that 004 CalbeVia calls (and that 002 QENetUpdate downloads from):
// starts Server on http://127.0.0.1:<porta>/ and serves until the process is ended.
using System;
using System.Linq;
using System.Threading;

namespace ApiServer
{
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 4 || args.Length % 2 != 0)
            {
                Console.Error.WriteLine("Uso: ApiServer.exe <porta> <cartella dati> <utente> <password> [<utente> <password>]...");
                return 1;
            }

            var server = new Server(int.Parse(args[0]), args[1], args.Skip(2).ToArray());
            server.Avvia();
            Console.WriteLine("ApiServer in ascolto su " + server.Indirizzo);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
