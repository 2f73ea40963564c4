/*
 * Defines a barcode reading interface that does not depend on the engine. BarcodeResult carries
 * one decoded barcode. The abstract BarcodeReader holds the options and declares ReadBarcodes
 * overloads for a file, a Bitmap or a native bitmap pointer, and GetInstance picks the concrete
 * engine.
 */
using System;
using System.Drawing;

namespace Belveza.Imaging.Barcode
{
	public class BarcodeResult
	{
		int				m_page				= 0;
		string			m_text				= "";
		Rectangle		m_barcoderect		= Rectangle.Empty;
		/// <summary>
		/// SoftekReader sets this to 0 for each result it returns.
		/// </summary>
		int				m_status			= 0;
		BarcodeTypes	m_barcodetype		= BarcodeTypes.None;

		public BarcodeResult() 
		{
		}

		public Rectangle BarcodeRect 
		{
			get 
			{
				return m_barcoderect;
			}
			set 
			{
				m_barcoderect		= value;
			}
		}
		public int Page 
		{
			get 
			{
				return m_page;
			}
			set 
			{
				m_page				= value;
			}
		}
		public int Status 
		{
			get 
			{
				return m_status;
			}
			set 
			{
				m_status			= value;
			}
		}
		public string Text 
		{
			get 
			{
				return m_text;
			}
			set 
			{
				m_text				= value;
			}
		}
		public BarcodeTypes BarcodeType
		{
			get
			{
				return m_barcodetype;
			}
			set
			{
				m_barcodetype		= value;
			}
		}
	}
	public abstract class BarcodeReader
	{
		/// <summary>
		/// Returns null for any engine value other than Softek; for Softek it returns that engine's
		/// shared single instance.
		/// </summary>
		public static BarcodeReader GetInstance(BarcodeReaderEngines engineType)
		{
			BarcodeReader	retBarcodeReader	= null;

			switch(engineType)
			{
				case BarcodeReaderEngines.Softek:
					retBarcodeReader	= SoftekReader.GetInstance();
					break;
			}
			return retBarcodeReader;
		}
		protected BarcodeReaderOptions	m_options			= null;

		public BarcodeReader() : this(null)
		{
		}
		public BarcodeReader(BarcodeReaderOptions options)
		{
			// A null options argument is replaced by defaults, so m_options is set after
			// construction; the Options setter does not repeat this check.
			if(options == null)
				options		= new BarcodeReaderOptions();
			m_options		= options;
		}

		public BarcodeReaderOptions Options
		{
			get
			{
				return m_options;
			}
			set
			{
				m_options	= value;
			}
		}
		public abstract BarcodeResult[] ReadBarcodes(string fileName);
		public abstract BarcodeResult[] ReadBarcodes(Bitmap bmp);
		public abstract BarcodeResult[] ReadBarcodes(System.IntPtr ptrBitmap, bool isDIB);

	}
}
