// STAND-IN di CIE.MRTD.SDK.Util (libreria CIE.MRTD.SDK, non servita da alcun registro).
// Contiene solo quanto serve agli altri file dello stand-in: la conversione esadecimale
// dei file-carta e la lettura ASN.1 BER-TLV dei gruppi di dati della carta.
using System;
using System.Collections.Generic;

namespace CIE.MRTD.SDK.Util
{
    public static class Hex
    {
        public static byte[] Decodifica(string testo)
        {
            string pulito = testo.Replace(" ", string.Empty).Trim();
            if (pulito.Length % 2 != 0)
                throw new FormatException("Stringa esadecimale di lunghezza dispari");
            byte[] dati = new byte[pulito.Length / 2];
            for (int i = 0; i < dati.Length; i++)
                dati[i] = Convert.ToByte(pulito.Substring(i * 2, 2), 16);
            return dati;
        }
    }

    /// <summary>Un elemento ASN.1 BER-TLV: etichetta, valore e, se costruito, i figli.</summary>
    public class ASN1Tag
    {
        public int Tag { get; private set; }
        public byte[] Valore { get; private set; }
        public List<ASN1Tag> Figli { get; private set; }

        public static ASN1Tag Parse(byte[] dati)
        {
            int posizione = 0;
            return Leggi(dati, ref posizione);
        }

        private static ASN1Tag Leggi(byte[] dati, ref int posizione)
        {
            // Etichetta: il primo byte con i 5 bit bassi a 1 prosegue nei byte successivi
            // finche' il bit alto e' acceso.
            byte primo = dati[posizione++];
            int tag = primo;
            if ((primo & 0x1F) == 0x1F)
            {
                byte b;
                do
                {
                    b = dati[posizione++];
                    tag = (tag << 8) | b;
                } while ((b & 0x80) != 0);
            }

            // Lunghezza: forma breve sotto 0x80, altrimenti 0x8n seguito da n byte.
            int lunghezza = dati[posizione++];
            if (lunghezza >= 0x80)
            {
                int numeroByte = lunghezza & 0x7F;
                lunghezza = 0;
                for (int i = 0; i < numeroByte; i++)
                    lunghezza = (lunghezza << 8) | dati[posizione++];
            }
            if (posizione + lunghezza > dati.Length)
                throw new FormatException(string.Format("TLV {0:X} troncato", tag));

            ASN1Tag elemento = new ASN1Tag { Tag = tag, Valore = new byte[lunghezza], Figli = new List<ASN1Tag>() };
            Array.Copy(dati, posizione, elemento.Valore, 0, lunghezza);

            // Il bit 0x20 del primo byte indica un elemento costruito, fatto di altri TLV.
            if ((primo & 0x20) != 0)
            {
                int interno = 0;
                while (interno < lunghezza)
                    elemento.Figli.Add(Leggi(elemento.Valore, ref interno));
            }
            posizione += lunghezza;
            return elemento;
        }

        /// <summary>Primo discendente (in profondita') con l'etichetta data, o null.</summary>
        public ASN1Tag Cerca(int tag)
        {
            foreach (ASN1Tag figlio in Figli)
            {
                if (figlio.Tag == tag)
                    return figlio;
                ASN1Tag trovato = figlio.Cerca(tag);
                if (trovato != null)
                    return trovato;
            }
            return null;
        }
    }
}
