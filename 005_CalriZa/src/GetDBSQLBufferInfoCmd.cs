/*
 * Reports how much of the SQL Server buffer pool each database occupies by counting cached 8 KB
 * pages from sys.dm_os_buffer_descriptors, writing one Schema.DBBufferInfo per database row.
 */
using Belveza.Management.Services;
using System.Data;
using System.Management.Automation;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Get, "DBSQLBufferInfo")]
    public class GetDBSQLBufferInfoCmd : DBCmdlet
    {
        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            // SizeKB is the page count times 8 and Size converts it to MB, so 1280 cached pages
            // give 10240 KB and 10.0 MB. The inner join drops buffer entries whose database_id has
            // no row in sys.databases.
            string sql = @"SELECT sq1.*, sq1.SizeKB / 1024.0 as Size, db.name As DatabaseName FROM 
(
SELECT
    database_id As DatabaseID,
    COUNT(*) * 8 As SizeKB
FROM sys.dm_os_buffer_descriptors
GROUP BY dm_os_buffer_descriptors.database_id
) sq1 INNER JOIN sys.databases db ON db.database_id = sq1.DatabaseID";

            // The DBHelper is built here from this cmdlet and Connection rather than through
            // GetDBHelper.
            DBHelper dbHelper = new DBHelper(this, Connection);
            DataTable dt = dbHelper.GetDataTable(sql);
            foreach (DataRow row in dt.Rows)
            {
                CalriZa.Schema.DBBufferInfo info = new Schema.DBBufferInfo(row);
                WriteObject(info);
            }
        }
    }
}
