/*
 * Wraps a DataRow and exposes its Size, SizeKB and DatabaseName columns as typed read-only
 * properties, converted on each read; the decimal getters throw on DBNull, while DatabaseName
 * turns it into an empty string.
 */
using System;
using System.Data;

namespace CalriZa.Schema
{
    public class DBBufferInfo
    {
        private DataRow m_row = null;
        public DBBufferInfo(DataRow row)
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

        public decimal SizeKB
        {
            get
            {
                return Convert.ToDecimal(m_row["SizeKB"]);
            }
        }

        public string DatabaseName
        {
            get
            {
                return Convert.ToString(m_row["DatabaseName"]);
            }
        }
    }
}
