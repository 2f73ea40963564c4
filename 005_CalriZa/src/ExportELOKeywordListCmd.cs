/*
 * Exports keyword lists as XML files under ExportPath, each named after its list id. ItemId
 * narrows the checkout to one list, and otherwise checkoutKeywords with null ids returns all of
 * them. Each entry is checked out as a full KeywordList, copied into a bare Keyword holding only
 * the id and children, and written with ELOKeywordXML.Export. A failure on one list writes a
 * warning, and the loop goes on to the next.
 */
using System;
using System.IO;
using System.Management.Automation;
using JalteTia.IndexServer;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;

namespace CalriZa
{
    /// <summary>
	/// <para type="synopsis">Exports keywording list(s) into a path</para>
	/// <para type="description">Write keywording lists to an XML file</para>
    /// <example>
    ///   <code>Export-ELOKeywordList -ExportPath "C:\Temp"</code>
    ///   <para>Export all keywording lists to folder C:\Temp</para>
    /// </example>
    /// </summary>
	[Cmdlet(VerbsData.Export, "ELOKeywordList")]
    [CmdletDescription("Export keywording lists to a path")]
    public class ExportELOKeywordListCmd : ExportItemCmdlet
    {
        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            string path = this.ExportPath;
            Keyword[] keywordings = null;

            var conn = this.Connection.IXConnection;

            if (!String.IsNullOrEmpty(ItemId))
            {
                // Only one keywording list export requested
                keywordings = conn.Ix.checkoutKeywords(new string[] { ItemId }, KeywordC.mbEdit, -1, LockC.NO);
            }
            else
            {
                // Get a list of keywordings
                keywordings = conn.Ix.checkoutKeywords(null, KeywordC.mbEdit, -1, LockC.NO);
            }

            foreach (var keywording in keywordings)
            {
                // The list with id USERLIST, compared without case, is never exported.
                if (String.Compare(keywording.id, "USERLIST", true) == 0)
                    continue;

                try
                {
                    KeywordList list = conn.Ix.checkoutKeywordList(keywording.id, KeywordC.mbEdit, -1, LockC.NO);

                    // FileName, NamingProperty and Json are not consulted here, and the name is
                    // always <id>.xml.
                    string fileName = Path.Combine(path, list.id + ".xml");


                   // Only the id and children reach the file, and the list's other fields are
                   // dropped.
                   Keyword transferKeyword = new Keyword() { id = list.id };
                   transferKeyword.children = list.children;

                   ELOKeywordXML.Export(fileName, transferKeyword);

                    // File times are set only when the list carries a timestamp.
                    if (!String.IsNullOrEmpty(list.tStamp))
                    {
                        ELOTimestamp ts = new ELOTimestamp(list.tStamp);
                        File.SetLastWriteTime(fileName, ts.Date);
                        File.SetCreationTime(fileName, ts.Date);
                    }
                }
                catch (Exception)
                {
                    WriteWarning("Error exporting keywording list " + keywording.id);
                    continue;
                }
            }

            return;
        }
    }
}
