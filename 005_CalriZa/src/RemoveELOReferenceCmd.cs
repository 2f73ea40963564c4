/*
 * Removes references of an object. It removes either the one under ParentID, or, with KeepList,
 * every reference except those listed and the object's main location. For KeepList the sord is
 * checked out with its reference paths, and the last folder of each path decides whether that
 * reference is kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using JalteTia.IndexServer;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Remove, "ELOReference")]
    [Alias("Delete-ELOReference")]
    public class RemoveELOReferenceCmd:IXCmdlet
    {
        #region Properties
        [Parameter(Mandatory = true)]
        public String ObjectID { get; set; }
        /// <summary>
        /// ParentID and KeepList belong to separate parameter sets, so a call uses one of the two
        /// modes.
        /// </summary>
        [Parameter(Mandatory = true, ParameterSetName = "ByParentId")]
        public String ParentID { get; set; }
        [Parameter(Mandatory = false, ParameterSetName = "ByKeepList")]
        public Object KeepList { get; set; }
        #endregion

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            using (PELRIRIOWrapper ew = new PELRIRIOWrapper(Connection.IXConnection.Ix))
            {
                if (KeepList != null)
                {
                    System.Collections.IList keepList = null; 
                    // The list may arrive wrapped in a PSObject. A single value that is not a list
                    // is wrapped into a one-item list.
                    PSObject psObj = KeepList as PSObject;
                    if (psObj != null)
                        keepList = psObj.BaseObject as System.Collections.IList;
                    else 
                        keepList = KeepList as System.Collections.IList;
                    if (keepList == null)
                        keepList = new List<object> { psObj != null ? psObj.BaseObject : KeepList };
                    SordZ sz = new SordZ( SordC.LSSO_ARCPATH | SordC.LSS_REFPATHCHANGE);
                    Sord sord = Connection.IXConnection.Ix.checkoutSord(ObjectID, sz, LockC.NO);
                    if (sord.refPaths != null)
                    {
                        int deleteCount = 0;
                        foreach (ArcPath arcPath in sord.refPaths)
                        {
                            if (arcPath.path != null && arcPath.path.Length > 0)
                            {
                                // The last element of a reference path is the folder that holds
                                // that reference.
                                IdName last = arcPath.path[arcPath.path.Length - 1];
                                // don't delete parent reference
                                if (last.id != sord.parentId)
                                {
                                    // Contains uses object equality, so entries must be id strings
                                    // or guids. For example, "123" keeps folder 123, while an
                                    // integer 123 does not.
                                    if (!(keepList.Contains(last.id.ToString()) || keepList.Contains(last.guid)))
                                    {
                                        WriteVerbose("Deleting reference for arc path " + arcPath.pathAsString);
                                        ew.DeleteReference(ObjectID, last.guid);
                                        ++deleteCount;
                                    }
                                }
                                else
                                {
                                    WriteVerbose("Keeping main reference id " + last.id.ToString());
                                }
                            }
                        }
                        if (deleteCount > 0)
                            WriteVerbose("References deleted: " + deleteCount.ToString());
                    }
                    else
                    {
                        // Without reference paths nothing is deleted, and only a warning is
                        // written.
                        WriteWarning("Cannot get reference paths for object " + ObjectID);
                    }
                }
                else
                    ew.DeleteReference(ObjectID, ParentID);
            }
        }
    }
}
