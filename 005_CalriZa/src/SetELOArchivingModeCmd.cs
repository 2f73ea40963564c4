/*
 * Raises an object's archiving mode. It checks out the object with the lean member set plus the
 * archive members and compares the stored mode with the requested one as integers. It checks the
 * object back in only when the new value is higher. It writes true when the mode was set or
 * already matched, and false when a lower value was refused.
 */
using JalteTia.IndexServer;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using System.Management.Automation;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Set, "ELOArchivingMode")]
    public class SetELOArchivingModeCmd : IXCmdlet
    {
        [Parameter(Mandatory = true)]
        public string ObjectID { get; set; }

        [Parameter(Mandatory = true)]
        public ArchivingMode Mode { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            bool rc = false;
            // The same selector z is reused for checkinSord below.
            var z = new SordZ(SordC.mbLean.bset | SordZ.ARCHIVE);
            var s = Connection.IXConnection.Ix.checkoutSord(ObjectID, z, LockC.NO);
            var details = s.details;
            int currentArchivingMode = details.archivingMode;
            int modeAsInt = (int)Mode;

            if(currentArchivingMode == modeAsInt)
            {
                WriteInformation("Archiving mode will not be changed. Same value (" + ((ArchivingMode)currentArchivingMode).ToString() + ")", null);
                rc = true;
            } else if(modeAsInt < currentArchivingMode)
            {
                WriteWarning("Cannot lower archiving mode to " + Mode.ToString() + " --> Current mode: " + ((ArchivingMode)currentArchivingMode).ToString());
                
            } else
            {
                details.archivingMode = modeAsInt;
                Connection.IXConnection.Ix.checkinSord(s, z, LockC.NO);
                rc = true;
            }

            WriteObject(rc);
        }
    }
}
