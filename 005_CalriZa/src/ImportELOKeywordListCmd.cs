/*
 * Imports a keyword list into the index server. The list comes either from nested arrays in
 * Keywords or from a keyword XML file. fillKeywords turns the arrays into a Keyword tree with
 * positional ids. ProcessFile picks the list id, attempts a locked checkout and then checks the
 * tree in under a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Xml.Serialization;
using System.IO;
using JalteTia.IndexServer;

namespace CalriZa
{
    [Cmdlet(VerbsData.Import, "ELOKeywordList")]
    [CmdletDescription("Import a keywording list")]
    public class ImportELOKeywordListCmd : ImportItemCmdlet
    {
        [Parameter(Mandatory=false, HelpMessage="Keywords to import", ParameterSetName="ThroughKeywords")]
        public object[] Keywords { get; set; }

        /// <summary>
        /// Each item becomes a child of target. A list item uses its first element as the text and
        /// the remaining elements as its children, recursively. Any other item becomes a leaf via
        /// ToString. Ids are the parent id plus CalcKeywordingId(i), starting from "." at the root.
        /// </summary>
        private void fillKeywords(Keyword target, object[] keywords, string parentLevelId = null)
        {
            var kwds = new List<Keyword>();
            var i = 0;

            if (string.IsNullOrEmpty(parentLevelId))
                parentLevelId = ".";

            foreach (var item in keywords)
            {
                var thisLevelId = parentLevelId + Belveza.Runtime.Wrappers.ELOIndexServerBS.ELOTools.CalcKeywordingId(i);

                Keyword kwd = new Keyword();
                if (item is System.Collections.IList)
                {
                    var items = (System.Collections.IList)item;
                    // An empty list adds no keyword, but i still advances below, so the following
                    // siblings keep their positional ids.
                    if (items.Count > 0)
                    {
                        kwd.text = items[0].ToString();
                        kwd.id = thisLevelId;
                        kwd.enabled = true;
                        kwd.raw = true;
                        var children = new List<object>();
                        for (var j = 1; j < items.Count; j++)
                        {
                            children.Add(items[j]);
                        }

                        fillKeywords(kwd, children.ToArray(), thisLevelId);
                        kwds.Add(kwd);
                    }
                }
                else
                {
                    kwd.text = item.ToString();
                    kwd.id = thisLevelId;
                    kwd.enabled = true;
                    kwd.raw = true;
                    kwds.Add(kwd);
                }

                i += 1;
            }

            target.children = kwds.ToArray();
        }

        /// <summary>
        /// When Keywords or FileName is set, this calls ProcessFile directly and skips
        /// ImportItemCmdlet.ProcessRecord, so ImportPath scanning happens only when neither is
        /// given.
        /// </summary>
        protected override void ProcessRecord()
        {
            if (this.Keywords == null && string.IsNullOrEmpty(FileName))
                base.ProcessRecord();
            else
                ProcessFile(FileName, true);

        }


        protected override void ProcessFile(string fileName, bool singleEntry)
        {
            if (this.Keywords != null && this.Keywords.Length > 0)
                WriteVerbose("Keywords: " + Keywords[0]);
            else
                WriteVerbose("Keywords member is empty");

            // Only a single-entry import takes ItemId as the list id; directory scans start with
            // null.
            var locId = singleEntry? this.ItemId:null;
            Keyword k = null;

            if (this.Keywords != null && this.Keywords.Length > 0)
            {
                k = new Keyword();
                fillKeywords(k, this.Keywords);
            }else if (!string.IsNullOrEmpty(fileName))
            {
                k = Belveza.Runtime.Wrappers.ELOIndexServerBS.ELOKeywordXML.Import(fileName);
                // The id falls back from ItemId to the id stored in the file and then to the file
                // name without extension, e.g. "colors.xml" gives "colors".
                if (string.IsNullOrEmpty(locId))
                {
                    locId = k.id;
                    if (string.IsNullOrEmpty(locId))
                    {
                        locId = Path.GetFileNameWithoutExtension(fileName);
                    }
                }
            }

            k.id = locId;

            try
            {
                // The checkout result is discarded and any exception, such as for a list that does
                // not exist yet, is swallowed; check-in runs either way.
                var kwd = this.Connection.IXConnection.Ix.checkoutKeywords(new string[] { locId }, KeywordC.mbEdit, -1, LockC.YES);
            }
            catch (System.Exception ex)
            {
            }


            this.Connection.IXConnection.Ix.checkinKeywords(new Keyword[] { k }, LockC.YES);
        }
    }
}
