// Stand-in for the IndexServer client library: workflows (templates, active and finished flows,
// their nodes, forwarding and termination), done on the in-memory repository. A flow is a copy of
// its template; node 0 is the start node; person nodes wait for their user, the other node types
// pass on by themselves; a flow ends when no node is left active (its end reached on every branch) or it is terminated.
using System;
using System.Collections.Generic;
using System.Linq;
using static JalteTia.IndexServer.Repository;

namespace JalteTia.IndexServer
{
	public partial class IXConnIXServicePortIF_2
	{
		static bool IsType(WFTypeZ t, WFTypeZ what) => t != null && (t.bset & what.bset) != 0;

		WFDiagram FindFlow(string id, WFTypeZ type)
		{
			int n;
			bool isId = int.TryParse(id, out n);
			IEnumerable<WFDiagram> pool = IsType(type, WFTypeC.TEMPLATE) ? r.templates.Values
				: r.flows.Values.Where(f => type == null || (f.type.bset & type.bset) != 0);
			var d = pool.FirstOrDefault(f => isId ? f.id == n : string.Equals(f.name, id, StringComparison.OrdinalIgnoreCase) || f.guid == id);
			if (d == null) throw NotFound("workflow " + id);
			return d;
		}

		WFDiagram FlowOut(WFDiagram d, WFDiagramZ z)
		{
			var c = Clone(d);
			if ((z?.bset ?? -1) == 1) { c.nodes = null; c.matrix = null; }
			c.timeLimitEscalations = c.timeLimitEscalations ?? new WFTimeLimit[0];
			foreach (var n in c.nodes ?? new WFNode[0]) n.timeLimitEscalations = n.timeLimitEscalations ?? new WFTimeLimit[0];
			return c;
		}

		public WFDiagram checkoutWorkFlow(string id, WFTypeZ t, WFDiagramZ z, LockZ l) => Do(me =>
		{
			var d = FindFlow(id, t);
			r.Lock("W" + d.id, s, l);
			return FlowOut(d, z);
		});

		/// <summary>Stores a template (new by id or name) or the nodes of an active flow; with an empty selector only the lock is released.</summary>
		public int checkinWorkFlow(WFDiagram d, WFDiagramZ z, LockZ l) => Do(me =>
		{
			if (d == null) throw Invalid("workflow is null");
			bool known = r.templates.ContainsKey(d.id) || r.flows.ContainsKey(d.id);
			if ((z?.bset ?? -1) == 0) { if (known) r.Unlock("W" + d.id, s, l); return d.id; }
			if (known) r.Unlock("W" + d.id, s, l);
			var c = Clone(d);
			c.tStamp = TStampNow();
			c.nodes = c.nodes ?? new WFNode[0];
			c.matrix = c.matrix ?? new WFNodeMatrix { assocs = new WFNodeAssoc[0] };
			if (r.flows.ContainsKey(d.id) && !IsType(d.type, WFTypeC.TEMPLATE))
			{
				var f = r.flows[d.id];
				f.nodes = c.nodes; f.matrix = c.matrix; f.name = c.name ?? f.name; f.tStamp = c.tStamp;
				return f.id;
			}
			if ((me.flags & FlagMainAdmin) == 0 && (me.flags2 & (64 | 65536)) == 0) throw Denied("editing workflow templates, user " + me.name);
			var old = r.templates.ContainsKey(c.id) ? r.templates[c.id] : c.guid != null ? r.templates.Values.FirstOrDefault(x => x.guid == c.guid) : null;
			c.id = old?.id ?? Math.Max(r.NewId(), r.templates.Keys.DefaultIfEmpty(0).Max() + 1);
			c.guid = old?.guid ?? c.guid ?? NewGuid();
			c.type = WFTypeC.TEMPLATE; c.templateId = c.id; c.templateName = c.name;
			c.ownerId = old?.ownerId ?? me.id; c.ownerName = r.users.ContainsKey(c.ownerId) ? r.users[c.ownerId].name : null;
			r.templates[c.id] = c;
			return c.id;
		});

		public FindResult findFirstWorkflows(FindWorkflowInfo i, int max, WFDiagramZ z) => Do(me =>
		{
			var type = i?.type ?? WFTypeC.ACTIVE;
			IEnumerable<WFDiagram> q = IsType(type, WFTypeC.TEMPLATE) ? r.templates.Values : r.flows.Values.Where(f => (f.type.bset & type.bset) != 0);
			if (!string.IsNullOrEmpty(i?.objId)) { int oid = r.FindSord(i.objId).s.id; q = q.Where(f => f.objId == oid.ToString()); }
			if (!string.IsNullOrEmpty(i?.templateId)) { var t = FindFlow(i.templateId, WFTypeC.TEMPLATE); q = q.Where(f => f.templateId == t.id); }
			if (!string.IsNullOrEmpty(i?.name)) q = q.Where(f => Like(f.name, i.name));
			if (i?.userIds != null && i.userIds.Length > 0)
			{
				var uids = i.userIds.Select(u => r.FindUser(u).id).ToList();
				q = q.Where(f => f.nodes.Any(n => n.isNext == 1 && uids.Contains(n.userId)));
			}
			var list = q.OrderBy(f => f.id).Select(f => (object)f.id).ToList();
			return FlowPage(NewSearch(list), list, 0, max, z);
		});

		public FindResult findNextWorkflows(string searchId, int idx, int max) => Do(me => FlowPage(searchId, Search(searchId), idx, max, WFDiagramC.mbAll));

		FindResult FlowPage(string sid, List<object> items, int idx, int max, WFDiagramZ z)
		{
			var page = items.Skip(idx).Take(Math.Max(0, max)).Cast<int>().ToList();
			return new FindResult
			{
				searchId = sid, moreResults = idx + page.Count < items.Count, ids = page.Select(x => x.ToString()).ToArray(),
				workflows = page.Select(x => r.flows.ContainsKey(x) ? r.flows[x] : r.templates.ContainsKey(x) ? r.templates[x] : null).Where(x => x != null).Select(x => FlowOut(x, z)).ToArray()
			};
		}

		WFDiagram NewFlow(WFDiagram template, string name, string objId, UserInfo me)
		{
			var rec = Readable(objId);
			var f = Clone(template);
			f.id = r.NewId(); f.guid = NewGuid(); f.name = string.IsNullOrEmpty(name) ? template.name : name;
			f.type = WFTypeC.ACTIVE; f.templateId = template.id; f.templateName = template.name; f.objId = rec.s.id.ToString();
			f.ownerId = me.id; f.ownerName = me.name; f.startDateIso = Now(); f.tStamp = TStampNow();
			foreach (var n in f.nodes) { n.isNext = 0; n.enterDateIso = null; n.exitDateIso = null; if (n.designDepartment == 0 && n.userId != 0) n.designDepartment = n.userId; }
			r.flows[f.id] = f;
			var start = f.nodes.FirstOrDefault(n => n.id == 0) ?? throw Invalid("workflow " + template.name + " has no start node");
			start.enterDateIso = Now();
			Leave(f, start, null);
			if (!f.nodes.Any(n => n.isNext == 1)) Finish(f);
			r.Report(s, 40, "Start workflow", rec.s.id, f.name);
			return f;
		}

		/// <summary>Leaves a node and enters the given successors (all when none are given); nodes that are not person nodes pass on at once.
		/// The caller finishes the flow when no node is active any more (end reached on every branch, or a dead end).</summary>
		void Leave(WFDiagram f, WFNode node, int[] succ)
		{
			node.isNext = 0;
			node.exitDateIso = Now();
			var assocs = (f.matrix?.assocs ?? new WFNodeAssoc[0]).Where(a => a.nodeFrom == node.id).ToList();
			var targets = succ != null && succ.Length > 0 ? assocs.Where(a => succ.Contains(a.nodeTo)).ToList() : assocs;
			if (node.type == WFNodeC.TYPE_DECISION && targets.Count > 1)
			{
				targets = new List<WFNodeAssoc> { Condition(f, node.yesNoCondition) ? targets[0] : targets[1] };
			}
			foreach (var a in targets)
			{
				var next = f.nodes.FirstOrDefault(n => n.id == a.nodeTo);
				if (next == null) continue;
				a.done = true;
				next.enterDateIso = Now(); next.exitDateIso = null;
				if (next.type == WFNodeC.TYPE_END) { next.exitDateIso = Now(); continue; }
				if (next.type == WFNodeC.TYPE_PERSONNODE) { next.isNext = 1; continue; }
				Leave(f, next, null);
			}
		}

		/// <summary>A decision: empty or "true" is yes, "false" no, else "KEY op value" (op one of >= <= <> = > <) on the object's index value, as numbers where both are.</summary>
		bool Condition(WFDiagram f, string cond)
		{
			cond = (cond ?? "").Trim();
			if (cond.Length == 0 || string.Equals(cond, "true", StringComparison.OrdinalIgnoreCase)) return true;
			var op = new[] { ">=", "<=", "<>", "=", ">", "<" }.FirstOrDefault(cond.Contains);
			if (op == null) return !string.Equals(cond, "false", StringComparison.OrdinalIgnoreCase);
			var parts = cond.Split(new[] { op }, 2, StringSplitOptions.None);
			var key = r.sords[int.Parse(f.objId)].s.objKeys?.FirstOrDefault(k => string.Equals(k.name, parts[0].Trim(), StringComparison.OrdinalIgnoreCase));
			string a = key?.data != null && key.data.Length > 0 ? key.data[0] : "", b = parts[1].Trim();
			decimal x, y;
			int c = decimal.TryParse(a, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out x) && decimal.TryParse(b, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out y) ? x.CompareTo(y) : string.Compare(a, b, StringComparison.Ordinal);
			return op == ">=" ? c >= 0 : op == "<=" ? c <= 0 : op == "<>" ? c != 0 : op == "=" ? c == 0 : op == ">" ? c > 0 : c < 0;
		}

		/// <summary>Ends a flow. The nodes it ended on (those active) stay marked, each linked to a completion node
		/// "Workflow abgeschlossen": Restore-ELOWorkflow drops that node and resumes the flow at them.</summary>
		void Finish(WFDiagram f)
		{
			int done = f.nodes.Max(n => n.id) + 1;
			f.matrix.assocs = f.matrix.assocs.Concat(f.nodes.Where(n => n.isNext == 1).Select(n => new WFNodeAssoc { nodeFrom = n.id, nodeTo = done })).ToArray();
			f.nodes = f.nodes.Concat(new[] { new WFNode { id = done, name = "Workflow abgeschlossen", type = WFNodeC.TYPE_END, enterDateIso = Now(), exitDateIso = Now() } }).ToArray();
			f.type = WFTypeC.FINISHED;
			f.completionDateIso = Now();
		}

		public int startWorkFlow(string templateId, string name, string objId) => Do(me => NewFlow(FindFlow(templateId, WFTypeC.TEMPLATE), name, objId, me).id);

		public int startAdHocWorkFlow(string name, string objId, string[] userIds, string nodeName, bool forValidation, bool serial, string cancelUserId, string cancelMsg, string finishedUserId, string finishedMsg, string finishedScript) => Do(me =>
		{
			if (userIds == null || userIds.Length == 0) throw Invalid("an ad hoc workflow needs users");
			var users = userIds.Select(r.FindUser).ToList();
			var nodes = new List<WFNode> { new WFNode { id = 0, name = "Start", type = WFNodeC.TYPE_BEGIN } };
			var assocs = new List<WFNodeAssoc>();
			int end = users.Count + 1;
			for (int i = 0; i < users.Count; i++)
			{
				nodes.Add(new WFNode { id = i + 1, name = string.IsNullOrEmpty(nodeName) ? users[i].name : nodeName, type = WFNodeC.TYPE_PERSONNODE, userId = users[i].id, userName = users[i].name, designDepartment = users[i].id });
				assocs.Add(new WFNodeAssoc { nodeFrom = serial && i > 0 ? i : 0, nodeTo = i + 1 });
				if (!serial || i == users.Count - 1) assocs.Add(new WFNodeAssoc { nodeFrom = i + 1, nodeTo = end });
			}
			nodes.Add(new WFNode { id = end, name = "End", type = WFNodeC.TYPE_END });
			var template = new WFDiagram { id = 0, name = name, nodes = nodes.ToArray(), matrix = new WFNodeMatrix { assocs = assocs.ToArray() } };
			var f = NewFlow(template, name, objId, me);
			f.templateId = -1; f.templateName = null;
			return f.id;
		});

		public WFEditNode beginEditWorkFlowNode(int flowId, int nodeId, LockZ l) => Do(me =>
		{
			var f = FindFlow(flowId.ToString(), WFTypeC.ACTIVE);
			var node = f.nodes.FirstOrDefault(n => n.id == nodeId) ?? throw NotFound("node " + nodeId + " of workflow " + flowId);
			if (node.isNext != 1) throw Invalid("node " + node.name + " of workflow " + flowId + " is not active");
			r.Lock("W" + f.id, s, l);
			var succ = (f.matrix?.assocs ?? new WFNodeAssoc[0]).Where(a => a.nodeFrom == nodeId).Select(a => f.nodes.FirstOrDefault(n => n.id == a.nodeTo)).Where(n => n != null);
			return new WFEditNode { flowId = f.id, node = Clone(node), succNodes = succ.Select(Clone).ToArray() };
		});

		public void endEditWorkFlowNode(int flowId, int nodeId, bool terminate, bool cancel, string name, string comment, int[] succNodeIds) => Do(me =>
		{
			var f = FindFlow(flowId.ToString(), WFTypeC.ACTIVE);
			r.Unlock("W" + f.id, s, null);
			if (cancel) return;
			var node = f.nodes.FirstOrDefault(n => n.id == nodeId) ?? throw NotFound("node " + nodeId + " of workflow " + flowId);
			if (node.isNext != 1) throw Invalid("node " + node.name + " of workflow " + flowId + " is not active");
			node.comment = comment; node.userName = node.userName ?? me.name;
			if (terminate) { node.exitDateIso = Now(); Finish(f); return; }
			Leave(f, node, succNodeIds);
			if (!f.nodes.Any(n => n.isNext == 1)) { node.isNext = 1; Finish(f); }
			r.Report(s, 41, "Forward workflow", int.Parse(f.objId), node.name);
		});

		public int terminateWorkFlow(string flowId, LockZ l) => Do(me =>
		{
			var f = FindFlow(flowId, WFTypeC.ACTIVE);
			if ((f.type.bset & WFTypeC.ACTIVE.bset) == 0) throw Invalid("workflow " + flowId + " is not active");
			r.Unlock("W" + f.id, s, l);
			Finish(f);
			r.Report(s, 42, "Terminate workflow", int.Parse(f.objId), f.name);
			return f.id;
		});
	}
}
