/*
 * Cmdlets that work over the connection supplied by DBCmdlet. One runs arbitrary SQL and returns
 * the first result table or its rows, one lists database names, and one shrinks a SQL Server
 * transaction log. The query cmdlet locates a matching data adapter by reflection, so it is not
 * tied to one provider type. The other two rely on SQL Server catalog views.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Data;
using System.Data.SqlClient;

using Belveza.Data.DB;
using Belveza.Data;

namespace CalriZa.DB
{
   [Cmdlet(VerbsCommon.Get, "ELODBDataTable")]
   [OutputType(typeof(DataTable))]
   [OutputType(typeof(DataRow), ParameterSetName = new string[] { "ReturnRow" })]
   public class GetELODBDataTableCmd : DBCmdlet
   {
      [Parameter(Mandatory = true)]
      public string SQL { get; set; }

      [Parameter(Mandatory = false, ParameterSetName = "ReturnRow")]
      public SwitchParameter ReturnRows { get; set; }

      protected override void ProcessRecord()
      {
         base.ProcessRecord();

         var ds = new DataSet();

         // The adapter type is derived from the connection type's name and namespace. For example,
         // SqlConnection in System.Data.SqlClient yields System.Data.SqlClient.SqlDataAdapter,
         // looked up in the connection's own assembly.
         var assembly = Connection.GetType().Namespace;
         var connName = Connection.GetType().Name.Replace("Connection", string.Empty);
         var daName = connName + "DataAdapter";
         var cbName = connName + "CommandBuilder";
         var daType = Connection.GetType().Assembly.GetType(assembly + "." + daName);
         var cbType = Connection.GetType().Assembly.GetType(assembly + "." + cbName);
         
         using (var cmd = Connection.CreateCommand())
         {
            cmd.CommandText = SQL;
            cmd.Connection = Connection;
            cmd.CommandTimeout = CommandTimeout;

            // The adapter type needs a constructor that takes the command. If no type was found,
            // daType is null and CreateInstance throws.
            var da = (IDataAdapter)Activator.CreateInstance(daType, cmd);
            da.Fill(ds);     
                 
         }

         // Only the first table is returned, even when the SQL yields several result sets.
         if (ds.Tables.Count > 0)
         {
            var dt = ds.Tables[0];

            // With ReturnRows, each DataRow goes to the pipeline separately. Without it, the whole
            // table is emitted as one object.
            if (ReturnRows.ToBool())
            {
               foreach (DataRow dr in dt.Rows)
                  WriteObject(dr);
            }
            else
               WriteObject(dt);
         }
      }

   }

   [Cmdlet(VerbsCommon.Get, "DBNames")]
   public class GetDBNamesCmd : DBCmdlet
   {
     
      protected override void ProcessRecord()
      {
         base.ProcessRecord();

         var helper = GetDBHelper();

         // Queries the SQL Server catalog view sys.databases, so this works only against SQL
         // Server.
         var sql = "SELECT name FROM sys.databases";
         var dt = helper.GetDataTable(sql);
         foreach (DataRow row in dt.Rows)
         {
            var dbName = (string)row["name"];
            WriteObject(dbName);
         }
      }
      
   }



   [Cmdlet("Shrink", "DBTransLog")]
   public class ShrinkDBTransLog : DBCmdlet
   {
      [Parameter(Mandatory = true)]
      public string DBName { get; set; }
      protected override void ProcessRecord()
      {
         base.ProcessRecord();
         if (Connection is SqlConnection )
         {
            var sql = @"SELECT
                    mf.name
FROM        
    sys.master_files mf
INNER JOIN
    sys.databases db ON db.database_id = mf.database_id

    where type_desc = 'LOG' and db.name = @dbName";
            string logName;
            string recoveryModel;
            using (var cmd = Connection.CreateCommand())
            {
               cmd.CommandText = sql;
               var dbNameParam = cmd.CreateParameter();
               dbNameParam.ParameterName = "@dbName";
               dbNameParam.Value = (object)DBName ?? DBNull.Value;
               cmd.Parameters.Add(dbNameParam);
               // ExecuteScalar returns the first column of the first row, or null when no log file
               // matches. A null result leads to the warning below.
               logName = (string)cmd.ExecuteScalar();
               // The same command and its @dbName parameter are reused for the second query.
               cmd.CommandText = "SELECT recovery_model_desc FROM sys.databases WHERE name = @dbName";
               // The current recovery model is read before it is changed, so it can be restored
               // afterwards.
               recoveryModel = (string)cmd.ExecuteScalar();
               
            }

            if (!string.IsNullOrEmpty(logName))
            {
               var quotedDBName = QuoteName(DBName);
               List<string> lstSql = new List<string>();
               // Order matters. First switch to the target database, then drop to SIMPLE recovery
               // so the log can be truncated, then shrink the log file to a 1 MB target, and
               // finally restore the saved model.
               lstSql.Add("USE " + quotedDBName);
               lstSql.Add("ALTER DATABASE " + quotedDBName + " SET RECOVERY SIMPLE");
               lstSql.Add("DBCC SHRINKFILE(" + QuoteName(logName) + ", 1)");
               lstSql.Add("ALTER DATABASE " + quotedDBName + " SET RECOVERY " + recoveryModel);
               var helper = GetDBHelper();
               helper.Execute(lstSql.ToArray(), true);

            }
            else
            {
               WriteWarning("Cannot find log file for database " + DBName);
            }
            
         }
         else
            WriteObject("Unsupported connection type " + Connection.GetType().Name);
      }

      /// <summary>
      /// Wraps a name as a bracketed SQL Server identifier and doubles any closing bracket. For
      /// example, a]b becomes [a]]b] and null becomes [].
      /// </summary>
      private static string QuoteName(string name)
      {
         return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
      }
   }

}
