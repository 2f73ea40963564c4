/*
 * Starts an ELO workflow for one object from a named template and writes the new workflow id to
 * the pipeline. By default the Index Server's startWorkFlow call does the work. With Compile, the
 * call goes instead to the wrapper's CompileWorkflow, together with the optional expression
 * dictionary.
 */
using System.Collections.Generic;
using System.Management.Automation;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Parsers.Expressions;

namespace CalriZa
{
    /// <summary>
    /// Starts a workflow. Returns a IXWorkflow id.
    /// </summary>
    [Cmdlet(VerbsLifecycle.Start, "ELOWorkflow")]
    [OutputType(typeof(int))]
	public class StartELOWorkflowCmd :IXCmdlet
	{
        [Parameter(Mandatory=true)]
        public string InstanceName
        {
            get { return m_instanceName; }
            set { m_instanceName = value; }
        }
        private string m_instanceName=null;

        [Parameter(Mandatory=true)]
        public string ObjectID
        {
            get { return m_objectID; }
            set { m_objectID = value; }
        }
        private string m_objectID=null;

        [Parameter(Mandatory=true)]
        public string TemplateName
        {
            get { return m_templateName; }
            set { m_templateName = value; }
        }
        private string m_templateName=null;

        [Parameter(Mandatory = false)]
        public SwitchParameter Compile
        {
            get { return m_compile; }
            set { m_compile = value; }
        }
        private SwitchParameter m_compile = new SwitchParameter();

        [Parameter(Mandatory = false, HelpMessage = "The expression dictionary for the compilation")]
        public ExpressionDictionary Dictionary { get; set; }

        protected override void ProcessRecord()
		{ 
			base.ProcessRecord();

            int ret;
            if (Compile.ToBool())
            {
                // The using block disposes the wrapper as soon as the call returns, whether it
                // succeeds or throws.
                using (PELRIRIOWrapper wrp = new PELRIRIOWrapper(Connection.IXConnection.Ix))
                {
                    ret = wrp.CompileWorkflow(ObjectID, TemplateName, InstanceName, Dictionary);
                }
            }
            else
            {
                // The argument order differs from the parameter order: template, then instance
                // name, then object id.
                ret = Connection.IXConnection.Ix.startWorkFlow(TemplateName, InstanceName, ObjectID);
            }
            
			WriteVerbose("Workflow "+TemplateName+" started with id "+ret);
            WriteObject(ret);
		}
	}
}
