// Typed DataSet scritto a mano nella forma del designer, con le sole parti usate dal programma.

using System;
using System.ComponentModel;
using System.Data;

namespace AgendaSync {

    /// <summary>
    /// Configurazione del programma, salvata in XML in Program.fileConfig.
    /// </summary>
    public partial class DataSetConfig : DataSet {

        /// <summary>
        /// Created once in InitClass and never reassigned. The Impostazioni property therefore
        /// hands out the same table for the life of the DataSet; the field is null only until the
        /// constructor has run InitClass.
        /// </summary>
        private ImpostazioniDataTable tableImpostazioni;

        /// <summary>
        /// Same lifetime as tableImpostazioni: set once by InitClass and returned unchanged by the
        /// Utenti property.
        /// </summary>
        private UtentiDataTable tableUtenti;

        /// <summary>
        /// Same lifetime as the other table fields: set once by InitClass and returned unchanged by
        /// the MapStudi property.
        /// </summary>
        private MapStudiDataTable tableMapStudi;

        /// <summary>
        /// The constructor is the only place that builds the schema. Once it returns, all three
        /// tables and their columns exist, so the typed properties and row accessors can be used at
        /// once, before any data is read in.
        /// </summary>
        public DataSetConfig() {
            // BeginInit and EndInit are the DataSet's ISupportInitialize pair. They bracket
            // InitClass so the whole schema is set up as one initialization step.
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }

        /// <summary>
        /// Hidden from the property grid, and the designer attribute asks for the table's contents
        /// rather than the reference to be serialized. It returns the instance built in InitClass
        /// on every call, so callers may keep the reference.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ImpostazioniDataTable Impostazioni { get { return this.tableImpostazioni; } }

        /// <summary>
        /// Typed entry point to the Utenti table. Like the other two properties, it returns the
        /// same instance on every call.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public UtentiDataTable Utenti { get { return this.tableUtenti; } }

        /// <summary>
        /// Typed entry point to the MapStudi table, the last one created in InitClass.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public MapStudiDataTable MapStudi { get { return this.tableMapStudi; } }

        /// <summary>
        /// Sets the DataSet-level names and options first, then creates and registers the three
        /// tables. Each table builds its own columns in its own constructor, so no columns are
        /// touched here.
        /// </summary>
        private void InitClass() {
            // DataSetName becomes the root element name when the DataSet is written as XML, and
            // Namespace becomes its XML namespace. Changing either one changes the shape of the
            // saved configuration.
            this.DataSetName = "DataSetConfig";
            this.Prefix = "";
            this.Namespace = "http://tempuri.org/DataSetConfig.xsd";
            // With EnforceConstraints on, any constraint a table carries is checked as rows are
            // added or changed, and a violation throws instead of being accepted.
            this.EnforceConstraints = true;
            // IncludeSchema keeps the schema inside the DataSet's serialized form. This concerns
            // serialization through the DataSet's serialization interface; WriteXml has its own
            // XmlWriteMode.
            this.SchemaSerializationMode = SchemaSerializationMode.IncludeSchema;
            // Each table is stored in its field before it is added, so the typed property and
            // base.Tables refer to one instance. The add order fixes the order of Tables, and
            // Tables.Add throws if a table with the same name is already present.
            this.tableImpostazioni = new ImpostazioniDataTable();
            base.Tables.Add(this.tableImpostazioni);
            this.tableUtenti = new UtentiDataTable();
            base.Tables.Add(this.tableUtenti);
            this.tableMapStudi = new MapStudiDataTable();
            base.Tables.Add(this.tableMapStudi);
        }

        /// <summary>
        /// Le impostazioni, una sola riga.
        /// </summary>
        public partial class ImpostazioniDataTable : TypedTableBase<ImpostazioniRow> {
            /// <summary>
            /// One field per column, filled in InitClass. ImpostazioniRow reads them through the
            /// public Column properties to index its values.
            /// </summary>
            private DataColumn columnpercorso;
            private DataColumn columnpercorsolocale;
            private DataColumn columnprimoavvio;
            private DataColumn columnautostart;
            private DataColumn columnminimizza;
            private DataColumn columnridotto;
            private DataColumn columnsecondi;
            private DataColumn columnciclicalendar;
            private DataColumn columnultimosync;
            private DataColumn columnstorico;
            private DataColumn columncancellarx;
            private DataColumn columnpackappucale;
            private DataColumn columncancellavecchigoogle;
            private DataColumn columndebug;
            private DataColumn columnnotecontatti;
            private DataColumn columnultimoesporta;
            private DataColumn columnescludinonincura;
            private DataColumn columnautocontatti;
            private DataColumn columnnoteappunta;
            private DataColumn columnavvisasecancello;
            private DataColumn columnignoralistaattesa;
            private DataColumn columnimportapazienti;
            private DataColumn columnduplicaappu;
            private DataColumn columngestconfermati;
            private DataColumn columncalendarfuturi;
            private DataColumn columninvitipazienti;
            private DataColumn columnbloccaaggiodb;
            private DataColumn columnnoncancellare;
            private DataColumn columndbsqlite;
            private DataColumn columnesportaprestazioni;
            private DataColumn columnlocalappdata;

            /// <summary>
            /// TableName is set before InitClass, so the table already has its final name while
            /// columns are added. This name is how DataSetConfig.Tables finds the table, and it is
            /// the element name of each row in XML.
            /// </summary>
            public ImpostazioniDataTable() {
                this.TableName = "Impostazioni";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            /// <summary>
            /// These accessors return the DataColumn objects built in InitClass. The row class
            /// indexes values through them instead of looking columns up by name.
            /// </summary>
            public DataColumn percorsoColumn { get { return this.columnpercorso; } }
            public DataColumn percorsolocaleColumn { get { return this.columnpercorsolocale; } }
            public DataColumn primoavvioColumn { get { return this.columnprimoavvio; } }
            public DataColumn autostartColumn { get { return this.columnautostart; } }
            public DataColumn minimizzaColumn { get { return this.columnminimizza; } }
            public DataColumn ridottoColumn { get { return this.columnridotto; } }
            public DataColumn secondiColumn { get { return this.columnsecondi; } }
            public DataColumn ciclicalendarColumn { get { return this.columnciclicalendar; } }
            public DataColumn ultimosyncColumn { get { return this.columnultimosync; } }
            public DataColumn storicoColumn { get { return this.columnstorico; } }
            public DataColumn cancellarxColumn { get { return this.columncancellarx; } }
            public DataColumn packappucaleColumn { get { return this.columnpackappucale; } }
            public DataColumn cancellavecchigoogleColumn { get { return this.columncancellavecchigoogle; } }
            public DataColumn debugColumn { get { return this.columndebug; } }
            public DataColumn notecontattiColumn { get { return this.columnnotecontatti; } }
            public DataColumn ultimoesportaColumn { get { return this.columnultimoesporta; } }
            public DataColumn escludinonincuraColumn { get { return this.columnescludinonincura; } }
            public DataColumn autocontattiColumn { get { return this.columnautocontatti; } }
            public DataColumn noteappuntaColumn { get { return this.columnnoteappunta; } }
            public DataColumn avvisasecancelloColumn { get { return this.columnavvisasecancello; } }
            public DataColumn ignoralistaattesaColumn { get { return this.columnignoralistaattesa; } }
            public DataColumn importapazientiColumn { get { return this.columnimportapazienti; } }
            public DataColumn duplicaappuColumn { get { return this.columnduplicaappu; } }
            public DataColumn gestconfermatiColumn { get { return this.columngestconfermati; } }
            public DataColumn calendarfuturiColumn { get { return this.columncalendarfuturi; } }
            public DataColumn invitipazientiColumn { get { return this.columninvitipazienti; } }
            public DataColumn bloccaaggiodbColumn { get { return this.columnbloccaaggiodb; } }
            public DataColumn noncancellareColumn { get { return this.columnnoncancellare; } }
            public DataColumn dbsqliteColumn { get { return this.columndbsqlite; } }
            public DataColumn esportaprestazioniColumn { get { return this.columnesportaprestazioni; } }
            public DataColumn localappdataColumn { get { return this.columnlocalappdata; } }

            /// <summary>
            /// Row count of the table. It is 0 until a row has been added, and reading this[0] at
            /// that point throws.
            /// </summary>
            public int Count { get { return this.Rows.Count; } }

            /// <summary>
            /// Casts the untyped row to ImpostazioniRow; the cast holds because NewRowFromBuilder
            /// creates only that type. An index outside 0 to Count-1 makes the Rows collection
            /// throw IndexOutOfRangeException.
            /// </summary>
            public ImpostazioniRow this[int index] { get { return ((ImpostazioniRow)(this.Rows[index])); } }

            /// <summary>
            /// Expects a row made by NewImpostazioniRow. Rows.Add throws if the row already belongs
            /// to this table or to another one.
            /// </summary>
            public void AddImpostazioniRow(ImpostazioniRow row) {
                this.Rows.Add(row);
            }

            /// <summary>
            /// NewRow builds a detached row with this table's columns, going through
            /// NewRowFromBuilder. The row is not in the table until AddImpostazioniRow is called,
            /// and since no column here has a DefaultValue, every field starts as DBNull.
            /// </summary>
            public ImpostazioniRow NewImpostazioniRow() {
                return ((ImpostazioniRow)(this.NewRow()));
            }

            /// <summary>
            /// Every column is added as MappingType.Element, so in XML each value is a child
            /// element named after its column. The order of Columns.Add sets the column ordinals
            /// and the element order, and unlike in the Utenti table no column here gets a
            /// DefaultValue.
            /// </summary>
            private void InitClass() {
                // The two string columns come first. Their getters map DBNull to string.Empty, so
                // an unset value reads as an empty string and never throws.
                this.columnpercorso = new DataColumn("percorso", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnpercorso);
                this.columnpercorsolocale = new DataColumn("percorsolocale", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnpercorsolocale);
                this.columnprimoavvio = new DataColumn("primoavvio", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columnprimoavvio);
                this.columnautostart = new DataColumn("autostart", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columnautostart);
                this.columnminimizza = new DataColumn("minimizza", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columnminimizza);
                this.columnridotto = new DataColumn("ridotto", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columnridotto);
                // secondi and ciclicalendar are int columns and, like the two DateTime columns,
                // are value types. Reading them while they hold DBNull throws through Valore
                // instead of yielding 0 or DateTime.MinValue.
                this.columnsecondi = new DataColumn("secondi", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnsecondi);
                this.columnciclicalendar = new DataColumn("ciclicalendar", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnciclicalendar);
                // DateTimeMode is left at its default, UnspecifiedLocal, which governs how this
                // timestamp is written to XML and read back.
                this.columnultimosync = new DataColumn("ultimosync", typeof(DateTime), null, MappingType.Element);
                base.Columns.Add(this.columnultimosync);
                this.columnstorico = new DataColumn("storico", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columnstorico);
                this.columncancellarx = new DataColumn("cancellarx", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columncancellarx);
                this.columnpackappucale = new DataColumn("packappucale", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columnpackappucale);
                this.columncancellavecchigoogle = new DataColumn("cancellavecchigoogle", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columncancellavecchigoogle);
                this.columndebug = new DataColumn("debug", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columndebug);
                this.columnnotecontatti = new DataColumn("notecontatti", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columnnotecontatti);
                this.columnultimoesporta = new DataColumn("ultimoesporta", typeof(DateTime), null, MappingType.Element);
                base.Columns.Add(this.columnultimoesporta);
                this.columnescludinonincura = new DataColumn("escludinonincura", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columnescludinonincura);
                this.columnautocontatti = new DataColumn("autocontatti", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columnautocontatti);
                this.columnnoteappunta = new DataColumn("noteappunta", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columnnoteappunta);
                this.columnavvisasecancello = new DataColumn("avvisasecancello", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columnavvisasecancello);
                this.columnignoralistaattesa = new DataColumn("ignoralistaattesa", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columnignoralistaattesa);
                this.columnimportapazienti = new DataColumn("importapazienti", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columnimportapazienti);
                this.columnduplicaappu = new DataColumn("duplicaappu", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columnduplicaappu);
                this.columngestconfermati = new DataColumn("gestconfermati", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columngestconfermati);
                this.columncalendarfuturi = new DataColumn("calendarfuturi", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columncalendarfuturi);
                this.columninvitipazienti = new DataColumn("invitipazienti", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columninvitipazienti);
                this.columnbloccaaggiodb = new DataColumn("bloccaaggiodb", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columnbloccaaggiodb);
                this.columnnoncancellare = new DataColumn("noncancellare", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columnnoncancellare);
                this.columndbsqlite = new DataColumn("dbsqlite", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columndbsqlite);
                this.columnesportaprestazioni = new DataColumn("esportaprestazioni", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columnesportaprestazioni);
                this.columnlocalappdata = new DataColumn("localappdata", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columnlocalappdata);
            }

            /// <summary>
            /// DataTable calls this whenever it materializes a row, both through NewRow and while
            /// loading data. Every row of this table is therefore an ImpostazioniRow, which is what
            /// lets the casts in the indexer and in NewImpostazioniRow succeed.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new ImpostazioniRow(builder);
            }

            /// <summary>
            /// Reports the same row type that NewRowFromBuilder creates. The two overrides must
            /// name the same class, or the declared row type and the actual rows would disagree.
            /// </summary>
            protected override Type GetRowType() {
                return typeof(ImpostazioniRow);
            }
        }

        public partial class ImpostazioniRow : DataRow {

            /// <summary>
            /// Cached typed parent table, set once when the row is built. Every getter and setter
            /// uses it to reach its DataColumn without casting Table each time.
            /// </summary>
            private ImpostazioniDataTable tableImpostazioni;

            /// <summary>
            /// Internal, so rows come from the table's NewRowFromBuilder and cannot be constructed
            /// outside this assembly.
            /// </summary>
            internal ImpostazioniRow(DataRowBuilder rb) :
                    base(rb) {
                // The cast succeeds because only ImpostazioniDataTable.NewRowFromBuilder creates
                // this row type.
                this.tableImpostazioni = ((ImpostazioniDataTable)(this.Table));
            }

            /// <summary>
            /// Shared guard for the bool, int and DateTime getters. DBNull cannot be unboxed to
            /// those types, so this throws StrongTypingException naming the column rather than
            /// letting an InvalidCastException surface. Example: on a row from NewImpostazioniRow,
            /// reading debug throws with "The value for column 'debug' in table 'Impostazioni' is
            /// DBNull."
            /// </summary>
            private object Valore(DataColumn colonna) {
                if (this.IsNull(colonna)) {
                    throw new StrongTypingException("The value for column '" + colonna.ColumnName + "' in table 'Impostazioni' is DBNull.", null);
                }
                // Returns the boxed value as stored. The caller's cast must match the column type
                // declared in InitClass, or it throws InvalidCastException.
                return this[colonna];
            }

            /// <summary>
            /// Unlike the value-type properties, this never throws: DBNull comes back as
            /// string.Empty, so an unset value and an empty string read the same. A caller who
            /// needs to tell them apart must call IsNull on percorsoColumn.
            /// </summary>
            public string percorso {
                get { return this.IsNull(this.tableImpostazioni.percorsoColumn) ? string.Empty : ((string)(this[this.tableImpostazioni.percorsoColumn])); }
                set { this[this.tableImpostazioni.percorsoColumn] = value; }
            }

            public string percorsolocale {
                get { return this.IsNull(this.tableImpostazioni.percorsolocaleColumn) ? string.Empty : ((string)(this[this.tableImpostazioni.percorsolocaleColumn])); }
                set { this[this.tableImpostazioni.percorsolocaleColumn] = value; }
            }

            /// <summary>
            /// Like every bool, int and DateTime property of this row, it throws
            /// StrongTypingException while the column holds DBNull. Before reading a row that may
            /// not have been filled, guard with IsNull on the matching column, or with an Is...Null
            /// method where one exists.
            /// </summary>
            public bool primoavvio {
                get { return ((bool)(this.Valore(this.tableImpostazioni.primoavvioColumn))); }
                // Setters store the value straight into the column. The value's type already
                // matches the column type, so no conversion takes place.
                set { this[this.tableImpostazioni.primoavvioColumn] = value; }
            }

            public bool autostart {
                get { return ((bool)(this.Valore(this.tableImpostazioni.autostartColumn))); }
                set { this[this.tableImpostazioni.autostartColumn] = value; }
            }

            public bool minimizza {
                get { return ((bool)(this.Valore(this.tableImpostazioni.minimizzaColumn))); }
                set { this[this.tableImpostazioni.minimizzaColumn] = value; }
            }

            public bool ridotto {
                get { return ((bool)(this.Valore(this.tableImpostazioni.ridottoColumn))); }
                set { this[this.tableImpostazioni.ridottoColumn] = value; }
            }

            /// <summary>
            /// A DBNull value throws rather than defaulting to zero, as with ciclicalendar below.
            /// Because the column has no DefaultValue, a row read from data that lacks this element
            /// fails here on first access.
            /// </summary>
            public int secondi {
                get { return ((int)(this.Valore(this.tableImpostazioni.secondiColumn))); }
                set { this[this.tableImpostazioni.secondiColumn] = value; }
            }

            public int ciclicalendar {
                get { return ((int)(this.Valore(this.tableImpostazioni.ciclicalendarColumn))); }
                set { this[this.tableImpostazioni.ciclicalendarColumn] = value; }
            }

            /// <summary>
            /// A DateTime read through Valore, so an unset value throws. Callers that may meet an
            /// unset value check IsultimosyncNull first.
            /// </summary>
            public DateTime ultimosync {
                get { return ((DateTime)(this.Valore(this.tableImpostazioni.ultimosyncColumn))); }
                set { this[this.tableImpostazioni.ultimosyncColumn] = value; }
            }

            public bool storico {
                get { return ((bool)(this.Valore(this.tableImpostazioni.storicoColumn))); }
                set { this[this.tableImpostazioni.storicoColumn] = value; }
            }

            public bool cancellarx {
                get { return ((bool)(this.Valore(this.tableImpostazioni.cancellarxColumn))); }
                set { this[this.tableImpostazioni.cancellarxColumn] = value; }
            }

            public bool packappucale {
                get { return ((bool)(this.Valore(this.tableImpostazioni.packappucaleColumn))); }
                set { this[this.tableImpostazioni.packappucaleColumn] = value; }
            }

            public bool cancellavecchigoogle {
                get { return ((bool)(this.Valore(this.tableImpostazioni.cancellavecchigoogleColumn))); }
                set { this[this.tableImpostazioni.cancellavecchigoogleColumn] = value; }
            }

            public bool debug {
                get { return ((bool)(this.Valore(this.tableImpostazioni.debugColumn))); }
                set { this[this.tableImpostazioni.debugColumn] = value; }
            }

            public bool notecontatti {
                get { return ((bool)(this.Valore(this.tableImpostazioni.notecontattiColumn))); }
                set { this[this.tableImpostazioni.notecontattiColumn] = value; }
            }

            /// <summary>
            /// Same rule as ultimosync: check IsultimoesportaNull before reading when no value may
            /// have been stored yet.
            /// </summary>
            public DateTime ultimoesporta {
                get { return ((DateTime)(this.Valore(this.tableImpostazioni.ultimoesportaColumn))); }
                set { this[this.tableImpostazioni.ultimoesportaColumn] = value; }
            }

            public bool escludinonincura {
                get { return ((bool)(this.Valore(this.tableImpostazioni.escludinonincuraColumn))); }
                set { this[this.tableImpostazioni.escludinonincuraColumn] = value; }
            }

            public bool autocontatti {
                get { return ((bool)(this.Valore(this.tableImpostazioni.autocontattiColumn))); }
                set { this[this.tableImpostazioni.autocontattiColumn] = value; }
            }

            public bool noteappunta {
                get { return ((bool)(this.Valore(this.tableImpostazioni.noteappuntaColumn))); }
                set { this[this.tableImpostazioni.noteappuntaColumn] = value; }
            }

            public bool avvisasecancello {
                get { return ((bool)(this.Valore(this.tableImpostazioni.avvisasecancelloColumn))); }
                set { this[this.tableImpostazioni.avvisasecancelloColumn] = value; }
            }

            public bool ignoralistaattesa {
                get { return ((bool)(this.Valore(this.tableImpostazioni.ignoralistaattesaColumn))); }
                set { this[this.tableImpostazioni.ignoralistaattesaColumn] = value; }
            }

            public bool importapazienti {
                get { return ((bool)(this.Valore(this.tableImpostazioni.importapazientiColumn))); }
                set { this[this.tableImpostazioni.importapazientiColumn] = value; }
            }

            public bool duplicaappu {
                get { return ((bool)(this.Valore(this.tableImpostazioni.duplicaappuColumn))); }
                set { this[this.tableImpostazioni.duplicaappuColumn] = value; }
            }

            public bool gestconfermati {
                get { return ((bool)(this.Valore(this.tableImpostazioni.gestconfermatiColumn))); }
                set { this[this.tableImpostazioni.gestconfermatiColumn] = value; }
            }

            public bool calendarfuturi {
                get { return ((bool)(this.Valore(this.tableImpostazioni.calendarfuturiColumn))); }
                set { this[this.tableImpostazioni.calendarfuturiColumn] = value; }
            }

            public bool invitipazienti {
                get { return ((bool)(this.Valore(this.tableImpostazioni.invitipazientiColumn))); }
                set { this[this.tableImpostazioni.invitipazientiColumn] = value; }
            }

            public bool bloccaaggiodb {
                get { return ((bool)(this.Valore(this.tableImpostazioni.bloccaaggiodbColumn))); }
                set { this[this.tableImpostazioni.bloccaaggiodbColumn] = value; }
            }

            public bool noncancellare {
                get { return ((bool)(this.Valore(this.tableImpostazioni.noncancellareColumn))); }
                set { this[this.tableImpostazioni.noncancellareColumn] = value; }
            }

            public bool dbsqlite {
                get { return ((bool)(this.Valore(this.tableImpostazioni.dbsqliteColumn))); }
                set { this[this.tableImpostazioni.dbsqliteColumn] = value; }
            }

            public bool esportaprestazioni {
                get { return ((bool)(this.Valore(this.tableImpostazioni.esportaprestazioniColumn))); }
                set { this[this.tableImpostazioni.esportaprestazioniColumn] = value; }
            }

            public bool localappdata {
                get { return ((bool)(this.Valore(this.tableImpostazioni.localappdataColumn))); }
                set { this[this.tableImpostazioni.localappdataColumn] = value; }
            }

            /// <summary>
            /// The helpers below cover ultimosync and every column after it in the table. Each
            /// calls IsNull on the cached column, letting a caller avoid the StrongTypingException
            /// from the matching getter. Example: on a fresh row, IsultimosyncNull() returns true,
            /// while reading ultimosync throws.
            /// </summary>
            public bool IsultimosyncNull() {
                return this.IsNull(this.tableImpostazioni.ultimosyncColumn);
            }

            public bool IsstoricoNull() {
                return this.IsNull(this.tableImpostazioni.storicoColumn);
            }

            public bool IscancellarxNull() {
                return this.IsNull(this.tableImpostazioni.cancellarxColumn);
            }

            public bool IspackappucaleNull() {
                return this.IsNull(this.tableImpostazioni.packappucaleColumn);
            }

            public bool IscancellavecchigoogleNull() {
                return this.IsNull(this.tableImpostazioni.cancellavecchigoogleColumn);
            }

            public bool IsdebugNull() {
                return this.IsNull(this.tableImpostazioni.debugColumn);
            }

            public bool IsnotecontattiNull() {
                return this.IsNull(this.tableImpostazioni.notecontattiColumn);
            }

            public bool IsultimoesportaNull() {
                return this.IsNull(this.tableImpostazioni.ultimoesportaColumn);
            }

            public bool IsescludinonincuraNull() {
                return this.IsNull(this.tableImpostazioni.escludinonincuraColumn);
            }

            public bool IsautocontattiNull() {
                return this.IsNull(this.tableImpostazioni.autocontattiColumn);
            }

            public bool IsnoteappuntaNull() {
                return this.IsNull(this.tableImpostazioni.noteappuntaColumn);
            }

            public bool IsavvisasecancelloNull() {
                return this.IsNull(this.tableImpostazioni.avvisasecancelloColumn);
            }

            public bool IsignoralistaattesaNull() {
                return this.IsNull(this.tableImpostazioni.ignoralistaattesaColumn);
            }

            public bool IsimportapazientiNull() {
                return this.IsNull(this.tableImpostazioni.importapazientiColumn);
            }

            public bool IsduplicaappuNull() {
                return this.IsNull(this.tableImpostazioni.duplicaappuColumn);
            }

            public bool IsgestconfermatiNull() {
                return this.IsNull(this.tableImpostazioni.gestconfermatiColumn);
            }

            public bool IscalendarfuturiNull() {
                return this.IsNull(this.tableImpostazioni.calendarfuturiColumn);
            }

            public bool IsinvitipazientiNull() {
                return this.IsNull(this.tableImpostazioni.invitipazientiColumn);
            }

            public bool IsbloccaaggiodbNull() {
                return this.IsNull(this.tableImpostazioni.bloccaaggiodbColumn);
            }

            public bool IsnoncancellareNull() {
                return this.IsNull(this.tableImpostazioni.noncancellareColumn);
            }

            public bool IsdbsqliteNull() {
                return this.IsNull(this.tableImpostazioni.dbsqliteColumn);
            }

            public bool IsesportaprestazioniNull() {
                return this.IsNull(this.tableImpostazioni.esportaprestazioniColumn);
            }

            /// <summary>
            /// Last helper. Once localappdata has been set to false it returns false, because false
            /// is a stored value and not DBNull.
            /// </summary>
            public bool IslocalappdataNull() {
                return this.IsNull(this.tableImpostazioni.localappdataColumn);
            }
        }

        /// <summary>
        /// Gli account Google: un calendario per medico e un gruppo contatti.
        /// </summary>
        public partial class UtentiDataTable : TypedTableBase<UtentiRow> {
            /// <summary>
            /// One field per column, set in InitClass. Each of the nine bool columns also receives
            /// a DefaultValue of false there.
            /// </summary>
            private DataColumn columnattivo;
            private DataColumn columnemail;
            private DataColumn columncalendario;
            private DataColumn columnidcalendario;
            private DataColumn columnmedico;
            private DataColumn columnstudio;
            private DataColumn columniniziali;
            private DataColumn columntelefono;
            private DataColumn columnultimosync;
            private DataColumn columncredenziali;
            private DataColumn columnesporta;
            private DataColumn columnesppazienti;
            private DataColumn columnespfornitori;
            private DataColumn columnesprubrica;
            private DataColumn columnidgruppo;
            private DataColumn columngruppo;
            private DataColumn columnaltrasede;
            private DataColumn columnnomesede;
            private DataColumn columnappucalecount;

            /// <summary>
            /// Same construction as ImpostazioniDataTable: the name is set first, then the columns
            /// are built inside BeginInit and EndInit.
            /// </summary>
            public UtentiDataTable() {
                this.TableName = "Utenti";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            /// <summary>
            /// Column accessors used by UtentiRow. Each returns the instance created in InitClass.
            /// </summary>
            public DataColumn attivoColumn { get { return this.columnattivo; } }
            public DataColumn emailColumn { get { return this.columnemail; } }
            public DataColumn calendarioColumn { get { return this.columncalendario; } }
            public DataColumn idcalendarioColumn { get { return this.columnidcalendario; } }
            public DataColumn medicoColumn { get { return this.columnmedico; } }
            public DataColumn studioColumn { get { return this.columnstudio; } }
            public DataColumn inizialiColumn { get { return this.columniniziali; } }
            public DataColumn telefonoColumn { get { return this.columntelefono; } }
            public DataColumn ultimosyncColumn { get { return this.columnultimosync; } }
            public DataColumn credenzialiColumn { get { return this.columncredenziali; } }
            public DataColumn esportaColumn { get { return this.columnesporta; } }
            public DataColumn esppazientiColumn { get { return this.columnesppazienti; } }
            public DataColumn espfornitoriColumn { get { return this.columnespfornitori; } }
            public DataColumn esprubricaColumn { get { return this.columnesprubrica; } }
            public DataColumn idgruppoColumn { get { return this.columnidgruppo; } }
            public DataColumn gruppoColumn { get { return this.columngruppo; } }
            public DataColumn altrasedeColumn { get { return this.columnaltrasede; } }
            public DataColumn nomesedeColumn { get { return this.columnnomesede; } }
            public DataColumn appucalecountColumn { get { return this.columnappucalecount; } }

            /// <summary>
            /// Number of account rows. It may be 0, and this[0] then throws.
            /// </summary>
            public int Count { get { return this.Rows.Count; } }

            /// <summary>
            /// The cast holds for the same reason as in ImpostazioniDataTable: NewRowFromBuilder
            /// creates only UtentiRow.
            /// </summary>
            public UtentiRow this[int index] { get { return ((UtentiRow)(this.Rows[index])); } }

            /// <summary>
            /// Rows.Add throws if the row already belongs to a table. Rows taken from NewUtentiRow
            /// carry the column defaults.
            /// </summary>
            public void AddUtentiRow(UtentiRow row) {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Returns a new detached row in which every bool column already holds false from its
            /// DefaultValue, while the string, int and DateTime columns start as DBNull.
            /// </summary>
            public UtentiRow NewUtentiRow() {
                return ((UtentiRow)(this.NewRow()));
            }

            /// <summary>
            /// Columns are created and added first, and their defaults are assigned afterwards. A
            /// DefaultValue applies to rows created after it is set, so all of them are in place
            /// before any row of this table exists.
            /// </summary>
            private void InitClass() {
                this.columnattivo = new DataColumn("attivo", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columnattivo);
                this.columnemail = new DataColumn("email", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnemail);
                this.columncalendario = new DataColumn("calendario", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columncalendario);
                this.columnidcalendario = new DataColumn("idcalendario", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnidcalendario);
                // medico and studio are int columns with no default, so their getters throw until
                // a value is assigned.
                this.columnmedico = new DataColumn("medico", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnmedico);
                this.columnstudio = new DataColumn("studio", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnstudio);
                this.columniniziali = new DataColumn("iniziali", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columniniziali);
                this.columntelefono = new DataColumn("telefono", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columntelefono);
                // This ultimosync is stored separately for each account row and is distinct from
                // the column of the same name in Impostazioni.
                this.columnultimosync = new DataColumn("ultimosync", typeof(DateTime), null, MappingType.Element);
                base.Columns.Add(this.columnultimosync);
                this.columncredenziali = new DataColumn("credenziali", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columncredenziali);
                this.columnesporta = new DataColumn("esporta", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columnesporta);
                this.columnesppazienti = new DataColumn("esppazienti", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columnesppazienti);
                this.columnespfornitori = new DataColumn("espfornitori", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columnespfornitori);
                this.columnesprubrica = new DataColumn("esprubrica", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columnesprubrica);
                this.columnidgruppo = new DataColumn("idgruppo", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnidgruppo);
                this.columngruppo = new DataColumn("gruppo", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columngruppo);
                this.columnaltrasede = new DataColumn("altrasede", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columnaltrasede);
                this.columnnomesede = new DataColumn("nomesede", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnnomesede);
                // appucalecount is an int with no default. Read it only after IsappucalecountNull
                // returns false or after a value has been set.
                this.columnappucalecount = new DataColumn("appucalecount", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnappucalecount);
                // Because every bool column defaults to false, all bool getters on a new row
                // return false instead of throwing, while medico, studio, ultimosync and
                // appucalecount still throw. Example: NewUtentiRow().attivo returns false, but
                // NewUtentiRow().medico throws StrongTypingException.
                this.columnattivo.DefaultValue = ((bool)(false));
                this.columniniziali.DefaultValue = ((bool)(false));
                this.columntelefono.DefaultValue = ((bool)(false));
                this.columnesporta.DefaultValue = ((bool)(false));
                this.columnesppazienti.DefaultValue = ((bool)(false));
                this.columnespfornitori.DefaultValue = ((bool)(false));
                this.columnesprubrica.DefaultValue = ((bool)(false));
                this.columnaltrasede.DefaultValue = ((bool)(false));
                this.columncredenziali.DefaultValue = ((bool)(false));
            }

            /// <summary>
            /// Makes NewRow and loaded data produce UtentiRow objects, which the indexer's cast
            /// relies on.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new UtentiRow(builder);
            }

            /// <summary>
            /// Must name the same class that NewRowFromBuilder creates.
            /// </summary>
            protected override Type GetRowType() {
                return typeof(UtentiRow);
            }
        }

        public partial class UtentiRow : DataRow {

            /// <summary>
            /// Cached parent table, set once in the constructor so the accessors can reach their
            /// columns directly.
            /// </summary>
            private UtentiDataTable tableUtenti;

            /// <summary>
            /// Only the table's NewRowFromBuilder creates these rows.
            /// </summary>
            internal UtentiRow(DataRowBuilder rb) :
                    base(rb) {
                this.tableUtenti = ((UtentiDataTable)(this.Table));
            }

            /// <summary>
            /// Same guard as ImpostazioniRow.Valore, but the message names the 'Utenti' table.
            /// Every int, bool and DateTime getter of this row goes through it.
            /// </summary>
            private object Valore(DataColumn colonna) {
                if (this.IsNull(colonna)) {
                    throw new StrongTypingException("The value for column '" + colonna.ColumnName + "' in table 'Utenti' is DBNull.", null);
                }
                return this[colonna];
            }

            /// <summary>
            /// Throws only when attivo holds DBNull, either because DBNull was stored explicitly or
            /// because the loaded data had no value. A row from NewUtentiRow holds false.
            /// </summary>
            public bool attivo {
                get { return ((bool)(this.Valore(this.tableUtenti.attivoColumn))); }
                set { this[this.tableUtenti.attivoColumn] = value; }
            }

            /// <summary>
            /// The string properties of this row (email, calendario, idcalendario, idgruppo, gruppo
            /// and nomesede) read DBNull as string.Empty and never throw.
            /// </summary>
            public string email {
                get { return this.IsNull(this.tableUtenti.emailColumn) ? string.Empty : ((string)(this[this.tableUtenti.emailColumn])); }
                set { this[this.tableUtenti.emailColumn] = value; }
            }

            public string calendario {
                get { return this.IsNull(this.tableUtenti.calendarioColumn) ? string.Empty : ((string)(this[this.tableUtenti.calendarioColumn])); }
                set { this[this.tableUtenti.calendarioColumn] = value; }
            }

            public string idcalendario {
                get { return this.IsNull(this.tableUtenti.idcalendarioColumn) ? string.Empty : ((string)(this[this.tableUtenti.idcalendarioColumn])); }
                set { this[this.tableUtenti.idcalendarioColumn] = value; }
            }

            /// <summary>
            /// An int read through Valore, so it throws while DBNull; medico has no default value
            /// to fall back on.
            /// </summary>
            public int medico {
                get { return ((int)(this.Valore(this.tableUtenti.medicoColumn))); }
                set { this[this.tableUtenti.medicoColumn] = value; }
            }

            public int studio {
                get { return ((int)(this.Valore(this.tableUtenti.studioColumn))); }
                set { this[this.tableUtenti.studioColumn] = value; }
            }

            public bool iniziali {
                get { return ((bool)(this.Valore(this.tableUtenti.inizialiColumn))); }
                set { this[this.tableUtenti.inizialiColumn] = value; }
            }

            public bool telefono {
                get { return ((bool)(this.Valore(this.tableUtenti.telefonoColumn))); }
                set { this[this.tableUtenti.telefonoColumn] = value; }
            }

            /// <summary>
            /// Throws while the column holds DBNull; use IsultimosyncNull as the check before
            /// reading.
            /// </summary>
            public DateTime ultimosync {
                get { return ((DateTime)(this.Valore(this.tableUtenti.ultimosyncColumn))); }
                set { this[this.tableUtenti.ultimosyncColumn] = value; }
            }

            public bool credenziali {
                get { return ((bool)(this.Valore(this.tableUtenti.credenzialiColumn))); }
                set { this[this.tableUtenti.credenzialiColumn] = value; }
            }

            public bool esporta {
                get { return ((bool)(this.Valore(this.tableUtenti.esportaColumn))); }
                set { this[this.tableUtenti.esportaColumn] = value; }
            }

            public bool esppazienti {
                get { return ((bool)(this.Valore(this.tableUtenti.esppazientiColumn))); }
                set { this[this.tableUtenti.esppazientiColumn] = value; }
            }

            public bool espfornitori {
                get { return ((bool)(this.Valore(this.tableUtenti.espfornitoriColumn))); }
                set { this[this.tableUtenti.espfornitoriColumn] = value; }
            }

            public bool esprubrica {
                get { return ((bool)(this.Valore(this.tableUtenti.esprubricaColumn))); }
                set { this[this.tableUtenti.esprubricaColumn] = value; }
            }

            /// <summary>
            /// Reads as an empty string when null. IsidgruppoNull is the means here to tell an
            /// unset value from an empty one.
            /// </summary>
            public string idgruppo {
                get { return this.IsNull(this.tableUtenti.idgruppoColumn) ? string.Empty : ((string)(this[this.tableUtenti.idgruppoColumn])); }
                set { this[this.tableUtenti.idgruppoColumn] = value; }
            }

            public string gruppo {
                get { return this.IsNull(this.tableUtenti.gruppoColumn) ? string.Empty : ((string)(this[this.tableUtenti.gruppoColumn])); }
                set { this[this.tableUtenti.gruppoColumn] = value; }
            }

            public bool altrasede {
                get { return ((bool)(this.Valore(this.tableUtenti.altrasedeColumn))); }
                set { this[this.tableUtenti.altrasedeColumn] = value; }
            }

            public string nomesede {
                get { return this.IsNull(this.tableUtenti.nomesedeColumn) ? string.Empty : ((string)(this[this.tableUtenti.nomesedeColumn])); }
                set { this[this.tableUtenti.nomesedeColumn] = value; }
            }

            public int appucalecount {
                get { return ((int)(this.Valore(this.tableUtenti.appucalecountColumn))); }
                set { this[this.tableUtenti.appucalecountColumn] = value; }
            }

            /// <summary>
            /// Because attivo defaults to false, this returns true only if DBNull was stored
            /// explicitly or came from loaded data.
            /// </summary>
            public bool IsattivoNull() {
                return this.IsNull(this.tableUtenti.attivoColumn);
            }

            public bool IsultimosyncNull() {
                return this.IsNull(this.tableUtenti.ultimosyncColumn);
            }

            public bool IsesportaNull() {
                return this.IsNull(this.tableUtenti.esportaColumn);
            }

            public bool IsesppazientiNull() {
                return this.IsNull(this.tableUtenti.esppazientiColumn);
            }

            public bool IsespfornitoriNull() {
                return this.IsNull(this.tableUtenti.espfornitoriColumn);
            }

            public bool IsesprubricaNull() {
                return this.IsNull(this.tableUtenti.esprubricaColumn);
            }

            /// <summary>
            /// Unlike most helpers, this checks a string column whose getter never throws. Its use
            /// is telling DBNull apart from an empty string.
            /// </summary>
            public bool IsidgruppoNull() {
                return this.IsNull(this.tableUtenti.idgruppoColumn);
            }

            public bool IsaltrasedeNull() {
                return this.IsNull(this.tableUtenti.altrasedeColumn);
            }

            /// <summary>
            /// Guards appucalecount, whose getter throws while the column holds DBNull because it
            /// has no default.
            /// </summary>
            public bool IsappucalecountNull() {
                return this.IsNull(this.tableUtenti.appucalecountColumn);
            }
        }

        /// <summary>
        /// Per ogni sede, lo studio di Calendar (StudioSorg) e quello dell'agenda (StudioDest).
        /// </summary>
        public partial class MapStudiDataTable : TypedTableBase<MapStudiRow> {
            /// <summary>
            /// Three columns: one string and two ints, none with a DefaultValue.
            /// </summary>
            private DataColumn columnNomeSede;
            private DataColumn columnStudioSorg;
            private DataColumn columnStudioDest;

            /// <summary>
            /// Same construction as the other two tables: the name is set first, then the columns
            /// are built inside BeginInit and EndInit.
            /// </summary>
            public MapStudiDataTable() {
                this.TableName = "MapStudi";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public DataColumn NomeSedeColumn { get { return this.columnNomeSede; } }
            public DataColumn StudioSorgColumn { get { return this.columnStudioSorg; } }
            public DataColumn StudioDestColumn { get { return this.columnStudioDest; } }

            /// <summary>
            /// Number of mapping rows; 0 until rows are added.
            /// </summary>
            public int Count { get { return this.Rows.Count; } }

            /// <summary>
            /// Typed indexer. An index outside 0 to Count-1 throws IndexOutOfRangeException.
            /// </summary>
            public MapStudiRow this[int index] { get { return ((MapStudiRow)(this.Rows[index])); } }

            public void AddMapStudiRow(MapStudiRow row) {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Returns a detached row in which all three columns hold DBNull, so StudioSorg and
            /// StudioDest throw until they are set.
            /// </summary>
            public MapStudiRow NewMapStudiRow() {
                return ((MapStudiRow)(this.NewRow()));
            }

            /// <summary>
            /// Columns map as elements in the order NomeSede, StudioSorg, StudioDest. No defaults
            /// and no unique constraint are set here, so this table accepts two rows with the same
            /// NomeSede.
            /// </summary>
            private void InitClass() {
                this.columnNomeSede = new DataColumn("NomeSede", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnNomeSede);
                this.columnStudioSorg = new DataColumn("StudioSorg", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnStudioSorg);
                this.columnStudioDest = new DataColumn("StudioDest", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnStudioDest);
            }

            /// <summary>
            /// Makes every row of this table a MapStudiRow, which the indexer's cast relies on.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new MapStudiRow(builder);
            }

            /// <summary>
            /// Must name the same class that NewRowFromBuilder creates.
            /// </summary>
            protected override Type GetRowType() {
                return typeof(MapStudiRow);
            }
        }

        public partial class MapStudiRow : DataRow {

            /// <summary>
            /// Cached parent table, set once in the constructor so the accessors can reach their
            /// columns directly.
            /// </summary>
            private MapStudiDataTable tableMapStudi;

            internal MapStudiRow(DataRowBuilder rb) :
                    base(rb) {
                this.tableMapStudi = ((MapStudiDataTable)(this.Table));
            }

            /// <summary>
            /// Guard for StudioSorg and StudioDest; its message names the 'MapStudi' table.
            /// </summary>
            private object Valore(DataColumn colonna) {
                if (this.IsNull(colonna)) {
                    throw new StrongTypingException("The value for column '" + colonna.ColumnName + "' in table 'MapStudi' is DBNull.", null);
                }
                return this[colonna];
            }

            /// <summary>
            /// DBNull reads as string.Empty, so this getter never throws.
            /// </summary>
            public string NomeSede {
                get { return this.IsNull(this.tableMapStudi.NomeSedeColumn) ? string.Empty : ((string)(this[this.tableMapStudi.NomeSedeColumn])); }
                set { this[this.tableMapStudi.NomeSedeColumn] = value; }
            }

            /// <summary>
            /// Throws until set. Example: a row added with only NomeSede filled makes both
            /// StudioSorg and StudioDest throw StrongTypingException. When rows may be incomplete,
            /// check IsNull on StudioSorgColumn first.
            /// </summary>
            public int StudioSorg {
                get { return ((int)(this.Valore(this.tableMapStudi.StudioSorgColumn))); }
                set { this[this.tableMapStudi.StudioSorgColumn] = value; }
            }

            /// <summary>
            /// Same rule as StudioSorg. The two values are independent, and either may hold DBNull
            /// on its own.
            /// </summary>
            public int StudioDest {
                get { return ((int)(this.Valore(this.tableMapStudi.StudioDestColumn))); }
                set { this[this.tableMapStudi.StudioDestColumn] = value; }
            }
        }
    }
}
