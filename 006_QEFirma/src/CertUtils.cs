using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace QEFirma
{
    /// <summary>
    /// The certificate, from the user's store, with which pdfsealer signs the PDFs.
    /// </summary>
    internal static class CertUtils
    {
        /// <summary>
        /// Lets the user choose among the certificates with a private key and saves the choice in
        /// config.xml; cancelling keeps the previous one.
        /// </summary>
        internal static void SelezioneCertificato()
        {
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            X509Certificate2Collection conChiave = new X509Certificate2Collection();
            foreach (X509Certificate2 certificato in store.Certificates)
            {
                if (certificato.HasPrivateKey)
                {
                    conChiave.Add(certificato);
                }
            }
            store.Close();
            X509Certificate2Collection scelti = X509Certificate2UI.SelectFromCollection(conChiave, App.infoCaption, "Scegli il certificato con cui firmare i documenti", X509SelectionFlag.SingleSelection);
            if (scelti.Count > 0)
            {
                App.config.certificato = scelti[0].Thumbprint;
                Config.SalvaConfigurazioni(App.config, App.pathConfig);
                File.AppendAllText(App.fileLog, "Scelto certificato " + scelti[0].Subject + Environment.NewLine);
            }
        }

        /// <summary>
        /// The chosen certificate, or null when none is chosen or it is no longer in the store.
        /// </summary>
        internal static X509Certificate2 CertificatoScelto()
        {
            if (String.IsNullOrEmpty(App.config.certificato))
            {
                return null;
            }
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            X509Certificate2Collection trovati = store.Certificates.Find(X509FindType.FindByThumbprint, App.config.certificato, false);
            store.Close();
            return trovati.Count > 0 ? trovati[0] : null;
        }
    }
}
