/*
 * Walks the folder tree below StartID depth-first and deletes every folder that has no children at
 * all, or only reports it with SimulateOnly. ProcessFolder pages through a folder's structure
 * children and splits them into empty and non-empty. It deletes the empty ones, recurses into the
 * rest, and finally rechecks the folder itself, which may have become empty. The start folder
 * itself is never deleted.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using JalteTia.IndexServer;

namespace CalriZa
{
    [Cmdlet("Delete", "ELOEmptyFolders" )]
    public class DeleteELOEmptyFoldersCmd:IXCmdlet
    {

        [Parameter(Mandatory = true)]
        public String StartID { get; set; }
        [Parameter(Mandatory = false)]
        public SwitchParameter IgnoreChildCount { get; set; } 
        [Parameter(Mandatory = false)]
        public SwitchParameter SimulateOnly { get; set; } 

        private void deleteFolderOrSimulate(String deleteFolderId, String parentFolderId, String folderName)
        {
            DeleteOptions del = new DeleteOptions();
            // The server is told to refuse the delete if the folder gained children in the
            // meantime. A refusal only produces a warning.
            del.folderMustBeEmpty = true;
            bool ok = (SimulateOnly.IsPresent && SimulateOnly.ToBool());
            LockZ lockMode = LockC.NO;
            if (!ok)
            {
                WriteObject(String.Format("Deleting object {0} ({1})...", deleteFolderId, folderName));
                if (!Connection.IXConnection.Ix.deleteSord(parentFolderId, deleteFolderId, lockMode, del))
                {
                    WriteWarning("Unable to delete folder: " + deleteFolderId);
                }
            }
            else
            {
                WriteObject(String.Format("Simulating object deletion {0} ({1})...", deleteFolderId, folderName));
            }
        }

        private Boolean isFolderEmpty(String folderId)
        {
            // Asks for at most one child of any type, documents included, so a folder holding only
            // documents is not empty.
            Boolean empty = false;
            var fChildren = new FindChildren();
            var fInfo = new FindInfo();
            fChildren.mainParent = false;
            fChildren.parentId = folderId;
            fInfo.findChildren = fChildren;

            FindResult fr = Connection.IXConnection.Ix.findFirstSords(fInfo, 1, SordC.mbOnlyId);
            if (fr.ids == null || fr.ids.Length == 0)
            {
                empty = true;
            }
            // The search is closed on both outcomes to free it on the server.
            Connection.IXConnection.Ix.findClose(fr.searchId);
            return empty;
        }


        protected void ProcessFolder(String folderId, String parentFolderId, String folderName)
        {


            FindChildren fChildren = new FindChildren();
            FindInfo fInfo = new FindInfo();
            FindByType fByType = new FindByType();
            // With IgnoreChildCount every folder is checked by a search instead of trusting its
            // childCount value.
            bool ignoreChildCount = IgnoreChildCount.IsPresent && IgnoreChildCount.ToBool() ? true : false;
            fChildren.mainParent = true;
            fChildren.parentId = folderId;
            fByType.typeStructures = true;
            fInfo.findChildren = fChildren;
            fInfo.findByType = fByType;

            // Searches only structure elements under the folder, 200 per page.
            SordZ sz = new SordZ(4194339L);
            FindResult fr = Connection.IXConnection.Ix.
                findFirstSords(fInfo, 200, sz);

            List<Sord> folders = new List<Sord>();
            List<Sord> emptyFolders = new List<Sord>();
            try
            {
                int offset = 0;
                while (true)
                {
                    if (fr.sords != null)
                    {
                        foreach (Sord s in fr.sords)
                        {
                            Boolean isEmpty = false;
                            // Folders that report children are taken as non-empty without a
                            // further search.
                            if (ignoreChildCount || s.childCount == 0)
                            {

                                isEmpty = isFolderEmpty(s.guid);
                            }
                            if (!isEmpty)
                                folders.Add(s);
                            else
                                emptyFolders.Add(s);
                        }
                        // The offset counts all sords read so far and tells findNextSords where
                        // the next page starts.
                        offset += fr.sords.Length;
                    }
                    if (!fr.moreResults)
                        break;
                    fr = Connection.IXConnection.Ix.
                        findNextSords(fr.searchId, offset, 200, sz);
                }
            }
            finally
            {
                if (fr != null)
                {
                    Connection.IXConnection.Ix.findClose(fr.searchId);
                }
            }

            // Deletions run only after the search is closed, so the listing is not changed while
            // it is being paged.
            foreach (Sord s in emptyFolders)
            {
                String fid = s.guid;
                deleteFolderOrSimulate(fid, folderId, s.name);
            }
            foreach (Sord s in folders)
            {
                ProcessFolder(s.guid, folderId, s.name);
            }
            // Only nested calls carry a parent id. The call from ProcessRecord passes null, which
            // keeps StartID itself.
            if (!String.IsNullOrEmpty(parentFolderId))
            {
                // Rechecked after the recursion because deleting its subfolders may have left this
                // folder empty.
                if (isFolderEmpty(folderId))
                {
                    deleteFolderOrSimulate(folderId, parentFolderId, folderName);
                }
            }
        }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            ProcessFolder(StartID, null, null);

        }
    }
}
