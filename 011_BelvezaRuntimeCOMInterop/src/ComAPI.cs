/*
 * Holds the COM identifiers, dispatch flags and HRESULT values the interop wrappers use, plus
 * P/Invoke entry points into kernel32 and ole32. The IIDs name the interfaces that are asked for,
 * and the dispatch constants feed the IDispatch calls built in ComDispInterface.
 */
using System;
using System.Runtime.InteropServices;

namespace Belveza.Runtime.COMInterop
{
	/// <summary>
	/// Zusätzliche Funktionen um dynamische Interface aufzurufen
	/// </summary>
	public class ComAPI
	{
    public static Guid IID_IUnknown = new Guid("{00000000-0000-0000-C000-000000000046}");
    public static Guid IID_IDispatch = new Guid("{00020400-0000-0000-C000-000000000046}");
    public static Guid IID_IClassFactory = new Guid("{00000001-0000-0000-C000-000000000046}");
    public static Guid IID_IClassFactory2 = new Guid("{B196B28F-BAB4-101A-B69C-00AA00341D07}");
    public static Guid IID_IOleClientSite = new Guid("{00000118-0000-0000-C000-000000000046}");
    public static Guid IID_IOleControl = new Guid("{B196B288-BAB4-101A-B69C-00AA00341D07}");
    public static Guid IID_IOleObject = new Guid("{00000112-0000-0000-C000-000000000046}");
    public static Guid IID_IPersistStreamInit = new Guid("{7FD52380-4E07-101B-AE2D-08002B2EC713}");
    /// <summary>
    /// Passed by reference as the riid of every IDispatch call in ComDispInterface, where IDispatch
    /// expects the null IID.
    /// </summary>
    public static Guid IID_INULL = Guid.Empty;

    /// <summary>
    /// Used as the single named-argument DISPID when a property put is sent through
    /// IDispatch::Invoke.
    /// </summary>
    public static int DISPID_PROPERTYPUT = -3;
    /// <summary>
    /// Each flag is a single bit, so flags can be combined in the wFlags argument of Invoke.
    /// </summary>
    public static short DISPATCH_METHOD = 1;
    public static short DISPATCH_PROPERTYGET = 2;
    public static short DISPATCH_PROPERTYPUT = 4;
    public static short DISPATCH_PROPERTYPUTREF = 8;

    public static int LOCALE_SYSTEM_DEFAULT = 2048;

    /// <summary>
    /// unchecked is needed because these HRESULT bit patterns exceed int.MaxValue and become
    /// negative ints; a negative value means failure.
    /// </summary>
    public static readonly int E_NOINTERFACE = unchecked((int)0x80004002);
    public static readonly int E_NOTIMPL = unchecked((int)0x80004001);
    public static readonly int S_OK = unchecked((int)0x00000000);

    // Kernel 32 API
		[DllImport("kernel32.dll", EntryPoint="RtlMoveMemory", SetLastError=false, CharSet = CharSet.None, ExactSpelling = true, 
       CallingConvention = CallingConvention.StdCall)] 
    private static extern void RtlMoveMemory(System.IntPtr dst, System.IntPtr src, int size);

    /// <summary>
    /// Takes the source first and the destination second, which is the reverse of RtlMoveMemory,
    /// and swaps them when forwarding.
    /// </summary>
    public static void CopyMemory(System.IntPtr src, System.IntPtr dst, int size)
    {
      RtlMoveMemory(dst, src, size);
    }

    // OLE32 API
    [DllImport("Ole32.dll", EntryPoint="CoCreateInstance", SetLastError=false , CharSet = CharSet.None, ExactSpelling = true, 
       CallingConvention = CallingConvention.StdCall, PreserveSig=false)]

    public extern static System.IntPtr CoCreateInstance(ref System.Guid rclsid, System.IntPtr unkOuter, CLSCTX dwClsContext, ref System.Guid riid);

    [DllImport("ole32.dll")]
    public static extern int CoInitializeEx(
        IntPtr pvReserved,
        COINIT coInit);

    [DllImport("ole32.dll")]
    public static extern int CoUninitialize();

    [DllImport("ole32.dll")]
    public static extern int CoGetObjectContext(ref System.Guid riid,
        out object ppv);

    /// <summary>
    /// PreserveSig=false, here and on CoCreateInstance, turns a failing HRESULT into an exception,
    /// so the return value is the requested interface pointer; pServerInfo is meant to be passed as
    /// 0.
    /// </summary>
    [DllImport("Ole32.dll", EntryPoint = "CoGetClassObject", SetLastError = false, CharSet = CharSet.None, ExactSpelling = true,
       CallingConvention = CallingConvention.StdCall, PreserveSig = false)]
    public static extern System.IntPtr CoGetClassObject(
        [In] ref System.Guid rclsid,
        CLSCTX dwClsContext,
        int pServerInfo, // null
        [In] ref System.Guid riid);
	}



}
