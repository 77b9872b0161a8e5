/*
 * Holds license, owner and path data for a Quaderno. It derives a TEMP folder under pathLocale and
 * a DOWNLOAD folder under that.
 */
using System;
using System.IO;
using QENetUpdate.Modelli;

namespace QENetUpdate.Modelli
{
    internal class Quaderno
    {
        internal int licenza;

        internal string intestatario = "";
        /// <summary>
        /// Empty whenever pathTmp is empty, so callers must check for "" before using it as a
        /// folder.
        /// </summary>
        internal string pathDownload
        {
            get
            {
                if (string.IsNullOrEmpty(pathTmp))
                {
                    return "";
                }

                return Path.Combine(pathTmp, "DOWNLOAD");
            }
        }
        internal bool isServer = true;
        internal string pathLocale = "";

        internal string pathServer = "";

        /// <summary>
        /// Returns "" when pathLocale is empty or does not exist on disk. For example, an existing
        /// "C:\Q" gives "C:\Q\TEMP". The TEMP folder itself is not checked.
        /// </summary>
        internal string pathTmp
        {
            get
            {
                if (string.IsNullOrEmpty(pathLocale) || !Directory.Exists(pathLocale))
                {
                    return "";
                }

                return Path.Combine(pathLocale, "TEMP");
            }
        }

        internal DateTime? version;

        internal string pathGuidaStorico = "";
    }
}
