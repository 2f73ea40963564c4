/*
 * Reports the server license as a hashtable holding every readable property of the license object
 * from getServerInfo, plus an AllowedCommands entry taken from GetAllowedCommands.
 */
using JalteTia.IndexServer;
using Belveza.Parsers.Expressions;
using System.Collections;
using System.Management.Automation;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Get, "ELOLicense")]
    public class GetELOLicenseCmd : IXCmdlet
    {
        public GetELOLicenseCmd()
        {
            // CheckCommandLicense is set to false for this cmdlet from construction on.
            CheckCommandLicense = false;
        }


        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            ServerInfo info = Connection.IXConnection.Ix.getServerInfo();
            Hashtable table = new Hashtable();
            string allowed = GetAllowedCommands(Connection);
            // A null or empty allowed list is reported as "*".
            if (string.IsNullOrEmpty(allowed))
                allowed = "*";
            table.Add("AllowedCommands", allowed);
            // Property names become keys next to AllowedCommands; Hashtable.Add throws if a key is
            // already present.
            foreach (PropertyInfo prop in info.license.GetType().GetProperties())
            {
                if(prop.CanRead)
                {
                    table.Add(prop.Name, prop.GetValue(info.license));
                }
            }
            WriteObject(table);

            
        }
    }
}
