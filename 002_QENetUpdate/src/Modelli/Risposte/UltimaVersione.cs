/*
 * Response model pairing a version string with its list of Librerie entries.
 */
using System.Collections.Generic;

namespace QENetUpdate.Modelli.Risposte
{
    public class UltimaVersione
    {
        public string Versione { get; set; }

        public List<Librerie> Librerie { get; set; }
    }

}
