/*
 * Holds the filter a reader applies: which barcode types and which scan directions to accept, each
 * as a flag set, and whether one scan may return more than one barcode.
 */
namespace Belveza.Imaging.Barcode
{
	public class BarcodeReaderOptions
	{
		public BarcodeReaderOptions()
		{
		}

		#region private members
		private BarcodeTypes	m_barcodeType		= BarcodeTypes.All;
		private BarcodeReadDirection	m_readDirection		= BarcodeReadDirection.All;
		private bool			m_readMultiple		= false;
		#endregion
	
		
		#region public properties
		public BarcodeTypes BarcodeType
		{
			get
			{
				return m_barcodeType;
			}
			set
			{
				m_barcodeType		= value;
			}
		}
		
		public BarcodeReadDirection ReadDirection
		{
			get
			{
				return m_readDirection;
			}
			set
			{
				m_readDirection		= value;
			}
		}
		
		public bool ReadMultiple
		{
			get
			{
				return m_readMultiple;
			}
			set
			{
				m_readMultiple		= value;
			}
		}
		
		#endregion
		public bool HasBarcodeType(BarcodeTypes btype)
		{
			bool		retValue		= false;
			// True only when every bit of btype is set in the configured types, so a combined
			// btype needs all of its members to be present.
			if((m_barcodeType & btype) == btype)
				retValue	= true;
			return retValue;
		}	
		public int HasBarcodeTypeI(BarcodeTypes btype)
		{
			// Same test as HasBarcodeType, returned as 1 or 0.
			return HasBarcodeType(btype) ? 1 : 0;
		}	
		public bool HasReadDirection(BarcodeReadDirection bread)
		{
			bool		retValue		= false;
			if((m_readDirection & bread) == bread)
				retValue	= true;
			return retValue;
		}
		#region private methods
		
		#endregion
	}
}
