/*
 * Wraps a raw IPersistStreamInit pointer. Each method of IPersistStreamInitInterface is bound, in
 * reflection order, to vtable slot 3 onward, and the emitted stubs are called with the object
 * pointer first. IsDirty and InitNew pass only that pointer; Load and Save also pass a stream
 * pointer.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Reflection.Emit;

namespace Belveza.Runtime.COMInterop
{
  public class ComPersistStreamInitInterface : ComUnkInterface, IPersistStreamInitInterface
  {
    #region Interface Member Define

    protected MethodInfo m_getClassID = null;
    protected MethodInfo m_isDirty    = null;
    protected MethodInfo m_load       = null;
    protected MethodInfo m_save       = null;
    protected MethodInfo m_getSizeMax = null;
    protected MethodInfo m_initNew    = null;

    #endregion

    public ComPersistStreamInitInterface(IntPtr ptrObject):base(ptrObject)
    {
      IntPtr ptr     = ptrObject;
      IntPtr ptrVtbl = Marshal.ReadIntPtr(ptr);
      MethodInfo[] methods = typeof(IPersistStreamInitInterface).GetMethods();
      for (int i=0; i<methods.Length; i++)
      {
        IntPtr funptr = IntPtr.Zero;
        // Method i goes to slot i+3, so the interface must declare its methods in vtable order.
        funptr = Marshal.ReadIntPtr(ptrVtbl,IntPtr.Size*(i+3));
        CreateMethod(funptr,methods[i],true);
      }
      // Called once here, because ComUnkInterface leaves this type's module open for these stubs.
      m_moduleBuilder.CreateGlobalFunctions();
      this.m_getClassID = this.m_moduleBuilder.GetMethod("GetClassID");
      this.m_isDirty    = this.m_moduleBuilder.GetMethod("IsDirty");
      this.m_load       = this.m_moduleBuilder.GetMethod("Load");
      this.m_save       = this.m_moduleBuilder.GetMethod("Save");
      this.m_getSizeMax = this.m_moduleBuilder.GetMethod("GetSizeMax");
      this.m_initNew    = this.m_moduleBuilder.GetMethod("InitNew");
      this.m_queryInterface = this.m_moduleBuilder.GetMethod("QueryInterface");
      this.m_addRef = this.m_moduleBuilder.GetMethod("AddRef");
      this.m_release = this.m_moduleBuilder.GetMethod("Release");
    }

    #region IPersistStreamInitInterface Member

    public int GetClassID(ref Guid clsid)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    public int IsDirty()
    {
      return (int)m_isDirty.Invoke(null,new object[]{m_objectPtr});
    }

    public int Load(IntPtr pStm)
    {
      return (int)m_load.Invoke(null,new object[]{m_objectPtr,pStm});
    }

    /// <summary>
    /// fClearDirty is a BOOL passed as an int; a nonzero value asks the object to clear its dirty
    /// flag after saving.
    /// </summary>
    public int Save(IntPtr pStm, int /*boolean*/ fClearDirty)
    {
      return (int)m_save.Invoke(null,new object[]{m_objectPtr,pStm,fClearDirty});
    }

    public int GetSizeMax(ref long /*ULARGE_INTEGER*/  pCbSize)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    public int InitNew()
    {
      // Passes only the object pointer and returns the object's HRESULT.
      return (int)m_initNew.Invoke(null,new object[]{m_objectPtr});
    }

    #endregion
  }
}
