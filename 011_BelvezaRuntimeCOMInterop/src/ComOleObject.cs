/*
 * Wraps a raw IOleObject pointer by emitting calli stubs for its methods from vtable slot 3
 * onward. Only SetClientSite is forwarded; it hands a site object, such as CControlClientSite, to
 * the object.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Reflection.Emit;

namespace Belveza.Runtime.COMInterop
{
  public class ComOleObject:ComUnkInterface, IOleObjectInterface
  {
    #region Interface Member Define

    protected MethodInfo m_setClientSite = null;

    #endregion

    public ComOleObject(IntPtr ptrObject):base(ptrObject)
    {
      IntPtr ptr     = ptrObject;
      IntPtr ptrVtbl = Marshal.ReadIntPtr(ptr);
      MethodInfo[] methods = typeof(IOleObjectInterface).GetMethods();
      for (int i=0; i<methods.Length; i++)
      {
        IntPtr funptr = IntPtr.Zero;
        funptr = Marshal.ReadIntPtr(ptrVtbl,(IntPtr.Size*(i+3)));
        CreateMethod(funptr,methods[i],true);
      }
      // Created once, after all stubs, including the base's IUnknown ones, are defined.
      m_moduleBuilder.CreateGlobalFunctions();
      this.m_setClientSite = this.m_moduleBuilder.GetMethod("SetClientSite");
      this.m_queryInterface = this.m_moduleBuilder.GetMethod("QueryInterface");
      this.m_addRef = this.m_moduleBuilder.GetMethod("AddRef");
      this.m_release = this.m_moduleBuilder.GetMethod("Release");
    }
    #region IOLEObjectInterface Member

    public int SetClientSite(IOleClientSite clientSite)
    {
      // The site is passed unchanged to the emitted stub, and the object's HRESULT is returned as
      // is.
      object[] parms = new object[]{m_objectPtr,clientSite};
      return (int)m_setClientSite.Invoke(null,parms);
    }

    #endregion
  }
}
