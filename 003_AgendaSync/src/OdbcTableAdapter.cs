using System.ComponentModel;
using System.Data;
using System.Data.Odbc;

namespace AgendaSync
{
    /// <summary>
    /// Parte comune dei TableAdapter dei DataSet: l'adapter ODBC con i comandi di salvataggio, la
    /// connessione (se il chiamante non ne passa una, quella delle impostazioni) e le query di
    /// selezione. I parametri sono posizionali: i valori vanno ai ? nell'ordine.
    /// </summary>
    [DesignerCategory("code")]
    public abstract class OdbcTableAdapter : Component
    {
        private OdbcDataAdapter _adapter;
        private OdbcConnection _connection;
        private OdbcCommand[] _commandCollection;

        protected OdbcTableAdapter()
        {
            this.ClearBeforeFill = true;
        }

        protected internal OdbcDataAdapter Adapter
        {
            get
            {
                if (this._adapter == null)
                {
                    this._adapter = new OdbcDataAdapter();
                    this.InitAdapter(this._adapter);
                }
                return this._adapter;
            }
        }

        internal OdbcConnection Connection
        {
            get
            {
                if (this._connection == null)
                {
                    this._connection = new OdbcConnection(this.ConnectionString);
                }
                return this._connection;
            }
            set
            {
                this._connection = value;
                foreach (OdbcCommand cmd in new OdbcCommand[] { this.Adapter.InsertCommand, this.Adapter.UpdateCommand, this.Adapter.DeleteCommand })
                {
                    if (cmd != null)
                    {
                        cmd.Connection = value;
                    }
                }
                foreach (OdbcCommand cmd in this.CommandCollection)
                {
                    cmd.Connection = value;
                }
            }
        }

        protected OdbcCommand[] CommandCollection
        {
            get
            {
                if (this._commandCollection == null)
                {
                    this._commandCollection = this.InitCommandCollection();
                }
                return this._commandCollection;
            }
        }

        public bool ClearBeforeFill { get; set; }

        protected abstract string ConnectionString { get; }

        protected virtual void InitAdapter(OdbcDataAdapter adapter)
        {
        }

        protected abstract OdbcCommand[] InitCommandCollection();

        protected OdbcCommand Comando(string sql, params OdbcParameter[] parametri)
        {
            OdbcCommand cmd = new OdbcCommand(sql, this.Connection);
            cmd.CommandType = CommandType.Text;
            cmd.Parameters.AddRange(parametri);
            return cmd;
        }

        /// <summary>
        /// Parametro legato alla colonna: per i salvataggi prende il valore della riga, per le
        /// cancellazioni e le chiavi delle modifiche il valore originale.
        /// </summary>
        protected static OdbcParameter Parametro(string colonna, OdbcType tipo, DataRowVersion versione = DataRowVersion.Current)
        {
            return new OdbcParameter(colonna, tipo, 0, ParameterDirection.Input, false, 0, 0, colonna, versione, null);
        }

        /// <summary>
        /// Riempie la tabella con la query numero comando e i valori dei suoi parametri.
        /// </summary>
        protected int Riempi(DataTable dataTable, int comando, params object[] valori)
        {
            this.Adapter.SelectCommand = this.CommandCollection[comando];
            for (int i = 0; i < valori.Length; i++)
            {
                this.Adapter.SelectCommand.Parameters[i].Value = valori[i] ?? System.DBNull.Value;
            }
            if (this.ClearBeforeFill)
            {
                dataTable.Clear();
            }
            return this.Adapter.Fill(dataTable);
        }
    }
}
