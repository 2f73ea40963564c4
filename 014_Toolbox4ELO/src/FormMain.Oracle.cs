using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Oracle.ManagedDataAccess.Client;

namespace Toolbox4ELO
{
    public partial class FormMain
    {
        private static readonly Regex OracleIdentifier = new Regex(@"^[A-Za-z][A-Za-z0-9_$#]{0,29}$");

        private string BuildOracleConnectionString(string host, int port, string protocol, string databaseName, string user, string password)
        {
            var builder = new DbConnectionStringBuilder
            {
                ["Data Source"] = "(DESCRIPTION=(ADDRESS=(PROTOCOL=" + (string.IsNullOrWhiteSpace(protocol) ? "TCP" : protocol) + ")(HOST=" + host + ")(PORT=" + (port <= 0 ? 1521 : port) + "))" +
                                  "(CONNECT_DATA=(SERVICE_NAME=" + databaseName + ")))",
                ["User Id"] = user,
                ["Password"] = password
            };
            return builder.ConnectionString;
        }

        /// <summary>The connection string of the admin user; SYS connects with the SYSDBA privilege.</summary>
        private string BuildOracleAdminConnectionString(string host, int port, string protocol, string databaseName, string user, string password)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = BuildOracleConnectionString(host, port, protocol, databaseName, user, password) };
            if (string.Equals(user, "sys", StringComparison.OrdinalIgnoreCase))
                builder["DBA Privilege"] = "SYSDBA";
            return builder.ConnectionString;
        }

        private void ValidateOraclePreparationOptions(OraclePreparationOptions options)
        {
            if (string.IsNullOrWhiteSpace(options.Host))
                throw new InvalidOperationException("Host is required.");
            if (options.Port <= 0 || options.Port > 65535)
                throw new InvalidOperationException("Port must be between 1 and 65535.");
            if (string.IsNullOrWhiteSpace(options.DatabaseName))
                throw new InvalidOperationException("Database name / SID is required.");
            if (string.IsNullOrWhiteSpace(options.AdminUser) || string.IsNullOrEmpty(options.AdminPassword))
                throw new InvalidOperationException("Admin user and password are required.");
            if (string.IsNullOrWhiteSpace(options.TablespaceDirectory))
                throw new InvalidOperationException("Tablespace data directory is required.");
            if (string.IsNullOrEmpty(options.DefaultPassword))
                throw new InvalidOperationException("Default user password is required.");

            foreach (var name in new[] { ("System tablespace", options.SystemTablespace), ("Log tablespace", options.LogTablespace), ("Archive name", options.ArchiveName), ("eloam name", options.EloamName) })
            {
                if (!OracleIdentifier.IsMatch(name.Item2 ?? string.Empty))
                    throw new InvalidOperationException(name.Item1 + " '" + name.Item2 + "' is no valid Oracle name (letter first, then letters, digits, _ $ #, at most 30).");
            }
        }

        /// <summary>Creates the tablespace with one auto-extending data file unless it exists.</summary>
        private void EnsureOracleTablespace(OracleConnection connection, string tablespaceName, string dataFile)
        {
            const string sql =
                "DECLARE n NUMBER; " +
                "BEGIN " +
                "  SELECT COUNT(*) INTO n FROM dba_tablespaces WHERE tablespace_name = UPPER(:ts); " +
                "  IF n = 0 THEN " +
                "    EXECUTE IMMEDIATE 'CREATE TABLESPACE ' || DBMS_ASSERT.SIMPLE_SQL_NAME(:ts) || ' DATAFILE ' || DBMS_ASSERT.ENQUOTE_LITERAL(:df) || " +
                "      ' SIZE 100M AUTOEXTEND ON NEXT 100M MAXSIZE UNLIMITED'; " +
                "  END IF; " +
                "END;";
            using (var command = new OracleCommand(sql, connection) { BindByName = true })
            {
                command.Parameters.Add(new OracleParameter("ts", tablespaceName));
                command.Parameters.Add(new OracleParameter("df", dataFile));
                command.ExecuteNonQuery();
            }
        }

        /// <summary>Creates the user (or sets its password) with its tablespaces, quota and the rights ELO needs.</summary>
        private void EnsureOracleEloUser(OracleConnection connection, string userName, string password, string systemTablespace, string logTablespace)
        {
            const string sql =
                "DECLARE n NUMBER; u VARCHAR2(128); " +
                "BEGIN " +
                "  u := DBMS_ASSERT.SIMPLE_SQL_NAME(:usr); " +
                "  SELECT COUNT(*) INTO n FROM dba_users WHERE username = UPPER(:usr); " +
                "  IF n = 0 THEN " +
                "    EXECUTE IMMEDIATE 'CREATE USER ' || u || ' IDENTIFIED BY ' || DBMS_ASSERT.ENQUOTE_NAME(:pwd, FALSE); " +
                "  ELSE " +
                "    EXECUTE IMMEDIATE 'ALTER USER ' || u || ' IDENTIFIED BY ' || DBMS_ASSERT.ENQUOTE_NAME(:pwd, FALSE); " +
                "  END IF; " +
                "  EXECUTE IMMEDIATE 'ALTER USER ' || u || ' DEFAULT TABLESPACE ' || DBMS_ASSERT.SIMPLE_SQL_NAME(:sysTs); " +
                "  EXECUTE IMMEDIATE 'ALTER USER ' || u || ' QUOTA UNLIMITED ON ' || DBMS_ASSERT.SIMPLE_SQL_NAME(:sysTs); " +
                "  EXECUTE IMMEDIATE 'ALTER USER ' || u || ' QUOTA UNLIMITED ON ' || DBMS_ASSERT.SIMPLE_SQL_NAME(:logTs); " +
                "  EXECUTE IMMEDIATE 'GRANT CONNECT, RESOURCE, CREATE SESSION, CREATE TABLE, CREATE VIEW, CREATE SEQUENCE, CREATE PROCEDURE TO ' || u; " +
                "END;";
            using (var command = new OracleCommand(sql, connection) { BindByName = true })
            {
                command.Parameters.Add(new OracleParameter("usr", userName));
                command.Parameters.Add(new OracleParameter("pwd", password));
                command.Parameters.Add(new OracleParameter("sysTs", systemTablespace));
                command.Parameters.Add(new OracleParameter("logTs", logTablespace));
                command.ExecuteNonQuery();
            }
        }

        /// <summary>Reads the net service names of a tnsnames.ora: alias, host, port, protocol and SERVICE_NAME (or SID).</summary>
        private IEnumerable<OracleTnsEntry> ParseOracleTnsNames(string tnsNamesPath)
        {
            string text = string.Join("\n", SafeReadAllLines(tnsNamesPath).Select(x => Regex.Replace(x, "#.*$", string.Empty)));
            var entries = new List<OracleTnsEntry>();
            int position = 0;
            while (position < text.Length)
            {
                Match alias = new Regex(@"\G\s*(?<alias>[^\s=()]+(\s*,\s*[^\s=()]+)*)\s*=\s*\(").Match(text, position);
                if (!alias.Success)
                    break;

                int start = alias.Index + alias.Length - 1;
                int depth = 0;
                int end = start;
                for (; end < text.Length; end++)
                {
                    if (text[end] == '(') depth++;
                    else if (text[end] == ')' && --depth == 0) break;
                }

                string body = text.Substring(start, Math.Min(end + 1, text.Length) - start);
                foreach (string name in alias.Groups["alias"].Value.Split(',').Select(x => x.Trim()))
                {
                    entries.Add(new OracleTnsEntry
                    {
                        Alias = name,
                        Host = TnsValue(body, "HOST"),
                        Protocol = TnsValue(body, "PROTOCOL"),
                        SidOrService = TnsValue(body, "SERVICE_NAME") ?? TnsValue(body, "SID")
                    }.WithPort(TnsValue(body, "PORT")));
                }
                position = end + 1;
            }
            return entries;
        }

        private static string TnsValue(string body, string key)
        {
            Match match = Regex.Match(body, @"\(\s*" + key + @"\s*=\s*(?<value>[^)\s]+)\s*\)", RegexOptions.IgnoreCase);
            return match.Success ? match.Groups["value"].Value : null;
        }

        /// <summary>LISTENER_XE (or LISTNER_XE) names the database XE.</summary>
        private string ExtractDbNameFromListenerAlias(string listenerAlias)
        {
            int separator = (listenerAlias ?? string.Empty).IndexOf('_');
            return separator < 0 || separator == listenerAlias.Length - 1 ? null : listenerAlias.Substring(separator + 1);
        }

        /// <summary>The oradata directory near the Oracle home or below the Oracle roots; its database folder when there is one.</summary>
        private string FindOracleDataDirectory(string oracleHome, List<string> roots)
        {
            var candidates = new List<string>();
            for (DirectoryInfo directory = string.IsNullOrWhiteSpace(oracleHome) ? null : new DirectoryInfo(oracleHome); directory != null; directory = directory.Parent)
                candidates.Add(Path.Combine(directory.FullName, "oradata"));
            foreach (string root in roots ?? new List<string>())
            {
                candidates.Add(Path.Combine(root, "oradata"));
                candidates.AddRange(SafeGetDirectories(root).SelectMany(SafeGetDirectories).Concat(SafeGetDirectories(root))
                    .Where(x => string.Equals(Path.GetFileName(x), "oradata", StringComparison.OrdinalIgnoreCase)));
            }

            string oradata = candidates.FirstOrDefault(Directory.Exists);
            if (oradata == null)
                return null;

            return SafeGetDirectories(oradata).FirstOrDefault(x => SafeGetFiles(x, "*.dbf", SearchOption.TopDirectoryOnly).Any()) ?? oradata;
        }
    }
}
