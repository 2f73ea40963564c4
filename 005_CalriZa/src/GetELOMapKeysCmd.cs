/*
 * Reads map entries for one object from the index server and writes them either as the MapData
 * returned or as a Hashtable. The domain comes from DomainName, else from KnownDomain translated
 * to a fixed domain string, else it defaults to "objekte". KeyNames is sent with the checkout
 * request. KeyPrefix then filters the entries on the client side.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using JalteTia.IndexServer.plugin;
using JalteTia.IndexServer;

namespace CalriZa
{
    [Cmdlet("Get", "ELOMapKeys")]
    [OutputType(typeof(Hashtable), ParameterSetName = new String[] { "AsHashtable" })]
    public class GetELOMapKeysCmd : IXCmdlet
    {
        [Parameter(Mandatory = false, HelpMessage = "Domain name for the map (objekte, workflow)")]
        public String DomainName { get; set; }
        [Parameter(Mandatory = false, HelpMessage = "Target id of the map")]
        public String TargetId { get; set; }
        [Parameter(Mandatory = false, HelpMessage = "Well known domain")]
        public WellKnownMapDomains? KnownDomain { get; set; }
        [Parameter(Mandatory = false, HelpMessage = "Parameter names to be retrieved")]
        public String[] KeyNames { get; set; }
        [Parameter(Mandatory = false, HelpMessage = "Key Prefix to filter the key values")]
        public String KeyPrefix { get; set; }
        [Parameter(Mandatory = false, HelpMessage = "Return map keys as hashtable", ParameterSetName = "AsHashTable")]
        public SwitchParameter AsHashtable { get; set; }

        public SwitchParameter AsStringArray { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            // An explicit DomainName is always used as given; KnownDomain is consulted only when
            // it is null or empty.
            if (String.IsNullOrEmpty(DomainName))
            {
                if (KnownDomain != null)
                {
                    // Each known domain maps to a fixed server domain name; for example,
                    // WorkflowActive becomes "wfactive".
                    switch (KnownDomain.Value)
                    {
                        case WellKnownMapDomains.XCOptions:
                            DomainName = "de.elo.xc.ELOXC";
                            break;
                        case WellKnownMapDomains.ALOptions:
                            DomainName = "eloalopt";
                            break;
                        case WellKnownMapDomains.DMOptions:
                            DomainName = "elodmopt";
                            break;
                        case WellKnownMapDomains.IXOptions:
                            DomainName = "eloixopt";
                            break;
                        case WellKnownMapDomains.FTOptions:
                            DomainName = "eloftopt";
                            break;
                        case WellKnownMapDomains.WorkflowActive:
                            DomainName = "wfactive";
                            break;
                        case WellKnownMapDomains.WorkflowFinished:
                            DomainName = "wffinished";
                            break;
                        case WellKnownMapDomains.Object:
                            DomainName = "objekte";
                            break;
                    }
                }
                else
                {
                    DomainName = "objekte";
                }
            }

            // All calls that use the wrapper's IndexServer run inside this block, which disposes
            // the wrapper at its end.
            using (PELRIRIOWrapper ixw = new PELRIRIOWrapper(Connection.IXConnection.Ix))
            {
                String objectId = TargetId;
                // TargetId and KeyNames pass to the server unchanged, and locking is off.
                MapData mapData = ixw.IndexServer.checkoutMap(DomainName, objectId, KeyNames, LockC.NO);
                // evaluate prefix
                IEnumerable<KeyValuePair<String, MapValue>> mapItems = mapData.mapItems;
                // StartsWith here is case-sensitive, so prefix "WF_" keeps "WF_STATE" but not
                // "wf_state". The Where filter is lazy and runs again each time mapItems is
                // enumerated.
                if (!String.IsNullOrEmpty(KeyPrefix) && mapItems != null)
                    mapItems = mapItems.Where(i => i.Key.StartsWith(KeyPrefix));

                if (AsStringArray.ToBool())
                {
                }
                else if (AsHashtable.ToBool())
                {
                    Hashtable htable = new Hashtable();
                    if (mapItems != null)
                    {
                        foreach (var item in mapItems)
                        {
                            htable[item.Key] = item.Value;
                        }
                    }
                    if (mapData.mapItems != null)
                    {
                        foreach (var item in mapItems)
                        {
                            object value;
                            MapValue mapVal = item.Value;
                            // A blob entry contributes its data, and any other entry its value.
                            // The entries written here replace those set by the loop above, so the
                            // table ends up holding plain values rather than MapValue objects.
                            if (mapVal.blobValue != null)
                            {
                                value = mapVal.blobValue.data;
                            }
                            else
                            {
                                value = mapVal.value;
                            }
                            htable[item.Key] = value;
                        }
                    }
                    WriteObject(htable);
                }
                else
                {
                    // Without AsHashtable, the MapData from the server is written as is, including
                    // entries that KeyPrefix would have excluded.
                    WriteObject(mapData);
                }
            }
                
        }
    }
}
