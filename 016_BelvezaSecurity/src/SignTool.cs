/*
 * Signs files (MSI, EXE, DLL) with the certificate of a PFX file through signtool.exe of the
 * Windows SDK: SHA-256 file digest and, when a timestamp server is given, an RFC 3161 time stamp.
 * Windows only; signtool.exe is looked up in the Windows Kits folders and on the PATH.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Belveza.Security
{
    public static class SignTool
    {
        /// <summary>
        /// Returns true when signtool reports success. Failures (signtool missing, a non-zero exit
        /// code) return false, or throw when throwOnError is set.
        /// </summary>
        public static bool SignWithCert(string fileName, string pfxFileName, string pfxPassword, string timestampServerUrl, bool throwOnError)
        {
            try
            {
                string exe = FindSignTool();
                if (exe == null)
                    throw new FileNotFoundException("signtool.exe of the Windows SDK was not found");

                List<string> args = new List<string> { "sign", "/f", Quote(pfxFileName) };
                if (!string.IsNullOrEmpty(pfxPassword))
                {
                    args.Add("/p");
                    args.Add(Quote(pfxPassword));
                }
                args.Add("/fd");
                args.Add("SHA256");
                if (!string.IsNullOrEmpty(timestampServerUrl))
                {
                    args.Add("/tr");
                    args.Add(Quote(timestampServerUrl));
                    args.Add("/td");
                    args.Add("SHA256");
                }
                args.Add(Quote(fileName));

                ProcessStartInfo psi = new ProcessStartInfo(exe, string.Join(" ", args))
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                };
                using (Process p = Process.Start(psi))
                {
                    string output = p.StandardOutput.ReadToEnd();
                    string error = p.StandardError.ReadToEnd();
                    p.WaitForExit();
                    if (p.ExitCode != 0)
                        throw new Exception("signtool failed (" + p.ExitCode + "): " + error + output);
                }
                return true;
            }
            catch (Exception)
            {
                if (throwOnError)
                    throw;
                return false;
            }
        }

        private static string Quote(string arg)
        {
            return "\"" + arg.Replace("\"", "\\\"") + "\"";
        }

        private static string FindSignTool()
        {
            string arch = Environment.Is64BitOperatingSystem ? "x64" : "x86";
            foreach (string pf in new[] { Environment.GetEnvironmentVariable("ProgramFiles(x86)"), Environment.GetEnvironmentVariable("ProgramFiles") })
            {
                if (string.IsNullOrEmpty(pf))
                    continue;
                string bin = Path.Combine(pf, "Windows Kits", "10", "bin");
                if (!Directory.Exists(bin))
                    continue;
                string found = Directory.GetDirectories(bin)
                    .OrderByDescending(d => d, StringComparer.OrdinalIgnoreCase)
                    .Select(d => Path.Combine(d, arch, "signtool.exe"))
                    .FirstOrDefault(File.Exists);
                if (found == null && File.Exists(Path.Combine(bin, arch, "signtool.exe")))
                    found = Path.Combine(bin, arch, "signtool.exe");
                if (found != null)
                    return found;
            }

            foreach (string dir in (Environment.GetEnvironmentVariable("PATH") ?? string.Empty).Split(Path.PathSeparator))
            {
                if (string.IsNullOrEmpty(dir))
                    continue;
                string candidate = Path.Combine(dir.Trim(), "signtool.exe");
                if (File.Exists(candidate))
                    return candidate;
            }
            return null;
        }
    }
}
