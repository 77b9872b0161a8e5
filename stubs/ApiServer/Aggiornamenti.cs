// Stand-in for the "aggiornamenti" routes of the web API, which 002 QENetUpdate's QEApiClient
// calls: the latest version of a program with its libraries, the program's zip for a version,
// and the file of a dependency or of a library by id. The state is the files under
// <data folder>\aggiornamenti:
//   programmi\<eseguibile>\<versione>.zip    the program at that version (the highest is the latest)
//   programmi\<eseguibile>\<versione>.json   optional: its libraries, as the JSON array of Librerie
//   dipendenze\<id>\<file>                   the one file of dependency <id>
//   librerie\<id>\<file>                     the one file of library <id>
using System;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace ApiServer
{
    public partial class Server
    {
        string CartellaAggiornamenti => Path.Combine(CartellaDati, "aggiornamenti");

        partial void RegistraAltreRotte()
        {
            Directory.CreateDirectory(Path.Combine(CartellaAggiornamenti, "programmi"));
            Directory.CreateDirectory(Path.Combine(CartellaAggiornamenti, "dipendenze"));
            Directory.CreateDirectory(Path.Combine(CartellaAggiornamenti, "librerie"));
            Aggiungi("GET", "v1/aggiornamenti/ultimaversione", UltimaVersione);
            Aggiungi("GET", "v1/aggiornamenti/scarica", ScaricaProgramma);
            Aggiungi("GET", "v1/aggiornamenti/dipendenza", ctx => ScaricaPerId(ctx, "dipendenze"));
            Aggiungi("GET", "v1/aggiornamenti/libreria", ctx => ScaricaPerId(ctx, "librerie"));
        }

        /// <summary>
        /// GET v1/aggiornamenti/ultimaversione?eseguibile=&amp;versioneQuaderno= -> {versione, librerie}.
        /// versioneQuaderno (the date of the installed suite) does not change the answer here.
        /// </summary>
        void UltimaVersione(HttpListenerContext ctx)
        {
            string cartella = Path.Combine(CartellaAggiornamenti, "programmi", NomeSicuro(Parametro(ctx, "eseguibile")) ?? "");
            Version ultima = !Directory.Exists(cartella) ? null : Directory.GetFiles(cartella, "*.zip")
                .Select(f => Version.TryParse(Path.GetFileNameWithoutExtension(f), out Version v) ? v : null)
                .Where(v => v != null).OrderByDescending(v => v).FirstOrDefault();
            if (ultima == null)
            {
                RispondiErrore(ctx, 404, "Nessuna versione per " + Parametro(ctx, "eseguibile"));
                return;
            }
            string fileLibrerie = Path.Combine(cartella, ultima + ".json");
            RispondiJson(ctx, new
            {
                Versione = ultima.ToString(),
                Librerie = File.Exists(fileLibrerie) ? JArray.Parse(File.ReadAllText(fileLibrerie)) : new JArray()
            });
        }

        /// <summary>
        /// GET v1/aggiornamenti/scarica?versione=&amp;eseguibile= -> the program's zip.
        /// </summary>
        void ScaricaProgramma(HttpListenerContext ctx)
        {
            string file = Path.Combine(CartellaAggiornamenti, "programmi", NomeSicuro(Parametro(ctx, "eseguibile")) ?? "",
                (NomeSicuro(Parametro(ctx, "versione")) ?? "") + ".zip");
            if (!File.Exists(file))
                RispondiErrore(ctx, 404, "Versione non trovata");
            else
                RispondiByte(ctx, File.ReadAllBytes(file), "application/zip");
        }

        /// <summary>
        /// GET v1/aggiornamenti/dipendenza?id= and v1/aggiornamenti/libreria?id= -> the file.
        /// </summary>
        void ScaricaPerId(HttpListenerContext ctx, string tipo)
        {
            string cartella = Path.Combine(CartellaAggiornamenti, tipo, NomeSicuro(Parametro(ctx, "id")) ?? "");
            string file = Directory.Exists(cartella) ? Directory.GetFiles(cartella).FirstOrDefault() : null;
            if (file == null)
                RispondiErrore(ctx, 404, "File non trovato");
            else
                RispondiByte(ctx, File.ReadAllBytes(file), "application/octet-stream");
        }
    }
}
