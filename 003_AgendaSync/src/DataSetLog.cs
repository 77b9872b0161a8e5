// Typed DataSet scritto a mano nella forma del designer, con le sole parti usate dal programma.

using System;
using System.ComponentModel;
using System.Data;

namespace AgendaSync {

    /// <summary>
    /// Registro delle operazioni della sincronizzazione e cancellazioni da confermare.
    /// </summary>
    public partial class DataSetLog : DataSet {

        /// <summary>
        /// Created once by InitClass and handed out by the LogSincro property; the same instance
        /// stays registered in Tables, so rows added through either path end up in one table.
        /// </summary>
        private LogSincroDataTable tableLogSincro;

        /// <summary>
        /// The Controllo table follows the same arrangement: InitClass builds it and the Controllo
        /// property returns this instance.
        /// </summary>
        private ControlloDataTable tableControllo;

        /// <summary>
        /// InitClass runs between BeginInit and EndInit, so both tables and their columns are added
        /// while the DataSet is initializing; until it has run, LogSincro and Controllo would both
        /// return null.
        /// </summary>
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

        /// <summary>
        /// LogSincro is added before Controllo, so Tables[0] is LogSincro and Tables[1] is
        /// Controllo.
        /// </summary>
        private void InitClass() {
            this.DataSetName = "DataSetLog";
            this.Prefix = "";
            this.Namespace = "http://tempuri.org/DataSetLog.xsd";
            this.EnforceConstraints = true;
            // With IncludeSchema, serializing the DataSet carries the schema of both tables along
            // with the rows.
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

            /// <summary>
            /// TableName is set before InitClass, so the table already carries the name "LogSincro"
            /// when its columns are added.
            /// </summary>
            public LogSincroDataTable() {
                this.TableName = "LogSincro";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            /// <summary>
            /// NewRow goes through NewRowFromBuilder, so the cast to LogSincroRow holds; the row is
            /// filled and then appended, and the call returns the row now attached to this table.
            /// </summary>
            public LogSincroRow AddLogSincroRow(string dottore, string calendario, string op, string destinazione, string titolo, string data, string ingresso, string uscita, bool note) {
                LogSincroRow rowLogSincroRow = ((LogSincroRow)(this.NewRow()));
                // ItemArray fills by position, so the argument order must follow the column order
                // in InitClass: dottore lands in column 0 and note in column 8. Swapping two
                // string arguments would put each value in the other's column with no error.
                rowLogSincroRow.ItemArray = new object[] { dottore, calendario, op, destinazione, titolo, data, ingresso, uscita, note };
                this.Rows.Add(rowLogSincroRow);
                return rowLogSincroRow;
            }

            /// <summary>
            /// Every column except note is a string, so date and times are kept in the log as text;
            /// note is the only bool.
            /// </summary>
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

            /// <summary>
            /// Overriding this makes NewRow return a LogSincroRow, which the cast in
            /// AddLogSincroRow depends on.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new LogSincroRow(builder);
            }

            protected override Type GetRowType() {
                return typeof(LogSincroRow);
            }
        }

        public partial class LogSincroRow : DataRow {

            /// <summary>
            /// The constructor is internal, so rows come from the table's NewRow; the class adds no
            /// typed properties, so values are read by column name or index.
            /// </summary>
            internal LogSincroRow(DataRowBuilder rb) :
                    base(rb) {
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

            /// <summary>
            /// Same sequence as LogSincro: the name is set first, then the columns are built inside
            /// BeginInit and EndInit.
            /// </summary>
            public ControlloDataTable() {
                this.TableName = "Controllo";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            /// <summary>
            /// Only these two columns get accessors, because ControlloRow's typed properties read
            /// only db_xxcode and selezione.
            /// </summary>
            public DataColumn db_xxcodeColumn { get { return this.columndb_xxcode; } }
            public DataColumn selezioneColumn { get { return this.columnselezione; } }

            /// <summary>
            /// This is Rows.Count, which also counts rows marked deleted until AcceptChanges
            /// removes them.
            /// </summary>
            public int Count { get { return this.Rows.Count; } }

            public ControlloRow AddControlloRow(string db_xxcode, string descrizione, string data, string orein, string oreou, bool selezione) {
                ControlloRow rowControlloRow = ((ControlloRow)(this.NewRow()));
                // Values fill by position: db_xxcode goes into column 0 and selezione into column
                // 5, matching InitClass.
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
                // selezione is the table's only bool column; the other five are strings.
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
                // The owning table is cached once here, so each property reaches its DataColumn
                // without casting Table again.
                this.tableControllo = ((ControlloDataTable)(this.Table));
            }

            /// <summary>
            /// Only selezione uses this. It returns the stored value, or throws
            /// StrongTypingException naming the column when the value is DBNull, so the cast to
            /// bool never meets DBNull.
            /// </summary>
            private object Valore(DataColumn colonna) {
                if (this.IsNull(colonna)) {
                    throw new StrongTypingException("The value for column '" + colonna.ColumnName + "' in table 'Controllo' is DBNull.", null);
                }
                return this[colonna];
            }

            public string db_xxcode {
                // A null key reads as an empty string instead of throwing; a row added with
                // db_xxcode null gives "" here.
                get { return this.IsNull(this.tableControllo.db_xxcodeColumn) ? string.Empty : ((string)(this[this.tableControllo.db_xxcodeColumn])); }
                set { this[this.tableControllo.db_xxcodeColumn] = value; }
            }

            public bool selezione {
                // Unlike db_xxcode, a DBNull selezione throws rather than reading as false, so
                // rows need a value here; AddControlloRow always supplies one.
                get { return ((bool)(this.Valore(this.tableControllo.selezioneColumn))); }
                set { this[this.tableControllo.selezioneColumn] = value; }
            }
        }
    }
}
