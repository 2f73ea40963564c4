using System;
using System.IO;
using System.Linq;
using JalteTia.IndexServer;
using Xunit;

namespace CalriZa.Tests
{
	/// <summary>Documents and their versions, previews, text and files: the cmdlets upload files the test makes and read back what the repository stored.</summary>
	public class DocumentsTests : IDisposable
	{
		readonly string dir = Directory.CreateTempSubdirectory("calriza-docs-").FullName;

		public void Dispose() => Directory.Delete(dir, true);

		string Write(string name, string text)
		{
			string path = Path.Combine(dir, name);
			File.WriteAllText(path, text);
			return path;
		}

		static Sord Sord(ModuleHost host, string id) => host.Connection.IXConnection.Ix.checkoutSord(id, SordC.mbAll, LockC.NO);

		static DocVersion[] Versions(ModuleHost host, string id) =>
			host.Connection.IXConnection.Ix.checkoutDoc(id, "-1", EditInfoC.mbDocument, LockC.NO).document.docs;

		static string Content(string url) => File.ReadAllText(new Uri(url).LocalPath);

		static string Key(Sord s, string name) => s.objKeys.Single(k => k.name == name).data.SingleOrDefault();

		string AddDoc(ModuleHost host, string name, string text, string parent = "6") =>
			host.Run("Add-ELODoc -FileName $args[0] -ShortName $args[1] -ParentID $args[2]", Write(name + ".txt", text), name, parent).Single().ToString();

		// ---- one test per cmdlet ----

		[Fact]
		public void AddELODocStoresTheFileWithMaskFieldsMemoVersionAndMapFields()
		{
			using var host = new ModuleHost();
			string file = Write("inv4711.txt", "Invoice 4711\nAcme Ltd\n");
			string id = host.Run("Add-ELODoc -FileName $args[0] -ShortName 'Invoice 4711' -ParentID 'ARCPATH:¶Invoices¶2024' -MaskName Invoice " +
				"-Metadata @{INVOICE_NO='4711'; VENDOR='Acme Ltd'} -MapData @{PAID='no'} -Memo 'first' -Version '1.0' -Comment 'initial'", file).Single().ToString();

			var s = Sord(host, id);
			Assert.Equal(("Invoice 4711", 6, "Invoice", "first"), (s.name, s.parentId, s.maskName, s.desc));
			Assert.Equal(("4711", "Acme Ltd", "Open", "inv4711.txt"), (Key(s, "INVOICE_NO"), Key(s, "VENDOR"), Key(s, "STATUS"), Key(s, "ELO_FNAME")));
			Assert.Equal(("1.0", "initial", "txt"), (s.docVersion.version, s.docVersion.comment, s.docVersion.ext));
			Assert.Equal("Invoice 4711\nAcme Ltd\n", Content(s.docVersion.url));
			Assert.Equal("no", host.Run("(Get-ELOMapKeys -DomainName objekte -TargetId $args[0] -AsHashtable).PAID", id).Single().ToString());
		}

		[Fact]
		public void AddELODocVersionAddsVersionsByObjectAndByVersionGuidAndGetELODocVersionListsThem()
		{
			using var host = new ModuleHost();
			string id = AddDoc(host, "doc", "one");
			string guid2 = host.Run("Add-ELODocVersion -ObjectID $args[0] -FileName $args[1] -Version 2.0 -Comment second", id, Write("b.txt", "two")).Single().ToString();
			string guid3 = host.Run("$fs = [IO.File]::OpenRead($args[1]); try { Add-ELODocVersion -DocumentID $args[0] -FileStream $fs -Version 3.0 -CreateDate ([datetime]'2024-03-01') } finally { $fs.Close() }",
				guid2, Write("c.txt", "three")).Single().ToString();

			var listed = host.Run("Get-ELODocVersion -ObjectID $args[0]", id).Select(o => (DocVersion)o.BaseObject).ToList();
			Assert.Equal(new[] { "3.0", "2.0", "1.0" }, listed.Select(v => v.version));
			Assert.Equal(new[] { "three", "two", "one" }, listed.Select(v => Content(v.url)));
			Assert.Equal(new[] { guid3, guid2 }, listed.Take(2).Select(v => v.guid));
			Assert.Equal(new[] { true, false, false }, listed.Select(v => v.workVersion));
			Assert.Equal("20240301000000", listed[0].createDateIso);
			Assert.Equal("1.0", Assert.Single(host.Run("Get-ELODocVersion -ObjectID $args[0] -VersionID $args[1]", id, listed[2].id.ToString())).Properties["version"].Value);
		}

		[Fact]
		public void SetELODocVersionMakesAnOlderVersionTheWorkVersionWithNewCommentAndNumber()
		{
			using var host = new ModuleHost();
			string id = AddDoc(host, "doc", "one");
			host.Run("Add-ELODocVersion -ObjectID $args[0] -FileName $args[1]", id, Write("b.txt", "two"));
			var first = Versions(host, id).Last();

			host.Run("Set-ELODocVersion -ObjectID $args[0] -VersionID $args[1] -WorkVersion -Comment 'back to one' -Version 1.1 -UpdateDate ([datetime]'2024-05-06')", id, first.id.ToString());

			var s = Sord(host, id);
			Assert.Equal((first.id, "1.1", "back to one", "20240506000000"), (s.docVersion.id, s.docVersion.version, s.docVersion.comment, s.docVersion.updateDateIso));
			Assert.Equal("one", host.Run("Get-ELOFulltext -ObjectID $args[0]", id).Single().ToString());
			Assert.Equal(-1, s.lockId);
		}

		[Fact]
		public void RemoveELODocVersionRemovesOneVersionTheInactiveOnesOrAllButTheWorkVersion()
		{
			using var host = new ModuleHost();
			string id = AddDoc(host, "doc", "v1");
			foreach (var v in new[] { "v2", "v3", "v4" })
				host.Run("Add-ELODocVersion -ObjectID $args[0] -FileName $args[1] -Version $args[2]", id, Write(v + ".txt", v), v);
			var all = Versions(host, id);

			host.Run("Remove-ELODocVersion -DocumentID $args[0]", all[0].id.ToString());
			Assert.Equal(new[] { "v3", "v2", "1.0" }, Versions(host, id).Select(v => v.version));
			Assert.Equal("v3", Sord(host, id).docVersion.version);

			host.Run("Remove-ELODocVersion -ObjectID $args[0] -InactiveVersions -Comment kept", id);
			var left = Assert.Single(Versions(host, id));
			Assert.Equal(("v3", "kept", true), (left.version, left.comment, left.workVersion));

			host.Run("Add-ELODocVersion -ObjectID $args[0] -FileName $args[1] -Version v5", id, Write("v5.txt", "v5"));
			host.Run("Remove-ELODocVersion -ObjectID $args[0] -AllVersions", id);
			Assert.Equal("v5", Assert.Single(Versions(host, id)).version);
		}

		[Fact]
		public void AddELODocPreviewStoresThePreviewFileOfTheDocument()
		{
			using var host = new ModuleHost();
			string id = AddDoc(host, "doc", "text");
			host.Run("Add-ELODocPreview -ObjectID $args[0] -FileName $args[1]", id, Write("p1.png", "preview 1"));
			host.Run("Add-ELODocPreview -ObjectID $args[0] -FileName $args[1]", id, Write("p2.png", "preview 2"));

			var preview = Assert.Single(host.Connection.IXConnection.Ix.checkoutDoc(id, null, EditInfoC.mbDocument, LockC.NO).document.previews);
			Assert.Equal(("png", "preview 2"), (preview.ext, Content(preview.url)));
			Assert.Equal("text", Content(Sord(host, id).docVersion.url));
		}

		[Fact]
		public void GetELOFulltextReturnsTheTextOfTheWorkVersionOrOfTheDownloadedDocument()
		{
			using var host = new ModuleHost();
			string id = AddDoc(host, "doc", "<html>Invoice</html>");
			host.Run("Add-ELODocVersion -ObjectID $args[0] -FileName $args[1]", id, Write("v2.csv", "a;b"));
			string firstId = Versions(host, id).Last().id.ToString();

			Assert.Equal("a;b", host.Run("Get-ELOFulltext -ObjectID $args[0]", id).Single().ToString());
			Assert.Equal("<html>Invoice</html>", host.Run("Get-ELOFulltext -ObjectID $args[0] -DocumentID $args[1]", id, firstId).Single().ToString());
			Assert.Equal("a;b", host.Run("Get-ELOFulltext -ObjectID $args[0] -DocumentContent", id).Single().ToString());
			string image = host.Run("Add-ELODoc -FileName $args[0] -ShortName scan -ParentID 6", Write("scan.png", "PNG")).Single().ToString();
			Assert.Null(host.Run("Get-ELOFulltext -ObjectID $args[0]", image).Single());
			Assert.Null(host.Run("Get-ELOFulltext -ObjectID 6").Single());
		}

		[Fact]
		public void TestELODocDownloadsTheWorkVersionAndReportsIt()
		{
			using var host = new ModuleHost();
			string id = AddDoc(host, "doc", "content");

			Assert.True((bool)host.Run("Test-ELODoc -ObjectID $args[0]", id).Single().BaseObject);
			var res = (CalriZa.Schema.DocTestResult)host.Run("Test-ELODoc -ObjectID $args[0] -ReturnResult -PhysicalPath", id).Single().BaseObject;
			var v = Sord(host, id).docVersion;
			Assert.Equal((true, v.id, v.md5, 1, int.Parse(id)), (res.Success, res.DocID, res.DocMD5, res.PathID, res.ObjectID));
			Assert.Equal("content", File.ReadAllText(res.PhysicalPath));
			Assert.False((bool)host.Run("Test-ELODoc -ObjectID 6").Single().BaseObject);
		}

		[Fact]
		public void MoveELODocumentsMovesTheFilesOfATreeToAnotherStoragePath()
		{
			using var host = new ModuleHost();
			string a = AddDoc(host, "a", "A", "6"), b = AddDoc(host, "b", "B", "5"), c = AddDoc(host, "c", "C", "7");

			host.Run("Move-ELODocuments -PathID 2 -StartID 5");
			Assert.Equal(new[] { 2, 2, 1 }, new[] { a, b, c }.Select(x => Sord(host, x).docVersion.pathId));
			Assert.Equal("A", Content(Sord(host, a).docVersion.url));
			Assert.Contains("Archive2", new Uri(Sord(host, a).docVersion.url).LocalPath);

			host.Run("Move-ELODocuments -PathID Basis1 -ArcPath '¶Invoices¶2024' -Wait");
			Assert.Equal(new[] { 1, 2 }, new[] { a, b }.Select(x => Sord(host, x).docVersion.pathId));
			Assert.Equal("A", Content(Sord(host, a).docVersion.url));
		}

		[Fact]
		public void ImportELOVersionedFilesImportsEachNameOnceWithItsVersionsAndSkipsImportedOnes()
		{
			using var host = new ModuleHost();
			string inDir = Directory.CreateDirectory(Path.Combine(dir, "in")).FullName;
			foreach (var f in new[] { "Tool1.0.0.zip", "Tool1.1.0.zip", "Tool2.0.0.zip", "Setup3.2.msi", "readme.txt" })
			{
				File.WriteAllText(Path.Combine(inDir, f), f);
				File.SetLastWriteTimeUtc(Path.Combine(inDir, f), DateTime.UtcNow.AddDays(-1)); // older than the import: the second run keeps it
			}

			host.Run("Import-ELOVersionedFiles -InputDir $args[0] -ParentId 'ARCPATH:¶Public'", inDir);
			var tool = Versions(host, "FSPATH[8]:/Tool.zip");
			Assert.Equal(new[] { "1.0.0", "1.1.0", "2.0.0" }, tool.Select(v => v.version).OrderBy(v => v));
			Assert.Equal("Tool1.1.0.zip", Content(tool.Single(v => v.version == "1.1.0").url));
			Assert.Equal("2.0.0", Sord(host, "FSPATH[8]:/Tool.zip").docVersion.version);
			Assert.Equal("3.2", Assert.Single(Versions(host, "FSPATH[8]:/Setup.msi")).version);
			Assert.Equal(2, host.Connection.IXConnection.Ix.findFirstSords(new FindInfo { findChildren = new FindChildren { parentId = "8" } }, 10, SordC.mbLean).sords.Length);

			File.WriteAllText(Path.Combine(inDir, "Tool2.0.0.zip"), "rebuilt");
			File.SetLastWriteTimeUtc(Path.Combine(inDir, "Tool2.0.0.zip"), DateTime.UtcNow.AddMinutes(5));
			host.Run("Import-ELOVersionedFiles -InputDir $args[0] -ParentId 8", inDir);
			tool = Versions(host, "FSPATH[8]:/Tool.zip");
			Assert.Equal(3, tool.Length);
			Assert.Equal("rebuilt", Content(tool.Single(v => v.version == "2.0.0").url));
			Assert.Equal("Tool1.1.0.zip", Content(tool.Single(v => v.version == "1.1.0").url));
		}

		// ---- rules and error paths ----

		[Fact]
		public void AddELODocFromAStreamTruncatesNamesAndSetsOwnerDatesFulltextStoragePathAndReturnsTheGuid()
		{
			using var host = new ModuleHost();
			string guid = host.Run("$fs = [IO.File]::OpenRead($args[0]); try { Add-ELODoc -FileStream $fs -AltFileName 'orig.txt' -ShortName ('N' * 300) -Truncate " +
				"-ParentID 6 -MaskName 3 -Metadata @{INVOICE_NO='123456789012345678901234'; 1='Globex Corp'} -UserID jdoe -FullText $true -PathID 2 " +
				"-InsertDate ([datetime]'2024-02-01') -ExternalDate ([datetime]'2024-01-15') -ReturnGuid } finally { $fs.Close() }", Write("s.txt", "streamed")).Single().ToString();

			var s = Sord(host, guid);
			Assert.Equal(s.guid, guid);
			Assert.Equal((255, "jdoe", "20240201000000", "20240115000000", true), (s.name.Length, s.ownerName, s.IDateIso, s.XDateIso, s.details.fulltext));
			Assert.Equal(("12345678901234567890", "Globex Corp", "orig.txt"), (Key(s, "INVOICE_NO"), Key(s, "VENDOR"), Key(s, "ELO_FNAME")));
			Assert.Equal((2, "txt", "streamed"), (s.docVersion.pathId, s.docVersion.ext, Content(s.docVersion.url)));
		}

		[Fact]
		public void AddELODocWithAMapFieldSqlFileWritesTheMapStatementsInsteadOfTheMapFields()
		{
			using var host = new ModuleHost();
			string sql = Path.Combine(dir, "map.sql");
			string id = host.Run("Add-ELODoc -FileName $args[0] -ShortName doc -ParentID 6 -MapData @{NOTE=\"it's\"} -MapFieldSQLFile $args[1]", Write("d.txt", "x"), sql).Single().ToString();

			string text = File.ReadAllText(sql);
			Assert.Contains("DELETE FROM map_objekte WHERE mapid = '" + id + "'", text);
			Assert.Contains("VALUES (" + id + ", 'NOTE', 'it''s', '')", text);
			Assert.Contains("INSERT INTO maphead_objekte", text);
			Assert.Empty(host.Run("(Get-ELOMapKeys -DomainName objekte -TargetId $args[0] -AsHashtable).Keys", id));
		}

		[Fact]
		public void AddELODocReportsAnUnknownParentMaskOrFileAndStoresNothing()
		{
			using var host = new ModuleHost();
			string file = Write("d.txt", "x");
			host.RunWithErrors("Add-ELODoc -FileName $args[0] -ShortName a -ParentID 424242", file);
			Assert.Contains("objId=424242", Assert.Single(host.Errors).Exception.Message);
			host.RunWithErrors("Add-ELODoc -FileName $args[0] -ShortName a -ParentID 6 -MaskName NoSuchMask", file);
			Assert.Contains("mask NoSuchMask", Assert.Single(host.Errors).Exception.Message);
			host.RunWithErrors("Add-ELODoc -FileName $args[0] -ShortName a -ParentID 6", Path.Combine(dir, "missing.txt"));
			Assert.Contains("missing.txt", Assert.Single(host.Errors).Exception.Message);

			Assert.Equal(0, Sord(host, "6").childCount);
		}

		[Fact]
		public void VersionCmdletsReportAnUnknownObjectOrVersion()
		{
			using var host = new ModuleHost();
			string id = AddDoc(host, "doc", "x");
			host.RunWithErrors("Get-ELODocVersion -ObjectID 424242");
			Assert.Contains("objId=424242", Assert.Single(host.Errors).Exception.Message);
			host.RunWithErrors("Set-ELODocVersion -ObjectID $args[0] -VersionID 424242 -Comment x", id);
			Assert.Contains("document version 424242", Assert.Single(host.Errors).Exception.Message);
			host.RunWithErrors("Add-ELODocVersion -ObjectID $args[0] -FileName $args[1]", id, Path.Combine(dir, "missing.txt"));
			Assert.Single(host.Errors);
			host.RunWithErrors("Remove-ELODocVersion -ObjectID $args[0]", id);
			Assert.Contains("Either AllVersions or InactiveVersions", host.Shell.Streams.Warning.Single().Message);

			Assert.Single(Versions(host, id));
		}
	}
}
