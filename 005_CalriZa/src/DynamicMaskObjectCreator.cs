/*
 * Generates at run time one class per document mask, with string properties that mirror the mask's
 * lines, and creates instances of it. CreateType looks the mask's guid up in a static dictionary
 * shared by all creators and builds the type only on a miss. A guid's type is therefore built on
 * first request and reused by later creators for the same mask. CreateObject instantiates that
 * type through its parameterless constructor.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using System.Management.Automation;
using ExID = JalteTia.IndexServer;

namespace CalriZa
{
    public class DynamicMaskObjectCreator
    {
        private ExID.DocMask m_docMask = null;
        public DynamicMaskObjectCreator(ExID.DocMask docMask)
        {
            m_docMask = docMask;
        }

        /// <summary>
        /// Shared across every instance and keyed by mask guid; no type added here is ever removed.
        /// </summary>
        static Dictionary<string, Type> m_types = new Dictionary<string, Type>();

        public Object CreateObject()
        {
            return Activator.CreateInstance(CreateType());
        }

        public Type CreateType()
        {
            if (m_types.ContainsKey(m_docMask.guid))
            {
                return m_types[m_docMask.guid];
            }
            else
            {
                // Names come from the numeric mask id, so a mask with id 12 yields assembly
                // DocMask12Assembly, module DocMask12Module and public type DocMask12.
                AssemblyName asmName = new AssemblyName("DocMask" + m_docMask.id.ToString() + "Assembly");

                // Run access keeps the assembly in memory only; it cannot be saved.
                AssemblyBuilder assybuilder = AssemblyBuilder.DefineDynamicAssembly(asmName, AssemblyBuilderAccess.Run);
                
                var modbuilder = assybuilder.DefineDynamicModule("DocMask" + m_docMask.id.ToString() + "Module");

                var typebuilder = modbuilder.DefineType(
                    "DocMask" + m_docMask.id.ToString(),
                    TypeAttributes.Public | TypeAttributes.AutoClass
                        | TypeAttributes.BeforeFieldInit,
                    typeof(Object));

                var lines = new List<ExID.DocMaskLine>(m_docMask.lines);
                for (int n = 0; n < lines.Count; n++)
                {
                    var line = (ExID.DocMaskLine)lines[n];
                    Type mskType = typeof(String);

                    // A line keyed NAME produces private field mNAME, property fNAME, and accessor
                    // methods get_NAME and set_NAME, all typed string.
                    var maskPropName = line.key;
                    var fieldPropName = "f" + maskPropName;
                    var maskFieldName = "m" + maskPropName;
                    var fieldBuilder = typebuilder.DefineField(maskFieldName, mskType, FieldAttributes.Private);
                    var propBuilder = typebuilder.DefineProperty(
                        fieldPropName, PropertyAttributes.None, mskType, null);

                    var parameterType = typeof(ParameterAttribute);
                    // Marks each property with a PowerShell ParameterAttribute whose Mandatory
                    // named property is set to false.
                    CustomAttributeBuilder attrBuilder = new CustomAttributeBuilder(
                        parameterType.GetConstructor(new Type[] { }),
                        new Object[] { },
                        new[] { (parameterType.GetProperty("Mandatory", BindingFlags.Instance | BindingFlags.Public)) },
                        new Object[] { false });
                    propBuilder.SetCustomAttribute(attrBuilder);

                    // Family (4) combined with FamANDAssem (2) sets the access bits to 6, the
                    // Public value, so both accessors are public.
                    var attr = MethodAttributes.Family | MethodAttributes.FamANDAssem | MethodAttributes.HideBySig;
                    // Accessor
                    var getPropMthdBldr = typebuilder.DefineMethod("get_" + maskPropName, attr, mskType, Type.EmptyTypes);
                    var getIl = getPropMthdBldr.GetILGenerator();

                    getIl.Emit(OpCodes.Ldarg_0);
                    getIl.Emit(OpCodes.Ldfld, fieldBuilder);
                    getIl.Emit(OpCodes.Ret);

                    // Mutator
                    var setPropMthdBldr = typebuilder.DefineMethod("set_" + maskPropName, attr, null, new[] { mskType });
                    var setIl = setPropMthdBldr.GetILGenerator();

                    setIl.Emit(OpCodes.Ldarg_0);
                    setIl.Emit(OpCodes.Ldarg_1);
                    setIl.Emit(OpCodes.Stfld, fieldBuilder);
                    setIl.Emit(OpCodes.Ret);

                    propBuilder.SetGetMethod(getPropMthdBldr);
                    propBuilder.SetSetMethod(setPropMthdBldr);
                }

                // The type is baked only after every line's members are defined. Because no
                // constructor was defined, the builder supplies the parameterless one that
                // CreateObject relies on.
                Type objType = typebuilder.CreateType();
                m_types.Add(m_docMask.guid, objType);
                return objType;
            }
        }
    }
}
