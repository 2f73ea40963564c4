/*
 * A file seen through the Win32 API, which reaches what System.IO does not: its NTFS alternate
 * data streams ("file.txt:name"). Windows only.
 */
using System.IO;

namespace Belveza.IO.FileSystem
{
    public class Win32FileInfo
    {
        private readonly string m_fullName;

        public Win32FileInfo(string fileName)
        {
            m_fullName = Path.GetFullPath(fileName);
        }

        public string FullName
        {
            get { return m_fullName; }
        }

        /// <summary>
        /// The named alternate data stream of the file, whether it exists or not.
        /// </summary>
        public AlternateDataStreamInfo GetAlternateStream(string streamName)
        {
            return new AlternateDataStreamInfo(m_fullName, streamName);
        }
    }
}
