using System;
using System.Management.Automation;
using Extensions = CalriZa.Extensions;

namespace CalriZa
{
	/// <summary>
	/// Starts an ELO adhoc work flow
	/// </summary>
	[Cmdlet(VerbsLifecycle.Start, "ELOWorkflowAdHoc")]
	public class StartELOWorkflowAdHocCmd : IXCmdlet
	{
		/// <summary>
		/// Work flow name
		/// </summary>
		[Parameter(Mandatory = true, HelpMessage = "Workflow name")]
		public string Name { get; set; }

		/// <summary>
		/// Object id
		/// </summary>
		[Parameter(Mandatory = true, HelpMessage = "Object id")]
		public string ObjectId { get; set; }

		/// <summary>
		/// User IDs
		/// </summary>
		[Parameter(Mandatory = true, HelpMessage = "User id")]
		public string[] UserIDList { get; set; }

		/// <summary>
		/// Node name
		/// </summary>
		[Parameter(Mandatory = true, HelpMessage = "Node name")]
		public string NodeName { get; set; }

		/// <summary>
		/// For validation
		/// </summary>
		[Parameter(Mandatory = false, HelpMessage = "For validation")]
		public bool ForValidation { get; set; }

		/// <summary>
		/// Serial workflow
		/// </summary>
		[Parameter(Mandatory = false, HelpMessage = "Serial workflow")]
		public bool SerialWorkflow { get; set; } = true;

		/// <summary>
		/// Cancel user ID
		/// </summary>
		[Parameter(Mandatory = false, HelpMessage = "Cancel user id")]
		public string CancelUserId { get; set; }

		/// <summary>
		/// Cancel message
		/// </summary>
		[Parameter(Mandatory = false, HelpMessage = "Cancel message")]
		public string CancelMessage { get; set; }

		/// <summary>
		/// Finished user ID
		/// </summary>
		[Parameter(Mandatory = false, HelpMessage = "Finished user id")]
		public string FinishedUserId { get; set; }

		/// <summary>
		/// Finished message
		/// </summary>
		[Parameter(Mandatory = false, HelpMessage = "Finished message")]
		public string FinishedMessage { get; set; }

		/// <summary>
		/// Finished script
		/// </summary>
		[Parameter(Mandatory = false, HelpMessage = "Finished script")]
		public string FinishedScript { get; set; }

		/// <summary>
		/// Process
		/// </summary>
		protected override void ProcessRecord()
		{
			base.ProcessRecord();

			int wfid = Connection.IXConnection.Ix.startAdHocWorkFlow(
						Name,
						ObjectId,
						UserIDList,
						NodeName,
						ForValidation,
						SerialWorkflow,
						CancelUserId,
						CancelMessage,
						FinishedUserId,
						FinishedMessage,
						FinishedScript
				);

			WriteObject(wfid);
		}
	}
}
