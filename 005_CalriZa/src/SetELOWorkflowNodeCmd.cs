/*
 * Edits one node of an ELO workflow diagram on the Index Server, optionally creating it, and
 * writes the resulting node to the pipeline. The diagram is checked out with a lock, the node is
 * looked up by numeric id or by name, and each supplied parameter overwrites the matching node
 * field. The whole diagram is then checked back in. If anything fails after checkout, it is
 * checked in with only the lock member selected and the exception is rethrown. Node properties are
 * held as a JSON string, which can be set verbatim, replaced from a hash table, or merged with the
 * existing values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Management.Automation;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using JalteTia.IndexServer;
using Newtonsoft.Json;
using System.Linq;


namespace CalriZa
{
    /// <summary>
    /// Creates or sets a workflow node. Returns the updated node.
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "ELOWorkflowNode")]
	public class SetELOWorkflowNodeCmd :IXCmdlet
	{
        /// <summary>
        /// Properties starts as an empty table, so the Count check later skips it when it is not
        /// bound. Merging is the default; a bound MergeProperties $false replaces the existing
        /// properties instead.
        /// </summary>
        public SetELOWorkflowNodeCmd()
        {
            Properties = new Hashtable();
            MergeProperties = true;
        }

        /// <summary>Workflow node attribute</summary>
        [Parameter(Mandatory=false,HelpMessage="Set comment for the workflow node")]
        public string Comment { get; set; }

        /// <summary>id for the workflow</summary>
        [Parameter(Mandatory = true, HelpMessage = "Workflow id")]
        public string FlowId { get; set; }

        /// <summary>Icon id attribute</summary>
        [Parameter(Mandatory=true,HelpMessage="Icon id for the workflow node")]
        public string IconId { get; set; }

        /// <summary>Label attribute</summary>
        [Parameter(Mandatory=false,HelpMessage="Label for the node")]
        public string Label { get; set; }

        /// <summary>Translation key for the nodes label</summary>
        [Parameter(Mandatory=false,HelpMessage="Label translation key for the node")]
        public string LabelTranslationKey { get; set; }

        /// <summary>Id of node to be set</summary>
        [Parameter(Mandatory=true,HelpMessage="Node id")]
        public string NodeId { get; set; }

        /// <summary>Name attribute</summary>
        [Parameter(Mandatory = false, HelpMessage = "Reset the node name to this value")]
        public string Name { get; set; }

        /// <summary>
        /// Name translation key
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Name translation key")]
        public string NameTranslationKey { get; set; }

        /// <summary>Script to be executed on node exit</summary>
        [Parameter(Mandatory = false, HelpMessage = "end script for the workflow node")]       
        public string EndScript { get; set; }

        /// <summary>Script to be executed on node entry</summary>
        [Parameter(Mandatory=false,HelpMessage="start script for the workflow node")]
        public string StartScript { get; set; }

        /// <summary>Type of node</summary>
        [Parameter(Mandatory=false,HelpMessage="Node type for new nodes")]
        public WorkflowNodeType NodeType { get; set; } = WorkflowNodeType.DEFAULT_ACTION;

        /// <summary>Properties to be set with name value pairs</summary>
        [Parameter(Mandatory = false, HelpMessage = "Properties to set through hash table. Combine with MergeProperties to merge with existing properties.")]
        public Hashtable Properties { get; set; }

        /// <summary>Merge properties with existing node properties or replace?</summary>
        [Parameter(Mandatory = false, HelpMessage = "Merge with existing properties (overwrite with new values, keep additional existing values)")]
        public bool MergeProperties { get; set; }

        /// <summary>Position param</summary>
        [Parameter(Mandatory=false,HelpMessage="New x position if specified")]
        public int? PosX { get; set; }

        /// <summary>Position param</summary>
        [Parameter(Mandatory = false, HelpMessage = "New y position if specified")]
        public int? PosY { get; set; }

        /// <summary>
        /// Store properties as string, that is no json converting
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "All properties as string (cannot be combined with merge)")]
        public string PropertiesAsString { get; set; }

        /// <summary>
        /// Configure return value
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "All properties as string (cannot be combined with merge)")]
        public string ReturnValue { get; set; }

        /// <summary>user id</summary>
        [Parameter(Mandatory=false,HelpMessage="User id")]
        public string UserId { get; set; }

        /// <summary>the workflow type as a constant from WFTypeC. Default active</summary>
        [Parameter(Mandatory = false, HelpMessage = "Workflow type (ACTIVE|TEMPLATE|FINISHED)")]
        public string WorkflowType { get; set; }

        /// <summary>
        /// Activate this parameter to create a new node if not present
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Parameter for new nodes")]
        public SwitchParameter NewNode { get; set; }
        /// <summary>
        /// Yes no condition for the node
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Yes/no condition for decision node")]
        public string YesNoCondition { get; set; }

		protected override void ProcessRecord()
		{
            base.ProcessRecord();

            // Without WorkflowType the active workflow is edited. A given name is matched
            // case-insensitively against the public static fields of WFTypeC, so "template"
            // selects WFTypeC.TEMPLATE. An unknown name throws before anything is checked out.
            WFTypeZ wfType = WFTypeC.ACTIVE;
            
            if (!string.IsNullOrEmpty(WorkflowType))
            {
                System.Reflection.FieldInfo fi = typeof(WFTypeC).GetField(WorkflowType, System.Reflection.BindingFlags.Static|System.Reflection.BindingFlags.Public|System.Reflection.BindingFlags.IgnoreCase);
                if (fi != null)
                {
                    wfType = (WFTypeZ)fi.GetValue(null);
                }
                else
                {
                    throw new Exception("Invalid workflow type " + WorkflowType);
                }
            }

            // This checkout sits outside the try, so a failed checkout leaves nothing to check
            // back in.
            WFDiagram wfDiag = Connection.IXConnection.Ix.checkoutWorkFlow(FlowId, wfType, WFDiagramC.mbAll, LockC.YES);

            WFNode wfNode = null;

            try
            {
            int nodeId = -1;
            // NodeId "5" searches for id 5 only. A value that is not an integer, such as
            // "Approve", leaves -1 and searches by exact, case-sensitive name.
            if (!int.TryParse(NodeId, out nodeId))
            {
                // No id is specified, so we use name
                nodeId = -1;
            }

            foreach (WFNode wn in wfDiag.nodes)
            {
                if (wn.id == nodeId || (nodeId==-1 && wn.name == NodeId))
                {
                    wfNode = wn;
                    break;
                }
            }


            if (wfNode == null)
            {
                if (NewNode.ToBool())
                {
                    WriteVerbose("Creating new node in the workflow of type ("+NodeType.ToString()+")");
                    wfNode = new WFNode();
                    wfNode.name = "New Node from powershell";
                    // The new id is one more than the highest existing id; for example, ids 0, 3
                    // and 7 give 8. Max throws on a diagram with no nodes, and the catch below
                    // handles that like any other failure.
                    wfNode.id = wfDiag.nodes.Max(i => i.id)+1;
                    wfNode.type = (int)NodeType;

                    // The nodes array is rebuilt with the new node appended, since an array cannot
                    // grow in place.
                    List<WFNode> nodes = new List<WFNode>();
                    nodes.AddRange(wfDiag.nodes);
                    nodes.Add(wfNode);
                    wfDiag.nodes = nodes.ToArray();
                }
                else
                {
                    throw new Exception("Cannot find node " + NodeId);
                }
            }

            // PropertiesAsString takes priority over Properties and is stored without JSON
            // conversion or merging. If neither is given, the node's properties are left
            // unchanged.
            if (!string.IsNullOrEmpty(PropertiesAsString))
            {
                wfNode.properties = PropertiesAsString;
            }
            else if (Properties.Count > 0)
            {
                Hashtable properties = Properties;

                // Merge example: existing {"a":1,"b":2} with Properties @{b=3;c=4} becomes
                // {"a":1,"b":3,"c":4}. Without merge, or when the node has no properties yet, the
                // hash table alone is serialized.
                if (!string.IsNullOrEmpty(wfNode.properties) && MergeProperties)
                {
                    Hashtable newProps = (Hashtable)JsonConvert.DeserializeObject(wfNode.properties, typeof(Hashtable));
                    foreach (DictionaryEntry dictionaryEntry in properties)
                    {
                        if (newProps.ContainsKey(dictionaryEntry.Key)) newProps[dictionaryEntry.Key] = dictionaryEntry.Value;
                        else newProps.Add(dictionaryEntry.Key, dictionaryEntry.Value);
                    }
                    properties = newProps;
                }
                string strJson = (string)JsonConvert.SerializeObject(properties);
                wfNode.properties = strJson;
            }

            // An empty string counts as not given for every text field, so these parameters can
            // set values but never clear them.
            if (!string.IsNullOrEmpty(Name)) wfNode.name = Name;

            if (!string.IsNullOrEmpty(NameTranslationKey)) wfNode.nameTranslationKey = NameTranslationKey;
            
            if (!string.IsNullOrEmpty(Comment)) wfNode.comment = Comment;

            if (PosX.HasValue) wfNode.posX = PosX.Value;
            if (PosY.HasValue) wfNode.posY = PosY.Value;

            if (!string.IsNullOrEmpty(YesNoCondition)) wfNode.yesNoCondition = YesNoCondition;

            if (!string.IsNullOrEmpty(Label)) wfNode.label = Label;
            if (!string.IsNullOrEmpty(LabelTranslationKey)) wfNode.labelTranslationKey = LabelTranslationKey;
            if (!string.IsNullOrEmpty(EndScript)) wfNode.onExit = EndScript;
            if (!string.IsNullOrEmpty(StartScript)) wfNode.onEnter = StartScript;
            if (!string.IsNullOrEmpty(IconId)) wfNode.iconId = IconId;
            if (!string.IsNullOrEmpty(ReturnValue))
            {
                wfNode.returnValue = ReturnValue;
            }

            // Checks in all diagram members, including the changes made above.
            Connection.IXConnection.Ix.checkinWorkFlow(wfDiag, WFDiagramC.mbAll, LockC.YES);
            }
            catch
            {
                // Checks the diagram in again with only the lock member selected, then rethrows so
                // the cmdlet reports the original error.
                Connection.IXConnection.Ix.checkinWorkFlow(wfDiag, WFDiagramC.mbOnlyLock, LockC.YES);
                throw;
            }
            // Reached only after a successful check-in; writes the locally modified node object.
            WriteObject(wfNode);
		}
	}
}
