/*
 * Exposes one DataRow's size, row count and name columns as typed read-only properties converted
 * on every read; decimal and long getters throw on DBNull, and string getters return an empty
 * string.
 */
using System;
using System.Data;

namespace CalriZa.Schema
{
    public class DBTable
    {
        private DataRow m_row = null;
        public DBTable(DataRow row)
        {
            m_row = row;
        }

        public decimal Size
        {
            get
            {
                return Convert.ToDecimal(m_row["Size"]);
            }
        }

        public decimal UsedSize
        {
            get
            {
                return Convert.ToDecimal(m_row["UsedSize"]);
            }
        }

        public decimal UnusedSize
        {
            // Read from its own UnusedSize column, not computed from Size and UsedSize.
            get
            {
                return Convert.ToDecimal(m_row["UnusedSize"]);
            }
        }

        public string SchemaName
        {
            get
            {
                return Convert.ToString(m_row["SchemaName"]);
            }
        }

        public string TableName
        {
            get
            {
                return Convert.ToString(m_row["TableName"]);
            }
        }

        public long RowCount
        {
            get
            {
                return Convert.ToInt64(m_row["RowCount"]);
            }
        }
    }
}
