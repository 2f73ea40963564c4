using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using ASServer;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using JalteTia.IndexServer;
using JalteTia.IndexServer.plugin;
using Xunit;

namespace CalriZa.Tests
{
	/// <summary>
	/// Server administration: reload, admin mode, stage and registered functions (the stand-in's helper plugin), rules of the
	/// automation server (its stand-in in stubs/ASServer), plugins, packages, colours, counters, storage paths, full text.
	/// </summary>
	public class ServerAdminTests
	{
		static IXConnIXServicePortIF_2 Ix(ModuleHost host) => host.Connection.IXConnection.Ix;

		static T One<T>(System.Collections.ObjectModel.Collection<System.Management.Automation.PSObject> res) => (T)res.Single().BaseObject;

		/// <summary>A plugin bundle: a jar (zip) whose manifest names it.</summary>
		static string MakeJar(string name, string version)
		{
			var file = Path.Combine(Directory.CreateTempSubdirectory("jar").FullName, name + "_" + version + ".jar");
			using (var zip = ZipFile.Open(file, ZipArchiveMode.Create))
			using (var w = new StreamWriter(zip.CreateEntry("META-INF/MANIFEST.MF").Open()))
				w.Write("Manifest-Version: 1.0\r\nBundle-SymbolicName: " + name + ";singleton:=true\r\nBundle-Version: " + version + "\r\n");
			return file;
		}

		static PluginInfo Plugin(ModuleHost host, string name) => host.Connection.IXConnection.bclient.PluginService.getPlugins().SingleOrDefault(p => p.name == name);

		static int Folder(ModuleHost host, string parentId, string name, string solVersion = null)
		{
			var s = Ix(host).createSord(parentId, "1", SordC.mbAll);
			s.name = name;
			if (solVersion != null)
				s.objKeys = new[] { new ObjKey { name = "SOL_VERSION", data = new[] { solVersion } } };
			return Ix(host).checkinSord(s, SordC.mbAll, LockC.NO);
		}

		// ---- one test per cmdlet ----

		[Fact]
		public void InvokePELRIRIOReloadReloadsServerOrScriptsForAnAdministratorOnly()
		{
			using var host = new ModuleHost();
			host.Run("Invoke-PELRIRIOReload; Invoke-PELRIRIOReload -ScriptsOnly");

			using var user = new ModuleHost(user: "jdoe", password: "secret");
			user.RunWithErrors("Invoke-PELRIRIOReload");
			Assert.Contains("jdoe", Assert.Single(user.Errors).Exception.Message);
		}

		[Fact]
		public void SetELOAdminModeOnEndsOtherUsersSessionsAndOffLetsThemLogInAgain()
		{
			using var host = new ModuleHost();
			var factory = new IXConnFactory(host.Url, "test", "1.0");
			var jdoe = factory.Create("jdoe", "secret", "pc-jdoe", null);

			host.Run("Set-ELOAdminMode -On -Quiet");
			Assert.Contains("Ticket invalid", Assert.ThrowsAny<Exception>(() => jdoe.Ix.getServerInfo()).Message);
			Assert.Contains("administration mode", Assert.ThrowsAny<Exception>(() => factory.Create("jdoe", "secret", "pc-jdoe", null)).Message);
			Assert.Equal("Administrator", host.Run("Get-ELOConnectionList -AsClientInfo").Select(o => ((SessionInfo)o.BaseObject).userName).Single());

			host.Run("Set-ELOAdminMode -Off -Quiet");
			Assert.Equal("jdoe", factory.Create("jdoe", "secret", "pc-jdoe", null).UserName);

			host.RunWithErrors("Set-ELOAdminMode -Quiet");
			Assert.Equal("Please specify on/off parameter", Assert.Single(host.Errors).Exception.Message);
		}

		[Fact]
		public void GetELORepositoryNameGivesTheNameOfTheRootObject()
		{
			using var host = new ModuleHost();
			var root = Ix(host).checkoutSord("1", SordC.mbAll, LockC.NO);
			root.name = "Test Archive";
			Ix(host).checkinSord(root, SordC.mbAll, LockC.NO);

			Assert.Equal("Test Archive", host.Run("Get-ELORepositoryName").Single().ToString());
		}

		[Fact]
		public void GetELOStageNameAsksTheHelperPlugin()
		{
			using var host = new ModuleHost();
			Assert.Equal("development", host.Run("Get-ELOStageName").Single().ToString());
		}

		[Fact]
		public void TestELOStageComparesTheStageOrAsksForProductionOrDevelopment()
		{
			using var host = new ModuleHost();
			bool Test(string args) => (bool)host.Run("Test-ELOStage " + args).Single().BaseObject;

			Assert.True(Test("-StageName Development"));
			Assert.False(Test("-StageName production"));
			Assert.False(Test("-Production"));
			Assert.True(Test("-Development"));
		}

		[Fact]
		public void CallELOFunctionRunsARegisteredFunctionAsStringOrWithAnyValues()
		{
			using var host = new ModuleHost();

			Assert.Equal("{\"responseCode\":\"OK\"}", host.Run("Call-ELOFunction -FunctionName RF_SYLERIXTools_OSGI_lockUser -Parameter jdoe -String").Single().ToString());
			Assert.NotEqual(0, Ix(host).checkoutUser("jdoe", CheckoutUsersC.BY_IDS_RAW, LockC.NO).flags & 0x08000000);

			var res = host.Run("Call-ELOFunction -FunctionName RF_SYLERIXTools_insertMaskLine -Parameter @('Invoice', '', $true, 'ORDER_NO', 'Order number', 0, 0, 0, 30, '', '')");
			Assert.Equal(new object[] { true, "" }, (object[])res.Single().BaseObject);
			Assert.Equal("ORDER_NO", Ix(host).checkoutDocMask("Invoice", DocMaskC.mbAll, LockC.NO).lines.Last().key);
		}

		[Fact]
		public void CallELOFunctionSendsAHashtableAsJsonAndFailsForAnUnknownFunction()
		{
			using var host = new ModuleHost();

			// the function gets the JSON text as its argument and names it in its answer (no such user)
			var answer = host.Run("Call-ELOFunction -FunctionName RF_SYLERIXTools_OSGI_lockUser -Parameter @{ user = 'jdoe' } -String").Single().ToString();
			Assert.Contains("{\\\"user\\\":\\\"jdoe\\\"}", answer);

			host.RunWithErrors("Call-ELOFunction -FunctionName RF_nope -String; Call-ELOFunction -FunctionName RF_nope -Parameter 1");
			Assert.Equal(new[] { "[ELOIX:2011] Registered function not found: RF_nope", "[ELOIX:2011] Registered function not found: RF_nope" },
				host.Errors.Select(e => e.Exception.Message));
		}

		[Fact]
		public void CallELOASRuleRunsADirectRuleWithParametersAndTicketAndStartsAnOtherInTheBackground()
		{
			using var host = new ModuleHost();
			using var server = new AutomationServer();
			server.AddRule("WhoAmI", call => call.Param1 + "/" + call.Param2 + ": " +
				new IXConnFactory(host.Url, "as", "1.0").CreateFromTicket(new ClientInfo { ticket = call.Ticket }).UserName);
			var started = new ManualResetEventSlim();
			RuleCall background = null;
			server.AddRule("Cleanup", call => { background = call; started.Set(); return "done"; });

			Assert.Equal("a/b: Administrator", host.Run("Call-ELOASRule -Url $args[0] -RuleName WhoAmI -P1 a -P2 b -Direct", server.Url).Single().ToString());

			Assert.Equal("Rule Cleanup started", host.Run("Call-ELOASRule -Url $args[0] -RuleName Cleanup -P3 c", server.Url).Single().ToString());
			Assert.True(started.Wait(10000));
			Assert.Equal("c", background.Param3);

			host.RunWithErrors("Call-ELOASRule -Url $args[0] -RuleName Unknown -Direct", server.Url);
			Assert.Contains("404", Assert.Single(host.Errors).Exception.Message);
		}

		[Fact]
		public void SetELOAsJobFillsTheJobTemplate()
		{
			using var host = new ModuleHost();
			var xml = host.Run("Set-ELOAsJob -Name NightlyExport -JavaClassName eu.example.Jobs -JavaMethod exporter -Interval 5M -AsString").Single().ToString();

			var doc = System.Xml.Linq.XDocument.Parse(xml).Root;
			Assert.Equal("NightlyExport", doc.Element("base").Element("name").Value);
			Assert.Equal("5M", doc.Element("base").Element("interval").Value);
			var script = doc.Element("rule").Element("script").Value;
			Assert.Contains("var utilsClass = new eu.example.Jobs();", script);
			Assert.Contains("var execClass = utilsClass.exporter(ixConnect);", script);
			Assert.Empty(host.Run("Set-ELOAsJob -Name NightlyExport"));
		}

		[Fact]
		public void GetCounterReadsTheServersCountersOrOneByName()
		{
			using var host = new ModuleHost();
			Ix(host).checkoutCounters(new[] { "CONTRACT_COUNTER" }, true, LockC.NO);

			var all = host.Run("Get-Counter").Select(o => (CounterInfo)o.BaseObject).ToList();
			Assert.Equal(new[] { "INVOICE_COUNTER:100", "CONTRACT_COUNTER:6" }, all.Select(c => c.name + ":" + c.value));
			Assert.Equal(6, One<CounterInfo>(host.Run("Get-Counter -CounterName CONTRACT_COUNTER")).value);

			host.RunWithErrors("Get-Counter -CounterName NOPE");
			Assert.Contains("counter NOPE", Assert.Single(host.Errors).Exception.Message);
		}

		[Fact]
		public void GetELOPluginListsThePluginsOrOneByNameOrId()
		{
			using var host = new ModuleHost();

			Assert.Equal(new[] { "eu.belveza.elo.ix.helperplugins", "org.example.ix.sampleplugin" }, host.Run("Get-ELOPlugin").Select(o => ((PluginInfo)o.BaseObject).name));
			Assert.Equal("3.2.0", One<PluginInfo>(host.Run("Get-ELOPlugin -SymbolicName eu.belveza.elo.ix.helperplugins")).version);
			Assert.Equal("RESOLVED", One<PluginInfo>(host.Run("Get-ELOPlugin -PluginId 101")).state);

			host.RunWithErrors("Get-ELOPlugin -SymbolicName org.example.none");
			Assert.Contains("plugin org.example.none", Assert.Single(host.Errors).Exception.Message);
		}

		[Fact]
		public void InstallELOPluginUploadsTheJarAndReplacesOneOfTheSameName()
		{
			using var host = new ModuleHost();
			var id = (long)host.Run("Install-ELOPlugin -FileName $args[0]", MakeJar("org.test.alpha", "1.0.0")).Single().BaseObject;

			var p = Plugin(host, "org.test.alpha");
			Assert.Equal(id, p.id);
			Assert.Equal("1.0.0", p.version);
			Assert.Equal("INSTALLED", p.state);

			// by stream and by URL; a newer bundle of the same name keeps its id
			var jar = MakeJar("org.test.alpha", "1.1.0");
			Assert.Equal(id, (long)host.Run("$s = [IO.File]::OpenRead($args[0]); try { Install-ELOPlugin -Stream $s } finally { $s.Dispose() }", jar).Single().BaseObject);
			Assert.Equal("1.1.0", Plugin(host, "org.test.alpha").version);
			host.Run("Install-ELOPlugin -Url $args[0]", new Uri(MakeJar("org.test.beta", "2.0.0")).AbsoluteUri);
			Assert.Equal("2.0.0", Plugin(host, "org.test.beta").version);

			var notAJar = Path.Combine(Path.GetDirectoryName(jar), "broken.jar");
			File.WriteAllText(notAJar, "no zip");
			host.RunWithErrors("Install-ELOPlugin -FileName $args[0]", notAJar);
			Assert.Contains("not a jar file", Assert.Single(host.Errors).Exception.Message);
		}

		[Fact]
		public void InstallELOPluginDirectCopiesTheJarIntoThePluginDirectoriesAndBacksUpTheOldOne()
		{
			using var host = new ModuleHost();
			var dir = Directory.CreateTempSubdirectory("osgi").FullName;
			Ix(host).checkinMap("eloixopt", null, null, new[] { new MapValue { key = "osgiPluginDirectories", value = dir } }, LockC.NO);
			var jar = MakeJar("org.test.gamma", "1.0.0");

			host.Run("Install-ELOPlugin -FileName $args[0] -Direct; Install-ELOPlugin -FileName $args[0] -Direct", jar);

			var files = Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(f => f).ToList();
			Assert.Equal(2, files.Count);
			Assert.Equal("org.test.gamma_1.0.0.jar", files[0]);
			Assert.StartsWith("org.test.gamma_1.0.0.jar.backup", files[1]);
			Assert.Null(Plugin(host, "org.test.gamma"));
		}

		[Fact]
		public void StartAndStopELOPluginChangeThePluginsStateByNameOrId()
		{
			using var host = new ModuleHost();

			host.Run("Start-ELOPlugin -SymbolicName org.example.ix.sampleplugin");
			Assert.Equal("ACTIVE", Plugin(host, "org.example.ix.sampleplugin").state);
			host.Run("Stop-ELOPlugin -PluginId 101");
			Assert.Equal("RESOLVED", Plugin(host, "org.example.ix.sampleplugin").state);

			host.RunWithErrors("Start-ELOPlugin -PluginId 4711");
			Assert.Contains("plugin id 4711", Assert.Single(host.Errors).Exception.Message);
		}

		[Fact]
		public void UninstallELOPluginRemovesThePluginByNameOrId()
		{
			using var host = new ModuleHost();
			host.Run("Install-ELOPlugin -FileName $args[0]", MakeJar("org.test.delta", "1.0.0"));

			host.Run("Uninstall-ELOPlugin -SymbolicName org.test.delta; Uninstall-ELOPlugin -PluginId 101");

			Assert.Equal(new[] { "eu.belveza.elo.ix.helperplugins" }, host.Connection.IXConnection.bclient.PluginService.getPlugins().Select(p => p.name));
		}

		[Fact]
		public void StoppingTheHelperPluginTakesItsRegisteredFunctionsAwayAndWithoutPluginsTheStageCmdletsWarn()
		{
			using var host = new ModuleHost();
			host.Run("Stop-ELOPlugin -SymbolicName eu.belveza.elo.ix.helperplugins");

			host.RunWithErrors("Get-ELOStageName");
			Assert.Equal("[ELOIX:2011] Registered function not found: RF_SYLERIXTools_OSGI_getStageName", Assert.Single(host.Errors).Exception.Message);

			// a connection opened while the plugin is stopped finds no plugins: the stage cmdlets only warn
			var handle = host.Connect("Administrator", "admin");
			ModuleHost.Verify(handle);
			Assert.False(handle.PluginsInstalled);
			Assert.Empty(host.Run("Get-ELOStageName"));
			Assert.False((bool)host.Run("Test-ELOStage -Development").Single().BaseObject);
			Assert.Contains("Cannot get stage name", host.Shell.Streams.Warning.Single().Message);
		}

		[Fact]
		public void GetAndSetELOPackageListCreateAndUpdatePackages()
		{
			using var host = new ModuleHost();

			var created = One<ELOPackage>(host.Run("Set-ELOPackage -Id Contracts -Namespace ctr -Description 'Contract masks' -Maintainer Legal"));
			var updated = One<ELOPackage>(host.Run("Set-ELOPackage -Id Contracts -Namespace ctr -Description 'Contract masks and flows' -Maintainer Legal"));
			Assert.Equal(created.Guid, updated.Guid);

			Assert.Equal(new[] { "Invoice solution", "Contracts" }, host.Run("Get-ELOPackage").Select(o => ((ELOPackage)o.BaseObject).Name));
			var p = One<ELOPackage>(host.Run("Get-ELOPackage -Id $args[0]", created.Guid));
			Assert.Equal(new[] { "Contracts", "ctr", "Contract masks and flows", "Legal" }, new[] { p.Name, p.Namespace, p.Description, p.Maintainer });
			Assert.Empty(host.Run("Get-ELOPackage -Id nope"));
		}

		[Fact]
		public void GetELOBusinessSolutionListsTheSolutionFoldersWithTheirVersion()
		{
			using var host = new ModuleHost();
			Folder(host, "4", "invoice", "1.02.003");
			Folder(host, "4", "contract", "2.0");
			Folder(host, "ARCPATH:/Administration/Business Solutions Custom", "invoice");

			var res = host.Run("Get-ELOBusinessSolution").Select(o => (IXBusinessSolution)o.BaseObject).ToList();
			Assert.Equal(new[] { "contract 2.0 False", "invoice 1.02.003 False", "invoice  True" }, res.Select(b => b.Name + " " + b.Version + " " + b.HasCustomInstance));
		}

		[Fact]
		public void GetAndSetELOColorListAndRegisterColoursByRGBOrColor()
		{
			using var host = new ModuleHost();

			Assert.Equal(4, One<ELOColor>(host.Run("Set-ELOColor -Name Orange -RGB 42495")).Id);
			host.Run("Set-ELOColor -Name Teal -Color ([System.Drawing.Color]::Teal); Set-ELOColor -Name Red -RGB 128");

			var colors = host.Run("Get-ELOColor").Select(o => (ELOColor)o.BaseObject).ToList();
			Assert.Equal(new[] { "Red:128", "Green:65280", "Blue:16711680", "Orange:42495", "Teal:8421376" }, colors.Select(c => c.Name + ":" + c.RGB));
		}

		[Fact]
		public void GetELODocumentPathListsTheStoragePathsOrOneById()
		{
			using var host = new ModuleHost();

			var all = host.Run("Get-ELODocumentPath").Select(o => (StoreInfo)o.BaseObject).ToList();
			Assert.Equal(new[] { "Basis1", "Archive2" }, all.Select(s => s.name));
			Assert.EndsWith("Basis1", all[0].dir);
			Assert.Equal("Archive2", One<StoreInfo>(host.Run("Get-ELODocumentPath -PathID 2")).name);
			Assert.Empty(host.Run("Get-ELODocumentPath -PathID 99"));
		}

		[Fact]
		public void GetELOFulltextTimestampReadsTheUpdatersTimestampAndWithUpdateStartsIt()
		{
			using var host = new ModuleHost();
			var cfg = Ix(host).configureFulltext(null, null);
			cfg.indexerConfig.updaterConfig.updateNewerThan = "20250301120000";
			cfg.indexerConfig.updaterConfig.status = de.elo.ix.client.search.SearchIndexerStatus.STOPPED;
			Ix(host).configureFulltext(null, cfg);

			Assert.Equal("20250301120000", host.Run("Get-ELOFulltextTimestamp").Single().ToString());
			Assert.Equal(de.elo.ix.client.search.SearchIndexerStatus.STOPPED, Ix(host).configureFulltext(null, null).indexerConfig.updaterConfig.status);

			host.Run("Get-ELOFulltextTimestamp -Update");
			Assert.Equal(de.elo.ix.client.search.SearchIndexerStatus.STARTED, Ix(host).configureFulltext(null, null).indexerConfig.updaterConfig.status);
		}
	}
}
