// STAND-IN di CIE.MRTD.SDK.PCSC (lettore NFC PC/SC della libreria CIE.MRTD.SDK, non servita da
// alcun registro). Il lettore e la carta sono un dispositivo e non vengono ricostruiti: c'e' un solo
// lettore virtuale, presente solo se la variabile d'ambiente CIE_CARD e' impostata, e la sua
// carta e' il file che la variabile indica (formato in CartaVirtuale). Se il file esiste la carta
// risulta inserita all'avvio del monitoraggio; se poi il file scompare la carta risulta rimossa.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using CIE.MRTD.SDK.Util;

namespace CIE.MRTD.SDK.PCSC
{
    public delegate void CardEventHandler(string reader);

    public enum Share { EXCLUSIVE = 1 }

    public enum Protocol { T1 = 2 }

    public enum Disposition { RESET_CARD = 1 }

    public enum CardState { ASSENTE, PRESENTE }

    public class SmartCard : IDisposable
    {
        public const string VariabileCarta = "CIE_CARD";
        public const string NomeLettore = "Lettore NFC virtuale 0";

        private const uint SCARD_E_UNKNOWN_READER = 0x80100009;
        private const uint SCARD_E_SHARING_VIOLATION = 0x8010000B;
        private const uint SCARD_E_NO_SMARTCARD = 0x8010000C;
        private const uint SCARD_E_NO_READERS_AVAILABLE = 0x8010002E;

        public event CardEventHandler onInsertCard;
        public event CardEventHandler onRemoveCard;

        public uint LastSCardResult { get; private set; }

        /// <summary>Carta della connessione aperta, null se non connessi.</summary>
        internal CartaVirtuale Carta { get; private set; }

        private volatile Thread monitoraggio;

        private static string FileCarta
        {
            get { return Environment.GetEnvironmentVariable(VariabileCarta); }
        }

        public string[] ListReaders()
        {
            return string.IsNullOrEmpty(FileCarta) ? new string[0] : new[] { NomeLettore };
        }

        public CardState GetState(string reader)
        {
            ControllaLettore(reader);
            return File.Exists(FileCarta) ? CardState.PRESENTE : CardState.ASSENTE;
        }

        public byte[] GetATR(string reader)
        {
            return GetState(reader) == CardState.PRESENTE ? CartaVirtuale.Carica(FileCarta).ATR : null;
        }

        /// <summary>
        /// Avvia il monitoraggio su un thread proprio, come fa il PC/SC; con notificaCartePresenti
        /// una carta gia' nel lettore genera subito onInsertCard.
        /// </summary>
        public void StartMonitoring(bool notificaCartePresenti)
        {
            if (ListReaders().Length == 0)
            {
                LastSCardResult = SCARD_E_NO_READERS_AVAILABLE;
                throw new InvalidOperationException("Nessun lettore di smart card disponibile (SCardListReaders: 8010002E)");
            }
            Thread t = new Thread(() =>
            {
                // Il file che compare o scompare e' la carta che si appoggia o si toglie.
                bool presente = !notificaCartePresenti && File.Exists(FileCarta);
                while (monitoraggio == Thread.CurrentThread)
                {
                    bool ora = File.Exists(FileCarta);
                    if (ora && !presente && onInsertCard != null)
                        onInsertCard(NomeLettore);
                    else if (!ora && presente && onRemoveCard != null)
                        onRemoveCard(NomeLettore);
                    presente = ora;
                    Thread.Sleep(200);
                }
            });
            t.IsBackground = true;
            monitoraggio = t;
            t.Start();
        }

        public void StopMonitoring(bool attendi)
        {
            Thread t = monitoraggio;
            monitoraggio = null;
            if (attendi && t != null && t != Thread.CurrentThread)
                t.Join();
        }

        public bool Connect(string reader, Share share, Protocol protocol)
        {
            if (Array.IndexOf(ListReaders(), reader) < 0)
            {
                LastSCardResult = SCARD_E_UNKNOWN_READER;
                return false;
            }
            if (Carta != null)
            {
                LastSCardResult = SCARD_E_SHARING_VIOLATION;
                return false;
            }
            if (!File.Exists(FileCarta))
            {
                LastSCardResult = SCARD_E_NO_SMARTCARD;
                return false;
            }
            Carta = CartaVirtuale.Carica(FileCarta);
            LastSCardResult = 0;
            return true;
        }

        public void Disconnect(Disposition disposition)
        {
            // Il reset della carta ne azzera lo stato: una nuova connessione ricarica il file.
            Carta = null;
            LastSCardResult = 0;
        }

        public void Dispose()
        {
            StopMonitoring(false);
            Carta = null;
        }

        private void ControllaLettore(string reader)
        {
            if (Array.IndexOf(ListReaders(), reader) < 0)
            {
                LastSCardResult = SCARD_E_UNKNOWN_READER;
                throw new ArgumentException("Lettore sconosciuto (80100009): " + reader);
            }
        }
    }

    /// <summary>
    /// Il file-carta, righe CHIAVE=valore: CAN=123456, SAC=true|false, ATR=esadecimale facoltativo,
    /// e un gruppo di dati per riga (DG1=..., DG2=..., DG11=..., DG12=..., DG14=...) in esadecimale.
    /// </summary>
    internal class CartaVirtuale
    {
        public string CAN { get; private set; }
        public bool SAC { get; private set; }
        public byte[] ATR { get; private set; }
        public Dictionary<int, byte[]> Gruppi { get; private set; }

        public static CartaVirtuale Carica(string percorso)
        {
            CartaVirtuale carta = new CartaVirtuale { Gruppi = new Dictionary<int, byte[]>() };
            foreach (string riga in File.ReadAllLines(percorso))
            {
                int uguale = riga.IndexOf('=');
                if (uguale < 0)
                    continue;
                string chiave = riga.Substring(0, uguale).Trim().ToUpperInvariant();
                string valore = riga.Substring(uguale + 1).Trim();
                if (chiave == "CAN")
                    carta.CAN = valore;
                else if (chiave == "SAC")
                    carta.SAC = valore.Equals("true", StringComparison.OrdinalIgnoreCase) || valore == "1";
                else if (chiave == "ATR")
                    carta.ATR = Hex.Decodifica(valore);
                else if (chiave.StartsWith("DG"))
                    carta.Gruppi[int.Parse(chiave.Substring(2))] = Hex.Decodifica(valore);
            }
            return carta;
        }
    }
}
