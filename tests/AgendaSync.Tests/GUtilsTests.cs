/*
 * Fixes the GUtils helpers the synchronisation rests on with known input and output pairs. It
 * covers base-36 record codes that count down from Z, text escaping for dbf and SQL literals,
 * splitting a full name, converting quaderno times, comparing titles at the width held in
 * Program.titoloLength, and the confirmed flag that moves between a fixed-width field, note text
 * and an emoji.
 */
using System;
using Xunit;

namespace AgendaSync.Tests
{
    /// <summary>
    /// Le regole su cui poggia la sincronizzazione.
    /// </summary>
    public class GUtilsTests
    {
        [Fact]
        public void I_codici_in_base_36_si_contano_e_si_incrementano()
        {
            // Digits count down from Z, and GetNextDBCode(n) converts back to n + 2. So 0 gives
            // ZZZZZY, and 35 gives ZZZZYZ: one step in the fifth digit is 36, and ConvertDbCode
            // returns 36 + 1 = 37.
            Assert.Equal("ZZZZZY", GUtils.GetNextDBCode(0));
            Assert.Equal("ZZZZYZ", GUtils.GetNextDBCode(35));
            // The true flag makes nine-digit codes; 1 gives ZZZZZZZZX, two steps below the top.
            Assert.Equal("ZZZZZZZZX", GUtils.GetNextDBCode(1, true));
            Assert.Equal(1, GUtils.ConvertDbCode("ZZZZZZ"));
            Assert.Equal(37, GUtils.ConvertDbCode("ZZZZYZ"));
            Assert.Equal(1001, GUtils.ConvertDbCode(GUtils.GetNextDBCode(999)));
            // Il riporto: la cifra più alta torna a zero e incrementa quella a sinistra
            Assert.Equal("ZZZZZZZYZ", GUtils.GetNextDBCode("ZZZZZZZZ0", true));
            Assert.Equal("ZZZZZX", GUtils.GetNextDBCode("ZZZZZY"));
        }

        [Fact]
        public void Il_testo_per_il_dbf_raddoppia_gli_apici_taglia_e_spezza_le_righe()
        {
            // Outer spaces are trimmed, the quote is doubled, and the line break becomes a
            // chr(13)+chr(10) concatenation between two literals.
            Assert.Equal("l''anno'+chr(13)+chr(10)+'nuovo", GUtils.SanificaPerDbf(" l'anno\r\nnuovo "));
            Assert.Equal("abc", GUtils.SanificaPerDbf("abcdef", 3));
            // Il taglio conta l'apice una volta e non lo lascia spaiato
            Assert.Equal("l''", GUtils.SanificaPerDbf("l'anno", 2));
            Assert.Equal("", GUtils.SanificaPerDbf(null));
            // Oltre 200 caratteri il testo si divide in letterali da 200
            Assert.Equal(new string('a', 200) + "' + '" + new string('a', 50), GUtils.SanificaPerDbf(new string('a', 250)));
            // Dopo 20 ritorni a capo gli altri diventano spazi
            string righe = GUtils.SanificaPerDbf("x" + string.Concat(System.Linq.Enumerable.Repeat("\ny", 22)));
            // Each chr(13) is seven characters long, so the length lost by removing them, divided
            // by 7, counts them. The 22 bare \n breaks yield only 20.
            Assert.Equal(20, (righe.Length - righe.Replace("chr(13)", "").Length) / 7);
            Assert.EndsWith("y y y", righe);
            Assert.Equal("d''amico", GUtils.SanificaPerDb("d'amico"));
        }

        [Fact]
        public void Il_nominativo_si_divide_in_nome_e_cognome()
        {
            // The first word is the surname and the rest is the name, returned name first: AB CD
            // EF gives CD EF and AB.
            Assert.Equal(new[] { "MARIO", "ROSSI" }, GUtils.DividiCognomeNome("ROSSI MARIO"));
            Assert.Equal(new[] { "CD EF", "AB" }, GUtils.DividiCognomeNome("AB CD EF"));
            Assert.Equal(new[] { "", "ROSSI" }, GUtils.DividiCognomeNome("ROSSI"));
            Assert.Equal(new[] { " ", "DE  LUCA  ANNA" }, GUtils.DividiCognomeNome("DE  LUCA  ANNA"));
            Assert.Equal(new[] { "", "" }, GUtils.DividiCognomeNome(null));
        }

        [Fact]
        public void Orari_del_quaderno_e_fine_appuntamento()
        {
            var giorno = new DateTime(2026, 3, 5);
            // End times come back as H.MM. An end that falls on the next day is clamped to 23.59.
            Assert.Equal("18.30", GUtils.CalcoloOrarioFine(giorno.AddHours(17), giorno.AddHours(18.5)));
            Assert.Equal("23.59", GUtils.CalcoloOrarioFine(giorno.AddHours(22), giorno.AddDays(1).AddHours(1.5)));
            // The decimal part is read as minutes: 9.3 is 9:30, while 9.75 means 75 minutes and
            // rolls over to 10:15. A negative value gives midnight.
            Assert.Equal(giorno.AddHours(9.5), GUtils.ConvertiDataQuadernoToDateTime(giorno, 9.3m));
            Assert.Equal(giorno.AddHours(10.25), GUtils.ConvertiDataQuadernoToDateTime(giorno, 9.75m));
            Assert.Equal(giorno, GUtils.ConvertiDataQuadernoToDateTime(giorno, -2m));
        }

        [Fact]
        public void Titoli_confrontati_alla_larghezza_del_campo()
        {
            int larghezza = Program.titoloLength;
            // Program.titoloLength is shared, so it is restored in finally even when an assert
            // fails.
            try
            {
                Program.titoloLength = 10;
                // The title is trimmed, lowercased and cut to ten characters; a width of 0 makes
                // no cut.
                Assert.Equal("visita con", GUtils.ComparaGoogleAppunta("  Visita Controllo Annuale "));
                Program.titoloLength = 0;
                Assert.Equal("visita controllo", GUtils.ComparaGoogleAppunta("Visita Controllo"));
                Assert.Equal("", GUtils.ComparaGoogleAppunta(null));
            }
            finally
            {
                Program.titoloLength = larghezza;
            }
        }

        [Fact]
        public void Stato_degli_inviti_e_appuntamenti_confermati()
        {
            // Names match without regard to case, and null or unknown names give 0.
            Assert.Equal("3", GUtils.RicavaStatoInvitoPerDb("accepted"));
            Assert.Equal("1", GUtils.RicavaStatoInvitoPerDb("Declined"));
            Assert.Equal("2", GUtils.RicavaStatoInvitoPerDb("tentative"));
            Assert.Equal("0", GUtils.RicavaStatoInvitoPerDb(null));
            Assert.Equal("0", GUtils.RicavaStatoInvitoPerDb("sconosciuto"));

            // The flag is an S at index 5 of the field. A field that already has it, or one
            // holding other text, yields an empty string.
            Assert.Equal("     S  ", GUtils.MettiConfermato("        "));
            Assert.Equal("", GUtils.MettiConfermato("     S  "));
            Assert.Equal("", GUtils.MettiConfermato("abc"));
            Assert.Equal("     S  ", GUtils.CalcolaDbApopzio("controllo {confermato}"));
            Assert.Equal("", GUtils.CalcolaDbApopzio("controllo"));

            string note = "controllo";
            // A field carrying the flag appends the {confermato} tag to the notes, the same tag
            // CalcolaDbApopzio reads back.
            GUtils.NoteAddOptions(ref note, "     S  ");
            Assert.Equal("controllo {confermato}", note);
            // Il flag messo da MettiConfermato in un campo di sei caratteri si rilegge
            note = "controllo";
            GUtils.NoteAddOptions(ref note, GUtils.MettiConfermato("      "));
            Assert.Equal("controllo {confermato}", note);
            Assert.Equal("ok ✅", GUtils.DecodeEmoji(GUtils.EncodeEmoji("ok ✅")));
            Assert.Equal("ok {confermato}", GUtils.EncodeEmoji("ok ✅"));
        }
    }
}
