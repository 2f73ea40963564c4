// Stand-in for the IndexServer client library: the service port of a connection (conn.Ix).
// Each call does its work on the in-memory repository of the connection's URL.
using System;
using System.Collections.Generic;
using de.elo.ix.client.subs;

namespace JalteTia.IndexServer
{
	public interface IXServicePortIFAuth
	{
		void adminMode(int mode);
		WFEditNode beginEditWorkFlowNode(int flowId, int nodeId, LockZ l);
		void endEditWorkFlowNode(int flowId, int nodeId, bool terminate, bool cancel, string name, string comment, int[] succNodeIds);
		int[] checkinReminder(Reminder r, string[] receivers, bool expandGroups, LockZ l);
		Reminder createReminder(string objId);
		void checkinUserProfile(UserProfile p, LockZ l);
		CounterInfo[] checkoutCounters(string[] names, bool incrementCounters, LockZ l);
		MapData checkoutMap(string domainName, string id, string[] keys, LockZ l);
		EditInfo checkoutSord(string objId, EditInfoZ z, LockZ l);
		Sord checkoutSord(string objId, SordZ z, LockZ l);
		UserInfo checkoutUser(string id, CheckoutUsersZ z, LockZ l);
		WFDiagram checkoutWorkFlow(string id, WFTypeZ t, WFDiagramZ z, LockZ l);
		void findClose(string searchId);
		FindResult findFirstWorkflows(FindWorkflowInfo i, int max, WFDiagramZ z);
		FindResult findNextWorkflows(string searchId, int idx, int max);
		string startExportExt(ExportExtOptions o);
		JobState queryJobState(string jobGuid, bool activeJobs, bool finishedJobs, bool fullInfo);
		string getExportZipUrl(string exportId);
		void finishExport(string exportId);
	}

	public partial class IXConnIXServicePortIF_2 : IXServicePortIFAuth
	{
		internal readonly Repository r;
		internal readonly Repository.Session s;
		internal IXConnIXServicePortIF_2(Repository repo, Repository.Session session, IXConnection conn) { r = repo; s = session; Connection = conn; }

		/// <summary>The connection this service port belongs to.</summary>
		public IXConnection Connection { get; private set; }
	}
}
