/*
 * Lists the current database's indexes with fragmentation, page count, size in MB and row count,
 * optionally for one table only, and writes each as a Schema.DBIndex. The SQL text is built as a
 * string and run through the DBHelper from GetDBHelper. Each returned DataRow becomes one output
 * object.
 */
using Belveza.Management.Services;
using System;
using System.Data;
using System.Management.Automation;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Get, "DBIndexes")]
    public class GetDBIndexesCmd : DBCmdlet
    {
        /// <summary>
        /// When null or empty, no table filter is added and every index of the database is
        /// returned.
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Table name to get indexes for (empty all indexes for database)")]
        public string TableName { get; set; }


        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            // Rows are collapsed per index by the GROUP BY, so fragmentation is the maximum over
            // partitions and page counts are summed. Size is used pages times 8 KB divided by
            // 1024.0, so 256 used pages give 2048 KB, or 2.0 MB.
            string sql = @"SELECT dbschemas.[name] as 'SchemaName',
dbtables.[name] as 'TableName',
dbindexes.[name] as 'IndexName',
Index_Type_Desc As Type,
max(indexstats.avg_fragmentation_in_percent) As Fragmentation,
sum(indexstats.page_count) As PageCount,
(SUM(s.[used_page_count]) * 8) / 1024.0 AS Size,
SUM(s.row_count) As [RowCount]
FROM sys.dm_db_index_physical_stats(DB_ID(), NULL, NULL, NULL, NULL) AS indexstats
INNER JOIN sys.tables dbtables on dbtables.[object_id] = indexstats.[object_id]
INNER JOIN sys.schemas dbschemas on dbtables.[schema_id] = dbschemas.[schema_id]
INNER JOIN sys.indexes AS dbindexes ON dbindexes.[object_id] = indexstats.[object_id] AND indexstats.index_id = dbindexes.index_id
inner join sys.dm_db_partition_stats AS s on s.index_id = dbindexes.index_id and s.object_id = dbindexes.object_id
WHERE indexstats.database_id = DB_ID() ";
            // Appended before the GROUP BY clause below. Single quotes in the name are doubled so
            // the value stays one SQL string literal, e.g. O'Brien becomes O''Brien.
            if (!string.IsNullOrEmpty(TableName))
                sql += @" and dbtables.[name] = '" + TableName.Replace("'", "''") + "' ";

            sql += "GROUP BY dbschemas.[name], dbtables.[name], dbindexes.[name], Index_Type_Desc";

            DBHelper dbHelper = GetDBHelper();
            DataTable dt = dbHelper.GetDataTable(sql);
            foreach (DataRow row in dt.Rows)
            {
                CalriZa.Schema.DBIndex index = new Schema.DBIndex(row);
                WriteObject(index);
            }
        }
    }
}
