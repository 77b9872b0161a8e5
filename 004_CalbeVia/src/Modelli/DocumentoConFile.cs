/*
 * Two payload shapes: Dispositivi is the device row that ListaDispositivi deserializes, and
 * DocumentoConFile extends Documento with the extra fields that Carica posts as a multipart form.
 */
using System;
using System.IO;

namespace CalbeVia.Modelli
{
    public class Dispositivi
    {
        public string Id { get; set; }
        public string Modello { get; set; }
        public string IP { get; set; }
        public string Dispositivo { get; set; }
        public string Browser { get; set; }
        public string Engine { get; set; }
        public string OS { get; set; }
        public string OSVersion { get; set; }
        public DateTime PrimoAccesso { get; set; }
        public DateTime UltimoAccesso { get; set; }
        public bool Selezionato { get; set; }
    }

    public class DocumentoConFile : Documento
    {
        public string Titolo { get; set; }
        public string Motivo { get; set; }
        public string Posizioni { get; set; }
        public string Nominativi { get; set; }
        /// <summary>
        /// This is a local file path, not the content: Carica passes it to AddFile, which reads the
        /// file from disk and uploads it as the application/pdf part named File.
        /// </summary>
        public string File { get; set; }
        public string Guid { get; set; }
        public bool AbilitaAllegati { get; set; }
    }
}
