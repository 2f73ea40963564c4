/*
 * Base PowerShell cmdlet that gives derived cmdlets one database connection and SQL helpers on it.
 * BeginProcessing opens an ODBC connection from DSN, UserName and Password unless one was passed
 * in through Connection, and only then marks it as owned. EndProcessing and Dispose close only an
 * owned connection. Derived cmdlets call the helpers from ProcessRecord, after BeginProcessing:
 * Execute runs statements in one transaction, GetDataTable fills a DataTable through the adapter
 * matching the connection's type, and GetFullTableName qualifies table names with Schema and
 * Database.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Reflection;

namespace CalriZa
{
    /// <summary>
    /// odbc cmdlet base
    /// </summary>
    public class OdbcCmdlet : Cmdlet, IDisposable
    {
        #region parameters

        /// <summary>
        /// data source name
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Data source name")]
        public String DSN { get; set; }

        /// <summary>
        /// user name
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "User name for connection")]
        public String UserName { get; set; }

        /// <summary>
        /// password
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Password for connection")]
        public String Password { get; set; }

        /// <summary>
        /// database
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Database name for the connection")]
        public String Database { get; set; }

        /// <summary>
        /// schema
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Schema name for the connection")]
        public String Schema { get; set; }

        /// <summary>
        /// connection object
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "The database connection object")]
        public IDbConnection Connection
        {
            get { return m_connection; }
            set { m_connection = value; }
        }

        #endregion

        #region Impl. Cmdlet

        /// <summary>
        /// True only when BeginProcessing created the connection; a connection passed in through
        /// Connection is never disposed here.
        /// </summary>
        protected IDbConnection m_connection = null;
        protected Boolean m_ownsConnection = false;

        protected override void BeginProcessing()
        {
            base.BeginProcessing();

            // A supplied Connection is used as is and nothing here opens it, so it must already be
            // open for Execute.
            if (m_connection == null)
            {
                // Setup ODBC connection
                base.WriteObject(String.Format("Setup ODBC connection for data source {0} with user {1} ...", DSN, UserName, Password));
                // The builder combines DSN, UID and PWD into one connection string and quotes
                // values that contain separators.
                OdbcConnectionStringBuilder builder = new OdbcConnectionStringBuilder();
                builder["DSN"] = DSN;
                builder["UID"] = UserName;
                builder["PWD"] = Password;
                String connectionString = builder.ConnectionString;

                // create
                try
                {
                    m_connection = new OdbcConnection(connectionString);
                    m_connection.Open();
                    base.WriteObject("Connection successfully established");
                }
                catch (Exception error)
                {
                    // The failed connection is disposed and cleared before the terminating error.
                    // Ownership is therefore never set, and EndProcessing and Dispose find nothing
                    // to close.
                    try
                    {
                        if (m_connection != null) m_connection.Dispose();
                    }
                    catch (Exception) { }
                    m_connection = null;
                    base.ThrowTerminatingError(new ErrorRecord(error, "Error connecting to database", ErrorCategory.InvalidArgument, DSN));
                }

                // mark
                m_ownsConnection = true;
            }
        }

        /// <summary>
        /// single script
        /// </summary>
        /// <param name="sql"></param>
        protected void Execute(String sql)
        {
            this.Execute(new String[] { sql });
        }

        /// <summary>
        /// multiple scripts
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        protected void Execute(String[] sql)
        {
            // All statements share one transaction on an open connection. If any statement fails,
            // the earlier ones are rolled back and the exception is rethrown, so callers see all
            // or nothing.
            IDbTransaction tx = null;
            try
            {
                // start transaction
                tx = this.Connection.BeginTransaction();

                // create/execute
                foreach (String currentSql in sql)
                {
                    // Each command is enlisted in tx, because ADO.NET providers reject commands on
                    // a connection that has a pending local transaction.
                    using (IDbCommand command = this.Connection.CreateCommand())
                    {
                        // init
                        command.Transaction = tx;
                        command.CommandText = currentSql;

                        // exec
                        command.ExecuteNonQuery();
                    }
                }

                // end transaction
                tx.Commit();
            }
            catch (Exception error)
            {
                // rollback
                try
                {
                    // Rollback failures are swallowed so that the statement's own exception is the
                    // one rethrown. If BeginTransaction failed, tx is null, and this call throws
                    // into the same swallowing catch.
                    tx.Rollback();
                }
                catch (Exception) { }

                // throw
                throw error;
            }
            finally
            {
                // dispose
                try
                {
                    tx.Dispose();
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// end processing
        /// </summary>
        protected override void EndProcessing()
        {
            // Only an owned connection is closed, and the field is cleared so that a later Dispose
            // does nothing.
            base.EndProcessing();

            // close connection
            if (m_connection != null && m_ownsConnection)
            {
                base.WriteObject("Closing ODBC connection");
                try
                {
                    m_connection.Dispose();
                    m_connection = null;
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// release an owned connection left open
        /// </summary>
        public void Dispose()
        {
            // Uses the same guard as EndProcessing, so calling it after EndProcessing or more than
            // once has no effect.
            if (m_connection != null && m_ownsConnection)
            {
                try
                {
                    m_connection.Dispose();
                    m_connection = null;
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// build full table name 
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        protected String GetFullTableName(String tableName)
        {
            return this.GetFullTableName(tableName, this.Database);
        }

        /// <summary>
        /// build full table name 
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="dbName"></param>
        /// <returns></returns>
        protected String GetFullTableName(String tableName, String dbName)
        {
            // create 
            String fullTableName = tableName;
            // Examples for userdata: Schema dbo with Database am gives am.dbo.userdata; Database
            // am alone gives am..userdata, with an empty schema part; Schema dbo alone gives
            // dbo.userdata; neither gives userdata.
            if (!String.IsNullOrEmpty(this.Schema)) fullTableName = this.Schema + "." + fullTableName;
            if (!String.IsNullOrEmpty(dbName))
            {
                if (String.IsNullOrEmpty(this.Schema))
                    fullTableName = dbName + ".." + fullTableName;
                else fullTableName = dbName + "." + fullTableName;
            }

            // ok
            return fullTableName;
        }

        /// <summary>
        /// fill data table
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        protected DataTable GetDataTable(String sql)
        {
            // init
            DataTable dt = new DataTable();

            // get data
            using (IDbCommand cmd = this.Connection.CreateCommand())
            {
                // fill
                cmd.CommandText = sql;
                cmd.Connection = this.Connection;

                // init
                IDbDataAdapter dbDataAdapter = null;

                // get data adapter and fill
                String adapterName = m_connection.GetType().Name.Replace("Connection", "");
                // The adapter type is derived from the connection type's name. OdbcConnection in
                // System.Data.Odbc leads to System.Data.Odbc.OdbcDataAdapter from the same
                // assembly. A connection type not named <Prefix>Connection makes CreateInstance
                // fail.
                String adapterNameFull = m_connection.GetType().Namespace + "." + adapterName + "DataAdapter";
                Type adapterType = m_connection.GetType().Assembly.GetType(adapterNameFull);

                // inti adapter
                dbDataAdapter = (IDbDataAdapter)Activator.CreateInstance(adapterType);
                dbDataAdapter.SelectCommand = cmd;

                // fill
                MethodInfo mi = dbDataAdapter.GetType().GetMethod("Fill", BindingFlags.Public | BindingFlags.Instance, null, new Type[] { typeof(DataTable) }, null);
                // IDbDataAdapter only declares Fill(DataSet), so the concrete adapter's
                // Fill(DataTable) overload is found by reflection and invoked.
                mi.Invoke(dbDataAdapter, new object[] { dt });
            }

            // ok
            return dt;
        }
        #endregion
    }
}
