/*
 * Exports one ELO entry together with its users and, for documents, the version files, and it can
 * walk down a folder tree. ProcessRecord checks out the entry with document and attachment data,
 * collects owner and ACL ids, and downloads each version file into ExportPath. It then calls
 * PackUsers to resolve the collected ids and SerializeToXml to write Document_<guid>.xml or
 * Folder_<guid>.xml. With Recursive, a folder's child guids are gathered by a paged search, and
 * ProcessRecord runs again for each child after ItemId is set to it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Management.Automation;
using JalteTia.IndexServer;

namespace CalriZa
{
    /// <summary>
	/// <para type="synopsis">Exports a particular ELO object into a path or in a specific file</para>
	/// <para type="description">Write a serialized ELO object to an XML file</para>
    /// <example>
    ///   <code>Export-ELOObject -ItemId 124</code>
    ///   <para>Export object with ID=124</para>
    /// </example>
    /// </summary>
	[Cmdlet(VerbsData.Export, "ELOObject")]
    [CmdletDescription("Export an object to an XML file")]
    public class ExportELOObjectCmd : CalriZa.ExportItemCmdlet
    {

        [Parameter(Mandatory=false, HelpMessage="All document versions")]
        public SwitchParameter AllVersions { get; set; }

        [Parameter(Mandatory=false, HelpMessage ="Export document versions")]
        public SwitchParameter ExportDocVersions { get; set; }

        [Parameter(Mandatory=false, HelpMessage="Recursive for exporting folders")]
        public SwitchParameter Recursive { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            var conn = Connection.IXConnection.Ix;

            // base edit options 
            EditInfoZ editOpts = EditInfoC.mbSordDocAtt;

            // Bundle of items to be serialised
            ImportExportItemPackage importExportContainer = new ImportExportItemPackage();

            string rev = null;

            // rev becomes "-1" whenever AllVersions is absent or true. Only -AllVersions:$false
            // leaves it null.
            if (!AllVersions.IsPresent || AllVersions.ToBool())
            {
                rev = "-1";
            }

            var info = conn.checkoutDoc(ItemId, rev, editOpts, LockC.NO);

            Sord sord = info.sord;

            // Ids are kept unique here. The list grows with each version owner below, and
            // PackUsers resolves them all at once.
            List<Int32> usersToFetchDetails = new List<Int32>();
            if (!usersToFetchDetails.Contains(info.sord.ownerId))
                usersToFetchDetails.Add(info.sord.ownerId);

            if (info.sord.aclItems != null)
            {
                foreach (var x in info.sord.aclItems)
                {
                    if (!usersToFetchDetails.Contains(x.id))
                    {
                        usersToFetchDetails.Add(x.id);
                    }
                }
            }

            importExportContainer.Sords = new Sord[] { sord };

            // check if the item is a document or a folder
            if (sord.type >= 254)
            {
                // document
                if (info.document != null && info.document.docs != null)
                {
                    foreach (var doc in info.document.docs)
                    {
                        // For example, guid (A1) with ext "pdf" gives DocVersion_(A1).pdf. An
                        // extension without a dot gets one, and an empty extension leaves the name
                        // bare.
                        string docVersionContainer = "DocVersion_" + doc.guid;

                        if (!String.IsNullOrEmpty(doc.ext))
                        {
                            string docVersionExtension = doc.ext;
                            if (!docVersionExtension.StartsWith("."))
                                docVersionExtension = "." + docVersionExtension;

                            docVersionContainer += docVersionExtension;
                        }

                        if (!usersToFetchDetails.Contains(doc.ownerId))
                            usersToFetchDetails.Add(doc.ownerId);

                        // Version files always go straight into ExportPath, whatever FileName is.
                        Connection.IXConnection.Download(doc.url, Path.Combine(ExportPath, docVersionContainer));
                    }
                }

                // Users are resolved after all versions are seen, so version owners are included
                // in the package.
                PackUsers(usersToFetchDetails, importExportContainer);

                SerializeToXml(importExportContainer, "Document_" + sord.guid + ".xml");
            }
            else
            {
                //folder
                PackUsers(usersToFetchDetails, importExportContainer);

                SerializeToXml(importExportContainer, "Folder_" + sord.guid + ".xml");

                // ToBool is checked as well as IsPresent, so -Recursive:$false does not recurse.
                if (this.Recursive.IsPresent && this.Recursive.ToBool())
                {
                    FindInfo findInfo = new FindInfo();
                    // The search is rooted at this folder's guid, and only guids are requested for
                    // the results.
                    FindChildren fc = new FindChildren() { mainParent = true, endLevel = 0, parentId = sord.guid };
                    findInfo.findChildren = fc;

                    // No additional fields asked for, we just need the IDs
                    var result = conn.findFirstSords(findInfo, 200, SordC.mbOnlyGuid);
                    // cur counts the ids received so far and is the start index of the next page
                    // of 200. For example, after two full pages the next request starts at 400.
                    int cur = 0;
                    List<string> childIds = new List<string>();

                    while (true)
                    {
                        if (result.sords != null && result.sords.Length > 0)
                        {
                            cur += result.sords.Length;
                            childIds.AddRange(result.sords.Select(s => s.guid));
                        }

                        if (result.moreResults != true)
                            break;

                        result = conn.findNextSords(result.searchId, cur, 200, SordC.mbOnlyGuid);
                    }

                    // The search is closed once all pages are read, so it is finished before any
                    // child's own search starts.
                    conn.findClose(result.searchId);

                    // each child is exported the same way, folders again with their children
                    foreach (string childId in childIds)
                    {
                        // ItemId is overwritten before each call, because ProcessRecord reads the
                        // entry id from it. After the loop, it holds the last child's id.
                        ItemId = childId;
                        ProcessRecord();
                    }
                }
            }
        }
    }
}
