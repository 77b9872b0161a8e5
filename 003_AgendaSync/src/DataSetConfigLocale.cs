// Typed DataSet scritto a mano nella forma del designer, con le sole parti usate dal programma.

using System;
using System.ComponentModel;
using System.Data;

namespace AgendaSync {

    /// <summary>
    /// Configurazione della postazione, salvata in XML in Program.fileConfigLocal.
    /// </summary>
    public partial class DataSetConfigLocale : DataSet {

        /// <summary>
        /// The table is created in InitClass and added to Tables, so this field and the DataSet's
        /// Tables collection hold the same table object.
        /// </summary>
        private ConfigurazioniDataTable tableConfigurazioni;

        /// <summary>
        /// BeginInit and EndInit bracket the schema setup, so creating and registering the table
        /// counts as initialization rather than as ordinary edits.
        /// </summary>
        public DataSetConfigLocale() {
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ConfigurazioniDataTable Configurazioni { get { return this.tableConfigurazioni; } }

        /// <summary>
        /// Sets the name and XML namespace used when the configuration is written and read back.
        /// IncludeSchema makes the schema travel with the data, and adding the table here is what
        /// makes Configurazioni appear in Tables.
        /// </summary>
        private void InitClass() {
            this.DataSetName = "DataSetConfigLocale";
            this.Prefix = "";
            this.Namespace = "http://tempuri.org/DataSetConfigLocale.xsd";
            this.EnforceConstraints = true;
            this.SchemaSerializationMode = SchemaSerializationMode.IncludeSchema;
            this.tableConfigurazioni = new ConfigurazioniDataTable();
            base.Tables.Add(this.tableConfigurazioni);
        }

        /// <summary>
        /// Il percorso del server, una sola riga.
        /// </summary>
        public partial class ConfigurazioniDataTable : TypedTableBase<ConfigurazioniRow> {
            private DataColumn columnPercorsoServer;

            public ConfigurazioniDataTable() {
                this.TableName = "Configurazioni";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public DataColumn PercorsoServerColumn { get { return this.columnPercorsoServer; } }

            /// <summary>
            /// Rows.Add throws an ArgumentException if the row already belongs to a table, so each
            /// row from NewConfigurazioniRow can be added only once.
            /// </summary>
            public void AddConfigurazioniRow(ConfigurazioniRow row) {
                this.Rows.Add(row);
            }

            /// <summary>
            /// The cast always succeeds because NewRowFromBuilder below makes every new row of this
            /// table a ConfigurazioniRow.
            /// </summary>
            public ConfigurazioniRow NewConfigurazioniRow() {
                return ((ConfigurazioniRow)(this.NewRow()));
            }

            private void InitClass() {
                this.columnPercorsoServer = new DataColumn("PercorsoServer", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnPercorsoServer);
            }

            /// <summary>
            /// Overriding this turns NewRow into a factory for typed rows, which the casts in this
            /// class depend on.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new ConfigurazioniRow(builder);
            }

            protected override Type GetRowType() {
                return typeof(ConfigurazioniRow);
            }
        }

        public partial class ConfigurazioniRow : DataRow {

            private ConfigurazioniDataTable tableConfigurazioni;

            /// <summary>
            /// Caches the owning table once, so PercorsoServer can reach its column without casting
            /// Table on every access.
            /// </summary>
            internal ConfigurazioniRow(DataRowBuilder rb) :
                    base(rb) {
                this.tableConfigurazioni = ((ConfigurazioniDataTable)(this.Table));
            }

            public string PercorsoServer {
                // A DBNull value reads as an empty string instead of throwing, so an unset path
                // and a blank path look the same to callers.
                get { return this.IsNull(this.tableConfigurazioni.PercorsoServerColumn) ? string.Empty : ((string)(this[this.tableConfigurazioni.PercorsoServerColumn])); }
                set { this[this.tableConfigurazioni.PercorsoServerColumn] = value; }
            }
        }
    }
}
