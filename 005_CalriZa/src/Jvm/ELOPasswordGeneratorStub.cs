/*
 * Finds a Java runtime and runs a Java class as a child process, with every file of a library
 * directory on the classpath and the password and options as arguments, returning the trimmed
 * standard output. GetJavaVMPath searches the Windows registry, then JRE_HOME and JAVA_HOME for
 * jvm.dll, then, off Windows, the java launcher. With getJavaExePath it turns the hit into the
 * path of a tool in the bin directory. DecryptPassword and EncryptPassword quote user values
 * through QuoteArgument and throw on a non-zero exit with the password masked. Only
 * DecryptPassword records its command line in the static m_lastCommandLine.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.IO;

namespace CalriZa.Jvm
{
    public class ELOPasswordGeneratorStub
    {
        #region Static Fields

        /// <summary>
        /// Subkeys under this local machine key are scanned in turn for a RuntimeLib value.
        /// </summary>
        private const string JAVA_RTL_KEY = @"SOFTWARE\JavaSoft\Java Runtime Environment";

        /// <summary>
        /// Static, so all instances share it. It is null until the first DecryptPassword call,
        /// which stores the command line as built rather than the masked form.
        /// </summary>
        private static string m_lastCommandLine;

        #endregion

        #region Public Properties

        public static string LastCommandLine
        {
            get { return m_lastCommandLine; }
        }

        /// <summary>
        /// Runs the same search but returns bin\keytool.exe on Windows, or bin/keytool beside the
        /// resolved java launcher elsewhere.
        /// </summary>
        public static string GetJavaKeyToolPath()
        {
            return GetJavaVMPath(getJavaExePath: true, javaExeName: "keytool.exe");
        }

        /// <summary>
        /// Returns the first hit from the registry, the environment variables and PATH, in that
        /// order, or an empty string when none is found.
        /// </summary>
        public static string GetJavaVMPath(bool getJavaExePath = false, string javaExeName = "java.exe")
        {
            string path = String.Empty;

            // Open the Java key and iterate all sub keys
            RegistryKey regJavaKey = OperatingSystem.IsWindows() ? Registry.LocalMachine.OpenSubKey(JAVA_RTL_KEY) : null;
            if (regJavaKey != null)
            {
                foreach (string key in regJavaKey.GetSubKeyNames())
                {
                    RegistryKey regSubKey = regJavaKey.OpenSubKey(key);
                    string runtimeLib = (string)regSubKey.GetValue("RuntimeLib", null);
                    regSubKey.Close();
                    if (runtimeLib != null)
                    {
                        // check for server jvm also ( since 1.7 u 40)
                        if (!System.IO.File.Exists(runtimeLib))
                            runtimeLib = runtimeLib.Replace(@"\client\", @"\server\");

                        path = runtimeLib;
                        break;
                    }
                }
                regJavaKey.Close();
            }

            // If not able to find jvm.dll in registry, check for jvm.dll in usual directory
            if (string.IsNullOrEmpty(path))
            {
                // JRE_HOME is tried before JAVA_HOME, and within each the server jvm.dll before
                // the client one; these backslash paths follow the Windows layout.
                foreach (string env in new string[] { "JRE_HOME", "JAVA_HOME" })
                {
                    string homePath = Environment.GetEnvironmentVariable(env);
                    if (!string.IsNullOrEmpty(homePath) && Directory.Exists(homePath))
                    {

                        string jvmpath = @"bin\server\jvm.dll";
                        string dllPath = System.IO.Path.Combine(homePath, jvmpath);
                        if (System.IO.File.Exists(dllPath))
                        {
                            path = dllPath;
                            break;
                        }
                        else
                        {
                            jvmpath = @"bin\client\jvm.dll";
                            dllPath = System.IO.Path.Combine(homePath, jvmpath);
                            if (System.IO.File.Exists(dllPath))
                            {
                                path = dllPath;
                                break;
                            }
                        }
                    }
                }
            }

            // Off Windows (no registry, no jvm.dll): the java of JRE_HOME, JAVA_HOME or the PATH, at its real location (<home>/bin/java)
            if (string.IsNullOrEmpty(path) && !OperatingSystem.IsWindows())
            {
                // Candidates are JRE_HOME/bin, JAVA_HOME/bin, then each PATH entry, each joined
                // with java, and the first existing file wins. An empty PATH entry yields the bare
                // name java, looked up relative to the current directory.
                string java = new[] { "JRE_HOME", "JAVA_HOME" }.Select(Environment.GetEnvironmentVariable).Where(h => !string.IsNullOrEmpty(h)).Select(h => Path.Combine(h, "bin"))
                    .Concat((Environment.GetEnvironmentVariable("PATH") ?? string.Empty).Split(Path.PathSeparator)).Select(d => Path.Combine(d, "java")).FirstOrDefault(File.Exists);
                if (java != null)
                {
                    // Follows the link chain to the final file, so /usr/bin/java resolves into its
                    // JDK bin directory; a non-link gives null and the path stays. A tool then
                    // maps to its extensionless name in that bin directory, and the library maps
                    // to ../lib/server/libjvm.so.
                    java = new FileInfo(java).ResolveLinkTarget(true)?.FullName ?? java;
                    return getJavaExePath ? Path.Combine(Path.GetDirectoryName(java), Path.GetFileNameWithoutExtension(javaExeName))
                        : Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(java)), "lib", "server", "libjvm.so");
                }
            }

            // Goes two directories up from the library, then appends the tool name:
            // C:\jre\bin\server\jvm.dll becomes C:\jre\bin\java.exe.
            if (!string.IsNullOrEmpty(path) & getJavaExePath)
            {
                path = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(path)), javaExeName);
            }

            return path;
        }

        public string DecryptPassword(string pwd, string libPath = null, string jvmPath = null)
        {
            StringBuilder sb = new StringBuilder();

            if (string.IsNullOrEmpty(jvmPath))
                jvmPath = GetJavaVMPath(getJavaExePath: true);

            string dllPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (string.IsNullOrEmpty(libPath))
                libPath = Path.Combine(dllPath, "jarFiles");

            string libDir = libPath;

            // Every file in the directory goes on the classpath, not only .jar files and without
            // recursion, and a missing directory makes GetFiles throw.
            string[] libFiles = Directory.GetFiles(libDir);


            string result = null;

            // Entries are joined with the platform path separator (; on Windows, : elsewhere), and
            // the whole list is wrapped in one pair of quotes.
            sb.Append("-cp \"" + string.Join(Path.PathSeparator.ToString(), libFiles) + "\"");
            sb.Append(" eu.belveza.elo.easyapi.ELOPasswordGenerator");

            if (!string.IsNullOrEmpty(pwd))
                sb.Append(" /pwd " + QuoteArgument(pwd));

            ProcessStartInfo info = new ProcessStartInfo();
            info.Arguments = sb.ToString();
            info.FileName = jvmPath;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            info.UseShellExecute = false;
            info.WindowStyle = ProcessWindowStyle.Hidden;
            info.CreateNoWindow = true;

            string fullCommand = "\"" + jvmPath + "\" " + sb.ToString();
            m_lastCommandLine = fullCommand;
            // Masking replaces the exact quoted form that was inserted, so the exception text
            // shows "***" in place of the password.
            string maskedCommand = string.IsNullOrEmpty(pwd) ? fullCommand : fullCommand.Replace(QuoteArgument(pwd), "\"***\"");

            using (Process proc = Process.Start(info))
            {
                // Standard error is drained asynchronously while standard output is read to the
                // end, so neither pipe can fill up and stall the child before WaitForExit.
                var errTask = proc.StandardError.ReadToEndAsync();
                string output = proc.StandardOutput.ReadToEnd();
                proc.WaitForExit();
                // On exit code 0 the trimmed standard output is the result; otherwise the
                // collected error text is awaited and reported in the exception.
                if (proc.ExitCode == 0)
                {
                    result = output.Trim();
                }
                else
                {
                    string errText = errTask.Result;
                    throw new Exception("Unexpected exit code: " + proc.ExitCode + ", command line " + maskedCommand + ", error text " + errText);
                }
            }

            return result;
        }

        /// <summary>
        /// Each optional setting is appended as its own switch only when given, in the order min,
        /// max, digits, specialchars, caps, pwd, configdir, username. Unlike DecryptPassword, it
        /// always looks up the launcher and throws when none is found.
        /// </summary>
        public string EncryptPassword(string pwd, string libPath = null, string configDir = null, string userName = null,
            int? minLen = null, int? maxLen = null, int? digitCount = null, int? specialCharCount = null, int? caps = null)
        {
            StringBuilder sb = new StringBuilder();

            string jvmPath = GetJavaVMPath(getJavaExePath: true);
            if (string.IsNullOrEmpty(jvmPath))
                throw new Exception("Cannot find JVM path. Please install Amazon Corretto or other JVM.");

            string dllPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (string.IsNullOrEmpty(libPath))
                libPath = Path.Combine(dllPath, "jarFiles");

            string libDir = libPath;

            string[] libFiles = Directory.GetFiles(libDir);


            string result = null;

            sb.Append("-cp \"" + string.Join(Path.PathSeparator.ToString(), libFiles) + "\"");


            sb.Append(" eu.belveza.elo.easyapi.ELOPasswordGenerator");

            if (minLen.HasValue)
                sb.Append(" /min " + minLen.Value.ToString());

            if (maxLen.HasValue)
                sb.Append(" /max " + maxLen.Value.ToString());

            if (digitCount.HasValue)
                sb.Append(" /digits " + digitCount.Value.ToString());

            if (specialCharCount.HasValue)
                sb.Append(" /specialchars " + specialCharCount.Value.ToString());

            if (caps.HasValue)
                sb.Append(" /caps " + caps.Value.ToString());

            if (!string.IsNullOrEmpty(pwd))
                sb.Append(" /pwd " + QuoteArgument(pwd));

            if (!string.IsNullOrEmpty(configDir))
                sb.Append(" /configdir " + QuoteArgument(configDir));

            if (!string.IsNullOrEmpty(userName))
                sb.Append(" /username " + QuoteArgument(userName));

            ProcessStartInfo info = new ProcessStartInfo();
            info.Arguments = sb.ToString();
            info.FileName = jvmPath;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            info.UseShellExecute = false;
            info.WindowStyle = ProcessWindowStyle.Hidden;
            info.CreateNoWindow = true;

            string fullCommand = "\"" + jvmPath + "\" " + sb.ToString();
            // Only the password is masked; configDir and userName appear in the message as passed.
            string maskedCommand = string.IsNullOrEmpty(pwd) ? fullCommand : fullCommand.Replace(QuoteArgument(pwd), "\"***\"");

            using (Process proc = Process.Start(info))
            {
                var errTask = proc.StandardError.ReadToEndAsync();
                string output = proc.StandardOutput.ReadToEnd();
                proc.WaitForExit();
                if (proc.ExitCode == 0)
                {
                    result = output.Trim();
                }
                else
                {
                    string errText = errTask.Result;
                    throw new Exception("Unexpected exit code: " + proc.ExitCode + ", command line " + maskedCommand + ", error text " + errText);
                }
            }

            return result;
        }

        /// <summary>
        /// Wraps a value in double quotes by the Windows argument rules. Backslashes before a quote
        /// are doubled and the quote is escaped, trailing backslashes are doubled before the
        /// closing quote, and other backslashes stay single. So a"b becomes "a\"b", a\"b becomes
        /// "a\\\"b", and C:\dir\ becomes "C:\dir\\".
        /// </summary>
        private static string QuoteArgument(string value)
        {
            StringBuilder sb = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in value)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                if (c == '"')
                    sb.Append('\\', backslashes * 2 + 1);
                else
                    sb.Append('\\', backslashes);
                backslashes = 0;
                sb.Append(c);
            }
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }

        #endregion
    }
}
