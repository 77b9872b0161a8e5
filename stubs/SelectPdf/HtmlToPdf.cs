// Replacement for the SelectPdf HTML-to-PDF converter, which no registry serves. It holds only the
// members that 008 GetSignature calls and hands the work to iTextSharp.LGPLv2.Core: its HtmlWorker
// lays the HTML, <img> included, into a PDF document of the chosen page size, margins and
// document information, as a flow of paragraphs and images (CSS positions are not applied). The
// output is a plain PDF: PdfStandard.PdfA is accepted but not
// enforced (PDF/A-1 would need embedded fonts and forbids the transparent signature images).
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.util;
using iTextSharp.text;
using iTextSharp.text.html.simpleparser;
using iTextSharp.text.pdf;

namespace SelectPdf
{
    public enum PdfPageSize { A3, A4, A5 }

    public enum HtmlToPdfPageFitMode { NoAdjustment, AutoFit }

    public enum PdfStandard { Full, PdfA }

    public class PdfDocumentInformation
    {
        public String Author { get; set; }
        public String Title { get; set; }
        public DateTime CreationDate { get; set; } = DateTime.Now;
    }

    public class HtmlToPdfOptions
    {
        public PdfPageSize PdfPageSize { get; set; } = PdfPageSize.A4;
        /// <summary>Width and height in pixels at which the page is laid out (0: the PDF page's).</summary>
        public int WebPageWidth { get; set; }
        public int WebPageHeight { get; set; }
        /// <summary>AutoFit scales the web page width onto the printable width of the PDF page.</summary>
        public HtmlToPdfPageFitMode AutoFitWidth { get; set; }
        public HtmlToPdfPageFitMode AutoFitHeight { get; set; }
        public bool WebPageFixedSize { get; set; }
        public int MarginLeft { get; set; }
        public int MarginTop { get; set; }
        public PdfDocumentInformation PdfDocumentInformation { get; } = new PdfDocumentInformation();
        public PdfStandard PdfStandard { get; set; }
    }

    public class HtmlToPdf
    {
        public HtmlToPdfOptions Options { get; } = new HtmlToPdfOptions();

        /// <summary>Converts the HTML file at path; relative image sources are read beside it.</summary>
        public PdfDocument ConvertUrl(String path)
        {
            Rectangle pageSize = Options.PdfPageSize == PdfPageSize.A3 ? PageSize.A3
                : Options.PdfPageSize == PdfPageSize.A5 ? PageSize.A5 : PageSize.A4;
            MemoryStream output = new MemoryStream();
            Document document = new Document(pageSize, Options.MarginLeft, 0, Options.MarginTop, 0);
            PdfWriter writer = PdfWriter.GetInstance(document, output);

            document.AddAuthor(Options.PdfDocumentInformation.Author ?? "");
            document.AddTitle(Options.PdfDocumentInformation.Title ?? "");
            document.Open();
            writer.Info.Put(PdfName.Creationdate, new PdfDate(Options.PdfDocumentInformation.CreationDate));

            float scale = Options.AutoFitWidth == HtmlToPdfPageFitMode.AutoFit && Options.WebPageWidth > 0
                ? (pageSize.Width - Options.MarginLeft) / Options.WebPageWidth : 1f;
            NullValueDictionary<String, Object> providers = new NullValueDictionary<String, Object>();
            providers["img_provider"] = new ImageProvider(Path.GetDirectoryName(Path.GetFullPath(path)), scale);

            // Read as a browser would: in the charset the document declares, else UTF-8.
            byte[] bytes = File.ReadAllBytes(path);
            Match charset = Regex.Match(Encoding.ASCII.GetString(bytes), "charset=[\"']?([\\w-]+)", RegexOptions.IgnoreCase);
            using (StreamReader reader = new StreamReader(new MemoryStream(bytes), charset.Success ? Encoding.GetEncoding(charset.Groups[1].Value) : Encoding.UTF8))
                foreach (IElement element in HtmlWorker.ParseToList(reader, new StyleSheet(), providers))
                    document.Add(element);

            document.Close();
            return new PdfDocument(output.ToArray());
        }

        private class ImageProvider : IImageProvider
        {
            private readonly String folder;
            private readonly float scale;

            public ImageProvider(String folder, float scale)
            {
                this.folder = folder;
                this.scale = scale;
            }

            public Image GetImage(String src, INullValueDictionary<String, String> h, ChainedProperties cprops, IDocListener doc)
            {
                Image image = Image.GetInstance(File.ReadAllBytes(Path.Combine(folder, src)));
                image.ScaleAbsolute(image.Width * scale, image.Height * scale);
                // Laid as a block of its own: inline, a taller image overlaps the line above it.
                if (h["align"] == null)
                    h["align"] = "left";
                return image;
            }
        }
    }

    public class PdfDocument
    {
        private readonly byte[] content;

        internal PdfDocument(byte[] content)
        {
            this.content = content;
        }

        public void Save(String path)
        {
            File.WriteAllBytes(path, content);
        }
    }
}
