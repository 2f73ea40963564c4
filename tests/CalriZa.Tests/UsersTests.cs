using System;
using System.IO;
using System.Linq;
using JalteTia.IndexServer;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CalriZa.Tests
{
	/// <summary>Users, groups, memberships, substitutes and profile options: the cmdlets read and change the repository's users.</summary>
	public class UsersTests
	{
		static UserInfo User(ModuleHost host, string id) =>
			host.Connection.IXConnection.Ix.checkoutUser(id, CheckoutUsersC.BY_IDS_RAW, LockC.NO);

		static string[] Names(System.Collections.Generic.IEnumerable<System.Management.Automation.PSObject> res) =>
			res.Select(o => ((IXUserInfo)o.BaseObject).UserName).ToArray();

		// ---- one test per cmdlet ----

		[Fact]
		public void GetELOUserReturnsTheGivenUsersWithTheirData()
		{
			using var host = new ModuleHost();
			var users = host.Run("Get-ELOUser -Id jdoe,3").Select(o => (IXUserInfo)o.BaseObject).ToList();

			Assert.Equal(new[] { "jdoe", "asmith" }, users.Select(u => u.UserName));
			Assert.Equal("jdoe@example.invalid", users[0].Email);
			Assert.Equal("3", users[0].SuperiorId);
			Assert.Equal(new[] { 9001, 9999 }, users[0].GroupList);
			Assert.True(users[0].IsUser);
			Assert.True(users[0].LastModified.HasValue);
		}

		[Fact]
		public void GetELOGroupListsTheGroupsAndWithMembersTheMembersOfOne()
		{
			using var host = new ModuleHost();
			host.Run("Set-ELOGroup -Id Sales -Groups Accounting; Set-ELOUser -Id asmith -Groups Sales");

			Assert.Equal(new[] { "Administrators", "Accounting", "Sales", "Everyone" }, Names(host.Run("Get-ELOGroup")));
			Assert.Equal(new[] { "Sales" }, Names(host.Run("Get-ELOGroup -Id Accounting -Members")));
			Assert.Equal(new[] { "jdoe", "Sales" }, Names(host.Run("Get-ELOGroup -Id Accounting -Members -Users")));
			Assert.Equal(new[] { "jdoe", "asmith", "Sales" }, Names(host.Run("Get-ELOGroup -Id Accounting -Members -Recursive -Users")));
		}

		[Fact]
		public void SetELOUserCreatesAUserThatCanLogIn()
		{
			using var host = new ModuleHost();
			var id = (int)host.Run("Set-ELOUser -Id mmuster -Password pw1 -Email mm@example.invalid -Groups Accounting -SuperiorId jdoe -P1 Dept").Single().BaseObject;

			var u = User(host, "mmuster");
			Assert.Equal(id, u.id);
			Assert.Equal(1, u.type);
			Assert.Equal("mm@example.invalid", u.userProps[1]);
			Assert.Equal("Dept", u.userProps[4]);
			Assert.Equal(2, u.superiorId);
			Assert.Equal(new[] { 9001 }, u.groupList);
			Assert.True((bool)host.Run("$ELOUserChanged").Single().BaseObject);
			Assert.Equal("mmuster", host.Connect("mmuster", "pw1").ActiveUserName);
		}

		[Fact]
		public void SetELOGroupCreatesAGroup()
		{
			using var host = new ModuleHost();
			var id = (int)host.Run("Set-ELOGroup -Id Sales -Description 'Sales team'").Single().BaseObject;

			var g = User(host, "Sales");
			Assert.Equal(id, g.id);
			Assert.Equal(0, g.type);
			Assert.Equal("Sales team", g.desc);
		}

		[Fact]
		public void LockELOUserLocksEachGivenUserAndReportsAnUnknownOne()
		{
			using var host = new ModuleHost();
			host.RunWithErrors("Lock-ELOUser -Id jdoe,nobody,asmith");

			Assert.Contains("nobody", Assert.Single(host.Errors).Exception.Message);
			Assert.True(new IXUserInfo(User(host, "jdoe"), null).IsLocked);
			Assert.True(new IXUserInfo(User(host, "asmith"), null).IsLocked);
			Assert.Throws<InvalidOperationException>(() => host.Connect("jdoe", "secret"));
		}

		[Fact]
		public void UnlockELOUserLetsALockedUserLogInAgain()
		{
			using var host = new ModuleHost();
			host.Run("Unlock-ELOUser -Id locked.user");

			Assert.False(new IXUserInfo(User(host, "locked.user"), null).IsLocked);

			// through the server function, and by Set-ELOUser -Unlock alone
			host.Run("Lock-ELOUser -Id jdoe,asmith; Unlock-ELOUser -Id jdoe -UseServerFunction; Set-ELOUser -Id asmith -Unlock");
			Assert.False(new IXUserInfo(User(host, "jdoe"), null).IsLocked);
			Assert.False(new IXUserInfo(User(host, "asmith"), null).IsLocked);
			Assert.Equal("locked.user", host.Connect("locked.user", "secret3").ActiveUserName);
		}

		[Fact]
		public void RemoveELOUserDeletesTheUserAndLogsIt()
		{
			using var host = new ModuleHost();
			var log = Path.Combine(Path.GetTempPath(), "removed-" + Guid.NewGuid().ToString("N") + ".log");
			try
			{
				host.Run("Remove-ELOUser -Id asmith -LogFile $args[0]", log);

				Assert.Throws<IXServerException>(() => User(host, "asmith"));
				Assert.Contains("\"name\":\"asmith\"", File.ReadAllText(log));
			}
			finally { File.Delete(log); }
		}

		[Fact]
		public void TestELOUserAndTestELOGroupTellUsersFromGroups()
		{
			using var host = new ModuleHost();
			var res = host.Run("'jdoe','2','Accounting','nobody' | Test-ELOUser; 'Accounting','9999','jdoe','nobody' | Test-ELOGroup")
				.Select(o => (bool)o.BaseObject);

			Assert.Equal(new[] { true, true, false, false, true, true, false, false }, res);
		}

		[Fact]
		public void IsELOMemberOfFollowsNestedGroupsOnlyWhenRecursive()
		{
			using var host = new ModuleHost();
			host.Run("Set-ELOGroup -Id Sales -Groups Accounting; Set-ELOUser -Id asmith -Groups Sales");
			var res = host.Run("Is-ELOMemberOf -Id jdoe -GroupId Accounting; Is-ELOMemberOf -Id jdoe -GroupId 9000; " +
				"Is-ELOMemberOf -Id asmith -GroupId Accounting; Is-ELOMemberOf -Id asmith -GroupId Accounting -Recursive").Select(o => (bool)o.BaseObject);

			Assert.Equal(new[] { true, false, false, true }, res);
		}

		[Fact]
		public void GetELOSubstitutesListsTheSubstitutesOfEachUser()
		{
			using var host = new ModuleHost();
			var subs = host.Run("Get-ELOSubstitutes -Id jdoe,asmith").Select(o => (IXSubsInfo)o.BaseObject).ToList();

			var s = Assert.Single(subs);
			Assert.False(s.IsNewFormat);
			Assert.Equal(2, s.UserId);
			Assert.Equal(3, s.SubsId);
			Assert.Equal("asmith", s.SubsName);
			Assert.True(s.Active);
		}

		[Fact]
		public void GetELOProfileOptionsListsUserGroupAndDefaultOptions()
		{
			using var host = new ModuleHost();
			var opts = host.Run("Get-ELOProfileOptions -UserId jdoe -DefaultOptions -GroupOptions").Select(o => (IXProfileOpt)o.BaseObject)
				.Select(o => o.Context + " " + o.Key + "=" + o.Value).ToArray();

			Assert.Equal(new[] { "Default Client.Language=en", "Default Client.ShowHiddenFields=false",
				"Group Client.Accounting.DefaultMask=Invoice", "User Client.StartFolder=ARCPATH:¶Invoices" }, opts);
		}

		[Fact]
		public void SetELOProfileOptionsWritesTheUsersOptions()
		{
			using var host = new ModuleHost();
			host.Run("Set-ELOProfileOptions -UserId jdoe -Settings @{ 'Client.Language' = 'de'; 'Client.StartFolder' = '' }");

			var p = host.Connection.IXConnection.Ix.checkoutUserProfile(new UserProfile { userId = "jdoe", excludeDefaultValues = true, excludeGroupValues = true }, LockC.NO);
			Assert.Equal(new[] { "Client.Language=de" }, p.userOptions.Select(kv => kv.key + "=" + kv.value));
		}

		[Fact]
		public void CreateELOScanDirsMakesAFolderForEveryUserOfTheGroup()
		{
			using var host = new ModuleHost();
			var dir = Path.Combine(Path.GetTempPath(), "scandirs-" + Guid.NewGuid().ToString("N"));
			try
			{
				host.Run("Set-ELOGroup -Id Sales -Groups Accounting; Create-ELOScanDirs -MemberOf Accounting -TargetFolder $args[0]", dir);

				Assert.Equal(new[] { "asmith", "jdoe" }, Directory.GetDirectories(dir).Select(Path.GetFileName).OrderBy(n => n));
			}
			finally { if (Directory.Exists(dir)) Directory.Delete(dir, true); }
		}

		// ---- rules and branches of the user cmdlets ----

		[Fact]
		public void GetELOUserFiltersSystemOrCustomUsersBySystemGuid()
		{
			using var host = new ModuleHost();

			Assert.Equal(new[] { "Administrator", "Everyone" }, Names(host.Run("Get-ELOUser -System -Groups")));
			Assert.Equal(new[] { "ELO Service", "jdoe", "asmith", "locked.user" }, Names(host.Run("Get-ELOUser -Custom")));
		}

		[Fact]
		public void GetELOUserSearchesByNameAndWritesAFileInsteadOfThePipeline()
		{
			using var host = new ModuleHost();
			var file = Path.Combine(Path.GetTempPath(), "users-" + Guid.NewGuid().ToString("N") + ".json");
			try
			{
				Assert.Equal(new[] { "Administrator", "asmith" }, Names(host.Run("Get-ELOUser -UseSearch -SearchName 'a*'")));
				Assert.Equal(new[] { "Accounting" }, Names(host.Run("Get-ELOGroup -UseSearch -SearchDescription 'Accounting*'")));

				Assert.Empty(host.Run("Get-ELOUser -Id jdoe,asmith -FileName $args[0]", file));
				Assert.Equal(new[] { "jdoe", "asmith" }, JArray.Parse(File.ReadAllText(file)).Select(t => (string)t["UserName"]));
			}
			finally { File.Delete(file); }
		}

		[Fact]
		public void GetELOUserWithMinTimestampKeepsOnlyUsersChangedSince()
		{
			using var host = new ModuleHost();
			host.Run("Set-ELOUser -Id jdoe -Description changed");
			var stamp = User(host, "jdoe").tStamp;

			Assert.Equal(5, host.Run("Get-ELOUser -MinTimestamp $args[0]", DateTime.Now.AddMinutes(-5)).Count);
			Assert.Empty(host.Run("Get-ELOUser -MinTimestamp $args[0]", DateTime.Now.AddDays(1)));
			Assert.Equal(DateTime.ParseExact(stamp, "yyyy.MM.dd.HH.mm.ss", null, System.Globalization.DateTimeStyles.AssumeUniversal),
				((IXUserInfo)host.Run("Get-ELOUser -Id jdoe").Single().BaseObject).LastModified);
		}

		[Fact]
		public void SetELOUserReportsNoChangeForSameValuesAndReplacesOrAddsGroups()
		{
			using var host = new ModuleHost();

			host.Run("Set-ELOUser -Id jdoe -Email jdoe@example.invalid");
			Assert.False((bool)host.Run("$ELOUserChanged").Single().BaseObject);

			host.Run("Set-ELOUser -Id jdoe -Groups Administrators -AddGroups");
			Assert.Equal(new[] { 9001, 9999, 9000 }, User(host, "jdoe").groupList);
			host.Run("Set-ELOUser -Id jdoe -Groups Accounting,NoSuchGroup");
			Assert.Equal(new[] { 9001 }, User(host, "jdoe").groupList);
			Assert.Contains(host.Shell.Streams.Warning, w => w.Message == "Cannot resolve group NoSuchGroup");
		}

		[Fact]
		public void SetELOUserSetsVisibilityAndLoginFlagsAndIgnoresAnUnknownSuperior()
		{
			using var host = new ModuleHost();
			host.Run("Set-ELOUser -Id jdoe -Show $false -InteractiveLogin $false -SuperiorId nobody");

			var u = new IXUserInfo(User(host, "jdoe"), null);
			Assert.False(u.IsVisible);
			Assert.False(u.IsInteractiveLogin);
			Assert.Equal("3", u.SuperiorId);
			Assert.Contains(host.Shell.Streams.Warning, w => w.Message.Contains("Superior id [nobody] is invalid"));
		}

		[Fact]
		public void LockELOUserWithInteractiveLoginChangesOnlyThatFlagUnlessBoth()
		{
			using var host = new ModuleHost();
			host.Run("Lock-ELOUser -Id jdoe -InteractiveLogin -Hide; Lock-ELOUser -Id asmith -InteractiveLogin -Both");

			var jdoe = new IXUserInfo(User(host, "jdoe"), null);
			var asmith = new IXUserInfo(User(host, "asmith"), null);
			Assert.False(jdoe.IsLocked);
			Assert.False(jdoe.IsInteractiveLogin);
			Assert.False(jdoe.IsVisible);
			Assert.True(asmith.IsLocked);
			Assert.False(asmith.IsInteractiveLogin);

			host.Run("Unlock-ELOUser -Id jdoe -InteractiveLogin -Show");
			jdoe = new IXUserInfo(User(host, "jdoe"), null);
			Assert.True(jdoe.IsInteractiveLogin);
			Assert.True(jdoe.IsVisible);
		}

		[Fact]
		public void LockELOUserWithUseServerFunctionLocksThroughTheRegisteredFunction()
		{
			using var host = new ModuleHost();
			host.Run("Lock-ELOUser -Id jdoe,asmith -UseServerFunction");

			Assert.True(new IXUserInfo(User(host, "jdoe"), null).IsLocked);
			Assert.True(new IXUserInfo(User(host, "asmith"), null).IsLocked);
		}

		[Fact]
		public void RemoveELOUserAndLockWithoutIdsWarnAndChangeNothing()
		{
			using var host = new ModuleHost();
			host.Run("Remove-ELOUser -Id nobody; Lock-ELOUser");

			Assert.Equal(new[] { "User nobody does not exist", "No user ids given for lock/unlock operation" },
				host.Shell.Streams.Warning.Select(w => w.Message));
			Assert.Equal(5, host.Connection.IXConnection.Ix.checkoutUsers(null, CheckoutUsersC.ALL_USERS_RAW, LockC.NO).Length);
		}

		[Fact]
		public void TestELOUserWithNoCacheSeesUsersMadeAfterTheCacheWasFilled()
		{
			using var host = new ModuleHost();
			Assert.False((bool)host.Run("Test-ELOUser mmuster").Single().BaseObject);
			host.Run("Set-ELOUser -Id mmuster -Password x");

			Assert.True((bool)host.Run("Test-ELOUser mmuster -NoCache").Single().BaseObject);
			Assert.False((bool)host.Run("Test-ELOGroup mmuster -NoCache").Single().BaseObject);
		}

		[Fact]
		public void GetELOSubstitutesFallsBackToTheSubstitutionListForAnUnknownUser()
		{
			using var host = new ModuleHost();
			var s = (IXSubsInfo)host.Run("Get-ELOSubstitutes -Id nobody").Single().BaseObject;

			Assert.True(s.IsNewFormat);
			Assert.Equal(2, s.UserId);
			Assert.Equal(3, s.SubsId);
			Assert.True(s.Active);
			Assert.True(s.InheritRights);
		}

		[Fact]
		public void GetELOProfileOptionsWithoutUserReadsTheAllUsersProfileAndFiltersByKey()
		{
			using var host = new ModuleHost();
			var all = host.Run("Get-ELOProfileOptions").Select(o => (IXProfileOpt)o.BaseObject).ToList();
			var one = host.Run("Get-ELOProfileOptions -UserId jdoe -DefaultOptions -Key Client.Language").Select(o => (IXProfileOpt)o.BaseObject).ToList();

			Assert.Equal(new[] { "Client.Language", "Client.ShowHiddenFields" }, all.Select(o => o.Key));
			Assert.All(all, o => Assert.Equal("2147483647", o.UserId));
			Assert.Equal("Default", Assert.Single(one).Context);
			Assert.Empty(host.RunWithErrors("Get-ELOProfileOptions -UserId nobody"));
			Assert.Contains("Entry not found", Assert.Single(host.Errors).Exception.Message);
		}

		[Fact]
		public void CreateELOScanDirsWithAPostboxNeedsAnExistingPostboxFolder()
		{
			using var host = new ModuleHost();
			var dir = Path.Combine(Path.GetTempPath(), "scandirs-" + Guid.NewGuid().ToString("N"));
			try
			{
				host.RunWithErrors("Create-ELOScanDirs -UserId jdoe -TargetFolder $args[0] -PostboxFolder $args[1]", dir, Path.Combine(dir, "nopostbox"));
				Assert.Contains("Postbox folder not found", Assert.Single(host.Errors).Exception.Message);
				Assert.Empty(Directory.GetDirectories(dir));
			}
			finally { if (Directory.Exists(dir)) Directory.Delete(dir, true); }
		}
	}
}
