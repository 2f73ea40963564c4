/*
 * Wraps a raw IDispatch pointer for late-bound property and method access. The constructor emits
 * calli stubs for the four IDispatch slots that follow IUnknown, and GetIDsOfNames and Invoke
 * forward to them. LookupMemberID turns a name into a DISPID. GetValue, InvokeMethod and SetValue
 * build DISPPARAMS and VARIANT buffers in COM task memory, call Invoke, convert the result with
 * convertVariant and free the buffers they allocated.
 */
using System;

//+---------------------------------------------------------------------------
//
//  IID_IDispatch:
//
//----------------------------------------------------------------------------
using System.Runtime.InteropServices;
using System.Reflection.Emit;
using System.Reflection;

namespace Belveza.Runtime.COMInterop
{
  public class ComDispInterface: ComUnkInterface, IDispInterface
  {
    private MethodInfo m_getTypeInfoCount = null;
    private MethodInfo m_getTypeInfo = null;
    private MethodInfo m_getIDsOfNames = null;
    private MethodInfo m_invoke = null;

    /// <summary>
    /// ComDispatchInterface ctor
    /// </summary>
    public ComDispInterface(IntPtr ptrObject) :base(ptrObject)
    {
			
      IntPtr ptr     = ptrObject;
      IntPtr ptrVtbl = Marshal.ReadIntPtr(ptr);
      MethodInfo[] methods = typeof(IDispInterface).GetMethods();
      // Method i is bound to slot i+3, so IDispInterface's reflection order must match the
      // IDispatch vtable.
      for (int i=0; i<methods.Length; i++)
      {
        IntPtr funptr = IntPtr.Zero;
        funptr = Marshal.ReadIntPtr(ptrVtbl,(IntPtr.Size*(i+3)));
        CreateMethod(funptr,methods[i],true);
      }

      // Called once, after the base constructor and this loop have defined every stub.
      m_moduleBuilder.CreateGlobalFunctions();
      this.m_getTypeInfoCount = this.m_moduleBuilder.GetMethod("GetTypeInfoCount");
      this.m_getTypeInfo      = this.m_moduleBuilder.GetMethod("GetTypeInfo");
      this.m_getIDsOfNames    = this.m_moduleBuilder.GetMethod("GetIDsOfNames");
      this.m_invoke           = this.m_moduleBuilder.GetMethod("Invoke");
      this.m_queryInterface   = this.m_moduleBuilder.GetMethod("QueryInterface");
      this.m_addRef           = this.m_moduleBuilder.GetMethod("AddRef");
      this.m_release          = this.m_moduleBuilder.GetMethod("Release");
		}

    /// <summary>
    /// GetTypeInfoCount
    /// </summary>
    public int GetTypeInfoCount(ref int count)
    {
      int hr=0;
      count  = 0;
      // The stub takes count by reference, so Invoke writes the type-info count back into
      // parms[1].
      object[] parms = new object[2] {m_objectPtr, count};
      hr    =	(int)m_getTypeInfoCount.Invoke(null, parms);
      count =(int)parms[1];
      return hr;
    }

    /// <summary>
    /// GetTypeInfo
    /// </summary>
    public int GetTypeInfo(uint iTInfo, int lcid, ref IntPtr ppTInfo)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    /// <summary>
    /// GetIDsOfNames
    /// </summary>
    public int GetIDsOfNames(ref Guid riid, IntPtr rgszNames, int cNames, int lcid, ref int dispid)
    {
      int hr=0;
      dispid  = 0;
      // dispid is a single int, so each call resolves only one name; LookupMemberID passes cNames
      // of 1.
      object[] parms = new object[6] {m_objectPtr, riid, rgszNames, cNames, lcid, dispid};
      hr    =	(int)m_getIDsOfNames.Invoke(null, parms);
      dispid =(int)parms[5];
      return hr;
    }

    /// <summary>
    /// Invoke
    /// </summary>
    public int Invoke(
      int dispid,
      ref Guid riid,
      int lcid,
      short wFlags, 
      IntPtr pDispParams,
      IntPtr pVarResult,
      
      IntPtr pExcepInfo,
      IntPtr puArgErr)
    {
      int hr=0;
      // puArgErr is a by-value parameter, so this assignment means the object is always handed a
      // zero argument-error pointer, whatever the caller passed.
      puArgErr  = IntPtr.Zero; 
        object[] parms = new object[9] {m_objectPtr, dispid, riid, lcid, wFlags, pDispParams, pVarResult, pExcepInfo, puArgErr};
        hr    =	(int)m_invoke.Invoke(null, parms);
        puArgErr     =(System.IntPtr)parms[8];
      return hr;
    }

    /// <summary>
    /// Reads the value straight from the Data field: VT_I2 keeps the low 16 bits, VT_I4 the low 32
    /// bits, VT_R4 reinterprets the low 32 bits as a float and VT_BSTR copies the string, while
    /// every other type yields null. For example, VT_I2 with Data 0x1FFFF gives -1. The BSTR is not
    /// freed here; callers free it.
    /// </summary>
    private object convertVariant(VARIANT variant)
    {
      object ret=null;
      if(variant.vt == VARENUM.VT_I2)
        ret = unchecked((short)((System.IntPtr)variant.Data).ToInt64());
      else if(variant.vt == VARENUM.VT_I4)
        ret = unchecked((int)((System.IntPtr)variant.Data).ToInt64());
      else if(variant.vt == VARENUM.VT_R4)
      {
        // float
        System.IntPtr ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(4);
        // The 32 bits go through a temporary 4-byte buffer and are read back as FLOATWrapper,
        // which reinterprets them as a float without a numeric conversion.
        Marshal.WriteInt32(ptr,unchecked((int)((System.IntPtr) variant.Data).ToInt64()));
        FLOATWrapper data = (FLOATWrapper)System.Runtime.InteropServices.Marshal.PtrToStructure(ptr,typeof(FLOATWrapper));
        Marshal.FreeHGlobal(ptr);
        ret = data.Floater;
      }
      else if(variant.vt == VARENUM.VT_BSTR)
      {
        System.IntPtr ptr = variant.Data;
        ret = Marshal.PtrToStringBSTR(ptr);
      }
      return ret;
    }

    /// <summary>
    /// GetValue
    /// </summary>
    public object GetValue(string propertyName)
    {
			// Sends a DISPATCH_PROPERTYGET with no arguments. A missing name throws from
			// LookupMemberID, but a failing Invoke only makes the method return null.
			int memberID;
			int ret=0;
			object varRetVariable=null;
			
			memberID = this.LookupMemberID(propertyName);

			// alloc space für structs
			System.IntPtr ptrDesc = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(DISPPARAMS)));
			// ptrData receives the result VARIANT; it is first written as VT_EMPTY so the object
			// gets an empty slot.
			System.IntPtr ptrData = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(VARIANT)));
      DISPPARAMS	paramDesc   = new DISPPARAMS();
      VARIANT     paramData = new VARIANT();
      paramData.vt    = VARENUM.VT_EMPTY;
			paramData.wReserved1 = 0;
			paramData.wReserved2 = 0;
			paramData.wReserved3 = 0;
      paramData.Data  = IntPtr.Zero;
      VARIANTWrapper v = new VARIANTWrapper(paramData);
      paramDesc.cArgs = 0;
      paramDesc.cNamedArgs = 0;
      paramDesc.rgvarg = IntPtr.Zero;
      paramDesc.rgdispidNamedArgs = IntPtr.Zero;
      
			Marshal.StructureToPtr(paramDesc,ptrDesc,false);
			Marshal.StructureToPtr(v.InnerVariant,ptrData,false);

			ret = this.Invoke(
				memberID,
        ref ComAPI.IID_INULL,
        ComAPI.LOCALE_SYSTEM_DEFAULT,
        ComAPI.DISPATCH_PROPERTYGET,
				ptrDesc,
				ptrData,
				System.IntPtr.Zero,
				System.IntPtr.Zero);

			// cast result
			if(ret==0)
      {
        paramData = (VARIANT)Marshal.PtrToStructure(ptrData,typeof(VARIANT));
        varRetVariable = convertVariant(paramData);
        // convertVariant has already made a managed copy of the string, so the BSTR the object
        // returned is freed here.
        if(paramData.vt == VARENUM.VT_BSTR)
          Marshal.FreeBSTR((System.IntPtr)paramData.Data);
      }
			//Free unmanaged memory
			Marshal.FreeCoTaskMem(ptrDesc );
			Marshal.FreeCoTaskMem(ptrData );
      // The wrapper holds a VT_EMPTY variant, so Dispose has nothing to release.
      v.Dispose();
      return varRetVariable;

		}

    /// <summary>
    /// InvokeMethod
    /// </summary>
    public object InvokeMethod(string methodName, System.Array parameters)
    {
      return this.InvokeMethod(methodName,parameters, ComAPI.LOCALE_SYSTEM_DEFAULT, ComAPI.DISPATCH_METHOD);
    }
    /// <summary>
    /// InvokeMethod
    /// </summary>
    public object InvokeMethod(string methodName, System.Array parameters, int locale, short flags)
    {
      int memberId  = -1;
      int namedArgs = ComAPI.DISPID_PROPERTYPUT;
      int ret = 0;
      // A name that parses as an integer is used directly as the DISPID and the lookup is skipped;
      // for example, "5" invokes member 5.
      if(!int.TryParse(methodName,out memberId))
        memberId = this.LookupMemberID(methodName);

      // alloc space für structs
      System.IntPtr ptrDesc = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(DISPPARAMS)));
      System.IntPtr ptrData = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(VARIANT)));
      System.IntPtr ptrParams= IntPtr.Zero;
      System.IntPtr ptrNamedArgs=Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(System.Int32)));
      System.IntPtr ptrNamedArgs2=Marshal.AllocCoTaskMem(System.IntPtr.Size);

      object varRetVariable=null;
      // The wrappers are kept so that finally can dispose them, which frees any BSTRs they
      // allocated even if Invoke fails; slots left null by an early exception are skipped.
      VARIANTWrapper[] v = new VARIANTWrapper[parameters.Length];
      try
      {
        Marshal.WriteInt32(ptrNamedArgs,namedArgs);
        Marshal.WriteInt32(ptrNamedArgs2,namedArgs);

        VARIANT paramData  = new VARIANT();
        DISPPARAMS   paramDesc  = new DISPPARAMS();

        int sizeVariant = Marshal.SizeOf(typeof(VARIANT));
        ptrParams = Marshal.AllocCoTaskMem(parameters.Length * Marshal.SizeOf(typeof(VARIANT)));
        for(int i=0;i<parameters.Length;i++)
        {
          // IDispatch expects its arguments in reverse order, so rgvarg[0] holds the last
          // parameter: for parameters {a, b, c}, slots 0, 1 and 2 receive c, b and a.
          v[i]=new VARIANTWrapper(parameters.GetValue(parameters.Length-i-1));
          IntPtr ptrParam = new IntPtr(ptrParams.ToInt64() + (Convert.ToInt64(sizeVariant)* Convert.ToInt64(i)));
          Marshal.StructureToPtr(v[i].InnerVariant,ptrParam,false);
        }
        paramDesc.cArgs = (uint)parameters.Length;
        paramDesc.cNamedArgs = 0;
        // A property put must mark its value argument with the single named DISPID_PROPERTYPUT;
        // other call kinds send no named arguments.
        if(flags==ComAPI.DISPATCH_PROPERTYPUT)
        {
          // put_X
          paramDesc.cNamedArgs = 1;
          paramDesc.rgdispidNamedArgs = ptrNamedArgs2;
        }
        else
        {
          paramDesc.cNamedArgs = 0;
          paramDesc.rgdispidNamedArgs = IntPtr.Zero;
        }
        paramDesc.rgvarg = ptrParams;
        Marshal.StructureToPtr(paramDesc,ptrDesc,false);

			  ret = this.Invoke(memberId,
          ref ComAPI.IID_INULL,
          locale,
          flags,
				  ptrDesc,
				  ptrData,
				  System.IntPtr.Zero,
				  System.IntPtr.Zero);

			    // cast result
			  if(ret==0)
        {
          paramData = (VARIANT)Marshal.PtrToStructure(ptrData,typeof(VARIANT));
          varRetVariable = convertVariant(paramData);
          // Wrapping the result VARIANT gives it to a VARIANTWrapper whose Dispose frees a
          // returned BSTR after convertVariant has copied it.
          VARIANTWrapper vw = (VARIANTWrapper)paramData;
          vw.Dispose();
				}
        else
        {
          // Any nonzero HRESULT, including success codes other than S_OK, is reported as an
          // exception carrying the decimal code.
          throw new Exception(string.Format("COM error: {0}",ret));
        }
      }
			finally
			{
				//Free unmanaged memory
				Marshal.FreeCoTaskMem(ptrDesc);
				Marshal.FreeCoTaskMem(ptrData);
				Marshal.FreeCoTaskMem(ptrParams); 
				Marshal.FreeCoTaskMem(ptrNamedArgs);
				Marshal.FreeCoTaskMem(ptrNamedArgs2);
        for(int i=0;i<v.Length;i++)
          if(v[i]!=null)
            v[i].Dispose();

      }
			return varRetVariable;
    }

    /// <summary>
    /// LookupMemberID
    /// </summary>
    public int LookupMemberID(string memberName)
		{
      // Builds the one-element array of name pointers that GetIDsOfNames expects: memberNames
      // holds one pointer to a UTF-16 copy of the name. Any nonzero HRESULT becomes a "not found"
      // exception, and finally frees both allocations on every path.
      IntPtr memberPtr = Marshal.StringToCoTaskMemUni(memberName);
      IntPtr memberNames = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(IntPtr.Size);
			int returnID=0;
			int ret=0;
			Marshal.WriteIntPtr(memberNames,memberPtr);
			try
			{
				ret = this.GetIDsOfNames(ref ComAPI.IID_INULL, memberNames, 1, ComAPI.LOCALE_SYSTEM_DEFAULT, ref returnID); 
				if(0!=ret) throw new Exception(string.Format("Member '{0}' not found",memberName));
			}
			catch(Exception e)
			{
				throw e;
			}
			finally
			{
        System.Runtime.InteropServices.Marshal.FreeCoTaskMem(memberPtr);
				System.Runtime.InteropServices.Marshal.FreeCoTaskMem(memberNames);
			}
			return returnID;

    }

    /// <summary>
    /// SetValue
    /// </summary>
    public void SetValue(string memberName,object value)
		{
			// An index of -1 means a plain, unindexed property put.
			SetValue(memberName,value,-1);
		}

    /// <summary>
    /// SetValue
    /// </summary>
    public void SetValue(string memberName, object value, int index)
    {
      int namedArgs = ComAPI.DISPID_PROPERTYPUT;
      // Sends a DISPATCH_PROPERTYPUT whose value carries the named DISPID_PROPERTYPUT. A failed
      // lookup or a nonzero HRESULT throws.
      int memberId  = LookupMemberID(memberName);
      IntPtr ptrNamedArgs=Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(System.Int32)));

      IntPtr ptrNamedArgs2=Marshal.AllocCoTaskMem(System.IntPtr.Size);
      IntPtr ptrVariant=Marshal.AllocCoTaskMem(System.IntPtr.Size);
      IntPtr ptrDisparams=Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(DISPPARAMS)));
      IntPtr ptrData=Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(VARIANT)));
      IntPtr ptrIndex=IntPtr.Zero;
      VARIANTWrapper v=null;
      VARIANTWrapper vIndex=null;
      try
      {
        // Int-Ptr
        Marshal.WriteInt32(ptrNamedArgs,namedArgs);
        Marshal.WriteInt32(ptrNamedArgs2,namedArgs);
        v = new VARIANTWrapper(value);

        // The VARIANT copied into ptrData shares its BSTR pointer with v. FreeCoTaskMem does not
        // release that string, so it is freed only once, by v.Dispose.
        Marshal.StructureToPtr(v.InnerVariant,ptrData,false);
        Marshal.WriteIntPtr(ptrVariant,ptrData);
        DISPPARAMS dispparams = new DISPPARAMS();
        dispparams.cArgs=1;
        dispparams.cNamedArgs=1;
        dispparams.rgdispidNamedArgs =ptrNamedArgs2;
        dispparams.rgvarg = ptrData;
        // For an indexed put, the array holds the value in slot 0 and the index in slot 1. Because
        // the order is reversed, the index is the first positional argument and the value the
        // last; index 2 gives rgvarg {value, 2}.
        if(index>=0)
        {
          int sizeVariant = Marshal.SizeOf(typeof(VARIANT));
          ptrIndex = Marshal.AllocCoTaskMem(2*sizeVariant);
          vIndex = new VARIANTWrapper(index);
          Marshal.StructureToPtr(v.InnerVariant,ptrIndex,false);
          Marshal.StructureToPtr(vIndex.InnerVariant,new IntPtr(ptrIndex.ToInt64()+sizeVariant),false);
          dispparams.cArgs=2;
          dispparams.rgvarg = ptrIndex;
        }

        Marshal.StructureToPtr(dispparams, ptrDisparams, false);
        // No result buffer is passed, because a property put returns nothing.
        int ret = this.Invoke(memberId,
          ref ComAPI.IID_INULL,
          ComAPI.LOCALE_SYSTEM_DEFAULT,
          ComAPI.DISPATCH_PROPERTYPUT,
          ptrDisparams,
          IntPtr.Zero,
          IntPtr.Zero,
          IntPtr.Zero);
        if(ret!=0)
          throw new Exception(string.Format("Error setting property: {0}",ret));
      }
      catch(Exception e)
      {
        throw e;
      }
      finally
      {
				if (v != null) {
					v.Dispose ();
				}
				if (vIndex != null) {
					vIndex.Dispose ();
				}
        if(ptrIndex!=IntPtr.Zero)
          Marshal.FreeCoTaskMem(ptrIndex);
        Marshal.FreeCoTaskMem(ptrNamedArgs);
        Marshal.FreeCoTaskMem(ptrNamedArgs2);
        Marshal.FreeCoTaskMem(ptrDisparams);
        Marshal.FreeCoTaskMem(ptrData);

			  Marshal.FreeCoTaskMem(ptrVariant);
      }
    }
  }
}
