/*
 * Copies a folder tree on a BackgroundWorker and relays progress and completion through two static
 * events. CopiaTuttoAsync stores the source and destination in static fields and starts a new
 * worker. DoWork copies every file except names starting with netstart and extensions ending in
 * .db, reporting a rounded percentage and the file name for each one. The worker's ProgressChanged
 * and RunWorkerCompleted handlers forward to CopiaTuttoProgressChanged and CopiaTuttoCompleted;
 * the latter carries any exception thrown in DoWork. The static fields hold a single copy job at a
 * time.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.IO;
using QENetUpdate.Controlli;
using static QENetUpdate.Modelli.Costanti;

namespace QENetUpdate.Utili
{
    internal static class Net
    {
        public delegate void CompletedEventHandler(AsyncCompletedEventArgs e);
        /// <summary>
        /// Raised with the worker's Error, which is null on success. Cancelled is passed as false
        /// every time.
        /// </summary>
        public static event CompletedEventHandler CopiaTuttoCompleted;

        public delegate void ProgressChangedEventHandler(ProgressChangedEventArgs e);
        public static event ProgressChangedEventHandler CopiaTuttoProgressChanged;

        static BackgroundWorker background;
        static string dirOrigine;
        static string dirDestinazione;
        public static void CopiaTuttoAsync(string SourcePath, string DestinationPath)
        {

            dirOrigine = SourcePath;
            dirDestinazione = DestinationPath;

            // When CopiaTuttoAsync is called on a thread with a synchronization context, such as
            // the WPF UI thread, the progress and completion handlers run on that thread.
            background = new BackgroundWorker();
            background.WorkerReportsProgress = true;
            background.DoWork += new DoWorkEventHandler(Background_DoWork);
            background.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(Background_ProgressChanged);
            background.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Background_RunWorkerCompleted);
            background.RunWorkerAsync();

        }

        private static void Background_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            CopiaTuttoProgressChanged?.Invoke(e);
        }

        private static void Background_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            CopiaTuttoCompleted?.Invoke(new AsyncCompletedEventArgs(e.Error, false, null));
        }

        private static void Background_DoWork(object sender, DoWorkEventArgs e)
        {
            ProgressChangedEventArgs progressInfo = new ProgressChangedEventArgs(0, null);

            var files = Directory.GetFiles(dirOrigine, "*.*", SearchOption.AllDirectories);
            // totale uses the same filter as the loop, so the last file reports 100. With 3 files
            // the reports are 33, 67 and 100. With no files the loop never divides.
            int totale = files.Count(x => !Path.GetFileName(x).StartsWith("netstart") && !Path.GetExtension(x).EndsWith(".db"));
            int fileelaborati = 0;
            int percentage = 0;
            //Ciclo tutti i file nella root
            foreach (string file in files.Where(x => !Path.GetFileName(x).StartsWith("netstart") && !Path.GetExtension(x).EndsWith(".db")))
            {
                fileelaborati++;

                percentage = (int)Math.Round(100d / totale * fileelaborati);
                progressInfo = new ProgressChangedEventArgs(percentage, Path.GetFileName(file));
                background.ReportProgress(percentage, Path.GetFileName(file));
                Console.WriteLine("Copio file " + file);
                // The destination is built by replacing the source text in the full path. With
                // source C:\A and destination D:\B, C:\A\x\f.txt goes to D:\B\x\f.txt, and D:\B\x
                // is created first.
                var cartellaDestinazione = Path.GetDirectoryName(file.Replace(dirOrigine, dirDestinazione));
                if (!Directory.Exists(cartellaDestinazione))
                {
                    Directory.CreateDirectory(cartellaDestinazione);
                }

                // Existing destination files are overwritten.
                File.Copy(file, file.Replace(dirOrigine, dirDestinazione), true);
            }




            Console.WriteLine("Copia completata");
        }
    }
}
