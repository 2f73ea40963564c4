/*
 * Writes document masks to files: either the single mask named by ItemId or every mask the server
 * lists. With no ItemId, it asks createSord for a new entry template and reads its maskNames to
 * learn each mask id, then checks out each mask with all members. Each mask is written through
 * SerializeToFile, so the file name's extension decides between JSON and XML. The file times are
 * then set from the mask's timestamp.
 */
using System;
using System.IO;
using System.Management.Automation;
using JalteTia.IndexServer;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;

namespace CalriZa
{
    /// <summary>
	/// <para type="synopsis">Exports a document mask into a path or in a specific file</para>
	/// <para type="description">Write an document mask object to an XML file</para>
    /// <example>
    ///   <code>Export-ELODocMask -ItemId 43</code>
    ///   <para>Export document mask with ID=43</para>
    /// </example>
    /// </summary>
	[Cmdlet(VerbsData.Export, "ELODocMask")]
    [CmdletDescription("Export a document mask to a path")]
    public class ExportELODocMaskCmd : ExportItemCmdlet
    {
        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            var conn = this.Connection.IXConnection;

            var maskInfos = new System.Collections.Generic.List<DocMask>();

            if (!String.IsNullOrEmpty(ItemId))
            {
                var docMask = conn.Ix.checkoutDocMask(ItemId, DocMaskC.mbAll, LockC.NO);
                maskInfos.Add(docMask);
            }
            else
            {
                // export all doc masks

                var info = conn.Ix.createSord("0", null, new EditInfoZ(1L, new SordZ(0L)));

                // maskName.guid is passed as the mask id for each entry of the template's list.
                foreach (var maskName in info.maskNames)
                {
                    var docMask = conn.Ix.checkoutDocMask(maskName.guid, DocMaskC.mbAll, LockC.NO);

                    maskInfos.Add(docMask);
                }
            }

            foreach (var maskInfo in maskInfos)
            {
                // When FileName is set, every mask is written to that one path. Otherwise the name
                // is ExportPath plus the NamingProperty value, which defaults to id, plus .json or
                // .xml.
                var fileName = FileName;

                if (String.IsNullOrEmpty(fileName))
                {
                    fileName = Path.Combine(ExportPath, this.EvalNamingProperty(maskInfo)) + GetExtension();
                }

                this.SerializeToFile(maskInfo, fileName);

                // Both the last-write and creation times follow TStamp, and masks without one keep
                // the time of writing.
                if (!String.IsNullOrEmpty(maskInfo.TStamp))
                {
                    ELOTimestamp ts = new ELOTimestamp(maskInfo.TStamp);
                    File.SetLastWriteTime(fileName, ts.Date);
                    File.SetCreationTime(fileName, ts.Date);
                }
            }

            return;
        }
    }
}
