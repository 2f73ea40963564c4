/*
 * P/Invoke declarations for ImageTools.dll. InitImage returns an int, and the destroy, convolution
 * and rotate functions each take an int handle as their first argument. The convolution and rotate
 * functions work on raw image memory passed as IntPtr, together with explicit widths, heights and
 * a bit count. GrayScaleConvolution supplies a ready-made matrix for ConvolutionRemix.
 */
using System;
using System.Runtime.InteropServices;

namespace Belveza.Imaging
{
	class ImageToolsAPI
	{
        /// <summary>
        /// Sequential layout keeps the eleven ints in declared order, so the struct can be passed
        /// by ref to native code.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
		public struct CONVMATRIX
		{
			public int TopLeft;
			public int TopMid;
			public int TopRight;
			public int MidLeft;
			public int Pixel;
			public int MidRight;
			public int BottomLeft;
			public int BottomMid;
			public int BottomRight;
			public int Factor;
			public int Offset;
		}

		[DllImport("ImageTools.dll", EntryPoint = "DestroyA")]
		public static extern int DestroyImage(int handle);

		[DllImport("ImageTools.dll", EntryPoint = "InitImage")]
		public static extern int InitImage();

		[DllImport("ImageTools.dll", EntryPoint = "ConvolutionRemixA")]
		public static extern int ConvolutionRemix(int handle, IntPtr source, int widthsrc, int heightsrc,
			IntPtr dest, int widthdst, int heightdst, ref CONVMATRIX cm);

		[DllImport("ImageTools.dll", EntryPoint = "MemoryRotateA")]
		public static extern int MemoryRotate(int handle, IntPtr source, IntPtr dest, 
			int width, int height, int angle, int bitcount);

		public static CONVMATRIX GrayScaleConvolution {
			get 
			{
				// The nonzero weights sum to Factor: five neighbours at 2 plus the centre pixel at
				// 2 make 12. The bottom row is 0.
				return new CONVMATRIX() {
					TopLeft=2,
					TopMid=2,
					TopRight=2,
					MidLeft=2,
					MidRight=2,
					BottomLeft=0,
					BottomRight=0,
					BottomMid=0,
					Factor=12,
					Pixel=2,
					Offset=0
				};
			} 
		}
	}
}
