/*
 * Splits one command line string into separate arguments with the Windows shell function
 * CommandLineToArgvW, so quoting follows Windows command line rules.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace CalriZa
{
    internal static class CommandLineHelper
    {
        [DllImport("shell32.dll", SetLastError = true)]
        static extern IntPtr CommandLineToArgvW(
            [MarshalAs(UnmanagedType.LPWStr)] string lpCmdLine, out int pNumArgs);

        [DllImport("kernel32.dll")]
        static extern IntPtr LocalFree(IntPtr hMem);

        /// <summary>
        /// Splits an arguments string like it will be used for a commandline
        /// </summary>
        public static string[] SplitArgs(string unsplitArgumentLine)
        {
            int numberOfArgs;
            IntPtr ptrToSplitArgs;

            // The output count gives how many entries the returned pointer array holds.
            ptrToSplitArgs = CommandLineToArgvW(unsplitArgumentLine, out numberOfArgs);

            // A null pointer raises ArgumentException, with the last Win32 error as the inner
            // exception.
            if (ptrToSplitArgs == IntPtr.Zero)
                throw new ArgumentException("Unable to split argument.",
                    new Win32Exception());
            try
            {
                var splitArgs = new String[numberOfArgs];

                for (int i = 0; i < numberOfArgs; i++)
                    splitArgs[i] = Marshal.PtrToStringUni(
                        Marshal.ReadIntPtr(ptrToSplitArgs, i * IntPtr.Size));

                return splitArgs;
            }
            finally
            {
                // Runs even if copying an argument fails, so the native array is always freed
                // after the managed strings are built.
                LocalFree(ptrToSplitArgs);
            }
        }
    }
}
