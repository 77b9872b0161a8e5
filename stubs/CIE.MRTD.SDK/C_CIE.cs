// STAND-IN di CIE.MRTD.SDK.PARSERLIB.C_CIE (interprete dei dati della CIE della libreria CIE.MRTD.SDK,
// non servita da alcun registro). Lavoro reale: legge tramite EAC i gruppi DG1 (MRZ), DG11 (dati
// personali aggiuntivi), DG12 (dati del rilascio) e DG2 (foto), ne interpreta gli ASN.1 TLV e
// scrive un file di testo con una riga "Campo: valore" ciascuno e i byte dell'immagine della foto.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using CIE.MRTD.SDK.EAC;
using CIE.MRTD.SDK.Util;

namespace CIE.MRTD.SDK.PARSERLIB
{
    public class C_CIE
    {
        private readonly List<KeyValuePair<string, string>> campi = new List<KeyValuePair<string, string>>();
        private readonly byte[] foto;

        public C_CIE(EAC.EAC eac)
        {
            ASN1Tag dg1 = ASN1Tag.Parse(eac.ReadDG(DG.DG1));
            ASN1Tag dg11 = ASN1Tag.Parse(eac.ReadDG(DG.DG11));
            ASN1Tag dg12 = ASN1Tag.Parse(eac.ReadDG(DG.DG12));
            ASN1Tag dg2 = ASN1Tag.Parse(eac.ReadDG(DG.DG2));

            // MRZ a tre righe da 30 caratteri (formato TD1 delle carte d'identita').
            ASN1Tag tagMrz = dg1.Cerca(0x5F1F);
            string mrz = tagMrz == null ? string.Empty : Encoding.ASCII.GetString(tagMrz.Valore);
            if (mrz.Length != 90)
                throw new FormatException("MRZ del DG1 non in formato TD1");

            // Il nome completo del DG11 non e' troncato come quello della MRZ.
            string nomeCompleto = Testo(dg11, 0x5F0E) ?? mrz.Substring(60, 30);
            int separatore = nomeCompleto.IndexOf("<<", StringComparison.Ordinal);
            Aggiungi("Cognome", Pulisci(separatore < 0 ? nomeCompleto : nomeCompleto.Substring(0, separatore)));
            Aggiungi("Nome", separatore < 0 ? string.Empty : Pulisci(nomeCompleto.Substring(separatore + 2)));
            Aggiungi("Sesso", mrz.Substring(37, 1));
            string nascita = Testo(dg11, 0x5F2B);
            Aggiungi("Data di nascita", nascita != null ? Data(nascita) : DataMrz(mrz.Substring(30, 6), false));
            Aggiungi("Luogo di nascita", Elenco(Testo(dg11, 0x5F11)));
            Aggiungi("Cittadinanza", Pulisci(mrz.Substring(45, 3)));
            Aggiungi("Codice fiscale", Testo(dg11, 0x5F10));
            Aggiungi("Indirizzo di residenza", Elenco(Testo(dg11, 0x5F42)));
            Aggiungi("Numero documento", Pulisci(mrz.Substring(5, 9)));
            Aggiungi("Data di rilascio", Data(Testo(dg12, 0x5F26)));
            Aggiungi("Ente di rilascio", Testo(dg12, 0x5F19));
            Aggiungi("Data di scadenza", DataMrz(mrz.Substring(38, 6), true));

            foto = ImmagineVolto(dg2);
        }

        public void saveOnTextFile(string txtPath, string jpegPath)
        {
            using (StreamWriter writer = new StreamWriter(txtPath, false, Encoding.GetEncoding(1252)))
            {
                foreach (KeyValuePair<string, string> campo in campi)
                    writer.WriteLine(campo.Key + ": " + campo.Value);
            }
            File.WriteAllBytes(jpegPath, foto);
        }

        private void Aggiungi(string nome, string valore)
        {
            if (valore != null)
                campi.Add(new KeyValuePair<string, string>(nome, valore));
        }

        private static string Testo(ASN1Tag gruppo, int tag)
        {
            ASN1Tag elemento = gruppo.Cerca(tag);
            return elemento == null ? null : Encoding.UTF8.GetString(elemento.Valore);
        }

        // I "<" di riempimento della MRZ diventano spazi.
        private static string Pulisci(string testo)
        {
            return testo.Replace('<', ' ').Trim();
        }

        // Nei campi del DG11 le parti (comune, provincia...) sono separate da "<".
        private static string Elenco(string testo)
        {
            return testo == null ? null : string.Join(", ", testo.Split(new[] { '<' }, StringSplitOptions.RemoveEmptyEntries));
        }

        // AAAAMMGG -> GG/MM/AAAA
        private static string Data(string aaaammgg)
        {
            if (aaaammgg == null || aaaammgg.Length != 8)
                return aaaammgg;
            return aaaammgg.Substring(6, 2) + "/" + aaaammgg.Substring(4, 2) + "/" + aaaammgg.Substring(0, 4);
        }

        // AAMMGG della MRZ: la scadenza e' sempre in questo secolo, la nascita nel precedente se
        // l'anno supera quello corrente.
        private static string DataMrz(string aammgg, bool scadenza)
        {
            int anno = int.Parse(aammgg.Substring(0, 2));
            int secolo = scadenza || anno <= DateTime.Now.Year % 100 ? 2000 : 1900;
            return Data((secolo + anno).ToString() + aammgg.Substring(2));
        }

        /// <summary>
        /// Immagine del volto dal blocco biometrico (5F2E o 7F2E) del DG2, nel formato ISO/IEC 19794-5:
        /// intestazione generale di 14 byte ("FAC\0"), intestazione del volto di 20 byte, 8 byte per
        /// ogni punto caratteristico, 12 byte di informazioni sull'immagine, poi i byte dell'immagine.
        /// </summary>
        private static byte[] ImmagineVolto(ASN1Tag dg2)
        {
            ASN1Tag blocco = dg2.Cerca(0x5F2E) ?? dg2.Cerca(0x7F2E);
            if (blocco == null)
                throw new FormatException("DG2 senza blocco biometrico");
            byte[] b = blocco.Valore;
            if (b.Length < 46 || b[0] != 'F' || b[1] != 'A' || b[2] != 'C' || b[3] != 0)
                throw new FormatException("Blocco biometrico del DG2 non ISO/IEC 19794-5");
            int puntiCaratteristici = (b[18] << 8) | b[19];
            int inizio = 14 + 20 + 8 * puntiCaratteristici + 12;
            if (inizio > b.Length)
                throw new FormatException("Blocco biometrico del DG2 troncato");
            byte[] immagine = new byte[b.Length - inizio];
            Array.Copy(b, inizio, immagine, 0, immagine.Length);
            return immagine;
        }
    }
}
