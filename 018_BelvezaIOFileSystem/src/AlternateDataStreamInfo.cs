/*
 * One NTFS alternate data stream of a file: Exists lists the file's streams (FindFirstStreamW),
 * OpenRead and OpenWrite open "file:name:$DATA" with CreateFileW; OpenWrite creates the stream or
 * replaces its content. Windows only.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Belveza.IO.FileSystem
{
    public class AlternateDataStreamInfo
    {
        private const uint GENERIC_READ = 0x80000000;
        private const uint GENERIC_WRITE = 0x40000000;
        private const uint FILE_SHARE_READ = 0x00000001;
        private const uint CREATE_ALWAYS = 2;
        private const uint OPEN_EXISTING = 3;
        private const int ERROR_HANDLE_EOF = 38;
        private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct WIN32_FIND_STREAM_DATA
        {
            public long StreamSize;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 296)]
            public string cStreamName;
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern SafeFileHandle CreateFileW(string lpFileName, uint dwDesiredAccess, uint dwShareMode, IntPtr lpSecurityAttributes,
            uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr FindFirstStreamW(string lpFileName, int infoLevel, out WIN32_FIND_STREAM_DATA lpFindStreamData, uint dwFlags);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool FindNextStreamW(IntPtr hFindStream, out WIN32_FIND_STREAM_DATA lpFindStreamData);

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool FindClose(IntPtr hFindFile);

        private readonly string m_fileName;
        private readonly string m_streamName;

        internal AlternateDataStreamInfo(string fileName, string streamName)
        {
            m_fileName = fileName;
            m_streamName = streamName;
        }

        public string Name
        {
            get { return m_streamName; }
        }

        private string StreamPath
        {
            get { return m_fileName + ":" + m_streamName + ":$DATA"; }
        }

        public bool Exists
        {
            get
            {
                WIN32_FIND_STREAM_DATA data;
                IntPtr find = FindFirstStreamW(m_fileName, 0, out data, 0);
                if (find == INVALID_HANDLE_VALUE)
                    return false;
                try
                {
                    string wanted = ":" + m_streamName + ":$DATA";
                    do
                    {
                        if (string.Equals(data.cStreamName, wanted, StringComparison.OrdinalIgnoreCase))
                            return true;
                    } while (FindNextStreamW(find, out data));

                    int error = Marshal.GetLastWin32Error();
                    if (error != ERROR_HANDLE_EOF)
                        throw new Win32Exception(error);
                    return false;
                }
                finally
                {
                    FindClose(find);
                }
            }
        }

        public FileStream OpenRead()
        {
            return Open(GENERIC_READ, OPEN_EXISTING, FileAccess.Read);
        }

        public FileStream OpenWrite()
        {
            return Open(GENERIC_WRITE, CREATE_ALWAYS, FileAccess.Write);
        }

        private FileStream Open(uint access, uint disposition, FileAccess fileAccess)
        {
            SafeFileHandle handle = CreateFileW(StreamPath, access, FILE_SHARE_READ, IntPtr.Zero, disposition, 0, IntPtr.Zero);
            if (handle.IsInvalid)
            {
                int error = Marshal.GetLastWin32Error();
                handle.Dispose();
                throw new IOException("Cannot open stream " + StreamPath, new Win32Exception(error));
            }
            return new FileStream(handle, fileAccess);
        }
    }
}
