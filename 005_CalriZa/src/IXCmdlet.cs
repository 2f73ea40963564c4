/*
 * Base class for cmdlets that talk to the index server. Reading Connection resolves a handle,
 * either the one set explicitly or one from GetIXConnectionHandle. Each read runs the handle's
 * license check. When the license container lists AllowedCommands, a cmdlet whose Verb-Noun does
 * not appear in that list is rejected. ProcessRecord reads Connection up front, so a missing
 * connection or a license failure stops a derived cmdlet before it does its own work. The class
 * also offers helpers for variables, embedded resources and reflecting public properties.
 */
using Belveza.Management.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Management.Automation;
using System.Data.SqlClient;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Security.LicenseManagement;
using System.ComponentModel;
using System.Reflection;

namespace CalriZa
{
    public class IXCmdlet : StopwatchCmd
    {
        /// <summary>
        /// An environment variable wins over a PowerShell variable of the same name; an empty
        /// environment value falls through to the session variable, and null is returned when
        /// neither has a value.
        /// </summary>
        protected object GetVar(string name)
        {
            var res = Environment.GetEnvironmentVariable(name);
            var varValue = SessionState.PSVariable.GetValue(name);

            if (!string.IsNullOrEmpty(res))
                return res;
            else if (varValue != null)
                return varValue;

            return null;
        }

        private IXConnectionHandle m_connection = null;
        /// <summary>
        /// Turning this off skips only the AllowedCommands test; PerformLicenseCheck still runs on
        /// every read of Connection.
        /// </summary>
        private bool m_checkCommandLicense = true;
        protected bool CheckCommandLicense { get => m_checkCommandLicense; set => m_checkCommandLicense = value; }
        protected DBHelper GetDBHelper()
        {
            return new DBHelper(this, this.DBConnection);
        }

        [Parameter(Mandatory = false, HelpMessage = "Database connection to the repository database")]
        public SqlConnection DBConnection { get; set; } = null;

        [Parameter(Mandatory = false, HelpMessage = "IndexServer connection handle")]
        public IXConnectionHandle Connection
        {
            get
            {
                IXConnectionHandle res = m_connection;
                if (res == null)
                    res = this.GetIXConnectionHandle();

                if (res == null)
                    return null;

                //check license
                res.PerformLicenseCheck(this);
                if (res.LicContainer != null && m_checkCommandLicense)
                {
                    var allowedCommands = GetAllowedCommands(res);
                    if (!string.IsNullOrEmpty(allowedCommands))
                    {
                        var cmdAttrs = this.GetType().GetCustomAttributes(typeof(CmdletAttribute), true);
                        if (cmdAttrs.Length > 0)
                        {
                            var cmdAttr = (CmdletAttribute)cmdAttrs[0];
                            var fullCmdName = cmdAttr.VerbName + "-" + cmdAttr.NounName;
                            // A case-insensitive substring test on the whole option value, so the
                            // list needs no particular separator, e.g. "get-elouser;lock-elouser"
                            // admits Get-ELOUser.
                            if (!allowedCommands.ToLower().Contains(fullCmdName.ToLower()))
                            {
                                throw new System.Exception("Command "+fullCmdName+" is not licensed");
                            }
                        }
                    }
                }

                return res;

            }
            set
            {
                m_connection = value;
            }
        }

        /// <summary>
        /// Goes through Connection, so each use repeats the license checks and throws when no
        /// handle is available.
        /// </summary>
        protected JalteTia.IndexServer.IXConnIXServicePortIF_2 Ix => Connection.IXConnection.Ix;

        protected string GetAllowedCommands(IXConnectionHandle connHandle)
        {
            string res = null;
            if (connHandle.LicContainer != null)
            {
                // SingleOrDefault throws if the container holds more than one option named
                // AllowedCommands; the name comparison is case-sensitive.
                var lc = connHandle.LicContainer.PlainVersion.Options.SingleOrDefault(i => i.Name.Equals("AllowedCommands"));
                if (lc != null && !string.IsNullOrEmpty(lc.Value))
                {
                    res = lc.Value;
                }
            }
            else
            {
                // When the container is null, the caller gets null, which disables the command
                // restriction.
                WriteVerbose("License container is empty");
            }

            return res;
        }

        protected void StartMeasure(string stepName=null)
        {
        }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // Reading Connection here also performs the license checks before derived cmdlets
            // continue.
            if (this.Connection == null)
                throw new System.Exception("No IndexServer connection specified");
        }

        protected string LoadResource(string resourceName, bool throwException = false)
        {
            // The resource name is prefixed with the runtime type's namespace, so a derived class
            // in another namespace looks there, e.g. "CalriZa.query.sql" for "query.sql".
            string ns = this.GetType().Namespace + "." + resourceName;
            string res = null;
            using (var stream = this.GetType().Assembly.GetManifestResourceStream(ns))
            {
                if (stream != null)
                {
                    using (var rdr = new System.IO.StreamReader(stream, Encoding.UTF8))
                    {
                        res = rdr.ReadToEnd();
                    }
                }
                else
                {
                    // A missing resource returns null unless throwException is set.
                    if (throwException)
                        throw new System.Exception("Cannot load ressource: " + ns);
                }
            }

            return res;
        }

        #region serialization
        /// <summary>
        /// Collects public instance property values keyed by name; properties whose getter throws
        /// are left out, which includes Connection when its license check fails.
        /// </summary>
        protected Dictionary<string, object> GetMyProperties()
        {
            Dictionary<string, object> res = new Dictionary<string, object>();

            foreach (PropertyInfo pi in this.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                try
                {
                    var v = pi.GetValue(this);
                    res[pi.Name] = v;
                }
                catch (Exception ex)
                {
                }
            }

            return res;
        }

        #endregion
    }
}
