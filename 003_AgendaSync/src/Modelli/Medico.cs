using System;
using System.Collections.Generic;

namespace AgendaSync.Modelli
{
    /// <summary>
    /// Medico dell'agenda (da 1 a 50) con il suo orario settimanale.
    /// </summary>
    internal class Medico
    {
        public byte Id { get; set; }

        /// <summary>
        /// Orari letti da ORAMEDIC.PIX come "hh:mm;" in fila: quattro per giorno (inizio e fine
        /// mattina, inizio e fine sera) da lunedì a sabato.
        /// </summary>
        public string Orario { get; set; } = "";

        public OrarioLavorativo OrarioLavorativo { get; set; } = new OrarioLavorativo();

        public Medico(byte id)
        {
            Id = id;
        }
    }

    /// <summary>
    /// I sette giorni della settimana, tutti presenti; un giorno senza orario ha le fasce a zero.
    /// </summary>
    internal class OrarioLavorativo
    {
        public Dictionary<DayOfWeek, Giorno> Settimana { get; } = new Dictionary<DayOfWeek, Giorno>();

        public OrarioLavorativo()
        {
            foreach (DayOfWeek d in Enum.GetValues(typeof(DayOfWeek)))
            {
                Settimana[d] = new Giorno();
            }
        }
    }

    internal struct Giorno
    {
        public Fascia Mattina;
        public Fascia Sera;
    }

    /// <summary>
    /// Fascia oraria, estremi compresi, e lo studio in cui il medico lavora.
    /// </summary>
    internal struct Fascia
    {
        public TimeSpan Da;
        public TimeSpan A;
        public byte Studio;
    }
}
