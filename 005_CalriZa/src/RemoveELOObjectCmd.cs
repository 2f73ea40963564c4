/*
 * Deletes one object from the repository, turning the switches into DeleteOptions.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using JalteTia.IndexServer;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Remove, "ELOObject")]
    // alias just for keeping backward compatibility
    [Alias("Delete-ELOObject")]
    public class RemoveELOObjectCmd:IXCmdlet
    {

        #region Properties
        [Parameter(Mandatory=false)]
        public SwitchParameter ExpiredOnly { get; set; } 
        [Parameter(Mandatory=false)]
        public SwitchParameter Finally { get; set; } 
        [Parameter(Mandatory=false)]
        public SwitchParameter MustBeEmpty { get; set; } 
        [Parameter(Mandatory=false)]
        public String ParentID { get; set; }
        [Parameter(Mandatory = true)]
        public String ObjectID { get; set; }
        #endregion
        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            LockZ lockMode = LockC.NO;

            DeleteOptions del = new DeleteOptions();

            // Each switch sets its option only when it is given and true, leaving the others at
            // the DeleteOptions defaults.
            if (Finally.IsPresent && Finally.ToBool())
            {
                del.deleteFinally = Finally.ToBool();
            }
            if (MustBeEmpty.IsPresent && MustBeEmpty.ToBool())
            {
                del.folderMustBeEmpty = MustBeEmpty.ToBool();
            }
            if (ExpiredOnly.IsPresent && ExpiredOnly.ToBool())
            {
                del.deleteExpiredOnly = ExpiredOnly.ToBool();
            }
            WriteCommandDetail(String.Format("Deleting object {0}...", ObjectID));
            // ParentID is optional and is passed as null when omitted. A false result produces a
            // warning instead of an error, so the pipeline continues.
            if (!Connection.IXConnection.Ix.deleteSord(ParentID,ObjectID,
                lockMode,del))
            {

                WriteWarning("Unable to delete object: " + ObjectID);
            }
        }
    }
}
