/*
 * Runs CieReader.exe as a child process under mono and checks its output files, log and exit code.
 * ScriviCie builds a card file of hex-encoded TLV data groups. Avvia passes that file's path in
 * CIE_CARD or TS_CARD along with the command-line options, then waits for the exit code. Each test
 * afterwards reads DatiCIE.txt, the image, a log or standard output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace CieReader.Tests
{
    // Il programma termina con Environment.Exit: si avvia CieReader.exe sotto mono, con la carta
    // nel file indicato da CIE_CARD (o TS_CARD) per i lettori virtuali di stubs/.
    public class CieReaderTests : IDisposable
    {
        /// <summary>
        /// One folder for each test instance, removed in Dispose, so output from an earlier run is
        /// never read.
        /// </summary>
        private readonly string cartella = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "CieReaderTests", Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            Directory.Delete(cartella, true);
        }

        /// <summary>
        /// The exact bytes DatiCIE.jpeg must contain; the card's DG2 carries them after a fixed
        /// header.
        /// </summary>
        private static readonly byte[] Foto = { 0xFF, 0xD8, 0xFF, 0xE0, 0x10, 0x4A, 0x46, 0x49, 0x46, 0xFF, 0xD9 };
        /// <summary>
        /// Output text files are read as code page 1252, the encoding the expected lines are
        /// compared in.
        /// </summary>
        private static readonly Encoding Windows1252 = Encoding.GetEncoding(1252);

        private static byte[] A(string testo) { return Encoding.UTF8.GetBytes(testo); }

        /// <summary>
        /// Builds one BER-TLV element from the concatenated values. Tags above 0xFF take two bytes,
        /// high byte first. Lengths under 0x80 take one byte, and longer ones take 0x82 followed by
        /// two bytes. For example, an MRZ of 90 bytes under tag 0x5F1F gives 5F 1F 5A followed by
        /// the text.
        /// </summary>
        private static byte[] Tlv(int tag, params byte[][] valori)
        {
            byte[] v = valori.SelectMany(x => x).ToArray();
            List<byte> r = new List<byte>();
            if (tag > 0xFF) r.Add((byte)(tag >> 8));
            r.Add((byte)tag);
            if (v.Length < 0x80) r.Add((byte)v.Length);
            else r.AddRange(new byte[] { 0x82, (byte)(v.Length >> 8), (byte)v.Length });
            r.AddRange(v);
            return r.ToArray();
        }

        /// <summary>
        /// Uppercase hex pairs with no separators, the form the card file holds.
        /// </summary>
        private static string Hex(byte[] dati) { return BitConverter.ToString(dati).Replace("-", ""); }

        // Una CIE: MRZ TD1 nel DG1, DG11 e DG12 come nelle CIE, foto ISO 19794-5 nel DG2.
        private string ScriviCie()
        {
            // Three MRZ lines of 30 characters each; the second is 29 padded characters plus one
            // digit. The expected output traces it: document number CA00000AA, birth 800101 as
            // 01/01/1980, and expiry 300101 as 01/01/2030.
            string mrz = "C<ITACA00000AA4".PadRight(30, '<') + "8001014M3001014ITA".PadRight(29, '<') + "0" + "ROSSI<<MARIO".PadRight(30, '<');
            // Two four-byte strings and 38 zero bytes come before the image; the reader must skip
            // them to write Foto alone.
            byte[] volto = A("FAC\0" + "010\0").Concat(new byte[6 + 20 + 12]).Concat(Foto).ToArray();
            string file = Path.Combine(cartella, "cie.txt");
            // Plain key=value lines: the CAN the reader must be given, a SAC flag, and each data
            // group as hex.
            File.WriteAllLines(file, new[]
            {
                "CAN=123456",
                "SAC=true",
                "DG1=" + Hex(Tlv(0x61, Tlv(0x5F1F, A(mrz)))),
                "DG2=" + Hex(Tlv(0x75, Tlv(0x7F61, Tlv(0x02, new byte[] { 1 }), Tlv(0x7F60, Tlv(0xA1, Tlv(0x80, new byte[] { 1, 1 })), Tlv(0x5F2E, volto))))),
                "DG11=" + Hex(Tlv(0x6B, Tlv(0x5C, new byte[] { 0x5F, 0x0E, 0x5F, 0x10 }), Tlv(0x5F0E, A("ROSSI<<MARIO")), Tlv(0x5F10, A("RSSMRA80A01H501U")),
                    Tlv(0x5F2B, A("19800101")), Tlv(0x5F11, A("ROMA<RM")), Tlv(0x5F42, A("VIA ROMA 1<ROMA<RM")))),
                "DG12=" + Hex(Tlv(0x6C, Tlv(0x5F19, A("COMUNE DI ROMA")), Tlv(0x5F26, A("20200115")))),
                "DG14=" + Hex(Tlv(0x6E, Tlv(0x31, new byte[] { 0x30, 0x00 }))),
            });
            return file;
        }

        private static int Avvia(string variabile, string fileCarta, out string output, params string[] argomenti)
        {
            // The executable is looked for next to the test assembly.
            string cartellaTest = Path.GetDirectoryName(new Uri(typeof(CieReaderTests).Assembly.CodeBase).LocalPath);
            string exe = Path.Combine(cartellaTest, "CieReader.exe");
            Assert.True(File.Exists(exe), "CieReader.exe non trovato in " + cartellaTest);
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", argomenti))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                StandardOutputEncoding = Encoding.UTF8,
            };
            // Variables inherited from the test environment are cleared so only the one chosen
            // here reaches the program. A null variable sets none and leaves no card.
            psi.EnvironmentVariables.Remove("CIE_CARD");
            psi.EnvironmentVariables.Remove("TS_CARD");
            if (variabile != null)
                psi.EnvironmentVariables[variabile] = fileCarta;
            using (Process p = Process.Start(psi))
            {
                // Output is read to the end before waiting, so a full pipe cannot block the child.
                // A run longer than 60 seconds fails the test.
                output = p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(60000), "CieReader non terminato");
                return p.ExitCode;
            }
        }

        [Fact]
        public void LetturaCie_ScriveDatiEFoto()
        {
            int codice = Avvia("CIE_CARD", ScriviCie(), out string output, "-c", "123456", "-o", cartella);

            Assert.Equal(0, codice);
            Assert.Equal(new[]
            {
                "Cognome: ROSSI", "Nome: MARIO", "Sesso: M", "Data di nascita: 01/01/1980", "Luogo di nascita: ROMA, RM",
                "Cittadinanza: ITA", "Codice fiscale: RSSMRA80A01H501U", "Indirizzo di residenza: VIA ROMA 1, ROMA, RM",
                "Numero documento: CA00000AA", "Data di rilascio: 15/01/2020", "Ente di rilascio: COMUNE DI ROMA",
                "Data di scadenza: 01/01/2030",
            }, File.ReadAllLines(Path.Combine(cartella, "DatiCIE.txt"), Windows1252));
            Assert.Equal(Foto, File.ReadAllBytes(Path.Combine(cartella, "DatiCIE.jpeg")));
        }

        [Fact]
        public void Diagnostica_RegistraCanMascheratoPassiEAtr()
        {
            string fileCarta = ScriviCie();
            File.AppendAllText(fileCarta, "ATR=3B8F8001804F0CA0000003060300030000000068\n");
            // The diagnostic log sits beside the executable and carries today's date in its name.
            // It is deleted first so only this run's text is read.
            string log = Path.Combine(Path.GetDirectoryName(new Uri(typeof(CieReaderTests).Assembly.CodeBase).LocalPath),
                "CieReader_diagnostica_" + DateTime.Now.ToString("yyyyMMdd") + ".log");
            File.Delete(log);

            Assert.Equal(0, Avvia("CIE_CARD", fileCarta, out string output, "-c", "123456", "-o", cartella, "--diag"));

            string testo = File.ReadAllText(log, Windows1252);
            // Only the first two CAN digits are shown, and the full code must not appear anywhere
            // in the log.
            Assert.Contains("CAN in uso: 12****", testo);
            Assert.DoesNotContain("123456", testo);
            Assert.Contains("[1] Connessione al lettore", testo);
            Assert.Contains("[6] Estrazione dei dati dalla carta", testo);
            Assert.Contains("ATR della carta: 3B 8F 80 01 80 4F 0C A0 00 00 03 06 03 00 03 00 00 00 00 68", testo);
        }

        [Fact]
        public void CanErrato_EsitoDiErroreSuDueRigheECodice1()
        {
            // A CAN of six digits but the wrong value is refused: exit code 1, two lines in
            // DatiCIE.txt, and no image written.
            int codice = Avvia("CIE_CARD", ScriviCie(), out string output, "-c", "654321", "-o", cartella);

            Assert.Equal(1, codice);
            string[] esito = File.ReadAllLines(Path.Combine(cartella, "DatiCIE.txt"), Windows1252);
            Assert.Equal(2, esito.Length);
            Assert.Equal("Errore di lettura", esito[0]);
            Assert.StartsWith("Messaggio: Il codice CAN non corrisponde a questa carta.", esito[1]);
            Assert.False(File.Exists(Path.Combine(cartella, "DatiCIE.jpeg")));
        }

        [Fact]
        public void SenzaLettore_RegistraloNelLogECodice1()
        {
            // With no card variable there is no reader; with -s given, the failure is looked for
            // in CieReader.log.
            int codice = Avvia(null, null, out string output, "-c", "123456", "-o", cartella, "-s");

            Assert.Equal(1, codice);
            Assert.Contains("Nessun Lettore di Smart Card Rilevato", File.ReadAllText(Path.Combine(cartella, "CieReader.log")));
        }

        [Fact]
        public void CanNonDiSeiCifre_EsitoDiErroreSenzaLettura()
        {
            // A letter in the CAN is caught before any reading, with the same two-line layout.
            int codice = Avvia("CIE_CARD", ScriviCie(), out string output, "-c", "12a456", "-o", cartella);

            Assert.Equal(1, codice);
            Assert.Equal(new[] { "Errore di lettura", "Messaggio: Codice CAN non valido! Deve essere composto da 6 caratteri numerici." },
                File.ReadAllLines(Path.Combine(cartella, "DatiCIE.txt"), Windows1252));
        }

        [Fact]
        public void ModalitaTS_MostraICampiDellaTesseraSanitaria()
        {
            string file = Path.Combine(cartella, "ts.bin");
            string corpo = "10RSSMRA80A01H501U05ROSSI05MARIO";
            // The file has a six-digit hex total length, then six zeros, then fields each led by a
            // two-digit hex length. The tax code has length 10, which is 16 characters, and each
            // name has 05. The body is 32 characters, so the header reads 00002C for 44.
            File.WriteAllText(file, (12 + corpo.Length).ToString("X6") + "000000" + corpo, Encoding.ASCII);

            // With -m TS and no -o, the fields are checked on standard output.
            int codice = Avvia("TS_CARD", file, out string output, "-c", "123456", "-m", "TS");

            Assert.Equal(0, codice);
            Assert.Contains("RSSMRA80A01H501U", output);
            Assert.Contains("ROSSI", output);
            Assert.Contains("MARIO", output);
        }
    }
}
