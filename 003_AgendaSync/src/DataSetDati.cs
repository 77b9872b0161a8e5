// Typed DataSet scritto a mano nella forma del designer, con le sole parti usate dal programma.

using System;
using System.ComponentModel;
using System.Data;
using System.Data.Odbc;

namespace AgendaSync {

    /// <summary>
    /// Tabelle della cartella DATI del quaderno (tabelle libere Visual FoxPro) e il file CSV dei contatti.
    /// </summary>
    public partial class DataSetDati : DataSet {

        /// <summary>
        /// Holds the same pazientiDataTable instance that InitClass adds to Tables. Code that goes
        /// through the pazienti property and code that goes through Tables["pazienti"] therefore
        /// read and change the same rows. The field is assigned once during construction and has no
        /// setter.
        /// </summary>
        private pazientiDataTable tablepazienti;

        /// <summary>
        /// Holds the in-memory copy of exported patients. Rows added through AddpazisyncRow stay
        /// here in Added state until an adapter carrying the commands of pazisyncTableAdapter
        /// processes them. Rows loaded and then edited or deleted wait here in the same way.
        /// </summary>
        private pazisyncDataTable tablepazisync;

        /// <summary>
        /// Supplier table, filled by code that works with this DataSet. Its rows follow the same
        /// controllo convention as pazienti.
        /// </summary>
        private fornitorDataTable tablefornitor;

        /// <summary>
        /// In-memory copy of exported suppliers. It has the same key columns and the same
        /// pending-change behaviour as tablepazisync.
        /// </summary>
        private fornsyncDataTable tablefornsync;

        /// <summary>
        /// Table of an appointment's services. It declares the single column db_proncod, so this
        /// field gives access to little more than a row count and untyped values.
        /// </summary>
        private preventDataTable tableprevent;

        /// <summary>
        /// Contacts read from the CSV file. The column names of this table are the literal header
        /// texts, so values are matched to columns by exact header spelling.
        /// </summary>
        private CsvDataTable tableCsv;

        /// <summary>
        /// Builds all six tables while the object is being constructed, so every typed property is
        /// non-null as soon as the constructor returns. InitClass runs between BeginInit and
        /// EndInit, the ISupportInitialize pair, so the tables are added while the DataSet is in
        /// initialisation.
        /// </summary>
        public DataSetDati() {
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }

        /// <summary>
        /// Browsable(false) hides the table from property grids, and
        /// DesignerSerializationVisibility.Content serialises its contents rather than the
        /// reference. The property is getter-only, so the table cannot be swapped for another
        /// instance: to empty it, call Clear on the table itself.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public pazientiDataTable pazienti { get { return this.tablepazienti; } }

        /// <summary>
        /// The column names of this table are the same strings that pazisyncTableAdapter passes as
        /// the first argument to Parametro. Keep the two in step when renaming a column.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public pazisyncDataTable pazisync { get { return this.tablepazisync; } }

        /// <summary>
        /// Getter-only like the others. For a row that nobody has marked, controllo reads as an
        /// empty string, because the row getter maps DBNull to string.Empty.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public fornitorDataTable fornitor { get { return this.tablefornitor; } }

        /// <summary>
        /// Supplier counterpart of pazisync. Its column names match the parameter names used by
        /// fornsyncTableAdapter one for one.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public fornsyncDataTable fornsync { get { return this.tablefornsync; } }

        /// <summary>
        /// The caller passes this table as the target of preventTableAdapter.FillByApXxcod. Count
        /// then tells how many service rows the table holds.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public preventDataTable prevent { get { return this.tableprevent; } }

        /// <summary>
        /// The property is named Csv because the table was built with TableName "Csv".
        /// Tables["Csv"] returns the same object.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CsvDataTable Csv { get { return this.tableCsv; } }

        /// <summary>
        /// The order of the Tables.Add calls fixes the table indexes: pazienti 0, pazisync 1,
        /// fornitor 2, fornsync 3, prevent 4 and Csv 5. This order matters to any code that reaches
        /// a table by number instead of through the typed properties.
        /// </summary>
        private void InitClass() {
            // DataSetName and Namespace become the root element name and the XML namespace when
            // the set is written with WriteXml or WriteXmlSchema. Changing them changes what
            // ReadXml expects in files written earlier.
            this.DataSetName = "DataSetDati";
            this.Prefix = "";
            this.Namespace = "http://tempuri.org/DataSetDati.xsd";
            // Constraint checking is switched on. However, none of the InitClass methods declares
            // a key or a unique constraint, so two rows with the same db_code, or the same email,
            // id_gruppo and db_code, are accepted without error.
            this.EnforceConstraints = true;
            // When the set is serialised as a whole, it carries its full schema with it. The
            // receiver then rebuilds the same tables and columns.
            this.SchemaSerializationMode = SchemaSerializationMode.IncludeSchema;
            this.tablepazienti = new pazientiDataTable();
            base.Tables.Add(this.tablepazienti);
            this.tablepazisync = new pazisyncDataTable();
            base.Tables.Add(this.tablepazisync);
            this.tablefornitor = new fornitorDataTable();
            base.Tables.Add(this.tablefornitor);
            this.tablefornsync = new fornsyncDataTable();
            base.Tables.Add(this.tablefornsync);
            this.tableprevent = new preventDataTable();
            base.Tables.Add(this.tableprevent);
            this.tableCsv = new CsvDataTable();
            base.Tables.Add(this.tableCsv);
        }

        /// <summary>
        /// Pazienti. controllo vale \"D\" per i cancellati e, se richiesto, per quelli non in cura.
        /// </summary>
        public partial class pazientiDataTable : TypedTableBase<pazientiRow> {
            /// <summary>
            /// Patient code. GetDataByCode and GetDataByNomeCodice filter on it, and the pazisync
            /// key copies it. It is a string column, so codes compare as text: "010" and "10" are
            /// different codes.
            /// </summary>
            private DataColumn columndb_code;
            /// <summary>
            /// Patient name. GetDataByNome and GetDataByNomeCodice compare it by equality.
            /// </summary>
            private DataColumn columndb_panome;
            /// <summary>
            /// The landline, mobile and db_paultel/db_paulte1..3 columns are all plain strings with
            /// no format check, so the text is kept exactly as the source table holds it.
            /// </summary>
            private DataColumn columndb_patelef;
            private DataColumn columndb_pacellu;
            private DataColumn columndb_paultel;
            private DataColumn columndb_paulte1;
            private DataColumn columndb_paulte2;
            private DataColumn columndb_paulte3;
            private DataColumn columndb_paindir;
            private DataColumn columndb_pacitta;
            private DataColumn columndb_pacap;
            private DataColumn columndb_paprovi;
            /// <summary>
            /// db_padanas is the only DateTime column of the table. Its row property throws on
            /// DBNull, while the string properties return an empty string.
            /// </summary>
            private DataColumn columndb_padanas;
            private DataColumn columndb_paemail;
            private DataColumn columndb_note;
            /// <summary>
            /// controllo is not in any SELECT of pazientiTableAdapter. After a Fill it is DBNull in
            /// every row and reads as an empty string until program code sets it.
            /// </summary>
            private DataColumn columncontrollo;

            /// <summary>
            /// TableName is set before InitClass. It is the key under which DataSet.Tables finds
            /// the table and the element name used in XML. The SQL of the adapters names its tables
            /// separately.
            /// </summary>
            public pazientiDataTable() {
                this.TableName = "pazienti";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            /// <summary>
            /// These accessors return the DataColumn objects built in InitClass. The row properties
            /// pass them to IsNull and to the indexer, which avoids a lookup by name string on
            /// every access.
            /// </summary>
            public DataColumn db_codeColumn { get { return this.columndb_code; } }
            public DataColumn db_panomeColumn { get { return this.columndb_panome; } }
            public DataColumn db_patelefColumn { get { return this.columndb_patelef; } }
            public DataColumn db_pacelluColumn { get { return this.columndb_pacellu; } }
            public DataColumn db_paultelColumn { get { return this.columndb_paultel; } }
            public DataColumn db_paulte1Column { get { return this.columndb_paulte1; } }
            public DataColumn db_paulte2Column { get { return this.columndb_paulte2; } }
            public DataColumn db_paulte3Column { get { return this.columndb_paulte3; } }
            public DataColumn db_paindirColumn { get { return this.columndb_paindir; } }
            public DataColumn db_pacittaColumn { get { return this.columndb_pacitta; } }
            public DataColumn db_pacapColumn { get { return this.columndb_pacap; } }
            public DataColumn db_paproviColumn { get { return this.columndb_paprovi; } }
            public DataColumn db_padanasColumn { get { return this.columndb_padanas; } }
            public DataColumn db_paemailColumn { get { return this.columndb_paemail; } }
            public DataColumn db_noteColumn { get { return this.columndb_note; } }
            public DataColumn controlloColumn { get { return this.columncontrollo; } }

            /// <summary>
            /// Column order here is the ordinal order, so db_code is column 0 and controllo column
            /// 15, and ItemArray follows that order. The third argument, null, means no expression,
            /// so every column stores values instead of computing them. No column has a default, so
            /// a new row starts with DBNull in all sixteen columns.
            /// </summary>
            private void InitClass() {
                this.columndb_code = new DataColumn("db_code", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_code);
                this.columndb_panome = new DataColumn("db_panome", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_panome);
                this.columndb_patelef = new DataColumn("db_patelef", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_patelef);
                this.columndb_pacellu = new DataColumn("db_pacellu", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_pacellu);
                this.columndb_paultel = new DataColumn("db_paultel", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_paultel);
                this.columndb_paulte1 = new DataColumn("db_paulte1", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_paulte1);
                this.columndb_paulte2 = new DataColumn("db_paulte2", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_paulte2);
                this.columndb_paulte3 = new DataColumn("db_paulte3", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_paulte3);
                this.columndb_paindir = new DataColumn("db_paindir", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_paindir);
                this.columndb_pacitta = new DataColumn("db_pacitta", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_pacitta);
                this.columndb_pacap = new DataColumn("db_pacap", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_pacap);
                this.columndb_paprovi = new DataColumn("db_paprovi", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_paprovi);
                // Typed DateTime here and in pazisync. This matches the OdbcType.DateTime
                // parameter that the pazisync insert and update bind for the same column.
                this.columndb_padanas = new DataColumn("db_padanas", typeof(DateTime), null, MappingType.Element);
                base.Columns.Add(this.columndb_padanas);
                this.columndb_paemail = new DataColumn("db_paemail", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_paemail);
                this.columndb_note = new DataColumn("db_note", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_note);
                this.columncontrollo = new DataColumn("controllo", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columncontrollo);
            }

            /// <summary>
            /// DataTable calls this whenever it creates a row, both for NewRow and when loading
            /// data. Every row of the table is therefore a pazientiRow, and casts to it hold.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new pazientiRow(builder);
            }

            /// <summary>
            /// Reports the row class to DataTable. DataTable uses it when it builds row arrays, so
            /// the array returned by Select can be cast to pazientiRow[].
            /// </summary>
            protected override Type GetRowType() {
                return typeof(pazientiRow);
            }
        }

        public partial class pazientiRow : DataRow {

            /// <summary>
            /// Owner table cast once in the constructor. Each property then reaches its DataColumn
            /// without casting Table again.
            /// </summary>
            private pazientiDataTable tablepazienti;

            /// <summary>
            /// The constructor is internal and takes a DataRowBuilder, so rows are created only by
            /// the table through NewRowFromBuilder. The base constructor has already set Table when
            /// the cast runs.
            /// </summary>
            internal pazientiRow(DataRowBuilder rb) :
                    base(rb) {
                this.tablepazienti = ((pazientiDataTable)(this.Table));
            }

            /// <summary>
            /// Used for columns that have no natural empty value. Instead of mapping DBNull to a
            /// default, it throws StrongTypingException naming the column and the table, for
            /// example "The value for column 'db_padanas' in table 'pazienti' is DBNull.". Test
            /// IsNull on the column before reading through it.
            /// </summary>
            private object Valore(DataColumn colonna) {
                if (this.IsNull(colonna)) {
                    throw new StrongTypingException("The value for column '" + colonna.ColumnName + "' in table 'pazienti' is DBNull.", null);
                }
                return this[colonna];
            }

            public string db_code {
                // Every string getter follows this pattern: DBNull reads as string.Empty. An empty
                // code and a missing code therefore look the same, and only IsNull(db_codeColumn)
                // tells them apart. The setter writes into the current version, so a row that was
                // Unchanged becomes Modified.
                get { return this.IsNull(this.tablepazienti.db_codeColumn) ? string.Empty : ((string)(this[this.tablepazienti.db_codeColumn])); }
                set { this[this.tablepazienti.db_codeColumn] = value; }
            }

            public string db_panome {
                get { return this.IsNull(this.tablepazienti.db_panomeColumn) ? string.Empty : ((string)(this[this.tablepazienti.db_panomeColumn])); }
                set { this[this.tablepazienti.db_panomeColumn] = value; }
            }

            public string db_patelef {
                get { return this.IsNull(this.tablepazienti.db_patelefColumn) ? string.Empty : ((string)(this[this.tablepazienti.db_patelefColumn])); }
                set { this[this.tablepazienti.db_patelefColumn] = value; }
            }

            public string db_pacellu {
                get { return this.IsNull(this.tablepazienti.db_pacelluColumn) ? string.Empty : ((string)(this[this.tablepazienti.db_pacelluColumn])); }
                set { this[this.tablepazienti.db_pacelluColumn] = value; }
            }

            public string db_paultel {
                get { return this.IsNull(this.tablepazienti.db_paultelColumn) ? string.Empty : ((string)(this[this.tablepazienti.db_paultelColumn])); }
                set { this[this.tablepazienti.db_paultelColumn] = value; }
            }

            public string db_paulte1 {
                get { return this.IsNull(this.tablepazienti.db_paulte1Column) ? string.Empty : ((string)(this[this.tablepazienti.db_paulte1Column])); }
                set { this[this.tablepazienti.db_paulte1Column] = value; }
            }

            public string db_paulte2 {
                get { return this.IsNull(this.tablepazienti.db_paulte2Column) ? string.Empty : ((string)(this[this.tablepazienti.db_paulte2Column])); }
                set { this[this.tablepazienti.db_paulte2Column] = value; }
            }

            public string db_paulte3 {
                get { return this.IsNull(this.tablepazienti.db_paulte3Column) ? string.Empty : ((string)(this[this.tablepazienti.db_paulte3Column])); }
                set { this[this.tablepazienti.db_paulte3Column] = value; }
            }

            public string db_paindir {
                get { return this.IsNull(this.tablepazienti.db_paindirColumn) ? string.Empty : ((string)(this[this.tablepazienti.db_paindirColumn])); }
                set { this[this.tablepazienti.db_paindirColumn] = value; }
            }

            public string db_pacitta {
                get { return this.IsNull(this.tablepazienti.db_pacittaColumn) ? string.Empty : ((string)(this[this.tablepazienti.db_pacittaColumn])); }
                set { this[this.tablepazienti.db_pacittaColumn] = value; }
            }

            public string db_pacap {
                get { return this.IsNull(this.tablepazienti.db_pacapColumn) ? string.Empty : ((string)(this[this.tablepazienti.db_pacapColumn])); }
                set { this[this.tablepazienti.db_pacapColumn] = value; }
            }

            public string db_paprovi {
                get { return this.IsNull(this.tablepazienti.db_paproviColumn) ? string.Empty : ((string)(this[this.tablepazienti.db_paproviColumn])); }
                set { this[this.tablepazienti.db_paproviColumn] = value; }
            }

            /// <summary>
            /// Reading goes through Valore and throws on DBNull. The setter takes only a DateTime,
            /// so clearing the date means assigning DBNull.Value through the indexer with
            /// db_padanasColumn.
            /// </summary>
            public DateTime db_padanas {
                get { return ((DateTime)(this.Valore(this.tablepazienti.db_padanasColumn))); }
                set { this[this.tablepazienti.db_padanasColumn] = value; }
            }

            public string db_paemail {
                get { return this.IsNull(this.tablepazienti.db_paemailColumn) ? string.Empty : ((string)(this[this.tablepazienti.db_paemailColumn])); }
                set { this[this.tablepazienti.db_paemailColumn] = value; }
            }

            public string db_note {
                get { return this.IsNull(this.tablepazienti.db_noteColumn) ? string.Empty : ((string)(this[this.tablepazienti.db_noteColumn])); }
                set { this[this.tablepazienti.db_noteColumn] = value; }
            }

            /// <summary>
            /// controllo is set only by program code, because the pazientiTableAdapter queries
            /// never read it. Per the table summary, "D" marks patients to skip. Any other value,
            /// and the empty string of an unset row, count as not marked.
            /// </summary>
            public string controllo {
                get { return this.IsNull(this.tablepazienti.controlloColumn) ? string.Empty : ((string)(this[this.tablepazienti.controlloColumn])); }
                set { this[this.tablepazienti.controlloColumn] = value; }
            }
        }

        /// <summary>
        /// Pazienti esportati su Google, per account e gruppo.
        /// </summary>
        public partial class pazisyncDataTable : TypedTableBase<pazisyncRow> {
            /// <summary>
            /// email and id_gruppo, together with db_code, form the key used by the WHERE clauses
            /// of the pazisync adapter. The same patient can therefore have one row for each
            /// account email and group pair.
            /// </summary>
            private DataColumn columnemail;
            /// <summary>
            /// Group identifier, kept as a string. It is the second key column, and the delete and
            /// update commands match it by its Original value.
            /// </summary>
            private DataColumn columnid_gruppo;
            private DataColumn columndb_code;
            private DataColumn columndb_panome;
            private DataColumn columndb_patelef;
            private DataColumn columndb_pacellu;
            private DataColumn columndb_paultel;
            private DataColumn columndb_paulte1;
            private DataColumn columndb_paulte2;
            private DataColumn columndb_paulte3;
            private DataColumn columndb_paindir;
            private DataColumn columndb_pacitta;
            private DataColumn columndb_pacap;
            private DataColumn columndb_paprovi;
            private DataColumn columndb_padanas;
            private DataColumn columndb_paemail;
            private DataColumn columndb_note;
            /// <summary>
            /// resourceName and controllo are not in the INSERT or UPDATE column lists of
            /// pazisyncTableAdapter. Values set in them are kept only in this in-memory table and
            /// are not written back by those commands.
            /// </summary>
            private DataColumn columnresourceName;
            private DataColumn columncontrollo;

            /// <summary>
            /// Same construction order as the other tables: TableName first, then the columns
            /// inside BeginInit/EndInit.
            /// </summary>
            public pazisyncDataTable() {
                this.TableName = "pazisync";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public DataColumn emailColumn { get { return this.columnemail; } }
            public DataColumn id_gruppoColumn { get { return this.columnid_gruppo; } }
            public DataColumn db_codeColumn { get { return this.columndb_code; } }
            public DataColumn db_panomeColumn { get { return this.columndb_panome; } }
            public DataColumn db_patelefColumn { get { return this.columndb_patelef; } }
            public DataColumn db_pacelluColumn { get { return this.columndb_pacellu; } }
            public DataColumn db_paultelColumn { get { return this.columndb_paultel; } }
            public DataColumn db_paulte1Column { get { return this.columndb_paulte1; } }
            public DataColumn db_paulte2Column { get { return this.columndb_paulte2; } }
            public DataColumn db_paulte3Column { get { return this.columndb_paulte3; } }
            public DataColumn db_paindirColumn { get { return this.columndb_paindir; } }
            public DataColumn db_pacittaColumn { get { return this.columndb_pacitta; } }
            public DataColumn db_pacapColumn { get { return this.columndb_pacap; } }
            public DataColumn db_paproviColumn { get { return this.columndb_paprovi; } }
            public DataColumn db_padanasColumn { get { return this.columndb_padanas; } }
            public DataColumn db_paemailColumn { get { return this.columndb_paemail; } }
            public DataColumn db_noteColumn { get { return this.columndb_note; } }
            public DataColumn resourceNameColumn { get { return this.columnresourceName; } }
            public DataColumn controlloColumn { get { return this.columncontrollo; } }

            /// <summary>
            /// Adds a row built by NewpazisyncRow. The row enters in Added state, which is the
            /// state a DataAdapter sends through InsertCommand. Passing a row that already belongs
            /// to this or another table throws ArgumentException.
            /// </summary>
            public void AddpazisyncRow(pazisyncRow row) {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Returns a detached row with every column DBNull. The row is not in Rows until
            /// AddpazisyncRow is called, so a row built and never added is never saved. The cast
            /// holds because NewRowFromBuilder creates pazisyncRow instances.
            /// </summary>
            public pazisyncRow NewpazisyncRow() {
                return ((pazisyncRow)(this.NewRow()));
            }

            /// <summary>
            /// Nineteen columns: the key pair email and id_gruppo, then the fifteen patient columns
            /// with the same names and types as in pazienti, then resourceName and controllo. The
            /// shared names let code copy a patient into pazisync column by column.
            /// </summary>
            private void InitClass() {
                this.columnemail = new DataColumn("email", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnemail);
                this.columnid_gruppo = new DataColumn("id_gruppo", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnid_gruppo);
                this.columndb_code = new DataColumn("db_code", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_code);
                this.columndb_panome = new DataColumn("db_panome", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_panome);
                this.columndb_patelef = new DataColumn("db_patelef", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_patelef);
                this.columndb_pacellu = new DataColumn("db_pacellu", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_pacellu);
                this.columndb_paultel = new DataColumn("db_paultel", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_paultel);
                this.columndb_paulte1 = new DataColumn("db_paulte1", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_paulte1);
                this.columndb_paulte2 = new DataColumn("db_paulte2", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_paulte2);
                this.columndb_paulte3 = new DataColumn("db_paulte3", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_paulte3);
                this.columndb_paindir = new DataColumn("db_paindir", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_paindir);
                this.columndb_pacitta = new DataColumn("db_pacitta", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_pacitta);
                this.columndb_pacap = new DataColumn("db_pacap", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_pacap);
                this.columndb_paprovi = new DataColumn("db_paprovi", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_paprovi);
                this.columndb_padanas = new DataColumn("db_padanas", typeof(DateTime), null, MappingType.Element);
                base.Columns.Add(this.columndb_padanas);
                this.columndb_paemail = new DataColumn("db_paemail", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_paemail);
                this.columndb_note = new DataColumn("db_note", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_note);
                this.columnresourceName = new DataColumn("resourceName", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnresourceName);
                this.columncontrollo = new DataColumn("controllo", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columncontrollo);
            }

            /// <summary>
            /// Makes every row of pazisync a pazisyncRow. NewpazisyncRow depends on this for its
            /// cast.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new pazisyncRow(builder);
            }

            /// <summary>
            /// Row type used for the arrays that Select and similar calls return, so those arrays
            /// can be cast to pazisyncRow[].
            /// </summary>
            protected override Type GetRowType() {
                return typeof(pazisyncRow);
            }
        }

        public partial class pazisyncRow : DataRow {

            /// <summary>
            /// Cached owner table, set once when the row is built.
            /// </summary>
            private pazisyncDataTable tablepazisync;

            internal pazisyncRow(DataRowBuilder rb) :
                    base(rb) {
                this.tablepazisync = ((pazisyncDataTable)(this.Table));
            }

            /// <summary>
            /// Same check as pazientiRow.Valore, with 'pazisync' in the message. In this class only
            /// db_padanas reads through it.
            /// </summary>
            private object Valore(DataColumn colonna) {
                if (this.IsNull(colonna)) {
                    throw new StrongTypingException("The value for column '" + colonna.ColumnName + "' in table 'pazisync' is DBNull.", null);
                }
                return this[colonna];
            }

            /// <summary>
            /// First key column. Reads as an empty string on a fresh row, so set it before adding
            /// the row, or the insert binds whatever DBNull or empty value the row holds.
            /// </summary>
            public string email {
                get { return this.IsNull(this.tablepazisync.emailColumn) ? string.Empty : ((string)(this[this.tablepazisync.emailColumn])); }
                set { this[this.tablepazisync.emailColumn] = value; }
            }

            /// <summary>
            /// Second key column, set together with email. A patient exported to two groups of the
            /// same account needs two rows that differ only here.
            /// </summary>
            public string id_gruppo {
                get { return this.IsNull(this.tablepazisync.id_gruppoColumn) ? string.Empty : ((string)(this[this.tablepazisync.id_gruppoColumn])); }
                set { this[this.tablepazisync.id_gruppoColumn] = value; }
            }

            /// <summary>
            /// Third key column. Copy it from the db_code of pazienti so that the delete and update
            /// WHERE clauses find the stored record later.
            /// </summary>
            public string db_code {
                get { return this.IsNull(this.tablepazisync.db_codeColumn) ? string.Empty : ((string)(this[this.tablepazisync.db_codeColumn])); }
                set { this[this.tablepazisync.db_codeColumn] = value; }
            }

            public string db_panome {
                get { return this.IsNull(this.tablepazisync.db_panomeColumn) ? string.Empty : ((string)(this[this.tablepazisync.db_panomeColumn])); }
                set { this[this.tablepazisync.db_panomeColumn] = value; }
            }

            public string db_patelef {
                get { return this.IsNull(this.tablepazisync.db_patelefColumn) ? string.Empty : ((string)(this[this.tablepazisync.db_patelefColumn])); }
                set { this[this.tablepazisync.db_patelefColumn] = value; }
            }

            public string db_pacellu {
                get { return this.IsNull(this.tablepazisync.db_pacelluColumn) ? string.Empty : ((string)(this[this.tablepazisync.db_pacelluColumn])); }
                set { this[this.tablepazisync.db_pacelluColumn] = value; }
            }

            public string db_paultel {
                get { return this.IsNull(this.tablepazisync.db_paultelColumn) ? string.Empty : ((string)(this[this.tablepazisync.db_paultelColumn])); }
                set { this[this.tablepazisync.db_paultelColumn] = value; }
            }

            public string db_paulte1 {
                get { return this.IsNull(this.tablepazisync.db_paulte1Column) ? string.Empty : ((string)(this[this.tablepazisync.db_paulte1Column])); }
                set { this[this.tablepazisync.db_paulte1Column] = value; }
            }

            public string db_paulte2 {
                get { return this.IsNull(this.tablepazisync.db_paulte2Column) ? string.Empty : ((string)(this[this.tablepazisync.db_paulte2Column])); }
                set { this[this.tablepazisync.db_paulte2Column] = value; }
            }

            public string db_paulte3 {
                get { return this.IsNull(this.tablepazisync.db_paulte3Column) ? string.Empty : ((string)(this[this.tablepazisync.db_paulte3Column])); }
                set { this[this.tablepazisync.db_paulte3Column] = value; }
            }

            public string db_paindir {
                get { return this.IsNull(this.tablepazisync.db_paindirColumn) ? string.Empty : ((string)(this[this.tablepazisync.db_paindirColumn])); }
                set { this[this.tablepazisync.db_paindirColumn] = value; }
            }

            public string db_pacitta {
                get { return this.IsNull(this.tablepazisync.db_pacittaColumn) ? string.Empty : ((string)(this[this.tablepazisync.db_pacittaColumn])); }
                set { this[this.tablepazisync.db_pacittaColumn] = value; }
            }

            public string db_pacap {
                get { return this.IsNull(this.tablepazisync.db_pacapColumn) ? string.Empty : ((string)(this[this.tablepazisync.db_pacapColumn])); }
                set { this[this.tablepazisync.db_pacapColumn] = value; }
            }

            public string db_paprovi {
                get { return this.IsNull(this.tablepazisync.db_paproviColumn) ? string.Empty : ((string)(this[this.tablepazisync.db_paproviColumn])); }
                set { this[this.tablepazisync.db_paproviColumn] = value; }
            }

            /// <summary>
            /// When copying from pazientiRow, reading db_padanas on a patient without a birth date
            /// throws before the assignment happens. Check pazienti's IsNull(db_padanasColumn)
            /// first and leave this column DBNull.
            /// </summary>
            public DateTime db_padanas {
                get { return ((DateTime)(this.Valore(this.tablepazisync.db_padanasColumn))); }
                set { this[this.tablepazisync.db_padanasColumn] = value; }
            }

            public string db_paemail {
                get { return this.IsNull(this.tablepazisync.db_paemailColumn) ? string.Empty : ((string)(this[this.tablepazisync.db_paemailColumn])); }
                set { this[this.tablepazisync.db_paemailColumn] = value; }
            }

            public string db_note {
                get { return this.IsNull(this.tablepazisync.db_noteColumn) ? string.Empty : ((string)(this[this.tablepazisync.db_noteColumn])); }
                set { this[this.tablepazisync.db_noteColumn] = value; }
            }

            /// <summary>
            /// Reads as an empty string on a row that was just added. The value stays in memory,
            /// since the adapter commands do not list this column.
            /// </summary>
            public string resourceName {
                get { return this.IsNull(this.tablepazisync.resourceNameColumn) ? string.Empty : ((string)(this[this.tablepazisync.resourceNameColumn])); }
                set { this[this.tablepazisync.resourceNameColumn] = value; }
            }

            /// <summary>
            /// Same DBNull-to-empty mapping as the other strings. Like resourceName, this column is
            /// held only in memory.
            /// </summary>
            public string controllo {
                get { return this.IsNull(this.tablepazisync.controlloColumn) ? string.Empty : ((string)(this[this.tablepazisync.controlloColumn])); }
                set { this[this.tablepazisync.controlloColumn] = value; }
            }
        }

        /// <summary>
        /// Fornitori. controllo vale \"D\" per i cancellati.
        /// </summary>
        public partial class fornitorDataTable : TypedTableBase<fornitorRow> {
            /// <summary>
            /// Supplier code. It is a string, and fornsync copies it as the third key column.
            /// </summary>
            private DataColumn columndb_code;
            private DataColumn columndb_fonome;
            /// <summary>
            /// Fiscal code and VAT number are kept as plain text with no check on length or digits.
            /// </summary>
            private DataColumn columndb_focodfi;
            private DataColumn columndb_fopaiva;
            private DataColumn columndb_foindir;
            private DataColumn columndb_focitta;
            private DataColumn columndb_foprovi;
            private DataColumn columndb_focap;
            private DataColumn columndb_fotelef;
            private DataColumn columndb_fofax;
            private DataColumn columndb_focellu;
            private DataColumn columndb_note;
            private DataColumn columndb_foemail;
            private DataColumn columndb_fosito;
            /// <summary>
            /// Same convention as pazienti: "D" marks cancelled suppliers. Nothing in the code
            /// shown fills this column, so it starts as DBNull.
            /// </summary>
            private DataColumn columncontrollo;

            /// <summary>
            /// Builds the fornitor columns between BeginInit and EndInit, under the TableName
            /// "fornitor".
            /// </summary>
            public fornitorDataTable() {
                this.TableName = "fornitor";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public DataColumn db_codeColumn { get { return this.columndb_code; } }
            public DataColumn db_fonomeColumn { get { return this.columndb_fonome; } }
            public DataColumn db_focodfiColumn { get { return this.columndb_focodfi; } }
            public DataColumn db_fopaivaColumn { get { return this.columndb_fopaiva; } }
            public DataColumn db_foindirColumn { get { return this.columndb_foindir; } }
            public DataColumn db_focittaColumn { get { return this.columndb_focitta; } }
            public DataColumn db_foproviColumn { get { return this.columndb_foprovi; } }
            public DataColumn db_focapColumn { get { return this.columndb_focap; } }
            public DataColumn db_fotelefColumn { get { return this.columndb_fotelef; } }
            public DataColumn db_fofaxColumn { get { return this.columndb_fofax; } }
            public DataColumn db_focelluColumn { get { return this.columndb_focellu; } }
            public DataColumn db_noteColumn { get { return this.columndb_note; } }
            public DataColumn db_foemailColumn { get { return this.columndb_foemail; } }
            public DataColumn db_fositoColumn { get { return this.columndb_fosito; } }
            public DataColumn controlloColumn { get { return this.columncontrollo; } }

            /// <summary>
            /// Fifteen columns. The first fourteen are in the same order as the fornsync INSERT
            /// list after its two key columns, with db_note between db_focellu and db_foemail.
            /// controllo is last.
            /// </summary>
            private void InitClass() {
                this.columndb_code = new DataColumn("db_code", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_code);
                this.columndb_fonome = new DataColumn("db_fonome", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_fonome);
                this.columndb_focodfi = new DataColumn("db_focodfi", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_focodfi);
                this.columndb_fopaiva = new DataColumn("db_fopaiva", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_fopaiva);
                this.columndb_foindir = new DataColumn("db_foindir", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_foindir);
                this.columndb_focitta = new DataColumn("db_focitta", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_focitta);
                this.columndb_foprovi = new DataColumn("db_foprovi", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_foprovi);
                this.columndb_focap = new DataColumn("db_focap", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_focap);
                this.columndb_fotelef = new DataColumn("db_fotelef", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_fotelef);
                this.columndb_fofax = new DataColumn("db_fofax", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_fofax);
                this.columndb_focellu = new DataColumn("db_focellu", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_focellu);
                this.columndb_note = new DataColumn("db_note", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_note);
                this.columndb_foemail = new DataColumn("db_foemail", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_foemail);
                this.columndb_fosito = new DataColumn("db_fosito", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_fosito);
                this.columncontrollo = new DataColumn("controllo", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columncontrollo);
            }

            /// <summary>
            /// Every fornitor row is a fornitorRow, which typed code relies on when it casts rows
            /// of this table.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new fornitorRow(builder);
            }

            /// <summary>
            /// Row type for the arrays DataTable creates, such as the result of Select.
            /// </summary>
            protected override Type GetRowType() {
                return typeof(fornitorRow);
            }
        }

        public partial class fornitorRow : DataRow {

            /// <summary>
            /// Owner table cast once. fornitorRow has no Valore helper, because all its columns are
            /// strings.
            /// </summary>
            private fornitorDataTable tablefornitor;

            /// <summary>
            /// Internal, so rows are created only by fornitorDataTable through NewRowFromBuilder.
            /// </summary>
            internal fornitorRow(DataRowBuilder rb) :
                    base(rb) {
                this.tablefornitor = ((fornitorDataTable)(this.Table));
            }

            /// <summary>
            /// DBNull reads as an empty string. Use IsNull(db_codeColumn) to tell a missing code
            /// from an empty one.
            /// </summary>
            public string db_code {
                get { return this.IsNull(this.tablefornitor.db_codeColumn) ? string.Empty : ((string)(this[this.tablefornitor.db_codeColumn])); }
                set { this[this.tablefornitor.db_codeColumn] = value; }
            }

            public string db_fonome {
                get { return this.IsNull(this.tablefornitor.db_fonomeColumn) ? string.Empty : ((string)(this[this.tablefornitor.db_fonomeColumn])); }
                set { this[this.tablefornitor.db_fonomeColumn] = value; }
            }

            public string db_focodfi {
                get { return this.IsNull(this.tablefornitor.db_focodfiColumn) ? string.Empty : ((string)(this[this.tablefornitor.db_focodfiColumn])); }
                set { this[this.tablefornitor.db_focodfiColumn] = value; }
            }

            public string db_fopaiva {
                get { return this.IsNull(this.tablefornitor.db_fopaivaColumn) ? string.Empty : ((string)(this[this.tablefornitor.db_fopaivaColumn])); }
                set { this[this.tablefornitor.db_fopaivaColumn] = value; }
            }

            public string db_foindir {
                get { return this.IsNull(this.tablefornitor.db_foindirColumn) ? string.Empty : ((string)(this[this.tablefornitor.db_foindirColumn])); }
                set { this[this.tablefornitor.db_foindirColumn] = value; }
            }

            public string db_focitta {
                get { return this.IsNull(this.tablefornitor.db_focittaColumn) ? string.Empty : ((string)(this[this.tablefornitor.db_focittaColumn])); }
                set { this[this.tablefornitor.db_focittaColumn] = value; }
            }

            public string db_foprovi {
                get { return this.IsNull(this.tablefornitor.db_foproviColumn) ? string.Empty : ((string)(this[this.tablefornitor.db_foproviColumn])); }
                set { this[this.tablefornitor.db_foproviColumn] = value; }
            }

            public string db_focap {
                get { return this.IsNull(this.tablefornitor.db_focapColumn) ? string.Empty : ((string)(this[this.tablefornitor.db_focapColumn])); }
                set { this[this.tablefornitor.db_focapColumn] = value; }
            }

            public string db_fotelef {
                get { return this.IsNull(this.tablefornitor.db_fotelefColumn) ? string.Empty : ((string)(this[this.tablefornitor.db_fotelefColumn])); }
                set { this[this.tablefornitor.db_fotelefColumn] = value; }
            }

            public string db_fofax {
                get { return this.IsNull(this.tablefornitor.db_fofaxColumn) ? string.Empty : ((string)(this[this.tablefornitor.db_fofaxColumn])); }
                set { this[this.tablefornitor.db_fofaxColumn] = value; }
            }

            public string db_focellu {
                get { return this.IsNull(this.tablefornitor.db_focelluColumn) ? string.Empty : ((string)(this[this.tablefornitor.db_focelluColumn])); }
                set { this[this.tablefornitor.db_focelluColumn] = value; }
            }

            public string db_note {
                get { return this.IsNull(this.tablefornitor.db_noteColumn) ? string.Empty : ((string)(this[this.tablefornitor.db_noteColumn])); }
                set { this[this.tablefornitor.db_noteColumn] = value; }
            }

            public string db_foemail {
                get { return this.IsNull(this.tablefornitor.db_foemailColumn) ? string.Empty : ((string)(this[this.tablefornitor.db_foemailColumn])); }
                set { this[this.tablefornitor.db_foemailColumn] = value; }
            }

            public string db_fosito {
                get { return this.IsNull(this.tablefornitor.db_fositoColumn) ? string.Empty : ((string)(this[this.tablefornitor.db_fositoColumn])); }
                set { this[this.tablefornitor.db_fositoColumn] = value; }
            }

            /// <summary>
            /// Compare against "D" to skip cancelled suppliers. An unset value reads as an empty
            /// string and therefore counts as not cancelled.
            /// </summary>
            public string controllo {
                get { return this.IsNull(this.tablefornitor.controlloColumn) ? string.Empty : ((string)(this[this.tablefornitor.controlloColumn])); }
                set { this[this.tablefornitor.controlloColumn] = value; }
            }
        }

        /// <summary>
        /// Fornitori esportati su Google, per account e gruppo.
        /// </summary>
        public partial class fornsyncDataTable : TypedTableBase<fornsyncRow> {
            /// <summary>
            /// With id_gruppo and db_code, this is the key that fornsyncTableAdapter uses to delete
            /// and update, matched on Original values.
            /// </summary>
            private DataColumn columnemail;
            private DataColumn columnid_gruppo;
            private DataColumn columndb_code;
            private DataColumn columndb_fonome;
            private DataColumn columndb_focodfi;
            private DataColumn columndb_fopaiva;
            private DataColumn columndb_foindir;
            private DataColumn columndb_focitta;
            private DataColumn columndb_foprovi;
            private DataColumn columndb_focap;
            private DataColumn columndb_fotelef;
            private DataColumn columndb_fofax;
            private DataColumn columndb_focellu;
            private DataColumn columndb_note;
            private DataColumn columndb_foemail;
            private DataColumn columndb_fosito;
            /// <summary>
            /// resourceName and controllo are not in the fornsync INSERT or UPDATE lists, so they
            /// live only in memory.
            /// </summary>
            private DataColumn columnresourceName;
            private DataColumn columncontrollo;

            /// <summary>
            /// Same pattern as the other tables: TableName, then InitClass inside
            /// BeginInit/EndInit.
            /// </summary>
            public fornsyncDataTable() {
                this.TableName = "fornsync";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public DataColumn emailColumn { get { return this.columnemail; } }
            public DataColumn id_gruppoColumn { get { return this.columnid_gruppo; } }
            public DataColumn db_codeColumn { get { return this.columndb_code; } }
            public DataColumn db_fonomeColumn { get { return this.columndb_fonome; } }
            public DataColumn db_focodfiColumn { get { return this.columndb_focodfi; } }
            public DataColumn db_fopaivaColumn { get { return this.columndb_fopaiva; } }
            public DataColumn db_foindirColumn { get { return this.columndb_foindir; } }
            public DataColumn db_focittaColumn { get { return this.columndb_focitta; } }
            public DataColumn db_foproviColumn { get { return this.columndb_foprovi; } }
            public DataColumn db_focapColumn { get { return this.columndb_focap; } }
            public DataColumn db_fotelefColumn { get { return this.columndb_fotelef; } }
            public DataColumn db_fofaxColumn { get { return this.columndb_fofax; } }
            public DataColumn db_focelluColumn { get { return this.columndb_focellu; } }
            public DataColumn db_noteColumn { get { return this.columndb_note; } }
            public DataColumn db_foemailColumn { get { return this.columndb_foemail; } }
            public DataColumn db_fositoColumn { get { return this.columndb_fosito; } }
            public DataColumn resourceNameColumn { get { return this.columnresourceName; } }
            public DataColumn controlloColumn { get { return this.columncontrollo; } }

            /// <summary>
            /// The row enters in Added state and is inserted by the adapter's InsertCommand. A row
            /// already in a table cannot be added again.
            /// </summary>
            public void AddfornsyncRow(fornsyncRow row) {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Returns a detached fornsyncRow with all columns DBNull. It is saved only after
            /// AddfornsyncRow puts it in Rows.
            /// </summary>
            public fornsyncRow NewfornsyncRow() {
                return ((fornsyncRow)(this.NewRow()));
            }

            /// <summary>
            /// Eighteen columns: email and id_gruppo, the fourteen supplier columns with the same
            /// names as in fornitor, then resourceName and controllo.
            /// </summary>
            private void InitClass() {
                this.columnemail = new DataColumn("email", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnemail);
                this.columnid_gruppo = new DataColumn("id_gruppo", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnid_gruppo);
                this.columndb_code = new DataColumn("db_code", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_code);
                this.columndb_fonome = new DataColumn("db_fonome", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_fonome);
                this.columndb_focodfi = new DataColumn("db_focodfi", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_focodfi);
                this.columndb_fopaiva = new DataColumn("db_fopaiva", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_fopaiva);
                this.columndb_foindir = new DataColumn("db_foindir", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_foindir);
                this.columndb_focitta = new DataColumn("db_focitta", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_focitta);
                this.columndb_foprovi = new DataColumn("db_foprovi", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_foprovi);
                this.columndb_focap = new DataColumn("db_focap", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_focap);
                this.columndb_fotelef = new DataColumn("db_fotelef", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_fotelef);
                this.columndb_fofax = new DataColumn("db_fofax", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_fofax);
                this.columndb_focellu = new DataColumn("db_focellu", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_focellu);
                this.columndb_note = new DataColumn("db_note", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_note);
                this.columndb_foemail = new DataColumn("db_foemail", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_foemail);
                this.columndb_fosito = new DataColumn("db_fosito", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_fosito);
                this.columnresourceName = new DataColumn("resourceName", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnresourceName);
                this.columncontrollo = new DataColumn("controllo", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columncontrollo);
            }

            /// <summary>
            /// Creates fornsyncRow instances, so the cast in NewfornsyncRow holds.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new fornsyncRow(builder);
            }

            /// <summary>
            /// Row class used for typed row arrays.
            /// </summary>
            protected override Type GetRowType() {
                return typeof(fornsyncRow);
            }
        }

        public partial class fornsyncRow : DataRow {

            /// <summary>
            /// All columns of fornsync are strings, so every getter maps DBNull to an empty string
            /// and none of them throws.
            /// </summary>
            private fornsyncDataTable tablefornsync;

            /// <summary>
            /// Internal constructor, reached only through NewRowFromBuilder. It caches the owner
            /// table for the properties.
            /// </summary>
            internal fornsyncRow(DataRowBuilder rb) :
                    base(rb) {
                this.tablefornsync = ((fornsyncDataTable)(this.Table));
            }

            /// <summary>
            /// First key column. Set email, id_gruppo and db_code before adding the row, since
            /// these three values identify it for later updates and deletes.
            /// </summary>
            public string email {
                get { return this.IsNull(this.tablefornsync.emailColumn) ? string.Empty : ((string)(this[this.tablefornsync.emailColumn])); }
                set { this[this.tablefornsync.emailColumn] = value; }
            }

            public string id_gruppo {
                get { return this.IsNull(this.tablefornsync.id_gruppoColumn) ? string.Empty : ((string)(this[this.tablefornsync.id_gruppoColumn])); }
                set { this[this.tablefornsync.id_gruppoColumn] = value; }
            }

            public string db_code {
                get { return this.IsNull(this.tablefornsync.db_codeColumn) ? string.Empty : ((string)(this[this.tablefornsync.db_codeColumn])); }
                set { this[this.tablefornsync.db_codeColumn] = value; }
            }

            public string db_fonome {
                get { return this.IsNull(this.tablefornsync.db_fonomeColumn) ? string.Empty : ((string)(this[this.tablefornsync.db_fonomeColumn])); }
                set { this[this.tablefornsync.db_fonomeColumn] = value; }
            }

            public string db_focodfi {
                get { return this.IsNull(this.tablefornsync.db_focodfiColumn) ? string.Empty : ((string)(this[this.tablefornsync.db_focodfiColumn])); }
                set { this[this.tablefornsync.db_focodfiColumn] = value; }
            }

            public string db_fopaiva {
                get { return this.IsNull(this.tablefornsync.db_fopaivaColumn) ? string.Empty : ((string)(this[this.tablefornsync.db_fopaivaColumn])); }
                set { this[this.tablefornsync.db_fopaivaColumn] = value; }
            }

            public string db_foindir {
                get { return this.IsNull(this.tablefornsync.db_foindirColumn) ? string.Empty : ((string)(this[this.tablefornsync.db_foindirColumn])); }
                set { this[this.tablefornsync.db_foindirColumn] = value; }
            }

            public string db_focitta {
                get { return this.IsNull(this.tablefornsync.db_focittaColumn) ? string.Empty : ((string)(this[this.tablefornsync.db_focittaColumn])); }
                set { this[this.tablefornsync.db_focittaColumn] = value; }
            }

            public string db_foprovi {
                get { return this.IsNull(this.tablefornsync.db_foproviColumn) ? string.Empty : ((string)(this[this.tablefornsync.db_foproviColumn])); }
                set { this[this.tablefornsync.db_foproviColumn] = value; }
            }

            public string db_focap {
                get { return this.IsNull(this.tablefornsync.db_focapColumn) ? string.Empty : ((string)(this[this.tablefornsync.db_focapColumn])); }
                set { this[this.tablefornsync.db_focapColumn] = value; }
            }

            public string db_fotelef {
                get { return this.IsNull(this.tablefornsync.db_fotelefColumn) ? string.Empty : ((string)(this[this.tablefornsync.db_fotelefColumn])); }
                set { this[this.tablefornsync.db_fotelefColumn] = value; }
            }

            public string db_fofax {
                get { return this.IsNull(this.tablefornsync.db_fofaxColumn) ? string.Empty : ((string)(this[this.tablefornsync.db_fofaxColumn])); }
                set { this[this.tablefornsync.db_fofaxColumn] = value; }
            }

            public string db_focellu {
                get { return this.IsNull(this.tablefornsync.db_focelluColumn) ? string.Empty : ((string)(this[this.tablefornsync.db_focelluColumn])); }
                set { this[this.tablefornsync.db_focelluColumn] = value; }
            }

            public string db_note {
                get { return this.IsNull(this.tablefornsync.db_noteColumn) ? string.Empty : ((string)(this[this.tablefornsync.db_noteColumn])); }
                set { this[this.tablefornsync.db_noteColumn] = value; }
            }

            public string db_foemail {
                get { return this.IsNull(this.tablefornsync.db_foemailColumn) ? string.Empty : ((string)(this[this.tablefornsync.db_foemailColumn])); }
                set { this[this.tablefornsync.db_foemailColumn] = value; }
            }

            public string db_fosito {
                get { return this.IsNull(this.tablefornsync.db_fositoColumn) ? string.Empty : ((string)(this[this.tablefornsync.db_fositoColumn])); }
                set { this[this.tablefornsync.db_fositoColumn] = value; }
            }

            /// <summary>
            /// Kept only in memory. A value set here after loading is not part of any write
            /// command.
            /// </summary>
            public string resourceName {
                get { return this.IsNull(this.tablefornsync.resourceNameColumn) ? string.Empty : ((string)(this[this.tablefornsync.resourceNameColumn])); }
                set { this[this.tablefornsync.resourceNameColumn] = value; }
            }

            /// <summary>
            /// Reads as an empty string when unset, like every other string property here.
            /// </summary>
            public string controllo {
                get { return this.IsNull(this.tablefornsync.controlloColumn) ? string.Empty : ((string)(this[this.tablefornsync.controlloColumn])); }
                set { this[this.tablefornsync.controlloColumn] = value; }
            }
        }

        /// <summary>
        /// Prestazioni di un appuntamento.
        /// </summary>
        public partial class preventDataTable : TypedTableBase<preventRow> {
            /// <summary>
            /// The only declared column, db_proncod, a string.
            /// </summary>
            private DataColumn columndb_proncod;

            /// <summary>
            /// Table name "prevent", which is the key in DataSet.Tables.
            /// </summary>
            public preventDataTable() {
                this.TableName = "prevent";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            /// <summary>
            /// Returns Rows.Count, which also counts rows in Deleted state until AcceptChanges.
            /// Zero means the table holds no service for the appointment loaded.
            /// </summary>
            public int Count { get { return this.Rows.Count; } }

            /// <summary>
            /// One column. Any other value must be reached with the DataRow indexer by name, not
            /// through typed accessors.
            /// </summary>
            private void InitClass() {
                this.columndb_proncod = new DataColumn("db_proncod", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_proncod);
            }

            /// <summary>
            /// Creates preventRow instances for every row, including rows loaded by FillByApXxcod.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new preventRow(builder);
            }

            protected override Type GetRowType() {
                return typeof(preventRow);
            }
        }

        public partial class preventRow : DataRow {

            /// <summary>
            /// No typed properties. db_proncod is read through the indexer, for example
            /// row["db_proncod"] or row[0].
            /// </summary>
            internal preventRow(DataRowBuilder rb) :
                    base(rb) {
            }
        }

        /// <summary>
        /// Righe del file CSV di Google Contatti; i nomi delle colonne sono le intestazioni del file.
        /// </summary>
        public partial class CsvDataTable : TypedTableBase<CsvRow> {
            /// <summary>
            /// "Name" is the full display name column. Given and family names have their own
            /// columns.
            /// </summary>
            private DataColumn columnName;
            private DataColumn columnGiven_Name;
            private DataColumn columnFamily_Name;
            /// <summary>
            /// Kept as a string, not a DateTime, so the table accepts any text the file holds in
            /// that column without conversion.
            /// </summary>
            private DataColumn columnBirthday;
            private DataColumn columnNotes;
            /// <summary>
            /// Group membership text as it appears in the file. One cell can carry more than one
            /// group.
            /// </summary>
            private DataColumn columnGroup_Membership;
            /// <summary>
            /// Only the first e-mail slot of the file is mapped: a type and a value.
            /// </summary>
            private DataColumn column_E_mail_1___Type;
            private DataColumn column_E_mail_1___Value;
            /// <summary>
            /// Four phone slots, each a type and value pair. Slots 2 to 4 are empty strings when
            /// the contact has fewer phones.
            /// </summary>
            private DataColumn column_Phone_1___Type;
            private DataColumn column_Phone_1___Value;
            private DataColumn column_Phone_2___Type;
            private DataColumn column_Phone_2___Value;
            private DataColumn column_Phone_3___Type;
            private DataColumn column_Phone_3___Value;
            private DataColumn column_Phone_4___Type;
            private DataColumn column_Phone_4___Value;
            /// <summary>
            /// One address slot with street, city and postal code. No province column is declared.
            /// </summary>
            private DataColumn column_Address_1___Street;
            private DataColumn column_Address_1___City;
            private DataColumn column_Address_1___Postal_Code;
            /// <summary>
            /// Two custom field slots, each a type and value pair, for data that has no standard
            /// header.
            /// </summary>
            private DataColumn column_Custom_Field_1___Type;
            private DataColumn column_Custom_Field_1___Value;
            private DataColumn column_Custom_Field_2___Type;
            private DataColumn column_Custom_Field_2___Value;

            /// <summary>
            /// TableName "Csv" is the key in DataSet.Tables and the name of the Csv property.
            /// </summary>
            public CsvDataTable() {
                this.TableName = "Csv";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            /// <summary>
            /// Each accessor returns the column whose ColumnName is the header text. Headers with
            /// spaces are reached here by these identifiers instead of by typing the string.
            /// </summary>
            public DataColumn NameColumn { get { return this.columnName; } }
            public DataColumn Given_NameColumn { get { return this.columnGiven_Name; } }
            public DataColumn Family_NameColumn { get { return this.columnFamily_Name; } }
            public DataColumn BirthdayColumn { get { return this.columnBirthday; } }
            public DataColumn NotesColumn { get { return this.columnNotes; } }
            public DataColumn Group_MembershipColumn { get { return this.columnGroup_Membership; } }
            public DataColumn _E_mail_1___TypeColumn { get { return this.column_E_mail_1___Type; } }
            public DataColumn _E_mail_1___ValueColumn { get { return this.column_E_mail_1___Value; } }
            public DataColumn _Phone_1___TypeColumn { get { return this.column_Phone_1___Type; } }
            public DataColumn _Phone_1___ValueColumn { get { return this.column_Phone_1___Value; } }
            public DataColumn _Phone_2___TypeColumn { get { return this.column_Phone_2___Type; } }
            public DataColumn _Phone_2___ValueColumn { get { return this.column_Phone_2___Value; } }
            public DataColumn _Phone_3___TypeColumn { get { return this.column_Phone_3___Type; } }
            public DataColumn _Phone_3___ValueColumn { get { return this.column_Phone_3___Value; } }
            public DataColumn _Phone_4___TypeColumn { get { return this.column_Phone_4___Type; } }
            public DataColumn _Phone_4___ValueColumn { get { return this.column_Phone_4___Value; } }
            public DataColumn _Address_1___StreetColumn { get { return this.column_Address_1___Street; } }
            public DataColumn _Address_1___CityColumn { get { return this.column_Address_1___City; } }
            public DataColumn _Address_1___Postal_CodeColumn { get { return this.column_Address_1___Postal_Code; } }
            public DataColumn _Custom_Field_1___TypeColumn { get { return this.column_Custom_Field_1___Type; } }
            public DataColumn _Custom_Field_1___ValueColumn { get { return this.column_Custom_Field_1___Value; } }
            public DataColumn _Custom_Field_2___TypeColumn { get { return this.column_Custom_Field_2___Type; } }
            public DataColumn _Custom_Field_2___ValueColumn { get { return this.column_Custom_Field_2___Value; } }

            /// <summary>
            /// Returns Rows.Count. Rows deleted but not yet accepted are included.
            /// </summary>
            public int Count { get { return this.Rows.Count; } }

            /// <summary>
            /// Adds a row from NewCsvRow, which becomes Added. Rows already owned by a table are
            /// rejected with ArgumentException.
            /// </summary>
            public void AddCsvRow(CsvRow row) {
                this.Rows.Add(row);
            }

            /// <summary>
            /// New detached row with all 23 columns DBNull. Fields not set before AddCsvRow read
            /// back as empty strings.
            /// </summary>
            public CsvRow NewCsvRow() {
                return ((CsvRow)(this.NewRow()));
            }

            /// <summary>
            /// Twenty-three columns, named with the exact header text including spaces and hyphens.
            /// The identifiers replace each space and hyphen with an underscore, so "Phone 1 -
            /// Value" becomes _Phone_1___Value: the " - " turns into three underscores. Renaming a
            /// ColumnName string breaks the match with the header.
            /// </summary>
            private void InitClass() {
                this.columnName = new DataColumn("Name", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnName);
                this.columnGiven_Name = new DataColumn("Given Name", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnGiven_Name);
                this.columnFamily_Name = new DataColumn("Family Name", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnFamily_Name);
                this.columnBirthday = new DataColumn("Birthday", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnBirthday);
                this.columnNotes = new DataColumn("Notes", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnNotes);
                this.columnGroup_Membership = new DataColumn("Group Membership", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnGroup_Membership);
                // The header is written "E-mail", with a hyphen, so the column name must keep that
                // spelling.
                this.column_E_mail_1___Type = new DataColumn("E-mail 1 - Type", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.column_E_mail_1___Type);
                this.column_E_mail_1___Value = new DataColumn("E-mail 1 - Value", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.column_E_mail_1___Value);
                // The Phone 1 pair is declared type first, then value. Phones 2 to 4 follow the
                // same order.
                this.column_Phone_1___Type = new DataColumn("Phone 1 - Type", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.column_Phone_1___Type);
                this.column_Phone_1___Value = new DataColumn("Phone 1 - Value", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.column_Phone_1___Value);
                this.column_Phone_2___Type = new DataColumn("Phone 2 - Type", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.column_Phone_2___Type);
                this.column_Phone_2___Value = new DataColumn("Phone 2 - Value", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.column_Phone_2___Value);
                this.column_Phone_3___Type = new DataColumn("Phone 3 - Type", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.column_Phone_3___Type);
                this.column_Phone_3___Value = new DataColumn("Phone 3 - Value", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.column_Phone_3___Value);
                this.column_Phone_4___Type = new DataColumn("Phone 4 - Type", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.column_Phone_4___Type);
                this.column_Phone_4___Value = new DataColumn("Phone 4 - Value", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.column_Phone_4___Value);
                // Street, City and Postal Code of the first address, declared in that order.
                this.column_Address_1___Street = new DataColumn("Address 1 - Street", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.column_Address_1___Street);
                this.column_Address_1___City = new DataColumn("Address 1 - City", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.column_Address_1___City);
                this.column_Address_1___Postal_Code = new DataColumn("Address 1 - Postal Code", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.column_Address_1___Postal_Code);
                // Custom field pairs come last in column order, Type before Value.
                this.column_Custom_Field_1___Type = new DataColumn("Custom Field 1 - Type", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.column_Custom_Field_1___Type);
                this.column_Custom_Field_1___Value = new DataColumn("Custom Field 1 - Value", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.column_Custom_Field_1___Value);
                this.column_Custom_Field_2___Type = new DataColumn("Custom Field 2 - Type", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.column_Custom_Field_2___Type);
                this.column_Custom_Field_2___Value = new DataColumn("Custom Field 2 - Value", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.column_Custom_Field_2___Value);
            }

            /// <summary>
            /// Every Csv row is a CsvRow, which NewCsvRow relies on when it casts.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new CsvRow(builder);
            }

            /// <summary>
            /// Row type for typed arrays, such as the result of Select.
            /// </summary>
            protected override Type GetRowType() {
                return typeof(CsvRow);
            }
        }

        public partial class CsvRow : DataRow {

            /// <summary>
            /// Cached owner table. Every property reaches its column through it.
            /// </summary>
            private CsvDataTable tableCsv;

            /// <summary>
            /// Internal constructor, reached only through NewRowFromBuilder. Table is already set
            /// when the cast runs.
            /// </summary>
            internal CsvRow(DataRowBuilder rb) :
                    base(rb) {
                this.tableCsv = ((CsvDataTable)(this.Table));
            }

            /// <summary>
            /// DBNull reads as an empty string. An empty cell and a missing value therefore look
            /// the same.
            /// </summary>
            public string Name {
                get { return this.IsNull(this.tableCsv.NameColumn) ? string.Empty : ((string)(this[this.tableCsv.NameColumn])); }
                set { this[this.tableCsv.NameColumn] = value; }
            }

            public string Given_Name {
                get { return this.IsNull(this.tableCsv.Given_NameColumn) ? string.Empty : ((string)(this[this.tableCsv.Given_NameColumn])); }
                set { this[this.tableCsv.Given_NameColumn] = value; }
            }

            public string Family_Name {
                get { return this.IsNull(this.tableCsv.Family_NameColumn) ? string.Empty : ((string)(this[this.tableCsv.Family_NameColumn])); }
                set { this[this.tableCsv.Family_NameColumn] = value; }
            }

            /// <summary>
            /// Returns the raw text. An empty string means no birthday, and parsing is left to the
            /// caller.
            /// </summary>
            public string Birthday {
                get { return this.IsNull(this.tableCsv.BirthdayColumn) ? string.Empty : ((string)(this[this.tableCsv.BirthdayColumn])); }
                set { this[this.tableCsv.BirthdayColumn] = value; }
            }

            public string Notes {
                get { return this.IsNull(this.tableCsv.NotesColumn) ? string.Empty : ((string)(this[this.tableCsv.NotesColumn])); }
                set { this[this.tableCsv.NotesColumn] = value; }
            }

            /// <summary>
            /// Empty when the contact belongs to no group in the file.
            /// </summary>
            public string Group_Membership {
                get { return this.IsNull(this.tableCsv.Group_MembershipColumn) ? string.Empty : ((string)(this[this.tableCsv.Group_MembershipColumn])); }
                set { this[this.tableCsv.Group_MembershipColumn] = value; }
            }

            /// <summary>
            /// Type label of the first e-mail. The address itself is in _E_mail_1___Value.
            /// </summary>
            public string _E_mail_1___Type {
                get { return this.IsNull(this.tableCsv._E_mail_1___TypeColumn) ? string.Empty : ((string)(this[this.tableCsv._E_mail_1___TypeColumn])); }
                set { this[this.tableCsv._E_mail_1___TypeColumn] = value; }
            }

            public string _E_mail_1___Value {
                get { return this.IsNull(this.tableCsv._E_mail_1___ValueColumn) ? string.Empty : ((string)(this[this.tableCsv._E_mail_1___ValueColumn])); }
                set { this[this.tableCsv._E_mail_1___ValueColumn] = value; }
            }

            public string _Phone_1___Type {
                get { return this.IsNull(this.tableCsv._Phone_1___TypeColumn) ? string.Empty : ((string)(this[this.tableCsv._Phone_1___TypeColumn])); }
                set { this[this.tableCsv._Phone_1___TypeColumn] = value; }
            }

            public string _Phone_1___Value {
                get { return this.IsNull(this.tableCsv._Phone_1___ValueColumn) ? string.Empty : ((string)(this[this.tableCsv._Phone_1___ValueColumn])); }
                set { this[this.tableCsv._Phone_1___ValueColumn] = value; }
            }

            public string _Phone_2___Type {
                get { return this.IsNull(this.tableCsv._Phone_2___TypeColumn) ? string.Empty : ((string)(this[this.tableCsv._Phone_2___TypeColumn])); }
                set { this[this.tableCsv._Phone_2___TypeColumn] = value; }
            }

            public string _Phone_2___Value {
                get { return this.IsNull(this.tableCsv._Phone_2___ValueColumn) ? string.Empty : ((string)(this[this.tableCsv._Phone_2___ValueColumn])); }
                set { this[this.tableCsv._Phone_2___ValueColumn] = value; }
            }

            public string _Phone_3___Type {
                get { return this.IsNull(this.tableCsv._Phone_3___TypeColumn) ? string.Empty : ((string)(this[this.tableCsv._Phone_3___TypeColumn])); }
                set { this[this.tableCsv._Phone_3___TypeColumn] = value; }
            }

            public string _Phone_3___Value {
                get { return this.IsNull(this.tableCsv._Phone_3___ValueColumn) ? string.Empty : ((string)(this[this.tableCsv._Phone_3___ValueColumn])); }
                set { this[this.tableCsv._Phone_3___ValueColumn] = value; }
            }

            public string _Phone_4___Type {
                get { return this.IsNull(this.tableCsv._Phone_4___TypeColumn) ? string.Empty : ((string)(this[this.tableCsv._Phone_4___TypeColumn])); }
                set { this[this.tableCsv._Phone_4___TypeColumn] = value; }
            }

            public string _Phone_4___Value {
                get { return this.IsNull(this.tableCsv._Phone_4___ValueColumn) ? string.Empty : ((string)(this[this.tableCsv._Phone_4___ValueColumn])); }
                set { this[this.tableCsv._Phone_4___ValueColumn] = value; }
            }

            public string _Address_1___Street {
                get { return this.IsNull(this.tableCsv._Address_1___StreetColumn) ? string.Empty : ((string)(this[this.tableCsv._Address_1___StreetColumn])); }
                set { this[this.tableCsv._Address_1___StreetColumn] = value; }
            }

            public string _Address_1___City {
                get { return this.IsNull(this.tableCsv._Address_1___CityColumn) ? string.Empty : ((string)(this[this.tableCsv._Address_1___CityColumn])); }
                set { this[this.tableCsv._Address_1___CityColumn] = value; }
            }

            public string _Address_1___Postal_Code {
                get { return this.IsNull(this.tableCsv._Address_1___Postal_CodeColumn) ? string.Empty : ((string)(this[this.tableCsv._Address_1___Postal_CodeColumn])); }
                set { this[this.tableCsv._Address_1___Postal_CodeColumn] = value; }
            }

            public string _Custom_Field_1___Type {
                get { return this.IsNull(this.tableCsv._Custom_Field_1___TypeColumn) ? string.Empty : ((string)(this[this.tableCsv._Custom_Field_1___TypeColumn])); }
                set { this[this.tableCsv._Custom_Field_1___TypeColumn] = value; }
            }

            public string _Custom_Field_1___Value {
                get { return this.IsNull(this.tableCsv._Custom_Field_1___ValueColumn) ? string.Empty : ((string)(this[this.tableCsv._Custom_Field_1___ValueColumn])); }
                set { this[this.tableCsv._Custom_Field_1___ValueColumn] = value; }
            }

            public string _Custom_Field_2___Type {
                get { return this.IsNull(this.tableCsv._Custom_Field_2___TypeColumn) ? string.Empty : ((string)(this[this.tableCsv._Custom_Field_2___TypeColumn])); }
                set { this[this.tableCsv._Custom_Field_2___TypeColumn] = value; }
            }

            /// <summary>
            /// Last of the 23 columns. Like all the others it is a string, and it reads as empty
            /// when unset.
            /// </summary>
            public string _Custom_Field_2___Value {
                get { return this.IsNull(this.tableCsv._Custom_Field_2___ValueColumn) ? string.Empty : ((string)(this[this.tableCsv._Custom_Field_2___ValueColumn])); }
                set { this[this.tableCsv._Custom_Field_2___ValueColumn] = value; }
            }
        }
    }
}

namespace AgendaSync.DataSetDatiTableAdapters {

    /// <summary>
    /// PAZIENTI: tutti, per codice, per nome (40 caratteri) e per codice e nome.
    /// </summary>
    public partial class pazientiTableAdapter : OdbcTableAdapter {

        /// <summary>
        /// Every adapter here takes ConnectionStringDati from the application settings. All of them
        /// therefore read and write the same ODBC data source, and changing that setting redirects
        /// all four.
        /// </summary>
        protected override string ConnectionString { get { return global::AgendaSync.Properties.Settings.Default.ConnectionStringDati; } }

        /// <summary>
        /// The position in this array is the command index that the methods below pass to Riempi: 0
        /// is the full SELECT, 1 filters by db_code, 2 by db_panome, 3 by both. ODBC binds the ?
        /// placeholders by position, so each Parametro list must follow the order of the ? marks in
        /// its text.
        /// </summary>
        protected override OdbcCommand[] InitCommandCollection() {
            return new OdbcCommand[] {
                this.Comando("SELECT db_code, db_panome, db_patelef, db_pacellu, db_paultel, db_paulte1, db_paulte2, db_paulte3, db_paindir, db_pacitta, db_pacap, db_paprovi, db_padanas, db_paemail, db_note FROM pazienti"),
                this.Comando("SELECT db_code, db_panome, db_patelef, db_pacellu, db_paultel, db_paulte1, db_paulte2, db_paulte3, db_paindir, db_pacitta, db_pacap, db_paprovi, db_padanas, db_paemail, db_note FROM pazienti WHERE db_code = ?", Parametro("db_code", OdbcType.VarChar)),
                this.Comando("SELECT db_code, db_panome, db_patelef, db_pacellu, db_paultel, db_paulte1, db_paulte2, db_paulte3, db_paindir, db_pacitta, db_pacap, db_paprovi, db_padanas, db_paemail, db_note FROM pazienti WHERE db_panome = ?", Parametro("db_panome", OdbcType.VarChar)),
                this.Comando("SELECT db_code, db_panome, db_patelef, db_pacellu, db_paultel, db_paulte1, db_paulte2, db_paulte3, db_paindir, db_pacitta, db_pacap, db_paprovi, db_padanas, db_paemail, db_note FROM pazienti WHERE db_code = ? AND db_panome = ?", Parametro("db_code", OdbcType.VarChar), Parametro("db_panome", OdbcType.VarChar)) };
        }

        /// <summary>
        /// Loads every patient into the caller's table with command 0, which has no WHERE. The
        /// SELECT lists fifteen columns and leaves out controllo, which stays DBNull.
        /// </summary>
        public virtual int Fill(DataSetDati.pazientiDataTable dataTable) {
            return this.Riempi(dataTable, 0);
        }

        /// <summary>
        /// Builds a new table that belongs to no DataSetDati, so its rows do not appear in
        /// DataSetDati.pazienti. The method returns that table whatever Riempi loads, so an unknown
        /// code gives zero rows, not null.
        /// </summary>
        public virtual DataSetDati.pazientiDataTable GetDataByCode(string db_code) {
            DataSetDati.pazientiDataTable dataTable = new DataSetDati.pazientiDataTable();
            this.Riempi(dataTable, 1, db_code);
            return dataTable;
        }

        /// <summary>
        /// Command 2 compares db_panome by equality. Several patients can share a name, so the
        /// table returned may hold more than one row.
        /// </summary>
        public virtual DataSetDati.pazientiDataTable GetDataByNome(string db_panome) {
            DataSetDati.pazientiDataTable dataTable = new DataSetDati.pazientiDataTable();
            this.Riempi(dataTable, 2, db_panome);
            return dataTable;
        }

        /// <summary>
        /// The arguments go code first, then name, matching the two ? marks of command 3 and its
        /// two parameters in that order. A row is returned only when both values match.
        /// </summary>
        public virtual DataSetDati.pazientiDataTable GetDataByNomeCodice(string db_code, string db_panome) {
            DataSetDati.pazientiDataTable dataTable = new DataSetDati.pazientiDataTable();
            this.Riempi(dataTable, 3, db_code, db_panome);
            return dataTable;
        }
    }

    /// <summary>
    /// PAZISYNC: salva le righe aggiunte, modificate e cancellate (chiave email, id_gruppo, db_code).
    /// </summary>
    public partial class pazisyncTableAdapter : OdbcTableAdapter {

        /// <summary>
        /// Same data source as the other adapters.
        /// </summary>
        protected override string ConnectionString { get { return global::AgendaSync.Properties.Settings.Default.ConnectionStringDati; } }

        /// <summary>
        /// Sets up only the write commands. InitCommandCollection returns an empty array, so this
        /// adapter has no SELECT.
        /// </summary>
        protected override void InitAdapter(OdbcDataAdapter adapter) {
            // Deleted rows keep only their Original version, so the three key parameters are built
            // with DataRowVersion.Original. The WHERE then matches the stored record by the key it
            // had when loaded.
            adapter.DeleteCommand = this.Comando("DELETE FROM pazisync WHERE email = ? AND id_gruppo = ? AND db_code = ?",
                Parametro("email", OdbcType.VarChar, DataRowVersion.Original),
                Parametro("id_gruppo", OdbcType.VarChar, DataRowVersion.Original),
                Parametro("db_code", OdbcType.VarChar, DataRowVersion.Original));
            // Seventeen values: the pazisync columns without resourceName and controllo, bound in
            // the order listed. db_padanas goes as OdbcType.DateTime and the rest as VarChar.
            adapter.InsertCommand = this.Comando("INSERT INTO pazisync (email, id_gruppo, db_code, db_panome, db_patelef, db_pacellu, db_paultel, db_paulte1, db_paulte2, db_paulte3, db_paindir, db_pacitta, db_pacap, db_paprovi, db_padanas, db_paemail, db_note) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)",
                Parametro("email", OdbcType.VarChar),
                Parametro("id_gruppo", OdbcType.VarChar),
                Parametro("db_code", OdbcType.VarChar),
                Parametro("db_panome", OdbcType.VarChar),
                Parametro("db_patelef", OdbcType.VarChar),
                Parametro("db_pacellu", OdbcType.VarChar),
                Parametro("db_paultel", OdbcType.VarChar),
                Parametro("db_paulte1", OdbcType.VarChar),
                Parametro("db_paulte2", OdbcType.VarChar),
                Parametro("db_paulte3", OdbcType.VarChar),
                Parametro("db_paindir", OdbcType.VarChar),
                Parametro("db_pacitta", OdbcType.VarChar),
                Parametro("db_pacap", OdbcType.VarChar),
                Parametro("db_paprovi", OdbcType.VarChar),
                Parametro("db_padanas", OdbcType.DateTime),
                Parametro("db_paemail", OdbcType.VarChar),
                Parametro("db_note", OdbcType.VarChar));
            // The first seventeen parameters take current values and the last three take the
            // Original key. A row whose db_code went from A1 to A2 runs SET db_code = 'A2' … WHERE
            // db_code = 'A1' and finds the stored record. If no record matches, zero rows are
            // affected, which a DataAdapter reports as DBConcurrencyException unless
            // ContinueUpdateOnError is set.
            adapter.UpdateCommand = this.Comando("UPDATE pazisync SET email = ?, id_gruppo = ?, db_code = ?, db_panome = ?, db_patelef = ?, db_pacellu = ?, db_paultel = ?, db_paulte1 = ?, db_paulte2 = ?, db_paulte3 = ?, db_paindir = ?, db_pacitta = ?, db_pacap = ?, db_paprovi = ?, db_padanas = ?, db_paemail = ?, db_note = ? WHERE email = ? AND id_gruppo = ? AND db_code = ?",
                Parametro("email", OdbcType.VarChar),
                Parametro("id_gruppo", OdbcType.VarChar),
                Parametro("db_code", OdbcType.VarChar),
                Parametro("db_panome", OdbcType.VarChar),
                Parametro("db_patelef", OdbcType.VarChar),
                Parametro("db_pacellu", OdbcType.VarChar),
                Parametro("db_paultel", OdbcType.VarChar),
                Parametro("db_paulte1", OdbcType.VarChar),
                Parametro("db_paulte2", OdbcType.VarChar),
                Parametro("db_paulte3", OdbcType.VarChar),
                Parametro("db_paindir", OdbcType.VarChar),
                Parametro("db_pacitta", OdbcType.VarChar),
                Parametro("db_pacap", OdbcType.VarChar),
                Parametro("db_paprovi", OdbcType.VarChar),
                Parametro("db_padanas", OdbcType.DateTime),
                Parametro("db_paemail", OdbcType.VarChar),
                Parametro("db_note", OdbcType.VarChar),
                Parametro("email", OdbcType.VarChar, DataRowVersion.Original),
                Parametro("id_gruppo", OdbcType.VarChar, DataRowVersion.Original),
                Parametro("db_code", OdbcType.VarChar, DataRowVersion.Original));
        }

        /// <summary>
        /// Empty: pazisync is only written here, never queried by index.
        /// </summary>
        protected override OdbcCommand[] InitCommandCollection() {
            return new OdbcCommand[] { };
        }
    }

    /// <summary>
    /// FORNSYNC: salva le righe aggiunte, modificate e cancellate (chiave email, id_gruppo, db_code).
    /// </summary>
    public partial class fornsyncTableAdapter : OdbcTableAdapter {

        /// <summary>
        /// Same connection setting as every adapter in this namespace.
        /// </summary>
        protected override string ConnectionString { get { return global::AgendaSync.Properties.Settings.Default.ConnectionStringDati; } }

        /// <summary>
        /// Write commands only, with the same key scheme as pazisyncTableAdapter.
        /// </summary>
        protected override void InitAdapter(OdbcDataAdapter adapter) {
            // Uses the Original key values, the only version a deleted row still holds.
            adapter.DeleteCommand = this.Comando("DELETE FROM fornsync WHERE email = ? AND id_gruppo = ? AND db_code = ?",
                Parametro("email", OdbcType.VarChar, DataRowVersion.Original),
                Parametro("id_gruppo", OdbcType.VarChar, DataRowVersion.Original),
                Parametro("db_code", OdbcType.VarChar, DataRowVersion.Original));
            // Sixteen values in the order of the column list: the two key columns and the fourteen
            // supplier columns, all VarChar. resourceName and controllo are not sent.
            adapter.InsertCommand = this.Comando("INSERT INTO fornsync (email, id_gruppo, db_code, db_fonome, db_focodfi, db_fopaiva, db_foindir, db_focitta, db_foprovi, db_focap, db_fotelef, db_fofax, db_focellu, db_note, db_foemail, db_fosito) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)",
                Parametro("email", OdbcType.VarChar),
                Parametro("id_gruppo", OdbcType.VarChar),
                Parametro("db_code", OdbcType.VarChar),
                Parametro("db_fonome", OdbcType.VarChar),
                Parametro("db_focodfi", OdbcType.VarChar),
                Parametro("db_fopaiva", OdbcType.VarChar),
                Parametro("db_foindir", OdbcType.VarChar),
                Parametro("db_focitta", OdbcType.VarChar),
                Parametro("db_foprovi", OdbcType.VarChar),
                Parametro("db_focap", OdbcType.VarChar),
                Parametro("db_fotelef", OdbcType.VarChar),
                Parametro("db_fofax", OdbcType.VarChar),
                Parametro("db_focellu", OdbcType.VarChar),
                Parametro("db_note", OdbcType.VarChar),
                Parametro("db_foemail", OdbcType.VarChar),
                Parametro("db_fosito", OdbcType.VarChar));
            // Sixteen SET values from the current version, then the three Original key values for
            // the WHERE. An edited key still finds the old record, and zero affected rows surface
            // as a concurrency error on update.
            adapter.UpdateCommand = this.Comando("UPDATE fornsync SET email = ?, id_gruppo = ?, db_code = ?, db_fonome = ?, db_focodfi = ?, db_fopaiva = ?, db_foindir = ?, db_focitta = ?, db_foprovi = ?, db_focap = ?, db_fotelef = ?, db_fofax = ?, db_focellu = ?, db_note = ?, db_foemail = ?, db_fosito = ? WHERE email = ? AND id_gruppo = ? AND db_code = ?",
                Parametro("email", OdbcType.VarChar),
                Parametro("id_gruppo", OdbcType.VarChar),
                Parametro("db_code", OdbcType.VarChar),
                Parametro("db_fonome", OdbcType.VarChar),
                Parametro("db_focodfi", OdbcType.VarChar),
                Parametro("db_fopaiva", OdbcType.VarChar),
                Parametro("db_foindir", OdbcType.VarChar),
                Parametro("db_focitta", OdbcType.VarChar),
                Parametro("db_foprovi", OdbcType.VarChar),
                Parametro("db_focap", OdbcType.VarChar),
                Parametro("db_fotelef", OdbcType.VarChar),
                Parametro("db_fofax", OdbcType.VarChar),
                Parametro("db_focellu", OdbcType.VarChar),
                Parametro("db_note", OdbcType.VarChar),
                Parametro("db_foemail", OdbcType.VarChar),
                Parametro("db_fosito", OdbcType.VarChar),
                Parametro("email", OdbcType.VarChar, DataRowVersion.Original),
                Parametro("id_gruppo", OdbcType.VarChar, DataRowVersion.Original),
                Parametro("db_code", OdbcType.VarChar, DataRowVersion.Original));
        }

        /// <summary>
        /// No query commands, so nothing is read from fornsync through this adapter.
        /// </summary>
        protected override OdbcCommand[] InitCommandCollection() {
            return new OdbcCommand[] { };
        }
    }

    /// <summary>
    /// PREVENT: le prestazioni di un appuntamento.
    /// </summary>
    public partial class preventTableAdapter : OdbcTableAdapter {

        /// <summary>
        /// Reads from the same data source as the patient and sync adapters.
        /// </summary>
        protected override string ConnectionString { get { return global::AgendaSync.Properties.Settings.Default.ConnectionStringDati; } }

        /// <summary>
        /// The single command, index 0, selects every column of the services for one db_apxxcod.
        /// preventDataTable declares only db_proncod.
        /// </summary>
        protected override OdbcCommand[] InitCommandCollection() {
            return new OdbcCommand[] {
                this.Comando("SELECT * FROM prevent WHERE db_apxxcod = ?", Parametro("db_apxxcod", OdbcType.VarChar)) };
        }

        /// <summary>
        /// Runs command 0 with the appointment code bound to its one ? placeholder, loading into
        /// the table the caller passes.
        /// </summary>
        public virtual int FillByApXxcod(DataSetDati.preventDataTable dataTable, string db_apxxcod) {
            return this.Riempi(dataTable, 0, db_apxxcod);
        }
    }
}
