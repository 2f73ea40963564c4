/*
 * Splits a service command line into program and arguments. A quoted program ends at its closing
 * quote; an unquoted one at ".exe" (so paths with spaces such as C:\Program Files\x\svc.exe keep
 * together), or else at the first space.
 */
using System;

namespace Belveza.Management.Services
{
    public static class ArgumentParser
    {
        /// <summary>
        /// Example: "\"C:\Program Files\ELO\prunsrv.exe\" //RS//ELO-x" gives
        /// C:\Program Files\ELO\prunsrv.exe.
        /// </summary>
        public static string StripArguments(string commandLine)
        {
            if (string.IsNullOrEmpty(commandLine))
                return commandLine;

            string line = commandLine.Trim();
            if (line.StartsWith("\""))
            {
                int end = line.IndexOf('"', 1);
                return end < 0 ? line.Substring(1) : line.Substring(1, end - 1);
            }

            int exe = line.IndexOf(".exe", StringComparison.OrdinalIgnoreCase);
            if (exe >= 0 && (exe + 4 == line.Length || char.IsWhiteSpace(line[exe + 4])))
                return line.Substring(0, exe + 4);

            int space = line.IndexOf(' ');
            return space < 0 ? line : line.Substring(0, space);
        }
    }
}
