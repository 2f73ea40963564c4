using System;
using System.Data;

namespace Belveza.Imaging.TWAIN
{
    public class TWAINSource : IAcquisitionSourceTWAIN
    {
        #region Globale Deklarationen

        IntPtr m_windowhandle = new IntPtr();
        int m_id = 0;
        int m_major = 0;
        int m_minor = 0;
        int m_index = 0;
        bool m_showui = false;
        string m_manufacturer = "";
        string m_productname = "";
        string m_targetdir = "";

    #endregion
        #region Properties

        /// <summary>
        /// Ermittelt oder legt die ID der TWAIN-Datenquelle fest.
        /// </summary>
        public int ID
        {
            get { return m_id; }
            set { m_id = value; }
        }

        /// <summary>
        /// Ermittelt oder legt den Index der TWAIN-Datenquelle fest.
        /// </summary>
        public int Index
        {
            get { return m_index; }
            set { m_index = value; }
        }

        /// <summary>
        /// Ermittelt die aktuelle Version der TWAIN-Datenquelle.
        /// </summary>
        public int Major
        {
            get { return m_major; }
            set { m_major = value; }
        }

        /// <summary>
        /// Ermittelt den Hersteller der TWAIN-Datenquelle.
        /// </summary>
        public string Manufacturer
        {
            get { return m_manufacturer; }
            set { m_manufacturer = value; }
        }

        /// <summary>
        /// Ermittelt die aktuelle Revision der TWAIN-Datenquelle.
        /// </summary>
        public int Minor
        {
            get { return m_minor; }
            set { m_minor = value; }
        }

        /// <summary>
        /// Ermittelt den Produktnamen der TWAIN-Datenquelle
        /// </summary>
        public string ProductName
        {
            get { return m_productname; }
            set { m_productname = value; }
        }

        /// <summary>
        /// Gibt an, ob für Bilderfassungsvorgänge die Benutzeroberfläche angezeigt werden soll.
        /// </summary>
        public bool ShowUI
        {
            get { return m_showui; }
            set { m_showui = value; }
        }

        /// <summary>
        /// Liest den aktuell festgelegten Wert der angegebenen Scanner-Eigenschaft.
        /// </summary>
        /// <param name="capid"></param>
        /// <returns></returns>
        private object GetValue(TwainDLL.TWAIN_CAPS capid)
        {
            object val = null;
            // Daten abfragen
            TwainDLL.TWAIN_ENUM twain_enum = new TwainDLL.TWAIN_ENUM();
            TwainDLL.TW_Test(Convert.ToInt32(capid), 2, ref twain_enum);
            if (twain_enum.Fixed == 1)
            {
                var buf = Convert.ToString(twain_enum.Elements[0]) + "." + Convert.ToString(twain_enum.Elements[1]);
                val = (float)Convert.ToDouble(buf, System.Globalization.CultureInfo.InvariantCulture);
            }
            else
                val = twain_enum.Elements[0];
            return val;
        }

        private Boolean SetValue(TwainDLL.TWAIN_CAPS capid, object val)
        {
            TwainDLL.TWAIN_TYPES type = TwainDLL.TWAIN_TYPES.TWTY_UINT16;
            object oval = val;

            // Werte-Typ ermitteln
            if (val.GetType() == typeof(UInt32))
                type = TwainDLL.TWAIN_TYPES.TWTY_UINT16;
            else if (val.GetType() == typeof(Int32))
                type = TwainDLL.TWAIN_TYPES.TWTY_INT16;
            else if (val.GetType() == typeof(Boolean))
                type = TwainDLL.TWAIN_TYPES.TWTY_BOOL;
            else if (val.GetType() == typeof(float))
            {
                // Gleitkommawerte werden in einen kompatiblen Ganzzahlwert umgewandelt
                type = TwainDLL.TWAIN_TYPES.TWTY_FIX32;
                oval = TwainDLL.TW_FloatToCompatibleInt((float)val);
            }

            return SetValue(capid, oval, type);
        }


        private Boolean SetValue(TwainDLL.TWAIN_CAPS capid, object val, TwainDLL.TWAIN_TYPES type)
        {
            Boolean resp = false;
            resp = Convert.ToBoolean(TwainDLL.TW_SetCap(Convert.ToInt32(capid), Convert.ToInt32(val), Convert.ToInt32(type), 0));
            return resp;
        }

        /// <summary>
        /// Ermittelt oder legt den aktuellen Wert des Seitenformats fest.
        /// </summary>
        public TwainDLL.SCANNER_PAGEFORMATS PageFormat
        {
            get { return (TwainDLL.SCANNER_PAGEFORMATS)Convert.ToUInt32(GetValue(TwainDLL.TWAIN_CAPS.ICAP_SUPPORTEDSIZES)); }
            set { SetValue(TwainDLL.TWAIN_CAPS.ICAP_SUPPORTEDSIZES, Convert.ToUInt32(value)); }
        }

        /// <summary>
        /// Ermittelt oder legt den Pixeltyp des zu scannenden Dokuments fest.
        /// </summary>
        public TwainDLL.SCANNER_PIXELTYPES PixelType
        {
            get { return (TwainDLL.SCANNER_PIXELTYPES)Convert.ToUInt32(GetValue(TwainDLL.TWAIN_CAPS.ICAP_PIXELTYPE)); }
            set { SetValue(TwainDLL.TWAIN_CAPS.ICAP_PIXELTYPE, Convert.ToUInt32(value)); }
        }

        /// <summary>
        /// Ermittelt oder legt die Maßeinheit des Dokuments fest.
        /// </summary>
        public TwainDLL.SCANNER_UNITS Unit
        {
            get { return (TwainDLL.SCANNER_UNITS)Convert.ToUInt32(GetValue(TwainDLL.TWAIN_CAPS.ICAP_UNITS)); }
            set { SetValue(TwainDLL.TWAIN_CAPS.ICAP_UNITS, Convert.ToUInt32(value)); }
        }

        /// <summary>
        /// Ermittelt oder legt die bevorzugte TWAIN-Datenübertragungsmethode fest.
        /// </summary>
        public TwainDLL.SCANNER_TRANSFER TransferMechanism
        {
            get { return (TwainDLL.SCANNER_TRANSFER)Convert.ToUInt32(GetValue(TwainDLL.TWAIN_CAPS.ICAP_XFERMECH)); }
            set { SetValue(TwainDLL.TWAIN_CAPS.ICAP_XFERMECH, Convert.ToUInt32(value)); }
        }

        /// <summary>
        /// Ermittelt oder legt die Anzahl der Seiten fest, die die Datenquelle erfassen soll.
        /// </summary>
        public int XferCount
        {
            get { return (int)GetValue(TwainDLL.TWAIN_CAPS.CAP_XFERCOUNT); }
            set { SetValue(TwainDLL.TWAIN_CAPS.CAP_XFERCOUNT, Convert.ToInt32(value)); }
        }

        /// <summary>
        /// Gibt die aktuelle TWAIN-Datenquelle frei.
        /// </summary>
        /// <returns></returns>
        public bool Stop()
        {
            Boolean resp = false;
            resp = Convert.ToBoolean(TwainDLL.TW_Stop());
            return resp;
        }

        /// <summary>
        /// Fordert das TWAIN-Gerät zum Einlesen der Dokumente auf.
        /// </summary>
        /// <returns></returns>
        public bool Scan()
        {
            Boolean resp = false;

            int showui = 0;
            showui = m_showui ? 1 : 0;

            resp = Convert.ToBoolean(TwainDLL.TW_Acquire(showui, m_windowhandle.ToInt32(), TargetDir, 0, "test"));
            
            return resp;
        }
        #endregion
        #region Scanner-Eigenschaften
        /// <summary>
        /// Ermittelt oder legt den Schalter fest, der die automatische Helligkeitsanpassung ein- bzw. ausschaltet.
        /// </summary>
        public bool AutoBright
        {
            get { return false; }
            set { SetValue(TwainDLL.TWAIN_CAPS.ICAP_AUTOBRIGHT, value); }
        }

        /// <summary>
        /// Ermittelt oder legt den Schalter fest, der einen automatischen Seitentransport vom Vorlageneinzug aus steuert.
        /// </summary>
        public bool AutoFeed
        {
            get { return false; }
            set { SetValue(TwainDLL.TWAIN_CAPS.CAP_AUTOFEED, value); }
        }

        /// <summary>
        /// Ermittelt oder legt die Bildhelligkeit fest.
        /// </summary>
        public float Brightness
        {
            get { return 0; }
            set { SetValue(TwainDLL.TWAIN_CAPS.ICAP_BRIGHTNESS, value); }
        }

        /// <summary>
        /// Ermittelt oder legt den Kontrast der Bilder fest.
        /// </summary>
        public float Contrast
        {
            get { return 0; }
            set { SetValue(TwainDLL.TWAIN_CAPS.ICAP_CONTRAST, value); }
        }

        /// <summary>
        /// Ermittelt oder legt den Schalter fest, der das beidseitige Scannen einer Vorlage ein- bzw. ausschaltet.
        /// </summary>
        public bool Duplex
        {
            get { return false; }
            set { SetValue(TwainDLL.TWAIN_CAPS.CAP_DUPLEXENABLED, value); }

        }

        /// <summary>
        /// Ermittelt oder legt den Schalter fest, der den Vorlageneinzug ein- bzw. ausschaltet.
        /// </summary>
        public bool FeederEnabled
        {
            get { return false; }
            set { SetValue(TwainDLL.TWAIN_CAPS.CAP_FEEDERENABLED, value); }
        }

        /// <summary>
        /// Ermittelt die Tabelle mit den festgelegten Auflösungen.
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable GetResolutionList()
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            int twainCapId = TWAINClass.LookupCapability("ICAP_XRESOLUTION");
            dt.Columns.Add("id", typeof(Int32));
            dt.Columns.Add("name", typeof(String));
            if (twainCapId != -1)
            {
                TwainDLL.TWAIN_ENUM twainValues = new TwainDLL.TWAIN_ENUM();
                if (TwainDLL.TW_TestEnum(twainCapId, ref twainValues) == 1)
                {
                    if (twainValues.Count == -1)
                    {
                        Int32 minimum = twainValues.Elements[0];
                        Int32 maximum = twainValues.Elements[1];
                        Int32 stepWidth = twainValues.Elements[2];
                        Int32 idx = 0;
                        for (Int32 val = minimum; val <= maximum && idx < twainValues.Elements.Length; )
                        {
                            twainValues.Elements[idx++] = val;
                            if (val < 100)
                                val += 25;
                            else
                                val += 100;
                        }
                        twainValues.Count = idx;
                    }
                    for (int i = 0; i < twainValues.Count; i++)
                    {
                        DataRow r = dt.NewRow();
                        r["id"] = twainValues.Elements[i];
                        r["name"] = Convert.ToString(twainValues.Elements[i]);
                        dt.Rows.Add(r);
                    }
                }
            }
            return dt;

        }
        /// <summary>
        /// Ermittelt die Werte-Tabelle der über den Parameter benannten Scanner-Eigenschaft.
        /// </summary>
        /// <param name="capname"></param>
        /// <returns></returns>
        public System.Data.DataTable GetValueList(string capname)
        {
            System.Data.DataTable resp = null;
            int capid = TWAINClass.LookupCapability(capname);
            if(capid != -1)
            {
                resp = GetValueList((TwainDLL.TWAIN_CAPS)capid);
            }
            return resp;
        }

        /// <summary>
        /// Ermittelt die Werte-Tabelle der über den Parameter benannten Scanner-Eigenschaft.
        /// </summary>
        /// <param name="capid"></param>
        /// <returns></returns>
        public System.Data.DataTable GetValueList(TwainDLL.TWAIN_CAPS capid)
        {
            System.Data.DataTable resp = new DataTable();
            TwainDLL.TWAIN_ENUM twainValues = new TwainDLL.TWAIN_ENUM();
            string valname = null;

            // Daten anfordern
            resp.Columns.Add("id", typeof(Int32));
            resp.Columns.Add("name", typeof(String));


            if (TwainDLL.TW_TestEnum((int)capid, ref twainValues) == 1)
            {
                for (int i = 0; i < twainValues.Count; i++)
                {
                    DataRow r = resp.NewRow();
                    r["id"] = twainValues.Elements[i];
                    valname = TWAINClass.LookupValName((int)capid, twainValues.Elements[i]);
                    if (valname == null)
                        valname = Convert.ToString(twainValues.Elements[i]);
                    r["name"] = valname;
                    resp.Rows.Add(r);
                }
            }
            return resp;
        }

        /// <summary>
        /// Gibt an, ob die entsprechende Datenquelle einen Vorlageneinzug besitzt.
        /// </summary>
        public bool HasFeeder
        {
            get { return false; }
        }

        /// <summary>
        /// Ermittelt oder legt die Kontrastanpassung (Helligkeit) der hellen Stellen (Highlights) im Bild fest.
        /// </summary>
        public float Highlight
        {
            get { return ((float)GetValue(TwainDLL.TWAIN_CAPS.ICAP_HIGHLIGHT)); }
            set { SetValue(TwainDLL.TWAIN_CAPS.ICAP_HIGHLIGHT, value); }
        }

        /// <summary>
        /// Ermittelt oder legt die Auflösung fest.
        /// </summary>
        public float Resolution
        {
            get { return ((float)GetValue(TwainDLL.TWAIN_CAPS.ICAP_XRESOLUTION)); }
            set { SetValue(TwainDLL.TWAIN_CAPS.ICAP_XRESOLUTION, value);
                SetValue(TwainDLL.TWAIN_CAPS.ICAP_YRESOLUTION, value);
            }
        }

        /// <summary>
        /// Ermittelt die gesamte Breite des Sichtbereichs der Vorlage.
        /// </summary>
        public float PhysicalWidth
        {
            get { return ((float)GetValue(TwainDLL.TWAIN_CAPS.ICAP_PHYSICALWIDTH)); }
        }

        /// <summary>
        /// Ermittelt die gesamte Höhe des Sichtbereichs der Vorlage.
        /// </summary>
        public float PhysicalHeight
        {
            get { return ((float)GetValue(TwainDLL.TWAIN_CAPS.ICAP_PHYSICALHEIGHT)); }
        }

        #endregion
        #region DLL-Verwaltung
        /// <summary>
        /// Öffnet die aktuell angewählte TWAIN-Datenquelle.
        /// </summary>
        /// <returns></returns>
        public bool Start(IntPtr windowHandle)
        {
            Boolean resp = false;
            m_windowhandle = windowHandle;
            if (TwainDLL.TW_Start(windowHandle) == 1)
            {
                resp = Convert.ToBoolean(TwainDLL.TW_SelectDataSource(Index));
            }
            return resp;
        }

        #endregion
        #region GUI-Verwaltung

        /// <summary>
        /// Ermittelt oder legt den Schwellenwert fest.
        /// </summary>
        public float Threshold
        {
            get { return 0; }
            set { }
        }
        /// <summary>
        /// Ermittelt oder legt das Verzeichnis fest, in das die gescannten Datein abgelegt werden sollen.
        /// </summary>
        public string TargetDir
        {
            get { return m_targetdir; }
            set { m_targetdir = value; }
        }
        #endregion
    }
}
