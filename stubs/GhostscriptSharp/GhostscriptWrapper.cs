// Stand-in for GhostscriptSharp, a wrapper over the Ghostscript DLL that no registry serves: it
// hands the rendering to Ghostscript's own command (gs), from Debian's ghostscript package.
using System;
using System.Diagnostics;
using System.IO;

namespace GhostscriptSharp
{
    public static class GhostscriptWrapper
    {
        /// <summary>
        /// Renders one page (from 1) of a PDF at dpix by dpiy into outputPath: PNG when its name
        /// ends in .png, JPEG otherwise.
        /// </summary>
        public static void GeneratePageThumb(string inputPath, string outputPath, int page, int dpix, int dpiy)
        {
            string device = Path.GetExtension(outputPath).ToLowerInvariant() == ".png" ? "png16m" : "jpeg";
            ProcessStartInfo psi = new ProcessStartInfo("gs",
                string.Format("-q -dSAFER -dBATCH -dNOPAUSE -sDEVICE={0} -dFirstPage={1} -dLastPage={1} -r{2}x{3} -sOutputFile=\"{4}\" \"{5}\"", device, page, dpix, dpiy, outputPath, inputPath))
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                CreateNoWindow = true
            };
            using (Process gs = Process.Start(psi))
            {
                string errore = gs.StandardError.ReadToEnd();
                gs.WaitForExit();
                if (gs.ExitCode != 0)
                {
                    throw new InvalidOperationException("Ghostscript: " + errore);
                }
            }
        }
    }
}
