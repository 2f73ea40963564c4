/*
 * An area of an image for OCR, in pixels. Right and Bottom, when left 0, follow from Left + Width and
 * Top + Height.
 */
namespace Belveza.Runtime.Wrappers.ELOIndexServerBS
{
    public class ELOOcrRect
    {
        public int Top { get; set; }
        public int Left { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int Bottom { get; set; }
        public int Right { get; set; }

        internal int EffectiveRight
        {
            get { return Right != 0 ? Right : Left + Width; }
        }

        internal int EffectiveBottom
        {
            get { return Bottom != 0 ? Bottom : Top + Height; }
        }
    }
}
