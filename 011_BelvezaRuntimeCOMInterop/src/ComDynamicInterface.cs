/*
 * Base for the COM wrappers: turns the vtable entries of a raw interface pointer into static
 * methods emitted into a dynamic module. All instances share one run-only dynamic assembly created
 * on first use. Each instance defines its own module, and a subclass calls the module's stubs
 * through reflection once it has created the module's global functions.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;

namespace Belveza.Runtime.COMInterop
{
  /// <summary>
  /// ComDynamicInterface
  /// </summary>
  public class ComDynamicInterface
  {
    protected IntPtr m_objectPtr = IntPtr.Zero;
    protected string m_moduleName = "";
    protected ModuleBuilder m_moduleBuilder = null;

    protected static AssemblyBuilder m_assembly = null;
    protected static string m_assemblyName = "Ass.ComDynamicInterface";

    public ComDynamicInterface(IntPtr ptrObject)
    {
      if(m_assembly == null)
      {
        AssemblyName assemblyName = new AssemblyName();
        assemblyName.Name = m_assemblyName;
        m_assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.Run);
      }
      // The module name combines the pointer value with a fresh GUID, so wrapping the same pointer
      // twice still gives distinct names.
      m_moduleName = string.Format("COMInterface.Ptr{0}.{1}", ptrObject, Guid.NewGuid().ToString().Replace("{","").Replace("}",""));
      m_moduleBuilder = m_assembly.DefineDynamicModule(m_moduleName);
      m_objectPtr = ptrObject;
    }

    protected Delegate CreateDelegate(Type delType)
    {
      return null;
    }

    /// <summary>
    /// CreateMethod
    /// </summary>
    protected void CreateMethod(IntPtr ptrfun, MethodInfo mtd, bool addObjPtr)
    {
      // Emits a static method with the interface method's name and signature, with an IntPtr for
      // the object pointer placed first when addObjPtr is set. Its body loads every argument,
      // pushes the function pointer as a constant and makes a stdcall calli, so the address is
      // fixed in the IL.
      ParameterInfo[] parameters = mtd.GetParameters();
      Type[] paramTypes = new Type[parameters.Length + (addObjPtr ? 1 : 0)];
      string methodName = mtd.Name;
      Type returnType = mtd.ReturnType;
      if(addObjPtr)
        paramTypes[0] = typeof(IntPtr);
      MethodBuilder methodBuilder;
      ILGenerator il;
      for(int i=0; i<parameters.Length; i++)
      {
        paramTypes[i + (addObjPtr ? 1 : 0)] = parameters[i].ParameterType;
      }
      methodBuilder = m_moduleBuilder.DefineGlobalMethod(methodName, MethodAttributes.Public | MethodAttributes.Static, returnType, paramTypes);
      il = methodBuilder.GetILGenerator();
      for(int j=0; j<paramTypes.Length; j++)
      {
        il.Emit(OpCodes.Ldarg, j);
      }
      // The pointer constant must match the native pointer width, so 32-bit processes emit a
      // 4-byte load and 64-bit processes an 8-byte load.
      if(IntPtr.Size == 4)
      {
        il.Emit(OpCodes.Ldc_I4, ptrfun.ToInt32());
      }
      else if(IntPtr.Size == 8)
      {
        il.Emit(OpCodes.Ldc_I8, ptrfun.ToInt64());
      }
      else
      {
        throw new PlatformNotSupportedException();
      }
      il.EmitCalli(OpCodes.Calli, CallingConvention.StdCall, returnType, paramTypes);
      il.Emit(OpCodes.Ret);
    }

    public IntPtr InterfacePointer
    {
      get { return m_objectPtr; }
    }
  }
}
