/*
 * Small extension methods used by the cmdlets: copying a directory tree, building a cmdlet's
 * Verb-Noun name, finding the connection handle kept in PowerShell session state, and matching a
 * user record against a name, GUID or id. The handle lookup gets its variable name from
 * GetIXConnectionSessionVarName, so whatever stores the handle must use that same name.
 */
using System;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Reflection;
using System.Management.Automation.Internal;

namespace CalriZa
{
    public static class Extensions
    {
        /// <summary>
        /// Creates the destination, then every subdirectory, then copies every file. Each target
        /// path is made by replacing the source's full path text with destinationPath. With
        /// overwrite false, File.Copy throws when a target file already exists. Returns the
        /// destination directory.
        /// </summary>
        public static DirectoryInfo CopyTo(this DirectoryInfo sourceDir, string destinationPath,
            bool overwrite = false)
        {
            var sourcePath = sourceDir.FullName;

            var destination = new DirectoryInfo(destinationPath);
            destination.Create();

            // Directories are created before any file is copied, so every File.Copy target folder
            // already exists.
            foreach (var directory in Directory.EnumerateDirectories(sourcePath, "*",
                SearchOption.AllDirectories))
            {
                if (!Directory.Exists(directory.Replace(sourcePath, destinationPath)))
                    Directory.CreateDirectory(directory.Replace(sourcePath, destinationPath));
            }

            foreach (var file in Directory.EnumerateFiles(sourcePath, "*", SearchOption.AllDirectories))
                File.Copy(file, file.Replace(sourcePath, destinationPath), overwrite);

            return destination;
        }


        public static string GetCommandName(this PSCmdlet cmdlet)
        {
            string commandName = null;
            // Takes the first CmdletAttribute found, including inherited ones; a cmdlet type
            // without one yields a null name.
            CmdletAttribute cmdletAttrib = cmdlet.GetType().GetCustomAttributes(typeof(CmdletAttribute), true).FirstOrDefault() as CmdletAttribute;
            if (cmdletAttrib != null)
            {
                // For example, verb "Format" and noun "ELOACL" give "Format-ELOACL".
                commandName = cmdletAttrib.VerbName + "-" + cmdletAttrib.NounName;
            }

            return commandName;
        }

        /// <summary>
        /// Returns null when the cmdlet or its session state is null, when the variable is missing
        /// or is not an IXConnectionHandle, or when any lookup throws.
        /// </summary>
        public static IXConnectionHandle GetIXConnectionHandle(this PSCmdlet cmdlet)
        {
            try
            {
                IXConnectionHandle result = null;

                if (result == null && cmdlet != null && cmdlet.SessionState != null)
                {
                    String variableName = cmdlet.GetIXConnectionSessionVarName();

                    result = cmdlet.SessionState.PSVariable.GetValue(variableName) as IXConnectionHandle;
                }

                return result;
            }
            catch (Exception) { return null; }
        }

        /// <summary>
        /// The name is "IXConnection", with "_" and the SessionId session variable appended when
        /// that is set; for example, SessionId "7" gives "IXConnection_7". The result is null
        /// without session state, or when a non-string SessionId makes the cast throw.
        /// </summary>
        public static string GetIXConnectionSessionVarName(this PSCmdlet cmdlet)
        {
            string result = null;
            try
            {
                if (cmdlet != null && cmdlet.SessionState != null)
                {
                    string sessionId = (string)cmdlet.SessionState.PSVariable.GetValue("SessionId");
                    result = "IXConnection";
                    if (!String.IsNullOrEmpty(sessionId))
                    {
                        result += "_" + sessionId;
                    }

                }
            }
            catch (Exception) { }
            return result;
        }

        /// <summary>
        /// Name and GUID compare case-insensitively. The numeric id compares against its ToString
        /// text with the default case-sensitive compare.
        /// </summary>
        public static bool MatchUserIdOrName(this JalteTia.IndexServer.UserInfo uinfo, string name)
        {
            bool bResult = false;
            if (String.Compare(uinfo.name, name, true) == 0) bResult = true;
            else if (String.Compare(uinfo.guid, name, true) == 0) bResult = true;
            else if (String.Compare(uinfo.id.ToString(), name) == 0) bResult = true;
            return bResult;
        }
    }
}
