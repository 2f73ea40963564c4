using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Xml;
using Xunit;

namespace CalriZa.Tests
{
	/// <summary>
	/// Local installation cmdlets on files the tests make: log4j/logback/properties/context configurations, log files,
	/// an install folder, a PowerShell zip served on 127.0.0.1, the setup command line of SQL Server.
	/// </summary>
	[Collection("JavaPasswordGenerator")]
	public class LocalInstallCmdletsTests : IDisposable
	{
		readonly ModuleHost host = new ModuleHost(connect: false);
		readonly string dir = Directory.CreateTempSubdirectory("localinst").FullName;

		public void Dispose()
		{
			host.Dispose();
			Directory.Delete(dir, true);
		}

		string Write(string relPath, string text)
		{
			string path = Path.Combine(dir, relPath);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, text);
			return path;
		}

		static XmlDocument Xml(string path)
		{
			var doc = new XmlDocument { XmlResolver = null };
			doc.Load(path);
			return doc;
		}

		[Fact]
		public void ChangeLogPath_PointsTheFileAppenderToTheNewFolderAndKeepsABackup()
		{
			string original = "log4j.rootLogger=INFO, FI\nlog4j.appender.FI.File=/opt/elo/logs/print.log\nlog4j.appender.FI.MaxFileSize=10MB\n";
			string props = Write("cfg/log4j.properties", original);
			string logs = Path.Combine(dir, "logs");
			host.Run("Change-LogPath -ConfigPath $args[0] -LogPath $args[1] -SubDirs", Path.GetDirectoryName(props), logs);

			var lines = File.ReadAllLines(props);
			Assert.Equal("log4j.appender.FI.File=" + Path.Combine(logs, "print", "print.log"), lines[1]);
			Assert.Equal("log4j.appender.FI.MaxFileSize=10MB", lines[2]);
			Assert.True(Directory.Exists(Path.Combine(logs, "print")));
			Assert.Equal(original, File.ReadAllText(props + ".bak"));

			// a second run keeps the first backup and points the file to the new folder
			host.Run("Change-LogPath -ConfigPath $args[0] -LogPath /var/other", Path.GetDirectoryName(props));
			Assert.Equal("log4j.appender.FI.File=/var/other/print.log", File.ReadAllLines(props)[1]);
			Assert.Equal(original, File.ReadAllText(props + ".bak"));
		}

		static string Logback(string name) => $@"<configuration>
  <appender name=""FILE"" class=""ch.qos.logback.core.rolling.RollingFileAppender"">
    <file>/opt/elo/logs/{name}.log</file>
    <rollingPolicy class=""ch.qos.logback.core.rolling.TimeBasedRollingPolicy""><fileNamePattern>/opt/elo/logs/{name}-%d{{yyyy-MM-dd}}.log</fileNamePattern></rollingPolicy>
  </appender>
</configuration>";

		[Fact]
		public void SetELOLogBackLogger_AddsAnAppenderAndLoggerToEachIndexServerConfig()
		{
			string a = Write("conf/ix-arc1/logback.xml", Logback("ix-arc1"));
			string b = Write("conf/ix-arc2/logback.xml", Logback("ix-arc2"));
			string other = Write("conf/as-arc1/logback.xml", Logback("as-arc1"));
			host.Run("Set-ELOLogBackLogger -ConfigDir $args[0] -Namespace de.elo.ix.jscript -AppenderName Scripts -Hourly", Path.Combine(dir, "conf"));

			foreach (var (file, name) in new[] { (a, "ix-arc1"), (b, "ix-arc2") })
			{
				var doc = Xml(file);
				var app = doc.SelectSingleNode("configuration/appender[@name='FILESCRIPTS']");
				Assert.Equal($"/opt/elo/logs/{name}-Scripts.log", app.SelectSingleNode("file").InnerText);
				Assert.Equal($"/opt/elo/logs/{name}-Scripts.log-%d{{yyyy-MM-dd-HH}}.log", app.SelectSingleNode("rollingPolicy/fileNamePattern").InnerText);
				var logger = (XmlElement)doc.SelectSingleNode("configuration/logger[@name='de.elo.ix.jscript']");
				Assert.Equal("false", logger.GetAttribute("additivity"));
				Assert.Equal("FILESCRIPTS", ((XmlElement)logger.SelectSingleNode("appender-ref")).GetAttribute("ref"));
			}
			Assert.Equal(Logback("as-arc1"), File.ReadAllText(other));

			// a second run on one file changes the appender it added before, adds none
			host.Run("Set-ELOLogBackLogger -LogbackConfigFile $args[0] -Namespace de.elo.ix.jscript -AppenderName Scripts -LogDir /var/log/elo -LogFileName js", a);
			var again = Xml(a);
			Assert.Single(again.SelectNodes("configuration/appender[@name='FILESCRIPTS']"));
			Assert.Single(again.SelectNodes("configuration/logger"));
			Assert.Equal("/var/log/elo/js.log", again.SelectSingleNode("configuration/appender[@name='FILESCRIPTS']/file").InnerText);

			host.RunWithErrors("Set-ELOLogBackLogger -ConfigDir $args[0] -Namespace x -AppenderName y", Path.Combine(dir, "conf", "as-arc1"));
			Assert.Equal("Cannot find any logback.xml configuration files", host.Errors.Single().Exception.Message);
		}

		/// <summary>Test probe in place of the password generator class: prints the arguments it was given, joined by "|".</summary>
		void MakeProbeJar(string jarFile)
		{
			string src = Write("probe/eu/belveza/elo/easyapi/ELOPasswordGenerator.java",
				"package eu.belveza.elo.easyapi; public class ELOPasswordGenerator { public static void main(String[] a) { System.out.println(String.join(\"|\", a)); } }");
			string classes = Path.Combine(dir, "probe");
			using (var javac = Process.Start(new ProcessStartInfo("javac", $"-d \"{classes}\" \"{src}\"") { UseShellExecute = false }))
				javac.WaitForExit();
			using var zip = ZipFile.Open(jarFile, ZipArchiveMode.Create);
			zip.CreateEntryFromFile(Path.ChangeExtension(src, ".class"), "eu/belveza/elo/easyapi/ELOPasswordGenerator.class");
		}

		[Fact]
		public void SetELOPropertiesEntry_WritesEntriesAndEncryptsPasswordsThroughJava()
		{
			string file = Path.Combine(dir, "config.xml");
			host.Run("Set-ELOPropertiesEntry -FileName $args[0] -Name ixUrl,amUrl -Value http://127.0.0.1:9090/ix -Comment 'made by test'", file);
			host.Run("Set-ELOPropertiesEntry -FileName $args[0] -Name ixUrl -Value http://127.0.0.1:9091/ix", file);
			var doc = Xml(file);
			Assert.Contains("<!DOCTYPE properties SYSTEM \"http://java.sun.com/dtd/properties.dtd\">", File.ReadAllText(file));
			Assert.Equal("made by test", doc.SelectSingleNode("properties/comment").InnerText);
			Assert.Equal(new[] { "ixUrl=http://127.0.0.1:9091/ix", "amUrl=http://127.0.0.1:9090/ix" },
				doc.SelectNodes("properties/entry").Cast<XmlElement>().Select(e => e.GetAttribute("key") + "=" + e.InnerText));

			// keys holding "pwd" run the Java password generator of the module's jarFiles folder
			string jarDir = Path.Combine(Path.GetDirectoryName(ModuleHost.ModulePath), "jarFiles");
			Directory.CreateDirectory(jarDir);
			try
			{
				host.RunWithErrors("Set-ELOPropertiesEntry -FileName $args[0] -Name dbpwd -Value 'top secret'", file);
				string msg = host.Errors.Single().Exception.Message;
				Assert.Contains("Could not find or load main class eu.belveza.elo.easyapi.ELOPasswordGenerator", msg);
				Assert.Contains("/pwd \"***\"", msg);
				Assert.DoesNotContain("top secret", msg);

				MakeProbeJar(Path.Combine(jarDir, "probe.jar"));
				host.Run("Set-ELOPropertiesEntry -FileName $args[0] -Name dbpwd,user -Value 'top \"secret\"'", file);
				var entries = Xml(file).SelectNodes("properties/entry").Cast<XmlElement>().ToDictionary(e => e.GetAttribute("key"), e => e.InnerText);
				Assert.Equal("/pwd|top \"secret\"", entries["dbpwd"]);
				Assert.Equal("top \"secret\"", entries["user"]);
			}
			finally
			{
				Directory.Delete(jarDir, true);
			}
		}

		[Fact]
		public void SetELOWebAppResource_AddsOrMovesTheResourceEntry()
		{
			string ctx = Write("ctx.xml", "<Context path=\"/ix-Arc1\"><Resources><PreResources base=\"/opt/elo/lib/old.jar\" className=\"org.apache.catalina.webresources.JarResourceSet\" webAppMount=\"/WEB-INF/classes\" /></Resources></Context>");
			host.Run("Set-ELOWebAppResource -FileName $args[0] -BasePath /opt/elo/lib/custom", ctx);
			host.Run("Set-ELOWebAppResource -FileName $args[0] -BasePath /OPT/elo/lib/old.jar -ClassName org.apache.catalina.webresources.JarResourceSet -Type PostResources", ctx);
			Assert.Equal(new[] {
				"PreResources /opt/elo/lib/custom org.apache.catalina.webresources.DirResourceSet /WEB-INF/lib",
				"PostResources /OPT/elo/lib/old.jar org.apache.catalina.webresources.JarResourceSet /WEB-INF/classes" },
				Xml(ctx).SelectNodes("Context/Resources/*").Cast<XmlElement>().Select(e => $"{e.Name} {e.GetAttribute("base")} {e.GetAttribute("className")} {e.GetAttribute("webAppMount")}"));

			host.RunWithErrors("Set-ELOWebAppResource -FileName $args[0] -BasePath x", Path.Combine(dir, "nope.xml"));
			Assert.Equal("Cannot find file: " + Path.Combine(dir, "nope.xml"), host.Errors.Single().Exception.Message);
			host.RunWithErrors("Set-ELOWebAppResource -FileName $args[0] -BasePath x", Write("server.xml", "<Server />"));
			Assert.Equal("Invalid context descriptor. Cannot find Context root node", host.Errors.Single().Exception.Message);
		}

		[Fact]
		public void TestELOLog_CountsErrorAndWarningLinesPerLogFile()
		{
			Write("logs/ix.log", "10:00 INFO start\n10:01 ERROR boom\n10:02 WARN careful\n10:03 ERROR again\n10:04 ERRORS seen\n");
			Write("logs/sub/am.log", "x WARN y\nplain\n");
			Write("logs/quiet.log", "all fine\n");
			Write("logs/notes.txt", "x ERROR y\n");
			string Counts(string script) => string.Join(", ", host.Run(script, Path.Combine(dir, "logs"))
				.Select(o => $"{Path.GetFileName((string)o.Properties["FileName"].Value)} {o.Properties["ErrorCount"].Value}/{o.Properties["WarnCount"].Value}").OrderBy(s => s));

			Assert.Equal("am.log 0/1, ix.log 2/1", Counts("Test-ELOLog -Path $args[0]"));
			Assert.Equal("am.log 0/1, ix.log 3/1", Counts("Test-ELOLog -Path $args[0] -UseRegex"));
		}

		[Fact]
		public void InstallPowerShell_DownloadsTheZipAndExtractsItWithItsFolders()
		{
			string zipFile = Path.Combine(dir, "ps.zip");
			using (var zip = ZipFile.Open(zipFile, ZipArchiveMode.Create))
			{
				foreach (var name in new[] { "pwsh.dll", "Modules/A/mod.psd1", "Modules/B/mod.psd1" })
					using (var w = new StreamWriter(zip.CreateEntry(name).Open()))
						w.Write("content of " + name);
			}
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			using var http = new HttpListener();
			http.Prefixes.Add($"http://127.0.0.1:{port}/");
			http.Start();
			Task.Run(() =>
			{
				while (http.IsListening)
				{
					var ctx = http.GetContext();
					if (ctx.Request.Url.AbsolutePath == "/ps.zip")
						ctx.Response.OutputStream.Write(File.ReadAllBytes(zipFile));
					else
						ctx.Response.StatusCode = 404;
					ctx.Response.Close();
				}
			});
			string url = $"http://127.0.0.1:{port}/ps.zip", target = Path.Combine(dir, "PS6");

			host.Run("Install-PowerShell -DownloadURL $args[0] -InstallPath $args[1]", url, target);
			Assert.Equal("content of Modules/A/mod.psd1", File.ReadAllText(Path.Combine(target, "Modules", "A", "mod.psd1")));
			Assert.Equal("content of Modules/B/mod.psd1", File.ReadAllText(Path.Combine(target, "Modules", "B", "mod.psd1")));

			// an existing folder is kept unless -Force purges it
			File.WriteAllText(Path.Combine(target, "stale.txt"), "old");
			host.Run("Install-PowerShell -DownloadURL $args[0] -InstallPath $args[1]", url, target);
			Assert.Equal("PS6 InstallDir already exists", host.Shell.Streams.Warning.Single().Message);
			Assert.True(File.Exists(Path.Combine(target, "stale.txt")));
			host.Run("Install-PowerShell -DownloadURL $args[0] -InstallPath $args[1] -Force", url, target);
			Assert.False(File.Exists(Path.Combine(target, "stale.txt")));
			Assert.True(File.Exists(Path.Combine(target, "pwsh.dll")));

			host.RunWithErrors("Install-PowerShell -DownloadURL $args[0] -InstallPath $args[1]", $"http://127.0.0.1:{port}/missing.zip", Path.Combine(dir, "PS7"));
			Assert.Contains("(404) Not Found", host.Errors.Single().Exception.Message);
			Assert.False(Directory.Exists(Path.Combine(dir, "PS7")));
			http.Stop();
		}

		[Fact]
		public void RemoveELOInstallation_DeletesTheChosenFoldersOfTheInstallation()
		{
			foreach (var d in new[] { "elo/config", "elo/data/ix-Arc1", "elo/servers/ELO-x/bin", "elo/prog" })
				Directory.CreateDirectory(Path.Combine(dir, d));
			host.Run("$i = New-Object CalriZa.Schema.ELOInstallInfo; $i.InstallDir = $args[0]; Remove-ELOInstallation -Info $i -Config -Data", Path.Combine(dir, "elo"));
			Assert.Equal(new[] { "prog", "servers" }, Directory.GetDirectories(Path.Combine(dir, "elo")).Select(Path.GetFileName).OrderBy(n => n));
			host.Run("$i = New-Object CalriZa.Schema.ELOInstallInfo; $i.InstallDir = $args[0]; Remove-ELOInstallation -Info $i -Servers", Path.Combine(dir, "elo"));
			Assert.Equal(new[] { "prog" }, Directory.GetDirectories(Path.Combine(dir, "elo")).Select(Path.GetFileName));
		}

		[Fact]
		public void InstallSQLServer_BuildsTheSetupCommandLine()
		{
			string media = Path.Combine(dir, "media");
			Directory.CreateDirectory(media);
			File.Copy(typeof(LocalInstallCmdletsTests).Assembly.Location, Path.Combine(media, "setup.exe")); // a file with a version
			host.Run("Install-SQLServer -MediaDir $args[0] -InstanceName 'E\"LO' -MixedAuthentication -Features 'SQLEngine, IS' -DataDir /data/sql -WriteCommandLine -Verbose", media);
			string args = host.Shell.Streams.Verbose.Select(v => v.Message).Single(m => m.StartsWith("Command line args: "));
			Assert.Contains("/INSTANCENAME=\"ELO\" /INSTANCEID=\"ELO\"", args);
			Assert.Contains("/SQLSVCACCOUNT=\"NT Service\\MSSQL$ELO\" /AGTSVCACCOUNT=\"NT Service\\SQLAgent$ELO\"", args);
			Assert.Contains("/SECURITYMODE=\"SQL\"", args);
			Assert.Contains("/INSTALLSQLDATADIR=\"/data/sql\"", args);
			Assert.EndsWith("/FEATURES=SQLEngine,IS ...", args);

			host.RunWithErrors("Install-SQLServer -MediaDir $args[0] -WriteCommandLine", Path.Combine(dir, "nomedia"));
			Assert.Equal("Setup file " + Path.Combine(dir, "nomedia", "setup.exe") + " not found", host.Errors.Single().Exception.Message);
		}

		[Fact]
		public void MergeMSI_ChecksItsInputBeforeTouchingThePackage()
		{
			string msi = Write("setup.msi", "not opened");
			host.Run("Merge-MSI -InputFile $args[0]", msi);
			Assert.Equal("No action has been committed (no PFX file or CAB file specified)", host.Shell.Streams.Warning.Single().Message);
			host.RunWithErrors("Merge-MSI -InputFile $args[0] -CABFile x.cab -PFXFileName $args[1]", msi, Path.Combine(dir, "nope.pfx"));
			Assert.Equal("Cannot find PFX file name: " + Path.Combine(dir, "nope.pfx"), host.Errors.Single().Exception.Message);

			// msidb.exe that fails: the merge fails with its exit code
			string bin = Path.Combine(dir, "bin");
			Directory.CreateDirectory(bin);
			File.WriteAllText(Path.Combine(bin, "msidb.exe"), "#!/bin/sh\nexit 3\n");
			File.SetUnixFileMode(Path.Combine(bin, "msidb.exe"), UnixFileMode.UserRead | UnixFileMode.UserExecute);
			host.RunWithErrors("$env:PATH = $args[2] + [IO.Path]::PathSeparator + $env:PATH; Merge-MSI -InputFile $args[0] -CABFile $args[1] -UseMSIDB", msi, Path.Combine(dir, "x.cab"), bin);
			Assert.Equal("Msidb.exe exit code 3", host.Errors.Single().Exception.Message);
		}
	}
}
