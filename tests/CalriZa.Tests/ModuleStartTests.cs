using System;
using System.IO;
using System.Linq;
using System.Management.Automation;
using Xunit;

namespace CalriZa.Tests
{
	/// <summary>The module starts: import, open/test/close a connection, and the licence check in front of every IX cmdlet.</summary>
	public class ModuleStartTests
	{
		[Fact]
		public void ImportListsEveryCmdletOfTheModule()
		{
			using var host = new ModuleHost(connect: false);
			var names = host.Run("Get-Command -Module CalriZa -CommandType Cmdlet | ForEach-Object Name").Select(o => o.ToString()).ToList();
			var declared = typeof(IXCmdlet).Assembly.GetTypes().Count(t => t.IsDefined(typeof(CmdletAttribute), false));

			// 195 [Cmdlet] classes of the tree plus Get-NAVNumberSeries, Get-DBNames, Set-ELOJavaClientOption
			Assert.Equal(198, names.Count);
			Assert.Equal(declared, names.Count);
			Assert.Contains("Transport-ELOFolder", names);
			Assert.Contains("Expand-ELOZipFile", names);
			Assert.Contains("Get-NAVNumberSeries", names);
			Assert.Equal("ELOContainer", host.Run("(Get-PSProvider ELOContainer).Name").Single().ToString());
		}

		[Fact]
		public void OpenELOConnectionLogsInAndKeepsTheHandleInTheSession()
		{
			using var host = new ModuleHost(connect: false);
			var handle = host.Connect("jdoe", "secret");

			Assert.Equal("jdoe", handle.ActiveUserName);
			Assert.Equal(2, handle.ActiveUserId);
			Assert.Same(handle, host.Run("$IXConnection").Single().BaseObject);
		}

		[Fact]
		public void OpenELOConnectionWithAWrongPasswordReportsTheLoginErrorAndKeepsNoHandle()
		{
			using var host = new ModuleHost(connect: false);
			var res = host.RunWithErrors("Open-ELOConnection -Url $args[0] -UserName jdoe -Password wrong", host.Url);

			Assert.Empty(res);
			Assert.Contains("Login failed", Assert.Single(host.Errors).Exception.Message);
			Assert.Null(host.Run("$IXConnection").Single());
		}

		[Fact]
		public void TestELOConnectionTellsWhetherTheSessionHasAConnection()
		{
			using var connected = new ModuleHost();
			using var unconnected = new ModuleHost(connect: false);

			Assert.True((bool)connected.Run("Test-ELOConnection").Single().BaseObject);
			Assert.False((bool)unconnected.Run("Test-ELOConnection").Single().BaseObject);
		}

		[Fact]
		public void CloseELOConnectionLogsOutAndRemovesTheSessionHandle()
		{
			using var host = new ModuleHost();
			var ix = host.Connection.IXConnection.Ix;

			host.Run("Close-ELOConnection");

			Assert.False((bool)host.Run("Test-ELOConnection").Single().BaseObject);
			Assert.Null(host.Run("$IXConnection").Single());
			Assert.Contains("Ticket invalid", Assert.ThrowsAny<Exception>(() => ix.getServerInfo()).Message);
		}

		[Fact]
		public void AnIXCmdletOnAnUnverifiedConnectionIsRefusedByTheLicenceCheck()
		{
			// The check also searches %ProgramData%\Belveza\CalriZa, which must exist (as on Windows); no licence file is there.
			var programData = Directory.CreateTempSubdirectory("programdata").FullName;
			Directory.CreateDirectory(Path.Combine(programData, "Belveza", "CalriZa"));
			Environment.SetEnvironmentVariable("ProgramData", programData);

			using var host = new ModuleHost(connect: false);
			host.Connect("Administrator", "admin");
			var res = host.RunWithErrors("Get-ELORepositoryName");

			Assert.Empty(res);
			Assert.Equal("Cannot verify license of the module calriza. Get valid license key for customer name: Stand-in Customer Ltd",
				Assert.Single(host.Errors).Exception.Message);
		}
	}
}
