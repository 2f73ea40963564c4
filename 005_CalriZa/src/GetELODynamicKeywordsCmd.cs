/*
 * Requests dynamic keyword values from the index server for a Sord and returns them in a shape
 * chosen by switch. Metadata is first merged into the Sord's object keys. The request then targets
 * either a map script with optional map data, or a mask. A mask is focused on an aspect assoc or
 * on a mask line, depending on its dataOrganisation. After checkoutKeywordsDynamic, the result is
 * written as a DataTable, as one Hashtable per row, as true/false after copying a single row back
 * into the Sord's keys, or unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using JalteTia.IndexServer;

namespace CalriZa
{
    /// <summary>
    /// When none of the output switches is set, the last branch writes the raw
    /// KeywordsDynamicResult.
    /// </summary>
    [Cmdlet("Get", "ELODynamicKeywords", DefaultParameterSetName = "AsKeywordingResult")]
    [OutputType(typeof(KeywordsDynamicResult), ParameterSetName = new string[] { "AsKeywordingResult" })]
    [OutputType(typeof(System.Data.DataTable), ParameterSetName = new string[] { "AsDataTable" })]
    [OutputType(typeof(Hashtable), ParameterSetName = new string[] { "AsHashTable" })]
    [OutputType(typeof(Boolean), ParameterSetName = new string[] { "CopyToSord" })]
    public class GetELODynamicKeywordsCmd : IXCmdlet
    {
        [Parameter(Mandatory = false, HelpMessage = "Name of the map script")]
        public String MapScriptName { get; set; }
        [Parameter(Mandatory = false, HelpMessage = "Meta data for the sord object")]
        public Hashtable Metadata { get; set; }
        [Parameter(Mandatory = false, HelpMessage = "Map data for the request")]
        public Hashtable MapData { get; set; }
        [Parameter(Mandatory = true, HelpMessage = "Focused mask line or map line")]
        public String FocusedLine { get; set; }
        [Parameter(Mandatory = false, HelpMessage = "Sord object for the request")]
        public Sord Sord { get; set; }
        [Parameter(Mandatory = false, HelpMessage = "Mask name specified")]
        public String MaskName { get; set; }
        [Parameter(Mandatory = false, HelpMessage = "Return the value as data table", ParameterSetName = "AsDataTable")]
        public SwitchParameter AsDataTable { get; set; }
        [Parameter(Mandatory = false, HelpMessage = "Return the value as hash table", ParameterSetName = "AshHashTable")]
        public SwitchParameter AsHashTable { get; set; }
        [Parameter(Mandatory = false, HelpMessage = "Copy the result to the sord object (transfer keywording)", ParameterSetName = "CopyToSord")]
        public SwitchParameter CopyToSord { get; set; }
        [Parameter(Mandatory = false, HelpMessage = "Return as keywording result", ParameterSetName = "AsKeywordingResult")]
        public SwitchParameter AsKeywordingResult { get; set; }


        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            KeywordsDynamicInfo keywordDynamicInfo = new KeywordsDynamicInfo();

            // Without a Sord, an empty one is built so that Metadata alone can describe the
            // object. A Sord passed in is changed in place and keeps the merged keys after the
            // call.
            if (Sord == null)
            {
                Sord = new Sord();
            }

            if (Sord.objKeys == null) Sord.objKeys = new ObjKey[0]; // avoid unnecessary null checks - empty array avoids this entirely
            List<ObjKey> objKeys = new List<ObjKey>();
            // Keys are collected in a list so that new ones can be appended, and the list is
            // written back to Sord.objKeys below.
            objKeys.AddRange(Sord.objKeys);

            if (Metadata != null && Metadata.Count > 0)
            {
                foreach (DictionaryEntry ent in Metadata)
                {
                    // Keys match ignoring case; two existing keys with the same name make
                    // SingleOrDefault throw. An unmatched key is appended as a new ObjKey. Either
                    // way its data becomes one string; for example, @{ NAME = 42 } sets data to
                    // ["42"].
                    String key = Convert.ToString(ent.Key);
                    // Search in objkeys
                    ObjKey elem = objKeys.SingleOrDefault(i => String.Compare(i.name, key, true) == 0);
                    if (elem == null)
                    {
                        objKeys.Add(elem = new ObjKey() { name = key });
                    }
                    elem.data = new String[] { Convert.ToString(ent.Value) };
                }
            }
            // Written back before the request so the server sees the merged keys. The array holds
            // the same ObjKey objects as the list, which lets CopyToSord update the Sord later.
            Sord.objKeys = objKeys.ToArray();

            keywordDynamicInfo.sord = Sord;

            // A map script name takes precedence: MaskName and the Sord's mask are then ignored,
            // and FocusedLine becomes the map line focus.
            if (!String.IsNullOrEmpty(MapScriptName))
            {
                keywordDynamicInfo.mapScriptName = MapScriptName;
                keywordDynamicInfo.mapLineFocus = FocusedLine;
                if (MapData != null && MapData.Count > 0)
                {
                    foreach (DictionaryEntry ent in MapData)
                    {
                        // Keys and values of MapData are turned into strings with Convert.ToString
                        // before they enter the request.
                        keywordDynamicInfo.mapData.Add(Convert.ToString(ent.Key), Convert.ToString(ent.Value));
                    }
                }
            }
            else
            {
                // resolving mask name
                String maskName = MaskName;
                // MaskName falls back to the Sord's maskName. With neither, the cmdlet throws
                // before contacting the server.
                if (String.IsNullOrEmpty(maskName)) maskName = Sord.maskName;
                if (String.IsNullOrEmpty(maskName)) throw new Exception("Mask name has not been specified");

                DocMask mask = Connection.IXConnection.Ix.checkoutDocMask(maskName,
                    DocMaskC.mbAll,
                    LockC.NO);
                // A mask whose dataOrganisation is 2 is focused through an aspect assoc. Any other
                // value needs FocusedLine to name a mask line key.
                switch (mask.dataOrganisation)
                {
                    case 2:
                        // The text before the first dot names the assoc; for example, "ADDR.CITY"
                        // looks up "ADDR". Without a dot the assoc focus stays null, and an
                        // unknown assoc name throws.
                        String[] aspectAssocElems = FocusedLine.Split('.');
                        AspectAssoc assoc = null;
                        if (aspectAssocElems.Length > 1)
                        {
                            if (mask.aspectAssocs.ContainsKey(aspectAssocElems[0]))
                            {
                                assoc = mask.aspectAssocs[aspectAssocElems[0]];
                            }
                            else
                            {
                                throw new Exception("Cannot find aspect assoc " + aspectAssocElems[0] + " in mask " + mask.name);
                            }
                        }
                        keywordDynamicInfo.aspectAssocFocus = assoc;
                        break;
                    default:
                        // The key match ignores case. No match throws the "Unknown mask line"
                        // exception, and two matching lines make SingleOrDefault throw.
                        DocMaskLine dm_line = mask.lines.SingleOrDefault(i => String.Compare(i.key, FocusedLine, true) == 0);
                        if (dm_line == null) throw new Exception("Unknown mask line " + FocusedLine);
                        keywordDynamicInfo.maskLineFocus = dm_line;
                        break;
                }
            }



            KeywordsDynamicResult result = Connection.IXConnection.Ix.checkoutKeywordsDynamic(keywordDynamicInfo);

            // Output handling 
            if (AsDataTable.ToBool())
            {
                // Column names come from keyNames. Each caption comes from header at the same
                // index, or is the column name when header is shorter.
                System.Data.DataTable dt = new System.Data.DataTable();
                try
                {
                    // Any exception while setting the table name from the title is ignored, so the
                    // table is still written.
                    dt.TableName = result.title;
                }
                catch (Exception) { }

                // Column structures from result.keyNames
                for (int i = 0; i < result.keyNames.Count; i++)
                {
                    String colName = result.keyNames[i];
                    String caption = null;
                    if (result.header.Count > i)
                        caption = result.header[i];
                    else caption = colName;

                    var dcol = dt.Columns.Add(colName, typeof(String));
                    dcol.Caption = caption;
                }

                foreach (var resRow in result.table)
                {
                    var dtRow = dt.NewRow();
                    // Cells are filled by position, so each row's values line up with the keyNames
                    // columns built above.
                    for (int i = 0; i < resRow.Count; i++)
                    {
                        dtRow[i] = resRow[i];
                    }

                    dt.Rows.Add(dtRow);
                }

                WriteObject(dt);
            }
            else if (AsHashTable.ToBool())
            {
                // Writes one Hashtable per result row, keyed by keyNames. Values past the last key
                // name are dropped.
                IList<String> keyNames = result.keyNames;
                foreach (var resRow in result.table)
                {
                    Hashtable htable = new Hashtable();
                    for (int i = 0; i < resRow.Count; i++)
                    {
                        String keyName = i < keyNames.Count ? keyNames[i] : null;
                        String value = resRow[i];
                        if (keyName != null)
                        {
                            htable[keyName] = value;
                        }
                    }
                    WriteObject(htable);
                }
            }
            else if (CopyToSord.ToBool())
            {
                // Copying back needs exactly one row. Zero or several rows write the warning and
                // output false.
                if (result.table.Count == 1)
                {
                    var resRow = result.table[0];
                    IList<String> keyNames = result.keyNames;
                    for (int i = 0; i < resRow.Count; i++)
                    {
                        String keyName = (i < keyNames.Count) ? keyNames[i] : null;
                        String value = resRow[i];
                        if (keyName != null)
                        {
                            // Set the value
                            ObjKey okey = objKeys.SingleOrDefault(x => String.Compare(x.name, keyName, true) == 0);
                            // Only keys already on the Sord or added from Metadata are updated,
                            // and result columns with no matching key are skipped. Because objKeys
                            // holds the Sord's own ObjKey objects, this changes the Sord itself.
                            if (okey != null)
                            {
                                okey.data = new String[] { value };
                            }
                        }
                    }

                    WriteObject(true);
                }
                else
                {
                    WriteWarning("Multiple results in dynamic keyword result. Cannot copy information to sord object");
                    WriteObject(false);
                }
            }
            else WriteObject(result);
        }
    }
}
