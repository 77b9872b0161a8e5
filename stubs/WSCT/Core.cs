// STAND-IN di WSCT.Core (interfacce della libreria WSCT, non servita da alcun registro):
// solo quelle attraverso cui passano contesto, canale e comandi del lettore virtuale.
using WSCT.Wrapper;

namespace WSCT.Core
{
    public interface ICardContext
    {
        string[] Readers { get; }
    }

    public interface ICardChannel
    {
        /// <summary>Invia un APDU di comando e restituisce l'APDU di risposta (dati + SW1 SW2).</summary>
        ErrorCode Transmit(byte[] comando, out byte[] risposta);
    }
}
