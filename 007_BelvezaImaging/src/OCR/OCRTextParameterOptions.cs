using Belveza.Imaging.TWAIN;
using System;

namespace Belveza.Imaging.OCR
{
    /// <summary>
    /// Beschreibt Parameter für die Layout-Erkennung von OCR-Vorgängen.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("58FB12CF-2F43-4619-9D75-B46E6307E3F2")]
    [System.Runtime.InteropServices.ProgId("Belveza.Imaging.OCR.OCRTextParameterOptions")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class OCRTextParameterOptions : IOCRTextParameterOptions
    {
        #region Felder/Membervariablen
        private string m_dateDelimiter = null;
        private string m_decimalDelimiter = null;
        private string m_locale = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
        private string m_negativeSign = null;
        private string m_positiveSign = null;
        private string m_thousandsDelimiter = null;
        #endregion
        #region Konstruktoren
        #endregion
        #region Methoden

        void IOCRTextParameterOptions.InitInstance(string locale)
        {
            if (locale != "")
            {
                m_locale = locale;
            }
            
            System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo(m_locale);
            
            this.m_dateDelimiter = culture.DateTimeFormat.DateSeparator;
            this.m_decimalDelimiter = culture.NumberFormat.CurrencyDecimalSeparator;
            this.m_thousandsDelimiter = culture.NumberFormat.CurrencyGroupSeparator;
            this.m_negativeSign = culture.NumberFormat.NegativeSign;
            this.m_positiveSign = culture.NumberFormat.PositiveSign;
        }

        /// <summary>
        /// Erzeugt eine neue Konfigurationsinstanz.
        /// </summary>
        /// <param name="locale"></param>
        /// <returns></returns>
        public static OCRTextParameterOptions GetInstance(string locale)
        {
            OCRTextParameterOptions resp = new OCRTextParameterOptions();
            ((IOCRTextParameterOptions)resp).InitInstance(locale);            
            
            return resp;
        }
        #endregion
        #region Eigenschaften
        /// <summary>
        /// Ermittelt oder legt das Datumsformat fest, welches für das Parsen von Zeichenfolgen verwendet werden soll.
        /// </summary>
        public string DateDelimiter
        {
            get { return this.m_dateDelimiter; }
            set { this.m_dateDelimiter = value; }
        }

        /// <summary>
        /// Ermittelt oder legt den Zeichenwert fest, welcher von OCRTools.RecognizeFragments als Dezimaltrenner erwartet wird.
        /// </summary>
        public string DecimalDelimiter
        {
            get { return this.m_decimalDelimiter; }
            set { this.m_decimalDelimiter = value; }
        }

        /// <summary>
        /// Ermittelt die LocaleID, welche die zu verwendenden Formatparameter enthält.
        /// </summary>
        public string Locale
        {
            get { return this.m_locale; }
        }

        /// <summary>
        /// Ermittelt oder legt den Zeichenwert fest, welcher als Vorzeichen für negative Werte erwartet wird.
        /// </summary>
        public string NegativeSign
        {
            get { return this.m_negativeSign; }
            set { this.m_negativeSign = value; }
        }

        /// <summary>
        /// Ermittelt oder legt den Zeichenwert fest, welcher als Vorzeichen für positive Werte erwartet wird.
        /// </summary>
        public string PositiveSign
        {
            get { return this.m_positiveSign; }
            set { this.m_positiveSign = value; }
        }

        /// <summary>
        /// Ermittelt oder legt den Zeichenwert fest, welcher von OCRTools.RecognizeFragments als Tausendertrennzeichen erwartet wird.
        /// </summary>
        public string ThousandsDelimiter
        {
            get { return this.m_thousandsDelimiter; }
            set { this.m_thousandsDelimiter = value; }
        }
        #endregion
    }
}
