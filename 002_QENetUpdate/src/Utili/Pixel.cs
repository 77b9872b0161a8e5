/*
 * Reads installation configuration files into App.quaderno, and builds and checks the time-based
 * unlock codes passed to the launched program. ControlloConfRete must run before
 * ControlloConfAzienda and ControlloVersion, because it sets pathLocale and pathServer, which they
 * use to find AZIENDA.PIX and VERSION.PIX. CalcolaCodiceSblocco dispatches on tipoSblocco to a
 * date-and-seconds code, a licence-and-clock code with a random tail, or a fixed string.
 * ControlloCodiceSblocco accepts only the first two kinds, and only within a short time window.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Microsoft.Win32;
using QENetUpdate.Controlli;
using static QENetUpdate.Modelli.Costanti;

namespace QENetUpdate.Utili
{
    internal static class Pixel
    {
        /// <summary>
        /// trasformato da delphi di abilitazione.i Il metodo di abilitazione deve savere solo togliere i caratteri 
        /// </summary>
        /// <returns></returns>
        internal static string GeneraCodiceAutInternet(int lalice = 1)
        {
            string codAut;
            DateTime dataCorrente = DateTime.Now;
            //I primi cinque caratteri della stringa rappresentano il Giorno, il Mese e l'Anno.
            string comp1 = new string(string.Format("{0}", (dataCorrente.Day + 29) * 19 + (dataCorrente.Month + 5) * 5 + (dataCorrente.Year - 2000) + lalice).Take(5).ToArray());
            comp1 = comp1.PadLeft(5, '0');

            //I successivi cinque caratteri rappresentano il codice Alice.
            string comp2 = lalice.ToString().PadLeft(5, '0');

            string nv;
            /*i caratteri dispari di comp1 rappresentano i miei caratteri dispari mentre i caratteri pari di comp1 sono presi a partire dalla fine di comp2. */

            string collante = "";
            // lalice is reused as the running digit sum, since comp2 has already captured its
            // value.
            lalice = 0;
            for (int a = 0; a < 5; a++)
            {
                // comp1 digits alternate with comp2 read backwards: 00625 and 00001 give
                // 0100602050.
                collante = collante + comp1[a] + comp2.Reverse().ToArray()[a];
                int result1, result2;

                // A non-digit counts as -1. In the example the sum is 13 + 1 = 14.
                lalice += (int.TryParse(comp1[a].ToString(), out result1) ? result1 : -1) + (int.TryParse(comp2.Reverse().ToArray()[a].ToString(), out result2) ? result2 : -1);
            }

            codAut = collante;
            nv = (99 - lalice).ToString().PadLeft(2, '0');


            // The last digit of 99 minus the sum comes first and its first digit comes last: 85
            // gives 5 + 0100602050 + 8 = 501006020508. With digits only, the sum is at most 90, so
            // nv has two digits.
            return nv[1] + codAut + nv[0];

        }


        /// <summary>
        /// Controlla il file config/azienda del server e se lo trova acquisisce codazienda e intestazione
        /// </summary>
        /// <returns></returns>
        internal static bool ControlloConfAzienda()
        {
            // The file needs at least two lines, and a first line of at least six characters.
            // Characters 1 to 5 hold the licence number and line two holds the holder name;
            // otherwise indexing throws.
            string path = Path.GetFullPath(Path.Combine(App.quaderno.pathServer, @"CONFIG\AZIENDA.PIX"));
            if (File.Exists(path))
            {
                var lines = File.ReadAllLines(path);

                // An empty second line gives Sconosciuto.
                App.quaderno.intestatario = !string.IsNullOrEmpty(lines[1]) ? lines[1].Trim() : "Sconosciuto";
                int licenza;
                // A failed parse leaves licenza at 0, which takes the rejection branch below, as
                // does 99999 itself.
                int.TryParse(lines[0].Substring(1, 5), out licenza);
                if (licenza > 0 && licenza < 99999)
                {
                    App.quaderno.licenza = licenza;
                }
                else
                {
                    AlertBox.Show("Attenzione, non è possibile ricavare il codice azienda dell'installazione di Quaderno Elettronico!", AlertLevel.Info, "Quaderno Elettronico DotNet Update");
                    return false;
                }
            }
            else
            {
                AlertBox.Show("Attenzione, il programma non risiede nel percorso predefinito!", AlertLevel.Info, "Quaderno Elettronico DotNet Update");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Allinea key pixel di ultimo aggiornamento con key disponibile in internet
        /// </summary>
        internal static void ControlloVersion()
        {
            string path = Path.GetFullPath(Path.Combine(App.quaderno.pathLocale, "VERSION.PIX"));

            if (File.Exists(path))
            {
                var lines = File.ReadAllLines(path);
                // Only a non-empty first line that parses as a DateTime updates version. Otherwise
                // the previous value stays.
                if (lines.Length > 0)
                    if (!string.IsNullOrEmpty(lines[0]))
                        if (DateTime.TryParse(lines[0].Trim(), out DateTime ultimaVersione))
                            App.quaderno.version = ultimaVersione;
            }


        }

        /// <summary>
        /// Ricostruisce i percorsi di rete del client e del server
        /// </summary>
        /// <returns></returns>
        internal static bool ControlloConfRete()
        {

            // In developer debug mode both paths point to the same fixed folder, which makes
            // isServer true.
            if (App.debugSviluppo)
            {
                App.quaderno.pathServer = "C:\\Priledor";
                App.quaderno.pathLocale = "C:\\Priledor";
                App.quaderno.isServer = App.quaderno.pathServer == App.quaderno.pathLocale;
            }
            else
            {
                // The local root is two folders above App.myExePath. GetFullPath keeps the
                // trailing separator from ..\..\, which the concatenations below rely on.
                App.quaderno.pathLocale = Path.GetFullPath(Path.Combine(App.myExePath, "..\\..\\"));
                if (File.Exists(App.quaderno.pathLocale + @"CONFIG\CONFRETE.pix"))
                {
                    App.quaderno.isServer = false;
                    var lines = File.ReadAllLines(App.quaderno.pathLocale + @"CONFIG\CONFRETE.pix");

                    // 0 è server
                    if (string.IsNullOrEmpty(lines[0])) //posso ignorare 2 e 3
                    {
                        App.quaderno.isServer = true;
                        App.quaderno.pathServer = App.quaderno.pathLocale;
                    }
                    else
                    {
                        if (!Directory.Exists(lines[0].Trim()))
                        {
                            AlertBox.Show("Il pc è un client ma il percorso server non è raggiungibile!", AlertLevel.Info, "Quaderno Elettronico DotNet Update");
                            return false;
                        }
                        App.quaderno.pathServer = lines[0].Trim();
                    }
                }
                else
                {
                    // Without CONFRETE.pix the server path equals the local path, and isServer
                    // keeps whatever value it had.
                    App.quaderno.pathServer = App.quaderno.pathLocale;
                }

            }
            return true;

        }
        internal static string SicurKey()
        {
            string key;
            // With day plus month equal to 21, the key is 21SICUR78, since 99 - 21 = 78.
            key = (DateTime.Now.Day + DateTime.Now.Month).ToString("#0"); //converte angrafico relativo ad a una stringa 
            key = key + "SICUR" + (99 - Convert.ToInt16(key)).ToString("00");
            return key;
        }
        internal static string CalcolaCodiceSblocco()
        {
            DateTime adesso = DateTime.Now;
            // Seconds since midnight are appended without padding, so the code length varies: at
            // 01:00:05 somma is 3605.
            int somma = (adesso.Hour * 3600) + (adesso.Minute * 60) + adesso.Second;
            string risultato = (adesso.ToString("ddMMyyyy") + somma.ToString());
            return risultato;
        }
        internal static string CalcolaCodiceSblocco1()
        {
            var random = new Random();
            // Five-digit licence, X, HH:mm:ss, then 11 random characters from chars: 5 + 1 + 8 +
            // 11 = 25 characters, which is the minimum length ControlloCodiceSblocco requires.
            string risultato = (App.quaderno.licenza.ToString("00000") + "X").ToString() + DateTime.Now.ToString("HH:mm:ss") + new string(Enumerable.Repeat(chars, 11).Select(s => s[random.Next(s.Length)]).ToArray());
            return risultato;
        }
        internal static string CalcolaCodiceSblocco(tipoSblocco programma)
        {
            string risultato = "";

            switch (programma)
            {
                case tipoSblocco.DataTempo:
                    risultato = CalcolaCodiceSblocco();
                    break;
                case tipoSblocco.ConLicenza:
                    risultato = CalcolaCodiceSblocco1();
                    break;
                case tipoSblocco.AgeSync:
                    // ControlloCodiceSblocco has no case for AgeSync, so it falls to default and
                    // returns false there.
                    risultato = "A4G3_5YNC";
                    break;
                default:
                    risultato = "";
                    break;
            }

            return risultato;
        }


        /// <summary>
        /// Se il tempo trascorso è maggiore di 10 minuti invalida il codice (in ore ed ore il codice è valido sfuttando il pre checkup)
        /// </summary>
        /// <param name="codice"></param>
        /// <returns></returns>
        internal static bool ControlloCodiceSblocco(string codice, tipoSblocco programma)
        {
            switch (programma)
            {
                case tipoSblocco.DataTempo:
                    DateTime adesso = DateTime.Now;
                    int somma = (adesso.Hour * 3600) + (adesso.Minute * 60) + adesso.Second;
                    // Recomputes a date-and-seconds number for now. Seconds are the last digits,
                    // so the tolerance below counts seconds. An unparsable codice stays 0 and is
                    // rejected.
                    ulong risultato = ulong.Parse(adesso.ToString("dMMyyyy") + somma.ToString());

                    ulong codiceCalcloato = 0;
                    ulong.TryParse(codice, out codiceCalcloato);
                    // The bounds are strict, so a code exactly 10 away is rejected.
                    if ((risultato - 10 >= codiceCalcloato || codiceCalcloato >= risultato + 10))
                        return false;
                    return true;

                case tipoSblocco.ConLicenza:
                    if (codice.Length < 25)
                        return false;

                    // Layout: 5 licence digits, one separator, HH:mm:ss at positions 6 to 13, one
                    // separator, then 10 characters that are not checked.
                    string licenzaHash = codice.Substring(0, 5).ToString();
                    string nana = codice.Substring(5, 1).ToString();
                    string ggSicur = codice.Substring(6, 8).ToString();
                    string nana1 = codice.Substring(14, 1).ToString();
                    string anchene = codice.Substring(15, 10).ToString();

                    // The parsed time lands on today's date, so the window is measured within the
                    // current day. A malformed time throws FormatException.
                    DateTime ingresso = DateTime.ParseExact(ggSicur, "HH:mm:ss", new System.Globalization.CultureInfo("en-US"));
                    // Accepted only when the time is within 10 minutes of now, either side, and
                    // the first five characters equal the current licence padded to five digits.
                    if ((ingresso > DateTime.Now.AddMinutes(-10) && ingresso < DateTime.Now.AddMinutes(10)) && licenzaHash == App.quaderno.licenza.ToString("00000"))
                        return true;
                    else
                        return false;

                default:
                    return false;
            }

        }

        /// <summary>
        /// Funz.esegui casts the integer in config.tipoCodice to this enum, so the order of the
        /// members matters.
        /// </summary>
        public enum tipoSblocco
        {
            DataTempo,
            ConLicenza,
            AgeSync
        }
        /// <summary>
        /// The 36-character alphabet for the random tail in CalcolaCodiceSblocco1.
        /// </summary>
        private const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
    }













}
