/*
 * Moves the children of an ELO folder into year, year/month or year/month/day sub-folders chosen
 * by each document's date. Children are fetched in pages of 200 with findFirstSords/findNextSords,
 * and the search is closed in a finally block. For each child the first non-empty date in
 * DateFieldOrder is parsed, formatted into a ¶-separated path, resolved to a folder under the
 * target (created once and cached per path), and the child is moved there. Children whose dates
 * are missing or unparseable stay where they are.
 */
using JalteTia.IndexServer;
using System;
using System.Collections.Generic;
using System.Management.Automation;

namespace CalriZa
{
    /// <summary>
    /// Splits an ELO folder into sub-folders based
    /// on documents' dates
    /// </summary>
    [Cmdlet(VerbsCommon.Split, "ELOFolder")]
    public class SplitELOFolderCmd : IXCmdlet
    {
        /// <summary>
        /// The folder to split
        /// </summary>
        [Parameter(Mandatory = true, HelpMessage = "Object ID of folder to split")]
        public string ObjectID { get; set; }

        /// <summary>
        /// Maximum results per page
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Max results of folder to enumerate")]
        public int? MaxResults { get; set; }

        /// <summary>
        /// Target folder whereto sub folders are created
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Target object id")]
        public string TargetObjectID { get; set; }

        /// <summary>
        /// The order of the date fields that will be used
        /// to inspect
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Order of the date fields to enumerate")]
        public DateField[] DateFieldOrder { get; set; } = new DateField[]
        {
            DateField.ExternalDate,
            DateField.InsertDate
        };

        /// <summary>
        /// Only include documents and no other
        /// sub folders
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Only include documents")]
        public bool? OnlyDocuments { get; set; } = true;

        /// <summary>
        /// How the sub folder path is built
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Sub folder path")]
        public SplitSubFolderPath SubFolderPath { get; set; } = SplitSubFolderPath.Year;

        /// <summary>
        /// Process it
        /// </summary>
        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            // Without a target the sub-folders are created inside the folder being split.
            if (String.IsNullOrEmpty(TargetObjectID)) TargetObjectID = ObjectID;

            var format = "";

            switch (SubFolderPath)
            {
                case SplitSubFolderPath.Year:
                    // Each ¶ starts one path level; for YearMonth a document from month 3 lands in
                    // ¶yyyy¶03, that is a year folder holding a month folder.
                    format = @"¶{0:yyyy}";
                    break;
                case SplitSubFolderPath.YearMonth:
                    format = @"¶{0:yyyy}¶{0:MM}";
                    break;
                case SplitSubFolderPath.YearMonthDay:
                    format = @"¶{0:yyyy}¶{0:MM}¶{0:dd}";
                    break;
            }

            // Caches path to folder id, so CreateRepositoryPath runs once per distinct path during
            // this call.
            var yearmonthids = new Dictionary<string, string>();

            using (var ixw = new Belveza.Runtime.Wrappers.ELOIndexServerBS.PELRIRIOWrapper(Connection.IXConnection.Ix))
            {
                // A find request could time out due to its high number of result rows.
                // Hence we use this algorithm that fetches the result on pages to mitigate this.

                // Folder children to find
                FindInfo fi = new FindInfo();
                FindChildren findChildren = new FindChildren();
                FindOptions findOptions = new FindOptions();

                // The total count is limited only when MaxResults is given; otherwise the server
                // default applies.
                if (MaxResults.HasValue) findOptions.totalCount = MaxResults.Value;

                findChildren.parentId = ObjectID;
                findChildren.mainParent = true;
                fi.findChildren = findChildren;
                fi.findOptions = findOptions;

                // The document-type filter is added only when OnlyDocuments is true; false or null
                // means no type filter.
                if (OnlyDocuments.HasValue && OnlyDocuments.Value)
                {
                    fi.findByType = new FindByType()
                    {                        
                        typeDocuments = OnlyDocuments.Value
                    };
                }
                
                // pageCount is the page size; itemIdx is the running offset passed to
                // findNextSords, e.g. 200 after the first full page.
                int pageCount = 200, itemIdx = 0;

                // Offset 0
                var searchId = Connection.IXConnection.Ix.findFirstSords(fi, pageCount, SordC.mbLean);

                try
                {
                while (true)
                {
                    if (searchId.sords != null)
                    {
                        // Consolidate the monthly aggregation
                        foreach (var sord in searchId.sords)
                        {
                            // Reset per document, so a date from a previous child cannot carry
                            // over.
                            string setDate = null;

                            foreach (var f in DateFieldOrder)
                            {
                                if (f == DateField.ExternalDate) setDate = sord.XDateIso;
                                else if (f == DateField.InsertDate) setDate = sord.IDateIso;

                                // The first field in DateFieldOrder that yields a date wins; by
                                // default the external date, then the insert date.
                                if (!String.IsNullOrEmpty(setDate)) break;
                            }

                            if (!String.IsNullOrEmpty(setDate))
                            {
                                
                                // The 14-digit form is tried first, then the 8-digit one; a value
                                // matching neither leaves the document unmoved and unreported.
                                if (DateTime.TryParseExact(setDate, "yyyyMMddHHmmss", null, System.Globalization.DateTimeStyles.None, out var dt)
                                    ||
                                    DateTime.TryParseExact(setDate, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out dt))
                                {
                                    String path = String.Format(format, dt);

                                    string folderId;

                                    if (yearmonthids.ContainsKey(path))
                                    {
                                        folderId = yearmonthids[path];
                                    }
                                    else
                                    {
                                        folderId = ixw.CreateRepositoryPath(path, "¶", null, null, TargetObjectID);
                                        yearmonthids.Add(path, folderId);
                                    }

                                    // Now move the document into the right folder
                                    ixw.MoveObject(sord.guid, folderId);
                                }
                            }
                        }
                        // The offset grows by the rows actually returned, not by the page size.
                        itemIdx += searchId.sords.Length;
                    }

                    // Paging ends only when the server reports no more results.
                    if (!searchId.moreResults)
                    {
                        break;
                    }

                    // continue search
                    searchId = Connection.IXConnection.Ix.findNextSords(searchId.searchId, itemIdx, pageCount, SordC.mbLean);
                }

                }
                finally
                {
                    // Close search
                    Connection.IXConnection.Ix.findClose(searchId.searchId);
                }
            }
        }
    }
}
