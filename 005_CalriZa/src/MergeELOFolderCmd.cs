/*
 * Merges one folder into another by moving its children: entries with type 254 or higher are moved
 * at once, and lower types are treated as subfolders. A subfolder is moved whole when the target
 * has no child of the same name; otherwise its contents are merged into that existing folder by
 * recursion.
 */
using JalteTia;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using System.Collections.Generic;
using System.Management.Automation;


namespace CalriZa
{
    [Cmdlet(VerbsData.Merge, "ELOFolder")]
    [CmdletDescription("Merges one folder into another")]
    public class MergeELOFolderCmd : IXCmdlet
    {
        #region Parameters

        [Parameter(Mandatory = true, HelpMessage = "Source folder id")]
        public string SourceFolderID { get; set; }

        [Parameter(Mandatory = true, HelpMessage = "Target folder id")]
        public string TargetFolderID { get; set; }

        #endregion

        protected void MergeFoldersInternal(string sourceFolderId, string destFolderId, PELRIRIOWrapper ixWrapper)
        {
            var findInfo = new IndexServer.FindInfo();
            var findChildren = new IndexServer.FindChildren();
            findChildren.mainParent = true;
            findChildren.parentId = sourceFolderId;
            findInfo.findChildren = findChildren;

            var folders = new Dictionary<string, string>();

            // Results come in pages of 200, with total as the next start index. For 450 children
            // the search reads 200, then 200 starting at 200, then 50 starting at 400, and stops
            // when moreResults is false.
            int maxResults = 200;
            var findResult = Connection.IXConnection.Ix.findFirstSords(findInfo, maxResults, IndexServer.SordC.mbLean);
            int total = 0;

            try
            {
            while (true)
            {
                if (findResult.sords != null && findResult.sords.Length > 0)
                {
                    foreach (var sord in findResult.sords)
                    {
                        if (sord.type >= 254)
                        {
                            ixWrapper.MoveObject(sord.guid, destFolderId);
                        }
                        else
                        {
                            // Subfolders are only collected here and are handled after the search
                            // is closed; a repeated guid would make Dictionary.Add throw.
                            folders.Add(sord.guid, sord.name);
                        }
                    }

                    total += findResult.sords.Length;
                }

                if (!findResult.moreResults)
                    break;

                findResult = Connection.IXConnection.Ix.findNextSords(findResult.searchId, total, maxResults, IndexServer.SordC.mbLean);
            }
            }
            finally
            {
                // The search handle is released even when a move throws partway through a page.
                Connection.IXConnection.Ix.findClose(findResult.searchId);
            }

            if (folders.Count > 0)
            {
                foreach (var folder in folders)
                {
                    // Check if folder exists at target location
                    var path = ixWrapper.LookupRepositoryPath("¶" + folder.Value, "¶", false, null, null, destFolderId);
                    // The lookup asks for a path made of the folder name below destFolderId. An
                    // empty answer means no such child exists there; otherwise the returned value
                    // becomes the destination of the nested merge.
                    if (string.IsNullOrEmpty(path))
                    {
                        ixWrapper.MoveObject(folder.Key, destFolderId);
                    }
                    else
                    {
                        MergeFoldersInternal(folder.Key, path, ixWrapper);
                    }
                }

            }
        }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            using (var wrapper = new Belveza.Runtime.Wrappers.ELOIndexServerBS.PELRIRIOWrapper(Connection.IXConnection.Ix))
            {
                MergeFoldersInternal(SourceFolderID, TargetFolderID, wrapper);
            }
        }
    }
}
