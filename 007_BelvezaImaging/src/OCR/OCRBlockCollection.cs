using Belveza.Imaging.TWAIN;

namespace Belveza.Imaging.OCR
{
    /// <summary>
    /// Repräsentiert eine Sammlung von OCRBlock-Objekten.
    /// </summary>
    
    public class OCRBlockCollection : System.ComponentModel.BindingList<OCRBlock>
    {
        /// <summary>
        /// Initialisiert eine neue Instanz der OCRBlockCollection-Klasse.
        /// </summary>
        public OCRBlockCollection()
        {

        }

    }
}
