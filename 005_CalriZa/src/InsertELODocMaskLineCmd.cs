/*
 * Adds one field line to a document mask on the connected server. It first makes sure a line
 * template with the given key exists, reusing it or checking in a new one built from the
 * parameters, and that the template's type matches the requested type. The mask is then checked
 * out with a lock. An optional tab name is resolved to an index, and duplicate keys and the line
 * limit are checked. With an offset field, the lock is released and a registered server function
 * inserts the line; otherwise a new DocMaskLine is appended locally and the whole mask is checked
 * in. Failures inside the main block become non-terminating errors, and a finally block releases
 * any lock still held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using JalteTia.IndexServer;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;

namespace CalriZa
{
    /// <summary>
    /// All work happens in ProcessRecord, once per pipeline record; the parameters below only feed
    /// it.
    /// </summary>
    [Cmdlet("Insert", "ELODocMaskLine")]
    public class InsertELODocMaskLineCmd : IXCmdlet
    {
        #region Parameters
        /// <summary>
        /// Passed as is to checkoutDocMask, so whatever identifier form that call accepts works
        /// here, also via the Mask or MaskName aliases.
        /// </summary>
        [Parameter(Mandatory = true, HelpMessage = "Mask id to modify"), Alias("Mask", "MaskName")]
        public string MaskId { get; set; }

        /// <summary>
        /// If the value parses as an integer it is matched only against line ids, otherwise
        /// case-insensitively against line keys; for example "12" finds the line with id 12, never
        /// a line whose key is "12".
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Field to search where to insert")]
        public string OffsetFieldId { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Comment value of the new line to insert")]
        public string Comment { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Default value of the new line to insert")]
        public string DefaultValue { get; set; }

        /// <summary>
        /// Null leaves the template and line defaults untouched; in the offset path a true value
        /// sets both the read-only and no-edit flags.
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Hidden flag of the new line to insert")]
        public bool? Hidden { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Important flag of the new line to insert")]
        public bool? Important { get; set; }

        /// <summary>
        /// Used only when the line is appended locally; null becomes false instead of keeping the
        /// line's default.
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Enable inheritance")]
        public bool? Inherit { get; set; } = null;

        [Parameter(Mandatory = false, HelpMessage = "Allow inheritance from parent")]
        public bool? InheritAllowParent { get; set; } = null;

        /// <summary>
        /// Names both the template and the mask line, is compared case-insensitively when scanning
        /// for duplicates, and also serves as Name when Name is empty.
        /// </summary>
        [Parameter(Mandatory = true, HelpMessage = "Key of the new line to insert")]
        public string Key { get; set; }

        /// <summary>
        /// Plain int, so when omitted 0 is written to the template, the line and the server
        /// function's arguments.
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Maximum of line to insert")]
        public int Max { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Minimum of line to insert")]
        public int Min { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Name of the new line to insert")]
        public string Name { get; set; }

        /// <summary>
        /// Only applied to the mask line or the offset flags, never to a newly created template.
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Next tab flag of the new line to insert")]
        public bool? NextTab { get; set; } = null;

        [Parameter(Mandatory = false, HelpMessage = "OnlyKeywords flag of the new line to insert")]
        public bool? OnlyKeywords { get; set; } = null;

        [Parameter(Mandatory = false, HelpMessage = "PostfixAsterix flag of the new line to insert")]
        public bool? PostfixAsterix { get; set; } = null;

        [Parameter(Mandatory = false, HelpMessage = "PrefixAsterix flag of the new line to insert")]
        public bool? PrefixAsterix { get; set; } = null;

        /// <summary>
        /// Like NextTab, not copied to a new template.
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "ReadOnly flag of the new line to insert")]
        public bool? ReadOnly { get; set; } = null;

        /// <summary>
        /// Defaults to true; when false, a duplicate key makes the cmdlet return without changes,
        /// and the finally block releases the mask lock.
        /// </summary>
        [Parameter(Mandatory = false)]
        public bool? ThrowDuplicateException { get; set; } = true;

        [Parameter(Mandatory = false, HelpMessage = "Name of the buzz list server script")]
        public string ServerScriptName { get; set; }

        /// <summary>
        /// Looked up case-insensitively in the type table built in ProcessRecord; empty or null
        /// keeps the character type.
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Type of the new line to insert")]
        public string Type { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Versioned flag of the new line to insert")]
        public bool? Versioned { get; set; } = null;
        

        /// <summary>
        /// When given, the duplicate-key scan is skipped entirely, so a second line with the same
        /// key can be added.
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Versioned flag of the new line to insert")]
        public SwitchParameter AllowDuplicate { get; set; }

        /// <summary>
        /// Can be set by the caller, or overwritten when TabName matches a tab or is added as a new
        /// one.
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Tab index for the mask line")]
        public int? TabIndex { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Tab name for the mask line")]
        public string TabName { get; set; }

        /// <summary>
        /// When null, the row is computed as one past the highest label row already on the same
        /// tab.
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Label row index")]
        public int? LabelRow { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Edit row index")]
        public int? EditRow { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Regex for validation")]
        public string ValidateExpression { get; set; }
        [Parameter(Mandatory = false, HelpMessage = "Name translation key")]
        public string NameTranslationKey { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Field is required")]
        public bool? Required { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Translate the name")]
        public bool? Translate { get; set; }

        /// <summary>
        /// Each entry is resolved through the mask cache to a mask number; one unknown entry aborts
        /// before anything is changed on the server.
        /// </summary>
        [Parameter(Mandatory = false)]
        public string[] ReferenceMaskIds { get; set; }
        #endregion

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            DocMask mask = null;
            bool lineExists = false;
            // Default type used when Type is not given; the existing-template check later compares
            // against this value too.
            int maskType = (int)EDocMaskLineType.mltCharacter;
            bool moveFromOffset = false;
            // Never set to true here; it is only passed as the third argument of the registered
            // function.
            Boolean addToEnd = false;
            // Shared by a newly created template and a newly appended line.
            AclItem[] acl = new AclItem[] { new AclItem { id = 9999, access = 63, type = 0 } };

            // Line limit per mask: 50, raised to 200 when the server version's first dot-separated
            // part parses to 12 or more; for example "12.3.1" gives 200, while "11.4" or a
            // non-numeric first part keeps 50.
            int max = 50;
            string[] parts = Connection.IXConnection.Version.Split('.');
            int version;
            List<int> maskIdsForKeywordingRelationInMask = null;

            // Name falls back to Key so the new template and line always carry a display name.
            if (String.IsNullOrEmpty(this.Name)) this.Name = this.Key;

            if (int.TryParse(parts[0], out version))
            {
                if (version >= 12)
                {
                    max = 200;
                }
            }

            // Every id gets its own wrapper, disposed after the lookup; all missing ids are
            // gathered first so the exception names them all.
            if (ReferenceMaskIds!=null && ReferenceMaskIds.Length > 0)
            {
                List<string> maskIdsNotExisting = new List<string>();
                maskIdsForKeywordingRelationInMask = new List<int>();
                foreach (var maskId in ReferenceMaskIds)
                {
                    using (var ixWrapper = Connection.CreateIXWrapper())
                    {
                        var maskRaw = ixWrapper.MaskCache[maskId];
                        if (maskRaw != null)
                        {
                            maskIdsForKeywordingRelationInMask.Add(maskRaw.Number);
                        } else
                        {
                            maskIdsNotExisting.Add(maskId);
                        }
                    }
                }
                if (maskIdsNotExisting.Count > 0)
                {
                    // Thrown before the outer try, so this ends the cmdlet with a terminating
                    // error rather than going through WriteError.
                    throw new Exception($"Invalid reference masks [{String.Join(", ", maskIdsNotExisting.ToArray())}]");
                }
            }

            WriteVerbose($"Max-Fields: {max}");
            // Checking both IsPresent and ToBool means -AllowDuplicate:$false still runs the
            // duplicate scan.
            if (AllowDuplicate.IsPresent && AllowDuplicate.ToBool()) lineExists = true;

            // The comparer makes lookups case-insensitive, so "text", "String" and "TEXT" all map
            // to the character type.
            var dt = new Dictionary<string, int>(StringComparer.CurrentCultureIgnoreCase);
            dt.Add("Date", (int)EDocMaskLineType.mltDate);
            dt.Add("ISODate", (int)EDocMaskLineType.mltISODate);
            dt.Add("List", (int)EDocMaskLineType.mltList);
            dt.Add("Text", (int)EDocMaskLineType.mltCharacter);
            dt.Add("String", (int)EDocMaskLineType.mltCharacter);
            dt.Add("Thesaurus", (int)EDocMaskLineType.mltThesaurus);
            dt.Add("User", (int)EDocMaskLineType.mltUser);
            dt.Add("Numeric", (int)EDocMaskLineType.mltInteger);
            dt.Add("Real", (int)EDocMaskLineType.mltDecimal);
            dt.Add("Real(1)", (int)EDocMaskLineType.mltDecimal1);
            dt.Add("Real(2)", (int)EDocMaskLineType.mltDecimal2);
            dt.Add("Real(4)", (int)EDocMaskLineType.mltDecimal4);
            dt.Add("Real(6)", (int)EDocMaskLineType.mltDecimal6);
            dt.Add("Relation", (int)EDocMaskLineType.mltRelation);

            if (!String.IsNullOrEmpty(Type))
            {
                if (!dt.ContainsKey(Type))
                {
                    // Ends the cmdlet with only a warning, before any server call.
                    WriteWarning($"Type value is invalid. Must be one of the following: {String.Join(", ", dt.Keys)}");
                    return;
                }
                maskType = dt[Type];
            }

            try
            {
                // Drops cached mask data on the server connection so the checkouts below see
                // current templates and masks.
                Connection.IXConnection.Ix.invalidateCache(EIXCacheObject.ixcDocMask);
                DocMaskLineTemplate[] docMaskLineTemplates = null;
                DocMaskLineTemplate template;
                // Any exception from the checkout, not only a missing key, sends control to the
                // catch, which builds and checks in a new template.
                try
                {
                    docMaskLineTemplates = Connection.IXConnection.Ix.checkoutDocMaskLineTemplates(new string[] { Key }, DocMaskLineTemplateC.mbAll, LockC.NO);
                    if (docMaskLineTemplates == null || docMaskLineTemplates.Length == 0) throw new Exception($"Doc mask template with key {Key} not found");
                    template = docMaskLineTemplates[0];
                    WriteVerbose($"Using existing template {Key}");
                }
                catch (Exception)
                {
                    WriteVerbose($"Creating new template {Key}");
                    docMaskLineTemplates = new DocMaskLineTemplate[1];

                    // The new template copies the line settings; optional values are copied only
                    // when given, so server defaults stay otherwise.
                    docMaskLineTemplates[0] = template = new DocMaskLineTemplate();
                    template.key = this.Key;
                    template.name = this.Name;
                    template.min = this.Min;
                    template.max = this.Max;
                    template.type = maskType;
                    template.aclItems = acl;
                    // Set only when ReferenceMaskIds were given and all resolved.
                    if (maskIdsForKeywordingRelationInMask != null)
                        template.allowedMaskIdsForKeywordingRelation = maskIdsForKeywordingRelationInMask.ToArray();

                    if (this.ValidateExpression != null)
                        template.validateExpression = this.ValidateExpression;
                    if (this.Comment != null)
                        template.comment = this.Comment;
                    if (this.DefaultValue != null)
                        template.defaultValue = this.DefaultValue;
                    if (this.ServerScriptName != null)
                        template.serverScriptName = this.ServerScriptName;
                    if (this.OnlyKeywords.HasValue)
                        template.onlyBuzzwords = this.OnlyKeywords.Value;
                    if (this.Important.HasValue)
                        template.important = this.Important.Value;
                    if (this.Hidden.HasValue)
                        template.hidden = this.Hidden.Value;
                    if (this.Versioned.HasValue)
                        template.version = this.Versioned.Value;
                    if (this.PrefixAsterix.HasValue)
                        template.prefixAsterix = this.PrefixAsterix.Value;
                    if (this.PostfixAsterix.HasValue)
                        template.postfixAsterix = this.PostfixAsterix.Value;
                    if (this.NameTranslationKey != null)
                        template.nameTranslationKey = this.NameTranslationKey;
                    if (this.Translate.HasValue)
                        template.translate = this.Translate.Value;
                    if (this.Required.HasValue)
                        template.required = this.Required.Value;

                    // Checks in every member of the new template; it is saved on the server before
                    // the mask is touched.
                    CheckInDocMaskLineTemplateOptions opts = new CheckInDocMaskLineTemplateOptions();
                    opts.dmltZ = DocMaskLineTemplateC.mbAll;
                    Connection.IXConnection.Ix.checkinDocMaskLineTemplate(template, DocMaskLineTemplateC.mbAll, opts, LockC.NO);
                }

                // Guards both paths: an existing template of another type aborts, for example a
                // Date template when Type is omitted (character requested); the catch below turns
                // this into WriteError.
                if (template.type != maskType) throw new Exception($"Template type mismatch {template.type} <> {maskType}");

                // Checked out with a lock; from here on a non-null mask means the lock is held,
                // which the finally block relies on.
                mask = Connection.IXConnection.Ix.checkoutDocMask(MaskId, DocMaskC.mbAll, LockC.YES);

                // mask.text holds the tab names separated by '|'; when empty, four slots are
                // assumed with "Basis" first and three empty ones.
                if (String.IsNullOrEmpty(this.TabName) == false)
                {
                    List<string> tabs = new List<string>();
                    if (!String.IsNullOrEmpty(mask.text)) tabs.AddRange(mask.text.Split('|'));
                    else
                    {
                        tabs.Add("Basis");
                        tabs.Add(String.Empty);
                        tabs.Add(String.Empty);
                        tabs.Add(String.Empty);
                    }
                    int index = 0;
                    // A case-insensitive match sets TabIndex to its position; for example text
                    // "Basis|Address||" and TabName "address" gives 1.
                    foreach (string tb in tabs)
                    {
                        if (String.Compare(tb, this.TabName, true) == 0)
                        {
                            this.TabIndex = index;
                            break;
                        }
                        index++;
                    }
                    // Still null means the name was not found; if TabIndex was passed explicitly,
                    // that value stays and no tab is added.
                    if (this.TabIndex == null)
                    {
                        index = 0;
                        // The first empty slot takes the new tab name; index stays 0 when no empty
                        // slot is found, which raises "Maximum tabs exceeded".
                        for (int i = 0; i < tabs.Count; i++)
                        {
                            if (tabs[i] == String.Empty)
                            {
                                tabs[i] = this.TabName;
                                index = i;
                                break;
                            }
                        }
                        // Changes the tab list only on the checked-out object; the full check-in
                        // at the end saves it.
                        mask.text = String.Join("|", tabs.ToArray());

                        if (index > 0) TabIndex = index;
                        else throw new Exception("Maximum tabs exceeded");
                    }
                }

                List<string> keys = new List<string>();
                // Collects lines whose key matches case-insensitively; with
                // ThrowDuplicateException true the first match throws instead.
                if (!lineExists && mask.lines != null)
                {
                    foreach (DocMaskLine ln in mask.lines)
                    {
                        if (String.Compare(ln.key, this.Key, true) == 0)
                        {
                            if (this.ThrowDuplicateException!=null && ThrowDuplicateException.Value) throw new Exception($"Duplicate mask line by key {ln.key}. Set AllowDuplicate");
                            keys.Add(ln.key);
                        }
                    }
                }

                // Returning inside the try still runs the finally block, which releases the lock
                // without saving.
                if (keys.Count > 0)
                {
                    return;
                }
                // Compares with the version-dependent limit; for example 50 existing lines against
                // a limit of 50 aborts.
                if (mask.lines != null && mask.lines.Length == max)
                {
                    throw new Exception($"Maximum number of lines for mask reached ({max})");
                }
                List<DocMaskLine> offsetLines = new List<DocMaskLine>();

                // Collects every line matching OffsetFieldId, either by numeric id or by key, as
                // decided by the parse below.
                if (!String.IsNullOrEmpty(OffsetFieldId))
                {
                    int? fieldId = null;
                    int tempId;
                    if (int.TryParse(this.OffsetFieldId, out tempId))
                    {
                        fieldId = tempId;
                    }
                    if (mask.lines != null && mask.lines.Length > 0)
                    {
                        foreach (DocMaskLine line in mask.lines)
                        {
                            if (fieldId != null)
                            {
                                if (line.id == fieldId)
                                {
                                    offsetLines.Add(line);
                                }
                            }
                            else
                            {
                                if (String.Compare(line.key, this.OffsetFieldId, true) == 0)
                                {
                                    offsetLines.Add(line);
                                }
                            }
                        }
                    }

                    // Set even when no line matched, so an unmatched offset ends in the not-found
                    // warning rather than a local append.
                    moveFromOffset = true;
                }
                else moveFromOffset = false;

                // Proceeds when exactly one offset line matched or no offset was requested; more
                // or fewer matches fall to the warnings below.
                if (offsetLines.Count == 1 || !moveFromOffset)
                {
                    if (moveFromOffset)
                    {
                        int docid = mask.id;
                        // Releases the lock by checking in only the lock data, and clears mask so
                        // neither the final check-in nor the finally block touches it again; the
                        // server function then edits the mask itself.
                        Connection.IXConnection.Ix.checkinDocMask(mask, DocMaskC.mbOnlyLock, LockC.YES);
                        mask = null;
                        // The line settings are packed into one bit set for the server function;
                        // flags that are null or false add no bits.
                        int flags = 0;
                        if (ReadOnly != null && ReadOnly.Value) flags |= (int)EDocMaskLineFlags.mlfReadonly;
                        if (Hidden != null && Hidden.Value) flags |= (int)EDocMaskLineFlags.mlfReadonly + (int)EDocMaskLineFlags.mlfNoEdit;
                        if (PrefixAsterix != null && PrefixAsterix.Value) flags |= (int)EDocMaskLineFlags.mlfPrefixAsterisk;
                        if (PostfixAsterix != null && PostfixAsterix.Value) flags |= (int)EDocMaskLineFlags.mlfPostfixAsterisk;
                        if (Important != null && Important.Value) flags |= (int)EDocMaskLineFlags.mlfImportant;
                        if (Versioned != null && Versioned.Value) flags |= (int)EDocMaskLineFlags.mlfVersioned;
                        if (NextTab != null && NextTab.Value) flags |= (int)EDocMaskLineFlags.mlfNextTab;
                        if (OnlyKeywords != null && OnlyKeywords.Value) flags |= (int)EDocMaskLineFlags.mlfOnlyKeywords;

                        Any par = new Any();
                        // Positional arguments whose order the registered function relies on; the
                        // type is passed as an offset from mltSimple, and the offset line's id
                        // marks where to insert.
                        object[] anyObjPar = new object[] { docid, offsetLines[0].id, addToEnd, Key, Name,
                                maskType - (int)EDocMaskLineType.mltSimple,
                                flags, Min, Max, Comment, DefaultValue, String.Empty, 0 };
                        // Copies the object array into the Any parameter container.
                        SearchELOObjectsCmd.ConvertToAny(par, anyObjPar);
                        string rf = "RF_SYLERIXTools_insertMaskLine";
                        try
                        {
                            var any = Connection.IXConnection.Ix.executeRegisteredFunction(rf, par);
                            // A reply array carries success in element 0 and a message in element
                            // 1; a reply without an array is treated as success.
                            if (any.anyArray != null)
                            {
                                bool ok = any.anyArray[0].booleanValue;
                                if (!ok)
                                {
                                    WriteError(new ErrorRecord(new Exception(any.anyArray[1].stringValue), $"Error calling {rf}", ErrorCategory.InvalidOperation, null));
                                }
                                else
                                {
                                    Connection.IXConnection.Ix.invalidateCache(EIXCacheObject.ixcDocMask);
                                }
                            }
                            else
                            {
                                Connection.IXConnection.Ix.invalidateCache(EIXCacheObject.ixcDocMask);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Failures of the call are reported as non-terminating errors; the
                            // cmdlet goes on and ends normally.
                            WriteError(new ErrorRecord(ex, $"Error calling {rf}", ErrorCategory.InvalidOperation, null));
                        }
                    }
                    else
                    {
                        WriteVerbose($"Creating new mask field {this.Key}");
                        List<DocMaskLine> lines = new List<DocMaskLine>();
                        if (mask.lines != null && mask.lines.Length > 0) lines.AddRange(mask.lines);
                        // The new id starts at the line count, skips 50 to 59, and steps past ids
                        // already used; for example with 52 lines and ids 0 to 51, id 52 falls in
                        // the range and becomes 60, or 61 if 60 is taken.
                        int id = lines.Count;
                        if (50 <= id && id <= 59)
                        {
                            id = 60;
                        }
                        while (lines.Any(l => l.id == id))
                        {
                            id++;
                            if (50 <= id && id <= 59) id = 60;
                        }
                        
                        // Nullable parameters override the fresh line's defaults only when given,
                        // while DefaultValue is copied even when null.
                        DocMaskLine line = new DocMaskLine();
                        line.key = this.Key;
                        line.name = this.Name;
                        line.min = this.Min;
                        line.max = this.Max;
                        line.type = maskType;
                        line.hidden = this.Hidden != null ? this.Hidden.Value : line.hidden;
                        line.important = this.Important != null ? this.Important.Value : line.important;
                        line.defaultValue = this.DefaultValue;
                        line.readOnly = this.ReadOnly != null ? this.ReadOnly.Value : line.readOnly;
                        line.nextTab = this.NextTab != null ? this.NextTab.Value : line.nextTab;
                        line.prefixAsterix = this.PrefixAsterix != null ? this.PrefixAsterix.Value : line.prefixAsterix;
                        line.postfixAsterix = this.PostfixAsterix != null ? this.PostfixAsterix.Value : line.postfixAsterix;
                        line.version = this.Versioned != null ? this.Versioned.Value : line.version;
                        line.onlyBuzzwords = this.OnlyKeywords != null ? this.OnlyKeywords.Value : line.onlyBuzzwords;
                        line.id = id;
                        line.aclItems = acl;
                        line.inherit = (this.Inherit != null ? this.Inherit.Value : false);
                        line.inheritFromParent = (this.InheritAllowParent != null ? this.InheritAllowParent.Value : false);
                        line.translate = (this.Translate != null ? this.Translate.Value : line.translate);
                        line.required = (this.Required != null ? this.Required.Value : line.required);
                        line.allowedMaskIdsForKeywordingRelation = maskIdsForKeywordingRelationInMask == null ? null : maskIdsForKeywordingRelationInMask.ToArray();

                        if (this.ServerScriptName != null)
                            line.serverScriptName = this.ServerScriptName;
                        if (this.NameTranslationKey != null)
                            line.nameTranslationKey = this.NameTranslationKey;
                        if (this.ValidateExpression!=null)
                            line.validateExpression = this.ValidateExpression;

                        // Without TabIndex the line keeps its default tab, while the row
                        // calculation below treats that case as tab 0.
                        if (this.TabIndex != null)
                            line.tabIndex = this.TabIndex.Value;
                        if (this.LabelRow != null)
                        {
                            line.labelRow = this.LabelRow.Value;
                        }
                        else
                        {
                            // Takes the highest label row among lines on the same tab and adds
                            // one; with rows 1 to 4 on tab 0 the new row is 5. Max throws on an
                            // empty sequence when no line is on that tab, the catch leaves lastRow
                            // at 0, and the row becomes 1.
                            int tabIndex = (this.TabIndex == null ? 0 : this.TabIndex.Value);
                            int lastRow = 0;
                            try
                            {
                                if (lines.Count > 0) lastRow = lines.Where(i => i.tabIndex == tabIndex).Select(i => i.labelRow).Max();
                            }
                            catch (Exception) { }
                            line.labelRow = lastRow + 1;
                            WriteVerbose($"Auto-Setting Label Row to {line.labelRow}");
                        }

                        // Edit rows are computed the same way as label rows, one past the highest
                        // edit row on the same tab.
                        if (this.EditRow != null) line.editRow = this.EditRow.Value;
                        else
                        {
                            int tabIndex = (this.TabIndex == null ? 0 : this.TabIndex.Value);
                            int lastRow = 0;
                            try
                            {
                                if (lines.Count > 0) lastRow = lines.Where(i => i.tabIndex == tabIndex).Select(i => i.editRow).Max();
                            }
                            catch (Exception) { }
                            line.editRow = lastRow + 1;
                            WriteVerbose($"Auto-Setting Edit row to {line.editRow}");
                        }

                        lines.Add(line);

                        // Replaces the array on the checked-out mask; the check-in below saves it.
                        mask.lines = lines.ToArray();
                    }
                }
                else if (offsetLines.Count > 0)
                {
                    // More than one line matched OffsetFieldId, for example two lines sharing a
                    // key; mask is still set, so the full check-in below still runs.
                    WriteWarning($"Field with id {OffsetFieldId} not unique. No changes being made.");
                }
                else if (offsetLines.Count == 0)
                {
                    // OffsetFieldId matched no line; as above, mask is still set when control
                    // reaches the check-in.
                    WriteWarning($"Field with id {OffsetFieldId} not found. No changes being made.");
                }

                // Skipped in the offset path, where mask was already cleared; clearing it
                // afterwards keeps the finally block from checking it in again.
                if (mask != null)
                {
                    Connection.IXConnection.Ix.checkinDocMask(mask, DocMaskC.mbAll, LockC.YES);
                    mask = null;
                }
            }
            catch (Exception ex)
            {
                // Everything thrown inside the try, including template mismatch, duplicates and
                // the line limit, ends up here as a non-terminating error.
                WriteError(new ErrorRecord(ex, "Error inserting field", ErrorCategory.InvalidArgument, null));
            }
            finally
            {
                // Reached with mask set after an early return or an exception; only the lock is
                // released, and a failure while releasing is swallowed so the earlier error stays
                // the one reported.
                if (mask != null)
                {
                    try
                    {
                        Connection.IXConnection.Ix.checkinDocMask(mask, DocMaskC.mbOnlyLock, LockC.NO);
                    }
                    catch (Exception) { }
                }
            }
        }
    }
}
