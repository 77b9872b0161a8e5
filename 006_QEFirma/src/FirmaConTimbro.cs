/*
 * Signs the document with a saved stamp image instead of a remote tablet. The constructor shows
 * the Alert window as the main window and wires a BackgroundWorker. Avvia then makes sure
 * CONFIG\firma_timbro.png exists, asking the user for an image if it does not, and starts the
 * worker. Worker_DoWork marks every signature position in App.parametri.firme as a stamp with that
 * file name and hands each one to pdfsealer.iniziadigitale, keeping any exception message in
 * _error. Worker_RunWorkerCompleted shows that message on the UI thread and closes the window, so
 * Avvia must follow the constructor, which creates both.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;

namespace QEFirma
{
    public class FirmaConTimbro
    {
        Alert info;
        bool firmato;
        BackgroundWorker worker;
        string _error;
        string guid;
        string fileTimbroName;
        public FirmaConTimbro()
        {
            firmato = false;
            if (File.Exists(App.fileDispositivo))
            {
                string[] datiDispositivo = File.ReadAllLines(App.fileDispositivo);
                guid =  datiDispositivo[1];
            }
            // First() throws if App.parametri.firme is empty, so at least one signature position
            // must exist before the window can be built.
            info = new Alert(App.parametri.motivo,
                                        App.parametri.firme.First().suffisso, App.parametri.firme.First().nominativo);
            
                                            
            worker = new BackgroundWorker();
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            info.Show();
            Application.Current.MainWindow = info;
        }
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!string.IsNullOrEmpty(_error))
            {
                MessageBox.Show(_error, App.errCaption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            info.Close();
        }
        
        /// <summary>
        /// Effettua la firma del documento applicando il timbro a ogni posizione di firma
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                File.AppendAllText(App.fileLog, "Inizio digitale" + "\r\n");

                foreach (PosizioneFirma item in App.parametri.firme)
                {
                    // Only the bare file name is stored, not the CONFIG path, and the same name
                    // goes to every position.
                    item.fileNamePng = fileTimbroName;
                    item.isTimbro = true;
                    pdfsealer.iniziadigitale(item);
                }
            }
            catch (Exception ex)
            {
                // An exception stops the loop, so positions after the failing one are not
                // processed; the message is shown once the worker completes.
                _error = ex.Message;
            }
        }
        /// <summary>
        /// Avvia la procedura di firma
        /// </summary>
        public void Avvia()
        {
            File.AppendAllText(App.fileLog, "Controllo esistenza timbro" + "\r\n");
            string pathTimbroFile = Path.Combine(App.currDir, "CONFIG", "firma_timbro.png");
            // fileTimbroName stays empty exactly when the stamp file is missing, which is what the
            // check below tests.
            this.fileTimbroName = File.Exists(pathTimbroFile) ? "firma_timbro.png" : "";
            if (string.IsNullOrEmpty(this.fileTimbroName))
            {
                MessageBox.Show("Prima di firmare si deve caricare un immagine (timbro o firma scannerizzata)! Adesso aprirò la schermata di configurazione, si prega di selezionare un file immagine valido (png/jpg) con rapporto 16/9 o dimensioni 200x100 pixel e preferibilmente sfondo trasparente. Se non hai un immagine a disposizione, puoi generarne una tramite cellulare, andando su www.servizio-tratto.example e selezionando il servizio Acquisizione Tratto.",
                    App.infoCaption, MessageBoxButton.OK, MessageBoxImage.Exclamation);

                System.Windows.Forms.OpenFileDialog dialogo = new System.Windows.Forms.OpenFileDialog();
                dialogo.Filter = "Image Files(*.PNG;*.JPG)|*.PNG;*.JPG";
                dialogo.Multiselect = false;
                dialogo.CheckFileExists = true;
                dialogo.CheckPathExists = true;
                if (dialogo.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {


                    // The image is copied into a new Bitmap before saving, since saving over a
                    // file that an Image loaded from is not allowed by GDI+. The picked file is
                    // released once copied.
                    System.Drawing.Bitmap bmp;
                    using (System.Drawing.Image scelta = System.Drawing.Image.FromFile(dialogo.FileName))
                        bmp = new System.Drawing.Bitmap(scelta);
                    // Only pixels that are exactly white become transparent, so an off-white
                    // scanned background stays visible.
                    bmp.MakeTransparent(System.Drawing.Color.White);
                    bmp.Save(pathTimbroFile, System.Drawing.Imaging.ImageFormat.Png);
                    bmp.Dispose();
                    this.fileTimbroName = "firma_timbro.png";
                    worker.RunWorkerAsync();
                    return;
                }

                // Cancelling the file dialog ends the procedure without signing, by closing the
                // alert window.
                info.Close();
                return;

            }
            worker.RunWorkerAsync();

        }
    }
}
