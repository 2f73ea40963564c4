using JalteTia.IndexServer;
using System;
using System.Management.Automation;
using Extensions = CalriZa.Extensions;

namespace CalriZa
{
    /// <summary>
    /// Tests wether an ELO object path exists (just containing
    /// the folders)
    /// </summary>
    [Cmdlet(VerbsDiagnostic.Test, "ELOObjectPath")]
    public class TestELOObjectPathCmd : IXCmdlet
    {
        /// <summary>
        /// The folder archiv path to check
        /// </summary>
        [Parameter(ParameterSetName = "ArcPath", Mandatory = true, HelpMessage = "ELO arc path")]
        public string ArcPath { get; set; }

        /// <summary>
        /// The object id
        /// </summary>
        [Parameter(ParameterSetName = "ObjectID", Mandatory = true, HelpMessage = "ELO object id (ARCPATH, FSPATH, ELOINDEX or guid/id)")]
        public string ObjectID { get; set; }

        /// <summary>
        /// Check wether the folder contains at least one document
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Check if folder contains documents")]
        public SwitchParameter ContainsDocuments { get; set; }

        /// <summary>
        /// Process record
        /// </summary>
        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            var path = ObjectID;

            var exists = false;

            if (ParameterSetName == "ArcPath")
            {
                path += "ARCPATH:" + ArcPath;
            }

            try
            {
                var sord = Connection.IXConnection.Ix.checkoutSord(path, SordC.mbLean, LockC.NO);
                exists = true;

                if (ContainsDocuments.ToBool())
                {                    
                    using (var ixw = new Belveza.Runtime.Wrappers.ELOIndexServerBS.PELRIRIOWrapper(Connection.IXConnection.Ix))
                    {
                        exists = ixw.ContainsDocument(sord.guid, true, false);
                    }
                }
            }
            catch (Exception)
            {
                if (exists)
                {
                    throw;
                }
            }

            WriteObject(exists);
        }
    }
}
