using System;
using System.IO;
using System.Linq;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using JalteTia.IndexServer;
using Xunit;

namespace CalriZa.Tests
{
	/// <summary>Masks and keyword lists: listing, testing, removing, exporting to files and importing them back, copying a mask to another repository, adding mask lines.</summary>
	public class MasksKeywordsTests : IDisposable
	{
		readonly string dir = Directory.CreateTempSubdirectory("calriza-masks-").FullName;

		public void Dispose() => Directory.Delete(dir, true);

		static IXConnIXServicePortIF_2 Ix(ModuleHost host) => host.Connection.IXConnection.Ix;

		static DocMask Mask(ModuleHost host, string id) => Ix(host).checkoutDocMask(id, DocMaskC.mbAll, LockC.NO);

		static string[] Keys(DocMask m) => m.lines.Select(l => l.key).ToArray();

		static string[] Names(ModuleHost host) => host.Run("Get-ELODocMask -OnlyMaskNames").Select(o => o.ToString()).ToArray();

		static string Tree(Keyword[] ks) => ks == null ? "" : string.Join(",", ks.Select(k => k.id + "=" + k.text + (k.children == null ? "" : "(" + Tree(k.children) + ")")));

		static string List(ModuleHost host, string id) => Tree(Ix(host).checkoutKeywordList(id, KeywordC.mbView, -1, LockC.NO).children);

		// ---- one test per cmdlet ----

		[Fact]
		public void GetELODocMaskReturnsOneMaskAllMasksOfATypeOrTheirNames()
		{
			using var host = new ModuleHost();

			Assert.Equal(new[] { "Basic entry", "Folder", "Email", "Invoice", "Contract" }, Names(host));
			var m = (DocMask)host.Run("Get-ELODocMask -MaskId Invoice").Single().BaseObject;
			Assert.Equal((3, "Invoice"), (m.id, m.name));
			Assert.Equal(new[] { "INVOICE_NO", "VENDOR", "AMOUNT", "STATUS", "ELO_FNAME" }, Keys(m));
			Assert.Equal(new[] { "Invoice", "Contract" }, host.Run("Get-ELODocMask -MaskType Custom").Select(o => ((DocMask)o.BaseObject).name));
			Assert.Equal(new[] { "Basic entry", "Folder", "Email" }, host.Run("Get-ELODocMask -MaskType System -OnlyMaskNames").Select(o => o.ToString()));
		}

		[Fact]
		public void TestELODocMaskTellsWhetherAMaskExists()
		{
			using var host = new ModuleHost();
			Assert.Equal(new object[] { true, true, true, false },
				host.Run("'Invoice', '4', $args[0], 'Nope' | ForEach-Object { Test-ELODocMask -MaskId $_ }", Mask(host, "Email").guid).Select(o => o.BaseObject));
		}

		[Fact]
		public void RemoveELODocMaskDeletesAMaskAndGivesItsObjectsAnotherMask()
		{
			using var host = new ModuleHost();
			string id = host.Run("Set-ELOObjectKey -NewObject -ParentId 7 -MaskId Contract -ObjectType 254 -ShortName C1 -MetaData @{CONTRACT_NO='K-1'}").Single().ToString();

			Assert.Equal("Mask Contract has been deleted", host.Run("Remove-ELODocMask -MaskId Contract -AssignMaskId Folder").Single().ToString());
			Assert.DoesNotContain("Contract", Names(host));
			Assert.Equal((1, "Folder"), (Ix(host).checkoutSord(id, SordC.mbAll, LockC.NO).mask, Ix(host).checkoutSord(id, SordC.mbAll, LockC.NO).maskName));
		}

		[Fact]
		public void ExportELODocMaskWritesEachMaskToAFileNamedAfterAProperty()
		{
			using var host = new ModuleHost();
			host.Run("Export-ELODocMask -ExportPath $args[0] -NamingProperty name; Export-ELODocMask -ItemId Invoice -ExportPath $args[0]", dir);

			Assert.Equal(new[] { "3.xml", "Basic entry.xml", "Contract.xml", "Email.xml", "Folder.xml", "Invoice.xml" },
				Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
			var xml = File.ReadAllText(Path.Combine(dir, "3.xml"));
			Assert.Contains("<name>Invoice</name>", xml);
			Assert.Contains("<serverScriptName>VendorList</serverScriptName>", xml);
		}

		[Fact]
		public void ImportELODocMaskCreatesAMaskFromAnExportedFile()
		{
			using var host = new ModuleHost();
			host.Run("Export-ELODocMask -ItemId Invoice -ExportPath $args[0] -Json; Export-ELODocMask -ItemId Contract -FileName $args[1]", dir, Path.Combine(dir, "con.xml"));
			host.Run("Import-ELODocMask -FileName $args[0] -Name 'Invoice 2'; Import-ELODocMask -FileName $args[1] -Name 'Contract 2'", Path.Combine(dir, "3.json"), Path.Combine(dir, "con.xml"));

			DocMask orig = Mask(host, "Invoice"), copy = Mask(host, "Invoice 2");
			Assert.NotEqual((orig.id, orig.guid), (copy.id, copy.guid));
			Assert.Equal(Keys(orig), Keys(copy));
			Assert.Equal(orig.lines.Select(l => (l.name, l.type, l.max, l.serverScriptName, l.defaultValue)), copy.lines.Select(l => (l.name, l.type, l.max, l.serverScriptName, l.defaultValue)));
			Assert.Equal(new[] { "CONTRACT_NO", "PARTNER", "END_DATE" }, Keys(Mask(host, "Contract 2")));
		}

		[Fact]
		public void TransportELOMaskCopiesAMaskIntoAnotherRepository()
		{
			using var host = new ModuleHost();
			string other = "http://127.0.0.1:8080/ix-" + Guid.NewGuid().ToString("N") + "/ix";
			var target = (IXConnectionHandle)host.Run("$src = $IXConnection; Open-ELOConnection -Url $args[0] -UserName Administrator -Password admin; $global:IXConnection = $src", other).Single().BaseObject;
			ModuleHost.Verify(target);
			host.Run("Export-ELODocMask -ItemId Contract -ExportPath $args[0]", dir);
			host.Run("Insert-ELODocMaskLine -MaskId Invoice -Key DUE_DATE -Type ISODate; Import-ELODocMask -FileName $args[0] -Name Special", Path.Combine(dir, "4.xml"));

			host.Run("Transport-ELOMask -MaskID Invoice -TargetConnection $args[0]; Transport-ELOMask -MaskID Special -TargetConnection $args[0]", target);

			var tix = target.IXConnection.Ix;
			DocMask inv = tix.checkoutDocMask("Invoice", DocMaskC.mbAll, LockC.NO), special = tix.checkoutDocMask("Special", DocMaskC.mbAll, LockC.NO);
			Assert.Equal((3, Mask(host, "Invoice").guid), (inv.id, inv.guid));
			Assert.Equal(Keys(Mask(host, "Invoice")), Keys(inv));
			Assert.Equal(Mask(host, "Special").guid, special.guid);
			Assert.Equal(new[] { "CONTRACT_NO", "PARTNER", "END_DATE" }, Keys(special));
			Assert.Equal(6, tix.createSord("0", null, new EditInfoZ(1L, new SordZ(0))).maskNames.Length);
		}

		[Fact]
		public void InsertELODocMaskLineAppendsALineAndItsTemplate()
		{
			using var host = new ModuleHost();
			host.Run("Insert-ELODocMaskLine -MaskId Contract -Key NOTICE_DAYS -Name 'Notice period' -Type Numeric -Max 3 -DefaultValue 30 -Required $true -ServerScriptName Days");

			var line = Mask(host, "Contract").lines.Last();
			Assert.Equal(("NOTICE_DAYS", "Notice period", (int)EDocMaskLineType.mltInteger, 3, "30", true, "Days"), (line.key, line.name, line.type, line.max, line.defaultValue, line.required, line.serverScriptName));
			Assert.Equal((1, 1), (line.labelRow, line.editRow));
			var template = Ix(host).checkoutDocMaskLineTemplates(new[] { "NOTICE_DAYS" }, DocMaskLineTemplateC.mbAll, LockC.NO).Single();
			Assert.Equal(("Notice period", (int)EDocMaskLineType.mltInteger), (template.name, template.type));
		}

		[Fact]
		public void TestELODocMaskLineTellsWhetherAMaskHasALine()
		{
			using var host = new ModuleHost();
			Assert.Equal(new object[] { true, true, false, false },
				host.Run("Test-ELODocMaskLine -MaskId Invoice -Key vendor; Test-ELODocMaskLine -MaskId 3 -Id 4; Test-ELODocMaskLine -MaskId Invoice -Key NOPE; Test-ELODocMaskLine -MaskId Nope -Key VENDOR").Select(o => o.BaseObject));
		}

		[Fact]
		public void GetELOKeywordsReturnsTheEntriesOfAKeywordListOrItsRoot()
		{
			using var host = new ModuleHost();
			var entries = host.Run("Get-ELOKeywords -ItemId Departments").Select(o => (ELOKeyword)o.BaseObject).ToList();

			Assert.Equal(new[] { ("A", "Sales"), ("B", "Accounting") }, entries.Select(k => (k.Id, k.Text)));
			Assert.Equal(new[] { "Sales North", "Sales South" }, entries[0].Children.Select(c => c.Text));
			var root = (ELOKeyword)host.Run("Get-ELOKeywords -ItemId VendorList -Root").Single().BaseObject;
			Assert.Equal(("VendorList", 3), (root.Id, root.Children.Count));
		}

		[Fact]
		public void TestELOKeywordListTellsWhetherAListExists()
		{
			using var host = new ModuleHost();
			Assert.Equal(new object[] { true, false }, host.Run("Test-ELOKeywordList -ItemId VendorList; Test-ELOKeywordList -ItemId Nope").Select(o => o.BaseObject));
		}

		[Fact]
		public void ExportELOKeywordListWritesEachListToAnXmlFile()
		{
			using var host = new ModuleHost();
			host.Run("Export-ELOKeywordList -ExportPath $args[0]", dir);

			Assert.Equal(new[] { "Departments.xml", "InvoiceStatus.xml", "VendorList.xml" }, Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
			Assert.Contains("<Keyword id=\"AA\" text=\"Sales North\"", File.ReadAllText(Path.Combine(dir, "Departments.xml")));
		}

		[Fact]
		public void ImportELOKeywordListStoresAListFromAnExportedFileOrFromGivenKeywords()
		{
			using var host = new ModuleHost();
			string before = List(host, "Departments");
			host.Run("Export-ELOKeywordList -ItemId Departments -ExportPath $args[0]; Rename-ELOKeywordList -Source Departments -Destination Old | Out-Null", dir);
			host.Run("Import-ELOKeywordList -ImportPath $args[0]; Import-ELOKeywordList -FileName $args[1] -ItemId Copy", dir, Path.Combine(dir, "Departments.xml"));

			Assert.Equal(before, List(host, "Departments"));
			Assert.Equal(before, List(host, "Copy"));
			host.Run("Import-ELOKeywordList -ItemId Colors -Keywords 'Red','Green',@('Blue','Light blue','Dark blue')");
			Assert.Equal(".00=Red,.01=Green,.02=Blue(.0200=Light blue,.0201=Dark blue)", List(host, "Colors"));
		}

		[Fact]
		public void RenameELOKeywordListMovesAListToAnUpperCaseId()
		{
			using var host = new ModuleHost();
			string before = List(host, "VendorList");

			Assert.Equal("VENDORS", host.Run("Rename-ELOKeywordList -Source VendorList -Destination Vendors").Single().ToString());
			Assert.Equal(before, List(host, "VENDORS"));
			Assert.False((bool)host.Run("Test-ELOKeywordList -ItemId VendorList").Single().BaseObject);
			Assert.Equal("INVOICESTATUS", host.Run("Rename-ELOKeywordList -Source InvoiceStatus").Single().ToString());
		}

		// ---- rules and error paths ----

		[Fact]
		public void ImportELODocMaskLeavesAnExistingMaskUnlessUpdateAndRecreatesADeletedOne()
		{
			using var host = new ModuleHost();
			host.Run("Export-ELODocMask -ItemId Contract -ExportPath $args[0]", dir);
			string file = Path.Combine(dir, "4.xml");
			File.WriteAllText(file, File.ReadAllText(file).Replace("<name>Partner</name>", "<name>Business partner</name>"));
			var guid = Mask(host, "Contract").guid;

			host.Run("Import-ELODocMask -FileName $args[0]", file);
			Assert.Equal("Mask with name / guid already exists. Update not specified.", host.Shell.Streams.Warning.Single().Message);
			Assert.Equal("Partner", Mask(host, "Contract").lines[1].name);
			host.Run("Import-ELODocMask -FileName $args[0] -Update", file);
			Assert.Equal(("Business partner", 4, guid), (Mask(host, "Contract").lines[1].name, Mask(host, "Contract").id, Mask(host, "Contract").guid));

			host.Run("Remove-ELODocMask -MaskId Contract; Import-ELODocMask -ImportPath $args[0]", dir);
			Assert.Equal(guid, Mask(host, "Contract").guid);
			host.RunWithErrors("Import-ELODocMask -FileName $args[0]", Path.Combine(dir, "nope.xml"));
			Assert.Single(host.Errors);
		}

		[Fact]
		public void RemoveELODocMaskRefusesAMaskInUseWithoutReplacementAndAnUnknownMask()
		{
			using var host = new ModuleHost();
			host.Run("Set-ELOObjectKey -NewObject -ParentId 7 -MaskId Contract -ObjectType 254 -ShortName C1 -MetaData @{CONTRACT_NO='K-1'}");

			host.RunWithErrors("Remove-ELODocMask -MaskId Contract -AssignMaskId ''; Remove-ELODocMask -MaskId Nope");
			Assert.Contains("Mask is in use: Contract", host.Errors[0].Exception.Message);
			Assert.Contains("mask Nope", host.Errors[1].Exception.Message);
			Assert.Contains("Contract", Names(host));
			host.Run("Remove-ELODocMask -MaskId Contract");
			Assert.Equal("Basic entry", Ix(host).findFirstSords(new FindInfo { findByIndex = new FindByIndex { name = "C1" } }, 10, SordC.mbAll).sords.Single().maskName);
		}

		[Fact]
		public void InsertELODocMaskLineInsertsAfterAnOffsetLineAndOnNamedTabs()
		{
			using var host = new ModuleHost();
			host.Run("Insert-ELODocMaskLine -MaskId Contract -Key SIGNED -OffsetFieldId CONTRACT_NO -Type ISODate");
			Assert.Equal(new[] { "CONTRACT_NO", "SIGNED", "PARTNER", "END_DATE" }, Keys(Mask(host, "Contract")));
			Assert.Equal((int)EDocMaskLineType.mltISODate, Mask(host, "Contract").lines[1].type);

			host.Run("Insert-ELODocMaskLine -MaskId Contract -Key TERM -TabName terms; Insert-ELODocMaskLine -MaskId Contract -Key RISK -TabName Details -ReferenceMaskIds Invoice");
			var m = Mask(host, "Contract");
			Assert.Equal("Contract|Terms|Details|", m.text);
			Assert.Equal((1, 2), (m.lines.Single(l => l.key == "TERM").tabIndex, m.lines.Single(l => l.key == "RISK").tabIndex));
			Assert.Equal(new[] { 3 }, m.lines.Single(l => l.key == "RISK").allowedMaskIdsForKeywordingRelation);
		}

		[Fact]
		public void InsertELODocMaskLineRefusesDuplicatesWrongTypesAndUnknownOffsetsOrMasks()
		{
			using var host = new ModuleHost();
			var before = Keys(Mask(host, "Invoice"));

			host.RunWithErrors("Insert-ELODocMaskLine -MaskId Invoice -Key VENDOR; Insert-ELODocMaskLine -MaskId Invoice -Key INVOICE_NO -Type Date; Insert-ELODocMaskLine -MaskId Invoice -Key X -ReferenceMaskIds Nope; Insert-ELODocMaskLine -MaskId Invoice -Key X -TabName Other");
			Assert.Equal(new[] { "Duplicate mask line by key VENDOR. Set AllowDuplicate", "Template type mismatch 2 <> 1", "Invalid reference masks [Nope]", "Maximum tabs exceeded" },
				host.Errors.Select(e => e.Exception.Message));
			host.Run("Insert-ELODocMaskLine -MaskId Invoice -Key X -Type Bogus; Insert-ELODocMaskLine -MaskId Invoice -Key X -OffsetFieldId NOPE");
			Assert.StartsWith("Type value is invalid.", host.Shell.Streams.Warning[0].Message);
			Assert.Equal("Field with id NOPE not found. No changes being made.", host.Shell.Streams.Warning[1].Message);
			Assert.Equal(before, Keys(Mask(host, "Invoice")));
			host.Connect("jdoe", "secret").IXConnection.Ix.checkoutDocMask("Invoice", DocMaskC.mbAll, LockC.YES); // no lock is left behind
		}

		[Fact]
		public void KeywordListCmdletsReportUnknownListsAndMissingFolders()
		{
			using var host = new ModuleHost();
			host.RunWithErrors("Get-ELOKeywords -ItemId Nope; Rename-ELOKeywordList -Source Nope -Destination X; Export-ELOKeywordList -ItemId Nope -ExportPath $args[0]", dir);
			Assert.Equal(3, host.Errors.Count);
			Assert.All(host.Errors, e => Assert.Contains("keyword list Nope", e.Exception.Message));

			host.Run("Export-ELOKeywordList -ItemId VendorList -ExportPath $args[0]", Path.Combine(dir, "missing"));
			Assert.Equal("Error exporting keywording list VendorList", host.Shell.Streams.Warning.Single().Message);
		}
	}
}
