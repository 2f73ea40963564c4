/*
 * Updates one repository object, or creates it first and then fills it. Key values come either
 * from a hashtable or from one Name/Value pair. The object is created under ParentId or checked
 * out with a lock, its mask is changed if needed, and the values are written. Short name, memo,
 * date, color and sort order are applied before checkin. Keys shaped "aspect.field" go through
 * ELORepositoryNode.SetMetaData with the raw value, while plain keys replace or extend an existing
 * object key of that name. The checkin result is output only for new objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using JalteTia.IndexServer;

using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using System.Data;
using System.Collections.Concurrent;
using System.Xml.Serialization;
using System.Management.Automation;

using CalriZa.Schema;

namespace CalriZa
{
    [Cmdlet("Set", "ELOObjectKey")]
    public class SetELOObjectKeyCmd : IXCmdlet
    {
        [Parameter(Mandatory = false, ValueFromPipeline = true, HelpMessage = "Object ID of the object to set")]
        public string ObjectID { get; set; }
        [Parameter(Mandatory = false, HelpMessage="Change doc mask if necessary")]
        public string MaskId { get; set; }
        [Parameter(ParameterSetName = "Table", Mandatory = false, HelpMessage = "Meta data table")]
        public Hashtable MetaData { get; set; }
        [Parameter(ParameterSetName = "Direct", Mandatory = false, HelpMessage = "Name of the object key")]
        public string Name { get; set; }
        [Parameter(ParameterSetName = "Direct", Mandatory = false, HelpMessage = "Value(s) for the key")]
        public object Value { get; set; }
        [Parameter(Mandatory = false, HelpMessage = "New short name for the object")]
        public string ShortName { get; set; }
        [Parameter(Mandatory = false, HelpMessage = "Memo text for the object")]
        [AllowNull()]
        [AllowEmptyString()]
        public string Memo { get; set; }
        [Parameter(Mandatory = false, HelpMessage = "Document ISO date")]
        public string DocDate { get; set; }
        [Parameter(Mandatory = false, HelpMessage = "Color for the object")]
        public string Color { get; set; }
        [Parameter(Mandatory = false, HelpMessage = "Sort order for the object")]
        public SortOrder? SortOrder {  get; set; }
        [Parameter(Mandatory = false, HelpMessage = "Add the value(s) of it does not exist")]
        public SwitchParameter AddValue { get; set; }
        [Parameter(Mandatory = false, HelpMessage = "Creates new object")]
        public SwitchParameter NewObject { get; set; }
        [Parameter(Mandatory = false, HelpMessage = "Object type of the object")]
        public int? ObjectType { get; set; }
        [Parameter(Mandatory = false, HelpMessage = "Parent id of the object")]
        public string ParentId {  get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            // Running without ObjectID is allowed only when NewObject is set.
            if (string.IsNullOrEmpty(this.ObjectID) && !this.NewObject.ToBool())
            {
                throw new Exception("ObjectID is empty and NewObject has not been set");
            }

            // The wrapper is disposed when the block ends and is used only for aspect keys through
            // ELORepositoryNode.
            using (var ix = Connection.CreateIXWrapper())
            {
                Sord sord = null;
                EditInfoZ sordz = EditInfoC.mbSord;
                // data holds each value as a string array for plain keys, while data2 keeps the
                // original value for aspect keys; both use the same key names.
                Dictionary<string, string[]> data = new Dictionary<string, string[]>();
                Dictionary<string, object> data2 = new Dictionary<string, object>();
                // Stays true until a plain key is matched or an aspect key is set, and decides the
                // final "not found" warning.
                bool sucess = true;

                switch (this.ParameterSetName)
                {
                    case "Table":
                        // An array value becomes one string per element and anything else a single
                        // string, so @{Status='open'; Tags=@('a','b')} yields ["open"] and
                        // ["a","b"]. Keys that convert to the same string make Add throw.
                        foreach (DictionaryEntry de in this.MetaData)
                        {
                            string key = Convert.ToString(de.Key);
                            List<string> strarr = new List<string>();
                            if (de.Value is Array)
                            {
                                Array arr = (Array)de.Value;
                                for (int i = 0; i < arr.Length; i++)
                                {
                                    strarr.Add(Convert.ToString(arr.GetValue(i)));
                                }
                            }
                            else
                                strarr.Add(Convert.ToString(de.Value));
                            data.Add(key, strarr.ToArray());
                            data2.Add(key, de.Value);
                        }

                        break;
                    case "Direct":
                        // Only a string[] keeps separate values; any other value, including other
                        // array types, becomes one string through Convert.ToString.
                        if (this.Value is string[])
                            data.Add(this.Name, (string[])this.Value);
                        else
                            data.Add(this.Name, new string[] { Convert.ToString(this.Value) });

                        data2.Add(this.Name, this.Value);
                        break;
                }

                sucess = true;

                if (NewObject.ToBool())
                {
                    if (string.IsNullOrEmpty(ParentId))
                        ParentId = "0";

                    // A missing ObjectType compares false here, so createSord is used. A type of
                    // 254 or above goes through createDoc, and either call receives MaskId as the
                    // mask.
                    if (ObjectType >= 254)
                        sord = Ix.createDoc(ParentId, MaskId, null, sordz).sord;
                    else
                        sord = Ix.createSord(ParentId, MaskId, sordz).sord;
                }
                else
                {
                    sord = Ix.checkoutSord(ObjectID, sordz, LockC.YES).sord;
                    // For an existing object, ObjectType overwrites the stored type; for a new
                    // object it only picks the create call.
                    if (ObjectType != null)
                        sord.type = (int)ObjectType;
                }

                if (!string.IsNullOrEmpty(MaskId))
                {
                    // MaskId may match the numeric mask id or, case-insensitively, the mask name;
                    // mask 12 with MaskId "12" keeps the mask. changeSordMask returns a
                    // replacement sord, which all later steps edit.
                    if (sord.mask.ToString() == MaskId || string.Compare(sord.maskName, MaskId, true)==0)
                    { 
                    }
                    else
                    {
                        WriteVerbose("Sord mask is being changed from " + sord.maskName + " to " + MaskId);
                        sord = Ix.changeSordMask(sord, MaskId, sordz).sord;
                    }
                }

                if (data.Count > 0)
                {
                    foreach (var kk in data)
                    {
                        var key = kk.Key;

                        // The key is split at the first dot only: "Invoice.Ref.No" gives aspect
                        // "Invoice" and field "Ref.No". Keys without a dot are plain object keys.
                        string[] parts = key.Split(new char[] { '.' }, 2);

                        if (parts.Length == 2)
                        {
                            WriteVerbose("Setting aspect key value " + parts[0] + " --> " + parts[1]);
                            // A new node wraps the same sord for each aspect key. A failure is
                            // written as verbose text and a warning, and the remaining keys are
                            // still processed.
                            var sordObj = new ELORepositoryNode(sord, SordC.mbLean, ix);
                            try
                            {
                                sordObj.SetMetaData(parts[1], data2[key], parts[0], null, true);
                                sucess = false;
                            }
                            catch (Exception exc)
                            {
                                WriteVerbose(exc.ToString());
                                WriteWarning(string.Format("Cannot set aspect key {0}: {1}", key, exc.Message));
                            }
                        }
                        else
                        {
                            // Only the first key whose name matches case-insensitively is changed;
                            // names not found on the object are skipped without error.
                            foreach (ObjKey ok in sord.objKeys)
                            {
                                if (string.Compare(ok.name, key, true) == 0)
                                {
                                    List<string> newarr = new List<string>();
                                    // AddValue keeps existing values and appends new ones not yet
                                    // present, compared case-sensitively: ["a","b"] plus ["b","c"]
                                    // gives ["a","b","c"].
                                    if (AddValue.ToBool())
                                    {
                                        if (ok.data != null && ok.data.Length > 0)
                                            newarr.AddRange(ok.data);
                                        if (kk.Value != null)
                                        {
                                            foreach (var x in kk.Value)
                                            {
                                                if (!newarr.Contains(x))
                                                    newarr.Add(x);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Without AddValue, the key's values are replaced, and an
                                        // empty list clears them.
                                        if (kk.Value != null && kk.Value.Length > 0)
                                            newarr.AddRange(kk.Value);
                                    }
                                    sucess = false;
                                    ok.data = newarr.ToArray();
                                    break;
                                }
                            }
                        }
                    }

                }

                if (!string.IsNullOrEmpty(this.ShortName))
                {
                    sord.name = this.ShortName;
                }

                // The check is for null rather than empty, so an empty Memo clears the description
                // while an omitted one leaves it.
                if (this.Memo != null)
                {
                    sord.desc = this.Memo;
                }

                if (!string.IsNullOrEmpty(this.DocDate))
                {
                    sord.XDateIso = this.DocDate;
                }

                if (!string.IsNullOrEmpty(this.Color))
                {
                    // A numeric Color is used directly as the color id; otherwise the name is
                    // looked up case-insensitively in the list from checkoutColors. -1 marks "not
                    // found", so "-1" itself gets the same warning and kind stays unchanged.
                    int nclr = -1;

                    if (!int.TryParse(this.Color, out nclr))
                    {
                        var clrs = Ix.checkoutColors(LockC.NO);
                        foreach (var clr in clrs)
                        {
                            if (string.Compare(clr.name, this.Color, true) == 0)
                            {
                                nclr = clr.id;
                                break;
                            }
                        }
                    }

                    if (nclr != -1)
                        sord.kind = nclr;
                    else
                        WriteWarning("Invalid color name " + this.Color);
                }

                if (this.SortOrder != null)
                {
                    // Sort order is applied only for types below 254; other types get a warning
                    // instead.
                    if (sord.type < 254)
                    {
                        // Each enum member maps to a fixed numeric code, and Alphabetic and
                        // UserName both give 1001. A member not listed leaves the sort order
                        // unchanged.
                        switch(this.SortOrder)
                        {
                            case CalriZa.Schema.SortOrder.Alphabetic:
                                sord.details.sortOrder = 1001;
                                break;
                            case CalriZa.Schema.SortOrder.AlphabeticInverse:
                                sord.details.sortOrder = 1006;
                                break;
                            case CalriZa.Schema.SortOrder.InsertDate:
                                sord.details.sortOrder = 1003;
                                break;
                            case CalriZa.Schema.SortOrder.InsertDateInverse:
                                sord.details.sortOrder = 1005;
                                break;
                            case CalriZa.Schema.SortOrder.ExternalDateInverse:
                                sord.details.sortOrder = 1004;
                                break;
                            case CalriZa.Schema.SortOrder.UserName:
                                sord.details.sortOrder = 1001;
                                break;
                            case CalriZa.Schema.SortOrder.ExternalDate:
                                sord.details.sortOrder = 1002;
                                break;
                            case CalriZa.Schema.SortOrder.Manual:
                                sord.details.sortOrder = 1000;
                                break;
                        }
                    }
                    else
                    {
                        WriteWarning("Object is a document. Cannot set sort order");
                    }
                }

                // Warns only when Name was given and no plain key matched and no aspect key was
                // set, so Table mode never warns about missing keys.
                if (sucess)
                {
                    if (!string.IsNullOrEmpty(Name))
                        WriteWarning(string.Format("Key {0} not found on sord.", Name));
                }

                // Checks in with the member set used for checkout and LockC.YES; for new objects,
                // the returned value is the only output.
                var res = Ix.checkinSord(sord, sordz.sordZ, LockC.YES);

                if (NewObject.ToBool())
                    WriteObject(res);
            }
        }
    }
}
