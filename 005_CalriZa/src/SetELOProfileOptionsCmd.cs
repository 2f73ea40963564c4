/*
 * Replaces settings in a user's profile on the server. The user is checked out by raw id without a
 * lock. A new ELOUserProfile is then filled with each Settings entry and checked in, also without
 * a lock.
 */
using System;
using System.Collections;
using System.Management.Automation;
using JalteTia.IndexServer;
using JalteTia.ec;
using Belveza.PowerShell;
using Belveza.PowerShell.PELRIRIOWrapper;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using Belveza.Security;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Set, "ELOProfileOptions")]
    public class SetELOProfileOptionsCmd : IXCmdlet
    {
        [Parameter()]
        public String UserId { get; set; }

        [Parameter()]
        public Hashtable Settings { get; set; }

        override protected void ProcessRecord()
        {
            base.ProcessRecord();
                
            ((IXServicePortIFAuth)this.Connection.IXConnection.Ix).checkoutUser(this.UserId, CheckoutUsersC.BY_IDS_RAW, LockC.NO);
            Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects.ELOUserProfile userProfile = new Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects.ELOUserProfile();
            userProfile.UserId = this.UserId;

            // A null or empty Settings table checks in a profile that holds only the UserId.
            if (Settings != null && Settings.Count > 0)
            {
                foreach (DictionaryEntry settingEntry in Settings)
                {
                    // Keys and values are stored as strings. A $null value becomes an empty
                    // string, because Convert.ToString returns String.Empty for a null object.
                    userProfile[Convert.ToString(settingEntry.Key)] = Convert.ToString(settingEntry.Value);
                }
                
            }

            ((IXServicePortIFAuth)this.Connection.IXConnection.Ix).checkinUserProfile(userProfile, LockC.NO);
        }
    }
}
