/*
 * Installs a plugin JAR either by copying it straight into the server's plugin directories or by
 * uploading its content through the plugin service. In direct mode the target folders come from
 * the "osgiPluginDirectories" entries of the "eloixopt" map; each existing folder gets a
 * timestamped backup of the replaced file and then the new file, with per-folder failures turned
 * into warnings. Otherwise a stream is taken from the parameter, opened from the file, or
 * downloaded from the URL, uploaded, and the returned plugin id is written out. Only streams
 * opened here are disposed.
 */
using JalteTia.IndexServer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;

namespace CalriZa
{
    /// <summary>
    /// Install an ELO plugin (JAR)
    /// </summary>
    [Cmdlet(VerbsLifecycle.Install, "ELOPlugin")]
    public class InstallELOPluginCmd : IXCmdlet
    {
        /// <summary>
        /// Define the JAR file name containing the plugin
        /// </summary>
        [Parameter(Mandatory = true, ParameterSetName = "ByFileName")]
        public string FileName { get; set; }

        /// <summary>
        /// Define the JAR file content stream containing the plugin to be installed
        /// </summary>
        [Parameter(Mandatory = true, ParameterSetName = "ByStream")]
        public System.IO.Stream Stream { get; set; }

        /// <summary>
        /// Define the JAR file URL containing the plugin to be installed
        /// </summary>
        [Parameter(Mandatory = true, ParameterSetName = "ByUrl")]
        public string Url { get; set; }

        /// <summary>
        /// Install the plugin directly on the file system (ELO application needs to be restarted)
        /// </summary>
        [Parameter(Mandatory = false)]
        public SwitchParameter Direct { get; set; }

        /// <summary>
        /// Install the plugin as a hotfix i.e. overwrites an existing plugin with
        /// the same symbolic name and an increasing version number
        /// </summary>
        [Parameter(Mandatory = false)]
        public SwitchParameter Hotfix { get; set; }

        /// <summary>
        /// Process record
        /// </summary>
        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // Tracks ownership so a stream passed in through the ByStream set is never disposed
            // here.
            var weOpenedTheStream = false;

            try
            {
                if (Direct.ToBool())
                {

                    // Direct mode copies files by path, so only the ByFileName set can reach the
                    // copy loop.
                    if (ParameterSetName == "ByUrl") throw new Exception("Direct installation does not support URLs");
                    if (ParameterSetName == "ByStream") throw new Exception("Direct installation does not support streams");

                    var md = Connection.IXConnection.Ix.checkoutMap("eloixopt", null, null, LockC.NO);

                    // Keys are matched case-insensitively, and several entries may yield several
                    // folders.
                    var pluginFolders = md.mapItems.Where(i => String.Compare(i.Value.key, "osgiPluginDirectories", true) == 0).Select(i => i.Value.value).ToList();
                    var plugInFolders = new List<string>();

                    // Folders that do not exist are skipped without a warning; if none exist,
                    // nothing is copied and nothing is written out.
                    foreach (var f in pluginFolders)
                    {
                        if (System.IO.Directory.Exists(f))
                        {
                            plugInFolders.Add(f);
                        }
                    }

                    foreach (var pluginFolder in plugInFolders)
                    {
                        var destPluginFile = System.IO.Path.Combine(pluginFolder, System.IO.Path.GetFileName(FileName));
                        var fileNameOnly = System.IO.Path.GetFileNameWithoutExtension(FileName);
                        // The symbolic name is the part of the file name before the first
                        // underscore; "my.plugin_1.2.jar" gives "my.plugin".
                        var symbName = fileNameOnly.Split('_')[0];

                        if (Hotfix.ToBool())
                        {
                            // The wildcard is only a prefix filter; the exact comparison then
                            // keeps files whose part before the first underscore equals the
                            // symbolic name, case-insensitively, so "my.pluginx_1.jar" is
                            // excluded.
                            var files = System.IO.Directory.GetFiles(pluginFolder, symbName + "*.jar")
                                .Where(f => String.Compare(System.IO.Path.GetFileNameWithoutExtension(f).Split('_')[0], symbName, true) == 0)
                                .ToArray();

                            // When several files match, the first one returned by the file system
                            // is overwritten.
                            if (files.Length > 0)
                            {
                                WriteVerbose($"Hotfix mode patching the file {files[0]}");
                                destPluginFile = files[0];
                            }
                        }

                        try
                        {                            
                            // The backup name carries a timestamp to the second, and this Copy
                            // does not overwrite an existing file.
                            if (System.IO.File.Exists(destPluginFile))
                            {
                                // Backup

                                System.IO.File.Copy(destPluginFile, destPluginFile + ".backup" + System.DateTime.Now.ToString("yyyyMMddHHmmss"));
                            }

                            WriteVerbose($"Copying file {FileName} --> {destPluginFile}");

                            // The overwriting copy runs only after the backup step, so the old
                            // file is backed up before being replaced.
                            System.IO.File.Copy(FileName, destPluginFile, true);
                        }
                        catch (Exception ex)
                        {
                            // The error is reported and the loop moves on, so one failing folder
                            // does not stop the others.
                            WriteWarning($"Error copying file {FileName} --> {destPluginFile}: {ex.Message}");
                        }
                    }

                }
                else
                {
                    #region Acquire Stream

                    // For ByStream nothing is acquired; the caller's stream is used as is.
                    if (ParameterSetName == "ByFileName")
                    {

                        Stream = new System.IO.FileStream(FileName,
                            System.IO.FileMode.Open,
                            System.IO.FileAccess.Read,
                            System.IO.FileShare.Read);

                        weOpenedTheStream = true;
                    }
                    else if (ParameterSetName == "ByUrl")
                    {
                        using (var wc = new System.Net.WebClient())
                        {
                            // The whole download is held in memory; the MemoryStream outlives the
                            // disposed WebClient and is released in the finally block.
                            Stream = new System.IO.MemoryStream(wc.DownloadData(Url));
                            weOpenedTheStream = true;
                        }
                    }

                    #endregion

                    // The upload reads the stream from its current position, and the id it returns
                    // is written to the pipeline.
                    var pluginid = Connection.IXConnection.bclient.PluginService.upload(Stream);
                    WriteVerbose($"Plugin with id ({pluginid}) installed");
                    WriteObject(pluginid);
                }
            }
            finally
            {
                if (weOpenedTheStream)
                {
                    Stream.Dispose();
                }
            }
        }
    }
}
