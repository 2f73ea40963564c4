//+---------------------------------------------------------------------------
//
//  Declarations of the COM interfaces the Com*Interface wrappers call through their vtables.
//  The methods of each interface stand in vtable order: the wrappers map
//  typeof(I).GetMethods()[i] to slot i+3 (IUnknown: slot i).
//
//----------------------------------------------------------------------------
using System;
using System.Runtime.InteropServices;

namespace Belveza.Runtime.COMInterop
{
  /// <summary>IUnknown</summary>
  public interface IUnkInterface
  {
    int QueryInterface(ref Guid iid, ref IntPtr ppvResult);
    int AddRef();
    int Release();
  }

  /// <summary>IDispatch (after IUnknown)</summary>
  public interface IDispInterface
  {
    int GetTypeInfoCount(ref int count);
    int GetTypeInfo(uint iTInfo, int lcid, ref IntPtr ppTInfo);
    int GetIDsOfNames(ref Guid riid, IntPtr rgszNames, int cNames, int lcid, ref int dispid);
    int Invoke(int dispid, ref Guid riid, int lcid, short wFlags, IntPtr pDispParams, IntPtr pVarResult, IntPtr pExcepInfo, IntPtr puArgErr);
  }

  /// <summary>IClassFactory (after IUnknown)</summary>
  public interface IClassFactoryInterface
  {
    int CreateInstance(IntPtr pUnkOuter, ref Guid riid, ref IntPtr ppvOut);
    int LockServer(int fLock);
  }

  /// <summary>IClassFactory2 (after IClassFactory)</summary>
  public interface IClassFactory2Interface
  {
    int GetLicInfo(IntPtr licInfo);
    int RequestLicKey(int dwReserved, ref IntPtr bstrKey);
    int CreateInstanceLic(IntPtr pUnkOuter, IntPtr pUnkReserved, ref Guid riid, IntPtr bstrKey, ref IntPtr ppvOut);
  }

  /// <summary>IOleObject (after IUnknown; only its first method is called)</summary>
  public interface IOleObjectInterface
  {
    int SetClientSite(IOleClientSite clientSite);
  }

  /// <summary>IPersistStreamInit (after IUnknown, IPersist::GetClassID first)</summary>
  public interface IPersistStreamInitInterface
  {
    int GetClassID(ref Guid clsid);
    int IsDirty();
    int Load(IntPtr pStm);
    int Save(IntPtr pStm, int fClearDirty);
    int GetSizeMax(ref long pCbSize);
    int InitNew();
  }

  /// <summary>IOleClientSite, implemented by the container (CControlClientSite)</summary>
  [ComVisible(true)]
  [Guid("00000118-0000-0000-C000-000000000046")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IOleClientSite
  {
    int SaveObject();
    int GetMoniker(int dwAssign, int dwWhichMoniker, ref IntPtr ppmk);
    int GetContainer(ref IntPtr ppContainer);
    int ShowObject();
    int OnShowWindow(int fShow);
    int RequestNewObjectLayout();
  }
}
