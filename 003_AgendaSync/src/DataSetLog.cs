// Typed DataSet scritto a mano nella forma del designer, con le sole parti usate dal programma.

using System;
using System.ComponentModel;
using System.Data;

namespace AgendaSync {

    /// <summary>
    /// Registro delle operazioni della sincronizzazione e cancellazioni da confermare.
    /// </summary>
    public partial class DataSetLog : DataSet {

        private LogSincroDataTable tableLogSincro;

        private ControlloDataTable tableControllo;

        public DataSetLog() {
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public LogSincroDataTable LogSincro { get { return this.tableLogSincro; } }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ControlloDataTable Controllo { get { return this.tableControllo; } }

        private void InitClass() {
            this.DataSetName = "DataSetLog";
            this.Prefix = "";
            this.Namespace = "http://tempuri.org/DataSetLog.xsd";
            this.EnforceConstraints = true;
            this.SchemaSerializationMode = SchemaSerializationMode.IncludeSchema;
            this.tableLogSincro = new LogSincroDataTable();
            base.Tables.Add(this.tableLogSincro);
            this.tableControllo = new ControlloDataTable();
            base.Tables.Add(this.tableControllo);
        }

        /// <summary>
        /// Una riga per operazione; note è vero se l'appuntamento ha delle note.
        /// </summary>
        public partial class LogSincroDataTable : TypedTableBase<LogSincroRow> {
            private DataColumn columndottore;
            private DataColumn columncalendario;
            private DataColumn columnop;
            private DataColumn columndestinazione;
            private DataColumn columntitolo;
            private DataColumn columndata;
            private DataColumn columningresso;
            private DataColumn columnuscita;
            private DataColumn columnnote;

            public LogSincroDataTable() {
                this.TableName = "LogSincro";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public DataColumn dottoreColumn { get { return this.columndottore; } }
            public DataColumn calendarioColumn { get { return this.columncalendario; } }
            public DataColumn opColumn { get { return this.columnop; } }
            public DataColumn destinazioneColumn { get { return this.columndestinazione; } }
            public DataColumn titoloColumn { get { return this.columntitolo; } }
            public DataColumn dataColumn { get { return this.columndata; } }
            public DataColumn ingressoColumn { get { return this.columningresso; } }
            public DataColumn uscitaColumn { get { return this.columnuscita; } }
            public DataColumn noteColumn { get { return this.columnnote; } }

            public int Count { get { return this.Rows.Count; } }

            public LogSincroRow this[int index] { get { return ((LogSincroRow)(this.Rows[index])); } }

            public LogSincroRow AddLogSincroRow(string dottore, string calendario, string op, string destinazione, string titolo, string data, string ingresso, string uscita, bool note) {
                LogSincroRow rowLogSincroRow = ((LogSincroRow)(this.NewRow()));
                rowLogSincroRow.ItemArray = new object[] { dottore, calendario, op, destinazione, titolo, data, ingresso, uscita, note };
                this.Rows.Add(rowLogSincroRow);
                return rowLogSincroRow;
            }

            private void InitClass() {
                this.columndottore = new DataColumn("dottore", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndottore);
                this.columncalendario = new DataColumn("calendario", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columncalendario);
                this.columnop = new DataColumn("op", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnop);
                this.columndestinazione = new DataColumn("destinazione", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndestinazione);
                this.columntitolo = new DataColumn("titolo", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columntitolo);
                this.columndata = new DataColumn("data", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndata);
                this.columningresso = new DataColumn("ingresso", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columningresso);
                this.columnuscita = new DataColumn("uscita", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnuscita);
                this.columnnote = new DataColumn("note", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columnnote);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new LogSincroRow(builder);
            }

            protected override Type GetRowType() {
                return typeof(LogSincroRow);
            }
        }

        public partial class LogSincroRow : DataRow {

            private LogSincroDataTable tableLogSincro;

            internal LogSincroRow(DataRowBuilder rb) :
                    base(rb) {
                this.tableLogSincro = ((LogSincroDataTable)(this.Table));
            }

            private object Valore(DataColumn colonna) {
                if (this.IsNull(colonna)) {
                    throw new StrongTypingException("The value for column '" + colonna.ColumnName + "' in table 'LogSincro' is DBNull.", null);
                }
                return this[colonna];
            }

            public string dottore {
                get { return this.IsNull(this.tableLogSincro.dottoreColumn) ? string.Empty : ((string)(this[this.tableLogSincro.dottoreColumn])); }
                set { this[this.tableLogSincro.dottoreColumn] = value; }
            }

            public string calendario {
                get { return this.IsNull(this.tableLogSincro.calendarioColumn) ? string.Empty : ((string)(this[this.tableLogSincro.calendarioColumn])); }
                set { this[this.tableLogSincro.calendarioColumn] = value; }
            }

            public string op {
                get { return this.IsNull(this.tableLogSincro.opColumn) ? string.Empty : ((string)(this[this.tableLogSincro.opColumn])); }
                set { this[this.tableLogSincro.opColumn] = value; }
            }

            public string destinazione {
                get { return this.IsNull(this.tableLogSincro.destinazioneColumn) ? string.Empty : ((string)(this[this.tableLogSincro.destinazioneColumn])); }
                set { this[this.tableLogSincro.destinazioneColumn] = value; }
            }

            public string titolo {
                get { return this.IsNull(this.tableLogSincro.titoloColumn) ? string.Empty : ((string)(this[this.tableLogSincro.titoloColumn])); }
                set { this[this.tableLogSincro.titoloColumn] = value; }
            }

            public string data {
                get { return this.IsNull(this.tableLogSincro.dataColumn) ? string.Empty : ((string)(this[this.tableLogSincro.dataColumn])); }
                set { this[this.tableLogSincro.dataColumn] = value; }
            }

            public string ingresso {
                get { return this.IsNull(this.tableLogSincro.ingressoColumn) ? string.Empty : ((string)(this[this.tableLogSincro.ingressoColumn])); }
                set { this[this.tableLogSincro.ingressoColumn] = value; }
            }

            public string uscita {
                get { return this.IsNull(this.tableLogSincro.uscitaColumn) ? string.Empty : ((string)(this[this.tableLogSincro.uscitaColumn])); }
                set { this[this.tableLogSincro.uscitaColumn] = value; }
            }

            public bool note {
                get { return ((bool)(this.Valore(this.tableLogSincro.noteColumn))); }
                set { this[this.tableLogSincro.noteColumn] = value; }
            }
        }

        /// <summary>
        /// Cancellazioni arrivate da Google; selezione è vero per quelle da eseguire.
        /// </summary>
        public partial class ControlloDataTable : TypedTableBase<ControlloRow> {
            private DataColumn columndb_xxcode;
            private DataColumn columndescrizione;
            private DataColumn columndata;
            private DataColumn columnorein;
            private DataColumn columnoreou;
            private DataColumn columnselezione;

            public ControlloDataTable() {
                this.TableName = "Controllo";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public DataColumn db_xxcodeColumn { get { return this.columndb_xxcode; } }
            public DataColumn descrizioneColumn { get { return this.columndescrizione; } }
            public DataColumn dataColumn { get { return this.columndata; } }
            public DataColumn oreinColumn { get { return this.columnorein; } }
            public DataColumn oreouColumn { get { return this.columnoreou; } }
            public DataColumn selezioneColumn { get { return this.columnselezione; } }

            public int Count { get { return this.Rows.Count; } }

            public ControlloRow this[int index] { get { return ((ControlloRow)(this.Rows[index])); } }

            public ControlloRow AddControlloRow(string db_xxcode, string descrizione, string data, string orein, string oreou, bool selezione) {
                ControlloRow rowControlloRow = ((ControlloRow)(this.NewRow()));
                rowControlloRow.ItemArray = new object[] { db_xxcode, descrizione, data, orein, oreou, selezione };
                this.Rows.Add(rowControlloRow);
                return rowControlloRow;
            }

            private void InitClass() {
                this.columndb_xxcode = new DataColumn("db_xxcode", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_xxcode);
                this.columndescrizione = new DataColumn("descrizione", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndescrizione);
                this.columndata = new DataColumn("data", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndata);
                this.columnorein = new DataColumn("orein", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnorein);
                this.columnoreou = new DataColumn("oreou", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnoreou);
                this.columnselezione = new DataColumn("selezione", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columnselezione);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new ControlloRow(builder);
            }

            protected override Type GetRowType() {
                return typeof(ControlloRow);
            }
        }

        public partial class ControlloRow : DataRow {

            private ControlloDataTable tableControllo;

            internal ControlloRow(DataRowBuilder rb) :
                    base(rb) {
                this.tableControllo = ((ControlloDataTable)(this.Table));
            }

            private object Valore(DataColumn colonna) {
                if (this.IsNull(colonna)) {
                    throw new StrongTypingException("The value for column '" + colonna.ColumnName + "' in table 'Controllo' is DBNull.", null);
                }
                return this[colonna];
            }

            public string db_xxcode {
                get { return this.IsNull(this.tableControllo.db_xxcodeColumn) ? string.Empty : ((string)(this[this.tableControllo.db_xxcodeColumn])); }
                set { this[this.tableControllo.db_xxcodeColumn] = value; }
            }

            public string descrizione {
                get { return this.IsNull(this.tableControllo.descrizioneColumn) ? string.Empty : ((string)(this[this.tableControllo.descrizioneColumn])); }
                set { this[this.tableControllo.descrizioneColumn] = value; }
            }

            public string data {
                get { return this.IsNull(this.tableControllo.dataColumn) ? string.Empty : ((string)(this[this.tableControllo.dataColumn])); }
                set { this[this.tableControllo.dataColumn] = value; }
            }

            public string orein {
                get { return this.IsNull(this.tableControllo.oreinColumn) ? string.Empty : ((string)(this[this.tableControllo.oreinColumn])); }
                set { this[this.tableControllo.oreinColumn] = value; }
            }

            public string oreou {
                get { return this.IsNull(this.tableControllo.oreouColumn) ? string.Empty : ((string)(this[this.tableControllo.oreouColumn])); }
                set { this[this.tableControllo.oreouColumn] = value; }
            }

            public bool selezione {
                get { return ((bool)(this.Valore(this.tableControllo.selezioneColumn))); }
                set { this[this.tableControllo.selezioneColumn] = value; }
            }
        }
    }
}
