/*
 * Tests pdfsealer.Sigilla, which stamps a signature PNG onto one page of a PDF and marks the
 * PosizioneFirma as signed and dated. Without a certificate the PNG is drawn as a plain image;
 * with one it becomes a visible digital signature. Each test builds a two-page A4 PDF and a
 * 400x100 PNG in its own temp folder. Sigilla gets a temporary output name, yet the checks read
 * the original path and find the temporary file gone, so the result replaces the input. Two
 * helpers are also checked: the byte-array-to-stream conversion and the MD5 hash of a text.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using iTextSharp.text.pdf;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using QEFirma;
using Xunit;

namespace QEFirma.Tests
{
    public class PdfSealerTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string pdf;
        private readonly string png;

        public PdfSealerTests()
        {
            Directory.CreateDirectory(dir);
            pdf = Path.Combine(dir, "doc.pdf");
            // The name matches the fileNamePng given in the first test.
            png = Path.Combine(dir, "firma_0.png");
            // An A4 document of two pages and a 4:1 signature image.
            using (FileStream fs = new FileStream(pdf, FileMode.Create))
            {
                iTextSharp.text.Document doc = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4);
                PdfWriter.GetInstance(doc, fs);
                doc.Open();
                doc.Add(new iTextSharp.text.Paragraph("pagina 1"));
                doc.NewPage();
                doc.Add(new iTextSharp.text.Paragraph("pagina 2"));
                doc.Close();
            }
            // Only the size matters here: 400x100 is the 4:1 ratio that the fit checks depend on.
            using (Bitmap bmp = new Bitmap(400, 100))
            {
                bmp.Save(png, ImageFormat.Png);
            }
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// ASCII decoding is enough because the assertions look only for operators and numbers.
        /// </summary>
        private string Contenuto(int pagina)
        {
            // The file is reopened on every call because each Sigilla rewrites it.
            PdfReader reader = new PdfReader(pdf);
            string testo = Encoding.ASCII.GetString(reader.GetPageContent(pagina));
            reader.Close();
            return testo;
        }

        [Fact]
        public void EachSignatureLandsInItsRectangleOnItsPageAndIsMarkedSignedWithItsDate()
        {
            // Rectangles are in points from the top-left corner: A4 is 842 high, so top 100 and
            // bottom 150 put the image's lower edge at 692.
            PosizioneFirma seconda = new PosizioneFirma { pagina = 2, sinistra = 100, sopra = 100, destra = 300, sotto = 150, fileNamePng = "firma_0.png" };
            // Taken before signing so that the stamped date can be bounded from both sides.
            DateTime prima = DateTime.Now;
            // A null certificate means only the image is drawn, with no digital signature.
            pdfsealer.Sigilla(pdf, Path.Combine(dir, "[Firmato]doc.pdf"), png, seconda, "motivo", null);

            Assert.True(seconda.firmato);
            Assert.InRange(seconda.dataFirma.Value, prima, DateTime.Now);
            Assert.False(File.Exists(Path.Combine(dir, "[Firmato]doc.pdf")));
            // The cm matrix is width 300-100=200, height 150-100=50, x 100, and y 842-150=692.
            Assert.Contains("200 0 0 50 100 692 cm", Contenuto(2));
            // Page 1 has no cm operator, so the first signature touched only page 2.
            Assert.DoesNotContain(" cm", Contenuto(1));

            // A second signer on page 1 keeps the first one, and a date already known (the lab's
            // signing date) stays. The 4:1 image fits the 100 x 100 box as 100 x 25.
            DateTime dataLab = new DateTime(2024, 5, 6, 7, 8, 9);
            PosizioneFirma primaPagina = new PosizioneFirma { pagina = 1, sinistra = 50, sopra = 700, destra = 150, sotto = 800, dataFirma = dataLab };
            // In this box the lower edge is at 842-800=42 and x is 50, so the scaled image sits at
            // the box's lower-left corner.
            pdfsealer.Sigilla(pdf, Path.Combine(dir, "[Firmato]doc.pdf"), png, primaPagina, "motivo", null);

            Assert.True(primaPagina.firmato);
            Assert.Equal(dataLab, primaPagina.dataFirma);
            Assert.Contains("100 0 0 25 50 42 cm", Contenuto(1));
            // Page 2's earlier image survives because the second sealing works on the first one's
            // output.
            Assert.Contains("200 0 0 50 100 692 cm", Contenuto(2));
        }

        [Fact]
        public void WithACertificateTheImageBecomesAVisibleDigitalSignatureOfTheDocument()
        {
            // A self-signed certificate with its private key, as the user's store would give it.
            RsaKeyPairGenerator generatore = new RsaKeyPairGenerator();
            generatore.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
            AsymmetricCipherKeyPair chiavi = generatore.GenerateKeyPair();
            X509V3CertificateGenerator cg = new X509V3CertificateGenerator();
            cg.SetSerialNumber(BigInteger.One);
            cg.SetIssuerDN(new X509Name("CN=Prova"));
            cg.SetSubjectDN(new X509Name("CN=Prova"));
            // A validity of one day on either side of now keeps the certificate valid whatever the
            // local clock offset.
            cg.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            cg.SetNotAfter(DateTime.UtcNow.AddDays(1));
            cg.SetPublicKey(chiavi.Public);
            Org.BouncyCastle.X509.X509Certificate bc = cg.Generate(new Asn1SignatureFactory("SHA256WITHRSA", chiavi.Private));
            Pkcs12Store p12 = new Pkcs12StoreBuilder().Build();
            p12.SetKeyEntry("prova", new AsymmetricKeyEntry(chiavi.Private), new[] { new X509CertificateEntry(bc) });
            MemoryStream pfx = new MemoryStream();
            p12.Save(pfx, "pw".ToCharArray(), new SecureRandom());
            // Passing through PKCS#12 bytes gives an X509Certificate2 that carries its private
            // key; Exportable lets code export that key.
            X509Certificate2 certificato = new X509Certificate2(pfx.ToArray(), "pw", X509KeyStorageFlags.Exportable);

            PosizioneFirma firma = new PosizioneFirma { pagina = 2, sinistra = 100, sopra = 100, destra = 300, sotto = 150 };
            pdfsealer.Sigilla(pdf, Path.Combine(dir, "[Firmato]doc.pdf"), png, firma, "CONSENSO", certificato);

            // One appearance layer for the image: no "?" mark (n1) nor validity text (n4) of the older form.
            Assert.DoesNotMatch(@"/n[134] \d+ 0 R", Encoding.ASCII.GetString(File.ReadAllBytes(pdf)));
            PdfReader reader = new PdfReader(pdf);
            AcroFields campi = reader.AcroFields;
            string nome = (string)campi.GetSignatureNames()[0];
            // VerifySignature returns the PKCS#7 object, and Verify checks that the signed digest
            // matches the document bytes.
            PdfPkcs7 pkcs7 = campi.VerifySignature(nome);
            Assert.True(pkcs7.Verify());
            // True only if nothing was appended to the file after the signature.
            Assert.True(campi.SignatureCoversWholeDocument(nome));
            Assert.Equal("CONSENSO", pkcs7.Reason);
            Assert.Equal("CN=Prova", pkcs7.SigningCertificate.SubjectDN.ToString());
            float[] posizione = campi.GetFieldPositions(nome);
            // The positions are the page followed by llx, lly, urx and ury: 2, 100, 842-150=692,
            // 300 and 842-100=742.
            Assert.Equal(new float[] { 2, 100, 692, 300, 742 }, posizione);
            reader.Close();
            Assert.True(firma.firmato);
        }

        [Fact]
        public void TheSignatureImageStreamMadeFromBytesIsReadFromTheStart()
        {
            // The stream must be positioned at the start, or GetInstance would not find the PNG; a
            // width of 400 shows the whole image was read.
            MemoryStream ms = ImageUtils.GetStreamFromByteArray(File.ReadAllBytes(png));
            Assert.Equal(400, iTextSharp.text.Image.GetInstance(ms).Width);
        }

        [Fact]
        public void TheUploadHashIsTheFullMd5OfItsText()
        {
            // Expected as 32 uppercase hex digits, all 16 bytes of the digest.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", Helper.CalculateMD5("abc"));
        }
    }
}
