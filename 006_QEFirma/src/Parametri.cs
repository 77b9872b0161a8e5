using System;
using System.Collections.Generic;

namespace QEFirma
{
    /// <summary>
    /// The document to sign, its reason and its signature places, from the command line, the
    /// placement editor or the lab session.
    /// </summary>
    public class Parametri
    {
        public string percorso;
        public string motivo;
        public string hash;
        public List<PosizioneFirma> firme = new List<PosizioneFirma>();
    }

    /// <summary>
    /// One signature place: the signer, the preview type, the page and the rectangle in PDF points
    /// measured from the top-left corner of the page (sopra above sotto), and the signature image
    /// once taken.
    /// </summary>
    public class PosizioneFirma
    {
        public string suffisso;
        public string nominativo;
        public string fileNamePng;
        public int preview;
        public int pagina;
        public int sinistra;
        public int sopra;
        public int destra;
        public int sotto;
        public bool firmato;
        public bool isTimbro;
        public DateTime? dataFirma;
    }
}
