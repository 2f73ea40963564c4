using Belveza.Imaging.TWAIN;
using System;

namespace Belveza.Imaging.OCR
{
    /// <summary>
    /// Beschreibt ein Textfragment und dessen Eigenschaften.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("34362434-C99F-4c7a-A23D-5C4E0DC576E4")]
    [System.Runtime.InteropServices.ProgId("Belveza.Imaging.OCR.OCRTextFragment")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class OCRTextFragment : IOCRTextFragment
    {
        #region Felder/Membervariablen
        private string m_text = ""; // Text-Fragment
        private object m_value = null;
        private float m_height = 0f;
        private float m_width = 0f;
        private float m_x = 0f;
        private float m_y = 0f;
        #endregion
        #region Konstruktoren
        /// <summary>
        /// Initialisiert eine neue Instanz der OCRTextFragment Klasse.
        /// </summary>
        public OCRTextFragment()
        {
        }

        /// <summary>
        /// Initialsiert eine neue Instanz der OCRTextFragment Klasse mit dem angegebenen Wert und Text.
        /// </summary>
        /// <param name="value">Neuer Wert</param>
        /// <param name="text">Neunen Text</param>
        public OCRTextFragment(object value, string text) 
        {
            m_value = value;
            m_text = text;
        }

        #endregion
        /// <summary>
        /// Ermittelt den Klassennamen des aktuellen Wertes als string.
        /// </summary>
        public string ClassName
        {
            get
            {
                string resp = "";
                if (m_value == null)
                    resp = "Null";
                else
                    resp = m_value.GetType().Name;

                return resp;
            }
        }

        /// <summary>
        /// Konvertiert den aktuell in OCRTextFragment.Value enthaltenen Wert in einen Zahlenkonvertierungsfreundlichen String-Wert.
        /// </summary>
        /// <returns></returns>
        public string GetString(string locale)
        {
            string resp = "";
            System.Globalization.CultureInfo ci = null;
            if (locale == "")
                ci = System.Threading.Thread.CurrentThread.CurrentUICulture;
            else
                ci = new System.Globalization.CultureInfo(locale);

            if (m_value is string)
                resp = (string)m_value;
            else if (m_value is DateTime)
                resp = ((DateTime)m_value).ToShortDateString();
            else if (m_value is double)
                resp = ((double)m_value).ToString(ci);
            else if (m_value is float)
                resp = ((float)m_value).ToString(ci);
            else if (m_value is decimal)
                resp = ((decimal)m_value).ToString(ci);
            else
                resp = Convert.ToString(m_value);
            return resp;
        }

        public override string ToString()
        {
            return GetString("");
        }

#region Properties

        /// <summary>
        /// Ermittelt oder legt die Höhe des Textfragments in Punkt fest.
        /// </summary>
        public float Height
        {
            get { return m_height; }
            set { m_height = value; }
        }

        /// <summary>
        /// Ermittelt oder legt den enthaltenen Text fest.
        /// </summary>
        public string Text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        /// <summary>
        /// Ermittelt oder legt den Wert des Fragments fest (Objekt, welches Text oder Zahlen 'repräsentiert'.
        /// </summary>
        public Object Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        /// <summary>
        /// Ermittelt oder legt die Breite des Textfragments in Punkt fest.
        /// </summary>
        public float Width
        {
            get { return m_width; }
            set { m_width = value; }
        }

        /// <summary>
        /// Ermittelt oder legt die X-Position des Textfragments fest.
        /// </summary>
        public float X
        {
            get { return m_x; }
            set { m_x = value; }
        }

        /// <summary>
        /// Ermittelt oder legt die Y-Position des Textfragments fest.
        /// </summary>
        public float Y
        {
            get { return m_y; }
            set { m_y = value; }
        }
        #endregion
    }
}
