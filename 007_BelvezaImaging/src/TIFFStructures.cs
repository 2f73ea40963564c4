using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Belveza.Imaging
{
	/// <summary>
	/// the TIFF tags the library works with by name (any other tag keeps its number)
	/// </summary>
	public enum TIFFTag : ushort
	{
		ImageWidth = 256,
		ImageLength = 257,
		BitsPerSample = 258,
		ImageDescription = 270,
		StripOffsets = 273,
		RowsPerStrip = 278,
		StripByteCounts = 279,
		XResolution = 282
	}

	/// <summary>
	/// field types of a TIFF directory entry
	/// </summary>
	public enum TIFFType
	{
		Byte = 1,
		ASCII = 2,
		Short = 3,
		Long = 4,
		Rational = 5
	}

	/// <summary>
	/// the 8 byte header of a TIFF file
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
	public struct TiffHeader
	{
		public char ByteOrder1;
		public char ByteOrder2;
		public short Ident;
		public int Offset;
	}

	/// <summary>
	/// a 12 byte entry of an image file directory as stored in the file
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct IFDEntry
	{
		public short Tag;
		public short Type;
		public int ValueCount;
		public int Offset;
	}

	/// <summary>
	/// a TIFF rational as stored in the file
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct RationalValue
	{
		public int Numerator;
		public int Denominator;
	}

	/// <summary>
	/// an entry of a TIFF directory with its value (a number, an array or a string)
	/// </summary>
	public class TIFFDirectoryEntry
	{
		// byte lengths of the TIFF field types 1..12
		private static readonly int[] s_typeLengths = new int[] { 0, 1, 1, 2, 4, 8, 1, 1, 2, 4, 8, 4, 8 };

		public TIFFDirectoryEntry()
		{
		}

		/// <summary>
		/// creates a LONG entry holding one value
		/// </summary>
		public TIFFDirectoryEntry(TIFFTag tag, int value)
		{
			Tag = tag;
			Type = TIFFType.Long;
			ValueCount = 1;
			Value = value;
		}

		public TIFFTag Tag { get; set; }
		public TIFFType Type { get; set; }
		public int ValueCount { get; set; }
		/// <summary>the value field of the entry in the file (the value itself or its offset)</summary>
		public int Offset { get; set; }
		/// <summary>the position of the entry in its directory</summary>
		public int Index { get; set; }
		public object Value { get; set; }

		/// <summary>byte length of one value of the entry's type</summary>
		public int TypeLength
		{
			get
			{
				int t = (int)Type;
				return t > 0 && t < s_typeLengths.Length ? s_typeLengths[t] : 0;
			}
		}

		/// <summary>byte length of all values</summary>
		public int TotalLength
		{
			get { return ValueCount * TypeLength; }
		}
	}

	/// <summary>
	/// an image file directory (one page) of a TIFF file: its entries sorted by tag and its image data
	/// </summary>
	public class TIFFDirectory : IEnumerable<TIFFDirectoryEntry>
	{
		private List<TIFFDirectoryEntry> m_entries = new List<TIFFDirectoryEntry>();

		/// <summary>the entry count stated in the file</summary>
		public short DesiredEntryCount { get; set; }

		/// <summary>the image data (all strips) written by TIFFImage.Save</summary>
		public byte[] ImageData { get; set; }

		public int Count
		{
			get { return m_entries.Count; }
		}

		/// <summary>the entry of the tag, or null</summary>
		public TIFFDirectoryEntry this[TIFFTag tag]
		{
			get { return m_entries.Find(e => e.Tag == tag); }
		}

		/// <summary>adds the entry in tag order, replacing an entry of the same tag</summary>
		public void Add(TIFFDirectoryEntry entry)
		{
			int i = 0;
			while (i < m_entries.Count && m_entries[i].Tag < entry.Tag)
				i++;
			if (i < m_entries.Count && m_entries[i].Tag == entry.Tag)
				m_entries[i] = entry;
			else
				m_entries.Insert(i, entry);
		}

		public IEnumerator<TIFFDirectoryEntry> GetEnumerator()
		{
			return m_entries.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_entries.GetEnumerator();
		}
	}

	/// <summary>
	/// the directories (pages) of a TIFF file
	/// </summary>
	public class TIFFDirectoryCollection : List<TIFFDirectory>
	{
	}

	/// <summary>
	/// a fraction close to a floating point value (for TIFF rationals)
	/// </summary>
	public class Fraction
	{
		public Fraction(double value)
		{
			long whole = 0, num = 0, den = 0;
			MathTools.FracParts(value, ref whole, ref num, ref den, 1e-6);
			if (den == 0)
			{
				Numerator = whole;
				Denominator = 1;
			}
			else
			{
				Numerator = whole * den + num;
				Denominator = den;
			}
		}

		public long Numerator { get; private set; }
		public long Denominator { get; private set; }
	}
}
