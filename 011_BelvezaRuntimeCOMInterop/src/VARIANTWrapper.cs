/*
 * Converts managed values into OLE VARIANTs for IDispatch calls and owns what the conversion
 * allocates. The constructor maps enums to their underlying type and fills vt and Data for
 * strings, ints, shorts, bools, floats or an existing VARIANT. Dispose frees a BSTR and any kept
 * handle, then resets vt to VT_EMPTY, so a second Dispose does nothing.
 */
using System;
using System.Runtime.InteropServices;
    
namespace Belveza.Runtime.COMInterop
{
    public class VARIANTWrapper:IDisposable
    {
        /// <summary>
        /// Handle on the boxed value; the constructor frees it for every type except float, whose
        /// handle is kept until Dispose.
        /// </summary>
        GCHandle m_dataHandle;

        private VARIANT m_innerVariant=new VARIANT();
        private bool    m_freeHandle = false;

				#region Disposable interface
				public void Dispose()
				{
					// Any BSTR held is freed, including one inside a VARIANT wrapped through the
					// explicit conversion, so wrapping a returned VARIANT takes ownership of its
					// string.
					if(m_innerVariant.vt != VARENUM.VT_EMPTY)
					{
						if(m_innerVariant.vt == VARENUM.VT_BSTR)
						{
							Marshal.FreeBSTR(m_innerVariant.Data);
						}
            if (this.m_freeHandle)
            {
              m_dataHandle.Free();
              m_freeHandle = false;
            }
            m_innerVariant.vt = VARENUM.VT_EMPTY;
					}
				}
				#endregion


        public static explicit operator VARIANTWrapper(VARIANT variant)
        {
            VARIANTWrapper v = new VARIANTWrapper(variant);
            return v;
        }

        public static implicit operator VARIANT(VARIANTWrapper wrapper)
        {
            return wrapper.m_innerVariant;
        }

        // casting
        public static explicit operator VARIANTWrapper(bool bValue)
        {
            return new VARIANTWrapper(bValue);
        }
        public static explicit operator VARIANTWrapper(int intVal)
        {
            return new VARIANTWrapper(intVal);
        }
        public static explicit operator VARIANTWrapper(short shortVal)
        {
            return new VARIANTWrapper(shortVal);
        }
        public static explicit operator VARIANTWrapper(string strValue)
        {
            return new VARIANTWrapper(strValue);
        }

        // ctor
        public VARIANTWrapper(object value)
        {
          bool freeme=true;
          // get handle
          if(value.GetType().IsEnum)
          {
            // konvert to underlying type because its enums will be wrapped to int
            Type t = Enum.GetUnderlyingType(value.GetType());
            value = Convert.ChangeType(value,t);
          }
          // bool is not blittable and cannot be pinned, so it gets a normal handle; every other
          // value is pinned, which throws for non-blittable objects.
          if(value is bool)
            m_dataHandle = GCHandle.Alloc(value);
          else
            m_dataHandle = GCHandle.Alloc(value,GCHandleType.Pinned);

          // default infill
          VARIANT variant = new VARIANT();
          variant.wReserved1 = 52428;
          variant.wReserved2 = 52428;
          variant.wReserved3 = 52428;

          // wrap data
          if(value is VARIANT)
          {
            variant = (VARIANT)value;
          }
          else if(value is string)
          {
            variant.vt = VARENUM.VT_BSTR;
            variant.Data = Marshal.StringToBSTR(Convert.ToString(value));
          }
          else if(value is int)
          {
            variant.vt = VARENUM.VT_I4;
            // Integer values live directly in Data: 7 gives Data 7.
            variant.Data = new IntPtr((int)value);
          }
          else if(value is short)
          {
            IntPtr ptrI = new IntPtr(0);
            GCHandle handle = GCHandle.Alloc(ptrI,GCHandleType.Pinned);
            // The short is written into the low 16 bits of a pinned, zeroed, boxed IntPtr, and the
            // box is read back, so on a little-endian machine Data holds the value there; -2 gives
            // low bits 0xFFFE.
            Marshal.WriteInt16(handle.AddrOfPinnedObject(),(short)value);
            variant.vt = VARENUM.VT_I2;
            variant.Data = (IntPtr)handle.Target;
            handle.Free();
          }
          else if(value is bool)
          {
            variant.vt = VARENUM.VT_BOOL;
            // VARIANT booleans use -1 for true and 0 for false.
            variant.Data = new IntPtr(((bool)value)?-1:0);
          }
          else if(value is float)
          {
            variant.vt = VARENUM.VT_R4;
            // The float's IEEE bit pattern is stored as an int; 1.0f becomes 0x3F800000, which
            // convertVariant turns back into a float for VT_R4.
            variant.Data = new IntPtr(BitConverter.ToInt32(BitConverter.GetBytes((float)value),0));
            freeme = false;
          }
          this.m_innerVariant = variant;
          if(freeme)
            m_dataHandle.Free();
          else
          {
            m_freeHandle = true;
          }
        }

        // properties
        public VARIANT InnerVariant
        {
            get { return m_innerVariant;}
            set { m_innerVariant = value;}
        }
    }

}
