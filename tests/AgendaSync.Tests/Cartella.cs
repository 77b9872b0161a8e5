using AgendaSync;
using AgendaSync.Utili;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// Program tiene percorsi e configurazione in campi statici: i test non girano in parallelo.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AgendaSync.Tests
{
    /// <summary>
    /// Una cartella disposta come quella del programma di studio: CONFIG con i .PIX, USER, DATI,
    /// TEMP e la cartella delle credenziali di AgendaSync; Program punta a essa.
    /// </summary>
    internal sealed class Cartella : IDisposable
    {
        internal readonly string Radice;

        internal Cartella()
        {
            Radice = Path.Combine(Path.GetTempPath(), "agendasync-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            foreach (string d in new[] { "USER", "DATI", "TEMP", Path.Combine("CONFIG", "AgendaSync") })
            {
                Directory.CreateDirectory(Radice + d);
            }
            Pix("AZIENDA.PIX", "X01234 Studio Prova");
            Pix("AGSTUMED.PIX", "Rossi Mario", "Bianchi Anna");
            Pix("COLORI.PIX", "255,0,0", "0,128,255");
            Pix("AGMEDDUR.PIX", "00:30", "00:45");
            Pix("AGECOUTE.PIX", "7", "8");
            Pix("AGMEDNUM.PIX", "02", "01");
            // Sei giorni per medico (lunedì..sabato): mattina da-a, sera da-a a colonne fisse
            Pix("ORAMEDIC.PIX", "08:3012:3014:0018:00", "08:0012:0000:0000:00", "08:0012:0000:0000:00", "08:0012:0000:0000:00", "08:0012:0000:0000:00", "09:0011:0000:0000:00");
            Pix("STUMEDIC.PIX", "0102", "0101", "0101", "0101", "0101", "0101");
            Pix("AGSTUNUM.PIX", "2", "1", "3");
            Pix("AGSTUNOM.PIX", "Studio Centro", "Studio Sud");

            Program.pathLocale = Program.pathServer = Radice;
            Program.pathCredenziali = Path.Combine(Radice, "CONFIG", "AgendaSync") + Path.DirectorySeparatorChar;
            Program.fileConfig = Program.pathCredenziali + "AgendaSync.xml";
            Program.fileConfigLocal = Program.pathCredenziali + "AgendaSyncLocale.xml";
            // Come in Main, si parte solo con il codice azienda di AZIENDA.PIX
            Assert.True(GUtils.ControlloConfAzienda(Program.pathServer));
            Program.config = new Configurazione();
        }

        internal void Pix(string nome, params string[] righe)
        {
            Directory.CreateDirectory(Path.Combine(Radice, "CONFIG"));
            File.WriteAllText(Path.Combine(Radice, "CONFIG", nome), string.Join("\r\n", righe) + "\r\n");
        }

        public void Dispose()
        {
            try
            {
                Directory.Delete(Radice, true);
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>
    /// Le finestre del programma dall'interno: campi e metodi privati, e risposte ai dialoghi modali.
    /// </summary>
    internal static class Finestre
    {
        internal static T Campo<T>(object oggetto, string nome)
        {
            return (T)oggetto.GetType().GetField(nome, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(oggetto);
        }

        internal static object Esegui(object oggetto, string metodo, params object[] argomenti)
        {
            if (metodo.EndsWith("_Click"))
            {
                argomenti = new object[] { null, EventArgs.Empty };
            }
            return oggetto.GetType().GetMethod(metodo, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(oggetto, argomenti);
        }

        /// <summary>
        /// Esegue l'azione e a ogni finestra modale che si apre (messaggio o dialogo) applica
        /// risposta, che ne imposta il DialogResult; restituisce i titoli di quelle finestre.
        /// </summary>
        internal static List<string> Rispondi(Action<Form> risposta, Action azione)
        {
            var titoli = new List<string>();
            using (var timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form finestra in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.DialogResult == DialogResult.None).ToList())
                    {
                        titoli.Add(finestra.Text);
                        risposta(finestra);
                    }
                };
                timer.Start();
                azione();
            }
            return titoli;
        }
    }
}
