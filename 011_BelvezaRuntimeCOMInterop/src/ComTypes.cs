using System;
using System.Runtime.InteropServices;

namespace Belveza.Runtime.COMInterop
{
  /// <summary>
  /// VARIANT as it is passed to IDispatch::Invoke: the type tag, three reserved words and the data,
  /// a union of two pointers' size (24 bytes in all on 64-bit, 16 on 32-bit).
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct VARIANT
  {
    public VARENUM vt;
    public ushort wReserved1;
    public ushort wReserved2;
    public ushort wReserved3;
    public IntPtr Data;
    public IntPtr Data2;
  }

  /// <summary>
  /// VARIANT type tags
  /// </summary>
  public enum VARENUM : ushort
  {
    VT_EMPTY = 0,
    VT_I2 = 2,
    VT_I4 = 3,
    VT_R4 = 4,
    VT_BSTR = 8,
    VT_BOOL = 11
  }

  /// <summary>
  /// DISPPARAMS of IDispatch::Invoke
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct DISPPARAMS
  {
    public IntPtr rgvarg;
    public IntPtr rgdispidNamedArgs;
    public uint cArgs;
    public uint cNamedArgs;
  }

  /// <summary>
  /// reads the 4 data bytes of a VT_R4 variant as float
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct FLOATWrapper
  {
    public float Floater;
  }

  /// <summary>
  /// class context of CoCreateInstance/CoGetClassObject
  /// </summary>
  [Flags]
  public enum CLSCTX
  {
    CLSCTX_ALL = 0x17
  }

  /// <summary>
  /// apartment model of CoInitializeEx
  /// </summary>
  public enum COINIT
  {
    COINIT_MULTITHREADED = 0x0,
    COINIT_APARTMENTTHREADED = 0x2
  }
}
