using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Belveza.Runtime.COMInterop;
using Belveza.Runtime.Wrappers.ELO;
using Xunit;
using DISPPARAMS = Belveza.Runtime.COMInterop.DISPPARAMS;

namespace Toolbox4ELO.Tests
{
    /// <summary>
    /// A managed object behind a native IDispatch vtable (IUnknown + IDispatch slots made from delegates):
    /// the COM object the 011 wrappers call into, standing for the client that COM activation would give on Windows.
    /// Members are named; a method or property get returns handler(args), a property put stores the value.
    /// </summary>
    internal sealed class ManagedDispatch
    {
        private static readonly List<ManagedDispatch> s_alive = new List<ManagedDispatch>();

        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int QueryInterfaceFn(IntPtr self, ref Guid iid, ref IntPtr ppv);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int RefFn(IntPtr self);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int GetTypeInfoCountFn(IntPtr self, ref int count);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int GetTypeInfoFn(IntPtr self, uint index, int lcid, ref IntPtr info);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int GetIDsOfNamesFn(IntPtr self, ref Guid riid, IntPtr names, int count, int lcid, ref int dispid);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int InvokeFn(IntPtr self, int dispid, ref Guid riid, int lcid, short flags, IntPtr dispParams, IntPtr result, IntPtr excepInfo, IntPtr argErr);

        private readonly List<Delegate> m_slots = new List<Delegate>();
        private readonly List<string> m_names = new List<string>();
        private readonly Dictionary<string, Func<object[], object>> m_handlers = new Dictionary<string, Func<object[], object>>();
        public readonly Dictionary<string, object> Properties = new Dictionary<string, object>();
        public readonly List<string> Calls = new List<string>();
        public int RefCount = 1;
        public IntPtr Pointer { get; private set; }

        public ManagedDispatch()
        {
            m_slots.Add(new QueryInterfaceFn(QueryInterface));
            m_slots.Add(new RefFn(self => ++RefCount));
            m_slots.Add(new RefFn(self => --RefCount));
            m_slots.Add(new GetTypeInfoCountFn((IntPtr self, ref int count) => { count = 0; return 0; }));
            m_slots.Add(new GetTypeInfoFn((IntPtr self, uint index, int lcid, ref IntPtr info) => ComAPI.E_NOTIMPL));
            m_slots.Add(new GetIDsOfNamesFn(GetIDsOfNames));
            m_slots.Add(new InvokeFn(Invoke));
            IntPtr vtbl = Marshal.AllocHGlobal(IntPtr.Size * m_slots.Count);
            for (int i = 0; i < m_slots.Count; i++)
                Marshal.WriteIntPtr(vtbl, i * IntPtr.Size, Marshal.GetFunctionPointerForDelegate(m_slots[i]));
            Pointer = Marshal.AllocHGlobal(IntPtr.Size);
            Marshal.WriteIntPtr(Pointer, vtbl);
            lock (s_alive)
                s_alive.Add(this);
        }

        public ManagedDispatch On(string name, Func<object[], object> handler)
        {
            m_handlers[name] = handler;
            return this;
        }

        /// <summary>
        /// an ELO client wrapper bound to this object, as ELOAutomationObject(progid) binds one to the client
        /// that ComWrapper.Init creates
        /// </summary>
        public ELOAutomationObject AsEloClient()
        {
            ComWrapper wrapper = (ComWrapper)FormatterServices.GetUninitializedObject(typeof(ComWrapper));
            typeof(ComWrapper).GetField("m_dispatch", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(wrapper, new ComDispInterface(Pointer));
            ELOAutomationObject elo = new ELOAutomationObject();
            typeof(ELOAutomationObject).GetField("m_elo", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(elo, wrapper);
            return elo;
        }

        private int QueryInterface(IntPtr self, ref Guid iid, ref IntPtr ppv)
        {
            if (iid != ComAPI.IID_IUnknown && iid != ComAPI.IID_IDispatch)
            {
                ppv = IntPtr.Zero;
                return ComAPI.E_NOINTERFACE;
            }
            ppv = self;
            RefCount++;
            return ComAPI.S_OK;
        }

        private int GetIDsOfNames(IntPtr self, ref Guid riid, IntPtr names, int count, int lcid, ref int dispid)
        {
            string name = Marshal.PtrToStringUni(Marshal.ReadIntPtr(names));
            if (!m_handlers.ContainsKey(name) && !Properties.ContainsKey(name))
                return unchecked((int)0x80020006); // DISP_E_UNKNOWNNAME
            if (!m_names.Contains(name))
                m_names.Add(name);
            dispid = m_names.IndexOf(name) + 1;
            return ComAPI.S_OK;
        }

        private int Invoke(IntPtr self, int dispid, ref Guid riid, int lcid, short flags, IntPtr dispParams, IntPtr result, IntPtr excepInfo, IntPtr argErr)
        {
            string name = m_names[dispid - 1];
            DISPPARAMS dp = (DISPPARAMS)Marshal.PtrToStructure(dispParams, typeof(DISPPARAMS));
            int size = 8 + 2 * IntPtr.Size;  // a VARIANT as COM lays it out: 8 bytes of type and reserved words, then two pointers' union
            object[] args = new object[dp.cArgs];
            for (int i = 0; i < dp.cArgs; i++)  // rgvarg holds the arguments last to first
                args[dp.cArgs - 1 - i] = FromVariant((VARIANT)Marshal.PtrToStructure(new IntPtr(dp.rgvarg.ToInt64() + i * size), typeof(VARIANT)));
            Calls.Add(name + "(" + string.Join(",", args) + ")");
            object value;
            if (flags == ComAPI.DISPATCH_PROPERTYPUT && !m_handlers.ContainsKey(name))
            {
                Properties[name] = args[args.Length - 1];
                return ComAPI.S_OK;
            }
            if (m_handlers.ContainsKey(name))
                value = m_handlers[name](args);
            else
                value = Properties[name];
            if (result != IntPtr.Zero)
                Marshal.StructureToPtr(ToVariant(value), result, false);
            return ComAPI.S_OK;
        }

        private static object FromVariant(VARIANT v)
        {
            switch (v.vt)
            {
                case VARENUM.VT_BSTR: return Marshal.PtrToStringBSTR(v.Data);
                case VARENUM.VT_I4: return v.Data.ToInt32();
                case VARENUM.VT_I2: return (short)v.Data.ToInt32();
                case VARENUM.VT_BOOL: return v.Data != IntPtr.Zero;
                default: return null;
            }
        }

        private static VARIANT ToVariant(object value)
        {
            VARIANT v = new VARIANT();
            if (value is string)
            {
                v.vt = VARENUM.VT_BSTR;
                v.Data = Marshal.StringToBSTR((string)value);
            }
            else if (value is int)
            {
                v.vt = VARENUM.VT_I4;
                v.Data = new IntPtr((int)value);
            }
            else if (value is float)
            {
                v.vt = VARENUM.VT_R4;
                v.Data = new IntPtr(BitConverter.ToInt32(BitConverter.GetBytes((float)value), 0));
            }
            return v;
        }
    }

    /// <summary>
    /// 011/013: VARIANT conversion, the vtable calls of ComDynamicInterface and the ELO client wrapper,
    /// run against a managed IDispatch (COM activation by ProgID needs Windows).
    /// </summary>
    public class ComInteropTests
    {
        [Fact]
        public void EloAutomationObjectForwardsItsTypedMembersToTheClientObject()
        {
            ManagedDispatch client = new ManagedDispatch()
                .On("ActiveUserId", a => 17)
                .On("PrepareObjectEx", a => (int)a[0] == 4711 && (int)a[1] == 2 ? -5 : -6)
                .On("OcrGetText", a => "page " + a[0]);
            client.Properties["ActivePostFile"] = "";
            ELOAutomationObject elo = client.AsEloClient();

            Assert.Equal(17, elo.ActiveUserId);
            Assert.Equal(-5, elo.PrepareObjectEx(4711, 2, 0));
            elo.ActivePostFile = @"C:\Postbox\scan.tif";
            Assert.Equal(@"C:\Postbox\scan.tif", elo.ActivePostFile);
            Assert.Equal("page 3", elo.OcrGetText(3));
            Assert.Equal(17, elo.GetProperty("ActiveUserId"));
            Assert.Equal(new[] { "ActiveUserId()", "PrepareObjectEx(4711,2,0)", @"ActivePostFile(C:\Postbox\scan.tif)", "ActivePostFile()", "OcrGetText(3)", "ActiveUserId()" }, client.Calls);

            elo.Dispose();
            Assert.Equal(0, client.RefCount);        // the wrapper released its interface
            elo.Dispose();                           // a second Dispose does nothing
            Assert.Equal(0, client.RefCount);
            Assert.Throws<NullReferenceException>(() => elo.ActiveUserId);
        }

        [Fact]
        public void ComUnkAndDispInterfacesCallTheObjectThroughItsVtable()
        {
            ManagedDispatch obj = new ManagedDispatch().On("Scale", a => (float)((int)a[0] * 1.5));
            ComUnkInterface unk = new ComUnkInterface(obj.Pointer);
            Assert.Equal(2, unk.AddRef());
            Assert.Equal(1, unk.Release());

            IntPtr disp = IntPtr.Zero;
            Guid iid = ComAPI.IID_IDispatch;
            Assert.Equal(ComAPI.S_OK, unk.QueryInterface(ref iid, ref disp));
            Assert.Equal(obj.Pointer, disp);
            Guid other = ComAPI.IID_IOleObject;
            Assert.Equal(ComAPI.E_NOINTERFACE, unk.QueryInterface(ref other, ref disp));
            Assert.Equal(IntPtr.Zero, disp);

            ComDispInterface dispatch = new ComDispInterface(obj.Pointer);
            int count = -1;
            Assert.Equal(ComAPI.S_OK, dispatch.GetTypeInfoCount(ref count));
            Assert.Equal(0, count);
            Assert.Equal(3.0f, dispatch.InvokeMethod("Scale", new object[] { 2 }));
            Assert.Equal("Member 'Missing' not found", Assert.Throws<Exception>(() => dispatch.LookupMemberID("Missing")).Message);
        }

        [Fact]
        public void DispInterfaceSetValueSendsOneNamedPropertyPutArgument()
        {
            ManagedDispatch obj = new ManagedDispatch();
            obj.Properties["Caption"] = "";
            obj.Properties["Count"] = 0;
            ComDispInterface dispatch = new ComDispInterface(obj.Pointer);

            dispatch.SetValue("Caption", "Ablage");
            dispatch.SetValue("Count", 42);
            dispatch.InvokeMethod("Count", new object[] { 7 }, ComAPI.LOCALE_SYSTEM_DEFAULT, ComAPI.DISPATCH_PROPERTYPUT);

            Assert.Equal("Ablage", dispatch.GetValue("Caption"));
            Assert.Equal(7, dispatch.GetValue("Count"));
        }

        private enum Mode : short { Second = 2 }

        [Fact]
        public void VariantWrapperConvertsValuesToTheirVariantTypes()
        {
            using (VARIANTWrapper s = new VARIANTWrapper("Müller"))
            {
                Assert.Equal(VARENUM.VT_BSTR, s.InnerVariant.vt);
                Assert.Equal("Müller", Marshal.PtrToStringBSTR(s.InnerVariant.Data));
                Assert.Equal(0xCCCC, s.InnerVariant.wReserved1);
            }
            VARIANTWrapper i = new VARIANTWrapper(-5);
            Assert.Equal(VARENUM.VT_I4, i.InnerVariant.vt);
            Assert.Equal(-5, i.InnerVariant.Data.ToInt32());
            VARIANTWrapper e = new VARIANTWrapper(Mode.Second);   // an enum goes as its underlying type
            Assert.Equal(VARENUM.VT_I2, e.InnerVariant.vt);
            Assert.Equal(2, e.InnerVariant.Data.ToInt32());
            VARIANTWrapper b = (VARIANTWrapper)true;
            Assert.Equal(VARENUM.VT_BOOL, b.InnerVariant.vt);
            Assert.Equal(-1, b.InnerVariant.Data.ToInt32());
            VARIANTWrapper f = new VARIANTWrapper(2.5f);         // a float is held in the variant itself
            Assert.Equal(VARENUM.VT_R4, f.InnerVariant.vt);
            Assert.Equal(2.5f, BitConverter.ToSingle(BitConverter.GetBytes(f.InnerVariant.Data.ToInt32()), 0));
            f.Dispose();
            Assert.Equal(VARENUM.VT_EMPTY, f.InnerVariant.vt);
        }
    }
}
