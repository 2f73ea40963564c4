using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using MySqlConnector;

namespace Vibemosphere.hMailServer.XPO
{
    /// <summary>
    /// Reads and changes domains and accounts in the database of an hMailServer (MSSQL or MySQL/MariaDB).
    /// </summary>
    public class HMailRepository : IDisposable
    {
        /// <summary>hm_accounts.accountpwencryption of passwords stored as salt + SHA256(salt + password).</summary>
        private const byte PasswordEncryptionSha256 = 3;

        private readonly DbConnection connection;

        public HMailRepository(string databaseType, string connectionString)
        {
            switch ((databaseType ?? string.Empty).Trim().ToUpperInvariant())
            {
                case "MSSQL":
                    connection = new SqlConnection(connectionString);
                    break;
                case "MYSQL":
                    connection = new MySqlConnection(connectionString);
                    break;
                default:
                    throw new NotSupportedException("Unsupported hMailServer database type: " + databaseType);
            }
        }

        public static string BuildConnectionString(string databaseType, string server, string database, string user, string password, int port)
        {
            switch ((databaseType ?? string.Empty).Trim().ToUpperInvariant())
            {
                case "MSSQL":
                    var sql = new SqlConnectionStringBuilder
                    {
                        DataSource = port > 0 ? server + "," + port.ToString(CultureInfo.InvariantCulture) : server,
                        InitialCatalog = database
                    };
                    if (string.IsNullOrEmpty(user))
                    {
                        sql.IntegratedSecurity = true;
                    }
                    else
                    {
                        sql.UserID = user;
                        sql.Password = password ?? string.Empty;
                    }
                    return sql.ConnectionString;
                case "MYSQL":
                    var mySql = new MySqlConnectionStringBuilder
                    {
                        Server = server,
                        Port = port > 0 ? (uint)port : 3306u,
                        Database = database,
                        UserID = user ?? string.Empty,
                        Password = password ?? string.Empty
                    };
                    return mySql.ConnectionString;
                default:
                    throw new NotSupportedException("Unsupported hMailServer database type: " + databaseType);
            }
        }

        /// <summary>The MD5 hash (lower-case hex) hMailServer keeps as AdministratorPassword.</summary>
        public static string CreateMd5Hash(string value)
        {
            using (MD5 md5 = MD5.Create())
                return ToHex(md5.ComputeHash(Encoding.UTF8.GetBytes(value ?? string.Empty)));
        }

        /// <summary>Opens the connection and reads hm_domains: fails when the database is no hMailServer database.</summary>
        public void TestConnection()
        {
            using (DbCommand command = CreateCommand("SELECT COUNT(*) FROM hm_domains"))
                command.ExecuteScalar();
        }

        public IReadOnlyList<HMailDomainRecord> ListDomains()
        {
            var result = new List<HMailDomainRecord>();
            using (DbCommand command = CreateCommand("SELECT domainid, domainname, domainactive FROM hm_domains ORDER BY domainname"))
            using (DbDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    result.Add(new HMailDomainRecord
                    {
                        DomainId = Convert.ToInt64(reader.GetValue(0), CultureInfo.InvariantCulture),
                        DomainName = reader.GetValue(1) as string,
                        Active = Convert.ToInt32(reader.GetValue(2), CultureInfo.InvariantCulture) != 0
                    });
                }
            }
            return result;
        }

        public IReadOnlyList<HMailAccountRecord> ListAccounts()
        {
            return ReadAccounts(
                "SELECT a.accountid, a.accountdomainid, d.domainname, a.accountaddress, a.accountactive, a.accountpwencryption " +
                "FROM hm_accounts a LEFT JOIN hm_domains d ON d.domainid = a.accountdomainid ORDER BY a.accountaddress");
        }

        /// <summary>Creates the account localPart@domainName with a salted SHA256 password.</summary>
        public HMailAccountRecord CreateAccount(long domainId, string domainName, string localPart, string password, bool active)
        {
            if (string.IsNullOrWhiteSpace(localPart) || localPart.IndexOf('@') >= 0)
                throw new ArgumentException("The local part of the address is empty or holds '@'.", nameof(localPart));

            string address = localPart.Trim() + "@" + domainName;
            const string insert =
                "INSERT INTO hm_accounts (accountdomainid, accountadminlevel, accountaddress, accountpassword, accountactive, accountisad, " +
                "accountaddomain, accountadusername, accountmaxsize, accountvacationmessageon, accountvacationmessage, accountvacationsubject, " +
                "accountpwencryption, accountforwardenabled, accountforwardaddress, accountforwardkeeporiginal, accountenablesignature, " +
                "accountsignatureplaintext, accountsignaturehtml, accountlastlogontime, accountvacationexpires, accountvacationexpiredate, " +
                "accountpersonfirstname, accountpersonlastname) VALUES (@domainid, 0, @address, @password, @active, 0, '', '', 0, 0, '', '', " +
                "@encryption, 0, '', 0, 0, '', '', @now, 0, @now, '', '')";
            using (DbCommand command = CreateCommand(insert))
            {
                AddParameter(command, "@domainid", domainId);
                AddParameter(command, "@address", address);
                AddParameter(command, "@password", CreateSha256Hash(password));
                AddParameter(command, "@active", active ? 1 : 0);
                AddParameter(command, "@encryption", (int)PasswordEncryptionSha256);
                AddParameter(command, "@now", DateTime.Now);
                command.ExecuteNonQuery();
            }

            DbCommand select = CreateCommand(
                "SELECT a.accountid, a.accountdomainid, d.domainname, a.accountaddress, a.accountactive, a.accountpwencryption " +
                "FROM hm_accounts a LEFT JOIN hm_domains d ON d.domainid = a.accountdomainid WHERE a.accountaddress = @address");
            AddParameter(select, "@address", address);
            IReadOnlyList<HMailAccountRecord> created = ReadAccounts(select);
            if (created.Count == 0)
                throw new InvalidOperationException("The account " + address + " was not found after it was created.");
            return created[0];
        }

        public void SetAccountActive(long accountId, bool active)
        {
            using (DbCommand command = CreateCommand("UPDATE hm_accounts SET accountactive = @active WHERE accountid = @id"))
            {
                AddParameter(command, "@active", active ? 1 : 0);
                AddParameter(command, "@id", accountId);
                if (command.ExecuteNonQuery() == 0)
                    throw new InvalidOperationException("No account with id " + accountId + ".");
            }
        }

        /// <summary>hMailServer's salted SHA256: a 6-character salt followed by SHA256(salt + password) in hex.</summary>
        private static string CreateSha256Hash(string password)
        {
            byte[] saltBytes = new byte[3];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
                random.GetBytes(saltBytes);
            string salt = ToHex(saltBytes);
            using (SHA256 sha = SHA256.Create())
                return salt + ToHex(sha.ComputeHash(Encoding.UTF8.GetBytes(salt + (password ?? string.Empty))));
        }

        public void Dispose()
        {
            connection.Dispose();
        }

        private IReadOnlyList<HMailAccountRecord> ReadAccounts(string sql)
        {
            return ReadAccounts(CreateCommand(sql));
        }

        private static IReadOnlyList<HMailAccountRecord> ReadAccounts(DbCommand command)
        {
            var result = new List<HMailAccountRecord>();
            using (command)
            using (DbDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    result.Add(new HMailAccountRecord
                    {
                        AccountId = Convert.ToInt64(reader.GetValue(0), CultureInfo.InvariantCulture),
                        AccountDomainId = Convert.ToInt64(reader.GetValue(1), CultureInfo.InvariantCulture),
                        DomainName = reader.IsDBNull(2) ? null : Convert.ToString(reader.GetValue(2), CultureInfo.InvariantCulture),
                        AccountAddress = Convert.ToString(reader.GetValue(3), CultureInfo.InvariantCulture),
                        Active = Convert.ToInt32(reader.GetValue(4), CultureInfo.InvariantCulture) != 0,
                        PasswordEncryption = Convert.ToByte(reader.GetValue(5), CultureInfo.InvariantCulture)
                    });
                }
            }
            return result;
        }

        private DbCommand CreateCommand(string sql)
        {
            if (connection.State != ConnectionState.Open)
                connection.Open();
            DbCommand command = connection.CreateCommand();
            command.CommandText = sql;
            return command;
        }

        private static void AddParameter(DbCommand command, string name, object value)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value;
            command.Parameters.Add(parameter);
        }

        private static string ToHex(byte[] bytes)
        {
            var builder = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
                builder.Append(b.ToString("x2", CultureInfo.InvariantCulture));
            return builder.ToString();
        }
    }
}
