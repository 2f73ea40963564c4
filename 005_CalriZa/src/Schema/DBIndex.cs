/*
 * Exposes the columns of one DataRow as typed read-only properties, converting on each access, so
 * later changes to the row show through. The decimal and long getters throw when their column
 * holds DBNull, and the string getters return an empty string for it. Any getter throws when its
 * column is missing from the row.
 */
using System;
using System.Data;

namespace CalriZa.Schema
{
    public class DBIndex
    {
        private DataRow m_row = null;
        public DBIndex(DataRow row)
        {
            m_row = row;
        }

        public decimal Fragmentation
        {
            get
            {
                return Convert.ToDecimal(m_row["Fragmentation"]);
            }
        }

        public decimal Size
        {
            get
            {
                return Convert.ToDecimal(m_row["Size"]);
            }
        }

        public string Type
        {
            get
            {
                return Convert.ToString(m_row["Type"]);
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

        public string IndexName
        {
            get
            {
                return Convert.ToString(m_row["IndexName"]);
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
