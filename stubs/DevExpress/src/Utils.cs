// Stand-in for DevExpress.Utils (DevExpress WinForms): enums, appearance and format info, SVG images; plain .NET only.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }

    public enum FormatType { None, Numeric, DateTime, Custom }

    public enum EditorShowMode { Default, MouseDown, MouseUp, Click, MouseDownFocused }

    /// <summary>Colors of a control or a grid row; applied to the owner control where there is one.</summary>
    public class AppearanceObject
    {
        private readonly Control owner;
        private Color foreColor = Color.Empty;
        private Color backColor = Color.Empty;

        public AppearanceObject() { }

        internal AppearanceObject(Control owner) { this.owner = owner; }

        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; if (owner != null) owner.ForeColor = value; }
        }

        public Color BackColor
        {
            get { return backColor; }
            set { backColor = value; if (owner != null) owner.BackColor = value; }
        }
    }

    /// <summary>Display format of a grid column (a .NET format string).</summary>
    public class FormatInfo
    {
        private FormatType formatType;
        private string formatString = string.Empty;

        internal event EventHandler Changed;

        public FormatType FormatType
        {
            get { return formatType; }
            set { formatType = value; Changed?.Invoke(this, EventArgs.Empty); }
        }

        public string FormatString
        {
            get { return formatString; }
            set { formatString = value ?? string.Empty; Changed?.Invoke(this, EventArgs.Empty); }
        }
    }
}

namespace DevExpress.Utils.Svg
{
    /// <summary>An SVG document loaded from a stream (kept as XML; the stand-in draws no vector images).</summary>
    public class SvgImage
    {
        private SvgImage(XmlDocument document) { Document = document; }

        public XmlDocument Document { get; private set; }

        public static SvgImage FromStream(Stream stream)
        {
            var document = new XmlDocument();
            document.Load(stream);
            if (document.DocumentElement == null || document.DocumentElement.LocalName != "svg")
                throw new FormatException("The stream does not hold an SVG document.");
            return new SvgImage(document);
        }
    }
}
