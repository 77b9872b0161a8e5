// Typed DataSet scritto a mano nella forma del designer, con le sole parti usate dal programma.

using System;
using System.ComponentModel;
using System.Data;

namespace AgendaSync {

    /// <summary>
    /// Medici e studi letti dai file .PIX del quaderno, calendari e gruppi letti dall'account Google.
    /// </summary>
    public partial class DataSetConfigQuaderno : DataSet {

        /// <summary>
        /// Each table field is set once in InitClass and exposed through its typed property. The
        /// tables are added to Tables in this order: medici, studi, calendari, gruppi.
        /// </summary>
        private AGENDAMEDICIDataTable tableAGENDAMEDICI;

        private AGENDASTUDIDataTable tableAGENDASTUDI;

        private CalendariDataTable tableCalendari;

        private GruppiDataTable tableGruppi;

        /// <summary>
        /// BeginInit and EndInit bracket the creation of all four tables, so the schema is built as
        /// one initialization step.
        /// </summary>
        public DataSetConfigQuaderno() {
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public AGENDAMEDICIDataTable AGENDAMEDICI { get { return this.tableAGENDAMEDICI; } }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public AGENDASTUDIDataTable AGENDASTUDI { get { return this.tableAGENDASTUDI; } }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CalendariDataTable Calendari { get { return this.tableCalendari; } }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GruppiDataTable Gruppi { get { return this.tableGruppi; } }

        /// <summary>
        /// Creates and registers the four tables. With IncludeSchema, any XML written from this
        /// DataSet carries the column definitions along with the rows.
        /// </summary>
        private void InitClass() {
            this.DataSetName = "DataSetConfigQuaderno";
            this.Prefix = "";
            this.Namespace = "http://tempuri.org/DataSetConfigQuaderno.xsd";
            this.EnforceConstraints = true;
            this.SchemaSerializationMode = SchemaSerializationMode.IncludeSchema;
            this.tableAGENDAMEDICI = new AGENDAMEDICIDataTable();
            base.Tables.Add(this.tableAGENDAMEDICI);
            this.tableAGENDASTUDI = new AGENDASTUDIDataTable();
            base.Tables.Add(this.tableAGENDASTUDI);
            this.tableCalendari = new CalendariDataTable();
            base.Tables.Add(this.tableCalendari);
            this.tableGruppi = new GruppiDataTable();
            base.Tables.Add(this.tableGruppi);
        }

        /// <summary>
        /// I medici; la riga 0 è quella delle note giornaliere. db_agmedcod è il codice come testo.
        /// </summary>
        public partial class AGENDAMEDICIDataTable : TypedTableBase<AGENDAMEDICIRow> {
            /// <summary>
            /// There are eight column fields, and InitClass adds the columns in this same order.
            /// AddAGENDAMEDICIRow fills ItemArray by position, so it depends on that order.
            /// </summary>
            private DataColumn columndb_code;
            private DataColumn columndb_agmedesc;
            private DataColumn columndb_agmeutcod;
            private DataColumn columndb_agmecolorargb;
            private DataColumn columndb_agmeapdur;
            private DataColumn columndb_agmestcod;
            private DataColumn columnselezione;
            private DataColumn columndb_agmedcod;

            public AGENDAMEDICIDataTable() {
                this.TableName = "AGENDAMEDICI";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public DataColumn db_codeColumn { get { return this.columndb_code; } }
            public DataColumn db_agmedescColumn { get { return this.columndb_agmedesc; } }
            public DataColumn db_agmeutcodColumn { get { return this.columndb_agmeutcod; } }
            public DataColumn db_agmecolorargbColumn { get { return this.columndb_agmecolorargb; } }
            public DataColumn db_agmeapdurColumn { get { return this.columndb_agmeapdur; } }
            public DataColumn db_agmestcodColumn { get { return this.columndb_agmestcod; } }
            public DataColumn selezioneColumn { get { return this.columnselezione; } }
            public DataColumn db_agmedcodColumn { get { return this.columndb_agmedcod; } }

            /// <summary>
            /// Casts the row at the given position. An index outside 0 to Rows.Count minus 1 makes
            /// Rows throw.
            /// </summary>
            public AGENDAMEDICIRow this[int index] { get { return ((AGENDAMEDICIRow)(this.Rows[index])); } }

            /// <summary>
            /// Values are matched to columns by position, so the array must follow the column order
            /// set in InitClass. The trailing null leaves the computed db_agmedcod alone, because
            /// ItemArray does not assign null entries. For example, db_code 12 gives a row whose
            /// db_agmedcod reads "12".
            /// </summary>
            public AGENDAMEDICIRow AddAGENDAMEDICIRow(int db_code, string db_agmedesc, int db_agmeutcod, string db_agmecolorargb, TimeSpan db_agmeapdur, int db_agmestcod, bool selezione) {
                AGENDAMEDICIRow rowAGENDAMEDICIRow = ((AGENDAMEDICIRow)(this.NewRow()));
                rowAGENDAMEDICIRow.ItemArray = new object[] { db_code, db_agmedesc, db_agmeutcod, db_agmecolorargb, db_agmeapdur, db_agmestcod, selezione, null };
                this.Rows.Add(rowAGENDAMEDICIRow);
                return rowAGENDAMEDICIRow;
            }

            /// <summary>
            /// No defaults are set and AllowDBNull keeps its default, so a row made with NewRow
            /// holds DBNull in every stored column until it is assigned.
            /// </summary>
            private void InitClass() {
                this.columndb_code = new DataColumn("db_code", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columndb_code);
                this.columndb_agmedesc = new DataColumn("db_agmedesc", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_agmedesc);
                this.columndb_agmeutcod = new DataColumn("db_agmeutcod", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columndb_agmeutcod);
                this.columndb_agmecolorargb = new DataColumn("db_agmecolorargb", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_agmecolorargb);
                this.columndb_agmeapdur = new DataColumn("db_agmeapdur", typeof(TimeSpan), null, MappingType.Element);
                base.Columns.Add(this.columndb_agmeapdur);
                this.columndb_agmestcod = new DataColumn("db_agmestcod", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columndb_agmestcod);
                this.columnselezione = new DataColumn("selezione", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columnselezione);
                // An expression column: its value is computed from db_code and follows any change
                // to it. db_code 7 yields "7", while a DBNull db_code yields DBNull, which the row
                // getter turns into an empty string.
                this.columndb_agmedcod = new DataColumn("db_agmedcod", typeof(string), "Convert(db_code, 'System.String')", MappingType.Element);
                base.Columns.Add(this.columndb_agmedcod);
                this.columndb_agmedcod.ReadOnly = true;
            }

            /// <summary>
            /// Makes NewRow return an AGENDAMEDICIRow, so the casts in the indexer and in
            /// AddAGENDAMEDICIRow hold.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new AGENDAMEDICIRow(builder);
            }

            protected override Type GetRowType() {
                return typeof(AGENDAMEDICIRow);
            }
        }

        public partial class AGENDAMEDICIRow : DataRow {

            private AGENDAMEDICIDataTable tableAGENDAMEDICI;

            internal AGENDAMEDICIRow(DataRowBuilder rb) :
                    base(rb) {
                // Keeps the typed owning table, so each property can reach its column without
                // casting Table again.
                this.tableAGENDAMEDICI = ((AGENDAMEDICIDataTable)(this.Table));
            }

            /// <summary>
            /// Used by every getter whose type cannot hold DBNull. A null cell throws
            /// StrongTypingException naming the column, while the string getters return an empty
            /// string instead.
            /// </summary>
            private object Valore(DataColumn colonna) {
                if (this.IsNull(colonna)) {
                    throw new StrongTypingException("The value for column '" + colonna.ColumnName + "' in table 'AGENDAMEDICI' is DBNull.", null);
                }
                return this[colonna];
            }

            public int db_code {
                // Throws through Valore if db_code was never set, which can happen on a row from
                // NewRow. db_agmedcod depends on this same value.
                get { return ((int)(this.Valore(this.tableAGENDAMEDICI.db_codeColumn))); }
                set { this[this.tableAGENDAMEDICI.db_codeColumn] = value; }
            }

            public string db_agmedesc {
                // Returns an empty string for DBNull, so callers don't need to check IsNull before
                // using the description.
                get { return this.IsNull(this.tableAGENDAMEDICI.db_agmedescColumn) ? string.Empty : ((string)(this[this.tableAGENDAMEDICI.db_agmedescColumn])); }
                set { this[this.tableAGENDAMEDICI.db_agmedescColumn] = value; }
            }

            public int db_agmeutcod {
                // Unboxes straight to int because the column type is int; a DBNull cell throws
                // through Valore.
                get { return ((int)(this.Valore(this.tableAGENDAMEDICI.db_agmeutcodColumn))); }
                set { this[this.tableAGENDAMEDICI.db_agmeutcodColumn] = value; }
            }

            public string db_agmecolorargb {
                // The colour is stored as text and comes back as an empty string when unset;
                // nothing here parses it.
                get { return this.IsNull(this.tableAGENDAMEDICI.db_agmecolorargbColumn) ? string.Empty : ((string)(this[this.tableAGENDAMEDICI.db_agmecolorargbColumn])); }
                set { this[this.tableAGENDAMEDICI.db_agmecolorargbColumn] = value; }
            }

            public TimeSpan db_agmeapdur {
                // The column type is TimeSpan, so the stored value unboxes directly; a DBNull cell
                // throws rather than giving a zero duration.
                get { return ((TimeSpan)(this.Valore(this.tableAGENDAMEDICI.db_agmeapdurColumn))); }
                set { this[this.tableAGENDAMEDICI.db_agmeapdurColumn] = value; }
            }

            public int db_agmestcod {
                // An int like db_agmeutcod, with the same rule: it throws through Valore when the
                // cell is DBNull.
                get { return ((int)(this.Valore(this.tableAGENDAMEDICI.db_agmestcodColumn))); }
                set { this[this.tableAGENDAMEDICI.db_agmestcodColumn] = value; }
            }

            public bool selezione {
                // AddAGENDAMEDICIRow always supplies this value, but a row built through NewRow
                // must have it assigned before it is read, or Valore throws.
                get { return ((bool)(this.Valore(this.tableAGENDAMEDICI.selezioneColumn))); }
                set { this[this.tableAGENDAMEDICI.selezioneColumn] = value; }
            }

            /// <summary>
            /// Read-only: its only source is the expression on db_code, and an empty string stands
            /// for a null code.
            /// </summary>
            public string db_agmedcod {
                get { return this.IsNull(this.tableAGENDAMEDICI.db_agmedcodColumn) ? string.Empty : ((string)(this[this.tableAGENDAMEDICI.db_agmedcodColumn])); }
            }
        }

        /// <summary>
        /// Gli studi; la riga 0 è quella delle note giornaliere. db_agstcod è il codice come testo.
        /// </summary>
        public partial class AGENDASTUDIDataTable : TypedTableBase<AGENDASTUDIRow> {
            /// <summary>
            /// There are five column fields, and InitClass adds the columns in this same order.
            /// AddAGENDASTUDIRow fills ItemArray by position, so it depends on that order.
            /// </summary>
            private DataColumn columndb_code;
            private DataColumn columndb_agstdescr;
            private DataColumn columndb_agstnum;
            private DataColumn columndb_agsttiapcod;
            private DataColumn columndb_agstcod;

            public AGENDASTUDIDataTable() {
                this.TableName = "AGENDASTUDI";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public DataColumn db_codeColumn { get { return this.columndb_code; } }
            public DataColumn db_agstdescrColumn { get { return this.columndb_agstdescr; } }
            public DataColumn db_agstnumColumn { get { return this.columndb_agstnum; } }
            public DataColumn db_agsttiapcodColumn { get { return this.columndb_agsttiapcod; } }
            public DataColumn db_agstcodColumn { get { return this.columndb_agstcod; } }

            /// <summary>
            /// Reports Rows.Count, which still includes rows marked deleted until their changes are
            /// accepted.
            /// </summary>
            public int Count { get { return this.Rows.Count; } }

            /// <summary>
            /// Casts the row at the given position. An index outside the range of Rows makes the
            /// collection throw.
            /// </summary>
            public AGENDASTUDIRow this[int index] { get { return ((AGENDASTUDIRow)(this.Rows[index])); } }

            /// <summary>
            /// The short parameters match the short columns, so the boxed values are stored without
            /// conversion. The final null is skipped, which leaves db_agstcod computed, for example
            /// "3" for db_code 3.
            /// </summary>
            public AGENDASTUDIRow AddAGENDASTUDIRow(int db_code, string db_agstdescr, short db_agstnum, short db_agsttiapcod) {
                AGENDASTUDIRow rowAGENDASTUDIRow = ((AGENDASTUDIRow)(this.NewRow()));
                rowAGENDASTUDIRow.ItemArray = new object[] { db_code, db_agstdescr, db_agstnum, db_agsttiapcod, null };
                this.Rows.Add(rowAGENDASTUDIRow);
                return rowAGENDASTUDIRow;
            }

            private void InitClass() {
                this.columndb_code = new DataColumn("db_code", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columndb_code);
                this.columndb_agstdescr = new DataColumn("db_agstdescr", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_agstdescr);
                this.columndb_agstnum = new DataColumn("db_agstnum", typeof(short), null, MappingType.Element);
                base.Columns.Add(this.columndb_agstnum);
                this.columndb_agsttiapcod = new DataColumn("db_agsttiapcod", typeof(short), null, MappingType.Element);
                base.Columns.Add(this.columndb_agsttiapcod);
                // db_agstcod is computed from db_code in the same way as db_agmedcod in
                // AGENDAMEDICI, so it cannot be written directly.
                this.columndb_agstcod = new DataColumn("db_agstcod", typeof(string), "Convert(db_code, 'System.String')", MappingType.Element);
                base.Columns.Add(this.columndb_agstcod);
                this.columndb_agstcod.ReadOnly = true;
            }

            /// <summary>
            /// Makes NewRow return an AGENDASTUDIRow, so the casts in the indexer and in
            /// AddAGENDASTUDIRow hold.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new AGENDASTUDIRow(builder);
            }

            protected override Type GetRowType() {
                return typeof(AGENDASTUDIRow);
            }
        }

        public partial class AGENDASTUDIRow : DataRow {

            private AGENDASTUDIDataTable tableAGENDASTUDI;

            internal AGENDASTUDIRow(DataRowBuilder rb) :
                    base(rb) {
                this.tableAGENDASTUDI = ((AGENDASTUDIDataTable)(this.Table));
            }

            /// <summary>
            /// Same rule as the AGENDAMEDICI helper, but the message names the AGENDASTUDI table: a
            /// DBNull cell in a non-string column throws StrongTypingException.
            /// </summary>
            private object Valore(DataColumn colonna) {
                if (this.IsNull(colonna)) {
                    throw new StrongTypingException("The value for column '" + colonna.ColumnName + "' in table 'AGENDASTUDI' is DBNull.", null);
                }
                return this[colonna];
            }

            public int db_code {
                get { return ((int)(this.Valore(this.tableAGENDASTUDI.db_codeColumn))); }
                set { this[this.tableAGENDASTUDI.db_codeColumn] = value; }
            }

            public string db_agstdescr {
                // Returns an empty string for DBNull instead of throwing.
                get { return this.IsNull(this.tableAGENDASTUDI.db_agstdescrColumn) ? string.Empty : ((string)(this[this.tableAGENDASTUDI.db_agstdescrColumn])); }
                set { this[this.tableAGENDASTUDI.db_agstdescrColumn] = value; }
            }

            public short db_agstnum {
                // The cast is to short to match the column type; a cast to int would fail on the
                // boxed short.
                get { return ((short)(this.Valore(this.tableAGENDASTUDI.db_agstnumColumn))); }
                set { this[this.tableAGENDASTUDI.db_agstnumColumn] = value; }
            }

            public short db_agsttiapcod {
                // Also a short; it throws through Valore when unset.
                get { return ((short)(this.Valore(this.tableAGENDASTUDI.db_agsttiapcodColumn))); }
                set { this[this.tableAGENDASTUDI.db_agsttiapcodColumn] = value; }
            }

            public string db_agstcod {
                // Read-only, derived from db_code; an empty string means the code is null.
                get { return this.IsNull(this.tableAGENDASTUDI.db_agstcodColumn) ? string.Empty : ((string)(this[this.tableAGENDASTUDI.db_agstcodColumn])); }
            }
        }

        /// <summary>
        /// I calendari dell'account.
        /// </summary>
        public partial class CalendariDataTable : TypedTableBase<CalendariRow> {
            /// <summary>
            /// Id and Titolo are filled together by AddCalendariRow, with Id first and Titolo
            /// second, as in InitClass.
            /// </summary>
            private DataColumn columnId;
            private DataColumn columnTitolo;

            public CalendariDataTable() {
                this.TableName = "Calendari";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public DataColumn TitoloColumn { get { return this.columnTitolo; } }

            public CalendariRow AddCalendariRow(string Id, string Titolo) {
                CalendariRow rowCalendariRow = ((CalendariRow)(this.NewRow()));
                // Positional assignment: Id goes to the first column and Titolo to the second;
                // null strings are not assigned and the cell stays DBNull.
                rowCalendariRow.ItemArray = new object[] { Id, Titolo };
                this.Rows.Add(rowCalendariRow);
                return rowCalendariRow;
            }

            private void InitClass() {
                this.columnId = new DataColumn("Id", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnId);
                this.columnTitolo = new DataColumn("Titolo", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnTitolo);
            }

            /// <summary>
            /// Makes NewRow return a CalendariRow, so the cast in AddCalendariRow holds.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new CalendariRow(builder);
            }

            protected override Type GetRowType() {
                return typeof(CalendariRow);
            }
        }

        public partial class CalendariRow : DataRow {

            private CalendariDataTable tableCalendari;

            internal CalendariRow(DataRowBuilder rb) :
                    base(rb) {
                this.tableCalendari = ((CalendariDataTable)(this.Table));
            }

            public string Titolo {
                // An unset title reads as an empty string.
                get { return this.IsNull(this.tableCalendari.TitoloColumn) ? string.Empty : ((string)(this[this.tableCalendari.TitoloColumn])); }
                set { this[this.tableCalendari.TitoloColumn] = value; }
            }
        }

        /// <summary>
        /// I gruppi contatti dell'account.
        /// </summary>
        public partial class GruppiDataTable : TypedTableBase<GruppiRow> {
            /// <summary>
            /// Same two-column layout as Calendari, with an Id and a Titolo, both strings.
            /// </summary>
            private DataColumn columnId;
            private DataColumn columnTitolo;

            public GruppiDataTable() {
                this.TableName = "Gruppi";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public DataColumn IdColumn { get { return this.columnId; } }
            public DataColumn TitoloColumn { get { return this.columnTitolo; } }

            public GruppiRow AddGruppiRow(string Id, string Titolo) {
                GruppiRow rowGruppiRow = ((GruppiRow)(this.NewRow()));
                // The values follow the column order in InitClass, with Id first and then Titolo.
                rowGruppiRow.ItemArray = new object[] { Id, Titolo };
                this.Rows.Add(rowGruppiRow);
                return rowGruppiRow;
            }

            private void InitClass() {
                this.columnId = new DataColumn("Id", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnId);
                this.columnTitolo = new DataColumn("Titolo", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnTitolo);
            }

            /// <summary>
            /// Makes NewRow return a GruppiRow, so the cast in AddGruppiRow holds.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new GruppiRow(builder);
            }

            protected override Type GetRowType() {
                return typeof(GruppiRow);
            }
        }

        public partial class GruppiRow : DataRow {

            private GruppiDataTable tableGruppi;

            internal GruppiRow(DataRowBuilder rb) :
                    base(rb) {
                this.tableGruppi = ((GruppiDataTable)(this.Table));
            }

            public string Id {
                // Both string properties of the row return an empty string for DBNull, so a group
                // without an Id cannot be told apart from one whose Id is blank.
                get { return this.IsNull(this.tableGruppi.IdColumn) ? string.Empty : ((string)(this[this.tableGruppi.IdColumn])); }
                set { this[this.tableGruppi.IdColumn] = value; }
            }

            public string Titolo {
                get { return this.IsNull(this.tableGruppi.TitoloColumn) ? string.Empty : ((string)(this[this.tableGruppi.TitoloColumn])); }
                set { this[this.tableGruppi.TitoloColumn] = value; }
            }
        }
    }
}
