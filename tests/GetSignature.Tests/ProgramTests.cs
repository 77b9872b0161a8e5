/*
 * Runs GetSignature.exe as a child process under mono and checks its exit code and the PDF it
 * writes. Each test gets its own temp folder, which is also the process's working directory. HTML
 * sources are written into that folder, and the first page's raw content stream is read back with
 * iTextSharp. The tests cover two ways of marking where signatures go (meta tags and div
 * elements), how the output file is named and where it lands, page sizes, and the exit codes 2, 3
 * and 4 for bad input or a cancelled capture.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using iTextSharp.text.pdf;
using Xunit;

namespace GetSignature.Tests
{
    /// <summary>Runs GetSignature.exe under Mono on HTML files written here, as the suite starts it.</summary>
    public class ProgramTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets a fresh folder; the GUID
        /// in "N" form (32 hex digits, no hyphens) keeps parallel or repeated runs apart.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "getsignature-" + Guid.NewGuid().ToString("N"));

        public ProgramTests() { Directory.CreateDirectory(dir); }

        /// <summary>
        /// The recursive delete runs after each test and also removes the PDFs the program wrote.
        /// </summary>
        public void Dispose() { Directory.Delete(dir, true); }

        /// <summary>
        /// Returns the process exit code. Each argument is wrapped in double quotes and joined with
        /// spaces, so temp paths that contain spaces stay single arguments. The exe is looked up
        /// next to the test assembly, so it must be copied into the test output folder.
        /// </summary>
        private int Run(string capture, params string[] args)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GetSignature.exe") + "\" " + string.Join(" ", Array.ConvertAll(args, a => "\"" + a + "\"")))
            {
                // UseShellExecute must be false for output redirection and EnvironmentVariables to
                // take effect. The working directory is the test folder, which lets bare file
                // names resolve there.
                UseShellExecute = false,
                WorkingDirectory = dir,
                RedirectStandardOutput = true
            };
            // MONO_IOMAP=all makes mono tolerate Windows-style paths, that is, case differences
            // and backslashes.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            // The capture mode reaches the program only through this variable. Most tests pass
            // null; the cancel test passes a value under which capture ends cancelled.
            start.EnvironmentVariables["SIGNATUREPAD_CAPTURE"] = capture;
            using (Process process = Process.Start(start))
            {
                // Draining stdout before WaitForExit keeps the child from blocking on a full pipe
                // buffer, which would hang the test.
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        private string Write(string name, string body)
        {
            string path = Path.Combine(dir, name);
            // Wraps the fragment in a minimal html/body and returns the full path, which is then
            // passed with -in.
            File.WriteAllText(path, "<html><body>" + body + "</body></html>");
            return path;
        }

        // The first page's content stream: its text and the images it draws.
        private static string PageContent(string pdf)
        {
            // ISO-8859-1 maps each byte to exactly one character, so the stream's bytes survive as
            // text for Contains and Regex. A Latin-1 byte such as ù reads back as that character,
            // which the UTF-8 test relies on.
            PdfReader reader = new PdfReader(pdf);
            try { return Encoding.GetEncoding("ISO-8859-1").GetString(reader.GetPageContent(1)); }
            finally { reader.Close(); }
        }

        [Fact]
        public void MetaPlacesOnPageGiveOnePdfWithBothSignatures()
        {
            // Each meta content holds '#'-separated key:value pairs. Both places are on page 1
            // with the same 200x80 size and vpos 700, and differ only in hpos (50 and 300).
            string source = Write("consenso.html", "<div class=\"page\"><p>Consenso informato del paziente</p>" +
                "<meta name=\"firma\" content=\"who:Mario Rossi#why:Consenso#width:200#height:80#hpos:50#vpos:700#pag:1\">" +
                "<meta name=\"firma\" content=\"who:Anna Bianchi#why:Medico#width:200#height:80#hpos:300#vpos:700#pag:1\"></div>");

            // Without -out the PDF takes the source's name with .pdf, in the source's folder; -a
            // and -t are passed through.
            Assert.Equal(0, Run(null, "-in", source, "-a", "Studio", "-t", "Consenso"));

            string content = PageContent(Path.Combine(dir, "consenso.pdf"));
            Assert.Contains("Consenso informato del paziente", content);
            // "/Name Do" is the PDF operator that paints an XObject, so two matches mean both
            // signature images were drawn.
            Assert.Equal(2, Regex.Matches(content, @"/\w+ Do").Count);
            Assert.True(File.Exists(source));
            // Listing the folder proves that only the source and the PDF remain, with no leftover
            // intermediate files.
            string[] left = Array.ConvertAll(Directory.GetFiles(dir), Path.GetFileName);
            Array.Sort(left);
            Assert.Equal(new[] { "consenso.html", "consenso.pdf" }, left);
        }

        [Fact]
        public void DivPlaceGivesPdfAtOutAndDeletesSourceWithDs()
        {
            // The div form takes who and why from attributes and the size from the style's px
            // width and height.
            string source = Write("lettera.html", "<p>Lettera di incarico</p><div name=\"firma\" who=\"Mario Rossi\" why=\"Incarico\" style=\"width:240px;height:90px\"></div>");
            string output = Path.Combine(dir, "firmato.pdf");

            // -out chooses the PDF path, -p A5 sets the page size, and -ds deletes the source
            // after success, as checked at the end.
            Assert.Equal(0, Run(null, "-in", source, "-out", output, "-p", "A5", "-ds"));

            string content = PageContent(output);
            Assert.Contains("Lettera di incarico", content);
            Assert.Single(Regex.Matches(content, @"/\w+ Do"));
            Assert.False(File.Exists(source));
        }

        [Fact]
        public void BareNamesAreTakenInTheCurrentFolderAndTheDefaultPdfKeepsTheSourceName()
        {
            // One name has an extra dot before .html, the other has no extension at all.
            Write("verbale.2024.html", "<p>Verbale</p>");
            string source = Write("verbale", "<p>Verbale</p>");

            // A bare name resolves against the working directory, and only the last extension is
            // replaced, giving verbale.2024.pdf.
            Assert.Equal(0, Run(null, "-in", "verbale.2024.html"));
            // A source without an extension gets .pdf appended: verbale gives verbale.pdf.
            Assert.Equal(0, Run(null, "-in", source));
            // A relative -out is also resolved in the working directory, so firmato.pdf lands in
            // the test folder.
            Assert.Equal(0, Run(null, "-in", source, "-out", "firmato.pdf"));

            Assert.True(File.Exists(Path.Combine(dir, "verbale.2024.pdf")));
            Assert.True(File.Exists(Path.Combine(dir, "verbale.pdf")));
            Assert.True(File.Exists(Path.Combine(dir, "firmato.pdf")));
        }

        [Fact]
        public void Utf8TextAndSpacedDivStyleReachTheA3Pdf()
        {
            // Accented letters and a plus sign test the text encoding; spaces after the colons and
            // semicolons test style parsing.
            string source = Write("lettera.html", "<p>Consenso pi\u00f9 \u00e8 1+1</p><div name=\"firma\" who=\"Mario Rossi\" why=\"Incarico\" style=\"width: 240px; height: 90px\"></div>");

            Assert.Equal(0, Run(null, "-in", source, "-p", "A3"));

            // The matrix checked below comes from 240 × 802 / 1123 ≈ 171.4 and 90 × 802 / 1123 ≈
            // 64.27, the width and height scales of the image's cm operator.
            string content = PageContent(Path.Combine(dir, "lettera.pdf"));
            Assert.Contains("Consenso pi\u00f9 \u00e8 1+1", content);
            // 240x90 px laid on the A3 web page width, 1123 px across the page's 802 points.
            Assert.Contains("171.4 0 0 64.27 ", content);
        }

        [Fact]
        public void MissingSourceExits3AndMissingDestinationFolderExits4()
        {
            // A missing source gives exit code 3.
            Assert.Equal(3, Run(null, "-in", Path.Combine(dir, "assente.html")));

            string source = Write("doc.html", "<p>Testo</p>");
            // The source exists but the destination folder does not, which gives exit code 4.
            Assert.Equal(4, Run(null, "-in", source, "-out", Path.Combine(dir, "assente", "doc.pdf")));
        }

        [Fact]
        public void DivWithoutWhoExits2BeforeAnySignature()
        {
            // The div has why and a size but no who attribute.
            string source = Write("doc.html", "<div name=\"firma\" why=\"Consenso\" style=\"width:200px;height:80px\"></div>");

            Assert.Equal(2, Run(null, "-in", source));
            // Exit 2 here comes before any capture, and no PDF is written.
            Assert.False(File.Exists(Path.Combine(dir, "doc.pdf")));
        }

        [Fact]
        public void CancelledCaptureExits2WithoutPdf()
        {
            string source = Write("doc.html", "<div name=\"firma\" who=\"Mario Rossi\" why=\"Consenso\" style=\"width:200px;height:80px\"></div>");

            // A cancelled capture also exits with 2 and leaves no PDF.
            Assert.Equal(2, Run("DynCaptCancel", "-in", source));
            Assert.False(File.Exists(Path.Combine(dir, "doc.pdf")));
        }
    }
}
