// STAND-IN di WSCT.Wrapper e WSCT.Wrapper.Desktop.Core (accesso PC/SC della libreria WSCT, non servita
// da alcun registro). Il lettore e la carta sono un dispositivo e non vengono ricostruiti: c'e' un solo
// lettore virtuale, presente solo se la variabile d'ambiente TS_CARD e' impostata; la sua carta e' il
// file che la variabile indica, e i suoi byte sono il contenuto dell'EF 1102 (DF 1100 sotto l'MF 3F00).
// La carta risponde a SELECT (A4) per identificativo e READ BINARY (B0).
using System;
using System.IO;
using WSCT.Core;

namespace WSCT.Wrapper
{
    public enum ErrorCode : uint
    {
        Success = 0,
        InvalidHandle = 0x80100003,
        UnknownReader = 0x80100009,
        NoSmartcard = 0x8010000C,
        NoReadersAvailable = 0x8010002E
    }

    public enum ShareMode { Exclusive = 1 }

    public enum Protocol { Any = 3 }

    public enum Disposition { LeaveCard = 0, UnpowerCard = 2 }
}

namespace WSCT.Wrapper.Desktop.Core
{
    public class CardContext : ICardContext
    {
        public const string VariabileCarta = "TS_CARD";
        public const string NomeLettore = "Lettore virtuale tessera sanitaria 0";

        private bool stabilito;

        public string[] Readers { get; private set; } = new string[0];

        public int ReadersCount
        {
            get { return Readers.Length; }
        }

        public ErrorCode Establish()
        {
            stabilito = true;
            return ErrorCode.Success;
        }

        public ErrorCode ListReaders(string group)
        {
            if (!stabilito)
                return ErrorCode.InvalidHandle;
            Readers = string.IsNullOrEmpty(Environment.GetEnvironmentVariable(VariabileCarta)) ? new string[0] : new[] { NomeLettore };
            return Readers.Length == 0 ? ErrorCode.NoReadersAvailable : ErrorCode.Success;
        }

        public ErrorCode Release()
        {
            stabilito = false;
            Readers = new string[0];
            return ErrorCode.Success;
        }
    }

    public class CardChannel : ICardChannel
    {
        private readonly ICardContext context;
        private readonly string lettore;
        private byte[] ef1102;
        private string selezionato;

        public CardChannel(ICardContext context, string readerName)
        {
            this.context = context;
            lettore = readerName;
        }

        public ErrorCode Connect(ShareMode shareMode, Protocol protocol)
        {
            if (Array.IndexOf(context.Readers, lettore) < 0)
                return ErrorCode.UnknownReader;
            string file = Environment.GetEnvironmentVariable(CardContext.VariabileCarta);
            if (!File.Exists(file))
                return ErrorCode.NoSmartcard;
            ef1102 = File.ReadAllBytes(file);
            selezionato = "3F00";
            return ErrorCode.Success;
        }

        public ErrorCode Disconnect(Disposition disposition)
        {
            ef1102 = null;
            selezionato = null;
            return ErrorCode.Success;
        }

        public ErrorCode Transmit(byte[] comando, out byte[] risposta)
        {
            if (ef1102 == null)
            {
                risposta = null;
                return ErrorCode.NoSmartcard;
            }
            risposta = Esegui(comando);
            return ErrorCode.Success;
        }

        // La carta virtuale: CLA INS P1 P2 [Lc dati] [Le].
        private byte[] Esegui(byte[] c)
        {
            if (c.Length < 4)
                return Sw(0x6700);
            if (c[1] == 0xA4)
            {
                if (c.Length < 7 || c[4] != 2)
                    return Sw(0x6700);
                string fid = c[5].ToString("X2") + c[6].ToString("X2");
                if (fid == "3F00")
                    selezionato = "3F00";
                else if (fid == "1100" && selezionato == "3F00")
                    selezionato = "3F00/1100";
                else if (fid == "1102" && selezionato.StartsWith("3F00/1100"))
                    selezionato = "3F00/1100/1102";
                else
                    return Sw(0x6A82);
                return Sw(0x9000);
            }
            if (c[1] == 0xB0)
            {
                if (selezionato != "3F00/1100/1102")
                    return Sw(0x6986);
                int offset = ((c[2] & 0x7F) << 8) | c[3];
                int le = c.Length > 4 && c[4] != 0 ? c[4] : 256;
                if (offset > ef1102.Length)
                    return Sw(0x6B00);
                int n = Math.Min(le, ef1102.Length - offset);
                byte[] r = new byte[n + 2];
                Array.Copy(ef1102, offset, r, 0, n);
                // 6282: fine del file raggiunta prima di Le byte.
                int sw = n < le ? 0x6282 : 0x9000;
                r[n] = (byte)(sw >> 8);
                r[n + 1] = (byte)sw;
                return r;
            }
            return Sw(0x6D00);
        }

        private static byte[] Sw(int sw)
        {
            return new[] { (byte)(sw >> 8), (byte)sw };
        }
    }
}
