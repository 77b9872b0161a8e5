using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Org.BouncyCastle.Security;

namespace QEFirma
{
    /// <summary>
    /// Seals the signature images into the PDF being signed, digitally signed with the
    /// certificate chosen through CertUtils when there is one, and registers certificates.
    /// </summary>
    internal static class pdfsealer
    {
        /// <summary>
        /// Seals the signer's image into App.parametri.percorso. The image lies beside the
        /// executable, a stamp in its CONFIG folder. The PDF is written to App.outputpdf, a
        /// "[Firmato]" copy in the same folder, which then replaces it.
        /// </summary>
        internal static void iniziadigitale(PosizioneFirma firma)
        {
            string png = firma.isTimbro ? Path.Combine(App.currDir, "CONFIG", firma.fileNamePng) : Path.Combine(App.currDir, firma.fileNamePng);
            App.outputpdf = Path.Combine(Path.GetDirectoryName(App.parametri.percorso), "[Firmato]" + Path.GetFileName(App.parametri.percorso));
            X509Certificate2 certificato = CertUtils.CertificatoScelto();
            File.AppendAllText(App.fileLog, "Sigillo " + png + " a pagina " + firma.pagina + (certificato != null ? " con il certificato " + certificato.Subject : "") + Environment.NewLine);
            Sigilla(App.parametri.percorso, App.outputpdf, png, firma, App.parametri.motivo, certificato);
        }

        /// <summary>
        /// Puts the image in the signature's rectangle on its page, keeping its proportions, and
        /// marks the signature signed, dated now unless it already has its date.
        /// </summary>
        internal static void Sigilla(string percorso, string output, string png, PosizioneFirma firma, string motivo, X509Certificate2 certificato)
        {
            DateTime dataFirma = firma.dataFirma ?? DateTime.Now;
            using (var input = new FileStream(percorso, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var outputStream = new FileStream(output, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                PdfReader reader = new PdfReader(input);
                // The positions are measured from the top of the page, PDF coordinates from its
                // bottom.
                float altezza = reader.GetPageSize(firma.pagina).Height;
                Rectangle rect = new Rectangle(firma.sinistra, altezza - firma.sotto, firma.destra, altezza - firma.sopra);
                Image img = Image.GetInstance(File.ReadAllBytes(png));
                if (certificato == null)
                {
                    PdfStamper stamper = new PdfStamper(reader, outputStream);
                    img.ScaleToFit(rect.Width, rect.Height);
                    img.SetAbsolutePosition(rect.Left, rect.Bottom);
                    stamper.GetOverContent(firma.pagina).AddImage(img);
                    stamper.Close();
                }
                else
                {
                    // Appending keeps valid the signatures already in the file.
                    PdfStamper stamper = PdfStamper.CreateSignature(reader, outputStream, '\0', null, true);
                    PdfSignatureAppearance sap = stamper.SignatureAppearance;
                    sap.Image = img;
                    sap.ImageScale = -1;
                    sap.Layer2Text = "";
                    // One layer: the page shows only the signature image, without the validity text and mark.
                    sap.Acro6Layers = true;
                    sap.Reason = motivo;
                    sap.SignDate = dataFirma;
                    sap.SetVisibleSignature(rect, firma.pagina, null);
                    sap.SetCrypto(DotNetUtilities.GetKeyPair(certificato.PrivateKey).Private, new[] { DotNetUtilities.FromX509Certificate(certificato) }, null, PdfSignatureAppearance.WincerSigned);
                    stamper.Close();
                }
            }
            File.Delete(percorso);
            File.Move(output, percorso);
            firma.firmato = true;
            firma.dataFirma = dataFirma;
        }

        /// <summary>
        /// Imports a certificate with its private key from a .pfx/.p12 file into the user's store,
        /// where CertUtils.SelezioneCertificato can choose it. The key is marked exportable, since
        /// the sealing hands it to iTextSharp.
        /// </summary>
        internal static void RegistraCertificato()
        {
            System.Windows.Forms.OpenFileDialog dialogo = new System.Windows.Forms.OpenFileDialog();
            dialogo.Filter = "Certificati (*.PFX;*.P12)|*.PFX;*.P12";
            dialogo.CheckFileExists = true;
            if (dialogo.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            App.password = Microsoft.VisualBasic.Interaction.InputBox("Password del certificato", App.infoCaption, "");
            try
            {
                X509Certificate2 certificato = new X509Certificate2(dialogo.FileName, App.password, X509KeyStorageFlags.PersistKeySet | X509KeyStorageFlags.UserKeySet | X509KeyStorageFlags.Exportable);
                X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                store.Open(OpenFlags.ReadWrite);
                store.Add(certificato);
                store.Close();
                File.AppendAllText(App.fileLog, "Registrato certificato " + certificato.Subject + Environment.NewLine);
                MessageBox.Show("Certificato registrato: " + certificato.Subject, App.infoCaption, MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (CryptographicException ex)
            {
                MessageBox.Show("Impossibile registrare il certificato: " + ex.Message, App.errCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
    }
}
