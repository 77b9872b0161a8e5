using System;
using System.IO;
using System.Windows;

namespace QEFirma
{
    /// <summary>
    /// Wraps the FEA provider's SDK for FEA signing; init says whether it started, and App takes
    /// no signature when it did not.
    /// </summary>
    internal class NamirialSDK
    {
        internal bool init;

        internal NamirialSDK()
        {
            string errore;
            try
            {
                NamirialFea.FeaSdk sdk = new NamirialFea.FeaSdk();
                init = sdk.Inizializza(Path.Combine(App.currDir, "CONFIG"));
                errore = sdk.UltimoErrore;
            }
            catch (Exception ex)
            {
                errore = ex.Message;
            }
            File.AppendAllText(App.fileLog, "Inizializzazione FEA: " + (init ? "OK" : errore) + Environment.NewLine);
            if (!init)
            {
                MessageBox.Show("Impossibile inizializzare la firma elettronica avanzata: " + errore, App.errCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
    }
}
