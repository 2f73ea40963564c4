/*
 * Wraps a raw IClassFactory2 pointer by emitting one static calli stub per vtable slot and calling
 * those stubs through reflection. The constructor maps the IClassFactory methods and then the
 * IClassFactory2 methods onto consecutive slots after IUnknown, creates the module's global
 * functions once and caches each stub. Every wrapper method passes the object pointer as the first
 * argument and copies ref results back out of the argument array.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Reflection.Emit;

namespace Belveza.Runtime.COMInterop
{
  /// <summary>
  /// ImplIClassFactory2
  /// </summary>
  public class ComClassFactory2Interface:ComUnkInterface, IClassFactoryInterface, IClassFactory2Interface
  {
    #region IClassFactory
    protected MethodInfo m_createInstance = null;
    protected MethodInfo m_lockServer = null;
    #endregion
    #region IClassFactory2
    protected MethodInfo m_getLicInfo = null;
    protected MethodInfo m_requestLicKey = null;
    protected MethodInfo m_createInstanceLic = null;
    #endregion

    /// <summary>
    /// ImplIClassFactory ctor
    /// </summary>
    public ComClassFactory2Interface(IntPtr ptrObject):base(ptrObject)
    {
      IntPtr ptr     = ptrObject;
      IntPtr ptrVtbl = Marshal.ReadIntPtr(ptr);
      // k keeps counting across both interfaces. If CreateInstance and LockServer come first, they
      // take slots 3 and 4 and the three licensing methods take 5 to 7, so each interface's
      // reflection order must match the vtable.
      int k = 3;
      // QueryInterface,AddRef and Release for all interfaces
      for(int j=0;j<2;j++)
      {
        Type etype = j == 0? typeof(IClassFactoryInterface):typeof(IClassFactory2Interface);
        MethodInfo[] methods = etype.GetMethods();
        for (int i=0; i<methods.Length; i++)
        {
          IntPtr funptr = IntPtr.Zero;
          funptr = Marshal.ReadIntPtr(ptrVtbl,IntPtr.Size*(k++));
          CreateMethod(funptr,methods[i],true);
        }
      }
      // Must come after every CreateMethod call, including the IUnknown stubs defined by the base
      // constructor, because the stubs cannot be fetched until the module's global functions
      // exist.
      this.m_moduleBuilder.CreateGlobalFunctions();
      this.m_createInstance = this.m_moduleBuilder.GetMethod("CreateInstance");
      this.m_lockServer     = this.m_moduleBuilder.GetMethod("LockServer");
      this.m_getLicInfo     = this.m_moduleBuilder.GetMethod("GetLicInfo");
      this.m_requestLicKey  = this.m_moduleBuilder.GetMethod("RequestLicKey");
      this.m_createInstanceLic = this.m_moduleBuilder.GetMethod("CreateInstanceLic");
      this.m_queryInterface = this.m_moduleBuilder.GetMethod("QueryInterface");
      this.m_addRef = this.m_moduleBuilder.GetMethod("AddRef");
      this.m_release = this.m_moduleBuilder.GetMethod("Release");
    }

    #region IClassFactory Member

    /// <summary>
    /// ImplIClassFactory.CreateInstance
    /// </summary>
    public int CreateInstance(IntPtr pUnkOuter, ref Guid riid, ref IntPtr ppvOut)
    {
      int hr=0;
      object[] parms = (new object[]{	m_objectPtr,pUnkOuter,riid,ppvOut});
      // ppvOut is cleared only after the array is built, so the stub still receives the caller's
      // value; the returned pointer is then read from parms[3], which Invoke updates for ref
      // parameters.
      ppvOut=IntPtr.Zero;
      hr = (int)m_createInstance.Invoke(null, parms);
      ppvOut = (IntPtr)parms[3];
      return hr;
    }

    /// <summary>
    /// ImplIClassFactory.LockServer
    /// </summary>
    public int LockServer(int fLock)
    {
      return (int)m_lockServer.Invoke(null, new object[]{m_objectPtr,fLock});
    }

    #endregion
    #region IClassFactory2 Member

    public int GetLicInfo(IntPtr licInfo)
    {
      object[] parms = (new object[]{m_objectPtr,licInfo});
      return (int)m_getLicInfo.Invoke(null, parms);
    }

    public int RequestLicKey(int dwReserved, ref IntPtr bstrKey)
    {
      int hr=0;
      object[] parms = (new object[]{m_objectPtr,dwReserved,bstrKey});
      bstrKey = IntPtr.Zero;
      hr = (int)m_requestLicKey.Invoke(null, parms);
      // As in CreateInstance, the key pointer comes back through the argument array, here
      // parms[2].
      bstrKey = (IntPtr)parms[2];
      return hr;
    }

    public int CreateInstanceLic(IntPtr pUnkOuter, IntPtr pUnkReserved, ref Guid riid, IntPtr bstrKey, ref IntPtr ppvOut)
    {
      int hr=0;
      object[] parms = (new object[]{m_objectPtr,pUnkOuter,pUnkReserved, riid, bstrKey, ppvOut});
      ppvOut = IntPtr.Zero;
      hr = (int)m_createInstanceLic.Invoke(null, parms);
      ppvOut = (IntPtr)parms[5];
      return hr;
    }

    #endregion
  }
}
