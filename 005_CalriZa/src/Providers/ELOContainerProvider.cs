/*
 * Registers a PowerShell container provider named ELOContainer whose own logic is path validation.
 * Backslashes become slashes, and a path is valid only when it is non-empty and has no empty
 * segment.
 */
using System;
using System.Management.Automation;
using System.Management.Automation.Provider;
using System.Management.Automation.Runspaces;

namespace CalriZa.Providers
{
    /// <summary>
    /// ELO data provider for generic nodes, documents and folders
    /// </summary>
    [CmdletProvider("ELOContainer", ProviderCapabilities.None)]
    public class ELOContainerProvider : ContainerCmdletProvider
    {
        private String pathSeparator = @"/";

        /// <summary>
        /// normalize
        /// </summary> 
        private String normalizePath(String path)
        {
            // ok
            String rtn = path;
            if (!String.IsNullOrEmpty(path))
            {
                rtn = path.Replace("\\", this.pathSeparator);
            }
            return rtn;
        }

        protected override bool IsValidPath(string path)
        {
            bool valid = true;

            if (String.IsNullOrEmpty(path))
            {
                return false;
            }

            // normalize
            path = this.normalizePath(path);

            // split into path elements
            string[] pathElements = path.Split(this.pathSeparator.ToCharArray());

            // An empty segment comes from a leading, trailing or doubled separator, so '/a/b',
            // 'a/' and 'a//b' are invalid, while 'a\b' passes after normalizing.
            foreach (String pe in pathElements)
            {
                // empty
                if (pe.Length == 0)
                {
                    valid = false;
                }
            }

            return valid;
        }
    }
}
