using System;
using System.Linq;
using JalteTia.IndexServer;
using Xunit;

namespace CalriZa.Tests
{
	/// <summary>ACL cmdlets: ACL strings to items and back with the repository's users and groups, and ACLs written onto objects.</summary>
	public class AclTests
	{
		static string Acl(IXConnectionHandle conn, string objId) =>
			conn.IXConnection.Ix.checkoutSord(objId, new SordZ(SordC.mbAclBit), LockC.NO).acl;

		static void SetAcl(IXConnectionHandle conn, string objId, string acl)
		{
			var s = conn.IXConnection.Ix.checkoutSord(objId, new SordZ(SordC.mbAclBit), LockC.NO);
			s.acl = acl;
			conn.IXConnection.Ix.checkinSord(s, new SordZ(SordC.mbAclBit), LockC.NO);
		}

		// ---- one test per cmdlet ----

		[Fact]
		public void ConvertFromELOACLResolvesUsersAndGroupsAndMapsTheRights()
		{
			using var host = new ModuleHost();
			var items = ((AclItem[])host.Run("ConvertFrom-ELOACL -ACLString 'U2:RW,G9001:RWDELP'").Single().BaseObject)
				.Select(a => a.name + " " + a.id + " " + a.type + " " + a.access);

			Assert.Equal(new[] { "jdoe 2 1 3", "Accounting 9001 0 31" }, items);
		}

		[Fact]
		public void ConvertToELOACLTurnsNamesIntoIds()
		{
			using var host = new ModuleHost();

			Assert.Equal("U2:RW,U9001:RWDEL,U9999:R", host.Run("ConvertTo-ELOACL -ACLItems 'jdoe,RW','Accounting,RWDEL','Everyone'").Single().ToString());
		}

		[Fact]
		public void FormatELOACLNamesTheEntriesSortedById()
		{
			using var host = new ModuleHost();

			Assert.Equal("jdoe:RWDEL, Accounting:RW, KEY_Confidential:R",
				host.Run("Format-ELOACL -ACL 'G9001:RW,K2:R,U2:RWDEL' -Delimiter ', '").Single().ToString());
		}

		[Fact]
		public void MergeELOACLWritesTheCombinedAclOfTheObjectsOntoTheTarget()
		{
			using var host = new ModuleHost();
			host.Run("Merge-ELOACL -ObjectIDList 5,7 -TargetID 8");

			Assert.Equal("G9000:RWDELP,G9001:RWDEL,U3:RWDEL", Acl(host.Connection, "8"));
		}

		[Fact]
		public void RestoreELOACLPutsBackTheAclFromTheObjectsHistory()
		{
			using var host = new ModuleHost();
			SetAcl(host.Connection, "6", "U2:RW");
			var res = (Schema.RestoreACLResult)host.Run("Restore-ELOACL -ObjectID 6").Single().BaseObject;

			Assert.True(res.Success && res.Modified && !res.Simulated);
			Assert.Equal("U2:RW", res.CurrentACL);
			Assert.Equal("G9000:RWDELP,G9001:RWDEL", res.OldACL);
			Assert.Equal("G9000:RWDELP,G9001:RWDEL", Acl(host.Connection, "6"));
		}

		[Fact]
		public void SortELOACLOrdersUsersAndGroupsThenKeysById()
		{
			using var host = new ModuleHost();

			Assert.Equal("U0:RWDEL,U2:R,G9001:RW,K1:R", host.Run("Sort-ELOACL -ACL 'G9001:RW,K1:R,U2:R,U0:RWDEL'").Single().ToString());
		}

		[Fact]
		public void NewELOACLItemJoinsUserAndRightsLetters()
		{
			using var host = new ModuleHost();

			Assert.Equal("jdoe;RWLP", host.Run("New-ELOACLItem -UserId jdoe -Read -Write -List -Permission").Single().ToString());
		}

		// ---- rules, branches and error paths ----

		[Fact]
		public void NoVerificationConvertsWithoutAConnectionAndNeedsNumericIds()
		{
			using var host = new ModuleHost(connect: false);

			var items = (AclItem[])host.Run("ConvertFrom-ELOACL -ACLString 'U2:RW,G9001:R,K1:R' -NoVerification").Single().BaseObject;
			Assert.Equal(new[] { "2 1", "9001 1", "1 10" }, items.Select(a => a.id + " " + a.type));
			Assert.Equal("U2:RWP,U9001:R", host.Run("ConvertTo-ELOACL -ACLItems '2,RWP','9001' -NoVerification").Single().ToString());

			host.RunWithErrors("ConvertTo-ELOACL -ACLItems 'jdoe,RW' -NoVerification");
			Assert.Equal("User id jdoe is not of type int and verification is not enabled", Assert.Single(host.Errors).Exception.Message);
			host.RunWithErrors("ConvertFrom-ELOACL -ACLString 'U2:RW'");
			Assert.Contains("No IndexServer connection", Assert.Single(host.Errors).Exception.Message);
		}

		[Fact]
		public void ConvertFromELOACLWarnsAboutUnknownUsersKeysAndUnreadableEntries()
		{
			using var host = new ModuleHost();
			var items = (AclItem[])host.Run("ConvertFrom-ELOACL -ACLString 'U77:R,K1:R,bogus'").Single().BaseObject;

			Assert.Equal(new[] { "77 1", "1 10" }, items.Select(a => a.id + " " + a.type));
			Assert.Equal(new[] { "Cannot verify user 77", "Key found 1, K1:R", "ACE does not contain a user/key id bogus" },
				host.Shell.Streams.Warning.Select(w => w.Message));
		}

		[Fact]
		public void ConvertToELOACLFailsForAnUnknownUser()
		{
			using var host = new ModuleHost();
			host.RunWithErrors("ConvertTo-ELOACL -ACLItems 'jdoe,RW','nobody,R'");

			Assert.Contains("nobody", Assert.Single(host.Errors).Exception.Message);
		}

		[Fact]
		public void FormatELOACLPutsPlaceholdersForUnknownUsersKeysAndEntries()
		{
			using var host = new ModuleHost();

			Assert.Equal("?U:R|?K:R|?A:", host.Run("Format-ELOACL -ACL 'U77:R,K9:R,bogus' -Delimiter '|' " +
				"-InvalidUserPlaceholder ?U -InvalidKeyPlaceholder ?K -InvalidACEPlaceholder ?A").Single().ToString());
		}

		[Fact]
		public void MergeELOACLCanDropTheEveryoneGroupAndLeavesTheTargetAloneOnAnUnknownObject()
		{
			using var host = new ModuleHost();
			host.Run("Merge-ELOACL -ObjectIDList 3,7 -TargetID 6 -FilterEveryoneGroup");
			Assert.Equal("G9000:RWDELP,U3:RWDEL", Acl(host.Connection, "6"));

			host.RunWithErrors("Merge-ELOACL -ObjectIDList 5,999 -TargetID 8");
			Assert.Contains("999", Assert.Single(host.Errors).Exception.Message);
			Assert.Equal("G9999:RWDELP", Acl(host.Connection, "8"));
		}

		[Fact]
		public void RestoreELOACLSimulatesAndFiltersTheHistoryByUserAndTime()
		{
			using var host = new ModuleHost();
			SetAcl(host.Connection, "6", "G9999:RW");
			SetAcl(host.Connect("jdoe", "secret"), "6", "U2:RWDEL");
			var admin = host.Connect("Administrator", "admin");
			ModuleHost.Verify(admin);

			var sim = (Schema.RestoreACLResult)host.Run("Restore-ELOACL -ObjectID 6 -UserID jdoe -Simulate").Single().BaseObject;
			Assert.True(sim.Simulated && sim.Modified);
			Assert.Equal("jdoe", sim.UserName);
			Assert.Equal("G9999:RW", sim.OldACL);
			Assert.Equal("U2:RWDEL", Acl(admin, "6"));

			var none = (Schema.RestoreACLResult)host.Run("Restore-ELOACL -ObjectID 6 -TimestampStart $args[0]", DateTime.Now.AddDays(1)).Single().BaseObject;
			Assert.False(none.Success);
			Assert.Equal("No history entries matching the criteria", host.Shell.Streams.Warning.Single().Message);

			host.Run("Restore-ELOACL -ObjectID 6 -UserID jdoe -UserNotMatch -TimestampEnd $args[0]", DateTime.Now.AddHours(1));
			Assert.Equal("G9000:RWDELP,G9001:RWDEL", Acl(admin, "6"));
		}

		[Fact]
		public void NewELOACLItemWithoutUserWarnsAndWritesNothing()
		{
			using var host = new ModuleHost();

			Assert.Empty(host.Run("New-ELOACLItem -Read"));
			Assert.Equal("UserId is empty", host.Shell.Streams.Warning.Single().Message);
		}
	}
}
