/*
 * Runs an aspect search against one document mask, adding each entry of the Filters hashtable as a
 * filter and writing each object returned by the search's Find call to the pipeline, one by one.
 * The connection wrapper comes from the IXWrapper parameter or, when that is absent, from the
 * shared Connection.
 */
using JalteTia.IndexServer;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using System;
using System.Collections;
using System.Management.Automation;
using static Belveza.Runtime.Wrappers.ELOIndexServerBS.ELOSordAspectSearch;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Search, "ELOAspectObjects")]
    [OutputType(typeof(ELORepositoryNode))]
    public class SearchELOAspectObjectsCmd : IXCmdlet
    {
        [Parameter(Mandatory = true)]
        public Hashtable Filters { get; set; }

        [Parameter(Mandatory = true)]
        public string DocMask { get; set; }

        [Parameter]
        public PELRIRIOWrapper IXWrapper { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // The fallback is stored back into the property, so later pipeline records in the same
            // run reuse this wrapper.
            if (IXWrapper == null)
                IXWrapper = Connection.IXWrapper;

            var search = new ELOSordAspectSearch(IXWrapper, DocMask);
            foreach (DictionaryEntry f in Filters)
            {
                // Keys are turned into strings, while values reach AddFilter unchanged, with
                // whatever type the caller put into the hashtable.
                search.AddFilter(Convert.ToString(f.Key), f.Value);
            }

            var foundNodes = search.Find(20);
            foreach (var n in foundNodes)
            {
                WriteObject(n);
            }
        }
    }
}
