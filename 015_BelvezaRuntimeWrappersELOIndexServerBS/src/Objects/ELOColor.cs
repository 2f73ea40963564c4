/*
 * A named colour of the repository. RGB is the server's colour value: red in the low byte, then
 * green, then blue (0x00BBGGRR).
 */
using System.Collections.Generic;
using System.Drawing;

namespace Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects
{
    public class ELOColor
    {
        public ELOColor()
        {
        }

        public ELOColor(Color color, string name)
        {
            Name = name;
            RGB = color.R | (color.G << 8) | (color.B << 16);
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public int RGB { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    public class ELOColorList : List<ELOColor>
    {
    }
}
