using System;

namespace Belveza.Imaging.OCR
{
    public class OCRBlock
    {
        OCRTextFragmentCollection m_fragments = new OCRTextFragmentCollection();
        /// <summary>
        /// Ermittelt oder legt die Liste der im Block gefundenen Texte fest.
        /// </summary>
        public OCRTextFragmentCollection Fragments
        {
            get { return m_fragments; }
            set { m_fragments = value; }
        }

        object m_value = null;
        /// <summary>
        /// Ermittelt oder legt den Wert des Blocks fest.
        /// </summary>
        public object Value
        {
            get { return m_value; }
            set { m_value = value; }
        }
        /// <summary>
        /// Konvertiert den aktuell enthaltenen Wert des Blocks in einen mit dem gewünschten Systemen besser bearbeitbaren String-Wert.
        /// </summary>
        /// <param name="locale"></param>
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

    }
}
