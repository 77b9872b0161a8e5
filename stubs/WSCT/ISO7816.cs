// STAND-IN di WSCT.ISO7816 (APDU ISO 7816-4 della libreria WSCT, non servita da alcun registro):
// compone i byte dei comandi, li invia su un ICardChannel e separa dati e status word della risposta.
using System.Collections.Generic;
using WSCT.Core;
using WSCT.Wrapper;

namespace WSCT.ISO7816
{
    public class CommandAPDU
    {
        private uint le;
        private bool conLe;

        public byte Cla { get; set; }
        public byte Ins { get; set; }
        public byte P1 { get; set; }
        public byte P2 { get; set; }
        public uint Lc { get; set; }
        public byte[] Udc { get; set; }

        public uint Le
        {
            get { return le; }
            set { le = value; conLe = true; }
        }

        public byte[] ToArray()
        {
            List<byte> apdu = new List<byte> { Cla, Ins, P1, P2 };
            if (Udc != null && Udc.Length > 0)
            {
                apdu.Add((byte)Lc);
                apdu.AddRange(Udc);
            }
            if (conLe)
                apdu.Add((byte)le);
            return apdu.ToArray();
        }
    }

    public class ResponseAPDU
    {
        public byte[] Udr { get; private set; }

        // I dati della risposta, senza la status word finale (SW1 SW2).
        public ResponseAPDU(byte[] risposta)
        {
            Udr = new byte[risposta.Length - 2];
            System.Array.Copy(risposta, Udr, Udr.Length);
        }
    }

    public class CommandResponsePair
    {
        public CommandAPDU CApdu { get; private set; }
        public ResponseAPDU RApdu { get; private set; }

        public CommandResponsePair(CommandAPDU cApdu)
        {
            CApdu = cApdu;
        }

        public ErrorCode Transmit(ICardChannel channel)
        {
            byte[] risposta;
            ErrorCode esito = channel.Transmit(CApdu.ToArray(), out risposta);
            if (esito == ErrorCode.Success)
                RApdu = new ResponseAPDU(risposta);
            return esito;
        }
    }
}

namespace WSCT.ISO7816.Commands
{
    public class ReadBinaryCommand : CommandAPDU
    {
        public ReadBinaryCommand()
        {
            Ins = 0xB0;
        }

        /// <summary>Offset a 15 bit nell'EF corrente, in P1 (bit alti) e P2.</summary>
        public int Offset
        {
            get { return ((P1 & 0x7F) << 8) | P2; }
            set { P1 = (byte)((value >> 8) & 0x7F); P2 = (byte)value; }
        }
    }
}
