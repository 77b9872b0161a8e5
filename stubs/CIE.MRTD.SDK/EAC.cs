// STAND-IN di CIE.MRTD.SDK.EAC (autenticazione PACE / Chip Authentication e lettura dei gruppi di dati
// della libreria CIE.MRTD.SDK, non servita da alcun registro). La crittografia della carta non viene
// ricostruita: PACE confronta il CAN con quello del file-carta, la Chip Authentication richiede solo
// PACE e la lettura del DG14, ReadDG restituisce i byte del gruppo memorizzato nel file-carta.
using System;
using CIE.MRTD.SDK.PCSC;

namespace CIE.MRTD.SDK.EAC
{
    public enum DG { DG1 = 1, DG2 = 2, DG11 = 11, DG12 = 12, DG14 = 14 }

    public class EAC
    {
        private readonly SmartCard sc;
        private bool paceEseguita;
        private bool dg14Letto;

        public EAC(SmartCard sc)
        {
            this.sc = sc;
        }

        public bool IsSAC()
        {
            return Carta().SAC;
        }

        public void PACE(string can)
        {
            if (!Carta().SAC)
                throw new InvalidOperationException("PACE non supportata dal chip (6A82)");
            if (can != Carta().CAN)
                throw new UnauthorizedAccessException("PACE rifiutata dalla carta: CAN errato (63C0)");
            paceEseguita = true;
        }

        public byte[] ReadDG(DG dg)
        {
            if (!paceEseguita)
                throw new UnauthorizedAccessException("Accesso negato al " + dg + ": canale sicuro assente (6982)");
            byte[] dati;
            if (!Carta().Gruppi.TryGetValue((int)dg, out dati))
                throw new InvalidOperationException(dg + " non presente sulla carta (6A82)");
            if (dg == DG.DG14)
                dg14Letto = true;
            return dati;
        }

        public void ChipAuthentication()
        {
            if (!paceEseguita || !dg14Letto)
                throw new InvalidOperationException("Chip Authentication richiede PACE e la lettura del DG14 (6985)");
        }

        private CartaVirtuale Carta()
        {
            if (sc.Carta == null)
                throw new InvalidOperationException("Nessuna connessione con la carta (8010000C)");
            return sc.Carta;
        }
    }
}
