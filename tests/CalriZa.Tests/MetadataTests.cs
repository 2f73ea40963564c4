using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Management.Automation;
using System.Net;
using System.Net.Sockets;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using JalteTia.IndexServer;
using Xunit;

namespace CalriZa.Tests
{
	/// <summary>Metadata: index fields of objects, map fields, aspects, dynamic keywords, index values, expressions and the SAP fields.</summary>
	public class MetadataTests
	{
		static IXConnIXServicePortIF_2 Ix(ModuleHost host) => host.Connection.IXConnection.Ix;

		static Sord Sord(ModuleHost host, string id) => Ix(host).checkoutSord(id, SordC.mbAll, LockC.NO);

		static string Key(ModuleHost host, string id, string key) => string.Join("|", Sord(host, id).objKeys.Single(k => k.name == key).data);

		/// <summary>A new invoice document below ¶Invoices¶2024 with the given fields, then aspect fields (PowerShell hashtable literals).</summary>
		static string NewInvoice(ModuleHost host, string name, string metaData, string aspectData = null)
		{
			string id = host.Run($"Set-ELOObjectKey -NewObject -ParentId 6 -MaskId Invoice -ObjectType 254 -ShortName '{name}' -MetaData {metaData}").Single().ToString();
			if (aspectData != null)
				host.Run($"Set-ELOObjectKey -ObjectID {id} -MetaData {aspectData}");
			return id;
		}

		/// <summary>The aspect "invoice_Customer" of the seeded package "Invoice solution": CUSTNO, REGION (keyword list Departments), RELATED (relation).</summary>
		static void NewCustomerAspect(ModuleHost host) => host.Run(
			"$lines = [Collections.ArrayList]::new(); $null = $lines.Add((New-ELOAspectLine -Key CUSTNO -DisplayName 'Customer no'));" +
			"New-ELOAspectLine -Key REGION -KeywordListId Departments -Lines $lines; New-ELOAspectLine -Key RELATED -AspectLineType RELATION -Lines $lines;" +
			"Set-ELOAspect -Name Customer -Package (Get-ELOPackage -Id 'Invoice solution') -Lines $lines -DisplayName 'Customer data' | Out-Null");

		static Dictionary<string, object> Meta(ModuleHost host, string args, params object[] a) =>
			(Dictionary<string, object>)host.Run("Get-ELOMetaData " + args, a).Single().BaseObject;

		// ---- one test per cmdlet ----

		[Fact]
		public void GetELOMetaDataReturnsTheObjectKeysAndAspectValuesOfAnObject()
		{
			using var host = new ModuleHost();
			string id = NewInvoice(host, "Inv 1", "@{INVOICE_NO='4711'; VENDOR=@('Acme Ltd','Apex GmbH')}");
			Assert.DoesNotContain("invoice_Customer.CUSTNO", Meta(host, "-ObjectId $args[0]", id).Keys);
			NewCustomerAspect(host);
			host.Run("Set-ELOObjectKey -ObjectID $args[0] -MetaData @{'invoice_Customer.CUSTNO'='C-100'}", id);

			var meta = Meta(host, "-ObjectId $args[0]", id);
			Assert.Equal("4711", meta["INVOICE_NO"]);
			Assert.Equal(new[] { "Acme Ltd", "Apex GmbH" }, meta["VENDOR"]);
			Assert.Equal("Open", meta["STATUS"]);
			Assert.Equal("C-100", meta["invoice_Customer.CUSTNO"]);
			Assert.True(meta.ContainsKey("invoice_Customer.REGION"));
			Assert.Equal(new[] { "INVOICE_NO", "VENDOR", "AMOUNT", "STATUS", "ELO_FNAME" }, Meta(host, "-Sord $args[0] -ObjKeys", Sord(host, id)).Keys);
		}

		[Fact]
		public void SetELOObjectKeyCreatesAnObjectAndChangesItsFieldsNameMemoDateAndColour()
		{
			using var host = new ModuleHost();
			string id = NewInvoice(host, "Inv 1", "@{INVOICE_NO='1'}");
			host.Run("Set-ELOObjectKey -ObjectID $args[0] -Name AMOUNT -Value 12.5 -ShortName 'Inv 1a' -Memo memo -DocDate 20240102 -Color Red -MaskId Invoice", id);

			var s = Sord(host, id);
			Assert.Equal((6, 254, 3, "Inv 1a", "memo", "20240102"), (s.parentId, s.type, s.mask, s.name, s.desc, s.XDateIso));
			Assert.Equal(Ix(host).checkoutColors(LockC.NO).Single(c => c.name == "Red").id, s.kind);
			Assert.Equal(("1", "12.5"), (Key(host, id, "INVOICE_NO"), Key(host, id, "AMOUNT")));
			Assert.Equal(-1, s.lockId); // the checkout lock is given back
		}

		[Fact]
		public void GetELOObjectKeyReturnsOneValueTheValuesOrNothing()
		{
			using var host = new ModuleHost();
			var s = Sord(host, NewInvoice(host, "Inv", "@{INVOICE_NO='1'; VENDOR=@('A','B')}"));

			Assert.Equal("1", host.Run("Get-ELOObjectKey $args[0] INVOICE_NO", s).Single().BaseObject);
			Assert.Equal(new[] { "A", "B" }, host.Run("$args[0] | Get-ELOObjectKey -Name vendor", s).Single().BaseObject);
			Assert.Empty(host.Run("Get-ELOObjectKey $args[0] NOPE", s));
		}

		[Fact]
		public void GetELOObjectDateReadsTheExternalDateElseTheInsertDate()
		{
			using var host = new ModuleHost();
			string id = NewInvoice(host, "Inv", "@{INVOICE_NO='1'}");
			var plain = Sord(host, id);
			host.Run("Set-ELOObjectKey -ObjectID $args[0] -DocDate 20240102 -MetaData @{}", id);
			var dated = Sord(host, id);

			DateTime Date(Sord s, string field = "Auto") => (DateTime)host.Run("Get-ELOObjectDate -Sord $args[0] -Field $args[1]", s, field).Single().BaseObject;
			Assert.Equal(new DateTime(2024, 1, 2), Date(dated));
			Assert.Equal(DateTime.Today, Date(plain).Date);
			Assert.Equal(DateTime.Today, Date(dated, "InsertDate").Date);
			Assert.Null(host.Run("Get-ELOObjectDate -Sord $args[0] -Field DeleteDate", dated).Single());
		}

		[Fact]
		public void GetELOMapKeysReadsTheMapOfAnObject()
		{
			using var host = new ModuleHost();
			Ix(host).checkinMap("objekte", "5", "5", new[] { new MapValue { key = "A", value = "1" }, new MapValue { key = "B", value = "two" } }, LockC.NO);

			var map = (MapData)host.Run("Get-ELOMapKeys -TargetId 5").Single().BaseObject;
			Assert.Equal((5, "objekte"), (map.objId, map.domainName));
			Assert.Equal(new[] { "A", "B" }, map.mapItems.Keys.OrderBy(k => k));
			var table = (Hashtable)host.Run("Get-ELOMapKeys -KnownDomain Object -TargetId 'ARCPATH:¶Invoices' -KeyNames B -AsHashtable").Single().BaseObject;
			Assert.Equal("two", Assert.Single(table.Cast<DictionaryEntry>()).Value);
		}

		[Fact]
		public void SetELOMapKeysWritesKeysFromArraysOrATable()
		{
			using var host = new ModuleHost();
			host.Run("Set-ELOMapKeys -DomainName objekte -TargetId 5 -KeyNames A,B -KeyValues 1,'two'");
			host.Run("Set-ELOMapKeys -KnownDomain IXOptions -ObjectId opts -KeyTable @{Timeout='30'; Mode='fast'}");

			var map = Ix(host).checkoutMap("objekte", "5", null, LockC.NO).mapItems;
			Assert.Equal(("1", "two"), (map["A"].value, map["B"].value));
			var opts = Ix(host).checkoutMap("eloixopt", "opts", null, LockC.NO).mapItems;
			Assert.Equal(("30", "fast"), (opts["Timeout"].value, opts["Mode"].value));
		}

		[Fact]
		public void SetELOMapDomainCreatesADomainThatTakesKeys()
		{
			using var host = new ModuleHost();
			host.RunWithErrors("Set-ELOMapKeys -DomainName mydomain -TargetId x1 -KeyNames A -KeyValues 1");
			Assert.Contains("map domain mydomain", Assert.Single(host.Errors).Exception.Message);

			host.Run("Set-ELOMapDomain -Name mydomain; Set-ELOMapKeys -DomainName mydomain -TargetId x1 -KeyNames A -KeyValues 1");
			Assert.Equal("1", Ix(host).checkoutMap("mydomain", "x1", null, LockC.NO).mapItems["A"].value);
			host.Run("Set-ELOMapKeys -DomainName other -TargetId x1 -KeyNames B -KeyValues 2 -CreateDomain");
			Assert.Equal("2", Ix(host).checkoutMap("other", "x1", null, LockC.NO).mapItems["B"].value);
		}

		[Fact]
		public void GetELODynamicKeywordsListsTheRowsOfTheLinesScriptForWhatTheFieldHolds()
		{
			using var host = new ModuleHost();
			var res = (KeywordsDynamicResult)host.Run("Get-ELODynamicKeywords -MaskName Invoice -FocusedLine VENDOR -Metadata @{VENDOR='A'}").Single().BaseObject;

			Assert.Equal(("VendorList", "VENDOR", "Vendor"), (res.title, res.keyNames.Single(), res.header.Single()));
			Assert.Equal(new[] { "Acme Ltd", "Apex GmbH" }, res.table.Select(r => r.Single()));
		}

		[Fact]
		public void SearchELOAspectObjectsFindsObjectsOfAMaskByAspectAndObjectKeyFilters()
		{
			using var host = new ModuleHost();
			NewCustomerAspect(host);
			NewInvoice(host, "Inv A", "@{INVOICE_NO='1'}", "@{'invoice_Customer.CUSTNO'='C-100'}");
			NewInvoice(host, "Inv B", "@{INVOICE_NO='2'}", "@{'invoice_Customer.CUSTNO'='C-200'}");
			NewInvoice(host, "Inv C", "@{INVOICE_NO='3'}");

			string[] Find(string filters) => host.Run("Search-ELOAspectObjects -DocMask Invoice -Filters " + filters).Select(o => ((ELORepositoryNode)o.BaseObject).ShortName).ToArray();
			Assert.Equal(new[] { "Inv A", "Inv B" }, Find("@{'invoice_Customer.CUSTNO'='c-*'}"));
			Assert.Equal(new[] { "Inv B" }, Find("@{'invoice_Customer.CUSTNO'='C-*'; INVOICE_NO='2'}"));
			Assert.Empty(Find("@{INVOICE_NO='9'}"));
		}

		[Fact]
		public void SetELOAspectStoresAnAspectOfAPackageWithItsLines()
		{
			using var host = new ModuleHost();
			NewCustomerAspect(host);
			host.Run("Set-ELOAspect -Name Customer -Package (Get-ELOPackage -Id 'Invoice solution') -LevelId lvl -LanguageCaptions @{de='Kunde'} | Out-Null");

			var aspect = new PELRIRIOWrapper(Ix(host)).ReadAspect("invoice_Customer");
			Assert.Equal(new[] { "CUSTNO", "REGION", "RELATED" }, aspect.Lines.Keys);
			Assert.Equal(("Invoice solution", "lvl", "Kunde"), (aspect.Package.Name, aspect.PackageName, aspect.LanguageCaptions["de"]));
			Assert.Equal(AspectLineType.RELATION, aspect.Lines["RELATED"].Type);

			host.Run("Set-ELOAspect -Name Plain -DisplayName 'Plain data' | Out-Null");
			Assert.Equal("Plain data", new PELRIRIOWrapper(Ix(host)).ReadAspect("Plain").DisplayName);
		}

		[Fact]
		public void NewELOAspectLineBuildsALineOrAppendsItToAList()
		{
			using var host = new ModuleHost();
			var line = (ELOAspectLine)host.Run("New-ELOAspectLine -Key PARTNER -DisplayName Partner -MaskLineType Date -RelationMaskIds Invoice,Contract -LanguageCaptions @{de='Partner'}").Single().BaseObject;

			Assert.Equal(("PARTNER", "Partner", AspectLineType.DATE), (line.Key, line.DisplayName, line.Type));
			Assert.Equal(new[] { 3, 4 }, line.AllowedMaskIdsForKeywordingRelation);
			var list = host.Run("$l = [Collections.ArrayList]::new(); $null = $l.Add('first'); New-ELOAspectLine -Key A -Lines $l; ,$l").Single().BaseObject as ArrayList;
			Assert.Equal("A", ((ELOAspectLine)list[1]).Key);
		}

		[Fact]
		public void NewELOIndexValueGivesANamedTypedValue()
		{
			using var host = new ModuleHost(connect: false);
			var v = (IXIndexValue)host.Run("New-ELOIndexValue -Name AMOUNT -Value 12 -AspectName invoice_Customer").Single().BaseObject;

			Assert.Equal(("AMOUNT", "invoice_Customer"), (v.Name, v.AspectName));
			Assert.Equal(12, v.Value);
			Assert.Equal(1.5, ((IXIndexValue)host.Run("New-ELOIndexValue -Name A -Value 1.5").Single().BaseObject).Value);
			Assert.Equal("x", ((IXIndexValue)host.Run("New-ELOIndexValue -Name A -Value x").Single().BaseObject).Value);
		}

		[Fact]
		public void GetELOExpressionEvaluatesAnExpressionAgainstVariablesAndAnInputObject()
		{
			using var host = new ModuleHost(connect: false);
			object Eval(string script) => host.Run(script).Single().BaseObject;

			Assert.Equal(true, Eval("Get-ELOExpression -Expression '[INVOICE_ID] = 42' -Variables @{'[INVOICE_ID]'=42}"));
			Assert.Equal("big", Eval("Get-ELOExpression -Expression \"IIf({amount} > 100, 'big', 'small')\" -Variables @{'{amount}'=150}"));
			Assert.Equal("Acme in Bonn", Eval("[pscustomobject]@{Name='Acme'; City='Bonn'} | Get-ELOExpression -Expression \"{name} & ' in ' & {city}\""));
			Assert.Equal(3, Convert.ToInt32(Eval("Get-ELOExpression -Expression \"InStr(3, 'abcabc', 'c', False)\"")));
			Assert.Equal("Hello There", Eval("Get-ELOExpression -Expression \"Replace('Hello World', 'WORLD', 'There', True)\""));
			Assert.Equal(new object[] { true, false }, host.Run("Get-ELOExpression -Expression \"'Invoice (1).pdf' Like 'Invoice (1)*'\"; Get-ELOExpression -Expression \"'axb' Like 'a.b'\"").Select(o => o.BaseObject));
		}

		[Fact]
		public void SetELOKeywordingForSAPFillsTheArchiveLinkFieldsOfADocument()
		{
			using var host = new ModuleHost();
			SapMask(host);
			string id = SapDocument(host, "a.pdf");

			var path = host.Run("Set-ELOKeywordingForSAP -ObjectID $args[0] -SAPRepository A1 -DocID 123 -SAPObject BKPF -SAPARObject ZINV -SAPObjectID 4711 -AddKeys 'CUSTOM¶hello'", id).Single().ToString();
			Assert.Equal("A1/ELO123/data", path);
			var s = Sord(host, id);
			var expected = new Dictionary<string, string>
			{
				["SAPALVER"] = "0046", ["SAPPRCH"] = "rucd", ["SAPCONT"] = "application/pdf", ["SAPPATH"] = path, ["IDXSTATUS"] = "NoIndex", ["SAPFILEN"] = "a.pdf",
				["SAPELODATA"] = "5", ["SAP_OBJECT"] = "BKPF", ["AR_OBJECT"] = "ZINV", ["OBJECT_ID"] = "4711", ["CUSTOM"] = "hello",
			};
			foreach (var e in expected)
				Assert.Equal(e.Value, Key(host, id, e.Key));
			Assert.Equal(DateTime.Today.ToString("yyyyMMdd"), Key(host, id, "SAPCRDATE").Substring(0, 8));
			Assert.Equal(-1, s.lockId);
		}

		[Fact]
		public void GetELOEmptyFieldEntriesAsksTheRepositoryDatabaseForObjectsWithTheFieldEmpty()
		{
			using var host = new ModuleHost();
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop(); // a closed port: SQL Server (Windows) is not here, the query stops at the connection

			host.RunWithErrors("$c = [System.Data.SqlClient.SqlConnection]::new($args[0]); Get-ELOEmptyFieldEntries -DBConnection $c -FieldName VENDOR -MaskId Invoice -MaxObjects 10 -OtherCriteria @{STATUS='Op*'} -Verbose",
				$"Server=127.0.0.1,{port};Database=elo;User Id=elo;Password=x;Connect Timeout=3");

			string sql = host.Shell.Streams.Verbose.Select(v => v.Message).Single(m => m.StartsWith("SQL: "));
			Assert.StartsWith("SQL: SELECT  TOP 10 objid FROM objekte obj LEFT OUTER JOIN objkeys ok ON ok.parentid = obj.objid AND ok.okeyname = 'VENDOR'", sql);
			Assert.EndsWith("WHERE (ok1.okeydata LIKE 'Op%') AND objstatus = 0 AND objmask = 3 AND  (ok.okeydata IS NULL OR LEN(ok.okeydata) =0 )", sql);
			Assert.Contains("SQL Server", Assert.Single(host.Errors).Exception.Message);
			host.RunWithErrors("Get-ELOEmptyFieldEntries -FieldName VENDOR");
			Assert.Equal("DBConnection is empty. Must be filled", Assert.Single(host.Errors).Exception.Message);
		}

		// ---- rules and error paths ----

		/// <summary>Adds the SAP fields to the mask Invoice.</summary>
		static void SapMask(ModuleHost host) =>
			host.Run("foreach ($k in 'SAPALVER','SAPPRCH','SAPCONT','SAPPATH','IDXSTATUS','SAPCRDATE','SAPMODATE','SAPFILEN','SAPELODATA','SAP_OBJECT','AR_OBJECT','OBJECT_ID','CUSTOM') { Insert-ELODocMaskLine -MaskId Invoice -Key $k }");

		/// <summary>A document of the mask Invoice with a small file.</summary>
		static string SapDocument(ModuleHost host, string fileName)
		{
			string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"), fileName);
			System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
			System.IO.File.WriteAllText(file, "hello");
			try { return host.Run("Add-ELODoc -FileName $args[0] -ParentID 6 -ShortName $args[1] -MaskName Invoice", file, fileName).Single().ToString(); }
			finally { System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(file), true); }
		}

		[Fact]
		public void SetELOKeywordingForSAPByMaskSetsOnlyDocumentsWithoutSAPPathAndKeepsValuesUnlessOverwrite()
		{
			using var host = new ModuleHost();
			SapMask(host);
			string a = SapDocument(host, "a.pdf"), b = SapDocument(host, "b.txt");
			host.Run("Set-ELOKeywordingForSAP -ObjectID $args[0] -SAPRepository A1 -DocID 1", a);

			var paths = host.Run("Set-ELOKeywordingForSAP -SearchMaskName Invoice -SAPRepository A2").Select(o => o.ToString()).ToList();
			Assert.Equal(Key(host, b, "SAPPATH"), Assert.Single(paths));
			Assert.StartsWith("A2/ELO", paths[0]);
			Assert.Equal("application/txt", Key(host, b, "SAPCONT"));
			Assert.Equal("A1/ELO1/data", Key(host, a, "SAPPATH"));

			host.Run("Set-ELOKeywordingForSAP -ObjectID $args[0] -SAPRepository A1 -DocID 2", a);
			Assert.Equal("A1/ELO1/data", Key(host, a, "SAPPATH"));
			host.Run("Set-ELOKeywordingForSAP -ObjectID $args[0] -SAPRepository A3 -DocID 3 -Overwrite", a);
			Assert.Equal("A3/ELO3/data", Key(host, a, "SAPPATH"));
			Assert.Empty(host.Run("Set-ELOKeywordingForSAP -ObjectID 99999 -SAPRepository A3"));
			Assert.Contains("Entry not found", Assert.Single(host.Shell.Streams.Warning).Message);
		}

		[Fact]
		public void SetELOObjectKeyAddsValuesSetsAspectFieldsAndReportsWhatItCannotSet()
		{
			using var host = new ModuleHost();
			NewCustomerAspect(host);
			string id = NewInvoice(host, "Inv", "@{VENDOR='A'}");

			host.Run("Set-ELOObjectKey -ObjectID $args[0] -Name VENDOR -Value ([string[]]('B','A')) -AddValue", id);
			Assert.Equal("A|B", Key(host, id, "VENDOR"));
			host.Run("Set-ELOObjectKey -ObjectID $args[0] -MetaData @{'invoice_Customer.REGION'='AA'; VENDOR='C'}", id);
			Assert.Equal("C", Key(host, id, "VENDOR"));
			Assert.Equal("Sales North", Meta(host, "-ObjectId $args[0] -AspectValues -OmitAspectName -ResolveKeywordLists", id)["REGION"]);

			host.Run("Set-ELOObjectKey -ObjectID $args[0] -Name NOPE -Value 1", id);
			Assert.Equal("Key NOPE not found on sord.", host.Shell.Streams.Warning.Single().Message);
			host.RunWithErrors("Set-ELOObjectKey -Name VENDOR -Value 1; Set-ELOObjectKey -ObjectID 99999 -Name VENDOR -Value 1");
			Assert.Equal("ObjectID is empty and NewObject has not been set", host.Errors[0].Exception.Message);
			Assert.Contains("objId=99999", host.Errors[1].Exception.Message);
		}

		[Fact]
		public void GetELOMetaDataSelectsAnAspectALineAndExpandsRelations()
		{
			using var host = new ModuleHost();
			NewCustomerAspect(host);
			string b = NewInvoice(host, "Inv B", "@{INVOICE_NO='2'}", "@{'invoice_Customer.CUSTNO'='C-200'}");
			string a = NewInvoice(host, "Inv A", "@{INVOICE_NO='1'}", $"@{{'invoice_Customer.CUSTNO'=@('C-1','C-2'); 'invoice_Customer.RELATED'='{b}'}}");

			var meta = Meta(host, "-ObjectId $args[0] -AspectValues -AspectName invoice_Customer", a);
			Assert.Equal(new[] { "invoice_Customer.CUSTNO", "invoice_Customer.REGION", "invoice_Customer.RELATED" }, meta.Keys);
			Assert.Equal(new[] { "C-1", "C-2" }, meta["invoice_Customer.CUSTNO"]);
			Assert.Equal(b, Meta(host, "-ObjectId $args[0] -AspectName invoice_Customer -AspectLineIndex 2 -AspectValues", a).Single().Value);
			var related = (Dictionary<string, object>)Meta(host, "-ObjectId $args[0] -ExpandRelations -AspectName invoice_Customer", a)["invoice_Customer.RELATED"];
			Assert.Equal(("2", "C-200"), (related["INVOICE_NO"], related["invoice_Customer.CUSTNO"]));

			host.RunWithErrors("Get-ELOMetaData -ObjectId $args[0] -AspectName Nope", a);
			Assert.Equal("Unknown aspect Nope", Assert.Single(host.Errors).Exception.Message);
		}

		[Fact]
		public void MapKeysKeepLongTextAsBlobAndFilterByKeyPrefix()
		{
			using var host = new ModuleHost();
			host.Run("Set-ELOMapKeys -DomainName objekte -TargetId 5 -KeyNames K1,K2,X -KeyValues ('x' * 300),'short','other'; Set-ELOMapKeys -DomainName objekte -TargetId 5 -KeyNames K2 -KeyValues 'blob' -ForceBLOB");

			var items = Ix(host).checkoutMap("objekte", "5", null, LockC.NO).mapItems;
			Assert.Equal((null, 300), (items["K1"].value, items["K1"].blobValue.data.Length));
			Assert.Equal("blob", System.Text.Encoding.UTF8.GetString(items["K2"].blobValue.data));
			var table = (Hashtable)host.Run("Get-ELOMapKeys -TargetId 5 -KeyPrefix K -AsHashtable").Single().BaseObject;
			Assert.Equal(new[] { "K1", "K2" }, table.Keys.Cast<string>().OrderBy(k => k));
			Assert.Equal(300, ((byte[])table["K1"]).Length);

			host.RunWithErrors("Set-ELOMapKeys -TargetId 5 -KeyNames A -KeyValues 1");
			Assert.Equal("DomainName must not be empty or a KnownDomain has to be specified", Assert.Single(host.Errors).Exception.Message);
		}

		[Fact]
		public void GetELODynamicKeywordsGivesATableHashtablesOrCopiesASingleRowIntoTheSord()
		{
			using var host = new ModuleHost();
			var dt = (DataTable)host.Run("Get-ELODynamicKeywords -MaskName Invoice -FocusedLine VENDOR -AsDataTable").Single().BaseObject;
			Assert.Equal(("VendorList", "Vendor", 3), (dt.TableName, dt.Columns["VENDOR"].Caption, dt.Rows.Count));
			var rows = host.Run("Get-ELODynamicKeywords -MapScriptName Departments -FocusedLine DEP -MapData @{DEP='sales'} -AsHashTable").Select(o => ((Hashtable)o.BaseObject)["DEP"]);
			Assert.Equal(new[] { "Sales", "Sales North", "Sales South" }, rows);

			var copied = host.Run("$s = (Get-ELOObject -ObjectId $args[0]).sord; Get-ELODynamicKeywords -Sord $s -FocusedLine VENDOR -CopyToSord -Metadata @{VENDOR='glo'}; Get-ELOObjectKey $s VENDOR",
				NewInvoice(host, "Inv", "@{VENDOR='x'}"));
			Assert.Equal(new object[] { true, "Globex Corp" }, copied.Select(o => o.BaseObject));
			Assert.Equal(false, host.Run("Get-ELODynamicKeywords -MaskName Invoice -FocusedLine VENDOR -CopyToSord").Single().BaseObject);

			host.RunWithErrors("Get-ELODynamicKeywords -FocusedLine VENDOR; Get-ELODynamicKeywords -MaskName Invoice -FocusedLine NOPE");
			Assert.Equal(new[] { "Mask name has not been specified", "Unknown mask line NOPE" }, host.Errors.Select(e => e.Exception.Message));
		}

		[Fact]
		public void GetELOExpressionReplacesVariablesOnlyAndReturnsTextThatIsNoExpression()
		{
			using var host = new ModuleHost(connect: false);

			Assert.Equal("Dear Acme, welcome", host.Run("[pscustomobject]@{Name='Acme'} | Get-ELOExpression -Expression 'Dear {name}, welcome' -ReplaceVariables").Single().BaseObject);
			Assert.Equal("Plain text", host.Run("Get-ELOExpression -Expression 'Plain text'").Single().BaseObject);
			host.RunWithErrors("Get-ELOExpression -Expression '{a} / {b}' -Variables @{'{a}'=1; '{b}'=0}");
			Assert.IsType<DivideByZeroException>(Assert.Single(host.Errors).Exception);
		}

		[Fact]
		public void NewELOAspectLineRejectsAnUnknownRelationMask()
		{
			using var host = new ModuleHost();
			host.RunWithErrors("New-ELOAspectLine -Key A -RelationMaskIds Invoice,Nope");
			Assert.Equal("Unknown mask Nope", Assert.Single(host.Errors).Exception.Message);
		}
	}
}
