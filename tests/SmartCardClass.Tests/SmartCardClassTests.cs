using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace SmartCardClass.Tests
{
    // La carta e' il file indicato da TS_CARD (lettore virtuale di stubs/WSCT).
    public class SmartCardClassTests
    {
        // Contenuto dell'EF 1102: lunghezza totale in 6 cifre esadecimali, 6 caratteri non
        // interpretati, poi ogni campo preceduto dalla sua lunghezza in 2 cifre esadecimali.
        internal static string TesseraSanitaria(params string[] campi)
        {
            string corpo = string.Concat(campi.Select(c => c.Length.ToString("X2") + c));
            return (12 + corpo.Length).ToString("X6") + "000000" + corpo;
        }

        private static string[] Leggi(string fileCarta)
        {
            Environment.SetEnvironmentVariable("TS_CARD", fileCarta);
            try
            {
                return new SmartCardClass().GetDataFromSmartCard().ToArray();
            }
            finally
            {
                Environment.SetEnvironmentVariable("TS_CARD", null);
            }
        }

        [Fact]
        public void GetDataFromSmartCard_RestituisceICampiDellaTessera()
        {
            string file = Path.GetTempFileName();
            // L'ultimo campo, troncato dalla lettura, viene scartato; i precedenti restano.
            string contenuto = TesseraSanitaria("RSSMRA80A01H501U", "ROSSI", "MARIO", "ROMA");
            File.WriteAllText(file, contenuto.Substring(0, contenuto.Length - 1), Encoding.ASCII);
            try
            {
                Assert.Equal(new[] { "RSSMRA80A01H501U", "ROSSI", "MARIO" }, Leggi(file));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Theory]
        [InlineData(null, "Nessun Lettore di Smart Card Rilevato")]
        [InlineData("tessera-assente.bin", "Nessuna carta rilevata in alcun lettore")]
        public void GetDataFromSmartCard_SenzaLettoreOSenzaCarta_LoSegnala(string fileCarta, string messaggio)
        {
            string percorso = fileCarta == null ? null : Path.Combine(Path.GetTempPath(), Guid.NewGuid() + fileCarta);
            Assert.Equal(new[] { messaggio }, Leggi(percorso));
        }
    }
}
