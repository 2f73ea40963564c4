/*
 * Writes a package definition built from the parameters and echoes it to the pipeline. A fresh
 * ELOPackage is filled each time, without reading an existing package first. Any failure is
 * reported as a warning with the full exception text and then rethrown.
 */
using JalteTia.IndexServer;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using System;
using System.Management.Automation;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Set, "ELOPackage")]
    [OutputType(typeof(ELOPackage))]
    public class SetELOPackageCmd : IXCmdlet
    {
        [Parameter(Mandatory = true)]
        public string Id { get; set; }

        [Parameter(Mandatory = false)]
        public string Name { get; set; }

        [Parameter(Mandatory = false)]
        public string Namespace { get; set; }

        [Parameter(Mandatory = false)]
        public string Description { get; set; }

        [Parameter(Mandatory = false)]
        public string Maintainer { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            try
            {
                using (var conn = Connection.CreateIXWrapper())
                {
                    var newPackage = new ELOPackage();

                    // Id serves only as the fallback name and is not otherwise assigned to the
                    // package here.
                    if (string.IsNullOrEmpty(Name))
                        Name = Id;

                    // Optional parameters that were omitted are assigned as null.
                    newPackage.Maintainer = Maintainer;
                    newPackage.Description = Description;
                    newPackage.Namespace = Namespace;
                    newPackage.Name = Name;
                    
                    conn.WritePackage(newPackage, true);

                    WriteObject(newPackage);
                }
            }
            catch (Exception ex)
            {
                // A plain throw keeps the original stack trace, so the error still reaches the
                // caller after the warning.
                WriteWarning("Error while setting package: " + ex.ToString());
                throw;
            }
        }
    }
}
