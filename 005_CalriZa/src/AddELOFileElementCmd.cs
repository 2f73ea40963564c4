/*
 * Ensures that three masks (folder, category and document) carry every keyword field from a JSON
 * definition file. It then creates one folder under a parent given by id or archive path and fills
 * the folder's index fields from the MetaData hashtable. Mask names default to the definition name
 * plus fixed suffixes, and a parameter can override each one. Each mask is checked out, or created
 * when checkout fails, and checked in only when a field was added. The parent check and the folder
 * creation run after the mask updates, so the masks change even when both location parameters are
 * empty.
 */
using JalteTia.IndexServer;
using CalriZa.Schema;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;

namespace CalriZa
{
    /// <summary>
    /// Creates an ELO File element (using metadata definitions)
    /// </summary>
    [Cmdlet(VerbsCommon.Add, "ELOFileElement")]
    public class AddELOFileElementCmd : IXCmdlet
    {
        [Parameter(Mandatory = true, HelpMessage = "Definition file")]
        public string Definition { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Folder mask name")]
        public string FolderMaskName { get; set; }
        [Parameter(Mandatory = false, HelpMessage = "Doc mask name")]
        public string DocMaskName { get; set; }
        [Parameter(Mandatory = false, HelpMessage = "Category mask name")]
        public string CatMaskName { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Arc path where to create")]
        public string ArcPath { get; set; }
        [Parameter(Mandatory = false, HelpMessage = "Object id where to create")]
        public string TargetObjectID { get; set; }
        [Parameter(Mandatory = true, HelpMessage = "Metadata hashtable")]
        public Hashtable MetaData { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Short name")]
        public string ShortName { get; set; }
        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // The file is read whole and parsed. Its Name sets the default mask names, and its
            // Keywording list supplies the fields added to each mask.
            var definitions = Newtonsoft.Json.JsonConvert.DeserializeObject<FileDefinition>(System.IO.File.ReadAllText(Definition));

            var folderMaskName = definitions.Name;
            // For a definition named Akte, the defaults are Akte, Akte Dokument and Akte
            // Kategorie.
            var docMaskName = definitions.Name + " Dokument";
            var categoryMaskName = definitions.Name + " Kategorie";

            var lifeTimeKeyName = "LIFETIME";
            var dsgvoHandleName = "DSGVOOBJHANDLEID";

            if (!string.IsNullOrEmpty(FolderMaskName))
                folderMaskName = FolderMaskName;
            if (!string.IsNullOrEmpty(DocMaskName))
                docMaskName = DocMaskName;
            if (!string.IsNullOrEmpty(CatMaskName))
                categoryMaskName = CatMaskName;

            // The order is folder, category, document. A mask is treated as the category mask by
            // case-sensitive string equality, so if the folder or document name equals the
            // category name, that mask also gets the category-only fields.
            foreach (string maskName in new string[] { folderMaskName, categoryMaskName, docMaskName })
            {
                var isCategory = maskName.Equals(categoryMaskName);
                DocMask existingDocMask = null;
                try
                {
                    // Any exception from the checkout, not only a missing mask, leads to a new
                    // unsaved mask with this name.
                    existingDocMask = Connection.IXConnection.Ix.checkoutDocMask(maskName, DocMaskC.mbAll, LockC.NO);
                }
                catch (Exception)
                {
                    existingDocMask = Connection.IXConnection.Ix.createDocMask(null);
                    existingDocMask.name = maskName;
                }

                var newKeys = new List<DocMaskLine>();
                // Existing lines are copied first, so check-in keeps them and new lines are
                // appended after them.
                newKeys.AddRange(existingDocMask.lines);

                var mustCheckin = false;
                var toAdd = new Dictionary<string, string>();
                foreach (var field in definitions.Keywording)
                {
                    // Dictionary.Add throws on a repeated key. Two fields with the same Name, or a
                    // field named like one of the fixed keys added below, therefore stop the
                    // cmdlet.
                    toAdd.Add(field.Name, field.Caption);
                }
                toAdd.Add(dsgvoHandleName, "DSGVO-Handle");
                if (isCategory) toAdd.Add(lifeTimeKeyName, "Lifetime");
                if (isCategory) toAdd.Add("CATID", "CAT-GUID");
                foreach (var toAddKeyword in toAdd)
                {
                    // Keys are matched case-insensitively, so an existing line LIFETIME satisfies
                    // lifetime. More than one matching line makes SingleOrDefault throw.
                    var existingKey = existingDocMask.lines.SingleOrDefault(i => string.Compare(i.key, toAddKeyword.Key, true) == 0);
                    if (existingKey == null)
                    {
                        existingKey = new DocMaskLine
                        {
                            key = toAddKeyword.Key,
                            name = toAddKeyword.Value,
                        };
                        newKeys.Add(existingKey);
                        mustCheckin = true;
                    }
                }

                // A mask that gained no line is not checked in.
                if (mustCheckin)
                {
                    existingDocMask.lines = newKeys.ToArray();
                    Connection.IXConnection.Ix.checkinDocMask(existingDocMask, DocMaskC.mbAll, LockC.NO);
                }
            }

            // TargetObjectID wins over ArcPath when both are given.
            if (string.IsNullOrEmpty(TargetObjectID) && string.IsNullOrEmpty(ArcPath)) throw new Exception("ArcPath or TargetObjectID must be provided");

            var parentId = TargetObjectID;
            if (string.IsNullOrEmpty(parentId))
            {
                // Only the GUID of the object at the archive path is fetched, and it is used as
                // the parent id.
                parentId = Connection.IXConnection.Ix.checkoutSord("ARCPATH:" + ArcPath, JalteTia.IndexServer.SordC.mbOnlyGuid, JalteTia.IndexServer.LockC.NO).guid;
            }

            var folderToSave = Connection.IXConnection.Ix.createSord(parentId, folderMaskName, SordC.mbLean);
            var folderObjKeys = new List<ObjKey>();
            // Each entry becomes an index field with a single value, with key and value converted
            // to strings. For example, @{NAME='X'} gives field NAME with data ['X'].
            foreach (DictionaryEntry de in MetaData)
            {
                var ok = new ObjKey();               
                ok.name = Convert.ToString(de.Key);
                ok.data = new string[] { Convert.ToString(de.Value) };

                folderObjKeys.Add(ok);                            
            }
            if (!string.IsNullOrEmpty(ShortName))
                folderToSave.name = ShortName;
            // The new list replaces the sord's index fields as a whole.
            folderToSave.objKeys = folderObjKeys.ToArray();
            Connection.IXConnection.Ix.checkinSord(folderToSave, SordC.mbLean, LockC.NO);
        }
    }
}
