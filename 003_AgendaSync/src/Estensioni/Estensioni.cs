using System;
using AgendaSync.Modelli;

namespace AgendaSync.Estensioni
{
    internal static class Estensioni
    {
        /// <summary>
        /// Orario nel formato "hh:mm", per esempio 08:30.
        /// </summary>
        internal static string TimeSpanToString(this TimeSpan orario)
        {
            return orario.ToString(@"hh\:mm");
        }

        /// <summary>
        /// Ricava l'orario settimanale dalla stringa di Medico.Orario: ogni gruppo di quattro valori
        /// "hh:mm;" è un giorno da lunedì a sabato (inizio e fine mattina, inizio e fine sera). Un
        /// giorno con meno di quattro valori resta a zero.
        /// </summary>
        internal static OrarioLavorativo ToOrarioLavorativo(this string orario)
        {
            OrarioLavorativo result = new OrarioLavorativo();
            string[] valori = (orario ?? "").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            for (int g = 0; g < 6 && (g * 4) + 3 < valori.Length; g++)
            {
                DayOfWeek giorno = (DayOfWeek)(g + 1);
                Giorno programma = result.Settimana[giorno];
                programma.Mattina.Da = TimeSpan.Parse(valori[g * 4]);
                programma.Mattina.A = TimeSpan.Parse(valori[(g * 4) + 1]);
                programma.Sera.Da = TimeSpan.Parse(valori[(g * 4) + 2]);
                programma.Sera.A = TimeSpan.Parse(valori[(g * 4) + 3]);
                result.Settimana[giorno] = programma;
            }
            return result;
        }

        /// <summary>
        /// La stessa data senza i millisecondi.
        /// </summary>
        internal static DateTime TrimMilliseconds(this DateTime data)
        {
            return new DateTime(data.Year, data.Month, data.Day, data.Hour, data.Minute, data.Second, data.Kind);
        }

        /// <summary>
        /// Titolo di Calendar nella forma confrontabile con db_apdescr (vedi GUtils).
        /// </summary>
        internal static string ComparaGoogleAppunta(this string summary)
        {
            return GUtils.ComparaGoogleAppunta(summary);
        }
    }
}
