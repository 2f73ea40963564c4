using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using JalteTia.IndexServer;
using Xunit;

namespace CalriZa.Tests
{
	/// <summary>
	/// Connection profiles (kept under -ConfigPath, passwords encrypted), the other ways Open-ELOConnection logs in
	/// (profile, ticket, ELOProfile/ELOUserName/ELOPassword variables, language) and the connection's server information.
	/// </summary>
	public class ConnectionProfileTests
	{
		static string NewConfigPath() => Directory.CreateTempSubdirectory("profiles").FullName;

		/// <summary>Saves profile p1 (jdoe, aliases a1/a2, language de) and p2 (asmith) for this host's repository.</summary>
		static string SaveTwoProfiles(ModuleHost host)
		{
			var cp = NewConfigPath();
			host.Run("Set-ELOConnectionProfile -Name p1 -UserName jdoe -Password secret -IndexServerURL $args[0] -ConfigPath $args[1] -AliasNames a1,a2 -Language de;" +
				"Set-ELOConnectionProfile -Name p2 -UserName asmith -Password secret2 -IndexServerURL $args[0] -ConfigPath $args[1] -Default", host.Url, cp);
			return cp;
		}

		static IXConnectionHandle Handle(System.Collections.ObjectModel.Collection<System.Management.Automation.PSObject> res) =>
			(IXConnectionHandle)res.Single().BaseObject;

		// ---- one test per cmdlet ----

		[Fact]
		public void SetELOConnectionProfileSavesTheProfileWithAnEncryptedPasswordAndUpdatesItByName()
		{
			using var host = new ModuleHost(connect: false);
			var cp = SaveTwoProfiles(host);

			var xml = XDocument.Load(Path.Combine(cp, "p1.xml")).Root;
			Assert.Equal("jdoe", xml.Element("UserName").Value);
			Assert.Equal(host.Url, xml.Element("IndexServerURL").Value);
			Assert.Equal(new[] { "a1", "a2" }, xml.Element("AliasNames").Elements().Select(e => e.Value));
			var pwd = xml.Element("Password").Value;
			Assert.NotEqual("secret", pwd);
			Assert.Equal("secret", Belveza.Security.Utils.DecryptPassword(pwd));

			// a second call with the name changes the saved profile and keeps what it does not give
			host.Run("Set-ELOConnectionProfile -Name p1 -UserName jdoe -Password secret -Language fr -ConfigPath $args[0]", cp);
			xml = XDocument.Load(Path.Combine(cp, "p1.xml")).Root;
			Assert.Equal("fr", xml.Element("Language").Value);
			Assert.Equal(host.Url, xml.Element("IndexServerURL").Value);
			Assert.Equal(2, Directory.GetFiles(cp).Length);
		}

		[Fact]
		public void GetELOConnectionProfileListsTheProfilesOrTheOneOfANameAliasOrId()
		{
			using var host = new ModuleHost(connect: false);
			var cp = SaveTwoProfiles(host);
			host.Run("Set-ELOConnectionProfile -Name p2 -UserName asmith -Password secret2 -Id prof-2 -ConfigPath $args[0]", cp);

			Assert.Equal(new[] { "p1", "p2" }, host.Run("Get-ELOConnectionProfile -ConfigPath $args[0] | ForEach-Object Name | Sort-Object", cp).Select(o => o.ToString()));
			Assert.Equal("p1", ((IXConnectionProfile)host.Run("Get-ELOConnectionProfile -Name A2 -ConfigPath $args[0]", cp).Single().BaseObject).Name);
			Assert.Equal("asmith", ((IXConnectionProfile)host.Run("Get-ELOConnectionProfile -Name prof-2 -ConfigPath $args[0]", cp).Single().BaseObject).UserName);
			Assert.True(((IXConnectionProfile)host.Run("Get-ELOConnectionProfile -Name p2 -ConfigPath $args[0]", cp).Single().BaseObject).Default);   // saved again without -Default
			Assert.Empty(host.Run("Get-ELOConnectionProfile -Name nope -ConfigPath $args[0]", cp));
		}

		[Fact]
		public void RemoveELOConnectionProfileDeletesTheProfileAndReportsAnUnknownName()
		{
			using var host = new ModuleHost(connect: false);
			var cp = SaveTwoProfiles(host);

			host.Run("Remove-ELOConnectionProfile -Name a1 -ConfigPath $args[0]", cp);
			Assert.Equal(new[] { "p2.xml" }, Directory.GetFiles(cp).Select(Path.GetFileName));

			host.RunWithErrors("Remove-ELOConnectionProfile -Name a1 -ConfigPath $args[0]", cp);
			Assert.Equal("Cannot resolve profile name/id a1", Assert.Single(host.Errors).Exception.Message);
		}

		[Fact]
		public void TestELOConnectionProfileTellsWhetherTheProfileExistsAndWithConnectWhetherItLogsIn()
		{
			using var host = new ModuleHost(connect: false);
			var cp = SaveTwoProfiles(host);
			bool Test(string args) => (bool)host.Run("Test-ELOConnectionProfile -ConfigPath $args[0] " + args, cp).Single().BaseObject;

			Assert.True(Test("-Name a1"));
			Assert.False(Test("-Name nope"));
			Assert.True(Test("-Name p2 -Connect"));
			Assert.False(Test("-Name p2 -Connect -Password wrong"));
		}

		[Fact]
		public void TestELOConnectionProfileCopiesTheRepositoryIdIntoTheProfileThatThenOpensByIt()
		{
			using var host = new ModuleHost(connect: false);
			var cp = SaveTwoProfiles(host);

			Assert.True((bool)host.Run("Test-ELOConnectionProfile -Name p2 -CopyArcIdToProfileId -ConfigPath $args[0]", cp).Single().BaseObject);

			var id = XDocument.Load(Path.Combine(cp, "p2.xml")).Root.Element("Id").Value;
			var handle = Handle(host.Run("Open-ELOConnection -Profile $args[0] -ConfigPath $args[1]", id, cp));
			Assert.Equal(handle.IXConnection.Ix.checkoutSord("1", SordC.mbLean, LockC.NO).guid, id);
			Assert.Equal("asmith", handle.ActiveUserName);
		}

		[Fact]
		public void GetELOConnectionListListsTheComputersOfTheServersSessions()
		{
			using var host = new ModuleHost();
			new IXConnFactory(host.Url, "other app", "1.0").Create("jdoe", "secret", "pc-jdoe", null);

			var computers = host.Run("Get-ELOConnectionList").Select(o => o.ToString()).ToList();
			Assert.Equal(new[] { Environment.MachineName, "pc-jdoe" }, computers);
			var sessions = host.Run("Get-ELOConnectionList -AsClientInfo").Select(o => (SessionInfo)o.BaseObject).ToList();
			Assert.Equal(new[] { "Administrator", "jdoe" }, sessions.Select(s => s.userName));
			Assert.Equal("other app", sessions[1].appName);
		}

		[Fact]
		public void GetELOLicenseShowsTheServersLicenceAndTheAllowedCommands()
		{
			using var host = new ModuleHost();
			var table = (Hashtable)host.Run("Get-ELOLicense").Single().BaseObject;

			Assert.Equal("*", table["AllowedCommands"]);
			Assert.Equal(host.Connection.IXConnection.Ix.getServerInfo().license.serno, table["serno"]);
		}

		[Fact]
		public void NewPELRIRIOWrapperGivesAWrapperOnTheSessionsConnection()
		{
			using var host = new ModuleHost();
			var wrapper = (PELRIRIOWrapper)host.Run("New-PELRIRIOWrapper").Single().BaseObject;

			Assert.Equal("Repository", wrapper.GetArcName());
			Assert.Same(host.Connection.IXConnection.Ix, wrapper.IndexServer);
		}

		[Fact]
		public void SetELOEnableAllCertsCmdTurnsOffCertificateValidation()
		{
			using var host = new ModuleHost(connect: false);
			host.Run("Set-ELOEnableAllCertsCmd");

#pragma warning disable SYSLIB0014
			var callback = ServicePointManager.ServerCertificateValidationCallback;
#pragma warning restore SYSLIB0014
			Assert.NotNull(callback);
			Assert.True(callback(null, null, null, System.Net.Security.SslPolicyErrors.RemoteCertificateChainErrors));
		}

		[Fact]
		public void ImportELOConfigSetsSessionVariablesOpenELOConnectionUses()
		{
			using var host = new ModuleHost(connect: false);
			var cp = SaveTwoProfiles(host);
			var file = Path.Combine(cp, "..", Path.GetFileName(cp) + ".json");
			File.WriteAllText(file, "{ \"ELOProfile\": \"p1\", \"Retries\": 3 }");

			host.Run("Import-ELOConfig -FileName $args[0]; Import-ELOConfig -FileName $args[1]", file, file + ".missing");

			Assert.Equal(3L, host.Run("$Retries").Single().BaseObject);
			Assert.Equal("jdoe", Handle(host.Run("Open-ELOConnection -ConfigPath $args[0]", cp)).ActiveUserName);
		}

		// ---- the ways Open-ELOConnection logs in ----

		[Fact]
		public void OpenELOConnectionWithAProfileLogsInWithItsDecryptedPasswordAndLanguage()
		{
			using var host = new ModuleHost(connect: false);
			var cp = SaveTwoProfiles(host);

			var byName = Handle(host.Run("Open-ELOConnection -Profile p1 -ConfigPath $args[0]", cp));
			Assert.Equal("jdoe", byName.ActiveUserName);
			Assert.Equal("p1", byName.ProfileName);
			Assert.Equal("de", byName.IXConnection.LoginResult.clientInfo.language);

			// an alias finds the profile; parameters given override its values
			var byAlias = Handle(host.Run("Open-ELOConnection -Profile A1 -ConfigPath $args[0] -Language fr -UserName asmith -Password secret2", cp));
			Assert.Equal("asmith", byAlias.ActiveUserName);
			Assert.Equal("fr", byAlias.IXConnection.LoginResult.clientInfo.language);
		}

		[Fact]
		public void OpenELOConnectionWithATicketJoinsTheSessionOfThatTicket()
		{
			using var host = new ModuleHost();
			var ticket = host.Connection.IXConnection.LoginResult.clientInfo.ticket;
			using var other = new ModuleHost(connect: false);

			var handle = Handle(other.Run("Open-ELOConnection -Url $args[0] -TicketID $args[1]", host.Url, ticket));
			Assert.Equal("Administrator", handle.ActiveUserName);
			Assert.Equal(ticket, handle.IXConnection.LoginResult.clientInfo.ticket);
			Assert.Single(handle.IXConnection.Ix.getSessionInfos(null));

			other.RunWithErrors("Open-ELOConnection -Url $args[0] -TicketID nonsense", host.Url);
			Assert.Contains("Ticket invalid", Assert.Single(other.Errors).Exception.Message);
			Assert.Same(handle, other.Run("$IXConnection").Single().BaseObject);
		}

		[Fact]
		public void OpenELOConnectionWithoutParametersTakesProfileUserAndPasswordFromTheEnvironment()
		{
			using var host = new ModuleHost(connect: false);
			var cp = SaveTwoProfiles(host);
			try
			{
				Environment.SetEnvironmentVariable("ELOProfile", "p1");
				Assert.Equal("jdoe", Handle(host.Run("Open-ELOConnection -ConfigPath $args[0]", cp)).ActiveUserName);

				Environment.SetEnvironmentVariable("ELOUserName", "asmith");
				Environment.SetEnvironmentVariable("ELOPassword", "secret2");
				var handle = Handle(host.Run("Open-ELOConnection -ConfigPath $args[0]", cp));
				Assert.Equal("asmith", handle.ActiveUserName);
				Assert.Equal("p1", handle.ProfileName);
			}
			finally
			{
				foreach (var v in new[] { "ELOProfile", "ELOUserName", "ELOPassword" })
					Environment.SetEnvironmentVariable(v, null);
			}
		}
	}
}
