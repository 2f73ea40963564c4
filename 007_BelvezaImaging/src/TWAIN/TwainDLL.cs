/*
 * Declares the bindings to the native ImageTools.dll TWAIN functions, along with the structs and
 * enums that are passed to them or filled by them. The managed struct layouts must match what the
 * native side reads and writes through the ref parameters. Elsewhere in the program, sources are
 * listed by calling TW_Start with a window handle, then TW_QueryDataSource with rising indices,
 * then TW_Stop.
 */
using System;
using System.Runtime.InteropServices;

namespace Belveza.Imaging.TWAIN
{
	/// <summary>
	/// Holds only static externs and nested types, so it is never instantiated and serves as a
	/// container for the native API.
	/// </summary>
	public abstract class TwainDLL
	{
		#region structures
		public struct TWAIN_VI
		{
			public int Major;
			public int Minor;
		}
		#endregion

		#region enums
		public enum TWAIN_TYPES
		{
			TWTY_INT8 = 0,
			TWTY_INT16 = 1,
			TWTY_INT32 = 2,
			TWTY_UINT8 = 3,
			TWTY_UINT16 = 4,
			TWTY_UINT32 = 5,
			TWTY_BOOL = 6,
			TWTY_FIX32 = 7,
			TWTY_FRAME = 8
		}

		/// <summary>
		/// Capability ids are declared in mixed order, not sorted. Callers cast them to int for the
		/// capId or lngCap parameters of TW_SetCap, TW_Test and TW_TestEnum.
		/// </summary>
		public enum TWAIN_CAPS
		{
			CAP_XFERCOUNT = 0x0001,
			CAP_AUTOFEED = 0x1007,
			CAP_DUPLEX = 0x1012,
			CAP_DUPLEXENABLED = 0x1013,
			CAP_FEEDERENABLED = 0x1002,
			CAP_SUPPORTEDCAPS = 0x1005,
			CAP_EXTENDEDCAPS = 0x1006,
			CAP_CUSTOMDSDATA = 0x1015,
			CAP_ENABLEDSUIONLY = 0x1016,
			ICAP_AUTOBRIGHT = 0x1100,
			ICAP_BRIGHTNESS = 0x1101,
			ICAP_CONTRAST = 0x1103,
			ICAP_UNITS = 0x0102,
			ICAP_XFERMECH = 0x0103,
			ICAP_MAXFRAMES = 0x111a,
			ICAP_SUPPORTEDSIZES = 0x1122,
			ICAP_HIGHLIGHT = 0x110a,
			ICAP_IMAGEFILEFORMAT = 0x110c,
			ICAP_PIXELTYPE = 0x0101,
			ICAP_PHYSICALWIDTH = 0x1111,
			ICAP_PHYSICALHEIGHT = 0x1112,
			ICAP_XRESOLUTION = 0x1118,
			ICAP_YRESOLUTION = 0x1119,
			ICAP_THRESHOLD = 0x1123,
			ICAP_BITDEPTH = 0x112b,
			ICAP_BITDEPTHREDUCTION = 0x112c
		}
		public enum SCANNER_UNITS : uint
		{
			SU_INCHES = 0,
			SU_CENTIMETERS = 1,
			SU_PICAS = 2,
			SU_POINTS = 3,
			SU_TWIPS = 4,
			SU_PIXELS = 5
		}

		public enum SCANNER_TRANSFER : uint
		{
			ST_NATIVE = 0,
			ST_FILE = 1,
			ST_MEMORY = 2
		}

		/// <summary>
		/// Several members share a value, for example PF_A4 and PF_A4LETTER are both 1, and
		/// PF_ISOB3 and PF_B3 are both 12. Because of this, Enum.ToString on such a value may
		/// return either alias.
		/// </summary>
		public enum SCANNER_PAGEFORMATS : uint
		{
			PF_NONE = 0,
			PF_A4LETTER = 1,
			PF_B5LETTER = 2,
			PF_USLETTER = 3,
			PF_USLEGAL = 4,
			PF_A5 = 5,
			PF_B4 = 6,
			PF_B6 = 7,
			PF_USLEDGER = 9,
			PF_USEXECUTIVE = 10,
			PF_A3 = 11,
			PF_B3 = 12,
			PF_A6 = 13,
			PF_C4 = 14,
			PF_C5 = 15,
			PF_C6 = 16,
			PF_4A0 = 17,
			PF_2A0 = 18,
			PF_A0 = 19,
			PF_A1 = 20,
			PF_A2 = 21,
			PF_A4 = 1,
			PF_A7 = 22,
			PF_A8 = 23,
			PF_A9 = 24,
			PF_A10 = 25,
			PF_ISOB0 = 26,
			PF_ISOB1 = 27,
			PF_ISOB2 = 28,
			PF_ISOB3 = 12,
			PF_ISOB4 = 6,
			PF_ISOB5 = 29,
			PF_ISOB6 = 7,
			PF_ISOB7 = 30,
			PF_ISOB8 = 31,
			PF_ISOB9 = 32,
			PF_ISOB10 = 33,
			PF_JIS0 = 34,
			PF_JIS1 = 35,
			PF_JIS2 = 36,
			PF_JIS3 = 37,
			PF_JIS4 = 38,
			PF_JIS5 = 2,
			PF_JIS6 = 39,
			PF_JIS7 = 40,
			PF_JIS8 = 41,
			PF_JIS9 = 42,
			PF_JIS10 = 43,
			PF_C0 = 44,
			PF_C1 = 45,
			PF_C2 = 46,
			PF_C3 = 47,
			PF_C7 = 48,
			PF_C8 = 49,
			PF_C9 = 50,
			PF_C10 = 51,
			PF_USSTATEMENT = 52,
			PF_BUSINESSCARD = 53
		}

		public enum SCANNER_PIXELTYPES : uint
		{
			TWPT_BW = 0,
			TWPT_GRAY = 1,
			TWPT_RGB = 2,
			TWPT_PALETTE = 3,
			TWPT_CMY = 4,
			TWPT_CMYK = 5,
			TWPT_YUV = 6,
			TWPT_YUVK = 7,
			TWPT_CIEXYZ = 8
		}

		public enum SCANNER_IMAGEFORMATS
		{
			IF_TIFF = 0,
			IF_PICT = 1,
			IF_BMP = 2,
			IF_XBM = 3,
			IF_JFIF = 4,
			IF_FPX = 5,
			IF_TIFFMULTI = 6,
			IF_PNG = 7,
			IF_SPIFF = 8,
			IF_EXIF = 9
		}

		public enum SCANNER_REDUCTION
		{
			SR_THRESHOLD = 0,
			SR_HALFTONE = 1,
			SR_CUSTHALFTONE = 2,
			SR_DIFFUSION = 3
		}


		public struct TWAIN_VERSION
		{
			public short MajorNum;
			public short MinorNum;
			public short Language;
			public short Country;
			public string Info;
		}

		/// <summary>
		/// Filled in place by TW_QueryDataSource. Manufacturer and ProductName are marshalled as
		/// inline buffers of 255 characters, which keeps the struct size fixed for the native side.
		/// </summary>
		public struct TWAIN_DS
		{
			public int ID;
			public int ProtocolMajor;
			public int ProtocolMinor;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
			public string Manufacturer;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
			public string ProductName;
		}

		/// <summary>
		/// Elements is marshalled as an inline block of exactly 100 ints. A managed array assigned
		/// to it must have that length, or marshalling the struct by ref fails.
		/// </summary>
		public struct TWAIN_ENUM
		{
			public int Count;
			public int Fixed;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
			public int[] Elements;
		}

		public struct TWAIN_FRAME
		{
			public float Left;
			public float Top;
			public float Right;
			public float Bottom;
		}
		#endregion

		#region functions
		[DllImport("ImageTools.dll", EntryPoint = "TW_Test")]
		public static extern int TW_Test(int lngCap, int lngOpCode, ref TwainDLL.TWAIN_ENUM te);

		[DllImport("ImageTools.dll", EntryPoint = "TW_FloatToCompatibleInt")]
		public static extern int TW_FloatToCompatibleInt(float floater);

		[DllImport("ImageTools.dll", EntryPoint = "TW_GetModuleVersion")]
		public static extern int TW_GetModuleVersion(ref TwainDLL.TWAIN_VI lpVersionInfo);

		[DllImport("ImageTools.dll", EntryPoint = "TW_Acquire")]
		public static extern int TW_Acquire(int boolShowUI, int hwnd, string strTargetDir, int lpfnCallback, string strFilePrefix);

		/// <summary>
		/// Returns 1 while a source exists at the given index. TWAINClass.GetSources increments the
		/// index from 0 and stops at the first other result.
		/// </summary>
		[DllImport("ImageTools.dll", EntryPoint = "TW_QueryDataSource")]
		public static extern int TW_QueryDataSource(int number, ref TwainDLL.TWAIN_DS lpDs);

		[DllImport("ImageTools.dll", EntryPoint = "TW_ShowOptions")]
		public static extern int TW_ShowOptions(int hwnd, ref int lngPtr, ref int lngLength);

		[DllImport("ImageTools.dll", EntryPoint = "TW_SelectDataSource")]
		public static extern int TW_SelectDataSource(int number);

		[DllImport("ImageTools.dll", EntryPoint = "TW_SetCap")]
		public static extern int TW_SetCap(int capId, int capPtr, int conType, int capFix2);

		[DllImport("ImageTools.dll", EntryPoint = "TW_SetCustomData")]
		public static extern int TW_SetCustomData(IntPtr lngPtr, int length);

		[DllImport("ImageTools.dll", EntryPoint = "TW_SetFeederFlag")]
		public static extern int TW_SetFeederFlag(int bVal);

		[DllImport("ImageTools.dll", EntryPoint = "TW_SetFrame")]
		public static extern int TW_SetFrame(ref TwainDLL.TWAIN_FRAME tf);

		/// <summary>
		/// Returns 1 on success, which is the only result TWAINClass checks for. GetSources creates
		/// a throwaway Form only to supply its Handle here, and calls TW_Stop afterwards only if
		/// this call succeeded.
		/// </summary>
		[DllImport("ImageTools.dll", EntryPoint = "TW_Start")]
		public static extern int TW_Start(IntPtr windowHandle);

		[DllImport("ImageTools.dll", EntryPoint = "TW_Stop")]
		public static extern int TW_Stop();

		[DllImport("ImageTools.dll", EntryPoint = "TW_TestEnum")]
		public static extern int TW_TestEnum(int lngCap, ref TwainDLL.TWAIN_ENUM te);
		#endregion

	}
}
