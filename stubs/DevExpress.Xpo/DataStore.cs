/*
 * Stand-in for DevExpress.Xpo (not the vendor library): the data store. Every connection string
 * names one in-memory database that lives as long as the process; its tables hold rows by key.
 */
using System;
using System.Collections.Generic;

namespace DevExpress.Xpo.DB
{
    public enum AutoCreateOption
    {
        DatabaseAndSchema
    }

    public interface IDataStore
    {
        void UpdateSchema(bool dontCreateIfFirstTableNotExist);
    }

    internal sealed class InMemoryDataStore : IDataStore
    {
        private static readonly Dictionary<string, InMemoryDataStore> s_databases = new Dictionary<string, InMemoryDataStore>();

        private readonly Dictionary<string, Dictionary<object, Dictionary<string, object>>> m_tables = new Dictionary<string, Dictionary<object, Dictionary<string, object>>>();
        private readonly Dictionary<string, int> m_lastKeys = new Dictionary<string, int>();

        /// <summary>
        /// Opens the database of the connection string, creating it the first time.
        /// </summary>
        internal static InMemoryDataStore Open(string connectionString, AutoCreateOption autoCreateOption)
        {
            lock (s_databases)
            {
                InMemoryDataStore store;
                if (!s_databases.TryGetValue(connectionString, out store))
                    s_databases.Add(connectionString, store = new InMemoryDataStore());
                return store;
            }
        }

        /// <summary>
        /// Nothing to do for the tables given (none): a table is made when its first row is written.
        /// </summary>
        public void UpdateSchema(bool dontCreateIfFirstTableNotExist)
        {
        }

        /// <returns>a copy of the row, or null if the table has no row with that key</returns>
        internal Dictionary<string, object> Select(string table, object key)
        {
            lock (this)
            {
                Dictionary<object, Dictionary<string, object>> rows;
                Dictionary<string, object> row;
                if (!this.m_tables.TryGetValue(table, out rows) || !rows.TryGetValue(key, out row))
                    return null;
                return new Dictionary<string, object>(row);
            }
        }

        internal void Write(string table, object key, Dictionary<string, object> row)
        {
            lock (this)
            {
                Dictionary<object, Dictionary<string, object>> rows;
                if (!this.m_tables.TryGetValue(table, out rows))
                    this.m_tables.Add(table, rows = new Dictionary<object, Dictionary<string, object>>());
                rows[key] = new Dictionary<string, object>(row);
            }
        }

        internal int NextKey(string table)
        {
            lock (this)
            {
                int last;
                this.m_lastKeys.TryGetValue(table, out last);
                this.m_lastKeys[table] = ++last;
                return last;
            }
        }
    }
}
