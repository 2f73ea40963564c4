using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace Belveza.Imaging
{
	/// <summary>
	/// an image file (a multi-page TIFF or any single image) opened page by page: the current frame
	/// as bitmap, its (virtually) rotated and scaled views, and the full text stored with each page
	/// (the TIFF ImageDescription tag), which Save writes back into the TIFF
	/// </summary>
	public class ImageDocument : IDisposable
	{
		private string m_filename = null;
		private BitmapManager m_bitmaps = new BitmapManager();
		private MemoryStream m_data = null;
		private TIFFImage m_tiff = null;
		private string[] m_texts = null;
		private int m_framecount = 0;
		private int m_frameindex = 0;
		private int m_rotation = 0;
		private ImagingRotationMode m_rotationmode = ImagingRotationMode.RotateVirtual;

		public ImageDocument()
		{
		}

		public ImageDocument(string filename)
		{
			m_filename = filename;
		}

		/// <summary>the bitmaps: the loaded image, the current frame and the scaled working copy</summary>
		public BitmapManager BitmapManager
		{
			get { return m_bitmaps; }
		}

		public int FrameCount
		{
			get { return m_framecount; }
		}

		/// <summary>gets/sets the current page</summary>
		public int FrameIndex
		{
			get { return m_frameindex; }
			set
			{
				Bitmap bmp = m_bitmaps.Bitmap;
				if (m_framecount > 1)
					bmp.SelectActiveFrame(FrameDimension.Page, value);
				m_frameindex = value;
				m_bitmaps.ClearWorkingBitmap();
				m_bitmaps.FillFrameBitmap(true);
				if (m_rotation != 0)
					m_bitmaps.FrameBitmap.RotateFlip(m_rotation == 90 ? RotateFlipType.Rotate90FlipNone
						: m_rotation == 180 ? RotateFlipType.Rotate180FlipNone : RotateFlipType.Rotate270FlipNone);
			}
		}

		/// <summary>width of the displayed (rotated and scaled) page</summary>
		public int Width
		{
			get { return m_bitmaps.IsNull ? 0 : m_bitmaps.WorkingBitmap.Width; }
		}

		/// <summary>height of the displayed (rotated and scaled) page</summary>
		public int Height
		{
			get { return m_bitmaps.IsNull ? 0 : m_bitmaps.WorkingBitmap.Height; }
		}

		public ImagingRotationMode RotationMode
		{
			get { return m_rotationmode; }
			set { m_rotationmode = value; }
		}

		public bool Load()
		{
			return Load(m_filename);
		}

		/// <summary>
		/// loads the file and selects its first page; false if it is no readable image
		/// </summary>
		public bool Load(string filename)
		{
			Unload();
			if (filename == null || !File.Exists(filename))
				return false;
			byte[] data = File.ReadAllBytes(filename);
			Bitmap bmp;
			try
			{
				m_data = new MemoryStream(data);
				bmp = new Bitmap(m_data);
			}
			catch (ArgumentException)
			{
				m_data = null;
				return false;
			}
			m_filename = filename;
			m_bitmaps.Bitmap = bmp;
			m_framecount = bmp.FrameDimensionsList.Contains(FrameDimension.Page.Guid) ? bmp.GetFrameCount(FrameDimension.Page) : 1;
			m_texts = new string[m_framecount];
			// TIFFImage reads little-endian TIFFs
			if (data.Length > 4 && data[0] == 'I' && data[1] == 'I' && data[2] == 42)
			{
				m_tiff = new TIFFImage();
				m_tiff.Load(new MemoryStream(data));
				for (int i = 0; i < m_framecount && i < m_tiff.Directories.Count; i++)
				{
					TIFFDirectoryEntry desc = m_tiff.Directories[i][TIFFTag.ImageDescription];
					m_texts[i] = desc != null ? desc.Value as string : null;
				}
			}
			FrameIndex = 0;
			return true;
		}

		/// <summary>releases the image</summary>
		public void Unload()
		{
			m_bitmaps.Clear();
			if (m_data != null)
				m_data.Dispose();
			m_data = null;
			m_tiff = null;
			m_texts = null;
			m_framecount = 0;
			m_frameindex = 0;
		}

		/// <summary>
		/// writes the document back to its file; a TIFF keeps its page data and gets each page's full text
		/// </summary>
		public void Save()
		{
			if (m_tiff != null)
			{
				for (int i = 0; i < m_texts.Length && i < m_tiff.Directories.Count; i++)
				{
					if (m_texts[i] == null)
						continue;
					TIFFDirectoryEntry desc = new TIFFDirectoryEntry();
					desc.Tag = TIFFTag.ImageDescription;
					desc.Type = TIFFType.ASCII;
					desc.Value = m_texts[i];
					desc.ValueCount = System.Text.Encoding.ASCII.GetByteCount(m_texts[i]) + 1;
					m_tiff.Directories[i].Add(desc);
				}
				m_tiff.Save(m_filename);
			}
			else
				m_bitmaps.Bitmap.Save(m_filename, m_bitmaps.Bitmap.RawFormat);
		}

		/// <summary>scales the current page into the working bitmap</summary>
		public void ScaleImage(float factor)
		{
			Bitmap frame = m_bitmaps.FrameBitmap;
			int w = Math.Max(1, (int)(frame.Width * factor));
			int h = Math.Max(1, (int)(frame.Height * factor));
			m_bitmaps.WorkingBitmap = new Bitmap(frame, w, h);
		}

		/// <summary>turns the displayed page by 90 degrees counterclockwise</summary>
		public void RotateLeft()
		{
			m_rotation = (m_rotation + 270) % 360;
			m_bitmaps.ClearWorkingBitmap();
			m_bitmaps.FrameBitmap.RotateFlip(RotateFlipType.Rotate270FlipNone);
		}

		/// <summary>turns the displayed page by 90 degrees clockwise</summary>
		public void RotateRight()
		{
			m_rotation = (m_rotation + 90) % 360;
			m_bitmaps.ClearWorkingBitmap();
			m_bitmaps.FrameBitmap.RotateFlip(RotateFlipType.Rotate90FlipNone);
		}

		/// <summary>the full text stored with the current page ("" if none)</summary>
		public string GetFullTextInfo()
		{
			return m_texts[m_frameindex] ?? "";
		}

		/// <summary>sets the full text of the current page (written by Save)</summary>
		public void SetFullTextInfo(string text)
		{
			m_texts[m_frameindex] = text;
		}

		public void Dispose()
		{
			Unload();
		}
	}
}
