/*
 * Lists the companies in the Company table. For each row with a name, it reads one row from that
 * company's "<prefix>$Company Information" table and copies the non-null columns into a property
 * dictionary. It writes one NAVMandatoryInfo per company, with TablePrefix supplying the prefix
 * from the name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Management.Automation;
using CalriZa.DB;

namespace CalriZa.Navision
{
    public class NAVMandatoryInfo
    {
        /// <summary>
        /// True only when the company information row came back non-null.
        /// </summary>
        public bool SchemaVerified { get; set; }

        public string Id { get; set; }

        public string Name { get; set; }

        public Dictionary<string, object> Properties { get; set; } = new Dictionary<string, object>();

        /// <summary>
        /// Dots become underscores, so Main.Co gives Main_Co; a null or empty name is returned
        /// unchanged.
        /// </summary>
        public string TablePrefix
        {
            get
            {
                string name = Name;
                if (!string.IsNullOrEmpty(name))
                {
                    char[] invChars = new char[] { '.' };
                    for (int i = 0; i < invChars.Length; i++)
                    {
                        name = name.Replace(invChars[i], '_');
                    }
                }

                return name;
            }
        }
    }


    [Cmdlet(VerbsCommon.Get, "NAVMandatories")]
    [OutputType(typeof(NAVMandatoryInfo))]
    public class GetNAVMandatoriesCmd : DBCmdlet
    {
        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            string sqlCmd = "SELECT Name,Id FROM Company";

            DBHelper dbh = GetDBHelper();
            DataTable table = dbh.GetDataTable(sqlCmd);
            foreach (DataRow row in table.Rows)
            {
                // Rows with a null Name are skipped, and a null Id converts to an empty string.
                if (!Convert.IsDBNull(row["Name"]))
                {
                    NAVMandatoryInfo info = new NAVMandatoryInfo();
                    info.Name = Convert.ToString(row["Name"]);
                    info.Id = Convert.ToString(row["Id"]);

                    string prefix = info.TablePrefix;

                    // Closing brackets are doubled so the bracketed identifier stays intact: A]B
                    // yields [A]]B$Company Information].
                    sqlCmd = "SELECT * FROM ["+prefix.Replace("]", "]]")+"$Company Information]";
                    DataRow compInfo = dbh.GetDataRow(sqlCmd, throwError: true);
                    if (compInfo != null)
                    {
                        // Columns holding DBNull are left out, so Properties can lack a key even
                        // when the column exists.
                        foreach(DataColumn column in compInfo.Table.Columns)
                        {
                            var value = compInfo[column.ColumnName];
                            if (!Convert.IsDBNull(value))
                            {
                                info.Properties[column.ColumnName] = value;
                            }
                        }
                        info.SchemaVerified = true;
                    }

                    WriteObject(info);
                }
            }
        }
    }
}
