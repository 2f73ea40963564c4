/*
 * Picks one ISO date string from a Sord, chosen by the Field parameter, and writes it converted to
 * a nullable DateTime. Auto prefers the external date and falls back to the insert date when the
 * external one is empty. A null Sord, an empty string, or a Field value that none of the branches
 * handles all end with null being written.
 */
using System;
using System.Management.Automation;
using Belveza.Management.Wmi;
using Belveza.Management.Windows.SystemNativeWrappers.IO;
using Belveza.Security;
using Belveza.Utils;
using Belveza.Management.Services;
using Belveza.Management.Windows.Win32.API;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.IO.FileSystem;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.DocumentHelpers.MSG;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Get, "ELOObjectDate")]
    [OutputType(typeof(DateTime))]
    public class GetELOObjectDateCmd: PSCmdlet
    {
        [Parameter(Mandatory=true)]
        public JalteTia.IndexServer.Sord Sord
        {get;set;}

        [Parameter(Mandatory=false)]
        public DateField Field
        {get;set;}

        // Methods
        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // This null is written as is, so the pipeline receives a null object rather than no
            // output.
            DateTime? date = null;
            if (this.Sord!=null)
            {
                string dtString = null;
                if (this.Field==DateField.Auto)
                {
                    dtString = this.Sord.XDateIso;
                    if (string.IsNullOrEmpty(dtString))
                        dtString=this.Sord.IDateIso;
                }
                else if (this.Field == DateField.ExternalDate)
                {
                    dtString = this.Sord.XDateIso;
                }
                else if (this.Field == DateField.InsertDate)
                {
                    dtString = this.Sord.IDateIso;
                }
                else if (this.Field == DateField.DeleteDate)
                {
                    dtString = this.Sord.deleteDateIso;
                }
                // ELOTools.ConvertISODateNullable is only called for a non-empty string.
                if (!string.IsNullOrEmpty(dtString))
                    date=ELOTools.ConvertISODateNullable(dtString);
            }

            this.WriteObject(date);
        }
    }
}
