/*
 * Builds an import configuration from the parameters and runs a directory import into
 * TargetParentID through the current connection, with log output sent to a colored console
 * appender. All work happens in BeginProcessing, so it runs once per invocation and not once per
 * pipeline input.
 */
using System;
using System.Linq;
using System.Management.Automation;
using Belveza.FileImporter4ELO;
using Belveza.FileImporter4ELO.Config;

namespace CalriZa
{
    /// <summary>
    /// Imports data from file systems into ELO
    /// </summary>
    [Cmdlet("Import", "ELOFromFileSystem")]
    public class ImportELOFromFileSystemCmd : IXCmdlet
    {
        [Parameter(Mandatory = true, HelpMessage = "Target parent id of import")]
        public String TargetParentID { get; set; }
        [Parameter(Mandatory = true, HelpMessage = "Source folders")]
        public String[] SourceFolders { get; set; } = new String[0];
        [Parameter(Mandatory = false, HelpMessage = "Exclude folders")]
        public String[] ExcludeFolders { get; set; } = new String[0];


        protected override void BeginProcessing()
        {
            // Installed first so the importer's log messages appear on the console; Log4NetUtils
            // ignores repeat calls.
            Log4NetUtils.InstallConsoleAppender();
            base.BeginProcessing();
            
            MigrationConfig migConfig = new MigrationConfig();
            migConfig.TargetParentID = TargetParentID;
            foreach (var folder in SourceFolders)
            {
                migConfig.SourceFolders.Add(new Folder() { Path = folder});
            }

            foreach (var exContainer in ExcludeFolders)
            {
                // Exclusions go into the same SourceFolders list, marked with Exclude, and that
                // whole list is passed to ImportDirectories.
                migConfig.SourceFolders.Add(new Folder() { Path = exContainer, Exclude = true });
            }
            
            ELODirectoryImporter importer = new ELODirectoryImporter(migConfig, Connection.IXConnection);
            importer.ImportDirectories(migConfig.SourceFolders.ToArray(), TargetParentID);
        }
    }
}
