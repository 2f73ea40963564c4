/*
 * Holds one recognized page: its blocks, index, size and a missing flag. Text returns the stored
 * text, or, when that is null or empty, builds it by writing each block's GetString("") result on
 * its own line, so numbers and dates follow the current UI culture.
 */
using Belveza.Imaging.TWAIN;
using System;
using System.Text;

namespace Belveza.Imaging.OCR
{
    /// <summary>
    /// Beschreibt eine OCR-Seite.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("C0534DB6-B680-4428-8ADE-82EF3C566309")]
    [System.Runtime.InteropServices.ProgId("Belveza.Imaging.OCR.OCRPageItem")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class OCRPageItem : IOCRPageItem
    {
        private OCRBlockCollection m_blocks = new OCRBlockCollection();
        public OCRBlockCollection Blocks
        {
            get { return m_blocks; }
            set { m_blocks = value; }
        }

        private int m_pageIndex = 0;
        public int PageIndex
        {
            get { return m_pageIndex; }
            set { m_pageIndex = value; }
        }

        private int m_height = 0;
        public int Height
        {
            get { return m_height; }
            set { m_height = value; }
        }

        private bool m_isMissing = false;
        public bool IsMissing
        {
            get { return m_isMissing; }
            set { m_isMissing = value; }
        }

        private string m_text = "";
        public string Text
        {
            get
            {
                string resp = m_text;
                // Setting Text to "" or null switches back to the block-built text; for example,
                // blocks "A" and 12.5 give "A" and "12.5" (under a culture using '.' as decimal
                // separator), each followed by Environment.NewLine.
                if (string.IsNullOrEmpty(resp))
                {
                    StringBuilder text = new StringBuilder();
                    foreach (var item in Blocks)
                    {
                        text.AppendLine(item.GetString(""));
                    }
                    resp = text.ToString();
                }
                return resp;
            }
            set { m_text = value; }
        }

        private int m_width = 0;
        public int Width
        {
            get { return m_width; }
            set { m_width = value; }
        }
    }

}
