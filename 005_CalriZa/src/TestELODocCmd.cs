/*
 * Checks that a document's content can actually be fetched. It checks out the object's document
 * version and downloads the bytes from the version's URL, and it counts a download that does not
 * throw as success. By default the result is a boolean. With ReturnResult it is a DocTestResult
 * that carries the version's MD5, ids and physical path along with the success flag.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Management.Automation;
using System.Net;
using JalteTia.IndexServer;
using CalriZa.Schema;

namespace CalriZa
{
    [Cmdlet(VerbsDiagnostic.Test, "ELODoc", DefaultParameterSetName = "AsBoolean")]
    [OutputType(typeof(bool), ParameterSetName = new[]
    {
        "AsBoolean"
    })]
    [OutputType(typeof(DocTestResult), ParameterSetName = new[]
    {
        "AsResultObject"
    })]
    public class TestELODocCmd : IXCmdlet
    {
        // Both values are OR'ed into the selector's bset: SmallContent uses the first one and
        // PhysicalPath the second.
        private const long DocVersionMember = 36028797018963968L;
        private const long PhysicalPathMember = 72057594037927936L;

        [Parameter(Mandatory = true)]
        public string ObjectID { get; set; }

        [Parameter(Mandatory = false)]
        public SwitchParameter SmallContent { get; set; }

        [Parameter(Mandatory = false, ParameterSetName = "AsResultObject")]
        public SwitchParameter ReturnResult { get; set; }
        
        [Parameter(Mandatory = false)]
        public SwitchParameter PhysicalPath { get; set; }

        [Parameter(Mandatory = false)]
        public SwitchParameter ArcPath { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            object rc = null;
            // SmallContent replaces this default selector with the lean set plus DocVersionMember,
            // and PhysicalPath then adds its bit to whichever selector is in use.
            var z = SordC.mbMinDocVersion;
            if (SmallContent.ToBool())
            {
                z = new SordZ(SordC.mbLean.bset | DocVersionMember);
            }

            if (PhysicalPath.ToBool())
            {
                z.bset |= PhysicalPathMember;
            }

            // Errors from checkoutSord are not caught, so an unknown ObjectID ends this record
            // with an error rather than false.
            var sord = Connection.IXConnection.Ix.checkoutSord(ObjectID, z, LockC.NO);
            if (sord.docVersion != null)
            {
                if (!string.IsNullOrEmpty(sord.docVersion.url))
                {
                    using (WebClient wc = new WebClient())
                    {
                        var result = new DocTestResult();
                        // The metadata is copied before the download, so a failed download still
                        // returns a filled result, just without Success being set.
                        try
                        {
                            result.DocMD5 = sord.docVersion.md5;
                            result.DocID = sord.docVersion.id;
                            result.PathID = sord.docVersion.pathId;
                            result.PhysicalPath = sord.docVersion.physPath;
                            result.ObjectID = sord.id;
                            // The downloaded bytes are discarded, and only whether DownloadData
                            // throws matters.
                            var dwnByte = wc.DownloadData(sord.docVersion.url);
                            result.Success = true;
                        }
                        catch (Exception)
                        {
                            WriteWarning("Cannot download document from URL: " + sord.docVersion.url);
                        }
                        finally
                        {
                            // This runs on success and failure alike, so once a URL was present rc
                            // holds the result object or its flag.
                            if (ReturnResult.ToBool())
                                rc = result;
                            else
                                rc = result.Success;
                        }
                    }
                }
                else
                {
                    WriteVerbose("No document URL present for object " + ObjectID);
                }
            }
            else
            {
                WriteVerbose("No doc version member filled for object " + ObjectID);
            }

            // When there is no version or URL, the boolean mode writes false, while ReturnResult
            // mode writes nothing.
            if (rc == null && !ReturnResult.ToBool())
                rc = false;

            if (rc != null)
                WriteObject(rc);
        }
    }
}
