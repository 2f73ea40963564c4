using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using JalteTia.IndexServer;
using NPOI.XSSF.UserModel;
using Xunit;

namespace CalriZa.Tests
{
	/// <summary>Bulk export and import (folder, zip, server export job, file system), transport to a second repository, search and report exports, object scripts and class generation.</summary>
	public class BulkExportImportTests : IDisposable
	{
		readonly string dir = Directory.CreateTempSubdirectory("calriza-bulk-").FullName;

		public void Dispose() => Directory.Delete(dir, true);

		string P(string name) => Path.Combine(dir, name);

		static Sord Sord(ModuleHost host, string id) => host.Connection.IXConnection.Ix.checkoutSord(id, SordC.mbAll, LockC.NO);

		static string Key(Sord s, string name) => s.objKeys.Single(k => k.name == name).data.SingleOrDefault();

		static string Content(ModuleHost host, string id) =>
			File.ReadAllText(new Uri(host.Connection.IXConnection.Ix.checkoutDoc(id, null, EditInfoC.mbDocument, LockC.NO).document.docs[0].url).LocalPath);

		string AddDoc(ModuleHost host, string name, string text, string parent, string extra = "")
		{
			string file = P(name.Replace(' ', '_') + ".txt");
			File.WriteAllText(file, text);
			return host.Run("Add-ELODoc -FileName $args[0] -ShortName $args[1] -ParentID $args[2] " + extra, file, name, parent).Single().ToString();
		}

		/// <summary>¶Invoices with "Doc B" (mask Invoice, 2 versions) and ¶Invoices¶2024 with "Doc A".</summary>
		string Seed(ModuleHost host)
		{
			AddDoc(host, "Doc A", "alpha", "ARCPATH:¶Invoices¶2024");
			string b = AddDoc(host, "Doc B", "beta 1", "ARCPATH:¶Invoices", "-MaskName Invoice -Metadata @{INVOICE_NO='4711'; VENDOR='Acme'}");
			File.WriteAllText(P("b2.txt"), "beta 2");
			host.Run("Add-ELODocVersion -ObjectID $args[0] -FileName $args[1] -Version 2.0", b, P("b2.txt"));
			return b;
		}

		/// <summary>Relative path and content of every file below a folder (metadata files left out).</summary>
		static string[] Tree(string root) =>
			Directory.GetFiles(root, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".elometa.json"))
				.Select(f => Path.GetRelativePath(root, f).Replace('\\', '/') + "=" + File.ReadAllText(f)).OrderBy(s => s, StringComparer.Ordinal).ToArray();

		static ModuleHost Target() => new ModuleHost();

		// ---- one test per cmdlet ----

		[Fact]
		public void ExportELOFileToFolderAndZipThenImportELOFileGivesTheSameTreeContentAndIndexData()
		{
			using var host = new ModuleHost();
			Seed(host);
			var res = host.Run("Export-ELOFile -ExportPath $args[0] -ObjectId 'ARCPATH:¶Invoices' -IncludeMetaData", P("out")).Single();
			Assert.Equal((2, 2), ((int)res.Properties["Folders"].Value, (int)res.Properties["Documents"].Value));
			Assert.Equal(new[] { "Invoices/2024/Doc A.txt=alpha", "Invoices/Doc B.txt=beta 2" }, Tree(P("out")));
			host.Run("Export-ELOFile -ExportPath $args[0] -ObjectId 'ARCPATH:¶Invoices' -IncludeMetaData", P("out.zip"));

			host.Run("Import-ELOFile -ImportPath $args[0] -ParentId 'ARCPATH:¶Public'", P("out"));
			host.Run("Import-ELOFile -ImportPath $args[0] -ParentId 'ARCPATH:¶Contracts' -Zip $true", P("out.zip"));

			foreach (var (parent, name) in new[] { ("¶Public", "back1"), ("¶Contracts", "back2") })
			{
				host.Run("Export-ELOFile -ExportPath $args[0] -ObjectId $args[1]", P(name), "ARCPATH:" + parent + "¶Invoices");
				Assert.Equal(Tree(P("out")), Tree(P(name)));
				var b = Sord(host, "ARCPATH:" + parent + "¶Invoices¶Doc B");
				Assert.Equal(("Invoice", "4711", "Acme"), (b.maskName, Key(b, "INVOICE_NO"), Key(b, "VENDOR")));
			}
		}

		[Fact]
		public void ExportELOObjectWritesTheObjectItsUsersAndEveryVersionFile()
		{
			using var host = new ModuleHost();
			string b = Seed(host);
			host.Run("Export-ELOObject -ItemId $args[0] -ExportPath $args[1]", b, dir);

			string guid = Sord(host, b).guid;
			var xml = System.Xml.Linq.XDocument.Load(P("Document_" + guid + ".xml"));
			Assert.Equal("Doc B", xml.Descendants("Sord").Single().Element("name").Value);
			Assert.Contains("Administrator", xml.Descendants("UserInfo").Select(u => u.Element("name").Value));
			Assert.Equal(new[] { "beta 1", "beta 2" }, Directory.GetFiles(dir, "DocVersion_*.txt").Select(File.ReadAllText).OrderBy(s => s));

			host.Run("Export-ELOObject -ItemId 'ARCPATH:¶Invoices' -ExportPath $args[0] -Recursive", dir);
			Assert.True(File.Exists(P("Folder_" + Sord(host, "ARCPATH:¶Invoices").guid + ".xml")));
			Assert.True(File.Exists(P("Folder_" + Sord(host, "ARCPATH:¶Invoices¶2024").guid + ".xml")));
			Assert.True(File.Exists(P("Document_" + Sord(host, "ARCPATH:¶Invoices¶2024¶Doc A").guid + ".xml")));
			Assert.Throws<InvalidOperationException>(() => host.Run("Export-ELOObject -ItemId 424242 -ExportPath $args[0]", dir));
		}

		[Fact]
		public void ExportELONativeRunsTheServerExportJobAndDownloadsItsZip()
		{
			using var host = new ModuleHost();
			Seed(host);
			host.Run("Export-ELONative -FileName $args[0] -SourceList 'ARCPATH:¶Invoices' -Structures $true -Keywords $true -DocumentVersions $true", P("native.zip"));

			using var zip = ZipFile.OpenRead(P("native.zip"));
			string json = new StreamReader(zip.GetEntry("export.json").Open()).ReadToEnd();
			foreach (string name in new[] { "\"Invoices\"", "\"2024\"", "\"Doc A\"", "\"Doc B\"", "\"4711\"" })
				Assert.Contains(name, json);
			Assert.Equal(3, zip.Entries.Count(e => e.FullName.StartsWith("files/")));

			using var target = Target();
			var status = target.Run("Import-ELOFile -Zip $true -ZipFormat ELOFormat -ImportPath $args[0] -ParentId 1 -TargetArcPath 'ARCPATH:¶Public'", P("native.zip"));
			Assert.Equal("Import status status: processed --> 4, errors --> 0", status.Last().ToString());
			Assert.Equal("beta 2", File.ReadAllText(new Uri(Sord(target, "ARCPATH:¶Public¶Invoices¶Doc B").docVersion.url).LocalPath));
			Assert.Throws<InvalidOperationException>(() => host.Run("Export-ELONative -FileName $args[0] -SourceList 'ARCPATH:¶Nope'", P("none.zip")));
		}

		[Fact]
		public void ImportELOFromFileSystemImportsTheFolderTreeLeavesOutExcludedFoldersAndSkipsWhatExists()
		{
			using var host = new ModuleHost();
			Directory.CreateDirectory(P("src/Sub"));
			Directory.CreateDirectory(P("src/Skip"));
			File.WriteAllText(P("src/one.txt"), "one");
			File.WriteAllText(P("src/Sub/two.pdf"), "two");
			File.WriteAllText(P("src/Skip/three.txt"), "three");

			host.Run("Import-ELOFromFileSystem -TargetParentID 'ARCPATH:¶Public' -SourceFolders $args[0] -ExcludeFolders $args[1]", P("src"), P("src/Skip"));
			Assert.Equal("one", Content(host, "ARCPATH:¶Public¶src¶one"));
			Assert.Equal("two", Content(host, "ARCPATH:¶Public¶src¶Sub¶two"));
			Assert.False((bool)host.Run("Test-ELOObjectPath -ArcPath '¶Public¶src¶Skip'").Single().BaseObject);

			host.Run("Import-ELOFromFileSystem -TargetParentID 'ARCPATH:¶Public' -SourceFolders $args[0]", P("src"));
			host.Run("Export-ELOFile -ExportPath $args[0] -ObjectId 'ARCPATH:¶Public¶src'", P("back"));
			Assert.Equal(new[] { "src/Skip/three.txt=three", "src/Sub/two.pdf=two", "src/one.txt=one" }, Tree(P("back")));

			Assert.Throws<InvalidOperationException>(() => host.Run("Import-ELOFromFileSystem -TargetParentID 'ARCPATH:¶Public' -SourceFolders $args[0]", P("missing")));
		}

		[Fact]
		public void ExportELOSearchResultWritesCsvAndXlsxWithFieldAndMaskColumns()
		{
			using var host = new ModuleHost();
			AddDoc(host, "Inv 1", "x", "ARCPATH:¶Invoices¶2024", "-MaskName Invoice -Metadata @{INVOICE_NO='1'; VENDOR='Acme'}");
			AddDoc(host, "Inv 2", "y", "ARCPATH:¶Invoices¶2024", "-MaskName Invoice -Metadata @{INVOICE_NO='2'; VENDOR='Bolt \"B\"'}");
			const string search = "$fi = New-Object JalteTia.IndexServer.FindInfo; $fi.findChildren = New-Object JalteTia.IndexServer.FindChildren -Property @{ parentId = 'ARCPATH:¶Invoices¶2024' }; " +
				"$id = $IXConnection.IXConnection.Ix.findFirstSords($fi, 1, [JalteTia.IndexServer.SordC]::mbAll).searchId; ";

			host.Run(search + "Export-ELOSearchResult -SearchId $id -FileName $args[0] -IncludeShortName -IncludeMaskFields -KeepSearchOpen; " +
				"Export-ELOSearchResult -SearchId $id -FileName $args[1] -FieldNames '{$ObjKey.VENDOR}' -FieldCaptions Vendor", P("r.csv"), P("r.xlsx"));

			var lines = File.ReadAllLines(P("r.csv"));
			Assert.Equal("\"Kurzbezeichnung\";\"Invoice number\";\"Vendor\";\"Amount\";\"Status\";\"File name\"", lines[0]);
			Assert.Equal(new[] { "\"Inv 1\";\"1\";\"Acme\";\"\";\"Open\";\"Inv_1.txt\"", "\"Inv 2\";\"2\";\"Bolt \"\"B\"\"\";\"\";\"Open\";\"Inv_2.txt\"" }, lines.Skip(1));
			using (var fs = File.OpenRead(P("r.xlsx")))
			{
				var sheet = new XSSFWorkbook(fs).GetSheetAt(0);
				Assert.Equal(new[] { "Vendor", "Acme", "Bolt \"B\"" }, Enumerable.Range(0, 3).Select(i => sheet.GetRow(i).GetCell(0).StringCellValue));
			}
			Assert.Throws<InvalidOperationException>(() => host.Run("Export-ELOSearchResult -SearchId nope -FileName $args[0]", P("x.csv")));
		}

		[Fact]
		public void ExportELOReportCSVWritesTheAuditEntriesOrReturnsThemDirectly()
		{
			using var host = new ModuleHost();
			string id = AddDoc(host, "Rep", "r", "ARCPATH:¶Public");
			host.Run("Export-ELOReportCSV -FileName $args[0]", P("rep.csv"));
			var lines = File.ReadAllLines(P("rep.csv"));
			Assert.Equal("\"id\"\t\"objId\"\t\"userName\"\t\"action\"\t\"actionNo\"\t\"actTime\"\t\"comment\"\t\"extra1\"\t\"extra2\"\t\"text\"", lines[0]);
			Assert.Contains(lines, l => l.Contains("\"" + id + "\"\t\"Administrator\"\t\"Insert\"") && l.EndsWith("\"Rep\""));

			var direct = host.Run("Export-ELOReportCSV -Direct -ObjectID $args[0] -ActionNo 10", id).Select(o => (ReportInfo)o.BaseObject).ToList();
			Assert.Equal(("Insert", "Rep"), (direct.Single().action, direct.Single().text));
		}

		[Fact]
		public void TransportELOFolderCopiesTheTreeWithAllVersionsToTheTargetAndLogsIt()
		{
			using var host = new ModuleHost();
			using var target = Target();
			Seed(host);
			host.Run("Transport-ELOFolder -TargetConnection $args[0] -SourceFolderId 'ARCPATH:¶Invoices' -TargetFolderId 'ARCPATH:¶Public' -LogFileName $args[1] -AllVersions $true", target.Connection, P("log.xml"));

			var b = Sord(target, "ARCPATH:¶Public¶Invoices¶Doc B");
			Assert.Equal(("Invoice", "4711"), (b.maskName, Key(b, "INVOICE_NO")));
			Assert.Equal(2, target.Connection.IXConnection.Ix.checkoutDoc(b.id.ToString(), "-1", EditInfoC.mbDocument, LockC.NO).document.docs.Length);
			Assert.Equal("alpha", Content(target, "ARCPATH:¶Public¶Invoices¶2024¶Doc A"));
			var log = System.Xml.Linq.XDocument.Load(P("log.xml")).Root.Elements("Object").ToList();
			Assert.Equal(new[] { "Created" }, log.Select(o => o.Attribute("action").Value).Distinct());
			Assert.Equal(4, log.Count);

			host.Run("Transport-ELOFolder -TargetConnection $args[0] -SourceFolderId 'ARCPATH:¶Invoices' -TargetFolderId 'ARCPATH:¶Public' -LogFileName $args[1]", target.Connection, P("log2.xml"));
			Assert.Equal(new[] { "Updated" }, System.Xml.Linq.XDocument.Load(P("log2.xml")).Root.Elements("Object").Select(o => o.Attribute("action").Value).Distinct());
		}

		[Fact]
		public void TransportELOObjectCopiesOneObjectToItsPathOrAGivenParentWithExtraMetadata()
		{
			using var host = new ModuleHost();
			using var target = Target();
			string b = Seed(host);
			var res = host.Run("Transport-ELOObject -TargetConnection $args[0] -ObjectID $args[1] -Metadata @{VENDOR='Bolt'}", target.Connection, b).Single();
			Assert.Equal("Created", res.Properties["Action"].Value.ToString());
			var t = Sord(target, "ARCPATH:¶Invoices¶Doc B");
			Assert.Equal(("4711", "Bolt", "beta 2"), (Key(t, "INVOICE_NO"), Key(t, "VENDOR"), Content(target, t.id.ToString())));

			host.Run("Transport-ELOObject -TargetConnection $args[0] -ObjectID 'ARCPATH:¶Contracts' -ParentID 'ARCPATH:¶Public'", target.Connection);
			Assert.Equal(8, Sord(target, "ARCPATH:¶Public¶Contracts").parentId);
			res = host.Run("Transport-ELOObject -TargetConnection $args[0] -ObjectID $args[1] -MaskId Contract -NewGuids", target.Connection, b).Single();
			Assert.Equal("Created", res.Properties["Action"].Value.ToString());
			Assert.Equal("Contract", Sord(target, res.Properties["TargetId"].Value.ToString()).maskName);
			Assert.Throws<InvalidOperationException>(() => host.Run("Transport-ELOObject -TargetConnection $args[0] -ObjectID 99999", target.Connection));
		}

		[Fact]
		public void BuildELOObjectScriptWritesAScriptThatRecreatesTheObjectInAnotherRepository()
		{
			using var host = new ModuleHost();
			using var target = Target();
			string id = AddDoc(host, "Doc \"B\" $x", "b", "ARCPATH:¶Invoices¶2024", "-MaskName Invoice -Metadata @{INVOICE_NO='4711'; VENDOR='Acme'} -MapData @{PAID='no'}");
			host.Run("Set-ELOMapKeys -TargetId $args[0] -KeyTable @{BLOB=[byte[]](1,2,3)} -KnownDomain Object", id);
			host.Run("Set-ELOObjectKey -ObjectID $args[0] -Memo 'memo text' -MetaData @{VENDOR='Acme'}; Set-Location $args[1]; Build-ELOObjectScript -ObjectID $args[0] -Path obj.ps1", id, dir);
			host.Run("Build-ELOObjectScript -ObjectID 'ARCPATH:¶Contracts' -Path $args[0]", dir);
			Assert.Single(Directory.GetFiles(dir, "ObjectScript-*.ps1"));

			string newId = target.Run(". $args[0]; $newObjectId", P("obj.ps1")).Single().ToString();
			var s = target.Connection.IXConnection.Ix.checkoutSord(newId, new SordZ(SordC.mbAll.bset | SordC.mbRefPaths), LockC.NO);
			Assert.Equal(("Doc \"B\" $x", "Invoice", "¶Invoices¶2024"), (s.name, s.maskName, s.refPaths[0].pathAsString));
			Assert.Equal(("4711", "Acme"), (Key(s, "INVOICE_NO"), Key(s, "VENDOR")));
			Assert.Equal("memo text", s.desc);
			var map = (System.Collections.Hashtable)target.Run("Get-ELOMapKeys -DomainName objekte -TargetId $args[0] -AsHashtable", newId).Single().BaseObject;
			Assert.Equal("no", map["PAID"].ToString());
			Assert.Equal(new byte[] { 1, 2, 3 }, (byte[])map["BLOB"]);
			Assert.Throws<InvalidOperationException>(() => host.Run("Build-ELOObjectScript -ObjectID 55555 -Path $args[0]", P("x.ps1")));
		}

		[Fact]
		public void ExportELOXpoClassesWritesAClassNamedAfterTheMaskWithAPropertyPerMaskLine()
		{
			using var host = new ModuleHost();
			string id = AddDoc(host, "Inv", "x", "ARCPATH:¶Invoices", "-MaskName Invoice");
			var mask = host.Connection.IXConnection.Ix.checkoutDocMask("Invoice", DocMaskC.mbAll, LockC.NO);
			mask.lines.Single(l => l.key == "AMOUNT").type = 3002; // a decimal field
			host.Connection.IXConnection.Ix.checkinDocMask(mask, DocMaskC.mbAll, LockC.NO);
			Directory.CreateDirectory(P("xpo"));
			host.Run("Set-Location $args[1]; Export-ELOXpoClasses -ObjectID $args[0]; Export-ELOXpoClasses -ObjectID $args[0] -ExportPath $args[1] -ClassName InvoiceEntity", id, P("xpo"));

			string src = File.ReadAllText(P("xpo/Invoice.cs"));
			Assert.Contains("public class Invoice : XPObject", src);
			foreach (string prop in new[] { "InvoiceNo", "Vendor", "Status", "EloFname" })
				Assert.Contains("public String " + prop + "\n", src.Replace("\r", ""));
			Assert.Contains("public Decimal? Amount\n", src.Replace("\r", ""));
			Assert.Contains("public class InvoiceEntity : XPObject", File.ReadAllText(P("xpo/InvoiceEntity.cs")));
			Assert.Throws<InvalidOperationException>(() => host.Run("Export-ELOXpoClasses -ObjectID 9999 -ExportPath $args[0]", P("xpo")));
		}

		[Fact]
		public void TestELOExportFilterFunctionReturnsWhatTheScriptBlockDecidesForANode()
		{
			using var host = new ModuleHost();
			string id = AddDoc(host, "Inv 1", "x", "ARCPATH:¶Invoices");
			const string filter = "{ param($n) if ($n.ShortName -like 'Inv*') { [Belveza.Runtime.Wrappers.ELOIndexServerBS.FilterMode]::HIDDEN } }";
			Assert.Equal("HIDDEN", host.Run("Test-ELOExportFilterFunction -ObjectID $args[0] -FilterFunction " + filter, id).Single().ToString());
			Assert.Equal("VISIBLE", host.Run("Test-ELOExportFilterFunction -ObjectID 'ARCPATH:¶Contracts' -FilterFunction " + filter).Single().ToString());
			Assert.Equal("VISIBLE", host.Run("Test-ELOExportFilterFunction -ObjectID $args[0] -FilterFunction { 'not a mode' }", id).Single().ToString());
			Assert.Throws<InvalidOperationException>(() => host.Run("Test-ELOExportFilterFunction -ObjectID 7777 -FilterFunction " + filter));
		}

		[Fact]
		public void ConvertToELOObjectDataSetGivesATableWithTheIndexFieldsOfTheObject()
		{
			using var host = new ModuleHost();
			string id = host.Run("Set-ELOObjectKey -NewObject -ParentId 6 -MaskId Invoice -ObjectType 254 -ShortName 'Inv 1' -MetaData @{INVOICE_NO='4711'; VENDOR=@('Acme','Apex')}").Single().ToString();
			var ds = (System.Data.DataSet)host.Run("$n = Get-ELOObject -ObjectID $args[0] -AsRepositoryNode; ConvertTo-ELOObjectDataSet -Sord $n.Sord -RepNode $n", id).Single().BaseObject;
			var table = Assert.Single(ds.Tables.Cast<System.Data.DataTable>());
			Assert.Equal("Inv 1", table.TableName);
			var row = Assert.Single(table.Rows.Cast<System.Data.DataRow>());
			Assert.Equal("4711", row["INVOICE_NO"]);
			Assert.Equal(new[] { "Acme", "Apex" }, (string[])row["VENDOR"]);
		}

		// ---- rules the export rests on ----

		[Fact]
		public void ExportELOFileLeavesOutFilteredNamesAndHiddenNodesAndWritesOneZipPerObject()
		{
			using var host = new ModuleHost();
			Seed(host);
			AddDoc(host, "Memo", "m", "ARCPATH:¶Contracts");

			host.Run("Export-ELOFile -ExportPath $args[0] -ObjectId 'ARCPATH:¶Invoices' -FilterName '^Doc A' -FilterExclude $true", P("f1"));
			Assert.Equal(new[] { "Invoices/Doc B.txt=beta 2" }, Tree(P("f1")));
			host.Run("Export-ELOFile -ExportPath $args[0] -ObjectId 'ARCPATH:¶Invoices' -FilterFunction { param($n) if ($n.ShortName -eq 'Doc B') { [Belveza.Runtime.Wrappers.ELOIndexServerBS.FilterMode]::HIDDEN } }", P("f2"));
			Assert.Equal(new[] { "Invoices/2024/Doc A.txt=alpha" }, Tree(P("f2")));
			host.Run("Export-ELOFile -ExportPath $args[0] -ObjectId 'ARCPATH:¶Invoices' -Recursive:$false", P("f3"));
			Assert.Equal(new[] { "Invoices/Doc B.txt=beta 2" }, Tree(P("f3")));

			var zips = host.Run("Export-ELOFile -ExportPath $args[0] -Zip $true -ZipPerObject $true -ObjectId 'ARCPATH:¶Invoices','ARCPATH:¶Contracts'", P("z"))
				.Select(r => Path.GetFileName((string)r.Properties["TargetPath"].Value)).ToArray();
			Assert.Equal(new[] { "Invoices.zip", "Contracts.zip" }, zips);
			using (var zip = ZipFile.OpenRead(P("z/Contracts.zip")))
				Assert.Equal("Contracts/Memo.txt", zip.Entries.Single(e => e.Length > 0).FullName);

			host.RunWithErrors("Export-ELOFile -ExportPath $args[0] -ObjectId 'ARCPATH:¶Nope' -WarningVariable w; $w", P("f4"));
			Assert.Contains("Entry not found", host.Shell.Streams.Warning.Single().Message);
		}

		[Fact]
		public void ImportELOFileReportsAMissingImportPathOrParent()
		{
			using var host = new ModuleHost();
			Directory.CreateDirectory(P("empty"));
			Assert.Throws<InvalidOperationException>(() => host.Run("Import-ELOFile -ImportPath $args[0] -ParentId 'ARCPATH:¶Public'", P("missing")));
			var ex = Assert.Throws<InvalidOperationException>(() => host.Run("Import-ELOFile -ImportPath $args[0] -ParentId 'ARCPATH:¶Nope'", P("empty")));
			Assert.Contains("Entry not found", ex.Message);
		}
	}
}
