using System.Collections.Generic;

namespace Belveza.Imaging.OCR
{
    /// <summary>
    /// Repräsentiert eine Sammlung von OCRTextFragment-Objekten.
    /// </summary>
    public class OCRTextFragmentCollection : System.ComponentModel.BindingList<OCRTextFragment>
    {
    }

    /// <summary>
    /// Ergebnis eines OCR-Vorgangs für eine Datei: die erkannten Seiten.
    /// </summary>
    public class OCRResultEntry
    {
        public string FileName { get; set; }
        public int FileID { get; set; }
        public List<OCRPageItem> Pages { get; } = new List<OCRPageItem>();
    }

    /// <summary>
    /// Repräsentiert eine Sammlung von OCRResultEntry-Objekten.
    /// </summary>
    public class OCRResultEntryCollection : System.ComponentModel.BindingList<OCRResultEntry>
    {
    }
}
