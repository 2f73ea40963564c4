using System;
using System.IO;
using System.Text;

namespace Belveza.Imaging
{
    /// <summary>
    /// this static class allows to determine the format of a file
    /// </summary>
    public static class FormatDetector
    {
        /// <summary>
        /// check if the file in question is a PDF (by checking whether it starts with '%PDF')
        /// </summary>
        /// <param name="fileName">path to the file to check</param>
        public static bool IsPDF(string fileName)
        {
            Boolean rslt = false;
            using (FileStream fs = File.OpenRead(fileName))
            {
                Byte[] bytes = new Byte[4];
                int read = fs.Read(bytes, 0, bytes.Length);
                if (read == 4)
                {
                    string idstring = Encoding.Default.GetString(bytes, 0, read);
                    if (String.Compare(idstring, "%PDF", true) == 0)
                        rslt = true;
                }
            }
            return rslt;
        }
    }
}
