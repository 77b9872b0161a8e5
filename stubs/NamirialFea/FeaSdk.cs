// Stand-in for the SDK of the FEA (advanced electronic signature) provider, an outside service
// with no served package. It holds only what 006's NamirialSDK calls, and starts whenever the
// settings folder it is given exists.
using System;
using System.IO;

namespace NamirialFea
{
    public class FeaSdk
    {
        public String UltimoErrore { get; private set; }

        public bool Inizializza(String cartellaConfigurazione)
        {
            UltimoErrore = Directory.Exists(cartellaConfigurazione) ? "" : "Cartella di configurazione assente: " + cartellaConfigurazione;
            return UltimoErrore == "";
        }
    }
}
