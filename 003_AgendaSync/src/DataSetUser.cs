// Typed DataSet scritto a mano nella forma del designer, con le sole parti usate dal programma.

using System;
using System.ComponentModel;
using System.Data;
using System.Data.Odbc;

namespace AgendaSync {

    /// <summary>
    /// Tabelle della cartella USER del quaderno (tabelle libere Visual FoxPro).
    /// </summary>
    public partial class DataSetUser : DataSet {

        /// <summary>
        /// Created once by InitClass and returned by the appunta property; the same instance stays
        /// registered in Tables.
        /// </summary>
        private appuntaDataTable tableappunta;

        /// <summary>
        /// The appucale table, added second by InitClass.
        /// </summary>
        private appucaleDataTable tableappucale;

        /// <summary>
        /// The rubrica table, added third by InitClass.
        /// </summary>
        private rubricaDataTable tablerubrica;

        /// <summary>
        /// The rubrsync table, added fourth and last by InitClass.
        /// </summary>
        private rubrsyncDataTable tablerubrsync;

        /// <summary>
        /// InitClass runs between BeginInit and EndInit; until it has run, all four table
        /// properties return null.
        /// </summary>
        public DataSetUser() {
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }

        /// <summary>
        /// The table is hidden from the property grid, while designer serialization still writes
        /// out its contents.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public appuntaDataTable appunta { get { return this.tableappunta; } }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public appucaleDataTable appucale { get { return this.tableappucale; } }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public rubricaDataTable rubrica { get { return this.tablerubrica; } }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public rubrsyncDataTable rubrsync { get { return this.tablerubrsync; } }

        /// <summary>
        /// Adds the tables in the order appunta, appucale, rubrica, rubrsync, so Tables[0] to
        /// Tables[3] follow that order. appanta has no field in this DataSet; the appanta adapter
        /// builds its own table on each call.
        /// </summary>
        private void InitClass() {
            this.DataSetName = "DataSetUser";
            this.Prefix = "";
            this.Namespace = "http://tempuri.org/DataSetUser.xsd";
            this.EnforceConstraints = true;
            // With IncludeSchema, serializing the DataSet also writes out the schema of its four
            // tables.
            this.SchemaSerializationMode = SchemaSerializationMode.IncludeSchema;
            this.tableappunta = new appuntaDataTable();
            base.Tables.Add(this.tableappunta);
            this.tableappucale = new appucaleDataTable();
            base.Tables.Add(this.tableappucale);
            this.tablerubrica = new rubricaDataTable();
            base.Tables.Add(this.tablerubrica);
            this.tablerubrsync = new rubrsyncDataTable();
            base.Tables.Add(this.tablerubrsync);
        }

        /// <summary>
        /// Appuntamenti dell'agenda. controllo vale \"D\" per i cancellati, db_apdataou (fine) è calcolato dal programma.
        /// </summary>
        public partial class appuntaDataTable : TypedTableBase<appuntaRow> {
            /// <summary>
            /// There is one DataColumn per appunta field. A DataAdapter fill matches result columns
            /// to table columns by name, so the names given in InitClass must equal the field names
            /// returned by the SELECTs.
            /// </summary>
            private DataColumn columndb_apdata;
            private DataColumn columndb_aporein;
            private DataColumn columndb_aporeou;
            private DataColumn columndb_apstudi;
            private DataColumn columndb_apmedic;
            private DataColumn columndb_appacod;
            private DataColumn columndb_apdescr;
            private DataColumn columndb_note;
            private DataColumn columndb_guardia;
            private DataColumn columndb_apopzio;
            private DataColumn columndb_applcod;
            private DataColumn columndb_apdatai;
            private DataColumn columndb_datatim;
            private DataColumn columndb_xxcode;
            private DataColumn columncontrollo;
            private DataColumn columndb_apdataou;

            /// <summary>
            /// TableName is set before the columns are added, inside BeginInit and EndInit.
            /// </summary>
            public appuntaDataTable() {
                this.TableName = "appunta";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            /// <summary>
            /// These accessors are used by appuntaRow to reach its columns. Callers that need the
            /// DataColumn itself, for example to test IsNull before reading a property that throws,
            /// use them as well.
            /// </summary>
            public DataColumn db_apdataColumn { get { return this.columndb_apdata; } }
            public DataColumn db_aporeinColumn { get { return this.columndb_aporein; } }
            public DataColumn db_aporeouColumn { get { return this.columndb_aporeou; } }
            public DataColumn db_apstudiColumn { get { return this.columndb_apstudi; } }
            public DataColumn db_apmedicColumn { get { return this.columndb_apmedic; } }
            public DataColumn db_appacodColumn { get { return this.columndb_appacod; } }
            public DataColumn db_apdescrColumn { get { return this.columndb_apdescr; } }
            public DataColumn db_noteColumn { get { return this.columndb_note; } }
            public DataColumn db_guardiaColumn { get { return this.columndb_guardia; } }
            public DataColumn db_apopzioColumn { get { return this.columndb_apopzio; } }
            public DataColumn db_apdataiColumn { get { return this.columndb_apdatai; } }
            public DataColumn db_datatimColumn { get { return this.columndb_datatim; } }
            public DataColumn db_xxcodeColumn { get { return this.columndb_xxcode; } }
            public DataColumn controlloColumn { get { return this.columncontrollo; } }
            public DataColumn db_apdataouColumn { get { return this.columndb_apdataou; } }

            /// <summary>
            /// Columns are created in declaration order. With an ItemArray or an index, db_apdata
            /// is column 0, db_xxcode column 13, controllo column 14 and db_apdataou column 15.
            /// </summary>
            private void InitClass() {
                this.columndb_apdata = new DataColumn("db_apdata", typeof(DateTime), null, MappingType.Element);
                base.Columns.Add(this.columndb_apdata);
                // The time, studio and medic fields are decimal, so numeric values read from the
                // database keep their exact decimal value.
                this.columndb_aporein = new DataColumn("db_aporein", typeof(decimal), null, MappingType.Element);
                base.Columns.Add(this.columndb_aporein);
                this.columndb_aporeou = new DataColumn("db_aporeou", typeof(decimal), null, MappingType.Element);
                base.Columns.Add(this.columndb_aporeou);
                this.columndb_apstudi = new DataColumn("db_apstudi", typeof(decimal), null, MappingType.Element);
                base.Columns.Add(this.columndb_apstudi);
                this.columndb_apmedic = new DataColumn("db_apmedic", typeof(decimal), null, MappingType.Element);
                base.Columns.Add(this.columndb_apmedic);
                this.columndb_appacod = new DataColumn("db_appacod", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_appacod);
                this.columndb_apdescr = new DataColumn("db_apdescr", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_apdescr);
                this.columndb_note = new DataColumn("db_note", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_note);
                this.columndb_guardia = new DataColumn("db_guardia", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_guardia);
                this.columndb_apopzio = new DataColumn("db_apopzio", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_apopzio);
                this.columndb_applcod = new DataColumn("db_applcod", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_applcod);
                this.columndb_apdatai = new DataColumn("db_apdatai", typeof(DateTime), null, MappingType.Element);
                base.Columns.Add(this.columndb_apdatai);
                this.columndb_datatim = new DataColumn("db_datatim", typeof(DateTime), null, MappingType.Element);
                base.Columns.Add(this.columndb_datatim);
                this.columndb_xxcode = new DataColumn("db_xxcode", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_xxcode);
                // controllo receives the value of the IIF(DELETED(), 'D', '') AS controllo
                // expression that both appunta SELECTs add after the stored fields.
                this.columncontrollo = new DataColumn("controllo", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columncontrollo);
                this.columndb_apdataou = new DataColumn("db_apdataou", typeof(DateTime), null, MappingType.Element);
                base.Columns.Add(this.columndb_apdataou);
            }

            /// <summary>
            /// Makes NewRow and the fill produce appuntaRow objects, which the typed properties and
            /// the TypedTableBase&lt;appuntaRow&gt; enumeration cast to.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new appuntaRow(builder);
            }

            /// <summary>
            /// Reports the same row class that NewRowFromBuilder creates.
            /// </summary>
            protected override Type GetRowType() {
                return typeof(appuntaRow);
            }
        }

        public partial class appuntaRow : DataRow {

            /// <summary>
            /// The owning table is cached by the constructor, so every property reaches its
            /// DataColumn directly.
            /// </summary>
            private appuntaDataTable tableappunta;

            internal appuntaRow(DataRowBuilder rb) :
                    base(rb) {
                // The cast holds because rows of this class are created by
                // appuntaDataTable.NewRowFromBuilder.
                this.tableappunta = ((appuntaDataTable)(this.Table));
            }

            /// <summary>
            /// This guard is shared by the DateTime and decimal properties. A DBNull would make
            /// their unboxing casts fail, so it is turned into StrongTypingException with a
            /// readable text, for example "The value for column 'db_apdata' in table 'appunta' is
            /// DBNull."
            /// </summary>
            private object Valore(DataColumn colonna) {
                if (this.IsNull(colonna)) {
                    throw new StrongTypingException("The value for column '" + colonna.ColumnName + "' in table 'appunta' is DBNull.", null);
                }
                return this[colonna];
            }

            public DateTime db_apdata {
                // A null date throws through Valore; when a null is possible, check
                // IsNull(appunta.db_apdataColumn) first.
                get { return ((DateTime)(this.Valore(this.tableappunta.db_apdataColumn))); }
                set { this[this.tableappunta.db_apdataColumn] = value; }
            }

            public decimal db_aporein {
                // The start time is read through Valore, so a missing value throws instead of
                // reading as 0.
                get { return ((decimal)(this.Valore(this.tableappunta.db_aporeinColumn))); }
                set { this[this.tableappunta.db_aporeinColumn] = value; }
            }

            public decimal db_aporeou {
                // The end time follows the same rule: DBNull throws StrongTypingException.
                get { return ((decimal)(this.Valore(this.tableappunta.db_aporeouColumn))); }
                set { this[this.tableappunta.db_aporeouColumn] = value; }
            }

            public decimal db_apstudi {
                // A null studio throws. The property returns 0 only when 0 is actually stored.
                get { return ((decimal)(this.Valore(this.tableappunta.db_apstudiColumn))); }
                set { this[this.tableappunta.db_apstudiColumn] = value; }
            }

            public decimal db_apmedic {
                // db_apmedic also throws on DBNull rather than defaulting.
                get { return ((decimal)(this.Valore(this.tableappunta.db_apmedicColumn))); }
                set { this[this.tableappunta.db_apmedicColumn] = value; }
            }

            public string db_appacod {
                // String properties never throw: DBNull reads as string.Empty, so a row with no
                // code and a row with an empty code look the same here.
                get { return this.IsNull(this.tableappunta.db_appacodColumn) ? string.Empty : ((string)(this[this.tableappunta.db_appacodColumn])); }
                set { this[this.tableappunta.db_appacodColumn] = value; }
            }

            public string db_apdescr {
                // The description reads as "" when DBNull.
                get { return this.IsNull(this.tableappunta.db_apdescrColumn) ? string.Empty : ((string)(this[this.tableappunta.db_apdescrColumn])); }
                set { this[this.tableappunta.db_apdescrColumn] = value; }
            }

            public string db_note {
                // "" means either DBNull or a stored empty note; IsNull(appunta.db_noteColumn)
                // tells the two apart.
                get { return this.IsNull(this.tableappunta.db_noteColumn) ? string.Empty : ((string)(this[this.tableappunta.db_noteColumn])); }
                set { this[this.tableappunta.db_noteColumn] = value; }
            }

            public string db_guardia {
                // db_guardia reads as "" when DBNull.
                get { return this.IsNull(this.tableappunta.db_guardiaColumn) ? string.Empty : ((string)(this[this.tableappunta.db_guardiaColumn])); }
                set { this[this.tableappunta.db_guardiaColumn] = value; }
            }

            public string db_apopzio {
                // db_apopzio reads as "" when DBNull.
                get { return this.IsNull(this.tableappunta.db_apopzioColumn) ? string.Empty : ((string)(this[this.tableappunta.db_apopzioColumn])); }
                set { this[this.tableappunta.db_apopzioColumn] = value; }
            }

            public DateTime db_apdatai {
                // db_apdatai is read through Valore and throws on DBNull.
                get { return ((DateTime)(this.Valore(this.tableappunta.db_apdataiColumn))); }
                set { this[this.tableappunta.db_apdataiColumn] = value; }
            }

            public DateTime db_datatim {
                // db_datatim is read through Valore, so an unset stamp throws instead of returning
                // DateTime.MinValue as the appucale date properties do.
                get { return ((DateTime)(this.Valore(this.tableappunta.db_datatimColumn))); }
                set { this[this.tableappunta.db_datatimColumn] = value; }
            }

            public string db_xxcode {
                // db_xxcode is the value GetDataByXXCode filters on and the adapter's
                // DeleteCommand matches on; a null key reads as "".
                get { return this.IsNull(this.tableappunta.db_xxcodeColumn) ? string.Empty : ((string)(this[this.tableappunta.db_xxcodeColumn])); }
                set { this[this.tableappunta.db_xxcodeColumn] = value; }
            }

            public string controllo {
                // The result is "D" for rows the SELECT found deleted and "" otherwise. A DBNull
                // also reads as "", so a row that was never filled looks the same as a live one.
                get { return this.IsNull(this.tableappunta.controlloColumn) ? string.Empty : ((string)(this[this.tableappunta.controlloColumn])); }
                set { this[this.tableappunta.controlloColumn] = value; }
            }

            public DateTime db_apdataou {
                // db_apdataou throws StrongTypingException until a value has been stored, so
                // assign it before reading it.
                get { return ((DateTime)(this.Valore(this.tableappunta.db_apdataouColumn))); }
                set { this[this.tableappunta.db_apdataouColumn] = value; }
            }
        }

        /// <summary>
        /// Archivio di sincronizzazione tra agenda e Calendar (appucale.dbf o appucale.db).
        /// </summary>
        public partial class appucaleDataTable : TypedTableBase<appucaleRow> {
            /// <summary>
            /// There is one DataColumn per appucale field. The adapter reads the table with SELECT
            /// *, so these names must match the field names for a by-name fill to populate them.
            /// </summary>
            private DataColumn columndb_apdata;
            private DataColumn columndb_aporein;
            private DataColumn columndb_aporeou;
            private DataColumn columndb_apmedic;
            private DataColumn columndb_apstudi;
            private DataColumn columndb_apdescr;
            private DataColumn columndb_note;
            private DataColumn columndb_datatam;
            private DataColumn columndb_xxcode;
            private DataColumn columndb_apdatai;
            private DataColumn columndb_caid;
            private DataColumn columndb_cadata;
            private DataColumn columndb_caorein;
            private DataColumn columndb_caoreou;
            private DataColumn columndb_cadescr;
            private DataColumn columndb_casumma;
            private DataColumn columndb_cacreat;
            private DataColumn columndb_caupdat;
            private DataColumn columndb_capixel;
            private DataColumn columndb_caidcal;
            private DataColumn columndb_caseque;
            private DataColumn columndb_operaqu;
            private DataColumn columndb_operaca;
            private DataColumn columndb_request;
            private DataColumn columndb_respons;
            private DataColumn columndb_stato;
            private DataColumn columndb_ico;
            private DataColumn columnstatoinvit;

            /// <summary>
            /// The name "appucale" is set before the columns are built inside BeginInit and
            /// EndInit.
            /// </summary>
            public appucaleDataTable() {
                this.TableName = "appucale";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            /// <summary>
            /// These accessors are used by appucaleRow's properties and by its Is...Null methods.
            /// </summary>
            public DataColumn db_apdataColumn { get { return this.columndb_apdata; } }
            public DataColumn db_aporeinColumn { get { return this.columndb_aporein; } }
            public DataColumn db_aporeouColumn { get { return this.columndb_aporeou; } }
            public DataColumn db_apmedicColumn { get { return this.columndb_apmedic; } }
            public DataColumn db_apstudiColumn { get { return this.columndb_apstudi; } }
            public DataColumn db_apdescrColumn { get { return this.columndb_apdescr; } }
            public DataColumn db_noteColumn { get { return this.columndb_note; } }
            public DataColumn db_datatamColumn { get { return this.columndb_datatam; } }
            public DataColumn db_xxcodeColumn { get { return this.columndb_xxcode; } }
            public DataColumn db_caidColumn { get { return this.columndb_caid; } }
            public DataColumn db_cadataColumn { get { return this.columndb_cadata; } }
            public DataColumn db_caoreinColumn { get { return this.columndb_caorein; } }
            public DataColumn db_caoreouColumn { get { return this.columndb_caoreou; } }
            public DataColumn db_cadescrColumn { get { return this.columndb_cadescr; } }
            public DataColumn db_casummaColumn { get { return this.columndb_casumma; } }
            public DataColumn db_caupdatColumn { get { return this.columndb_caupdat; } }
            public DataColumn db_capixelColumn { get { return this.columndb_capixel; } }
            public DataColumn db_caidcalColumn { get { return this.columndb_caidcal; } }
            public DataColumn db_casequeColumn { get { return this.columndb_caseque; } }
            public DataColumn db_operaquColumn { get { return this.columndb_operaqu; } }
            public DataColumn db_operacaColumn { get { return this.columndb_operaca; } }
            public DataColumn db_requestColumn { get { return this.columndb_request; } }
            public DataColumn db_responsColumn { get { return this.columndb_respons; } }
            public DataColumn db_statoColumn { get { return this.columndb_stato; } }
            public DataColumn db_icoColumn { get { return this.columndb_ico; } }
            public DataColumn statoinvitColumn { get { return this.columnstatoinvit; } }

            /// <summary>
            /// This is Rows.Count, which includes rows marked deleted until AcceptChanges.
            /// </summary>
            public int Count { get { return this.Rows.Count; } }

            /// <summary>
            /// Builds 28 columns in declaration order. Because the fill matches by name, this order
            /// needs to line up with the file's field order only for access by index or ItemArray.
            /// </summary>
            private void InitClass() {
                // Here db_apmedic comes before db_apstudi, the reverse of appunta, so the same
                // index points to different fields in the two tables.
                this.columndb_apdata = new DataColumn("db_apdata", typeof(DateTime), null, MappingType.Element);
                base.Columns.Add(this.columndb_apdata);
                this.columndb_aporein = new DataColumn("db_aporein", typeof(decimal), null, MappingType.Element);
                base.Columns.Add(this.columndb_aporein);
                this.columndb_aporeou = new DataColumn("db_aporeou", typeof(decimal), null, MappingType.Element);
                base.Columns.Add(this.columndb_aporeou);
                this.columndb_apmedic = new DataColumn("db_apmedic", typeof(decimal), null, MappingType.Element);
                base.Columns.Add(this.columndb_apmedic);
                this.columndb_apstudi = new DataColumn("db_apstudi", typeof(decimal), null, MappingType.Element);
                base.Columns.Add(this.columndb_apstudi);
                this.columndb_apdescr = new DataColumn("db_apdescr", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_apdescr);
                this.columndb_note = new DataColumn("db_note", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_note);
                // db_datatam is a DateTime; its property reads DBNull as DateTime.MinValue.
                this.columndb_datatam = new DataColumn("db_datatam", typeof(DateTime), null, MappingType.Element);
                base.Columns.Add(this.columndb_datatam);
                this.columndb_xxcode = new DataColumn("db_xxcode", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_xxcode);
                this.columndb_apdatai = new DataColumn("db_apdatai", typeof(DateTime), null, MappingType.Element);
                base.Columns.Add(this.columndb_apdatai);
                // db_caid is text; its property reads DBNull as "", and Isdb_caidNull keeps the
                // two cases apart.
                this.columndb_caid = new DataColumn("db_caid", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_caid);
                this.columndb_cadata = new DataColumn("db_cadata", typeof(DateTime), null, MappingType.Element);
                base.Columns.Add(this.columndb_cadata);
                this.columndb_caorein = new DataColumn("db_caorein", typeof(decimal), null, MappingType.Element);
                base.Columns.Add(this.columndb_caorein);
                this.columndb_caoreou = new DataColumn("db_caoreou", typeof(decimal), null, MappingType.Element);
                base.Columns.Add(this.columndb_caoreou);
                this.columndb_cadescr = new DataColumn("db_cadescr", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_cadescr);
                this.columndb_casumma = new DataColumn("db_casumma", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_casumma);
                this.columndb_cacreat = new DataColumn("db_cacreat", typeof(DateTime), null, MappingType.Element);
                base.Columns.Add(this.columndb_cacreat);
                this.columndb_caupdat = new DataColumn("db_caupdat", typeof(DateTime), null, MappingType.Element);
                base.Columns.Add(this.columndb_caupdat);
                // db_capixel is numeric and read through Valore, so it throws on DBNull.
                this.columndb_capixel = new DataColumn("db_capixel", typeof(decimal), null, MappingType.Element);
                base.Columns.Add(this.columndb_capixel);
                this.columndb_caidcal = new DataColumn("db_caidcal", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_caidcal);
                this.columndb_caseque = new DataColumn("db_caseque", typeof(decimal), null, MappingType.Element);
                base.Columns.Add(this.columndb_caseque);
                this.columndb_operaqu = new DataColumn("db_operaqu", typeof(decimal), null, MappingType.Element);
                base.Columns.Add(this.columndb_operaqu);
                this.columndb_operaca = new DataColumn("db_operaca", typeof(decimal), null, MappingType.Element);
                base.Columns.Add(this.columndb_operaca);
                this.columndb_request = new DataColumn("db_request", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_request);
                this.columndb_respons = new DataColumn("db_respons", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_respons);
                this.columndb_stato = new DataColumn("db_stato", typeof(decimal), null, MappingType.Element);
                base.Columns.Add(this.columndb_stato);
                this.columndb_ico = new DataColumn("db_ico", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_ico);
                // statoinvit is the last column and, like the other numeric fields, decimal.
                this.columnstatoinvit = new DataColumn("statoinvit", typeof(decimal), null, MappingType.Element);
                base.Columns.Add(this.columnstatoinvit);
            }

            /// <summary>
            /// Makes NewRow and the fill produce appucaleRow objects.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new appucaleRow(builder);
            }

            /// <summary>
            /// Reports the same row class that NewRowFromBuilder creates.
            /// </summary>
            protected override Type GetRowType() {
                return typeof(appucaleRow);
            }
        }

        public partial class appucaleRow : DataRow {

            /// <summary>
            /// The owning table is cached once, so the properties reach their columns directly.
            /// </summary>
            private appucaleDataTable tableappucale;

            internal appucaleRow(DataRowBuilder rb) :
                    base(rb) {
                // The cast holds because these rows are created by
                // appucaleDataTable.NewRowFromBuilder.
                this.tableappucale = ((appucaleDataTable)(this.Table));
            }

            /// <summary>
            /// Shared by the decimal and DateTime properties that have no default: on DBNull it
            /// throws StrongTypingException naming the column and 'appucale'.
            /// </summary>
            private object Valore(DataColumn colonna) {
                if (this.IsNull(colonna)) {
                    throw new StrongTypingException("The value for column '" + colonna.ColumnName + "' in table 'appucale' is DBNull.", null);
                }
                return this[colonna];
            }

            public DateTime db_apdata {
                // db_apdata throws on DBNull, unlike db_cadata, which falls back to
                // DateTime.MinValue.
                get { return ((DateTime)(this.Valore(this.tableappucale.db_apdataColumn))); }
                set { this[this.tableappucale.db_apdataColumn] = value; }
            }

            public decimal db_aporein {
                // The start time throws on DBNull.
                get { return ((decimal)(this.Valore(this.tableappucale.db_aporeinColumn))); }
                set { this[this.tableappucale.db_aporeinColumn] = value; }
            }

            public decimal db_aporeou {
                // The end time throws on DBNull.
                get { return ((decimal)(this.Valore(this.tableappucale.db_aporeouColumn))); }
                set { this[this.tableappucale.db_aporeouColumn] = value; }
            }

            public decimal db_apmedic {
                // db_apmedic throws on DBNull; Isdb_apmedicNull lets a caller test before reading.
                get { return ((decimal)(this.Valore(this.tableappucale.db_apmedicColumn))); }
                set { this[this.tableappucale.db_apmedicColumn] = value; }
            }

            public decimal db_apstudi {
                // db_apstudi throws on DBNull.
                get { return ((decimal)(this.Valore(this.tableappucale.db_apstudiColumn))); }
                set { this[this.tableappucale.db_apstudiColumn] = value; }
            }

            public string db_apdescr {
                // The description reads as "" when DBNull.
                get { return this.IsNull(this.tableappucale.db_apdescrColumn) ? string.Empty : ((string)(this[this.tableappucale.db_apdescrColumn])); }
                set { this[this.tableappucale.db_apdescrColumn] = value; }
            }

            public string db_note {
                // The note reads as "" when DBNull.
                get { return this.IsNull(this.tableappucale.db_noteColumn) ? string.Empty : ((string)(this[this.tableappucale.db_noteColumn])); }
                set { this[this.tableappucale.db_noteColumn] = value; }
            }

            public DateTime db_datatam {
                // DBNull becomes DateTime.MinValue, so an unset stamp sorts before any real one:
                // comparing MinValue with a stored value gives "earlier" every time.
                get { return this.IsNull(this.tableappucale.db_datatamColumn) ? DateTime.MinValue : ((DateTime)(this[this.tableappucale.db_datatamColumn])); }
                set { this[this.tableappucale.db_datatamColumn] = value; }
            }

            public string db_xxcode {
                // db_xxcode reads as "" when DBNull.
                get { return this.IsNull(this.tableappucale.db_xxcodeColumn) ? string.Empty : ((string)(this[this.tableappucale.db_xxcodeColumn])); }
                set { this[this.tableappucale.db_xxcodeColumn] = value; }
            }

            public string db_caid {
                // DBNull reads as "", the same as an empty id; use Isdb_caidNull to tell them
                // apart.
                get { return this.IsNull(this.tableappucale.db_caidColumn) ? string.Empty : ((string)(this[this.tableappucale.db_caidColumn])); }
                set { this[this.tableappucale.db_caidColumn] = value; }
            }

            public DateTime db_cadata {
                // db_cadata reads as DateTime.MinValue when DBNull, so an unset date compares
                // earlier than every stored date.
                get { return this.IsNull(this.tableappucale.db_cadataColumn) ? DateTime.MinValue : ((DateTime)(this[this.tableappucale.db_cadataColumn])); }
                set { this[this.tableappucale.db_cadataColumn] = value; }
            }

            public decimal db_caorein {
                // The start time is read through Valore and throws on DBNull.
                get { return ((decimal)(this.Valore(this.tableappucale.db_caoreinColumn))); }
                set { this[this.tableappucale.db_caoreinColumn] = value; }
            }

            public decimal db_caoreou {
                // The end time is read through Valore and throws on DBNull.
                get { return ((decimal)(this.Valore(this.tableappucale.db_caoreouColumn))); }
                set { this[this.tableappucale.db_caoreouColumn] = value; }
            }

            public string db_cadescr {
                // db_cadescr reads as "" when DBNull.
                get { return this.IsNull(this.tableappucale.db_cadescrColumn) ? string.Empty : ((string)(this[this.tableappucale.db_cadescrColumn])); }
                set { this[this.tableappucale.db_cadescrColumn] = value; }
            }

            public string db_casumma {
                // db_casumma reads as "" when DBNull.
                get { return this.IsNull(this.tableappucale.db_casummaColumn) ? string.Empty : ((string)(this[this.tableappucale.db_casummaColumn])); }
                set { this[this.tableappucale.db_casummaColumn] = value; }
            }

            public DateTime db_caupdat {
                // db_caupdat also reads as DateTime.MinValue when DBNull: a row with both
                // db_caupdat and db_datatam unset compares them as equal.
                get { return this.IsNull(this.tableappucale.db_caupdatColumn) ? DateTime.MinValue : ((DateTime)(this[this.tableappucale.db_caupdatColumn])); }
                set { this[this.tableappucale.db_caupdatColumn] = value; }
            }

            public decimal db_capixel {
                // db_capixel throws on DBNull; Isdb_capixelNull lets a caller check first.
                get { return ((decimal)(this.Valore(this.tableappucale.db_capixelColumn))); }
                set { this[this.tableappucale.db_capixelColumn] = value; }
            }

            public string db_caidcal {
                // db_caidcal reads as "" when DBNull.
                get { return this.IsNull(this.tableappucale.db_caidcalColumn) ? string.Empty : ((string)(this[this.tableappucale.db_caidcalColumn])); }
                set { this[this.tableappucale.db_caidcalColumn] = value; }
            }

            public decimal db_caseque {
                // db_caseque is read through Valore and throws on DBNull.
                get { return ((decimal)(this.Valore(this.tableappucale.db_casequeColumn))); }
                set { this[this.tableappucale.db_casequeColumn] = value; }
            }

            public decimal db_operaqu {
                // db_operaqu is read through Valore and throws on DBNull.
                get { return ((decimal)(this.Valore(this.tableappucale.db_operaquColumn))); }
                set { this[this.tableappucale.db_operaquColumn] = value; }
            }

            public decimal db_operaca {
                // db_operaca is read through Valore and throws on DBNull.
                get { return ((decimal)(this.Valore(this.tableappucale.db_operacaColumn))); }
                set { this[this.tableappucale.db_operacaColumn] = value; }
            }

            public string db_request {
                // db_request reads as "" when DBNull.
                get { return this.IsNull(this.tableappucale.db_requestColumn) ? string.Empty : ((string)(this[this.tableappucale.db_requestColumn])); }
                set { this[this.tableappucale.db_requestColumn] = value; }
            }

            public string db_respons {
                // DBNull reads as ""; Isdb_responsNull tells a missing value from an empty one.
                get { return this.IsNull(this.tableappucale.db_responsColumn) ? string.Empty : ((string)(this[this.tableappucale.db_responsColumn])); }
                set { this[this.tableappucale.db_responsColumn] = value; }
            }

            public decimal db_stato {
                // db_stato throws on DBNull; check Isdb_statoNull before reading when a null is
                // possible.
                get { return ((decimal)(this.Valore(this.tableappucale.db_statoColumn))); }
                set { this[this.tableappucale.db_statoColumn] = value; }
            }

            public string db_ico {
                // db_ico reads as "" when DBNull.
                get { return this.IsNull(this.tableappucale.db_icoColumn) ? string.Empty : ((string)(this[this.tableappucale.db_icoColumn])); }
                set { this[this.tableappucale.db_icoColumn] = value; }
            }

            public decimal statoinvit {
                // statoinvit is read through Valore and throws on DBNull.
                get { return ((decimal)(this.Valore(this.tableappucale.statoinvitColumn))); }
                set { this[this.tableappucale.statoinvitColumn] = value; }
            }

            /// <summary>
            /// true when db_apmedic is DBNull, which is exactly when the db_apmedic property would
            /// throw.
            /// </summary>
            public bool Isdb_apmedicNull() {
                return this.IsNull(this.tableappucale.db_apmedicColumn);
            }

            /// <summary>
            /// Needed because the db_caid property reads both DBNull and an empty string as "".
            /// </summary>
            public bool Isdb_caidNull() {
                return this.IsNull(this.tableappucale.db_caidColumn);
            }

            /// <summary>
            /// true when db_capixel is DBNull, which is exactly when the db_capixel property would
            /// throw.
            /// </summary>
            public bool Isdb_capixelNull() {
                return this.IsNull(this.tableappucale.db_capixelColumn);
            }

            /// <summary>
            /// Tells DBNull apart from "" for db_respons, whose property reads both as "".
            /// </summary>
            public bool Isdb_responsNull() {
                return this.IsNull(this.tableappucale.db_responsColumn);
            }

            /// <summary>
            /// true when db_stato is DBNull, which is exactly when the db_stato property would
            /// throw.
            /// </summary>
            public bool Isdb_statoNull() {
                return this.IsNull(this.tableappucale.db_statoColumn);
            }
        }

        /// <summary>
        /// Eccezioni del giorno: lo studio di un medico in una fascia oraria.
        /// </summary>
        public partial class appantaDataTable : TypedTableBase<appantaRow> {
            /// <summary>
            /// These five columns match, in order and name, the five fields the appanta adapter
            /// selects.
            /// </summary>
            private DataColumn columndb_apdata;
            private DataColumn columndb_aporein;
            private DataColumn columndb_aporeou;
            private DataColumn columndb_apstudi;
            private DataColumn columndb_apmedic;

            /// <summary>
            /// The name "appanta" is set before the columns are built inside BeginInit and EndInit.
            /// </summary>
            public appantaDataTable() {
                this.TableName = "appanta";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            /// <summary>
            /// These accessors are used by appantaRow's properties.
            /// </summary>
            public DataColumn db_apdataColumn { get { return this.columndb_apdata; } }
            public DataColumn db_aporeinColumn { get { return this.columndb_aporein; } }
            public DataColumn db_aporeouColumn { get { return this.columndb_aporeou; } }
            public DataColumn db_apstudiColumn { get { return this.columndb_apstudi; } }

            /// <summary>
            /// This is Rows.Count, which gives the number of rows for the day read by
            /// GetDataByStudiDelGiorno.
            /// </summary>
            public int Count { get { return this.Rows.Count; } }

            /// <summary>
            /// The date is a DateTime and the rest are decimal, matching the typed properties of
            /// appantaRow.
            /// </summary>
            private void InitClass() {
                this.columndb_apdata = new DataColumn("db_apdata", typeof(DateTime), null, MappingType.Element);
                base.Columns.Add(this.columndb_apdata);
                this.columndb_aporein = new DataColumn("db_aporein", typeof(decimal), null, MappingType.Element);
                base.Columns.Add(this.columndb_aporein);
                this.columndb_aporeou = new DataColumn("db_aporeou", typeof(decimal), null, MappingType.Element);
                base.Columns.Add(this.columndb_aporeou);
                this.columndb_apstudi = new DataColumn("db_apstudi", typeof(decimal), null, MappingType.Element);
                base.Columns.Add(this.columndb_apstudi);
                this.columndb_apmedic = new DataColumn("db_apmedic", typeof(decimal), null, MappingType.Element);
                base.Columns.Add(this.columndb_apmedic);
            }

            /// <summary>
            /// Makes NewRow and the fill produce appantaRow objects.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new appantaRow(builder);
            }

            /// <summary>
            /// Reports the same row class that NewRowFromBuilder creates.
            /// </summary>
            protected override Type GetRowType() {
                return typeof(appantaRow);
            }
        }

        public partial class appantaRow : DataRow {

            /// <summary>
            /// The owning table is cached once for the properties.
            /// </summary>
            private appantaDataTable tableappanta;

            internal appantaRow(DataRowBuilder rb) :
                    base(rb) {
                // The cast holds because these rows are created by
                // appantaDataTable.NewRowFromBuilder.
                this.tableappanta = ((appantaDataTable)(this.Table));
            }

            /// <summary>
            /// On DBNull it throws StrongTypingException naming the column and 'appanta'; otherwise
            /// it returns the stored value for the caller's cast.
            /// </summary>
            private object Valore(DataColumn colonna) {
                if (this.IsNull(colonna)) {
                    throw new StrongTypingException("The value for column '" + colonna.ColumnName + "' in table 'appanta' is DBNull.", null);
                }
                return this[colonna];
            }

            public DateTime db_apdata {
                // The day of the row, equal to the date passed to the adapter's query.
                get { return ((DateTime)(this.Valore(this.tableappanta.db_apdataColumn))); }
                set { this[this.tableappanta.db_apdataColumn] = value; }
            }

            public decimal db_aporein {
                // Start of the time slot; throws on DBNull.
                get { return ((decimal)(this.Valore(this.tableappanta.db_aporeinColumn))); }
                set { this[this.tableappanta.db_aporeinColumn] = value; }
            }

            public decimal db_aporeou {
                // End of the time slot; throws on DBNull.
                get { return ((decimal)(this.Valore(this.tableappanta.db_aporeouColumn))); }
                set { this[this.tableappanta.db_aporeouColumn] = value; }
            }

            public decimal db_apstudi {
                // The studio of the slot; throws on DBNull.
                get { return ((decimal)(this.Valore(this.tableappanta.db_apstudiColumn))); }
                set { this[this.tableappanta.db_apstudiColumn] = value; }
            }

        }

        /// <summary>
        /// Rubrica. controllo vale \"D\" per i cancellati.
        /// </summary>
        public partial class rubricaDataTable : TypedTableBase<rubricaRow> {
            /// <summary>
            /// All 14 columns of the rubrica table are strings.
            /// </summary>
            private DataColumn columndb_runome;
            private DataColumn columndb_rusuffi;
            private DataColumn columndb_ruindir;
            private DataColumn columndb_rucitta;
            private DataColumn columndb_rucap;
            private DataColumn columndb_ruprovi;
            private DataColumn columndb_rutelef;
            private DataColumn columndb_ru2tele;
            private DataColumn columndb_rufax;
            private DataColumn columndb_note;
            private DataColumn columndb_ru3tele;
            private DataColumn columndb_ru4tele;
            private DataColumn columndb_ruemail;
            private DataColumn columncontrollo;

            /// <summary>
            /// The name "rubrica" is set before the columns are built inside BeginInit and EndInit.
            /// </summary>
            public rubricaDataTable() {
                this.TableName = "rubrica";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            /// <summary>
            /// These accessors are used by rubricaRow's properties.
            /// </summary>
            public DataColumn db_runomeColumn { get { return this.columndb_runome; } }
            public DataColumn db_rusuffiColumn { get { return this.columndb_rusuffi; } }
            public DataColumn db_ruindirColumn { get { return this.columndb_ruindir; } }
            public DataColumn db_rucittaColumn { get { return this.columndb_rucitta; } }
            public DataColumn db_rucapColumn { get { return this.columndb_rucap; } }
            public DataColumn db_ruproviColumn { get { return this.columndb_ruprovi; } }
            public DataColumn db_rutelefColumn { get { return this.columndb_rutelef; } }
            public DataColumn db_ru2teleColumn { get { return this.columndb_ru2tele; } }
            public DataColumn db_rufaxColumn { get { return this.columndb_rufax; } }
            public DataColumn db_noteColumn { get { return this.columndb_note; } }
            public DataColumn db_ru3teleColumn { get { return this.columndb_ru3tele; } }
            public DataColumn db_ru4teleColumn { get { return this.columndb_ru4tele; } }
            public DataColumn db_ruemailColumn { get { return this.columndb_ruemail; } }
            public DataColumn controlloColumn { get { return this.columncontrollo; } }

            /// <summary>
            /// Every column is text, so values such as postcodes and phone numbers keep their
            /// leading zeros: "00100" stays "00100" rather than becoming 100.
            /// </summary>
            private void InitClass() {
                this.columndb_runome = new DataColumn("db_runome", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_runome);
                this.columndb_rusuffi = new DataColumn("db_rusuffi", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_rusuffi);
                this.columndb_ruindir = new DataColumn("db_ruindir", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_ruindir);
                this.columndb_rucitta = new DataColumn("db_rucitta", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_rucitta);
                this.columndb_rucap = new DataColumn("db_rucap", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_rucap);
                this.columndb_ruprovi = new DataColumn("db_ruprovi", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_ruprovi);
                this.columndb_rutelef = new DataColumn("db_rutelef", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_rutelef);
                this.columndb_ru2tele = new DataColumn("db_ru2tele", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_ru2tele);
                this.columndb_rufax = new DataColumn("db_rufax", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_rufax);
                this.columndb_note = new DataColumn("db_note", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_note);
                this.columndb_ru3tele = new DataColumn("db_ru3tele", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_ru3tele);
                this.columndb_ru4tele = new DataColumn("db_ru4tele", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_ru4tele);
                this.columndb_ruemail = new DataColumn("db_ruemail", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_ruemail);
                // controllo carries the "D" marker in the same way as appunta.
                this.columncontrollo = new DataColumn("controllo", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columncontrollo);
            }

            /// <summary>
            /// Makes NewRow and the fill produce rubricaRow objects.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new rubricaRow(builder);
            }

            /// <summary>
            /// Reports the same row class that NewRowFromBuilder creates.
            /// </summary>
            protected override Type GetRowType() {
                return typeof(rubricaRow);
            }
        }

        public partial class rubricaRow : DataRow {

            /// <summary>
            /// The owning table is cached once for the properties.
            /// </summary>
            private rubricaDataTable tablerubrica;

            internal rubricaRow(DataRowBuilder rb) :
                    base(rb) {
                // The cast holds because these rows are created by
                // rubricaDataTable.NewRowFromBuilder.
                this.tablerubrica = ((rubricaDataTable)(this.Table));
            }

            /// <summary>
            /// Every rubrica property reads DBNull as "" and none of them throws, so a partly empty
            /// contact can be read field by field without checks.
            /// </summary>
            public string db_runome {
                get { return this.IsNull(this.tablerubrica.db_runomeColumn) ? string.Empty : ((string)(this[this.tablerubrica.db_runomeColumn])); }
                set { this[this.tablerubrica.db_runomeColumn] = value; }
            }

            public string db_rusuffi {
                get { return this.IsNull(this.tablerubrica.db_rusuffiColumn) ? string.Empty : ((string)(this[this.tablerubrica.db_rusuffiColumn])); }
                set { this[this.tablerubrica.db_rusuffiColumn] = value; }
            }

            public string db_ruindir {
                get { return this.IsNull(this.tablerubrica.db_ruindirColumn) ? string.Empty : ((string)(this[this.tablerubrica.db_ruindirColumn])); }
                set { this[this.tablerubrica.db_ruindirColumn] = value; }
            }

            public string db_rucitta {
                get { return this.IsNull(this.tablerubrica.db_rucittaColumn) ? string.Empty : ((string)(this[this.tablerubrica.db_rucittaColumn])); }
                set { this[this.tablerubrica.db_rucittaColumn] = value; }
            }

            /// <summary>
            /// The postcode is kept as text, so its digits stay exactly as stored.
            /// </summary>
            public string db_rucap {
                get { return this.IsNull(this.tablerubrica.db_rucapColumn) ? string.Empty : ((string)(this[this.tablerubrica.db_rucapColumn])); }
                set { this[this.tablerubrica.db_rucapColumn] = value; }
            }

            public string db_ruprovi {
                get { return this.IsNull(this.tablerubrica.db_ruproviColumn) ? string.Empty : ((string)(this[this.tablerubrica.db_ruproviColumn])); }
                set { this[this.tablerubrica.db_ruproviColumn] = value; }
            }

            /// <summary>
            /// The phone fields are plain text with no format applied in either direction.
            /// </summary>
            public string db_rutelef {
                get { return this.IsNull(this.tablerubrica.db_rutelefColumn) ? string.Empty : ((string)(this[this.tablerubrica.db_rutelefColumn])); }
                set { this[this.tablerubrica.db_rutelefColumn] = value; }
            }

            public string db_ru2tele {
                get { return this.IsNull(this.tablerubrica.db_ru2teleColumn) ? string.Empty : ((string)(this[this.tablerubrica.db_ru2teleColumn])); }
                set { this[this.tablerubrica.db_ru2teleColumn] = value; }
            }

            public string db_rufax {
                get { return this.IsNull(this.tablerubrica.db_rufaxColumn) ? string.Empty : ((string)(this[this.tablerubrica.db_rufaxColumn])); }
                set { this[this.tablerubrica.db_rufaxColumn] = value; }
            }

            public string db_note {
                get { return this.IsNull(this.tablerubrica.db_noteColumn) ? string.Empty : ((string)(this[this.tablerubrica.db_noteColumn])); }
                set { this[this.tablerubrica.db_noteColumn] = value; }
            }

            public string db_ru3tele {
                get { return this.IsNull(this.tablerubrica.db_ru3teleColumn) ? string.Empty : ((string)(this[this.tablerubrica.db_ru3teleColumn])); }
                set { this[this.tablerubrica.db_ru3teleColumn] = value; }
            }

            public string db_ru4tele {
                get { return this.IsNull(this.tablerubrica.db_ru4teleColumn) ? string.Empty : ((string)(this[this.tablerubrica.db_ru4teleColumn])); }
                set { this[this.tablerubrica.db_ru4teleColumn] = value; }
            }

            public string db_ruemail {
                get { return this.IsNull(this.tablerubrica.db_ruemailColumn) ? string.Empty : ((string)(this[this.tablerubrica.db_ruemailColumn])); }
                set { this[this.tablerubrica.db_ruemailColumn] = value; }
            }

            /// <summary>
            /// Reads "D" for a deleted contact and "" otherwise, DBNull included.
            /// </summary>
            public string controllo {
                get { return this.IsNull(this.tablerubrica.controlloColumn) ? string.Empty : ((string)(this[this.tablerubrica.controlloColumn])); }
                set { this[this.tablerubrica.controlloColumn] = value; }
            }
        }

        /// <summary>
        /// Contatti della rubrica esportati su Google, per account e gruppo.
        /// </summary>
        public partial class rubrsyncDataTable : TypedTableBase<rubrsyncRow> {
            /// <summary>
            /// The table has 17 columns: email and id_gruppo identify the account and group,
            /// followed by copies of the rubrica fields, resourceName and controllo.
            /// </summary>
            private DataColumn columnemail;
            private DataColumn columnid_gruppo;
            private DataColumn columndb_runome;
            private DataColumn columndb_rusuffi;
            private DataColumn columndb_ruindir;
            private DataColumn columndb_rucitta;
            private DataColumn columndb_rucap;
            private DataColumn columndb_ruprovi;
            private DataColumn columndb_rutelef;
            private DataColumn columndb_ru2tele;
            private DataColumn columndb_rufax;
            private DataColumn columndb_note;
            private DataColumn columndb_ru3tele;
            private DataColumn columndb_ru4tele;
            private DataColumn columndb_ruemail;
            private DataColumn columnresourceName;
            private DataColumn columncontrollo;

            /// <summary>
            /// The name "rubrsync" is set before the columns are built inside BeginInit and
            /// EndInit.
            /// </summary>
            public rubrsyncDataTable() {
                this.TableName = "rubrsync";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            /// <summary>
            /// email, id_gruppo and db_runome form the key that the adapter's UPDATE and DELETE use
            /// in their WHERE clause.
            /// </summary>
            public DataColumn emailColumn { get { return this.columnemail; } }
            public DataColumn id_gruppoColumn { get { return this.columnid_gruppo; } }
            public DataColumn db_runomeColumn { get { return this.columndb_runome; } }
            public DataColumn db_rusuffiColumn { get { return this.columndb_rusuffi; } }
            public DataColumn db_ruindirColumn { get { return this.columndb_ruindir; } }
            public DataColumn db_rucittaColumn { get { return this.columndb_rucitta; } }
            public DataColumn db_rucapColumn { get { return this.columndb_rucap; } }
            public DataColumn db_ruproviColumn { get { return this.columndb_ruprovi; } }
            public DataColumn db_rutelefColumn { get { return this.columndb_rutelef; } }
            public DataColumn db_ru2teleColumn { get { return this.columndb_ru2tele; } }
            public DataColumn db_rufaxColumn { get { return this.columndb_rufax; } }
            public DataColumn db_noteColumn { get { return this.columndb_note; } }
            public DataColumn db_ru3teleColumn { get { return this.columndb_ru3tele; } }
            public DataColumn db_ru4teleColumn { get { return this.columndb_ru4tele; } }
            public DataColumn db_ruemailColumn { get { return this.columndb_ruemail; } }
            public DataColumn resourceNameColumn { get { return this.columnresourceName; } }
            public DataColumn controlloColumn { get { return this.columncontrollo; } }

            /// <summary>
            /// The row must come from NewrubrsyncRow on this table and must not be attached yet;
            /// DataRowCollection.Add throws ArgumentException for a row that already belongs to a
            /// table.
            /// </summary>
            public void AddrubrsyncRow(rubrsyncRow row) {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Returns a detached row in which every column is DBNull, so each property reads ""
            /// until it is set; it reaches the table only through AddrubrsyncRow.
            /// </summary>
            public rubrsyncRow NewrubrsyncRow() {
                return ((rubrsyncRow)(this.NewRow()));
            }

            /// <summary>
            /// Every column is a string; email comes first and controllo last.
            /// </summary>
            private void InitClass() {
                this.columnemail = new DataColumn("email", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnemail);
                this.columnid_gruppo = new DataColumn("id_gruppo", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnid_gruppo);
                this.columndb_runome = new DataColumn("db_runome", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_runome);
                this.columndb_rusuffi = new DataColumn("db_rusuffi", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_rusuffi);
                this.columndb_ruindir = new DataColumn("db_ruindir", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_ruindir);
                this.columndb_rucitta = new DataColumn("db_rucitta", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_rucitta);
                this.columndb_rucap = new DataColumn("db_rucap", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_rucap);
                this.columndb_ruprovi = new DataColumn("db_ruprovi", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_ruprovi);
                this.columndb_rutelef = new DataColumn("db_rutelef", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_rutelef);
                this.columndb_ru2tele = new DataColumn("db_ru2tele", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_ru2tele);
                this.columndb_rufax = new DataColumn("db_rufax", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_rufax);
                this.columndb_note = new DataColumn("db_note", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_note);
                this.columndb_ru3tele = new DataColumn("db_ru3tele", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_ru3tele);
                this.columndb_ru4tele = new DataColumn("db_ru4tele", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_ru4tele);
                this.columndb_ruemail = new DataColumn("db_ruemail", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columndb_ruemail);
                // resourceName is kept next to the contact fields.
                this.columnresourceName = new DataColumn("resourceName", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnresourceName);
                // controllo is the last column, as in rubrica.
                this.columncontrollo = new DataColumn("controllo", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columncontrollo);
            }

            /// <summary>
            /// Makes NewRow, and therefore NewrubrsyncRow, produce rubrsyncRow objects.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new rubrsyncRow(builder);
            }

            /// <summary>
            /// Reports the same row class that NewRowFromBuilder creates.
            /// </summary>
            protected override Type GetRowType() {
                return typeof(rubrsyncRow);
            }
        }

        public partial class rubrsyncRow : DataRow {

            /// <summary>
            /// The owning table is cached once for the properties.
            /// </summary>
            private rubrsyncDataTable tablerubrsync;

            internal rubrsyncRow(DataRowBuilder rb) :
                    base(rb) {
                // The cast holds because these rows are created by
                // rubrsyncDataTable.NewRowFromBuilder.
                this.tablerubrsync = ((rubrsyncDataTable)(this.Table));
            }

            /// <summary>
            /// The first part of the key. DBNull reads as "", so a new row left unset would be
            /// written with a null email, not "".
            /// </summary>
            public string email {
                get { return this.IsNull(this.tablerubrsync.emailColumn) ? string.Empty : ((string)(this[this.tablerubrsync.emailColumn])); }
                set { this[this.tablerubrsync.emailColumn] = value; }
            }

            /// <summary>
            /// The second part of the key, used by the UPDATE and DELETE filters together with
            /// email and db_runome.
            /// </summary>
            public string id_gruppo {
                get { return this.IsNull(this.tablerubrsync.id_gruppoColumn) ? string.Empty : ((string)(this[this.tablerubrsync.id_gruppoColumn])); }
                set { this[this.tablerubrsync.id_gruppoColumn] = value; }
            }

            /// <summary>
            /// The third part of the key. Changing it on an existing row is handled by the
            /// UpdateCommand, which looks the row up by its original value.
            /// </summary>
            public string db_runome {
                get { return this.IsNull(this.tablerubrsync.db_runomeColumn) ? string.Empty : ((string)(this[this.tablerubrsync.db_runomeColumn])); }
                set { this[this.tablerubrsync.db_runomeColumn] = value; }
            }

            public string db_rusuffi {
                get { return this.IsNull(this.tablerubrsync.db_rusuffiColumn) ? string.Empty : ((string)(this[this.tablerubrsync.db_rusuffiColumn])); }
                set { this[this.tablerubrsync.db_rusuffiColumn] = value; }
            }

            public string db_ruindir {
                get { return this.IsNull(this.tablerubrsync.db_ruindirColumn) ? string.Empty : ((string)(this[this.tablerubrsync.db_ruindirColumn])); }
                set { this[this.tablerubrsync.db_ruindirColumn] = value; }
            }

            public string db_rucitta {
                get { return this.IsNull(this.tablerubrsync.db_rucittaColumn) ? string.Empty : ((string)(this[this.tablerubrsync.db_rucittaColumn])); }
                set { this[this.tablerubrsync.db_rucittaColumn] = value; }
            }

            public string db_rucap {
                get { return this.IsNull(this.tablerubrsync.db_rucapColumn) ? string.Empty : ((string)(this[this.tablerubrsync.db_rucapColumn])); }
                set { this[this.tablerubrsync.db_rucapColumn] = value; }
            }

            public string db_ruprovi {
                get { return this.IsNull(this.tablerubrsync.db_ruproviColumn) ? string.Empty : ((string)(this[this.tablerubrsync.db_ruproviColumn])); }
                set { this[this.tablerubrsync.db_ruproviColumn] = value; }
            }

            public string db_rutelef {
                get { return this.IsNull(this.tablerubrsync.db_rutelefColumn) ? string.Empty : ((string)(this[this.tablerubrsync.db_rutelefColumn])); }
                set { this[this.tablerubrsync.db_rutelefColumn] = value; }
            }

            public string db_ru2tele {
                get { return this.IsNull(this.tablerubrsync.db_ru2teleColumn) ? string.Empty : ((string)(this[this.tablerubrsync.db_ru2teleColumn])); }
                set { this[this.tablerubrsync.db_ru2teleColumn] = value; }
            }

            public string db_rufax {
                get { return this.IsNull(this.tablerubrsync.db_rufaxColumn) ? string.Empty : ((string)(this[this.tablerubrsync.db_rufaxColumn])); }
                set { this[this.tablerubrsync.db_rufaxColumn] = value; }
            }

            public string db_note {
                get { return this.IsNull(this.tablerubrsync.db_noteColumn) ? string.Empty : ((string)(this[this.tablerubrsync.db_noteColumn])); }
                set { this[this.tablerubrsync.db_noteColumn] = value; }
            }

            public string db_ru3tele {
                get { return this.IsNull(this.tablerubrsync.db_ru3teleColumn) ? string.Empty : ((string)(this[this.tablerubrsync.db_ru3teleColumn])); }
                set { this[this.tablerubrsync.db_ru3teleColumn] = value; }
            }

            public string db_ru4tele {
                get { return this.IsNull(this.tablerubrsync.db_ru4teleColumn) ? string.Empty : ((string)(this[this.tablerubrsync.db_ru4teleColumn])); }
                set { this[this.tablerubrsync.db_ru4teleColumn] = value; }
            }

            public string db_ruemail {
                get { return this.IsNull(this.tablerubrsync.db_ruemailColumn) ? string.Empty : ((string)(this[this.tablerubrsync.db_ruemailColumn])); }
                set { this[this.tablerubrsync.db_ruemailColumn] = value; }
            }

            /// <summary>
            /// resourceName reads as "" when DBNull.
            /// </summary>
            public string resourceName {
                get { return this.IsNull(this.tablerubrsync.resourceNameColumn) ? string.Empty : ((string)(this[this.tablerubrsync.resourceNameColumn])); }
                set { this[this.tablerubrsync.resourceNameColumn] = value; }
            }

            /// <summary>
            /// controllo reads as "" when DBNull.
            /// </summary>
            public string controllo {
                get { return this.IsNull(this.tablerubrsync.controlloColumn) ? string.Empty : ((string)(this[this.tablerubrsync.controlloColumn])); }
                set { this[this.tablerubrsync.controlloColumn] = value; }
            }
        }
    }
}

namespace AgendaSync.DataSetUserTableAdapters {

    /// <summary>
    /// APPUNTA: ricerca per codice e per giorno; Update cancella le righe eliminate dalla tabella con l'ora della cancellazione in db_datatim, così la cancellazione arriva anche su Calendar.
    /// </summary>
    public partial class appuntaTableAdapter : OdbcTableAdapter {

        /// <summary>
        /// The connection string comes from the ConnectionStringUser setting, the same one used by
        /// all four adapters in this namespace.
        /// </summary>
        protected override string ConnectionString { get { return global::AgendaSync.Properties.Settings.Default.ConnectionStringUser; } }

        /// <summary>
        /// Only a DeleteCommand is set here.
        /// </summary>
        protected override void InitAdapter(OdbcDataAdapter adapter) {
            // Both placeholders take the original db_xxcode, so a key changed in memory still
            // reaches the row as it was read. The UPDATE comes first, so DATETIME() is written
            // while the row is still live. ODBC binds "?" placeholders by position, so the two
            // parameters line up with the two statements in order.
            adapter.DeleteCommand = this.Comando("UPDATE appunta SET db_datatim = DATETIME() WHERE db_xxcode = ?; DELETE FROM appunta WHERE db_xxcode = ?",
                Parametro("db_xxcode", OdbcType.VarChar, DataRowVersion.Original),
                Parametro("db_xxcode", OdbcType.VarChar, DataRowVersion.Original));
        }

        protected override OdbcCommand[] InitCommandCollection() {
            // Both SELECTs append the IIF(DELETED(), 'D', '') expression as controllo. The by-code
            // query is at position 0 and the by-day query at position 1, matching the numbers that
            // GetDataByXXCode and GetDataByGiorno pass to Riempi.
            return new OdbcCommand[] {
                this.Comando("SELECT *, IIF(DELETED(), 'D', '') AS controllo FROM appunta WHERE db_xxcode = ?", Parametro("db_xxcode", OdbcType.VarChar)),
                this.Comando("SELECT *, IIF(DELETED(), 'D', '') AS controllo FROM appunta WHERE db_apdata = ?", Parametro("db_apdata", OdbcType.Date)) };
        }

        /// <summary>
        /// Each call returns a new table that is not part of any DataSetUser. Its rows are the
        /// records whose db_xxcode equals the argument, each carrying controllo "D" or "".
        /// </summary>
        public virtual DataSetUser.appuntaDataTable GetDataByXXCode(string db_xxcode) {
            DataSetUser.appuntaDataTable dataTable = new DataSetUser.appuntaDataTable();
            // The 0 matches the position of the by-code SELECT in InitCommandCollection.
            this.Riempi(dataTable, 0, db_xxcode);
            return dataTable;
        }

        /// <summary>
        /// The date is bound as OdbcType.Date, so only the day part of the argument matters for the
        /// match with db_apdata.
        /// </summary>
        public virtual DataSetUser.appuntaDataTable GetDataByGiorno(DateTime db_apdata) {
            DataSetUser.appuntaDataTable dataTable = new DataSetUser.appuntaDataTable();
            // The 1 matches the position of the by-day SELECT in InitCommandCollection.
            this.Riempi(dataTable, 1, db_apdata);
            return dataTable;
        }

        /// <summary>
        /// DbDataAdapter.Update sends each row marked Deleted in the table through the
        /// DeleteCommand set in InitAdapter, and returns the number of rows it updated.
        /// </summary>
        public virtual int Update(DataSetUser.appuntaDataTable dataTable) {
            return this.Adapter.Update(dataTable);
        }
    }

    /// <summary>
    /// APPUCALE in dbf.
    /// </summary>
    public partial class appucaleTableAdapter : OdbcTableAdapter {

        /// <summary>
        /// Reads from the same ConnectionStringUser source as the appunta adapter.
        /// </summary>
        protected override string ConnectionString { get { return global::AgendaSync.Properties.Settings.Default.ConnectionStringUser; } }

        /// <summary>
        /// SELECT * returns every field, and the fill keeps those whose names match a column of
        /// appucaleDataTable.
        /// </summary>
        protected override OdbcCommand[] InitCommandCollection() {
            return new OdbcCommand[] {
                this.Comando("SELECT * FROM appucale") };
        }

        /// <summary>
        /// Fills the table passed in rather than a new one, and returns the value of Riempi for
        /// query 0.
        /// </summary>
        public virtual int Fill(DataSetUser.appucaleDataTable dataTable) {
            return this.Riempi(dataTable, 0);
        }
    }

    /// <summary>
    /// APPANTA: le eccezioni di un giorno.
    /// </summary>
    public partial class appantaTableAdapter : OdbcTableAdapter {

        /// <summary>
        /// Reads from the same ConnectionStringUser source as the other adapters.
        /// </summary>
        protected override string ConnectionString { get { return global::AgendaSync.Properties.Settings.Default.ConnectionStringUser; } }

        /// <summary>
        /// Names the five fields explicitly, in the same order as appantaDataTable's columns; the
        /// date is bound as OdbcType.Date.
        /// </summary>
        protected override OdbcCommand[] InitCommandCollection() {
            return new OdbcCommand[] {
                this.Comando("SELECT db_apdata, db_aporein, db_aporeou, db_apstudi, db_apmedic FROM appanta WHERE db_apdata = ?", Parametro("db_apdata", OdbcType.Date)) };
        }

        /// <summary>
        /// Each call returns a new table with the rows of the given day; its Count gives how many
        /// rows were found.
        /// </summary>
        public virtual DataSetUser.appantaDataTable GetDataByStudiDelGiorno(DateTime db_apdata) {
            DataSetUser.appantaDataTable dataTable = new DataSetUser.appantaDataTable();
            this.Riempi(dataTable, 0, db_apdata);
            return dataTable;
        }
    }

    /// <summary>
    /// RUBRSYNC: salva le righe aggiunte, modificate e cancellate (chiave email, id_gruppo, db_runome).
    /// </summary>
    public partial class rubrsyncTableAdapter : OdbcTableAdapter {

        /// <summary>
        /// Reads from the same ConnectionStringUser source as the other adapters.
        /// </summary>
        protected override string ConnectionString { get { return global::AgendaSync.Properties.Settings.Default.ConnectionStringUser; } }

        /// <summary>
        /// All three commands identify a record by email, id_gruppo and db_runome.
        /// </summary>
        protected override void InitAdapter(OdbcDataAdapter adapter) {
            // The three parameters take the original row values, so a deleted row is matched by
            // the key it had when it was read.
            adapter.DeleteCommand = this.Comando("DELETE FROM rubrsync WHERE email = ? AND id_gruppo = ? AND db_runome = ?",
                Parametro("email", OdbcType.VarChar, DataRowVersion.Original),
                Parametro("id_gruppo", OdbcType.VarChar, DataRowVersion.Original),
                Parametro("db_runome", OdbcType.VarChar, DataRowVersion.Original));
            // ODBC binds the 15 "?" placeholders by position, so the Parametro list must follow
            // the column list exactly: email is first and db_ruemail fifteenth. Swapping two
            // entries would store each value in the other's field.
            adapter.InsertCommand = this.Comando("INSERT INTO rubrsync (email, id_gruppo, db_runome, db_rusuffi, db_ruindir, db_rucitta, db_rucap, db_ruprovi, db_rutelef, db_ru2tele, db_rufax, db_note, db_ru3tele, db_ru4tele, db_ruemail) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)",
                Parametro("email", OdbcType.VarChar),
                Parametro("id_gruppo", OdbcType.VarChar),
                Parametro("db_runome", OdbcType.VarChar),
                Parametro("db_rusuffi", OdbcType.VarChar),
                Parametro("db_ruindir", OdbcType.VarChar),
                Parametro("db_rucitta", OdbcType.VarChar),
                Parametro("db_rucap", OdbcType.VarChar),
                Parametro("db_ruprovi", OdbcType.VarChar),
                Parametro("db_rutelef", OdbcType.VarChar),
                Parametro("db_ru2tele", OdbcType.VarChar),
                Parametro("db_rufax", OdbcType.VarChar),
                Parametro("db_note", OdbcType.VarChar),
                Parametro("db_ru3tele", OdbcType.VarChar),
                Parametro("db_ru4tele", OdbcType.VarChar),
                Parametro("db_ruemail", OdbcType.VarChar));
            // There are 18 placeholders: the first 15 take the current values for SET, the last 3
            // the original key for WHERE. If db_runome changes from A to B, the record still
            // stored as A is found and rewritten as B.
            adapter.UpdateCommand = this.Comando("UPDATE rubrsync SET email = ?, id_gruppo = ?, db_runome = ?, db_rusuffi = ?, db_ruindir = ?, db_rucitta = ?, db_rucap = ?, db_ruprovi = ?, db_rutelef = ?, db_ru2tele = ?, db_rufax = ?, db_note = ?, db_ru3tele = ?, db_ru4tele = ?, db_ruemail = ? WHERE email = ? AND id_gruppo = ? AND db_runome = ?",
                Parametro("email", OdbcType.VarChar),
                Parametro("id_gruppo", OdbcType.VarChar),
                Parametro("db_runome", OdbcType.VarChar),
                Parametro("db_rusuffi", OdbcType.VarChar),
                Parametro("db_ruindir", OdbcType.VarChar),
                Parametro("db_rucitta", OdbcType.VarChar),
                Parametro("db_rucap", OdbcType.VarChar),
                Parametro("db_ruprovi", OdbcType.VarChar),
                Parametro("db_rutelef", OdbcType.VarChar),
                Parametro("db_ru2tele", OdbcType.VarChar),
                Parametro("db_rufax", OdbcType.VarChar),
                Parametro("db_note", OdbcType.VarChar),
                Parametro("db_ru3tele", OdbcType.VarChar),
                Parametro("db_ru4tele", OdbcType.VarChar),
                Parametro("db_ruemail", OdbcType.VarChar),
                Parametro("email", OdbcType.VarChar, DataRowVersion.Original),
                Parametro("id_gruppo", OdbcType.VarChar, DataRowVersion.Original),
                Parametro("db_runome", OdbcType.VarChar, DataRowVersion.Original));
        }

        /// <summary>
        /// The array is empty, so this adapter has no read queries; it is used only to save changes
        /// through the commands set in InitAdapter.
        /// </summary>
        protected override OdbcCommand[] InitCommandCollection() {
            return new OdbcCommand[] { };
        }
    }
}
