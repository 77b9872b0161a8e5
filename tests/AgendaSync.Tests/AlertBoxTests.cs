using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace AgendaSync.Tests
{
    /// <summary>
    /// L'avviso che sale dal fondo dello schermo e vi ridiscende.
    /// </summary>
    public class AlertBoxTests
    {
        [Fact]
        public void L_avviso_salito_resta_fermo_senza_bloccare_l_interfaccia()
        {
            using (var avviso = new AlertBox("Esportazione contatti completata"))
            {
                avviso.Show();
                // Sale in meno di un secondo, poi resta fermo per circa tre secondi
                var orologio = Stopwatch.StartNew();
                long attesaMassima = 0;
                while (orologio.ElapsedMilliseconds < 1500)
                {
                    long prima = orologio.ElapsedMilliseconds;
                    Application.DoEvents();
                    attesaMassima = Math.Max(attesaMassima, orologio.ElapsedMilliseconds - prima);
                    Thread.Sleep(10);
                }
                Assert.InRange(attesaMassima, 0, 500);
                Assert.True(avviso.Visible);
            }
        }
    }
}
