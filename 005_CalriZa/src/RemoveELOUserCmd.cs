/*
 * Deletes one user by id. It first checks the user out, so a missing id gives a warning rather
 * than an error, and it can append a record of the deleted user to a log file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Management.Automation;
using System.Security.Cryptography;

using JalteTia.IndexServer;

using Newtonsoft.Json;

using Belveza.Utils;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Remove, "ELOUser")]
	public class RemoveELOUserCmd : IXCmdlet
    {
        [Parameter(Mandatory = true)]
        public string Id { get; set; }

        [Parameter(Mandatory = false)]
        public string LogFile { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            UserInfo user = null;

            try
            {
                // Any exception from the lookup is swallowed and leaves user null, which is
                // reported below as a user that does not exist.
                user = this.Connection.IXConnection.Ix.checkoutUser(this.Id, CheckoutUsersC.BY_IDS_RAW, LockC.NO);
            }
            catch (Exception)
            {

            }

            if (user != null)
            {
                try
                {
                    this.Connection.IXConnection.Ix.deleteUser(this.Id, LockC.NO);
                    if (!string.IsNullOrEmpty(this.LogFile))
                    {
                        // The log line falls back to the plain user name when JSON serialization
                        // throws.
                        string userInfo = user.name;
                        try
                        {
                            userInfo = JsonConvert.SerializeObject(user);
                        }
                        catch (Exception)
                        {

                        }

                        // Logging happens only after deleteUser succeeded. An exception from
                        // appending to the file is caught below and reported as a deletion error,
                        // although the user is already gone.
                        File.AppendAllText(this.LogFile, "Deleted user with information " + userInfo + Environment.NewLine);
                    }
                }
                catch (Exception ex)
                {
                    this.WriteWarning("Error deleting user " + this.Id + " --> " + ex.Message);
                }
            }
            else
            {
                this.WriteWarning("User " + this.Id + " does not exist");
            }
        }
    }

}
