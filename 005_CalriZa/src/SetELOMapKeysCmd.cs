using System;
using System.Management.Automation;
using System.Xml.Linq;
using CalriZa;
using Extensions = CalriZa.Extensions;

namespace CalriZa
{
    /// <summary>
    /// Sets ELO index data mask
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "ELOMapKeys")]
    public class SetELOMapKeysCmd : IXCmdlet
    {
        /// <summary>
        /// Define key names (i.e. index fields) to set
        /// </summary>
        [Parameter(Mandatory = true, HelpMessage = "Parameter names to be set", ParameterSetName = "ThroughArray")]
        public string[] KeyNames { get; set; }

        /// <summary>
        /// Define key values to set
        /// </summary>
        [Parameter(Mandatory = true, HelpMessage = "Parameter values to set", ParameterSetName = "ThroughArray")]
        public object[] KeyValues { get; set; }

        /// <summary>
        /// Using KeyName/KeyValue table collections insted of two arrays KeyNames and KeyValues
        /// </summary>
        [Parameter(Mandatory = true, HelpMessage = "Hashtable containing the keys/values", ParameterSetName = "ThroughHashtable")]
        public System.Collections.Hashtable KeyTable { get; set; }

        /// <summary>
        /// Define domain name for the map (can be on of objekte(objects), workflow or elodmopt/eloixopt/...)
        /// Optional if DomainKnown specified
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Domain name for the map (objekte, workflow)")]
        public string DomainName { get; set; }

        /// <summary>
        /// Target ID of the map
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Target id of the map")]
        [Alias("ObjectId")]
        public string TargetId { get; set; }

        /// <summary>
        /// Use a known domain that is well-known by PelriRio
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Well known domain")]
        public WellKnownMapDomains? KnownDomain { get; set; }

        /// <summary>
        /// Create domain if not existing
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Create domain if not existing")]
        public SwitchParameter CreateDomain { get; set; }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        SwitchParameter bp = new SwitchParameter();

        /// <summary>
        /// Force as BLOB
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Force string to be BLOB")]
        public SwitchParameter ForceBLOB { get => bp; set => bp = value; }
        

        /// <summary>
        /// Process record
        /// </summary>
        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            bool forceBlob = ForceBLOB.ToBool();

            if (String.IsNullOrEmpty(DomainName))
            {
                if (KnownDomain.HasValue)
                {
                    switch (KnownDomain.Value)
                    {
                        case WellKnownMapDomains.DMOptions: DomainName = "elodmopt"; break;
                        case WellKnownMapDomains.IXOptions: DomainName = "eloixopt"; break;
                        case WellKnownMapDomains.FTOptions: DomainName = "eloftopt"; break;
                        case WellKnownMapDomains.WorkflowActive: DomainName = "wfactive"; break;
                        case WellKnownMapDomains.WorkflowFinished: DomainName = "wffinished"; break;
                        case WellKnownMapDomains.Object: DomainName = "objekte"; break;
                        case WellKnownMapDomains.ALOptions: DomainName = "eloalopt"; break;
                        case WellKnownMapDomains.XCOptions: DomainName = "de.elo.xc.ELOXC"; break;
                    }
                }
                else
                {
                    throw new Exception("DomainName must not be empty or a KnownDomain has to be specified");
                }
            }

            using (var ixw = new Belveza.Runtime.Wrappers.ELOIndexServerBS.PELRIRIOWrapper(Connection.IXConnection.Ix))
            {
                if (KeyTable != null && KeyTable.Count > 0)
                {
                    WriteVerbose("Building values from key table");

                    var kns = new System.Collections.Generic.List<string>();
                    var kvs = new System.Collections.Generic.List<object>();

                    foreach (System.Collections.DictionaryEntry v in KeyTable)
                    {
                        kns.Add(v.Key.ToString());
                        kvs.Add(v.Value);
                    }

                    KeyNames = kns.ToArray();
                    KeyValues = kvs.ToArray();
                }

                ixw.SetMapKeys(DomainName, TargetId, KeyNames, KeyValues, forceBlob, CreateDomain.ToBool());
            }
        }
    }
}
