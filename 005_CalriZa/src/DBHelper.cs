using JalteTia.IndexServer;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Connections;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Metastorage;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Management.Automation;


namespace CalriZa
{
    public class DBHelper
    {
        private PSCmdlet psCmdlet;

        public DBHelper(PSCmdlet psCmdlet, IDbConnection connection)
        {
            this.psCmdlet = psCmdlet;
            this.Connection = connection;
        }

        /// <summary>
        /// Command timeout in seconds. Default: 60
        /// </summary>
        public int CommandTimeout { get; set; } = 60;


        public IDbConnection Connection { get; set; }

        /// <summary>
        /// Executes an SQL statement without return values
        /// </summary>
        public int Execute(string sql)
        {
            int rVal = 0;
            using(IDbCommand cmd = Connection.CreateCommand())
            {
                cmd.CommandText = sql;
                cmd.CommandTimeout = this.CommandTimeout;
                rVal = cmd.ExecuteNonQuery();
            }
            return rVal;
        }

        /// <summary>
        /// Executes an array of SQL queries as string
        /// </summary>
        public int Execute(string[] sqlArray, bool continueOnError = false)
        {
            int rVal = 0;
            for(int i=0; i<sqlArray.Length; i++)
            {
                try
                {
                    rVal = rVal + Execute(sqlArray[i]);
                }
                catch(Exception ex) 
                {                    
                    // throw to stop the script execution
                    if (!continueOnError) throw;

                    // only a warning when over array sql
                    psCmdlet.WriteWarning("Error executing SQL " + sqlArray[i] + " --> " + ex.Message);
                }
            }
            return rVal;
        }

        /// <summary>
        /// Returns a DataTable with the result of a given sql statement
        /// </summary>
        public DataTable GetDataTable(string sql)
        {
            DataTable rVal = new DataTable();
            IDataAdapter da = null;
            IDbCommand cmd = null;

            try
            {

                psCmdlet.WriteVerbose("DataTable-SQL: " + sql);

                cmd = Connection.CreateCommand();
                cmd.CommandText = sql;
                cmd.CommandTimeout = this.CommandTimeout;

                // sql server?
                if (this.Connection is System.Data.SqlClient.SqlConnection)
                    da = new SqlDataAdapter((SqlCommand)cmd);
                else // another provider: its own data adapter beside the connection class
                    da = (IDataAdapter)Activator.CreateInstance(Connection.GetType().Assembly.GetType(Connection.GetType().Namespace + "." + Connection.GetType().Name.Replace("Connection", string.Empty) + "DataAdapter"), cmd);

                // fill table and return data table
                DataSet ds = new DataSet();
                da.Fill(ds);

                // return first table
                rVal = ds.Tables[0];

            }
            finally
            {
                // cleanup
                if (da is IDisposable) ((IDisposable)da).Dispose();
                if(cmd!= null) cmd.Dispose();           
            }
            return rVal;
        }


        /// <summary>
        /// Returns a resulting datarow or null
        /// </summary>
        public DataRow GetDataRow(string sql, bool throwError = false)
        {
            try
            {
                DataTable dt = GetDataTable(sql);
                if (dt.Rows.Count > 0)
                    return dt.Rows[0];
                return null;
            }
            catch(Exception ex)
            {
                if (throwError) throw;
                psCmdlet.WriteWarning("Exception catched while running query: " + ex.Message);
                return null;
            }          
        }
    }
}
