using System.Windows.Forms;

namespace QEFirma
{
    /// <summary>
    /// Windows Forms control showing a PDF through the Acrobat Reader ActiveX, for the preview
    /// windows when forcePdfViewer is set.
    /// </summary>
    public class PdfViewer : UserControl
    {
        private readonly AxAcroPDFLib.AxAcroPDF acroPdf = new AxAcroPDFLib.AxAcroPDF();
        private string pdfFilePath;

        public PdfViewer()
        {
            acroPdf.Dock = DockStyle.Fill;
            Controls.Add(acroPdf);
        }

        /// <summary>
        /// The file to show; Reader's open parameters may follow a '#'.
        /// </summary>
        public string PdfFilePath
        {
            get { return pdfFilePath; }
            set
            {
                pdfFilePath = value;
                acroPdf.LoadFile(value);
            }
        }
    }
}
