using System;
using System.IO;
using System.Linq;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using JalteTia.IndexServer;
using Xunit;

namespace CalriZa.Tests
{
	/// <summary>Objects and folders: reading, creating, deleting and restoring, moving, references, links, notes, reminders, locks and tree jobs.</summary>
	public class ObjectsTests : IDisposable
	{
		readonly string dir = Directory.CreateTempSubdirectory("calriza-objects-").FullName;

		public void Dispose() => Directory.Delete(dir, true);

		static Sord Sord(ModuleHost host, string id) => host.Connection.IXConnection.Ix.checkoutSord(id, new SordZ(SordC.mbAll.bset | SordC.mbRefPaths), LockC.NO);

		static bool Exists(ModuleHost host, string arcPath) => (bool)host.Run("Test-ELOObjectPath -ArcPath $args[0]", arcPath).Single().BaseObject;

		static string[] Report(ModuleHost host, string objId, string action) =>
			host.Connection.IXConnection.Ix.findFirstReportInfos(new FindReportInfo { objId = objId }, 100).reportInfos.Where(r => r.action == action).Select(r => r.text).ToArray();

		string AddDoc(ModuleHost host, string name, string parent, string extra = "")
		{
			string file = Path.Combine(dir, name + ".txt");
			File.WriteAllText(file, name);
			return host.Run("Add-ELODoc -FileName $args[0] -ShortName $args[1] -ParentID $args[2] " + extra, file, name, parent).Single().ToString();
		}

		string Folder(ModuleHost host, string arcPath, string parent = "8") =>
			host.Run("Create-ELOPath -ArcPath $args[0] -ParentID $args[1]", arcPath, parent).Single().ToString();

		// ---- one test per cmdlet ----

		[Fact]
		public void GetELOObjectReturnsTheEditInfoTheSordANodeOrSetsTheFieldsAsVariables()
		{
			using var host = new ModuleHost();
			string id = AddDoc(host, "inv", "6", "-MaskName Invoice -Metadata @{INVOICE_NO='4711'; VENDOR='Acme Ltd'}");

			var ei = (EditInfo)host.Run("Get-ELOObject -ObjectID $args[0]", id).Single().BaseObject;
			Assert.Equal(("inv", "inv"), (ei.sord.name, File.ReadAllText(new Uri(Assert.Single(ei.document.docs).url).LocalPath)));
			var s = (Sord)host.Run("Get-ELOObject -ObjectID 'ARCPATH:¶Invoices¶2024' -ReturnSord -RefPaths").Single().BaseObject;
			Assert.Equal((6, "¶Invoices"), (s.id, Assert.Single(s.refPaths).pathAsString));
			var node = (ELORepositoryNode)host.Run("Get-ELOObject -ObjectID $args[0] -AsRepositoryNode", id).Single().BaseObject;
			Assert.Equal(("inv", "4711"), (node.ShortName, node.GetMetaKey("INVOICE_NO")));
			Assert.Equal(new object[] { "4711", "Acme Ltd", "inv.txt" },
				host.Run("Get-ELOObject -ObjectID $args[0] -SetVariables | Out-Null; $INVOICE_NO; $VENDOR; $ELO_FNAME", id).Select(o => o.BaseObject));
		}

		[Fact]
		public void CreateELOFolderCreatesAFolderOnceOrAlwaysNewWithMaskAndAcl()
		{
			using var host = new ModuleHost();
			string g1 = host.Run("Create-ELOFolder -ParentID 8 -ShortName Projects").Single().ToString();
			Assert.Equal(g1, host.Run("Create-ELOFolder -ParentID 8 -ShortName projects").Single().ToString());
			string g2 = host.Run("Create-ELOFolder -ParentID 8 -ShortName Projects -AlwaysNew").Single().ToString();
			Assert.NotEqual(g1, g2);
			Assert.Equal((8, "Projects"), (Sord(host, g2).parentId, Sord(host, g2).name));

			string g3 = host.Run("Create-ELOFolder -ParentID 'ARCPATH:¶Contracts' -ShortName Secret -MaskName Invoice -ACLString 'U2:RW'").Single().ToString();
			Assert.Equal(("Invoice", "U2:RW", 7), (Sord(host, g3).maskName, Sord(host, g3).acl, Sord(host, g3).parentId));
			string g4 = host.Run("Create-ELOFolder -ParentID 7 -ShortName Secret2 -AlwaysNew -ACLString 'U2:R'").Single().ToString();
			Assert.Equal("U2:R", Sord(host, g4).acl);
			string g5 = host.Run("Create-ELOFolder -ParentID 7 -ShortName Secret3 -AlwaysNew -ACLItems 'jdoe;RW','Accounting;R'").Single().ToString();
			Assert.Equal(new[] { (2, 3), (9001, 1) }, Sord(host, g5).aclItems.Select(a => (a.id, a.access)));
		}

		[Fact]
		public void CreateELOPathCreatesTheMissingFoldersWithSortOrdersAndReturnsTheIds()
		{
			using var host = new ModuleHost();
			string q1 = host.Run("Create-ELOPath -ArcPath '¶Invoices¶2025¶Q1'").Single().ToString();
			Assert.Equal(Sord(host, "ARCPATH:¶Invoices¶2025¶Q1").id.ToString(), q1);
			var ids = (int[])host.Run("Create-ELOPath -ArcPath 'ARCPATH:¶Invoices¶2025¶Q2' -ReturnAllIds").Single().BaseObject;
			Assert.Equal(new[] { 5, Sord(host, "ARCPATH:¶Invoices¶2025").id, Sord(host, "ARCPATH:¶Invoices¶2025¶Q2").id }, ids);

			host.Run("Create-ELOPath -ArcPath '/A/B' -ParentID 8 -SortOrders InsertDate,Alphabetic");
			Assert.Equal((1003, 1001), (Sord(host, "ARCPATH:¶Public¶A").details.sortOrder, Sord(host, "ARCPATH:¶Public¶A¶B").details.sortOrder));
			string y = host.Run("Create-ELOPath -ArcPath '¶X¶Y' -ParentID 8 -UseInternalFunction -SortOrders Manual").Single().ToString();
			Assert.Equal(("Y", 1000, 1000), (Sord(host, y).name, Sord(host, y).details.sortOrder, Sord(host, "ARCPATH:¶Public¶X").details.sortOrder));
		}

		[Fact]
		public void RemoveELOObjectDeletesTheTreeAndRestoreELOObjectBringsBackTheObjectOrTheTree()
		{
			using var host = new ModuleHost();
			string folder = Folder(host, "¶Old¶Sub");
			string doc = AddDoc(host, "d", folder);
			string old = Sord(host, "ARCPATH:¶Public¶Old").id.ToString();

			host.Run("Remove-ELOObject -ObjectID $args[0]", old);
			Assert.All(new[] { old, folder, doc }, x => Assert.True(Sord(host, x).deleted));
			Assert.False(Exists(host, "¶Public¶Old"));

			host.Run("Restore-ELOObject -ObjectID $args[0]", old);
			Assert.Equal(new[] { false, true, true }, new[] { old, folder, doc }.Select(x => Sord(host, x).deleted));
			host.Run("Restore-ELOObject -ObjectID $args[0] -Traverse", old);
			Assert.All(new[] { old, folder, doc }, x => Assert.False(Sord(host, x).deleted));
			Assert.True(Exists(host, "¶Public¶Old¶Sub¶d"));
		}

		[Fact]
		public void MoveELOObjectMovesAnObjectIntoAnotherFolder()
		{
			using var host = new ModuleHost();
			string doc = AddDoc(host, "d", "6");
			host.Run("Move-ELOObject -SourceID $args[0] -TargetID 'ARCPATH:¶Contracts'", doc);
			Assert.Equal(7, Sord(host, doc).parentId);
			host.Run("Move-ELOObject -SourceID 6 -TargetID 8");
			Assert.True(Exists(host, "¶Public¶2024"));
		}

		[Fact]
		public void TestELOObjectPathTellsWhetherAPathOrObjectExistsAndHoldsDocuments()
		{
			using var host = new ModuleHost();
			AddDoc(host, "d", Folder(host, "¶A¶B"));
			Assert.True(Exists(host, "¶Invoices¶2024"));
			Assert.False(Exists(host, "¶Invoices¶2099"));
			Assert.Equal(new object[] { true, false, true, false },
				host.Run("Test-ELOObjectPath -ArcPath '¶Public¶A' -ContainsDocuments; Test-ELOObjectPath -ObjectID 6 -ContainsDocuments; " +
					"Test-ELOObjectPath -ObjectID 8; Test-ELOObjectPath -ObjectID 424242").Select(o => o.BaseObject));
		}

		[Fact]
		public void DeleteELOEmptyFoldersDeletesEmptyFoldersBelowTheStartOrOnlyListsThem()
		{
			using var host = new ModuleHost();
			Folder(host, "¶E¶E1¶E11"); Folder(host, "¶E¶E2");
			AddDoc(host, "keep", Folder(host, "¶E¶E3"));
			string e = Sord(host, "ARCPATH:¶Public¶E").id.ToString();

			var simulated = host.Run("Delete-ELOEmptyFolders -StartID $args[0] -SimulateOnly", e).Select(o => o.ToString()).ToList();
			Assert.Equal(2, simulated.Count);
			Assert.True(Exists(host, "¶Public¶E¶E2"));

			var deleted = host.Run("Delete-ELOEmptyFolders -StartID $args[0]", e).Select(o => o.ToString()).ToList();
			Assert.Equal(new[] { "(E2)", "(E11)", "(E1)" }, deleted.Select(d => d.Substring(d.LastIndexOf(' ') + 1).TrimEnd('.')));
			Assert.Equal(new[] { false, false, true, true }, new[] { "E1", "E2", "E3", "E3¶keep" }.Select(x => Exists(host, "¶Public¶E¶" + x)));
		}

		[Fact]
		public void MergeELOFolderMovesTheContentIntoTheTargetMergingSubfoldersOfTheSameName()
		{
			using var host = new ModuleHost();
			string srcSub = Folder(host, "¶Src¶Sub"), dstSub = Folder(host, "¶Dst¶Sub");
			string src = Sord(host, "ARCPATH:¶Public¶Src").id.ToString(), dst = Sord(host, "ARCPATH:¶Public¶Dst").id.ToString();
			AddDoc(host, "A", src); AddDoc(host, "B", srcSub); Folder(host, "¶Other", src);

			host.Run("Merge-ELOFolder -SourceFolderID $args[0] -TargetFolderID $args[1]", src, dst);
			Assert.All(new[] { "A", "Sub¶B", "Other" }, x => Assert.True(Exists(host, "¶Public¶Dst¶" + x)));
			Assert.Equal(dstSub, Sord(host, "ARCPATH:¶Public¶Dst¶Sub¶B").parentId.ToString());
			Assert.Equal(1, Sord(host, src).childCount);
		}

		[Fact]
		public void SplitELOFolderMovesTheDocumentsIntoDateFoldersByExternalThenInsertDate()
		{
			using var host = new ModuleHost();
			string sp = Folder(host, "¶Split");
			AddDoc(host, "S1", sp, "-ExternalDate ([datetime]'2023-05-04')");
			AddDoc(host, "S2", sp, "-ExternalDate ([datetime]'2024-06-07') -InsertDate ([datetime]'2020-01-01')");
			AddDoc(host, "S3", sp, "-InsertDate ([datetime]'2024-06-09')");
			Folder(host, "¶Keep", sp);

			host.Run("Split-ELOFolder -ObjectID $args[0] -SubFolderPath YearMonth", sp);
			Assert.All(new[] { "2023¶05¶S1", "2024¶06¶S2", "2024¶06¶S3", "Keep" }, x => Assert.True(Exists(host, "¶Public¶Split¶" + x)));
			Assert.Equal(3, Sord(host, sp).childCount);
		}

		[Fact]
		public void AddAndRemoveELOReferenceShowAnObjectInFurtherFolders()
		{
			using var host = new ModuleHost();
			string doc = AddDoc(host, "d", "6");
			host.Run("Add-ELOReference -SourceObjectId $args[0] -TargetObjectId 7; Add-ELOReference -SourceObjectId $args[0] -TargetObjectId 8", doc);
			Assert.Equal(new[] { "¶Invoices¶2024", "¶Contracts", "¶Public" }, Sord(host, doc).refPaths.Select(p => p.pathAsString));
			Assert.True(Exists(host, "¶Contracts¶d"));

			host.Run("Remove-ELOReference -ObjectID $args[0] -ParentID 7", doc);
			Assert.Equal(new[] { "¶Invoices¶2024", "¶Public" }, Sord(host, doc).refPaths.Select(p => p.pathAsString));
			host.Run("Add-ELOReference -SourceObjectId $args[0] -TargetObjectId 7; Add-ELOReference -SourceObjectId $args[0] -TargetObjectId 5", doc);
			host.Run("Remove-ELOReference -ObjectID $args[0] -KeepList @('8')", doc);
			Assert.Equal(new[] { "¶Invoices¶2024", "¶Public" }, Sord(host, doc).refPaths.Select(p => p.pathAsString));
		}

		[Fact]
		public void AddELOLinkLinksTwoObjects()
		{
			using var host = new ModuleHost();
			string a = AddDoc(host, "a", "6"), b = AddDoc(host, "b", "7");
			host.Run("Add-ELOLink -SourceObjectId $args[0] -TargetObjectId $args[1]", a, b);
			Assert.Equal(new[] { b }, Report(host, a, "Link"));
		}

		[Fact]
		public void AddELONoteAddsNotesOfTheGivenTypeColourPositionAndOwner()
		{
			using var host = new ModuleHost();
			string doc = AddDoc(host, "d", "6");
			host.Run("Add-ELONote -ObjectID $args[0] -Text 'Check amount' -Type Normal -Color 255 -PageNumber 2 -XPos 10 -YPos 20", doc);
			host.Run("Add-ELONote -ObjectID $args[0] -Text Paid -UserID jdoe", doc);
			host.Run("Add-ELONote -ObjectID $args[0] -Text Mine -Type personal", doc);

			var notes = ((EditInfo)host.Run("Get-ELOObject -ObjectID $args[0] -Notes", doc).Single().BaseObject).notes;
			Assert.Equal(new[] { ("Check amount", NoteC.TYPE_NORMAL, 255, "Administrator"), ("Paid", NoteC.TYPE_STAMP, 0, "jdoe"), ("Mine", NoteC.TYPE_PERSONAL, 0, "Administrator") },
				notes.Select(n => (n.desc, n.type, n.color, n.ownerName)));
			Assert.Equal((2, 10, 20), (notes[0].pageNo, notes[0].XPos, notes[0].YPos));
		}

		[Fact]
		public void AddELOFeedCommentWritesACommentToTheObjectsFeed()
		{
			using var host = new ModuleHost();
			string doc = AddDoc(host, "d", "6");
			string guid = host.Run("Add-ELOFeedComment -ObjectID $args[0] -FeedText 'Looks good'", doc).Single().ToString();
			Assert.Matches(@"^\([0-9A-F-]{36}\)$", guid);
			Assert.Equal(new[] { "Looks good" }, Report(host, doc, "Feed comment"));
		}

		[Fact]
		public void AddELOReminderCreatesAReminderForTheReceiverOrEachMemberOfAGroup()
		{
			using var host = new ModuleHost();
			string doc = AddDoc(host, "d", "6");
			host.Run("Add-ELOReminder -ObjectID $args[0] -Receiver jdoe -Memo 'Pay it' -DueDate ([datetime]'2025-01-31')", doc);
			host.Run("Add-ELOReminder -ObjectID $args[0] -Receiver Accounting -ExpandGroups $true -Memo team", doc);
			host.Run("Add-ELOReminder -ObjectID $args[0] -Receiver Accounting -Memo group", doc);
			Assert.Equal(new[] { "jdoe: Pay it", "jdoe: team", "asmith: team", "Accounting: group" }, Report(host, doc, "Reminder"));
		}

		[Fact]
		public void UnlockELOObjectRemovesAnotherUsersLockUnlessForceIsOff()
		{
			using var host = new ModuleHost();
			string doc = AddDoc(host, "d", "6");
			new IXConnFactory(host.Url, "test", "1.0").Create("jdoe", "secret", null, null).Ix.checkoutSord(doc, SordC.mbLean, LockC.YES);
			Assert.Equal("jdoe", Sord(host, doc).lockName);

			host.RunWithErrors("Unlock-ELOObject -ObjectID $args[0] -Force $false", doc);
			Assert.Contains("Locked by user jdoe", Assert.Single(host.Errors).Exception.Message);
			host.Run("Unlock-ELOObject -ObjectID $args[0]", doc);
			Assert.Equal(-1, Sord(host, doc).lockId);
		}

		[Fact]
		public void GetELOElementCountCountsTheObjectsOfTheTreesWithOrWithoutReferences()
		{
			using var host = new ModuleHost();
			string a = AddDoc(host, "a", "6");
			AddDoc(host, "b", "6");
			host.Run("Add-ELOReference -SourceObjectId $args[0] -TargetObjectId 7", a);

			Assert.Equal(new object[] { 4L, 1L, 2L, 5L }, host.Run("Get-ELOElementCount -StartID 5; Get-ELOElementCount -StartID 7; " +
				"Get-ELOElementCount -StartID 7 -IncludeReferences; Get-ELOElementCount -StartID 5,7").Select(o => o.BaseObject));
		}

		[Fact]
		public void SetELOArchivingModeRaisesTheModeButNeverLowersIt()
		{
			using var host = new ModuleHost();
			string doc = AddDoc(host, "d", "6");
			Assert.True((bool)host.Run("Set-ELOArchivingMode -ObjectID $args[0] -Mode Version", doc).Single().BaseObject);
			Assert.True((bool)host.Run("Set-ELOArchivingMode -ObjectID $args[0] -Mode ReadOnly", doc).Single().BaseObject);
			Assert.True((bool)host.Run("Set-ELOArchivingMode -ObjectID $args[0] -Mode ReadOnly", doc).Single().BaseObject);
			Assert.False((bool)host.Run("Set-ELOArchivingMode -ObjectID $args[0] -Mode ReadWrite", doc).Single().BaseObject);
			Assert.Contains("Cannot lower archiving mode", host.Shell.Streams.Warning.Single().Message);
			Assert.Equal(2002, Sord(host, doc).details.archivingMode);
		}

		[Fact]
		public void NewELORepositoryNodeMakesAnUnsavedNodeThatIsStoredWhenAFieldIsSaved()
		{
			using var host = new ModuleHost();
			var node = (ELORepositoryNode)host.Run("New-ELORepositoryNode -ParentID 8 -MaskID Invoice").Single().BaseObject;
			Assert.Equal((-1, 8, "Invoice", 1), (node.Sord.id, node.Sord.parentId, node.Sord.maskName, node.Sord.type));
			Assert.Equal(0, Sord(host, "8").childCount);
			Assert.Equal(254, ((ELORepositoryNode)host.Run("New-ELORepositoryNode -ParentID 8 -Document").Single().BaseObject).Sord.type);

			node.Sord.name = "FromNode";
			node.SetMetaData("INVOICE_NO", "99", null, null, true);
			var s = Sord(host, "ARCPATH:¶Public¶FromNode");
			Assert.Equal((node.Sord.id, "99"), (s.id, s.objKeys.Single(k => k.name == "INVOICE_NO").data.Single()));
		}

		[Fact]
		public void AddELOFileElementCreatesTheMasksOfTheDefinitionAndAFolderWithTheMetadata()
		{
			using var host = new ModuleHost();
			string def = System.IO.Path.Combine(dir, "def.json");
			File.WriteAllText(def, "{ \"name\": \"Personnel file\", \"keywording\": [ { \"name\": \"EMPLOYEE_NO\", \"caption\": \"Employee number\" }, { \"name\": \"LASTNAME\", \"caption\": \"Last name\" } ] }");
			string run = "Add-ELOFileElement -Definition $args[0] -ArcPath '¶Public' -MetaData @{EMPLOYEE_NO='42'; LASTNAME='Doe'} -ShortName 'Doe, John' -CatMaskName 'Personnel category'";
			host.Run(run, def);
			host.Run(run.Replace("Doe, John", "Roe, Jane"), def);

			var ix = host.Connection.IXConnection.Ix;
			string[] Lines(string mask) => ix.checkoutDocMask(mask, DocMaskC.mbAll, LockC.NO).lines.Select(l => l.key).ToArray();
			Assert.Equal(new[] { "EMPLOYEE_NO", "LASTNAME", "DSGVOOBJHANDLEID" }, Lines("Personnel file"));
			Assert.Equal(new[] { "EMPLOYEE_NO", "LASTNAME", "DSGVOOBJHANDLEID" }, Lines("Personnel file Dokument"));
			Assert.Equal(new[] { "EMPLOYEE_NO", "LASTNAME", "DSGVOOBJHANDLEID", "LIFETIME", "CATID" }, Lines("Personnel category"));
			var s = Sord(host, "ARCPATH:¶Public¶Doe, John");
			Assert.Equal(("Personnel file", "42", "Doe"), (s.maskName, s.objKeys.Single(k => k.name == "EMPLOYEE_NO").data.Single(), s.objKeys.Single(k => k.name == "LASTNAME").data.Single()));
			Assert.True(Exists(host, "¶Public¶Roe, Jane"));
		}

		// ---- rules and error paths ----

		[Fact]
		public void RemoveELOObjectKeepsAFolderThatMustBeEmptyAndRemovesFinallyOnlyWhatIsDeleted()
		{
			using var host = new ModuleHost();
			string folder = Folder(host, "¶F");
			string doc = AddDoc(host, "d", folder);

			host.RunWithErrors("Remove-ELOObject -ObjectID $args[0] -MustBeEmpty", folder);
			Assert.Contains("not empty", Assert.Single(host.Errors).Exception.Message);
			host.RunWithErrors("Remove-ELOObject -ObjectID $args[0] -Finally", doc);
			Assert.Contains("must be deleted", Assert.Single(host.Errors).Exception.Message);
			void DeleteDate(string date) { var d = Sord(host, doc); d.deleteDateIso = date; host.Connection.IXConnection.Ix.checkinSord(d, SordC.mbAll, LockC.NO); }
			DeleteDate(DateTime.Now.AddDays(1).ToString("yyyyMMdd"));
			host.Run("Remove-ELOObject -ObjectID $args[0] -ExpiredOnly", doc);
			Assert.Contains("Unable to delete object", host.Shell.Streams.Warning.Single().Message);
			Assert.False(Sord(host, doc).deleted);
			DeleteDate(DateTime.Now.AddDays(-1).ToString("yyyyMMdd"));
			host.Run("Remove-ELOObject -ObjectID $args[0] -ExpiredOnly", doc);
			Assert.True(Sord(host, doc).deleted);
			host.Run("Restore-ELOObject -ObjectID $args[0]", doc);

			host.Run("Remove-ELOObject -ObjectID $args[0]; Remove-ELOObject -ObjectID $args[0] -Finally", folder);
			host.RunWithErrors("Get-ELOObject -ObjectID $args[0]; Restore-ELOObject -ObjectID $args[0]", doc);
			Assert.Equal(2, host.Errors.Count(e => e.Exception.Message.Contains("objId=" + doc)));
		}

		[Fact]
		public void RemoveELOObjectWithAParentRemovesOnlyTheReferenceThere()
		{
			using var host = new ModuleHost();
			string doc = AddDoc(host, "d", "6");
			host.Run("Add-ELOReference -SourceObjectId $args[0] -TargetObjectId 8; Remove-ELOObject -ObjectID $args[0] -ParentID 8", doc);
			Assert.False(Sord(host, doc).deleted);
			Assert.False(Exists(host, "¶Public¶d"));
			host.RunWithErrors("Remove-ELOReference -ObjectID $args[0] -ParentID 7", doc);
			Assert.Contains("reference of " + doc, Assert.Single(host.Errors).Exception.Message);
		}

		[Fact]
		public void MoveELOObjectReportsAnUnknownTargetAndAMoveBelowItself()
		{
			using var host = new ModuleHost();
			string doc = AddDoc(host, "d", "6");
			host.RunWithErrors("Move-ELOObject -SourceID $args[0] -TargetID 424242; Move-ELOObject -SourceID 5 -TargetID 6", doc);
			Assert.Equal(new[] { "ERRMOVE", "ERRMOVE" }, host.Errors.Select(e => e.FullyQualifiedErrorId.Split(',')[0]));
			Assert.Contains("objId=424242", host.Errors[0].Exception.Message);
			Assert.Contains("below itself", host.Errors[1].Exception.Message);
			Assert.Equal((6, 5), (Sord(host, doc).parentId, Sord(host, "6").parentId));
		}

		[Fact]
		public void ObjectCmdletsReportAnUnknownObjectMaskOrUser()
		{
			using var host = new ModuleHost();
			string doc = AddDoc(host, "d", "6");
			foreach (var cmd in new[] { "Get-ELOObject -ObjectID 424242", "Create-ELOFolder -ParentID 424242 -ShortName x", "Create-ELOPath -ArcPath '¶x' -ParentID 424242",
				"Delete-ELOEmptyFolders -StartID 424242", "Merge-ELOFolder -SourceFolderID 424242 -TargetFolderID 8", "Split-ELOFolder -ObjectID 424242",
				"Add-ELOReference -SourceObjectId $args[0] -TargetObjectId 424242", "Add-ELOLink -SourceObjectId $args[0] -TargetObjectId 424242",
				"Add-ELONote -ObjectID 424242 -Text x", "Add-ELOFeedComment -ObjectID 424242 -FeedText x", "Unlock-ELOObject -ObjectID 424242",
				"Get-ELOElementCount -StartID 424242", "Set-ELOArchivingMode -ObjectID 424242 -Mode ReadOnly" })
			{
				host.RunWithErrors(cmd, doc);
				Assert.Contains("objId=424242", Assert.Single(host.Errors).Exception.Message);
			}
			host.RunWithErrors("Create-ELOFolder -ParentID 8 -ShortName x -MaskName NoMask");
			Assert.Contains("Unknown mask NoMask", Assert.Single(host.Errors).Exception.Message);
			host.RunWithErrors("Add-ELONote -ObjectID $args[0] -Text x -Type Bogus", doc);
			Assert.Contains("Invalid type Bogus", Assert.Single(host.Errors).Exception.Message);
			host.RunWithErrors("Add-ELOReminder -ObjectID $args[0] -Receiver nobody", doc);
			Assert.Contains("user nobody", Assert.Single(host.Errors).Exception.Message);
			Assert.Empty(((EditInfo)host.Run("Get-ELOObject -ObjectID $args[0] -Notes", doc).Single().BaseObject).notes);
			Assert.Equal(0, Sord(host, "8").childCount);
		}
	}
}
