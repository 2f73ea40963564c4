/*
 * Wraps a Bitmap and disposes it only when the handle owns it; otherwise the caller stays
 * responsible for it.
 */
using System;
using System.Drawing;

namespace Belveza.Imaging
{
	public class BitmapHandle : IDisposable
	{
		public BitmapHandle(Bitmap bmp, bool ownsBitmap = false)
		{
			m_bmp = bmp;
			m_ownsBitmap = ownsBitmap;
		}

		public void Dispose()
		{
			if (m_ownsBitmap && m_bmp != null)
			{ 
				m_bmp.Dispose();
				// Setting the field to null makes a second Dispose do nothing.
				m_bmp = null;
				}
		}

		public Bitmap Bitmap { get { return m_bmp; } }

		public bool OwnsBitmap { get { return m_ownsBitmap; } set { m_ownsBitmap = value; } }

		private Bitmap m_bmp = null;
		private bool m_ownsBitmap = false;
	}
}
