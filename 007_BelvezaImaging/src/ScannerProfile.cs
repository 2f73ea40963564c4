using System;
using System.Xml;

namespace Belveza.Imaging
{
    /// <summary>Encapsulates a group of user preferences for a given type of source. This object should be implemented by all types of sources.</summary>
    public abstract class ScannerProfile
    {
        private float? m_brightness = null;
        public float? Brightness
        {
            get { return m_brightness; }
            set { m_brightness = value; }
        }
        private float? m_contrast = null;
        public float? Contrast
        {
            get { return m_contrast; }
            set { m_contrast = value; }
        }

        /// <summary>The resolution of data acquisition.</summary>
        public float Resolution
        {
            get { return m_resolution; }
            set { m_resolution = value; }
        }

        /// <summary>Indicates whether to override the current size of the image. If set True, then the image will not be refitted to the predefined size.</summary>
        private bool m_donotsetformat = false;
        public bool DoNotSetFormat
        {
            get { return m_donotsetformat; }
            set { m_donotsetformat = value; }
        }

        /// <summary>Indicates whether images should be acquired in a duplex manner.</summary>
        private bool m_duplex = false;
        public bool Duplex
        {
            get { return m_duplex; }
            set { m_duplex = value; }
        }
        /// <summary>Indicates whether images should be acquired using the document feeder.</summary>
        private bool m_feeder = false;
        public bool FeederEnabled
        {
            get { return m_feeder; }
            set { m_feeder = value; }
        }

        /// <summary>Indicates the relative magnitude of hilighted areas in the image.</summary>
        private float m_highlight = (float)0;
        public float Highlight
        {
            get { return m_highlight; }
            set { m_highlight = value; }
        }

        /// <summary>The name of the profile, read from the underlying XML node.</summary>
        private string m_name = null;
        public string Name
        {
            get
            {
                XmlAttribute name_att = m_xmlnode.Attributes["name"];
                if (name_att == null) return "";
                return name_att.InnerText;
            }
            set
            {
                m_name = value;
                if (m_xmlnode != null)
                    m_xmlnode.Attributes.SetNamedItem(m_xmlnode.OwnerDocument.CreateAttribute("name")).InnerText = value;
            }
        }

        /// <summary>Implements the page size of the scanned image</summary>
        private int m_pageformat = 0;
        public int PageFormat
        {
            get { return m_pageformat; }
            set { m_pageformat = value; }
        }




        private float m_resolution = 200;
        private int m_transfermechanism = 0;

        /// <summary>Implements the XML node this data source is based on.</summary>
        private XmlNode m_xmlnode = null;
        public XmlNode XmlNode
        {
            get { return m_xmlnode; }
            set { m_xmlnode = value; }
        }

        private bool m_hideUI = true;
        public bool HideUI
        {
            get { return m_hideUI; }
            set { m_hideUI = value; }
        }

        private ScannerColor m_colorMode = ScannerColor.TrueColor;
        public ScannerColor ColorMode
        {
            get { return m_colorMode; }
            set { m_colorMode = value; }
        }

        private int m_jpegQuality = 90;
		public int JPEGQuality
        {
            get { return m_jpegQuality; }
            set { m_jpegQuality = value; }
        }

        private ScannerOutputFormat m_outputFormat = ScannerOutputFormat.PDF;
		public ScannerOutputFormat OutputFormat
        {
            get { return m_outputFormat; }
            set { m_outputFormat = value; }
        }

        public int TransferMechanism
        {
            get { return m_transfermechanism; }
            set { m_transfermechanism = value; }
        }

        public int ID
        {
            get
            {
                XmlAttribute id_att=(XmlAttribute)m_xmlnode.Attributes["id"];
                if (id_att == null) return 0;
                return Convert.ToInt32(id_att.InnerText);
            }
        }
    }
}
