/*
 * Writes true when the keyword list ItemId can be checked out from the index server in view mode
 * without a lock and returns at least one entry.
 */
using JalteTia.IndexServer;
using System;
using System.Management.Automation;
using Belveza.FileImporter4ELO.Config;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Domains;

namespace CalriZa
{
    [Cmdlet(VerbsDiagnostic.Test, "ELOKeywordList", ConfirmImpact = ConfirmImpact.Medium)]
    [global::System.Management.Automation.OutputType(typeof(bool))]
    public class TestELOKeywordListCmd : IXCmdlet
    {
        [Parameter(Mandatory = true)]
        public string ItemId { get; set; }

        protected override void ProcessRecord()
        {                    
            base.ProcessRecord();

            // Stays false for a null or empty result and for any exception, so an unknown id or a
            // failed call never surfaces as an error.
            bool ret = false;
            try
            {                          
                var kwInfo = Connection.IXConnection.Ix.checkoutKeywords(new string[] { ItemId}, KeywordC.mbView, 1, LockC.NO);
                if (kwInfo != null)
                {
                    if (kwInfo.Length > 0)
                        ret = true;
                }

            }
            catch (Exception) { }

            WriteObject(ret);
        }
    }
}
