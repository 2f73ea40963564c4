/*
 * Creates or updates an aspect definition. It derives the full aspect name from a package, then
 * reads the existing aspect or starts a new one. It overwrites the aspect's package level and
 * display name and merges the given lines and language captions by key. It then writes the aspect
 * back and echoes it to the pipeline. The connection wrapper is created for this record and
 * disposed when the record ends.
 */
using JalteTia.IndexServer;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using System;
using System.Collections;
using System.Linq;
using System.Management.Automation;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Set, "ELOAspect")]
    [OutputType(typeof(ELOAspect))]
    public class SetELOAspectCmd : IXCmdlet
    {
        [Parameter(Mandatory = false)]
        public string Id { get; set; }

        [Parameter(Mandatory = false)]
        public string Name { get; set; }

        [Parameter(Mandatory = false)]
        public string DisplayName { get; set; }

        [Parameter(Mandatory = false)]
        public ArrayList Lines { get; set; }

        [Parameter(Mandatory = false)]
        public ELOPackage Package { get; set; }

        [Parameter(Mandatory = false)]
        public string LevelId { get; set; }

        [Parameter(Mandatory = false)]
        public Hashtable LanguageCaptions { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            using (var conn = Connection.CreateIXWrapper())
            {
                // When only Id is given, Id also serves as the name.
                if (string.IsNullOrEmpty(Name))
                    Name = Id;

                var package = Package ?? new ELOPackage(); // without a package the aspect keeps its plain name
                var aspectName = package.BuildAspectName(Name);
                var aspect = conn.ReadAspect(aspectName);
                // An existing aspect keeps its package unless Package was passed explicitly.
                if (aspect == null)
                    aspect = package.NewAspect(aspectName);
                else if (Package != null)
                    aspect.Package = Package;

                // Both values are assigned even when their parameters are omitted, so leaving them
                // out sets them to null on an existing aspect.
                aspect.PackageName = LevelId;
                aspect.DisplayName = DisplayName;

                if (Lines != null)
                {
                    // OfType drops, without error, each list element that is not an ELOAspectLine.
                    // Each kept line replaces the line with the same Key or is added as a new one,
                    // and lines not mentioned stay as they were.
                    var linesList = Lines.OfType<ELOAspectLine>().ToList();
                    foreach (var line in linesList)
                    {
                        aspect.Lines[line.Key] = line;
                    }
                }

                if (LanguageCaptions != null)
                {
                    foreach(DictionaryEntry de in LanguageCaptions)
                    {
                        // Keys and values are converted to strings, and each caption replaces any
                        // existing caption with the same key.
                        aspect.LanguageCaptions[Convert.ToString(de.Key)] = Convert.ToString(de.Value);
                    }
                }

                conn.WriteAspect(aspect, true);
                WriteObject(aspect);
            }
        }
    }
}
