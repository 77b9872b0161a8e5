/*
 * Payloads for the lab calls. DocumentoLab is the JSON body of FinitoLab and ScaricaLab.
 * DocumentoLabConFile adds what CaricaDocLab uploads and what ListaFirmatiLab returns by pincode.
 * The three small classes carry the pincode from CreaSessioneLab, the rows listed per licence and
 * the result of ControlloSessioneLab.
 */
using System;

namespace CalbeVia.Modelli
{
    public class DocFirmati
    {
        public string Pincode { get; set; }
        public string Lavoro { get; set; }
    }
    public class DocumentoLab
    {
        public int? SessioneId { get; set; }
        public string Lavoro { get; set; }
        public string NomeFile { get; set; }
        public string HashMd5 { get; set; }
    }

    public class DocumentoLabConFile : DocumentoLab
    {
        public string Titolo { get; set; }
        public string Dispositivo { get; set; }
        public string Paziente { get; set; }
        public string Mittente { get; set; }
        public string Destinatario { get; set; }
        public string Posizioni { get; set; }
        /// <summary>
        /// Local path of the PDF that CaricaDocLab reads through AddFile. CaricaDocLab posts
        /// neither SessioneId nor the three dates below.
        /// </summary>
        public string Path { get; set; }
        public DateTime? DataCarico { get; set; }
        public DateTime? DataScarico { get; set; }
        public DateTime? DataFirma { get; set; }
    }

    public class Sessione
    {
        public string Pincode { get; set; }
    }

    public class SessioneLab
    {
        public int Licenza { get; set; }
        public string Cliente { get; set; }
    }
}
