/*
 * Reads a text record from a smart card through the WSCT PC/SC wrapper and splits it into a list
 * of strings. GetDataFromSmartCard opens a card context, connects to the first reader that accepts
 * an exclusive connection, sends three SELECT commands (INS A4), then a READ BINARY (INS B0),
 * decodes the reply as ASCII and passes it to EstraiCampi, which walks hex length prefixes.
 * Results and error messages share the Dati list: every outcome clears it before filling it, and
 * the same instance is returned each time. The channel and context are released in the finally
 * block on every path.
 */
using System;
using System.Collections.Generic;
using System.Text;

using WSCT.Wrapper.Desktop.Core;
using WSCT.Wrapper;
using WSCT.ISO7816;
using WSCT.ISO7816.Commands;
using WSCT.Core;

namespace SmartCardClass
{
    public class SmartCardClass
    {

        /// <summary>
        /// Set only when a connection succeeds and never reset, so after a call that finds no card
        /// it still names the reader from an earlier call.
        /// </summary>
        public string LettoreUsato { get; private set; }

        /// <summary>
        /// Returned by reference from GetDataFromSmartCard, so a list a caller kept from one call
        /// is overwritten by the next.
        /// </summary>
        public List<string> Dati = new List<string>();

        public List<string> GetDataFromSmartCard()
        {
            CardContext context = null;
            CardChannel channel = null;
            try
            {
                context = new CardContext();
                context.Establish();
                context.ListReaders("");

                // Se non ci sono lettori disponibili
                if (context.ReadersCount == 0)
                {
                    Dati.Clear();
                    Dati.Add("Nessun Lettore di Smart Card Rilevato");
                    return Dati;
                }

                // Cerchiamo un lettore in cui sia inserita una carta
                channel = ConnettiAlLettoreConCarta(context);

                // Se non abbiamo trovato una carta presente, segnaliamo il problema
                if (channel == null)
                {
                    Dati.Clear();
                    Dati.Add("Nessuna carta rilevata in alcun lettore");
                    return Dati;
                }

                // Creiamo il comando APDU per la selezione dell'applicazione
                CommandAPDU comando = new CommandAPDU();
                byte valoreByte = 0x00;
                // Parsing "00" leaves valoreByte at zero, so CLA, P1 and P2 are all 0x00 here and
                // in the read command.
                byte.TryParse("00", out valoreByte);
                comando.Cla = valoreByte;
                comando.P1 = valoreByte;
                comando.P2 = valoreByte;
                comando.Ins = 0xA4;
                comando.Lc = 0x02; // Lunghezza: 2 byte = 02

                // Selezioniamo l'applicazione dell'ACR
                comando.Udc = new byte[] { 0x3F, 0x00 }; // ACR
                // The response status words are never checked, so a failed SELECT only shows up
                // through what the later read returns.
                CommandResponsePair coppia = new CommandResponsePair(comando);
                coppia.Transmit(channel);

                // Selezioniamo l'applicazione dell'MF
                comando.Udc = new byte[] { 0x11, 0x00 }; // MF
                coppia = new CommandResponsePair(comando);
                coppia.Transmit(channel);

                // Selezioniamo l'applicazione DF02
                comando.Udc = new byte[] { 0x11, 0x02 }; // DF02
                coppia = new CommandResponsePair(comando);
                coppia.Transmit(channel);

                // Effetuiamo la lettura del contenuto
                ReadBinaryCommand bin = new ReadBinaryCommand();
                bin.Cla = valoreByte;
                bin.P1 = valoreByte;
                bin.P2 = valoreByte;
                bin.Ins = 0xB0;
                // 0xFF asks the card for up to 255 bytes starting at offset 0.
                bin.Le = 0xFF; // Lunghezza: 1 byte = FF
                bin.Offset = 0x0000; // Lunghezza: 2 byte = 0000

                CommandResponsePair coppiaBin = new CommandResponsePair(bin);
                coppiaBin.Transmit(channel);

                // Estraiamo i dati in formato letto
                byte[] buff = coppiaBin.RApdu.Udr;
                string campi = (buff == null || buff.Length == 0) ? string.Empty : Encoding.ASCII.GetString(buff);

                // A first character of NUL is treated like an empty reply.
                if (string.IsNullOrEmpty(campi) || campi[0] == 0)
                {
                    Dati.Clear();
                    Dati.Add("Nessuna Tessera compatibile rilevata o si sono verificati errori di lettura");
                    return Dati;
                }

                // Interpretiamo il formato
                EstraiCampi(campi);
                return Dati;
            }
            catch (Exception ex)
            {
                Dati.Clear();
                Dati.Add("Errore durante la lettura della tessera: " + ex.Message);
                return Dati;
            }

            finally
            {
                if (channel != null)
                {
                    // Errors during cleanup are swallowed so they cannot replace the list already
                    // being returned.
                    try { channel.Disconnect(Disposition.UnpowerCard); } catch { }
                }
                if (context != null)
                {
                    try { context.Release(); } catch { }
                }
            }
        }

        //Funzioni private di supporto

        private CardChannel ConnettiAlLettoreConCarta(CardContext context)
        {
            string[] lettori = context.Readers;
            if (lettori == null || lettori.Length == 0)
                return null;

            foreach (string lettore in lettori)
            {
                CardChannel tentativo = null;
                try
                {
                    tentativo = new CardChannel(context, lettore);
                    // Exclusive mode fails when another process holds the reader, and the loop
                    // then moves on to the next reader.
                    ErrorCode errore = tentativo.Connect(ShareMode.Exclusive, Protocol.Any);
                    if (errore == ErrorCode.Success)
                    {
                        LettoreUsato = lettore;
                        return tentativo;
                    }
                    try { tentativo.Disconnect(Disposition.LeaveCard); } catch { }
                }
                catch
                {
                    if (tentativo != null)
                    {
                        try { tentativo.Disconnect(Disposition.LeaveCard); } catch { }
                    }
                }
            }
            return null;
        }

        private void EstraiCampi(string contenuto)
        {
            Dati.Clear();

            int lunghezzaDati;
            try
            {
                // The first six characters are a hex total length; for example "0000A0" gives 160.
                // Non-hex text or a reply shorter than six characters ends up in the catch below.
                lunghezzaDati = Convert.ToInt32(contenuto.Substring(0, 6), 16);
            }
            catch
            {
                Dati.Add("Formato della tessera non riconosciuto");
                return;
            }

            // Clamping keeps the loop from running past the decoded text when the declared length
            // is too large.
            if (lunghezzaDati > contenuto.Length)
                lunghezzaDati = contenuto.Length;

            // Characters 6 to 11 are skipped and not read.
            int posizione = 12; // Dopo il campo lungo 12 inizieranno i campi elencati

            while (posizione < lunghezzaDati)
            {
                try
                {
                    // Each field is two hex characters of length followed by that many characters;
                    // for example "05HELLO" at position 12 adds "HELLO" and moves to 19, while
                    // "00" adds an empty string and advances by 2.
                    int lunghezzaCampo = Convert.ToInt32(
                        contenuto.Substring(posizione, 2), 16); // Converte la lungheza del campo in intero
                    Dati.Add(contenuto.Substring(posizione + 2, lunghezzaCampo)); // Aggiunge il  campo trovato alla lista
                    posizione += lunghezzaCampo + 2;
                }
                catch (Exception)
                {
                    // A bad length or a field running past the end stops parsing but keeps the
                    // fields already added.
                    break;
                }
            }
        }

    }
}
