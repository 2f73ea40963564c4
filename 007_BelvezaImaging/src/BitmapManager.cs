using System;
using System.Drawing;

namespace Belveza.Imaging
{
	public class BitmapManager:IDisposable
	{
		/// <summary>
		/// the actual bitmap
		/// </summary>
		public Bitmap Bitmap { get { return m_bitmap; } set { if (m_bitmap != null) m_bitmap.Dispose(); m_bitmap = value; } }

		/// <summary>
		/// the bitmap used for scanner login/logout processing
		/// </summary>
		public Bitmap FrameBitmap { get { return (m_framebitmap != null)?m_framebitmap:m_bitmap; } 
			set { if (m_framebitmap != null) m_framebitmap.Dispose(); m_framebitmap = value; } }

		/// <summary>
		/// whether ther bitmap is null
		/// </summary>
		public bool IsNull { get { return m_bitmap == null; } }
		
		/// <summary>
		/// tries to fill the framebitmap fromt he bitmap
		/// </summary>
		/// <param name="force">whether to overwrite an existing framebitmap</param>
		/// <returns>if the operation succeeded</returns>
		public bool FillFrameBitmap(bool force) 
		{ 
			bool rslt = false;
			if (Bitmap != null && (force || (m_framebitmap == null)))
			{ 
				Bitmap tmp = ImageTools.CloneBitmap(Bitmap);
				if (tmp != null) 
				{ 
					FrameBitmap = tmp;
					rslt = true;
					}
				} 
			return rslt;
			}


		/// <summary>
		/// the bitmap used for working on
		/// </summary>
		public Bitmap WorkingBitmap { get { return (m_workingbitmap != null)?m_workingbitmap:FrameBitmap; } set { if (m_workingbitmap != null) m_workingbitmap.Dispose(); m_workingbitmap = value; } }
		
		/// <summary>
		/// clears the framebitmap
		/// </summary>
		public void ClearFrameBitmap() { if (m_framebitmap != null) m_framebitmap.Dispose(); m_framebitmap = null; }
	
		/// <summary>
		/// clears the workingbitmap
		/// </summary>
		public void ClearWorkingBitmap() { if (m_workingbitmap != null) m_workingbitmap.Dispose(); m_workingbitmap = null; }
		
		/// <summary>
		/// clear all bitmaps
		/// </summary>
		public void Clear() { 
			if (m_bitmap != null) m_bitmap.Dispose(); 
			if (m_framebitmap != null) m_framebitmap.Dispose();
			if (m_workingbitmap != null) m_workingbitmap.Dispose();
			m_bitmap = null; m_framebitmap = null; m_workingbitmap = null;
		}

		public void Dispose() { Clear(); }
		
		private Bitmap m_bitmap = null;
		private Bitmap m_framebitmap = null;
		private Bitmap m_workingbitmap = null;
	}
}
