/*
 * File type checks for documents before they are stored.
 */
using System.IO;
using System.Text;

namespace Belveza.Runtime.Wrappers.ELOIndexServerBS.DocumentHelpers
{
    public static class DocumentHelpers
    {
        private static readonly byte[] COMPOUND_FILE_SIGNATURE = { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };
        // Every Outlook message holds this stream; directory entry names are stored as UTF-16LE.
        private static readonly byte[] MSG_PROPERTY_STREAM = Encoding.Unicode.GetBytes("__properties_version1.0");

        /// <summary>
        /// True if the file is an Outlook message: a compound file that contains the message property stream.
        /// </summary>
        public static bool IsMSGFile(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
                return false;

            byte[] data = File.ReadAllBytes(fileName);
            if (data.Length < 512)
                return false;
            for (int i = 0; i < COMPOUND_FILE_SIGNATURE.Length; i++)
            {
                if (data[i] != COMPOUND_FILE_SIGNATURE[i])
                    return false;
            }
            return IndexOf(data, MSG_PROPERTY_STREAM) >= 0;
        }

        /// <summary>
        /// True if the file is a PDF document: it begins with the header "%PDF-".
        /// </summary>
        public static bool IsPDFFile(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
                return false;

            byte[] header = new byte[5];
            using (var fs = File.OpenRead(fileName))
                return fs.Read(header, 0, header.Length) == header.Length && Encoding.ASCII.GetString(header) == "%PDF-";
        }

        private static int IndexOf(byte[] data, byte[] pattern)
        {
            for (int i = 0; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                    j++;
                if (j == pattern.Length)
                    return i;
            }
            return -1;
        }
    }
}
