using System;
using System.IO;
using System.Linq;
using System.Management.Automation;
using Belveza.Parsers.Expressions;
using JalteTia.IndexServer;
using Xunit;

namespace CalriZa.Tests
{
	/// <summary>
	/// Workflow cmdlets on the stand-in repository: seeded templates "Invoice approval" (Start, Check invoice (jdoe),
	/// Approve (Accounting), End) and "Contract review" (Start, Split, Legal review (asmith) and Sales review (jdoe), End);
	/// folders 6 (Invoices/2024), 7 (Contracts), 8 (Public).
	/// </summary>
	public class WorkflowTests
	{
		static IXConnIXServicePortIF_2 Ix(ModuleHost h) => h.Connection.IXConnection.Ix;

		/// <summary>An active or finished flow as the repository holds it.</summary>
		static WFDiagram Flow(ModuleHost h, int id) => Ix(h).checkoutWorkFlow(id.ToString(), new WFTypeZ(3), WFDiagramC.mbAll, LockC.NO);

		static string[] ActiveNodes(ModuleHost h, int id) => Flow(h, id).nodes.Where(n => n.isNext == 1).Select(n => n.name).OrderBy(n => n).ToArray();

		static bool Finished(ModuleHost h, int id) => Flow(h, id).type.bset == WFTypeC.FINISHED.bset;

		static int Start(ModuleHost h, string template, string objId = "6", string name = "Flow") =>
			(int)h.Run("Start-ELOWorkflow -TemplateName $args[0] -ObjectID $args[1] -InstanceName $args[2]", template, objId, name).Single().BaseObject;

		static void Forward(ModuleHost h, int id, string node) => h.Run("Forward-ELOWorkflow -FlowId $args[0] -NodeId $args[1]", id.ToString(), node);

		static T[] Objects<T>(System.Collections.ObjectModel.Collection<PSObject> res) => res.Select(o => (T)o.BaseObject).ToArray();

		/// <summary>Opens a second repository in the same session (it becomes the default connection) and returns its handle.</summary>
		static IXConnectionHandle OpenSecond(ModuleHost h)
		{
			var url = "http://127.0.0.1:8080/ix-" + Guid.NewGuid().ToString("N") + "/ix";
			var handle = (IXConnectionHandle)h.Run("Open-ELOConnection -Url $args[0] -UserName Administrator -Password admin", url).Single().BaseObject;
			ModuleHost.Verify(handle);
			return handle;
		}

		[Fact]
		public void GetWorkflowListsTemplatesAndFindsFlows()
		{
			using var h = new ModuleHost();
			Assert.Equal(new[] { "Invoice approval", "Contract review" }, Objects<WFDiagram>(h.Run("Get-ELOWorkflow")).Select(w => w.name));
			var guids = h.Run("Get-ELOWorkflow -OnlyId").Select(o => (string)o.BaseObject).ToArray();
			Assert.Equal(Ix(h).checkoutWorkFlow("Contract review", WFTypeC.TEMPLATE, WFDiagramC.mbAll, LockC.NO).guid, guids[1]);
			Assert.Equal(4, Objects<WFDiagram>(h.Run("Get-ELOWorkflow -WorkflowID 'Invoice approval'")).Single().nodes.Length);

			int inv = Start(h, "Invoice approval", "6", "Inv"), con = Start(h, "Contract review", "7", "Con");
			Assert.Equal(new[] { con }, Objects<WFDiagram>(h.Run("Get-ELOWorkflow -ObjectID 7 -WorkflowType ACTIVE")).Select(w => w.id));
			Assert.Equal(new[] { inv, con }, Objects<WFDiagram>(h.Run("Get-ELOWorkflow -UserID jdoe -WorkflowType active")).Select(w => w.id));
			Assert.Equal(new[] { con }, Objects<WFDiagram>(h.Run("Get-ELOWorkflow -UserID asmith -WorkflowType ACTIVE")).Select(w => w.id));
			Assert.Empty(h.Run("Get-ELOWorkflow -WorkflowType FINISHED"));
			Assert.Contains("Invalid workflow type RUNNING", Assert.Throws<InvalidOperationException>(() => h.Run("Get-ELOWorkflow -WorkflowType RUNNING")).Message);
		}

		[Fact]
		public void GetWorkflowNodeFindsNodesByIdNameTypeScriptOrCurrent()
		{
			using var h = new ModuleHost();
			Assert.Equal(9001, Objects<WFNode>(h.Run("Get-ELOWorkflowNode -FlowId 1 -NodeId Approve -WorkflowType TEMPLATE")).Single().userId);
			int con = Start(h, "Contract review", "7");
			Assert.Equal(new[] { "Legal review", "Sales review" }, Objects<WFNode>(h.Run("Get-ELOWorkflowNode -FlowId $args[0] -NodeId -1", con.ToString())).Select(n => n.name));
			Assert.Equal("Split", Objects<WFNode>(h.Run("Get-ELOWorkflowNode -FlowId $args[0] -NodeId 1 -NodeType SPLIT", con.ToString())).Single().name);
			Assert.Contains("Cannot find node 1, END", Assert.Throws<InvalidOperationException>(() => h.Run("Get-ELOWorkflowNode -FlowId $args[0] -NodeId 1 -NodeType END", con.ToString())).Message);
			Assert.Contains("Cannot find node Review", Assert.Throws<InvalidOperationException>(() => h.Run("Get-ELOWorkflowNode -FlowId 1 -NodeId Review -WorkflowType TEMPLATE")).Message);
			Assert.Contains("Entry not found", Assert.Throws<InvalidOperationException>(() => h.Run("Get-ELOWorkflowNode -FlowId 4711 -NodeId -1")).Message);
			h.Connect("jdoe", "secret").IXConnection.Ix.checkoutWorkFlow("1", WFTypeC.TEMPLATE, WFDiagramC.mbAll, LockC.YES); // no lock is left behind
		}

		[Fact]
		public void SetWorkflowNodeEditsOrCreatesNodes()
		{
			using var h = new ModuleHost();
			h.Run("Set-ELOWorkflowNode -FlowId 'Invoice approval' -WorkflowType TEMPLATE -NodeId Approve -IconId i1 -Comment 'Check the amount' -Properties @{ limit = 100; currency = 'EUR' } -PosX 250 -StartScript onApprove");
			var node = Objects<WFNode>(h.Run("Set-ELOWorkflowNode -FlowId 1 -WorkflowType TEMPLATE -NodeId 2 -IconId i2 -Properties @{ limit = 200 }")).Single();
			var props = System.Text.Json.JsonDocument.Parse(node.properties).RootElement;
			Assert.Equal((200, "EUR"), (props.GetProperty("limit").GetInt32(), props.GetProperty("currency").GetString()));
			var stored = Ix(h).checkoutWorkFlow("1", WFTypeC.TEMPLATE, WFDiagramC.mbAll, LockC.NO).nodes.Single(n => n.id == 2);
			Assert.Equal(("Check the amount", 250, "onApprove", "i2", node.properties), (stored.comment, stored.posX, stored.onEnter, stored.iconId, stored.properties));
			Assert.Equal("Approve", Objects<WFNode>(h.Run("Get-ELOWorkflowNode -FlowId 1 -NodeId 2 -WorkflowType TEMPLATE -ScriptName onApprove")).Single().name);

			h.Run("Set-ELOWorkflowNode -FlowId 1 -WorkflowType TEMPLATE -NodeId Decide -IconId i3 -NewNode -Name Decide -NodeType DECISION -YesNoCondition 'AMOUNT>100'");
			var added = Ix(h).checkoutWorkFlow("1", WFTypeC.TEMPLATE, WFDiagramC.mbAll, LockC.NO).nodes.Single(n => n.name == "Decide");
			Assert.Equal((4, WFNodeC.TYPE_DECISION, "AMOUNT>100"), (added.id, added.type, added.yesNoCondition));
			Assert.Contains("Cannot find node Missing", Assert.Throws<InvalidOperationException>(() => h.Run("Set-ELOWorkflowNode -FlowId 1 -WorkflowType TEMPLATE -NodeId Missing -IconId x")).Message);
			h.Connect("jdoe", "secret").IXConnection.Ix.checkoutWorkFlow("1", WFTypeC.TEMPLATE, WFDiagramC.mbAll, LockC.YES); // no lock is left behind
		}

		[Fact]
		public void AddWorkflowNodeInsertsAfterOrBeforeTheReferenceNode()
		{
			using var h = new ModuleHost();
			h.Run("Add-ELOWorkflowNode -FlowId 'Invoice approval' -NodeName 'Double check' -ReferenceNodeName 'Check invoice' -NodeComments 'second look'");
			var t = Ix(h).checkoutWorkFlow("1", WFTypeC.TEMPLATE, WFDiagramC.mbAll, LockC.NO);
			var added = t.nodes.Single(n => n.name == "Double check");
			Assert.Equal((4, -1, 200, "second look"), (added.id, added.userId, added.posX, added.comment));
			Assert.Equal(new[] { "0>1", "1>4", "2>3", "4>2" }, t.matrix.assocs.Select(a => a.nodeFrom + ">" + a.nodeTo).OrderBy(a => a));

			int inv = Start(h, "Invoice approval", "6");
			h.Run("Add-ELOWorkflowNode -FlowId $args[0] -NodeName 'Pre-approval' -ReferenceNodeName Approve -BeforeOrAfter 0", inv.ToString());
			Forward(h, inv, "Check invoice");
			Forward(h, inv, "Double check");
			Assert.Equal(new[] { "Pre-approval" }, ActiveNodes(h, inv));
			Assert.Contains("Cannot find node Nope", Assert.Throws<InvalidOperationException>(() => h.Run("Add-ELOWorkflowNode -FlowId 1 -NodeName X -ReferenceNodeName Nope")).Message);
		}

		[Fact]
		public void GetWorkflowUsersListsTheUsersOfAnObjectsFlows()
		{
			using var h = new ModuleHost();
			int con = Start(h, "Contract review", "7");
			Assert.Equal(new[] { 2, 3 }, Objects<int[]>(h.Run("Get-ELOWorkflowUsers -ObjectID 7")).Single());
			Forward(h, con, "Legal review");
			Assert.Equal(new[] { 2, 3 }, Objects<int[]>(h.Run("Get-ELOWorkflowUsers -ObjectID 7")).Single());
			Assert.Equal(new[] { 2 }, Objects<int[]>(h.Run("Get-ELOWorkflowUsers -ObjectID 7 -IncludeHistory $false")).Single());
			Assert.Equal(new[] { 3 }, Objects<int[]>(h.Run("Get-ELOWorkflowUsers -ObjectID 7 -MustHaveExitDate $true")).Single());
			Forward(h, con, "Sales review");
			Assert.Empty(Objects<int[]>(h.Run("Get-ELOWorkflowUsers -ObjectID 7 -IncludeFinished $false")).Single());
			Assert.Contains("Entry not found", Assert.Throws<InvalidOperationException>(() => h.Run("Get-ELOWorkflowUsers -ObjectID 4711")).Message);
		}

		[Fact]
		public void StartWorkflowStartsFromTemplateOrCompilesWithADictionary()
		{
			using var h = new ModuleHost();
			int inv = Start(h, "Invoice approval", "6", "Invoice 1");
			var flow = Flow(h, inv);
			Assert.Equal(("Invoice 1", "6", "Invoice approval", "Administrator"), (flow.name, flow.objId, flow.templateName, flow.ownerName));
			Assert.Equal(new[] { "Check invoice" }, ActiveNodes(h, inv));

			h.Run("Set-ELOWorkflowNode -FlowId 1 -WorkflowType TEMPLATE -NodeId Approve -IconId i -Name 'Approve {number}' -Comment 'Invoice {number} of {vendor}'");
			var dict = new ExpressionDictionary { ["{number}"] = 4711, ["{vendor}"] = "ACME" };
			int compiled = (int)h.Run("Start-ELOWorkflow -TemplateName 'Invoice approval' -ObjectID 6 -InstanceName 'Invoice {number}' -Compile -Dictionary $args[0]", dict).Single().BaseObject;
			flow = Flow(h, compiled);
			Assert.Equal("Invoice 4711", flow.name);
			Assert.Equal(("Approve 4711", "Invoice 4711 of ACME"), (flow.nodes[2].name, flow.nodes[2].comment));
			Assert.Equal("Approve {number}", Ix(h).checkoutWorkFlow("1", WFTypeC.TEMPLATE, WFDiagramC.mbAll, LockC.NO).nodes[2].name);

			Assert.Contains("Entry not found: workflow Payroll", Assert.Throws<InvalidOperationException>(() => Start(h, "Payroll")).Message);
			Assert.Contains("Entry not found", Assert.Throws<InvalidOperationException>(() => Start(h, "Invoice approval", "4711")).Message);
		}

		[Fact]
		public void StartWorkflowAdHocRunsSeriallyOrInParallel()
		{
			using var h = new ModuleHost();
			int serial = (int)h.Run("Start-ELOWorkflowAdHoc -Name Review -ObjectId 8 -UserIDList jdoe,asmith -NodeName 'Please check'").Single().BaseObject;
			var flow = Flow(h, serial);
			Assert.Equal((-1, (string)null), (flow.templateId, flow.templateName));
			Assert.Equal(new[] { "jdoe" }, flow.nodes.Where(n => n.isNext == 1).Select(n => n.userName));
			Forward(h, serial, "1");
			Assert.Equal(new[] { "asmith" }, Flow(h, serial).nodes.Where(n => n.isNext == 1).Select(n => n.userName));
			Forward(h, serial, "2");
			Assert.True(Finished(h, serial));

			int parallel = (int)h.Run("Start-ELOWorkflowAdHoc -Name Review -ObjectId 8 -UserIDList jdoe,asmith -NodeName Check -SerialWorkflow $false").Single().BaseObject;
			Assert.Equal(new[] { "asmith", "jdoe" }, Flow(h, parallel).nodes.Where(n => n.isNext == 1).Select(n => n.userName).OrderBy(n => n));
			Assert.Contains("Entry not found: user nobody", Assert.Throws<InvalidOperationException>(() => h.Run("Start-ELOWorkflowAdHoc -Name R -ObjectId 8 -UserIDList nobody -NodeName x")).Message);
		}

		[Fact]
		public void ForwardWorkflowMovesToTheSuccessorsUntilTheEnd()
		{
			using var h = new ModuleHost();
			int inv = Start(h, "Invoice approval");
			h.Run("Forward-ELOWorkflow -FlowId $args[0] -NodeId 'check invoice'", inv.ToString());
			var flow = Flow(h, inv);
			Assert.Equal(new[] { "Approve" }, ActiveNodes(h, inv));
			Assert.False(string.IsNullOrEmpty(flow.nodes[1].exitDateIso));
			Forward(h, inv, "2");
			Assert.True(Finished(h, inv));
			Assert.False(string.IsNullOrEmpty(Flow(h, inv).completionDateIso));

			int other = Start(h, "Invoice approval");
			Assert.Contains("is not active", Assert.Throws<InvalidOperationException>(() => Forward(h, other, "Approve")).Message);
			h.Run("Forward-ELOWorkflow -FlowId $args[0] -NodeId 1 -Cancel $true", other.ToString());
			Assert.Equal(new[] { "Check invoice" }, ActiveNodes(h, other));
			h.Run("Forward-ELOWorkflow -FlowId $args[0] -NodeId 1 -Terminate $true", other.ToString());
			Assert.True(Finished(h, other));
		}

		[Fact]
		public void ForwardWorkflowWarnsOnAnUnknownNode()
		{
			using var h = new ModuleHost();
			int inv = Start(h, "Invoice approval");
			h.Run("Forward-ELOWorkflow -FlowId $args[0] -NodeId Nope", inv.ToString());
			Assert.Contains("Cannot find node with name/id Nope", h.Shell.Streams.Warning.Single().Message);
			Assert.Equal(new[] { "Check invoice" }, ActiveNodes(h, inv));
		}

		[Fact]
		public void SplitFlowEndsOnlyWhenEveryBranchIsDone()
		{
			using var h = new ModuleHost();
			int con = Start(h, "Contract review", "7");
			Forward(h, con, "Sales review");
			Assert.Equal(new[] { "Legal review" }, ActiveNodes(h, con));
			Assert.False(Finished(h, con));
			Forward(h, con, "Legal review");
			Assert.True(Finished(h, con));

			// a branch that reaches the end at once does not end the flow while another branch waits
			Template(h, "Notify", new[] { N(0, "Start", WFNodeC.TYPE_BEGIN), N(1, "Split", WFNodeC.TYPE_SPLITNODE), N(2, "End", WFNodeC.TYPE_END), N(3, "Notify", WFNodeC.TYPE_PERSONNODE, 2) },
				A(0, 1), A(1, 2), A(1, 3), A(3, 2));
			int notify = Start(h, "Notify", "8");
			Assert.Equal(new[] { "Notify" }, ActiveNodes(h, notify));
			Assert.False(Finished(h, notify));
		}

		static void Template(ModuleHost h, string name, WFNode[] nodes, params WFNodeAssoc[] assocs) =>
			Ix(h).checkinWorkFlow(new WFDiagram { id = -1, name = name, nodes = nodes, matrix = new WFNodeMatrix { assocs = assocs } }, WFDiagramC.mbAll, LockC.NO);

		static WFNode N(int id, string name, int type, int userId = -1) => new WFNode { id = id, name = name, type = type, userId = userId, designDepartment = userId };

		[Fact]
		public void DecisionFollowsTheConditionOnTheObjectsIndexValue()
		{
			using var h = new ModuleHost();
			var decide = N(2, "Decide", WFNodeC.TYPE_DECISION);
			decide.yesNoCondition = "AMOUNT>100";
			Template(h, "Amount check", new[] { N(0, "Start", WFNodeC.TYPE_BEGIN), N(1, "Enter", WFNodeC.TYPE_PERSONNODE, 2), decide, N(3, "Approve", WFNodeC.TYPE_PERSONNODE, 3), N(4, "End", WFNodeC.TYPE_END) },
				A(0, 1), A(1, 2), A(2, 3), A(2, 4), A(3, 4));
			SetAmount(h, "500");
			int big = Start(h, "Amount check");
			Forward(h, big, "Enter");
			Assert.Equal(new[] { "Approve" }, ActiveNodes(h, big));

			SetAmount(h, "50");
			int small = Start(h, "Amount check");
			Forward(h, small, "Enter");
			Assert.True(Finished(h, small));
		}

		static WFNodeAssoc A(int from, int to) => new WFNodeAssoc { nodeFrom = from, nodeTo = to };

		static void SetAmount(ModuleHost h, string amount)
		{
			var s = Ix(h).checkoutSord("6", SordC.mbAll, LockC.NO);
			s.objKeys = s.objKeys.Where(k => k.name != "AMOUNT").Append(new ObjKey { name = "AMOUNT", data = new[] { amount } }).ToArray();
			Ix(h).checkinSord(s, SordC.mbAll, LockC.NO);
		}

		[Fact]
		public void TerminateWorkflowEndsFlowsByIdOrObjectAndRestarts()
		{
			using var h = new ModuleHost();
			int inv = Start(h, "Invoice approval", "6"), con = Start(h, "Contract review", "7", "Contract 7");
			Assert.Equal(inv.ToString(), h.Run("Terminate-ELOWorkflow -WorkflowID $args[0]", inv.ToString()).Single().BaseObject);
			Assert.True(Finished(h, inv));

			h.Run("Terminate-ELOWorkflow -ObjectId 7 -Restart");
			Assert.True(Finished(h, con));
			var restarted = Objects<WFDiagram>(h.Run("Get-ELOWorkflow -ObjectID 7 -WorkflowType ACTIVE")).Single();
			Assert.Equal(("Contract 7", "Contract review"), (restarted.name, restarted.templateName));
			Assert.NotEqual(con, restarted.id);

			int adHoc = (int)h.Run("Start-ELOWorkflowAdHoc -Name R -ObjectId 8 -UserIDList jdoe -NodeName x").Single().BaseObject;
			h.Run("Terminate-ELOWorkflow -WorkflowID $args[0] -Restart", adHoc.ToString());
			Assert.Contains("Ad-Hoc workflow", h.Shell.Streams.Warning.Single().Message);
			Assert.False(Finished(h, adHoc));

			h.RunWithErrors("Terminate-ELOWorkflow -WorkflowID 4711");
			Assert.Contains("Entry not found: workflow 4711", h.Errors.Single().Exception.Message);
		}

		[Fact]
		public void ResetWorkflowRewindsToTheStart()
		{
			using var h = new ModuleHost();
			int inv = Start(h, "Invoice approval");
			Forward(h, inv, "Check invoice");
			Assert.True((bool)h.Run("Reset-ELOWorkflow -WorkflowId $args[0]", inv.ToString()).Single().BaseObject);
			var flow = Flow(h, inv);
			Assert.Equal(new[] { "Check invoice" }, ActiveNodes(h, inv));
			Assert.Null(flow.nodes[2].enterDateIso);
			Assert.Contains("Entry not found", Assert.Throws<InvalidOperationException>(() => h.Run("Reset-ELOWorkflow -WorkflowId 4711")).Message);
		}

		[Fact]
		public void RestoreWorkflowRestartsAFinishedFlowWithoutItsCompletionNode()
		{
			using var h = new ModuleHost();
			int inv = Start(h, "Invoice approval", "6", "Invoice 9");
			h.Run("Terminate-ELOWorkflow -WorkflowID $args[0]", inv.ToString());
			int restored = (int)h.Run("Restore-ELOWorkflow -FlowId $args[0]", inv.ToString()).Single().BaseObject;
			var flow = Flow(h, restored);
			Assert.False(Finished(h, restored));
			Assert.Equal(("Invoice 9", "Invoice approval"), (flow.name, flow.templateName));
			Assert.Equal(new[] { "Start", "Check invoice", "Approve", "End" }, flow.nodes.Select(n => n.name));
			Assert.DoesNotContain(flow.matrix.assocs, a => a.nodeTo == 4);
			Assert.Equal(new[] { "Check invoice" }, ActiveNodes(h, restored));
			Forward(h, restored, "Check invoice");
			Forward(h, restored, "Approve");
			int reopened = (int)h.Run("Restore-ELOWorkflow -FlowId $args[0]", restored.ToString()).Single().BaseObject;
			Assert.Equal(new[] { "Approve" }, ActiveNodes(h, reopened));
			Forward(h, reopened, "Approve");
			Assert.True(Finished(h, reopened));

			int adHoc = (int)h.Run("Start-ELOWorkflowAdHoc -Name 'Ad hoc 1' -ObjectId 8 -UserIDList jdoe -NodeName x").Single().BaseObject;
			h.Run("Terminate-ELOWorkflow -WorkflowID $args[0]", adHoc.ToString());
			int again = (int)h.Run("Restore-ELOWorkflow -FlowId $args[0]", adHoc.ToString()).Single().BaseObject;
			Assert.Equal(("Ad hoc 1", "8", 3), (Flow(h, again).name, Flow(h, again).objId, Flow(h, again).nodes.Length));
			Assert.Contains("Entry not found", Assert.Throws<InvalidOperationException>(() => h.Run("Restore-ELOWorkflow -FlowId $args[0]", again.ToString())).Message);
		}

		[Fact]
		public void UndoWorkflowReactivatesAnExitedNode()
		{
			using var h = new ModuleHost();
			int inv = Start(h, "Invoice approval");
			Forward(h, inv, "Check invoice");
			Assert.True((bool)h.Run("Undo-ELOWorkflow -WorkflowId $args[0] -NodeId 1 -Simulate", inv.ToString()).Single().BaseObject);
			Assert.Equal(new[] { "Approve" }, ActiveNodes(h, inv));
			Assert.True((bool)h.Run("Rollback-ELOWorkflow -WorkflowId $args[0] -NodeId 1", inv.ToString()).Single().BaseObject);
			var flow = Flow(h, inv);
			Assert.Equal(new[] { "Check invoice" }, ActiveNodes(h, inv));
			Assert.Null(flow.nodes[1].exitDateIso);
			Assert.Null(flow.nodes[2].enterDateIso);

			Assert.Contains("Target node not exited yet", Assert.Throws<InvalidOperationException>(() => h.Run("Undo-ELOWorkflow -WorkflowId $args[0] -NodeId 2", inv.ToString())).Message);
			Assert.Contains("TargetNode 77 is not present", Assert.Throws<InvalidOperationException>(() => h.Run("Undo-ELOWorkflow -WorkflowId $args[0] -NodeId 77", inv.ToString())).Message);
			int con = Start(h, "Contract review", "7");
			Assert.False((bool)h.Run("Undo-ELOWorkflow -WorkflowId $args[0] -NodeId 1 -Simulate", con.ToString()).Single().BaseObject);
			Assert.Contains("Multiple next nodes", Assert.Throws<InvalidOperationException>(() => h.Run("Undo-ELOWorkflow -WorkflowId $args[0] -NodeId 1", con.ToString())).Message);
		}

		[Fact]
		public void TestWorkflowChecksFlowsOfAnObjectAndTemplates()
		{
			using var h = new ModuleHost();
			int inv = Start(h, "Invoice approval", "6");
			bool Test(string args) => (bool)h.Run("Test-ELOWorkflow " + args).Single().BaseObject;
			Assert.True(Test("-ObjectID 6"));
			Assert.False(Test("-ObjectID 7"));
			Assert.False(Test("-ObjectID 6 -TemplateName 'Contract review'"));
			Assert.False(Test("-ObjectID 6 -TemplateName 'Contract review','Payroll'"));
			Assert.True(Test("-ObjectID 6 -TemplateName 'invoice approval','Payroll'"));
			Assert.False(Test("-ObjectID 6 -WorkflowType FINISHED"));
			Forward(h, inv, "1");
			Forward(h, inv, "2");
			Assert.False(Test("-ObjectID 6"));
			Assert.True(Test("-ObjectID 6 -Finished"));
			Assert.True(Test("-TemplateName 'Invoice approval','Contract review'"));
			Assert.False(Test("-TemplateName 'Invoice approval','Payroll'"));
		}

		[Fact]
		public void CountActiveWorkflowCountsActiveOrFinishedFlowsOfAnObject()
		{
			using var h = new ModuleHost();
			int first = Start(h, "Invoice approval", "6");
			Start(h, "Invoice approval", "6");
			Start(h, "Contract review", "7");
			h.Run("Terminate-ELOWorkflow -WorkflowID $args[0]", first.ToString());
			int Count(string args) => (int)h.Run("Count-ELOActiveWorkflow " + args).Single().BaseObject;
			Assert.Equal(1, Count("-ObjectID 6 -Active"));
			Assert.Equal(1, Count("-ObjectID 6"));
			Assert.Equal(0, Count("-ObjectID 8 -Active"));
			Assert.Equal(1, Count("-ObjectID 7 -Active -UserID asmith"));
			Assert.Equal(0, Count("-ObjectID 7 -Active -UserID Administrator"));
		}

		[Fact]
		public void ExportThenImportRoundTripsATemplateThroughItsFile()
		{
			using var h = new ModuleHost();
			var dir = Directory.CreateTempSubdirectory("wfexport").FullName;
			try
			{
				var xml = Path.Combine(dir, "invoice.xml");
				h.Run("Export-ELOWorkflow -ItemId 'Invoice approval' -FileName $args[0]", xml);
				var text = File.ReadAllText(xml);
				Assert.Contains("<name>Check invoice</name>", text);
				Assert.Contains("<UserInfos>", text);

				h.Run("Import-ELOWorkflow -FileName $args[0]", xml);
				Assert.Contains("already exists", h.Shell.Streams.Warning.Single().Message);
				h.Run("Import-ELOWorkflow -FileName $args[0] -Name 'Invoice approval 2'", xml);
				var copy = Ix(h).checkoutWorkFlow("Invoice approval 2", WFTypeC.TEMPLATE, WFDiagramC.mbAll, LockC.NO);
				var original = Ix(h).checkoutWorkFlow("Invoice approval", WFTypeC.TEMPLATE, WFDiagramC.mbAll, LockC.NO);
				Assert.NotEqual(original.guid, copy.guid);
				Assert.Equal(original.nodes.Select(n => (n.name, n.type, n.userId)), copy.nodes.Select(n => (n.name, n.type, n.userId)));
				Assert.Equal(original.matrix.assocs.Select(a => (a.nodeFrom, a.nodeTo)), copy.matrix.assocs.Select(a => (a.nodeFrom, a.nodeTo)));

				File.WriteAllText(xml, text.Replace("<name>Check invoice</name>", "<name>Check invoice twice</name>"));
				h.Run("Import-ELOWorkflow -FileName $args[0] -Update", xml);
				Assert.Equal("Check invoice twice", Ix(h).checkoutWorkFlow("Invoice approval", WFTypeC.TEMPLATE, WFDiagramC.mbAll, LockC.NO).nodes[1].name);
				Assert.Equal(3, Objects<WFDiagram>(h.Run("Get-ELOWorkflow")).Length);

				var all = Path.Combine(dir, "all");
				Directory.CreateDirectory(all);
				h.Run("Export-ELOWorkflow -ExportPath $args[0] -NamingProperty name -Json", all);
				Assert.Equal(new[] { "Contract review.json", "Invoice approval 2.json", "Invoice approval.json" }, Directory.GetFiles(all).Select(Path.GetFileName).OrderBy(f => f));
				Assert.Contains("Entry not found: workflow Payroll", Assert.Throws<InvalidOperationException>(() => h.Run("Export-ELOWorkflow -ItemId Payroll -FileName $args[0]", xml)).Message);
			}
			finally { Directory.Delete(dir, true); }
		}

		[Fact]
		public void ImportWorkflowCreatesUsersMissingInTheTarget()
		{
			using var h = new ModuleHost();
			var file = Path.Combine(Path.GetTempPath(), "wf-" + Guid.NewGuid().ToString("N") + ".json");
			try
			{
				h.Run("Export-ELOWorkflow -ItemId 'Contract review' -FileName $args[0] -Json", file);
				var target = OpenSecond(h);
				h.Run("Remove-ELOUser -Id asmith -Connection $args[0]", target);
				h.Run("Import-ELOWorkflow -FileName $args[0] -Name 'Contract review B' -Connection $args[1]", file, target);
				Assert.Contains("User asmith not present", h.Shell.Streams.Warning.Single().Message);
				var tix = target.IXConnection.Ix;
				var asmith = tix.checkoutUsers(new[] { "asmith" }, CheckoutUsersC.BY_IDS_RAW, LockC.NO).Single();
				var imported = tix.checkoutWorkFlow("Contract review B", WFTypeC.TEMPLATE, WFDiagramC.mbAll, LockC.NO);
				Assert.Equal(asmith.id, imported.nodes.Single(n => n.name == "Legal review").userId);
				Assert.NotEqual(3, asmith.id);
			}
			finally { File.Delete(file); }
		}

		[Fact]
		public void TransportWorkflowCopiesATemplateToAnotherRepository()
		{
			using var h = new ModuleHost();
			var source = h.Connection;
			h.Run("Add-ELOWorkflowNode -FlowId 'Invoice approval' -NodeName Archive -ReferenceNodeName Approve");
			h.Run("Set-ELOWorkflowNode -FlowId 2 -WorkflowType TEMPLATE -NodeId 'Legal review' -IconId i -Name 'Legal check' -Comment 'by legal'");
			var target = OpenSecond(h);
			var tix = target.IXConnection.Ix;
			string targetGuid = tix.checkoutWorkFlow("Invoice approval", WFTypeC.TEMPLATE, WFDiagramC.mbAll, LockC.NO).guid;
			h.Run("Remove-ELOUser -Id asmith -Connection $args[0]", target);

			h.Run("Transport-ELOWorkflow -SourceWorkflowID 'Invoice approval' -TargetConnection $args[0] -Connection $args[1]", target, source);
			var copied = tix.checkoutWorkFlow("Invoice approval", WFTypeC.TEMPLATE, WFDiagramC.mbAll, LockC.NO);
			Assert.Equal(targetGuid, copied.guid);
			Assert.Equal(new[] { "Start", "Check invoice", "Approve", "End", "Archive" }, copied.nodes.Select(n => n.name));

			h.Run("Transport-ELOWorkflow -SourceWorkflowID 'Contract review' -TargetConnection $args[0] -Connection $args[1]", target, source);
			var legal = tix.checkoutWorkFlow("Contract review", WFTypeC.TEMPLATE, WFDiagramC.mbAll, LockC.NO).nodes.Single(n => n.id == 2);
			Assert.Equal(("Legal check", "by legal", -1), (legal.name, legal.comment, legal.userId));
			Assert.Equal(2, Objects<WFDiagram>(h.Run("Get-ELOWorkflow -Connection $args[0]", target)).Length);
			Assert.Contains("Entry not found: workflow Payroll", Assert.Throws<InvalidOperationException>(() =>
				h.Run("Transport-ELOWorkflow -SourceWorkflowID Payroll -TargetConnection $args[0] -Connection $args[1]", target, source)).Message);
		}
	}
}
