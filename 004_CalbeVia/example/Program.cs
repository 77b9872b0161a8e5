/*
 * Runs OpenApiClient against the API URL, user and password given on the command line, in a fixed
 * order: login, list the devices of the licence, open a lab session, upload the given PDF into it,
 * then list the signed documents of that session. The pincode returned by CreaSessioneLab ties the
 * upload and the listing to the same session. The exit code is 1 for fewer than four arguments or
 * for any exception, and 0 otherwise.
 */
using System;
using System.IO;
using CalbeVia.Modelli;

namespace CalbeVia.Esempio
{
    /// <summary>
    /// Esempio d'uso di OpenApiClient: login, lista dispositivi, sessione lab, carico di un PDF e
    /// lista dei documenti firmati.
    /// Uso: CalbeVia.Esempio.exe &lt;url api&gt; &lt;utente&gt; &lt;password&gt; &lt;file pdf&gt;
    /// </summary>
    class Program
    {
        /// <summary>
        /// The same licence number goes to both ListaDispositivi and CreaSessioneLab.
        /// </summary>
        const int Licenza = 1;

        static int Main(string[] args)
        {
            if (args.Length < 4)
            {
                Console.Error.WriteLine("Uso: CalbeVia.Esempio.exe <url api> <utente> <password> <file pdf>");
                return 1;
            }

            try
            {
                var client = new OpenApiClient(args[0], args[1], args[2]);
                Console.WriteLine("Login: " + client.RichiedoAutorizzazioneApi("1"));

                var dispositivi = client.ListaDispositivi("1", Licenza);
                Console.WriteLine("Dispositivi della licenza " + Licenza + ": " + dispositivi.Count);
                foreach (var d in dispositivi)
                    Console.WriteLine("  " + d.Modello + " " + d.Id);

                // This pincode is passed on to CaricaDocLab and ListaFirmatiLab, so both work on
                // the session opened here.
                string pincode = client.CreaSessioneLab("1", Licenza, "CLIENTE");
                Console.WriteLine("Sessione lab, pincode: " + pincode);

                var doc = new DocumentoLabConFile
                {
                    Lavoro = "ESEMPIO",
                    NomeFile = Path.GetFileName(args[3]),
                    Titolo = "Esempio",
                    Destinatario = "Destinatario",
                    Posizioni = "1;50;50;250;100",
                    Path = args[3]
                };
                // client.ErrorMessage is printed beside the upload result whatever that result is,
                // so the line carries any message the client recorded.
                Console.WriteLine("Carico " + doc.NomeFile + ": " + client.CaricaDocLab("1", doc, pincode) + " " + client.ErrorMessage);

                foreach (var f in client.ListaFirmatiLab("1", pincode))
                    Console.WriteLine("Firmato: " + f.NomeFile + " lavoro " + f.Lavoro + " il " + f.DataFirma);
            }
            catch (Exception ex)
            {
                // Any failure in the sequence ends it there, and the later steps are skipped.
                Console.Error.WriteLine("Errore: " + ex.Message);
                return 1;
            }
            return 0;
        }
    }
}
