using Belveza.Imaging.TWAIN;
using System;
using System.Linq;

namespace Belveza.Imaging.OCR
{
    /// <summary>
    /// Stellt einige zusätzliche Funktionen zum Erkennen von Objektinhalten im Rahmen von OCR-Vorgängen zur Verfügung.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("D9713C7C-7093-4d1d-B91A-200E4BC47C1D")]
    [System.Runtime.InteropServices.ProgId("Belveza.Imaging.OCR.OCRTools")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class OCRTools : IOCRTools
    {
        #region Felder/Membervariablen
        /// <summary>
        /// Ermittelt oder legt die dieser Instanz zugeordneten Parameter fest.
        /// </summary>
        OCRTextParameterOptions m_options = OCRTextParameterOptions.GetInstance("");
        public OCRTextParameterOptions Options
        {
            get { return m_options; }
            set { m_options = value; }
        }
        #endregion
        #region Konstruktoren
        #endregion

        #region private Methoden (Help)
        /// <summary>
        /// Prüft ob die übergebene Zeichenkette ein Datum im Format des Optionen-Objektes darstellt.
        /// </summary>
        /// <param name="str"></param>
        /// <param name="datValue"></param>
        /// <returns></returns>
        bool isDate(string str, ref DateTime datValue)
        {
            string[] parts = str.Split(new string[] {m_options.DateDelimiter}, StringSplitOptions.RemoveEmptyEntries);
            bool resp = false;
            if (parts.Length == 3)
            {
                if (isNumeric(parts[0]) && isNumeric(parts[1]) && isNumeric(parts[2]))
                {
                    // Versuchen Datum zu konvertieren
                    try
                    {
                        DateTime val = Convert.ToDateTime(str, new System.Globalization.CultureInfo(m_options.Locale));
                        datValue = val;
                        resp = true;
                    }
                    catch
                    {
                    }
                }
            }
            return resp;
        }

        /// <summary>
        /// Prüft ob die übergebene Zeichenkette einen Zahlewert enthält.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        bool isNumeric(string str)
        {
            int i = 0;
            bool resp = true;
            for (i = 0; i < str.Length; i++)
            {
                if (str[i] < '0' || str[i] > '9')
                {
                    resp = false;
                    break;
                }
            }
            return resp;
        }

        /// <summary>
        /// Versucht den übergebenen Wert als Ganzzahl zu parsen.
        /// Misslingt dies, ist MinValue der zurückgegebene Wert.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        long parseInt(string str)
        {
            long resp = long.MinValue;
            try
            {
                resp = long.Parse(str, new System.Globalization.CultureInfo(m_options.Locale));
            }
            catch
            {
            }
            return resp;
        }

        /// <summary>
        /// Gibt das nächste im Zeichenpuffer enthaltene Zeichen ab dem angebebenen Index zurück, dass kein Leerzeichen ist.
        /// </summary>
        /// <param name="str"></param>
        /// <param name="startIndex"></param>
        /// <returns></returns>
        string peekNextChar(string str, int startIndex)
        {
            string resp = "";
            for (int i = startIndex; i < str.Length; i++)
            {
                if (str[i] > ' ')
                    return str[i].ToString();
            }
            return resp;
        }

        /// <summary>
        /// Versucht den übergebenen Wert als Dezimalzahl zu parsen.
        /// Misslingt dies, ist decimal.MinValue der zurückgegebene Wert.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        decimal parseDecimal(string str)
        {
            decimal resp = decimal.MinValue;
            try
            {
                resp = decimal.Parse(str, new System.Globalization.CultureInfo(m_options.Locale));
            }
            catch
            {
            }
            return resp;
        }
        #endregion
        #region Methoden

        /// <summary>
        /// Zerlegt die übergebene Zeichenkette in Textfragmente (Datum, Dezimalzahl, Ganzzahl oder Text) und gibt diese als Liste zurück.
        /// </summary>
        /// <param name="inputText">Zu verarbeitender Text</param>
        /// <param name="startLine">Zeilennummer der ersten abzuarbeitenden Zeile</param>
        /// <param name="endLine">Zeilennummer der letzten abzuarbeitenden Zeile</param>
        /// <returns></returns>
        
        public OCRTextFragmentCollection RecognizeFragments(string inputText, int startLine, int endLine)
        {
            OCRTextFragmentCollection resp = new OCRTextFragmentCollection();

            // 1. In Zeilen zerlegen
            string[] texLines = inputText.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
            if (startLine == -1)
                startLine = texLines.GetLowerBound(0);
            if (endLine == -1)
                endLine = texLines.GetUpperBound(0);

            // 2. Jede Zeile nach Lexereinträgen durchsuchen
            string lex = "";
            string num = "";
            int decimals = 0;
            int numbers = 0;
            
            int endfragmentpos = -1;    // Startposition der aktuell gesammelten Zahlenfolge
            int startfragmentpos = -1;
            OCRTextFragment frag = null;

            for (int lineIndex = startLine; lineIndex <= endLine; lineIndex++)
            {
                string line = texLines[lineIndex];
                for (int i = 0; i < line.Length; i++)
                {
                    // Zeichen holen
                    char c = line[i];
                    bool isnum = false;
                    bool isdelimiter = false;
                    bool isdecimaldelimiter = false;
                    bool isdatedelimiter = false;
                    bool isthousandsdevider = false;
                    bool ist_tab = false;
                    bool issepzeichen = false;
                    DateTime date = DateTime.MinValue;

                    if (c >= '0' && c <= '9')
                    {
                        isnum = true;
                        if (num.Contains(m_options.DecimalDelimiter))
                            decimals++;
                        else
                            numbers++;
                    }

                    if (c.ToString() == m_options.DecimalDelimiter)
                        isdecimaldelimiter = true;

                    if (c.ToString() == m_options.DateDelimiter)
                        isdatedelimiter = true;

                    if (c.ToString() == m_options.ThousandsDelimiter)
                        isthousandsdevider = true;

                    if (c == '\t')
                        ist_tab = true;

                    if (c <= ' ')
                        issepzeichen = true;

                    if (isnum || isdecimaldelimiter || isthousandsdevider || isdatedelimiter)
                        isdelimiter = true;

                    // Merken des Lexers
                    if (lex == "")
                        startfragmentpos = i;

                    lex += c.ToString();

                    // Verarbeiten des Lexers
                    if (isdelimiter)
                    {
                        if (num == "")
                            endfragmentpos = i;

                        num += c.ToString();
                    }

                    // 1. Auf Datum prüfen
                    if (num.Length >= 8 && isDate(num, ref date))
                    {
                        // Zeichen aneinanderfügen wenn die folgenden 2 Zeichen numerisch sind
                        string next = peekNextChar(line, i + 1);
                        string prenext = peekNextChar(line, i + 2);
                        if (isNumeric(next) && isNumeric(prenext))
                        {
                            num += next + prenext;
                            if(isDate(num, ref date))
                                i += 3;
                        }

                        // Zeichen fragment 
                        frag = new OCRTextFragment(date, num);
                        num = "";

                    }
                    else
                    {
                        // 2. Auf Zahl prüfen
                        if (issepzeichen || i == line.Length - 1)
                        {
                            if (num.Length > 0)
                            {
                                bool hasdecimaldelimiter = num.Contains(m_options.DecimalDelimiter) && (decimals > 0 || num.Contains(m_options.ThousandsDelimiter));
                                string peeknext = peekNextChar(line, i);
                                // 2.1 Fließkommazahl
                                if (hasdecimaldelimiter && decimals > 0)
                                {
                                    decimal val = parseDecimal(num);
                                    if (val != decimal.MinValue)
                                    {
                                        frag = new OCRTextFragment(val, num);
                                        num = "";
                                    }
                                }
                                else if (!hasdecimaldelimiter)
                                {
                                    if (peeknext != m_options.DecimalDelimiter && peeknext != m_options.ThousandsDelimiter)
                                    {
                                        if ((num.EndsWith(m_options.DecimalDelimiter) || num.EndsWith(m_options.ThousandsDelimiter)) && isNumeric(peeknext))
                                        {
                                            // to ignore
                                        }
                                        else
                                        {
                                            // 2.2 Ganzzahl                                    
                                            Int64 val = parseInt(num);
                                            if (val != Int64.MinValue)
                                            {
                                                frag = new OCRTextFragment(val, num);
                                                num = "";
                                            }
                                            else
                                            {
                                                // 2.3 wenn nicht wie oben alles als Text behandeln (mit Ausnahme der oben explizit ignorierten)
                                                frag = new OCRTextFragment(num, num);
                                                num = "";
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Ergebnis speichern
                    if (frag != null)
                    {
                        // Positionen der relevanten Member löschen
                        decimals = 0;
                        numbers = 0;
                        endfragmentpos = -1;
                        startfragmentpos = -1;
                        resp.Add(frag);
                        frag = null;

                    }

                }

                // Am Zeilenende die angefangene Zahlenfolge verwerfen
                num = "";
                decimals = 0;
                numbers = 0;
                endfragmentpos = -1;
                startfragmentpos = -1;
            }

            return resp;
        }

        #endregion


    }
}
