using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Npgsql;
using Xunit;

namespace CalriZa.Tests
{
	/// <summary>
	/// Database cmdlets on PostgreSQL (an IDbConnection handed in as a script would), each test in a schema of its own.
	/// The server is found by PGHOST/PGPORT/PGUSER/PGPASSWORD/PGDATABASE (defaults 127.0.0.1, 5432, postgres, postgres, postgres).
	/// </summary>
	[Collection("JavaPasswordGenerator")]
	public class DatabaseCmdletsTests : IDisposable
	{
		static string Env(string name, string def) => Environment.GetEnvironmentVariable(name) is { Length: > 0 } v ? v : def;
		static readonly string Database = Env("PGDATABASE", "postgres");
		static readonly string ConnectionString = $"Host={Env("PGHOST", "127.0.0.1")};Port={Env("PGPORT", "5432")};Username={Env("PGUSER", "postgres")};Password={Env("PGPASSWORD", "postgres")};Database={Database}";

		readonly ModuleHost host = new ModuleHost(connect: false);
		readonly NpgsqlConnection conn = new NpgsqlConnection(ConnectionString);
		readonly string schema = "t" + Guid.NewGuid().ToString("N");
		readonly string dir = Directory.CreateTempSubdirectory("dbcmd").FullName;

		public DatabaseCmdletsTests()
		{
			conn.Open();
			Sql($"CREATE SCHEMA {schema}; SET search_path TO {schema}");
		}

		public void Dispose()
		{
			Sql($"DROP SCHEMA {schema} CASCADE");
			conn.Dispose();
			host.Dispose();
			Directory.Delete(dir, true);
		}

		void Sql(string sql)
		{
			using var cmd = new NpgsqlCommand(sql, conn);
			cmd.ExecuteNonQuery();
		}

		List<string> Rows(string sql)
		{
			var res = new List<string>();
			using var cmd = new NpgsqlCommand(sql, conn);
			using var rd = cmd.ExecuteReader();
			while (rd.Read())
				res.Add(string.Join("|", Enumerable.Range(0, rd.FieldCount).Select(i => Convert.ToString(rd.GetValue(i)))));
			return res;
		}

		List<string> Lines(string script) => host.Run(script, conn, schema).Select(o => o.ToString()).ToList();

		void SeedAccessManager() => Sql(@"CREATE TABLE userdata (userid int, username varchar(100), utype int);
CREATE TABLE userrel (userid int, parentid int);
CREATE TABLE countinfo (counter varchar(50), state varchar(50));
INSERT INTO userdata VALUES (0,'Administrator',1),(9999,'ELO Service',1),(5,'jdoe',1),(7,'Sales',2),(3,'asmith',1);
INSERT INTO userrel VALUES (5,7),(3,7),(0,7),(0,1);
INSERT INTO countinfo VALUES ('AM LAST NEW USER','7'),('OTHER','1')");

		[Fact]
		public void GetELODBDataTable_ReturnsTheTableOrItsRows()
		{
			Sql("CREATE TABLE items (id int, name varchar(20)); INSERT INTO items VALUES (1,'one'),(2,'two'),(3,'three')");
			var dt = (DataTable)host.Run("Get-ELODBDataTable -Connection $args[0] -SQL \"SELECT id, name FROM $($args[1]).items ORDER BY id\"", conn, schema).Single().BaseObject;
			Assert.Equal(new[] { "one", "two", "three" }, dt.Rows.Cast<DataRow>().Select(r => (string)r["name"]));

			var rows = host.Run("Get-ELODBDataTable -Connection $args[0] -SQL \"SELECT id FROM $($args[1]).items WHERE id > 1 ORDER BY id\" -ReturnRows", conn, schema);
			Assert.Equal(new[] { 2, 3 }, rows.Select(r => (int)((DataRow)r.BaseObject)["id"]));

			host.RunWithErrors("Get-ELODBDataTable -Connection $args[0] -SQL \"SELECT * FROM $($args[1]).nosuchtable\"", conn, schema);
			Assert.Contains("does not exist", host.Errors.Single().Exception.Message);
		}

		[Fact]
		public void GetNAVMandatories_ReadsTheCompanyTableThroughTheConnectionsOwnAdapter()
		{
			Sql("CREATE TABLE company (name varchar(30), id varchar(10)); INSERT INTO company VALUES (NULL, '1')");
			Assert.Empty(host.Run("Get-NAVMandatories -Connection $args[0]", conn));
		}

		[Fact]
		public void CleanupAccessManager_DryRunKeepsEverything_CommitDeletesUsersRelationsAndResetsTheCounter()
		{
			SeedAccessManager();
			var dry = Lines("Cleanup-AccessManager -Connection $args[0] -Schema $args[1]");
			Assert.Contains("Deleting user record 'jdoe' (5) ...", dry);
			Assert.Contains("Simulation mode activated. No changes made!", dry);
			Assert.Equal(5, Rows("SELECT * FROM userdata").Count);

			var commit = Lines("Cleanup-AccessManager -Connection $args[0] -Schema $args[1] -SQLWhere \"username <> 'asmith'\" -Commit");
			Assert.Equal(new[] { "Deleting user record 'Sales' (7) ...", "Deleting user record 'jdoe' (5) ..." }, commit.Where(l => l.StartsWith("Deleting")));
			Assert.Equal("2 records processed", commit.Last());
			Assert.Equal(new[] { "0", "3", "9999" }, Rows("SELECT userid FROM userdata ORDER BY userid"));
			// the group's members went with it; the counter holds the highest remaining id but 9999
			Assert.Equal(new[] { "0|1" }, Rows("SELECT * FROM userrel"));
			Assert.Equal(new[] { "AM LAST NEW USER|3", "OTHER|1" }, Rows("SELECT counter, state FROM countinfo ORDER BY counter"));
		}

		[Fact]
		public void UpdateELOHostName_ReplacesTheHostInTheOptionTablesAndRunsAddedSql()
		{
			Sql(@"CREATE TABLE amoptions (optid int, optval varchar(255), instancename varchar(100));
INSERT INTO amoptions VALUES (1,'http://oldhost/x','oldhost-am'),(2001,'http://oldhost:9090/am','oldhost-am');
CREATE TABLE elodmopt (optno int, optval varchar(255), instancename varchar(100));
INSERT INTO elodmopt VALUES (101,'//oldhost/data','oldhost'),(144,'//oldhost/keys','oldhost'),(200,'oldhost','x');
CREATE TABLE eloixopt (ixid varchar(100), optval varchar(255));
INSERT INTO eloixopt VALUES ('_ALL','http://oldhost/ix'),('oldhost-ix','x');
CREATE TABLE marks (v varchar(10))");

			host.Run("Update-ELOHostName -Connection $args[0] -Schema $args[1] -AMDBName $args[2] -ArcName $args[2] -OldName oldhost -NewName newhost -AddSQL \"INSERT INTO $($args[1]).marks VALUES ('a')\", \"INSERT INTO $($args[1]).marks VALUES ('b')\"", conn, schema, Database);
			Assert.Equal(new[] { "1|http://oldhost/x|newhost-am", "2001|http://newhost:9090/am|newhost-am" }, Rows("SELECT * FROM amoptions ORDER BY optid"));
			Assert.Equal(new[] { "101|//newhost/data|newhost", "144|//newhost/keys|newhost", "200|oldhost|x" }, Rows("SELECT * FROM elodmopt ORDER BY optno"));
			Assert.Equal(new[] { "_ALL|http://newhost/ix", "newhost-ix|x" }, Rows("SELECT * FROM eloixopt ORDER BY ixid"));
			Assert.Equal(new[] { "a", "b" }, Rows("SELECT v FROM marks ORDER BY v"));

			// a host name that is nowhere changes nothing
			host.Run("Update-ELOHostName -Connection $args[0] -Schema $args[1] -ArcName $args[2] -OldName nohost -NewName otherhost", conn, schema, Database);
			Assert.Equal(new[] { "_ALL|http://newhost/ix", "newhost-ix|x" }, Rows("SELECT * FROM eloixopt ORDER BY ixid"));
		}

		[Fact]
		public void ShrinkDBTransLog_ReportsAConnectionOtherThanSqlServer()
		{
			var res = Lines("Shrink-DBTransLog -Connection $args[0] -DBName $args[1]");
			Assert.Equal(new[] { "Unsupported connection type NpgsqlConnection" }, res);
		}

		/// <summary>Small server-setup templates: language texts, SQL parts (separated by "!" lines), full text types.</summary>
		string MakeServerSetup()
		{
			string conf = Path.Combine(dir, "home", "prog", "serversetup", "configdata", "configuration");
			Directory.CreateDirectory(Path.Combine(conf, "languages"));
			Directory.CreateDirectory(Path.Combine(conf, "mssqlserver"));
			Directory.CreateDirectory(Path.Combine(conf, "oracle"));
			File.WriteAllText(Path.Combine(conf, "languages", "english.xml"), "<texts><am><user><elo_admin value=\"Administrator\" /></user></am><dm><root_name value=\"Repository\" /></dm></texts>");
			File.WriteAllText(Path.Combine(conf, "languages", "german.xml"), "<texts><am><user><elo_admin value=\"Administrator\" /></user></am><dm><root_name value=\"Archiv\" /></dm></texts>");
			File.WriteAllText(Path.Combine(conf, "mssqlserver", "eloam_mssql.txt"), "// AccessManager {#am_A}\nCREATE TABLE userdata (userid int, username varchar(255))\n!\nINSERT INTO userdata VALUES (0, '{#am_user_elo_admin}')\n!\n<condition>INSERT INTO amoptions VALUES (2000, 'http://{#am_server}:{#am_port}{$am_servlet}')</condition>\n");
			File.WriteAllText(Path.Combine(conf, "mssqlserver", "elodb7uni.txt"), "CREATE DATABASE {#A} ON (FILENAME = '{#D}{#A}.mdf', FILEGROWTH = {#d})\n");
			File.WriteAllText(Path.Combine(conf, "mssqlserver", "elodm_mssql.txt"), "INSERT INTO elodmopt VALUES (101, '{$dm_path1}')\n!\nINSERT INTO objekte (objshort) VALUES ('{#dm_root_name}')\n");
			File.WriteAllText(Path.Combine(conf, "mssqlserver", "eloft_mssql.txt"), "INSERT INTO eloftopt VALUES (1, '{$ix_ft_source}')\n");
			File.WriteAllText(Path.Combine(conf, "mssqlserver", "pelririo_mssql.txt"), "INSERT INTO eloixopt VALUES ('_ALL', '{$isearch_url}')\n");
			File.WriteAllText(Path.Combine(conf, "oracle", "eloam_oracle.txt"), "INSERT INTO userdata VALUES (0, '{#am_user_elo_admin}')\n");
			File.WriteAllText(Path.Combine(conf, "fulltext-default.xml"), "<fulltext><ext key=\"pdf\" dirname=\"pdfdir\" /><ext key=\"_2007\" dirname=\"office2007\" /></fulltext>");
			return Path.Combine(dir, "home");
		}

		[Fact]
		public void CreateELOSQLScripts_FillsTheTemplatesIntoOneScriptPerDatabase()
		{
			string home = MakeServerSetup();
			host.Run("Create-ELOSQLScripts -HomeDir $args[0] -OutputDir $args[0] -SQLDataPath 'D:\\sql' -SQLLogPath 'E:\\log' -AccessManagerName AM1 -ArchiveName Arc1 -HostName eloserv -Language german", home);

			string am = File.ReadAllText(Path.Combine(home, "AM1.sql"), Encoding.Unicode).Replace("\r\n", "\n");
			Assert.StartsWith("-- AccessManager AM1\nCREATE TABLE userdata (userid int, username varchar(255));\nGO\nINSERT INTO userdata VALUES (0, 'Administrator');\nGO\n" +
				"INSERT INTO amoptions VALUES (2000, 'http://eloserv:8080/am-AM1/am');\nGO\n", am);
			Assert.Contains("insert into amoptions (optid, optval) values (3000,'Arc1');", am);

			string arc = File.ReadAllText(Path.Combine(home, "Arc1.sql"), Encoding.Unicode);
			Assert.Contains("CREATE DATABASE Arc1 ON (FILENAME = 'D:\\sql\\Arc1.mdf', FILEGROWTH = 10MB);", arc);
			Assert.Contains("VALUES ('Archiv');", arc);
			Assert.Contains("'http://eloserv:8080/is-Arc1/is'", arc);
			// full text types sorted by key, numbered from 1301
			Assert.Contains("values (1301,'_2007?" + Path.Combine(home, "data", "ft-Arc1", "office2007") + "');", arc);
			Assert.Contains("values (1302,'pdf?" + Path.Combine(home, "data", "ft-Arc1", "pdfdir") + "');", arc);
			Assert.True(Directory.Exists(Path.Combine(home, "archive", "Arc1")));
			Assert.True(Directory.Exists(Path.Combine(home, "archive", "is-Arc1")));
		}

		[Fact]
		public void CreateELOSQLScripts_LanguageFallbackOracleFormAndMissingTemplate()
		{
			string home = MakeServerSetup();
			// an unknown language falls back to english; Oracle scripts have no GO lines
			host.RunWithErrors("Create-ELOSQLScripts -HomeDir $args[0] -OutputDir $args[0] -SQLDataPath x -SQLLogPath y -AccessManagerName AM2 -ArchiveName Arc2 -Language klingon -DatabaseType Oracle", home);
			string am = File.ReadAllText(Path.Combine(home, "AM2.sql"));
			Assert.StartsWith("INSERT INTO userdata VALUES (0, 'Administrator');", am);
			Assert.DoesNotContain("GO", am);
			// the Oracle templates of the repository database are missing here
			Assert.Contains("elodb8uni.txt", host.Errors.Single().Exception.Message);
		}

		[Fact]
		public void OpenELODBConnection_ConnectsToTheServerOfTheConfigAndMasksThePassword()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			var firstByte = Task.Run(() => { using var c = listener.AcceptTcpClient(); return c.GetStream().ReadByte(); });
			string cfg = Path.Combine(dir, "config", "ix-Arc1", "prog");
			Directory.CreateDirectory(cfg);
			File.WriteAllText(Path.Combine(cfg, "config.xml"), $"<properties><entry key=\"dbuser\">elodb</entry><entry key=\"dbpwd\">plainpwd</entry><entry key=\"jdbcurl\">jdbc:sqlserver://127.0.0.1:{port}</entry><entry key=\"database\">Arc1</entry></properties>");

			host.RunWithErrors("Open-ELODBConnection -Config $args[0] -Verbose", Path.Combine(dir, "config"));
			Assert.True(firstByte.Wait(TimeSpan.FromSeconds(30)));
			Assert.Equal(0x12, firstByte.Result); // the SQL Server pre-login packet
			listener.Stop();
			Assert.Contains($"Connection-String: Data Source=127.0.0.1,{port};Initial Catalog=Arc1;User ID=elodb;Password=****", host.Shell.Streams.Verbose.Select(v => v.Message));
			Assert.DoesNotContain(host.Shell.Streams.Verbose, v => v.Message.Contains("plainpwd"));
			Assert.Single(host.Errors); // no SQL Server behind the port

			// an encrypted password ("x-y-z") goes through the Java password generator; where that fails nothing is opened
			File.WriteAllText(Path.Combine(cfg, "config.xml"), "<properties><entry key=\"dbuser\">elodb</entry><entry key=\"dbpwd\">ab-cd-ef</entry><entry key=\"jdbcurl\">jdbc:sqlserver://127.0.0.1:1</entry></properties>");
			Assert.Empty(host.Run("Open-ELODBConnection -Config $args[0]", Path.Combine(cfg, "config.xml")));
			Assert.StartsWith("Error decoding the password: ", host.Shell.Streams.Warning.First().Message);
		}
	}
}
