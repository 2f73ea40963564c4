/*
 * Lists the current database's user tables with row count and total, used and unused space in MB,
 * writing one Schema.DBTable per result row.
 */
using Belveza.Management.Services;
using System.Data;
using System.Management.Automation;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Get, "DBTables")]
    public class GetDBTablesCmd : DBCmdlet
    {
        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // Space sums allocation-unit pages over all indexes and partitions of a table and
            // converts 8 KB pages to MB. For example, 640 total and 512 used pages give Size 5.00,
            // UsedSize 4.00 and UnusedSize 1.00. Tables flagged is_ms_shipped and names starting
            // with dt are excluded. Because p.rows is also a grouping column, a table whose
            // partitions report different row counts yields more than one row.
            string sql = @"
SELECT 
    t.NAME AS TableName,
    s.Name AS SchemaName,
    p.rows AS [RowCount],    
    CAST(ROUND(((SUM(a.total_pages) * 8) / 1024.00), 2) AS NUMERIC(36, 2)) AS Size,    
    CAST(ROUND(((SUM(a.used_pages) * 8) / 1024.00), 2) AS NUMERIC(36, 2)) AS UsedSize,     
    CAST(ROUND(((SUM(a.total_pages) - SUM(a.used_pages)) * 8) / 1024.00, 2) AS NUMERIC(36, 2)) AS UnusedSize
FROM 
    sys.tables t
INNER JOIN      
    sys.indexes i ON t.OBJECT_ID = i.object_id
INNER JOIN 
    sys.partitions p ON i.object_id = p.OBJECT_ID AND i.index_id = p.index_id
INNER JOIN 
    sys.allocation_units a ON p.partition_id = a.container_id
LEFT OUTER JOIN 
    sys.schemas s ON t.schema_id = s.schema_id
WHERE 
    t.NAME NOT LIKE 'dt%' 
    AND t.is_ms_shipped = 0
    AND i.OBJECT_ID > 255 
GROUP BY 
    t.Name, s.Name, p.Rows
	
 ";

            DBHelper dbHelper = GetDBHelper();
            DataTable dt = dbHelper.GetDataTable(sql);
            foreach (DataRow row in dt.Rows)
            {
                CalriZa.Schema.DBTable table = new Schema.DBTable(row);
                WriteObject(table);
            }
        }
    }
}
