/*
 * Evaluates a PowerShell filter script block against one repository node and writes the FilterMode
 * returned by Tools.RepNodeFilterFunction. The node comes directly from RepNode or is read by
 * ObjectID, with file path, base data and aspects included. That read goes over a wrapper created
 * for this call and disposed in the finally block.
 */
using System.Management.Automation;
using IXSC = JalteTia.IndexServer;
using JalteTia.IndexServer;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using System.Linq.Expressions;
using System.Collections.Concurrent;

namespace CalriZa
{
    [Cmdlet(VerbsDiagnostic.Test, "ELOExportFilterFunction", DefaultParameterSetName = "ThroughObjectId")]
    [OutputType(typeof(FilterMode))]
    public class TestELOExportFilterFunctionCmd : IXCmdlet
    {
        [Parameter(Mandatory = true, ParameterSetName = "ThroughObjectId")]
        public string ObjectID { get; set; }

        [Parameter(Mandatory = true, ParameterSetName = "ThroughRepNode")]
        public ELORepositoryNode RepNode { get; set; }

        [Parameter(Mandatory = true)]
        public ScriptBlock FilterFunction { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            var node = RepNode;

            PELRIRIOWrapper ixConn = null;
            bool disposeConn = false;

            try
            {
                // In the RepNode parameter set this branch is skipped and no connection is opened.
                if(node == null)
                {
                    if(!string.IsNullOrEmpty(ObjectID))
                    {
                        ixConn = Connection.CreateIXWrapper();
                        node = ixConn.ReadNode(ObjectID,
                            ReadNodeFlags.IncludeFilePath
                            | ReadNodeFlags.IncludeBase
                            | ReadNodeFlags.IncludeAspects);
                        disposeConn = true;
                    }
                }

                var filterMode = Tools.RepNodeFilterFunction(node, FilterFunction);

                WriteObject(filterMode);
            }
            finally
            {
                // Only a wrapper created in this call is disposed, and nothing is disposed when
                // the node was passed in.
                if(disposeConn)
                {
                    ixConn.Dispose();
                    ixConn = null;
                }
            }
        }
    }
}
