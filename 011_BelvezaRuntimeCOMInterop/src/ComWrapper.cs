/*
 * Creates an ActiveX component from its registered ProgID and keeps wrappers around its raw COM
 * interface pointers. Init creates the object in one of two ways. With no license key it calls
 * CoCreateInstance directly; with a key it goes through IClassFactory2::CreateInstanceLic.
 * InitControl then queries the OLE embedding interfaces from the stored IUnknown, gives the
 * component a client site and initializes it as new. Property reads and writes, member lookup and
 * method calls are all forwarded to the stored IDispatch wrapper. DestroyControl and Dispose are
 * separate release steps: the first drops the OLE interfaces, the second drops IUnknown and
 * IDispatch.
 */
using System;
using System.Runtime.InteropServices;

namespace Belveza.Runtime.COMInterop
{
	public class ComWrapper : IDisposable
	{
		/// <summary>
		/// Client site handed to the component in InitControl; holding it in a field keeps the
		/// managed object referenced for as long as the wrapper lives.
		/// </summary>
		private CControlClientSite			m_clientSite   = null;

        /// <summary>
        /// IUnknown of the created component, set by Init; every interface InitControl queries is
        /// obtained from it.
        /// </summary>
        private ComUnkInterface				m_unknown      = null;
		/// <summary>
		/// Target of every property and method call; assigned at the end of Init and again at the
		/// end of InitControl.
		/// </summary>
		private ComDispInterface			m_dispatch     = null;
		private ComOleObject				m_oleObject    = null;
		private ComUnkInterface				m_oleControl   = null;
		private ComPersistStreamInitInterface m_persistStreamInit = null;

		/// <summary>
		/// standard constructor
		/// </summary>
		public ComWrapper(String progid)
		{
			Init(progid, "");
		}

		/// <summary>
		/// constructor that initializes an ActiveX Control with licensing which is specified by licenseKey
		/// </summary>
		public ComWrapper(String progid, String licenseKey)
		{
			Init(progid, licenseKey);
		}

		/// <summary>
		/// destructor
		/// </summary>
		~ComWrapper()
		{
			Dispose();
		}

		/// <summary>
		/// creates the ActiveX control specified by progid, using licenseKey if one is given
		/// </summary>
		public void Init(String progid, String licenseKey)
		{
			IntPtr unknownPtr		= IntPtr.Zero;
			IntPtr dispPtr			= IntPtr.Zero;
			IntPtr classFactoryPtr	= IntPtr.Zero;
			IntPtr classFactory2Ptr	= IntPtr.Zero;
			IntPtr bstrKey			= IntPtr.Zero;

			int m_result = 0;

			ComUnkInterface unknown = null;
			ComUnkInterface classFactory = null;
			ComClassFactory2Interface classFactory2 = null;
			ComDispInterface dispatch = null;

			Type runtimeType=Type.GetTypeFromProgID(progid);
			Guid guid=runtimeType.GUID;

			try
			{
				// A null key and an empty key both select the plain, unlicensed creation path.
				if ((licenseKey == null) || (licenseKey == ""))
				{
					// create an instance of activex control
					unknownPtr = ComAPI.CoCreateInstance(ref guid, IntPtr.Zero, CLSCTX.CLSCTX_ALL, ref ComAPI.IID_IUnknown);
					unknown = new ComUnkInterface(unknownPtr);
					
                    m_result = unknown.QueryInterface(ref ComAPI.IID_IDispatch, ref dispPtr);
					if (m_result != ComAPI.S_OK)
						throw new Exception(String.Format("Error executing QueryInterface for IDispatch: {0}", m_result));

					dispatch = new ComDispInterface(dispPtr);
				}
				else
				{
					// get an IClassFactory instance of activex control
					classFactoryPtr = ComAPI.CoGetClassObject(ref guid, CLSCTX.CLSCTX_ALL, 0, ref ComAPI.IID_IClassFactory);

					classFactory = new ComUnkInterface(classFactoryPtr);
					// The licensed path requires IClassFactory2; a factory that exposes only
					// IClassFactory ends in the exception below.
					if ((m_result = classFactory.QueryInterface(ref ComAPI.IID_IClassFactory2, ref classFactory2Ptr)) == ComAPI.S_OK)
					{
						classFactory2 = new ComClassFactory2Interface(classFactory2Ptr);

						// create an instance of activex control with specified lc
						bstrKey = Marshal.StringToBSTR(licenseKey);
						if ((m_result = classFactory2.CreateInstanceLic(IntPtr.Zero, IntPtr.Zero, ref ComAPI.IID_IUnknown, bstrKey, ref unknownPtr)) == ComAPI.S_OK)
						{
							unknown = new ComUnkInterface(unknownPtr);
						}
						else
						{
							throw new Exception(String.Format("Error executing IClassFactory2::CreateInstanceLic(): {0}", m_result));
						}
					}
					else
					{
						throw new Exception(String.Format("Error executing QueryInterface for IClassFactory2: {0}", m_result));
					}
				}
				if (classFactory2 != null)
				{
					classFactory2.Release();
					classFactory2 = null;
				}
				if (classFactory != null)
				{
					classFactory.Release();
					classFactory = null;
				}
				if (bstrKey != IntPtr.Zero)
				{
					Marshal.FreeBSTR(bstrKey);
					bstrKey = IntPtr.Zero;
				}
				// Fields are written only after every step has succeeded, so a failure leaves
				// their earlier values as they were.
				m_unknown = unknown;
				m_dispatch = dispatch; 
			}
			catch (Exception exc)
			{
				// On failure, each wrapper created so far is released and the BSTR is freed, and
				// then the exception is thrown again to the caller.
				if (unknown != null)
					unknown.Release();
				if (dispatch != null)
					dispatch.Release();
				if (classFactory != null)
					classFactory.Release();
				if (classFactory2 != null)
					classFactory2.Release();
				if (bstrKey != IntPtr.Zero)
					Marshal.FreeBSTR(bstrKey);

				throw(exc);
			}
			finally
			{
			}
		}

		/// <summary>
		/// InitControl() must be called after the wrapper is initialized
		/// and before any method or property can be accessed
		/// </summary>
		public void InitControl()
		{
			int m_result = 0;

			ComOleObject oleObject = null;
			ComUnkInterface oleControl = null;
			ComPersistStreamInitInterface persistStreamInit = null;
			ComDispInterface dispatch = null;

			IntPtr oleObjectPtr	= IntPtr.Zero;
			IntPtr oleControlPtr = IntPtr.Zero;
			IntPtr dispPtr = IntPtr.Zero;
			IntPtr persistStreamInitPtr	= IntPtr.Zero;

			try
			{
				// IOleObject decides the path: a component without it goes straight to the
				// exception in the else branch.
				if ((m_result = m_unknown.QueryInterface(ref ComAPI.IID_IOleObject, ref oleObjectPtr)) == ComAPI.S_OK)
				{
					oleObject = new ComOleObject(oleObjectPtr);

					// set client site
					m_clientSite = new CControlClientSite();
					// The client site is set before InitNew, so the component already has its site
					// when it initializes.
					if ((m_result = oleObject.SetClientSite(m_clientSite)) != ComAPI.S_OK)
						throw new Exception(String.Format("Error setting OleClientSite: {0}", m_result));

					if ((m_result = m_unknown.QueryInterface(ref ComAPI.IID_IPersistStreamInit, ref persistStreamInitPtr)) != ComAPI.S_OK)
						throw new Exception(String.Format("Error while querying IPersistStreamInit: {0}", m_result));

					persistStreamInit = new ComPersistStreamInitInterface(persistStreamInitPtr);

					// get IOleControl
					if ((m_result = m_unknown.QueryInterface(ref ComAPI.IID_IOleControl, ref oleControlPtr)) != ComAPI.S_OK)
						throw new Exception(String.Format("Error while querying IOleControl: {0}", m_result));

					oleControl = new ComUnkInterface(oleControlPtr);

					// init new component
					if ((m_result = persistStreamInit.InitNew()) != ComAPI.S_OK)
						throw new Exception(String.Format("Error executing IPersistStreamInit::InitNew(): {0}", m_result));

					// get IDispatch
					if ((m_result = m_unknown.QueryInterface(ref ComAPI.IID_IDispatch, ref dispPtr)) != ComAPI.S_OK)
						throw new Exception(String.Format("Error while querying IDispatch: {0}", m_result));

					dispatch = new ComDispInterface(dispPtr);
				}
				else
				{
					throw new Exception(String.Format("Error while querying IOleObject: {0}", m_result));
				}

				// As in Init, the fields are replaced only once all queries have succeeded;
				// m_dispatch now holds the pointer queried just above.
				if (m_dispatch != null)
					m_dispatch.Release();
				m_dispatch = dispatch;
				m_oleControl = oleControl;
				m_oleObject = oleObject;
				m_persistStreamInit = persistStreamInit;
			}
			catch (Exception)
			{
				// Each wrapper obtained before the failure is released so its reference is not
				// kept.
				if (oleObject != null)
					oleObject.Release();
				if (oleControl != null)
					oleControl.Release();
				if (persistStreamInit != null)
					persistStreamInit.Release();
				if (dispatch != null)
					dispatch.Release();
				throw;
			}
		}

		/// <summary>
		/// DestroyControl() may be called to release the control's OLE interfaces
		/// </summary>
		public void DestroyControl()
		{
			int index = 0;

			// Each field is set to null after Release, so a second call skips interfaces that were
			// already released.
			if (m_oleObject != null)
			{
				index = m_oleObject.Release();
                m_oleObject = null;
			}
			if (m_persistStreamInit != null)
			{
				index = m_persistStreamInit.Release();
                m_persistStreamInit = null;
			}
			if (m_oleControl != null)
			{
				index = m_oleControl.Release();
                m_oleControl = null;
			}
		}

		public void Dispose()
		{
			int index = 0;
			// Nulling after Release means repeated calls, including the one from the finalizer,
			// release each pointer at most once.
			if (m_unknown != null)
			{
				index = m_unknown.Release();
                m_unknown = null;
			}
			if (m_dispatch != null)
			{
				index = m_dispatch.Release();
                m_dispatch = null;
			}
		}

		/// <summary>
		/// The forwarding methods below all rely on m_dispatch having been set by Init or
		/// InitControl.
		/// </summary>
		public Object GetValue(String propertyName)
		{
			return m_dispatch.GetValue(propertyName);
		}

		public int LookupMemberID(String memberName)
		{
			return m_dispatch.LookupMemberID(memberName);
		}

		public void SetValue(String propertyName, Object value)
		{
			m_dispatch.SetValue(propertyName, value);
		}

		public Object InvokeMethod(String methodName, Array parameters)
		{
			// Uses the system default locale and DISPATCH_METHOD, so the name is invoked as a
			// method rather than as a property get or put.
			return (InvokeMethod(methodName, parameters, ComAPI.LOCALE_SYSTEM_DEFAULT, ComAPI.DISPATCH_METHOD));
		}

		public Object InvokeMethod(String methodName, Array parameters, int locale, Int16 flags)
		{
			// Locale and flags are passed unchanged to the IDispatch wrapper, and its result is
			// returned as is.
			Object retVal = m_dispatch.InvokeMethod(methodName, parameters, locale, flags);
			return retVal;
		}
	}
}
