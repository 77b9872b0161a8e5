using System.IO;

namespace QEFirma
{
    /// <summary>
    /// The settings in CONFIG\config.xml beside the executable.
    /// </summary>
    public class Config
    {
        public bool RDP;
        public bool RemoteFX;
        public bool forceHtmlViewer;
        public bool forcePdfViewer;
        public string com = "";
        public string tipopad = "";
        public string UrlApi = "";
        public int baud;
        public int indiceSchermoWacom;
        /// <summary>
        /// Thumbprint of the certificate chosen with CertUtils.SelezioneCertificato; empty seals
        /// the signature image without a digital signature.
        /// </summary>
        public string certificato = "";

        /// <summary>
        /// A missing file gives the default settings.
        /// </summary>
        public static Config CaricaConfigurazioni(string path)
        {
            return File.Exists(path) ? XmlUtils.DeserializeXMLFileToObject<Config>(path) : new Config();
        }

        public static void SalvaConfigurazioni(Config cfg, string path)
        {
            XmlUtils.SerializeObjectToXMLFile(path, cfg);
        }
    }
}
