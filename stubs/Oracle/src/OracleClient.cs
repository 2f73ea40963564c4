// Stand-in for Oracle.ManagedDataAccess.Client (Oracle's managed ADO.NET client), with the members the desktop
// program calls. It reaches the listener named in the connection string over TCP; it does not speak Oracle's wire
// protocol (no Oracle server is here), so opening fails with the error a client reports: no listener, or a
// listener the stand-in cannot talk to.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace Oracle.ManagedDataAccess.Client
{
    public class OracleException : DbException
    {
        public OracleException(int number, string message) : base("ORA-" + number.ToString("00000") + ": " + message)
        {
            Number = number;
        }

        public int Number { get; private set; }
    }

    public class OracleConnection : DbConnection
    {
        private string connectionString;
        private ConnectionState state = ConnectionState.Closed;

        public OracleConnection() { }

        public OracleConnection(string connectionString) { this.connectionString = connectionString; }

        public override string ConnectionString
        {
            get { return connectionString; }
            set { connectionString = value; }
        }

        public override string Database { get { return string.Empty; } }

        /// <summary>The "Data Source" of the connection string (a TNS descriptor, EZConnect or alias).</summary>
        public override string DataSource
        {
            get
            {
                var builder = new DbConnectionStringBuilder { ConnectionString = connectionString ?? string.Empty };
                object value;
                return builder.TryGetValue("Data Source", out value) ? Convert.ToString(value) : string.Empty;
            }
        }

        public override string ServerVersion { get { throw new InvalidOperationException("Connection is not open."); } }

        public override ConnectionState State { get { return state; } }

        public override void Open()
        {
            string dataSource = DataSource;
            Match host = Regex.Match(dataSource, @"HOST\s*=\s*(?<v>[^)\s]+)", RegexOptions.IgnoreCase);
            Match port = Regex.Match(dataSource, @"PORT\s*=\s*(?<v>\d+)", RegexOptions.IgnoreCase);
            Match ezConnect = Regex.Match(dataSource, @"^(//)?(?<host>[^:/()\s]+)(:(?<port>\d+))?(/|$)");
            string hostName = host.Success ? host.Groups["v"].Value : ezConnect.Success ? ezConnect.Groups["host"].Value : null;
            int portNumber = port.Success ? int.Parse(port.Groups["v"].Value) : ezConnect.Success && ezConnect.Groups["port"].Success ? int.Parse(ezConnect.Groups["port"].Value) : 1521;
            if (string.IsNullOrEmpty(hostName))
                throw new OracleException(12154, "TNS:could not resolve the connect identifier specified");

            try
            {
                using (var client = new TcpClient())
                    client.Connect(hostName, portNumber);
            }
            catch (SocketException)
            {
                throw new OracleException(12541, "TNS:no listener");
            }

            throw new OracleException(12560, "TNS:protocol adapter error (the Oracle client stand-in cannot talk to the listener at " + hostName + ":" + portNumber + ")");
        }

        public override void Close() { state = ConnectionState.Closed; }

        public override void ChangeDatabase(string databaseName) { throw new NotSupportedException(); }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { throw new InvalidOperationException("Connection is not open."); }

        protected override DbCommand CreateDbCommand() { throw new NotSupportedException("Use new OracleCommand(sql, connection)."); }
    }

    public class OracleParameter
    {
        public OracleParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        public string ParameterName { get; set; }
        public object Value { get; set; }
    }

    public class OracleParameterCollection : List<OracleParameter>
    {
    }

    public class OracleCommand : IDisposable
    {
        public OracleCommand(string commandText, OracleConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
            Parameters = new OracleParameterCollection();
        }

        public string CommandText { get; set; }
        public OracleConnection Connection { get; set; }
        public bool BindByName { get; set; }
        public OracleParameterCollection Parameters { get; private set; }

        /// <summary>Needs an open connection, which the stand-in never has (it cannot open one).</summary>
        public int ExecuteNonQuery()
        {
            throw new InvalidOperationException("Connection must be open for this operation.");
        }

        public void Dispose() { }
    }
}
