//+---------------------------------------------------------------------------
//
//  IID_IUnknown:
//
//----------------------------------------------------------------------------

using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Reflection.Emit;

namespace Belveza.Runtime.COMInterop
{
  /// <summary>
  /// ComUnkInterface
  /// </summary>
  public class ComUnkInterface:ComDynamicInterface,IUnkInterface
  {
    #region IUnkInterface Member
    /// <summary>
    /// IUnkInterface def
    /// </summary>
    protected MethodInfo m_queryInterface = null;
    /// <summary>
    /// These three stubs are set either here or, for the four derived wrappers, by the derived
    /// constructor after it has added its own methods.
    /// </summary>
    protected MethodInfo m_addRef = null;
    protected MethodInfo m_release = null;

    public ComUnkInterface(IntPtr ptrObject):base(ptrObject)
    {
      IntPtr ptr     = ptrObject;
      IntPtr ptrVtbl = Marshal.ReadIntPtr(ptr);

      // IUnknown's three methods fill slots 0 to 2 of every COM vtable, so method i is bound to
      // slot i, and IUnkInterface's reflection order must match.
      MethodInfo[] methods = typeof(IUnkInterface).GetMethods();
      for (int i=0; i<methods.Length; i++)
      {
        IntPtr funptr = IntPtr.Zero;
        funptr = Marshal.ReadIntPtr(ptrVtbl,IntPtr.Size*(i+0));
        CreateMethod(funptr,methods[i],true);
      }
      // Hinweis: Führt bei COM interfaces zu einem Fehler -> iUnkInterface Class wird mehrfach im 
      // selben Asssembly instantiert
      if(!this.GetType().Equals(typeof(ComDispInterface)) && 
         !GetType().Equals(typeof(ComClassFactory2Interface)) &&
         !GetType().Equals(typeof(ComOleObject)) &&
         !GetType().Equals(typeof(ComPersistStreamInitInterface)))
      {
        // Only types other than the four listed wrappers create the module's global functions
        // here. Those four still have stubs to define, and a module's global functions can be
        // created only once.
        m_moduleBuilder.CreateGlobalFunctions();
        this.m_queryInterface = this.m_moduleBuilder.GetMethod("QueryInterface");
        this.m_addRef = this.m_moduleBuilder.GetMethod("AddRef");
        this.m_release = this.m_moduleBuilder.GetMethod("Release");
      }
    }

    /// <summary>
    /// AddRef
    /// </summary>
    public int AddRef()
    {
      // AddRef and Release return the object's new reference count.
      return (int)m_addRef.Invoke(null, new object[]{m_objectPtr});
    }

    /// <summary>
    /// Release
    /// </summary>
    public int Release()
    {
      return (int)m_release.Invoke(null, new object[]{m_objectPtr});
    }

    /// <summary>
    /// QueryInterface
    /// </summary>
    public int QueryInterface(ref Guid iid, ref IntPtr ppvResult)
    {
      int hr = 0;
      ppvResult = IntPtr.Zero;
      // The stub takes ppvResult by reference, so Invoke writes the interface pointer into
      // parms[2], which is then copied back to the caller.
      object[] parms = new object[]{m_objectPtr,iid,ppvResult};
      hr = (int)m_queryInterface.Invoke(null,parms);
      ppvResult=(IntPtr)parms[2];
      return hr;
    }
    #endregion

  }
}
