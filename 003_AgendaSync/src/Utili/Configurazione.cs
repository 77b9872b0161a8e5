/*
 * Loads the agenda's configuration from fixed-format text files in the server's CONFIG folder and
 * from the program's XML settings files, creating or repairing the XML settings when needed.
 * CaricaConfigQuaderno fills the doctors and studios tables of DataSetConfigQuaderno and the
 * Medici list, reading one file per attribute where each file's line number selects the doctor or
 * studio. CaricaConfigurazioni loads or creates the local and main settings, fills any missing
 * values, writes rotating backups, then calls RefreshVariabili to copy key values into fields
 * before updating the local database. Both methods report failures with message boxes and return
 * false, while a failed archive recovery only clears siPuoAvviare.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Linq;
using AgendaSync.Estensioni;
using AgendaSync.Modelli;

namespace AgendaSync.Utili
{
    /// <summary>
    /// Holds the three configuration datasets plus derived fields; percorsoQuaderno, dbsqlite and
    /// useAppData are only meaningful after RefreshVariabili has run, which CaricaConfigurazioni
    /// does near its end.
    /// </summary>
    internal class Configurazione
    {
        /// <summary>
        /// Scratch values shared by the read loops of CaricaConfigQuaderno: i is the current line
        /// or row counter, tempNum a parsed or derived index, filePix the file being read and line
        /// the last line read; filePix also names the failing file in the error message.
        /// </summary>
        private int i;
        private int tempNum;
        private string filePix;
        private string line;

        /// <summary>
        /// Server path copied from the local configuration by RefreshVariabili and used to locate
        /// the USER archives.
        /// </summary>
        internal string percorsoQuaderno;
        /// <summary>
        /// Set from the storico setting only when archive recovery runs and storico is present
        /// afterwards; otherwise it keeps its previous value.
        /// </summary>
        internal bool tuttodila;
        internal bool dbsqlite;
        /// <summary>
        /// Result of GUtils.ControllaArchivio on appunta.dbf, stored at the end of
        /// CaricaConfigurazioni.
        /// </summary>
        internal string[][] appuntaNuoviCampi;
        internal bool useAppData;

        public DataSetConfigQuaderno DataSetConfigQuaderno { get; set; }
        public DataSetConfigLocale DataSetConfigLocale { get; set; }
        public DataSetConfig DataSetConfig { get; set; }

        /// <summary>
        /// One Medico per line of the doctors' names file, in file order, so Medici[n] is the
        /// doctor whose AGENDAMEDICI row is n + 1.
        /// </summary>
        internal List<Medico> Medici { get; set; } = new List<Medico>();
        /// <summary>
        /// Starts true and is cleared only when archive recovery throws; CaricaConfigurazioni can
        /// still return true in that case, so callers must check this flag separately.
        /// </summary>
        internal bool siPuoAvviare = true;

        public Configurazione()
        {
            this.DataSetConfigQuaderno = new DataSetConfigQuaderno();
            this.DataSetConfigLocale = new DataSetConfigLocale();
            this.DataSetConfig = new DataSetConfig();
        }

        internal bool CaricaConfigQuaderno()
        {
            try
            {
                // Clearing first lets the method rebuild the tables from the files, and adding row
                // 0 for the daily notes before any doctor makes each doctor's row index equal to
                // its number in the files, starting at 1.
                this.DataSetConfigQuaderno.Clear();
                // Inserisco la riga per le note di stampa per i medici
                this.DataSetConfigQuaderno.AGENDAMEDICI.AddAGENDAMEDICIRow(0, "Note Giornaliere", 0, "167,155,142", TimeSpan.Zero, 0, false);
                //
                // INIZIO Parte relativa alla configurazione dei medici...........................
                //
                filePix = Program.pathServer + @"CONFIG\AGSTUMED.PIX";
                // A missing names file only warns: no doctor rows are added, so every later
                // per-doctor file finds Rows.Count of 1 and ignores all its lines.
                if (File.Exists(filePix))
                {
                    using (StreamReader sr = new StreamReader(filePix, System.Text.Encoding.Default))
                    {
                        // Nell'archivio i medici vengono indicizzati da 1 a 50
                        // ... quindi il primo va messo da subito a 1
                        i = 1;
                        // Each line is one doctor's name, in order; a blank line still adds a
                        // doctor with an empty name, keeping the numbering of the following lines.
                        while ((line = sr.ReadLine()) != null)
                        {
                            this.DataSetConfigQuaderno.AGENDAMEDICI.AddAGENDAMEDICIRow(i, line.Trim(), 0, null, TimeSpan.Zero, 1, false);
                            // The byte cast keeps the same number as the row, so Medici[i - 1] and
                            // AGENDAMEDICI[i] describe the same doctor.
                            this.Medici.Add(new Medico((byte)i));
                            i++;
                        }
                    }
                }
                else
                {
                    MessageBox.Show("Il file di configurazione non esiste: " + Program.pathServer + @"CONFIG\AGSTUMED.PIX", "ATTENZIONE!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                filePix = Program.pathServer + @"CONFIG\COLORI.PIX";
                if (File.Exists(filePix))
                {
                    using (StreamReader sr = new StreamReader(filePix, System.Text.Encoding.Default))
                    {
                        // Nell'archivio i medici vengono indicizzati da 1 a 50
                        // ... quindi il primo va messo da subito a 1
                        i = 1;
                        while ((line = sr.ReadLine()) != null)
                        {
                            if (this.DataSetConfigQuaderno.AGENDAMEDICI.Rows.Count > i)
                            {
                                this.DataSetConfigQuaderno.AGENDAMEDICI[i].db_agmecolorargb = line.Trim();
                            }
                            i++;
                        }
                    }
                }

                filePix = Program.pathServer + @"CONFIG\AGMEDDUR.PIX";
                if (File.Exists(filePix))
                {
                    using (StreamReader sr = new StreamReader(filePix, System.Text.Encoding.Default))
                    {
                        // Nell'archivio i medici vengono indicizzati da 1 a 50
                        // ... quindi il primo va messo da subito a 1
                        i = 1;
                        while ((line = sr.ReadLine()) != null)
                        {
                            if (this.DataSetConfigQuaderno.AGENDAMEDICI.Rows.Count > i)
                            {
                                // Each line is read as fixed positions: characters 0-1 give hours
                                // and 3-4 minutes, so "00:45" becomes 45 minutes; a shorter or
                                // non-numeric line throws and ends the whole load in the catch
                                // below.
                                this.DataSetConfigQuaderno.AGENDAMEDICI[i].db_agmeapdur = new TimeSpan(Convert.ToInt16(line.Substring(0, 2)), Convert.ToInt16(line.Substring(3, 2)), 0);
                            }
                            i++;
                        }
                    }
                }

                filePix = Program.pathServer + @"CONFIG\AGECOUTE.PIX";
                if (File.Exists(filePix))
                {
                    using (StreamReader sr = new StreamReader(filePix, System.Text.Encoding.Default))
                    {
                        // Nell'archivio i medici vengono indicizzati da 1 a 50
                        // ... quindi il primo va messo da subito a 1
                        i = 1;
                        while ((line = sr.ReadLine()) != null)
                        {
                            if (this.DataSetConfigQuaderno.AGENDAMEDICI.Rows.Count > i)
                            {
                                // The trimmed line must be a whole number, otherwise Convert
                                // throws and the method returns false.
                                this.DataSetConfigQuaderno.AGENDAMEDICI[i].db_agmeutcod = Convert.ToInt32(line.Trim());
                            }
                            i++;
                        }
                    }
                }

                filePix = Program.pathServer + @"CONFIG\AGMEDNUM.PIX";
                if (File.Exists(filePix))
                {
                    using (StreamReader sr = new StreamReader(filePix, System.Text.Encoding.Default))
                    {
                        // Nell'archivio i medici vengono indicizzati da 1 a 50
                        // ... quindi il primo va messo da subito a 1
                        i = 1;
                        while ((line = sr.ReadLine()) != null)
                        {
                            if (this.DataSetConfigQuaderno.AGENDAMEDICI.Rows.Count > i)
                            {
                                tempNum = 1;
                                // TryParse sets tempNum to 0 when the first two characters are not
                                // a number, overwriting the 1 assigned above, so the check below
                                // is what turns both a bad value and "00" into studio 1.
                                int.TryParse(line.Substring(0, 2), out tempNum);
                                if (tempNum == 0)
                                {
                                    tempNum = 1;
                                }
                                this.DataSetConfigQuaderno.AGENDAMEDICI[i].db_agmestcod = tempNum;
                            }
                            i++;
                        }
                    }
                }

                // The count minus one leaves out the notes row.
                Program.logger.Info("Medici caricati: " + (this.DataSetConfigQuaderno.AGENDAMEDICI.Rows.Count - 1).ToString());

                filePix = Path.Combine(Program.pathServer, @"CONFIG", @"ORAMEDIC.PIX");
                if (File.Exists(filePix))
                {
                    using (StreamReader sr = new StreamReader(filePix, System.Text.Encoding.Default))
                    {
                        // Unlike the files above, this one groups lines in blocks of six per
                        // doctor and starts counting at 0.
                        i = 0;
                        while ((line = sr.ReadLine()) != null)
                        {
                            // Blank lines are skipped but i still advances, so they keep their
                            // place in the six-line block of their doctor.
                            if (!string.IsNullOrWhiteSpace(line))
                            {
                                tempNum = i / 6;
                                // Stops reading once the lines describe more doctors than the
                                // names file listed.
                                if (Medici.Count <= tempNum)
                                {
                                    break;
                                }

                                // Four times are taken from fixed positions 0-4, 5-9, 10-14 and
                                // 15-19, hours at the first two characters and minutes at the
                                // fourth and fifth of each, so "08:0012:3015:0019:00" appends
                                // 08:00, 12:30, 15:00 and 19:00, each followed by ";".
                                Medici[tempNum].Orario += new TimeSpan(Convert.ToInt16(line.Substring(0, 2)), Convert.ToInt16(line.Substring(3, 2)), 0).TimeSpanToString() + ";";
                                Medici[tempNum].Orario += new TimeSpan(Convert.ToInt16(line.Substring(5, 2)), Convert.ToInt16(line.Substring(8, 2)), 0).TimeSpanToString() + ";";
                                Medici[tempNum].Orario += new TimeSpan(Convert.ToInt16(line.Substring(10, 2)), Convert.ToInt16(line.Substring(13, 2)), 0).TimeSpanToString() + ";";
                                Medici[tempNum].Orario += new TimeSpan(Convert.ToInt16(line.Substring(15, 2)), Convert.ToInt16(line.Substring(18, 2)), 0).TimeSpanToString() + ";";
                                // OrarioLavorativo is rebuilt from the whole accumulated Orario
                                // string after every line, so once a doctor's last line is read it
                                // reflects all of that doctor's lines.
                                Medici[tempNum].OrarioLavorativo = Medici[tempNum].Orario.ToOrarioLavorativo();
                            }
                            i++;
                        }
                    }
                }

                filePix = Path.Combine(Program.pathServer, @"CONFIG", @"STUMEDIC.PIX");
                if (File.Exists(filePix))
                {
                    using (StreamReader sr = new StreamReader(filePix, System.Text.Encoding.Default))
                    {
                        // This block runs after the hours block because that block assigns
                        // OrarioLavorativo afresh; reading the studios first would have the later
                        // assignment replace the studio numbers set here.
                        i = 0;
                        while ((line = sr.ReadLine()) != null)
                        {
                            if (!string.IsNullOrWhiteSpace(line))
                            {
                                // Array indicizzato da 0 a 49 quindi non devo fare la conversione...
                                tempNum = i / 6;
                                // Line position within the six-line block picks the weekday:
                                // remainder 0 gives Monday (1) up to 5 giving Saturday (6), so
                                // Sunday is never set from this file.
                                DayOfWeek settimana = (DayOfWeek)(Convert.ToByte(i % 6) + 1);
                                if (Medici.Count <= tempNum)
                                {
                                    break;
                                }
                                Giorno giorno = Medici[tempNum].OrarioLavorativo.Settimana[settimana];
                                // Characters 0-1 give the morning studio and 2-3 the evening
                                // studio; the entry is read, edited and stored back under the same
                                // weekday key.
                                giorno.Mattina.Studio = Convert.ToByte(line.Substring(0, 2));
                                giorno.Sera.Studio = Convert.ToByte(line.Substring(2, 2));
                                Medici[tempNum].OrarioLavorativo.Settimana[settimana] = giorno;
                            }
                            i++;
                        }
                    }
                }

                //
                // FINE Parte relativa alla configurazione dei medici...........................
                //

                //
                // INIZIO Parte relativa alla config degli studi.................................
                //
                // Inserisco la riga per le note di stampa per il dottore
                this.DataSetConfigQuaderno.AGENDASTUDI.AddAGENDASTUDIRow(0, "Note Giornaliere", 0, 0);
                filePix = Program.pathServer + @"CONFIG\AGSTUNUM.PIX";
                // Starts at 1 only for the case where the file has no first line; it is raised to
                // 2 below in any case once the file exists, and if the file is missing no studio
                // rows are added.
                int numMaxStudi = 1;
                if (File.Exists(filePix))
                {
                    using (StreamReader sr = new StreamReader(filePix, System.Text.Encoding.Default))
                    {
                        if ((line = sr.ReadLine()) != null)
                        {
                            // TryParse leaves 0 on a non-numeric line, so the clamp below turns it
                            // into 2; a value of 25 becomes 20.
                            int.TryParse(line.Trim(), out numMaxStudi);
                        }
                        if (numMaxStudi < 2)
                        {
                            numMaxStudi = 2;
                        }
                        else if (numMaxStudi > 20)
                        {
                            numMaxStudi = 20;
                        }

                        // Setto i dati di default
                        i = 1;
                        // Lines after the first give one number per studio; studios beyond the end
                        // of the file get 1, so exactly numMaxStudi rows are added after the notes
                        // row.
                        while (i <= numMaxStudi)
                        {
                            if (!sr.EndOfStream)
                            {
                                line = sr.ReadLine();
                                if (line != null)
                                {
                                    // An empty or non-numeric line makes Convert throw, which ends
                                    // the load through the catch below.
                                    this.DataSetConfigQuaderno.AGENDASTUDI.AddAGENDASTUDIRow(i, "Studio " + i.ToString(), Convert.ToInt16(line.Trim()), 0);
                                }
                                else
                                {
                                    this.DataSetConfigQuaderno.AGENDASTUDI.AddAGENDASTUDIRow(i, "Studio " + i.ToString(), 1, 0);
                                }
                            }
                            else
                            {
                                // Se il file non è completo metto gli studi a 1...
                                this.DataSetConfigQuaderno.AGENDASTUDI.AddAGENDASTUDIRow(i, "Studio " + i.ToString(), 1, 0);
                            }
                            i++;
                        }
                    }
                }
                else
                {
                    MessageBox.Show("Il file di configurazione non esiste: " + Program.pathServer + @"CONFIG\AGSTUNUM.PIX", "ATTENZIONE!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                // Names replace the "Studio n" defaults by line order, first line for studio 1,
                // and lines beyond the last studio row are ignored.
                filePix = Program.pathServer + @"CONFIG\AGSTUNOM.PIX";
                if (File.Exists(filePix))
                {
                    using (StreamReader sr = new StreamReader(filePix, System.Text.Encoding.Default))
                    {
                        i = 1;
                        while ((line = sr.ReadLine()) != null)
                        {
                            if (this.DataSetConfigQuaderno.AGENDASTUDI.Rows.Count > i)
                            {
                                this.DataSetConfigQuaderno.AGENDASTUDI[i].db_agstdescr = line.Trim();
                            }
                            i++;
                        }
                    }
                }

                filePix = Program.pathServer + @"CONFIG\AGSTUINT.PIX";
                if (File.Exists(filePix))
                {
                    using (StreamReader sr = new StreamReader(filePix, System.Text.Encoding.Default))
                    {
                        i = 1;
                        while ((line = sr.ReadLine()) != null)
                        {
                            if (this.DataSetConfigQuaderno.AGENDASTUDI.Rows.Count > i)
                            {
                                // Each line must hold a whole number, otherwise the whole load
                                // fails.
                                this.DataSetConfigQuaderno.AGENDASTUDI[i].db_agsttiapcod = Convert.ToInt16(line.Trim());
                            }
                            i++;
                        }
                    }
                }

                // The logged count leaves out the notes row.
                Program.logger.Info("Studi caricati: " + (this.DataSetConfigQuaderno.AGENDASTUDI.Rows.Count - 1).ToString());
                //
                // FINE Parte relativa alla config degli studi...................................
                //
                return true;
            }
            catch (Exception ex)
            {
                // filePix still holds the last file assigned, so the message names the file being
                // read when the exception occurred.
                MessageBox.Show(filePix + Environment.NewLine + ex.Message, "ERRORE!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        //
        // Funzione responsabile del caricamento dei file di configurazione e della loro eventuale creazione
        //
        internal bool CaricaConfigurazioni()
        {
            //
            // Il file di configurazione locale non esiste, quindi lo creo
            //
            if (File.Exists(Program.fileConfigLocal) == false) // 1
            {
                // A missing local file is created with the current server path in a single row,
                // which the later First() calls rely on.
                try
                {
                    DataSetConfigLocale.ConfigurazioniRow conf = this.DataSetConfigLocale.Configurazioni.NewConfigurazioniRow();
                    conf.PercorsoServer = Program.pathServer;
                    this.DataSetConfigLocale.Configurazioni.AddConfigurazioniRow(conf);
                    this.DataSetConfigLocale.WriteXml(Program.fileConfigLocal);
                }
                catch (Exception ex) // 2
                {
                    // Impossibile scrivere il file di configurazione
                    Program.logger.Error("Errore scrittura file di configurazione locale! " + ex.Message);
                    MessageBox.Show("Errore scrittura file di configurazione locale! " + ex.Message, Program.mioTitolo, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Termino la funzione con fallimento... Return
                    return false;
                }
            }
            //
            // Il file di configurazione locale esiste
            //
            else if (File.Exists(Program.fileConfigLocal)) // 1
            {
                // Leggo il file di configurazione locale
                try
                {
                    // Clearing first keeps ReadXml from adding the file's rows to rows already
                    // loaded, so First() returns the row from the file.
                    this.DataSetConfigLocale.Clear();
                    this.DataSetConfigLocale.ReadXml(Program.fileConfigLocal);
                    // Completato il caricamento del file di configurazione esco dall'IF 2
                }
                catch (Exception ex) // 2 - Fase catch
                {
                    // Impossibile leggere il file di configurazione
                    Program.logger.Error("Errore lettura file di configurazione locale! " + ex.Message);
                    MessageBox.Show("Errore lettura file di configurazione locale! " + ex.Message, Program.mioTitolo, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Termino la funzione con fallimento... Return
                    return false;
                }
            }
            else
            {
                // Termino la funzione con fallimento... Return
                return false;
            }

            //
            // Il file di configurazione non esiste, fase di creazione...
            //
            if (File.Exists(Program.fileConfig) == false) // 1
            {
                // Ipotesi secondaria se per caso siamo in fase di primo avvio provo a vedere se esiste il file di sync nel quaderno vecchio...
                // .... se esiste mi copio le impostazioni da li
                try
                {
                    // Defaults to No, so without the server copy the code goes straight to
                    // building default settings.
                    DialogResult ripristinoBackup = DialogResult.No;
                    // Se non trovo il file di config e sul server esiste ancora il file che veniva usato da Gocas Sync posso ripristinare parte dei parametri di configurazione
                    if (File.Exists(Program.pathServer + @"CONFIG\GOCASYNC.PIX"))
                    {
                        ripristinoBackup = MessageBox.Show("Il file di configurazione del programma per la sincronizzazione di Google Calendar non è presente!" + Environment.NewLine + "Si vuole provare a recuperarlo dalla copia di backup disponibile?", Program.mioTitolo, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    }

                    if (ripristinoBackup == DialogResult.Yes)
                    {
                        // The server copy overwrites the main settings file and is then loaded
                        // from there; an unreadable copy throws and ends the method with false.
                        File.Copy(Program.pathServer + @"CONFIG\GOCASYNC.PIX", Program.fileConfig, true);
                        this.DataSetConfig.Clear();
                        this.DataSetConfig.ReadXml(Program.fileConfig);
                    }
                    else
                    {
                        DataSetConfig.ImpostazioniRow conf = this.DataSetConfig.Impostazioni.NewImpostazioniRow();
                        conf.percorso = Program.pathServer;
                        conf.percorsolocale = Program.pathLocale;
                        // A new configuration is marked as first start, which skips the database
                        // update at the end of the method.
                        conf.primoavvio = true;
                        conf.autostart = Program.isAutomatico;
                        conf.minimizza = Program.isAutomatico;
                        conf.ridotto = true;
                        conf.secondi = 60;
                        conf.ciclicalendar = 4;
                        conf.ultimosync = DateTime.Now;
                        conf.storico = false;
                        conf.cancellarx = true;
                        conf.packappucale = true;
                        conf.cancellavecchigoogle = false;
                        conf.debug = false;
                        conf.notecontatti = false;
                        conf.ultimoesporta = DateTime.Now.AddDays(-1);
                        conf.escludinonincura = true;
                        conf.autocontatti = false;
                        conf.noteappunta = true;
                        conf.avvisasecancello = false;
                        conf.ignoralistaattesa = true;
                        conf.importapazienti = false;
                        conf.duplicaappu = true;
                        conf.gestconfermati = false;
                        conf.calendarfuturi = false;
                        conf.invitipazienti = false;
                        conf.bloccaaggiodb = false;
                        conf.noncancellare = false;
                        conf.dbsqlite = true;
                        conf.esportaprestazioni = false;
                        // The new row is written at once; this branch skips the backup step, which
                        // runs only when an existing file is read.
                        conf.localappdata = false;
                        this.DataSetConfig.Impostazioni.AddImpostazioniRow(conf);
                        this.DataSetConfig.WriteXml(Program.fileConfig);
                    }
                }
                catch (Exception ex) // 2
                {
                    // Impossibile scrivere il file di configurazione
                    Program.logger.Error("Errore scrittura file di configurazione! " + ex.Message);
                    MessageBox.Show("Errore scrittura file di configurazione! " + ex.Message, Program.mioTitolo, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Termino la funzione con fallimento... Return
                    return false;
                }
            }
            //
            // Il file di configurazione esiste... Lettura della configurazione dal file...
            //
            else if (File.Exists(Program.fileConfig)) // 1
            {
                // Setto il cursore in modalità attesa ROTELLINA
                Cursor.Current = Cursors.WaitCursor;
                // Leggo il file di configurazione di sistema 
                try
                {
                    // Candidates are tried in order: the main file, the server copy, the weekly
                    // and then the monthly backup; the first non-empty one that reads without
                    // error is used.
                    string[] listaFile = new string[4];
                    listaFile[0] = Program.fileConfig;
                    listaFile[1] = Program.pathServer + @"CONFIG\GOCASYNC.PIX";
                    listaFile[2] = Program.fileConfig + ".settimanale.bck";
                    listaFile[3] = Program.fileConfig + ".mensile.bck";
                    // Ends true only when every candidate failed, since a success resets it and
                    // leaves the loop.
                    bool nonidoneo = false;
                    foreach (string percorso in listaFile)
                    {
                        if (LeggoConfigDaXml(percorso) == true)
                        {
                            nonidoneo = false;
                            break;
                        }
                        else
                        {
                            nonidoneo = true;
                        }
                    }
                    if (nonidoneo == true)
                    {
                        // Thrown into the catch below, which logs, shows the message and returns
                        // false.
                        throw new Exception("Non esiste un file di configurazione corretto!");
                    }

                    // A partire dalla versione 2.7.0 la varibile packappucale è obbligatoria
                    bool salva = false;
                    if (this.DataSetConfig.Impostazioni.First().IspackappucaleNull())
                    {
                        this.DataSetConfig.Impostazioni.First().packappucale = true;
                        salva = true;
                    }
                    if (this.DataSetConfig.Impostazioni.First().IscancellavecchigoogleNull())
                    {
                        this.DataSetConfig.Impostazioni.First().cancellavecchigoogle = false;
                        salva = true;
                    }
                    if (this.DataSetConfig.Impostazioni.First().IsdebugNull())
                    {
                        this.DataSetConfig.Impostazioni.First().debug = false;
                        salva = true;
                    }
                    if (this.DataSetConfig.Impostazioni.First().IsnotecontattiNull())
                    {
                        this.DataSetConfig.Impostazioni.First().notecontatti = false;
                        salva = true;
                    }
                    if (this.DataSetConfig.Impostazioni.First().IsescludinonincuraNull())
                    {
                        // For settings files without these values, cancellarx, escludinonincura
                        // and dbsqlite become false here, whereas a newly created file sets them
                        // to true.
                        this.DataSetConfig.Impostazioni.First().escludinonincura = false;
                        salva = true;
                    }
                    if (this.DataSetConfig.Impostazioni.First().IsultimoesportaNull())
                    {
                        this.DataSetConfig.Impostazioni.First().ultimoesporta = DateTime.Now.AddDays(-1);
                        salva = true;
                    }
                    if (this.DataSetConfig.Impostazioni.First().IsautocontattiNull())
                    {
                        this.DataSetConfig.Impostazioni.First().autocontatti = false;
                        salva = true;
                    }
                    if (this.DataSetConfig.Impostazioni.First().IsnoteappuntaNull())
                    {
                        this.DataSetConfig.Impostazioni.First().noteappunta = true;
                        salva = true;
                    }
                    if (this.DataSetConfig.Impostazioni.First().IsavvisasecancelloNull())
                    {
                        this.DataSetConfig.Impostazioni.First().avvisasecancello = false;
                        salva = true;
                    }
                    if (this.DataSetConfig.Impostazioni.First().IscancellarxNull())
                    {
                        this.DataSetConfig.Impostazioni.First().cancellarx = false;
                        salva = true;
                    }
                    if (this.DataSetConfig.Impostazioni.First().IsignoralistaattesaNull())
                    {
                        this.DataSetConfig.Impostazioni.First().ignoralistaattesa = true;
                        salva = true;
                    }
                    if (this.DataSetConfig.Impostazioni.First().IsimportapazientiNull())
                    {
                        this.DataSetConfig.Impostazioni.First().importapazienti = false;
                        salva = true;
                    }
                    if (this.DataSetConfig.Impostazioni.First().IsduplicaappuNull())
                    {
                        this.DataSetConfig.Impostazioni.First().duplicaappu = true;
                        salva = true;
                    }

                    if (this.DataSetConfig.Impostazioni.First().IsgestconfermatiNull())
                    {
                        this.DataSetConfig.Impostazioni.First().gestconfermati = false;
                        salva = true;
                    }
                    if (this.DataSetConfig.Impostazioni.First().IscalendarfuturiNull())
                    {
                        this.DataSetConfig.Impostazioni.First().calendarfuturi = false;
                        salva = true;
                    }
                    if (this.DataSetConfig.Impostazioni.First().IsinvitipazientiNull())
                    {
                        this.DataSetConfig.Impostazioni.First().invitipazienti = false;
                        salva = true;
                    }
                    if (this.DataSetConfig.Impostazioni.First().IsbloccaaggiodbNull())
                    {
                        this.DataSetConfig.Impostazioni.First().bloccaaggiodb = false;
                        salva = true;
                    }
                    if (this.DataSetConfig.Impostazioni.First().IsnoncancellareNull())
                    {
                        this.DataSetConfig.Impostazioni.First().noncancellare = false;
                        salva = true;
                    }

                    if (this.DataSetConfig.Impostazioni.First().IsdbsqliteNull())
                    {
                        this.DataSetConfig.Impostazioni.First().dbsqlite = false;
                        salva = true;
                    }
                    if (this.DataSetConfig.Impostazioni.First().IsesportaprestazioniNull())
                    {
                        this.DataSetConfig.Impostazioni.First().esportaprestazioni = false;
                        salva = true;
                    }
                    if (this.DataSetConfig.Impostazioni.First().IslocalappdataNull())
                    {
                        this.DataSetConfig.Impostazioni.First().localappdata = false;
                        salva = true;
                    }

                    // Se lo storico è attivo, oppure non è impostato ma esiste il file PALM_PE3.PIX, recupero lo storico
                    if ((this.DataSetConfig.Impostazioni.First().IsstoricoNull() == false && this.DataSetConfig.Impostazioni.First().storico == true) || (this.DataSetConfig.Impostazioni.First().IsstoricoNull() == true && File.Exists(Program.pathServer + @"CONFIG\PALM_PE3.PIX")))
                    {
                        // Se il percorso salvato in precedenza è diverso da quello corrente salvalo 
                        string percorsoPrima = this.DataSetConfigLocale.Configurazioni.First().PercorsoServer.Trim().ToLower();
                        // The flag is captured before RecuperoStorico so a change it makes can be
                        // detected afterwards and trigger a save; a file without it gives null,
                        // which any value set by RecuperoStorico differs from.
                        bool? storicoPrima = this.DataSetConfig.Impostazioni.First().IsstoricoNull() ? (bool?)null : this.DataSetConfig.Impostazioni.First().storico;

                        try
                        {
                            // Both datasets are passed in, so the call may change the settings and
                            // the local server path; the comparisons before and after detect such
                            // changes.
                            GUtils.RecuperoStorico(this.DataSetConfig, this.DataSetConfigLocale, true);
                            // Se lo storico è cambiato salvo la configurazione
                            if (storicoPrima != this.DataSetConfig.Impostazioni.First().storico)
                            {
                                salva = true;
                            }

                            // tuttodila is updated only when storico has a value after recovery.
                            if (this.DataSetConfig.Impostazioni.First().IsstoricoNull() == false)
                            {
                                this.tuttodila = this.DataSetConfig.Impostazioni.First().storico;
                            }
                        }
                        catch (Exception ex) // 2 - Fase catch
                        {
                            // Impossibile recuperare l'archivio dei dati storici!
                            Program.logger.Error("Errore lettura archivio storico! " + ex.Message);
                            MessageBox.Show("Errore lettura archivio storico! " + ex.Message, Program.mioTitolo, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            // Recovery failure does not stop loading; the settings are still saved
                            // and backed up, and only this flag reports the problem.
                            this.siPuoAvviare = false;
                        }

                        string percorsoDopo = this.DataSetConfigLocale.Configurazioni.First().PercorsoServer.Trim().ToLower();
                        // The comparison ignores case and surrounding spaces, so the local file is
                        // rewritten only when the path really changed.
                        if (percorsoPrima != percorsoDopo)
                        {
                            this.DataSetConfigLocale.WriteXml(Program.fileConfigLocal);
                        }
                    }
                    else if (this.DataSetConfig.Impostazioni.First().IsstoricoNull() == false && this.DataSetConfig.Impostazioni.First().storico == false && this.DataSetConfigLocale.Configurazioni.First().PercorsoServer.Trim().ToLower() != Program.pathServer.Trim().ToLower())
                    {
                        this.DataSetConfigLocale.Configurazioni.First().PercorsoServer = Program.pathServer;
                        this.DataSetConfigLocale.WriteXml(Program.fileConfigLocal);
                    }

                    // Caso che capita con nuova versione 2.7.0 che al primo avvio, dopo l'aggiornamento ha necessità di salvare...
                    if (salva == true)
                    {
                        // One write covers all defaults filled above and a changed storico value.
                        this.DataSetConfig.WriteXml(Program.fileConfig);
                    }

                    // Completato il caricamento del file di configurazione esco dall'IF 2
                }
                catch (Exception ex) // 2 - Fase catch
                {
                    // Impossibile leggere il file di configurazione
                    Program.logger.Error("Errore lettura file di configurazione! " + ex.Message);
                    MessageBox.Show("Errore lettura file di configurazione! " + ex.Message, Program.mioTitolo, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Termino la funzione con fallimento... Return
                    return false;
                }

                //
                // Backup del file di configurazione
                //
                try
                {
                    // Salvo sul server una copia dei parametri di configurazione in CONFIG\GOCASYNC.PIX
                    // Solo se il file di sync è > 0 ( == 0 nel caso di configurazione appena creata! )
                    FileInfo file = new FileInfo(Program.fileConfig);
                    // A zero-length file or one failing GUtils.Conf_IntegrityCheck is not backed
                    // up, so a broken file cannot replace the copies used as fallbacks above.
                    if (file.Length > 0 && GUtils.Conf_IntegrityCheck(Program.fileConfig) == true)
                    {
                        // This is the same server copy offered for restore when the main file is
                        // missing and tried as the second fallback.
                        File.Copy(Program.fileConfig, Program.pathServer + @"CONFIG\GOCASYNC.PIX", true);
                        // salvo anche il mensile e in settimanale
                        FileInfo bck = new FileInfo(Program.fileConfig + ".mensile.bck");
                        if (bck.Exists == false)
                        {
                            File.Copy(Program.fileConfig, Program.fileConfig + ".mensile.bck", true);
                        }
                        else
                        {
                            // Month and year are compared, so a backup last written in the same
                            // month of an earlier year is refreshed too.
                            if (DateTime.Now.Month != bck.LastWriteTime.Month || DateTime.Now.Year != bck.LastWriteTime.Year)
                            {
                                File.Copy(Program.fileConfig, Program.fileConfig + ".mensile.bck", true);
                            }
                        }
                        // salvo il bkup settimanale...
                        bck = new FileInfo(Program.fileConfig + ".settimanale.bck");
                        if (bck.Exists == false)
                        {
                            File.Copy(Program.fileConfig, Program.fileConfig + ".settimanale.bck", true);
                        }
                        else
                        {
                            // The weekly copy is refreshed when more than six days have passed in
                            // the same year or the year has changed; a copy from day 100 is
                            // refreshed on day 107 but not on day 106, and one from 31 December is
                            // refreshed on 1 January.
                            if ((DateTime.Now.Year == bck.LastWriteTime.Year && (DateTime.Now.DayOfYear - bck.LastWriteTime.DayOfYear) > 6) || (DateTime.Now.Year != bck.LastWriteTime.Year))
                            {
                                File.Copy(Program.fileConfig, Program.fileConfig + ".settimanale.bck", true);
                            }
                        }
                    }
                }
                catch (Exception ex) // 2 - Fase catch
                {
                    // Impossibile scrivere il backup del file di configurazione
                    Program.logger.Error("Errore backup file di configurazione! " + ex.Message);
                    // A failed backup is reported but does not fail the method.
                    MessageBox.Show("Errore backup file di configurazione! " + ex.Message, Program.mioTitolo, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Backup fallito niente terrore andiamo avanti così!
                }

                // Resetto il cursore 
                Cursor.Current = Cursors.Default;
            }
            else
            {
                // Termino la funzione con fallimento... Return
                return false;
            }

            // Must run before the database step, which builds its paths from percorsoQuaderno.
            RefreshVariabili();

            // The database update is skipped on first start and when updates are blocked;
            // otherwise an unreachable archive makes the method return false.
            if (!this.DataSetConfig.Impostazioni.First().primoavvio && !this.DataSetConfig.Impostazioni.First().bloccaaggiodb)
            {
                if (Program.config.dbsqlite)
                {
                    if (!Network.IsNetworkPathReachable(Path.Combine(this.percorsoQuaderno, "USER", "appucale.db")))
                    {
                        return false;
                    }
                    SQLiteHelp.AggiornaDatabase(Path.Combine(this.percorsoQuaderno, "USER", "appucale.db"));
                }
                else
                {
                    if (!Network.IsNetworkPathReachable(Path.Combine(this.percorsoQuaderno, "USER", "appucale.dbf")))
                    {
                        return false;
                    }
                    // Concatenation here, unlike the Path.Combine calls above, needs
                    // percorsoQuaderno to end with a path separator.
                    GUtils.AggiornaArchivio(this.percorsoQuaderno + @"USER", "appucale.dbf");
                }
            }

            // Runs on every successful path, first start included.
            this.appuntaNuoviCampi = GUtils.ControllaArchivio(this.percorsoQuaderno + @"USER", "appunta.dbf", 18);
            return true;
        }

        /// <summary>
        /// Copies values from the first rows of the two datasets into fields; calling it again
        /// after the settings change keeps the fields in step.
        /// </summary>
        internal void RefreshVariabili()
        {
            this.percorsoQuaderno = this.DataSetConfigLocale.Configurazioni.First().PercorsoServer;
            this.dbsqlite = this.DataSetConfig.Impostazioni.First().dbsqlite;
            this.useAppData = this.DataSetConfig.Impostazioni.First().localappdata;
        }

        /// <summary>
        /// Returns true only when the file is non-empty and reads as XML; a missing file makes
        /// FileInfo.Length throw, which the catch turns into false, so each fallback candidate can
        /// be tried in turn.
        /// </summary>
        private bool LeggoConfigDaXml(string percorso)
        {
            try
            {
                FileInfo file = new FileInfo(percorso);
                if (file.Length <= 0)
                {
                    return false;
                }

                // Clearing before each attempt discards rows left by an earlier candidate that
                // failed partway through reading.
                this.DataSetConfig.Clear();
                this.DataSetConfig.ReadXml(percorso);
                // A fallback that loads is copied over the main settings file, so the next start
                // reads it directly.
                if (percorso != Program.fileConfig)
                {
                    File.Copy(percorso, Program.fileConfig, true);
                }
                return true;
            }
            catch (Exception ex)
            {
                Program.logger.Error("Errore lettura file di configurazione! " + ex.Message);
                return false;
            }
        }
    }
}
