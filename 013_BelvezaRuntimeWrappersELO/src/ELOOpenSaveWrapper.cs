/*
 * Gives COM clients an indexed view of the OpenSave property on the wrapped automation object,
 * forwarding each read and write as a late-bound dispatch call.
 */
using System;
using System.Runtime.InteropServices;

namespace Belveza.Runtime.Wrappers.ELO
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None),
    ProgId("ELOAutomationWrapper.ELOOpenSaveWrapper"), 
    Guid("91E442D4-4C76-4c1b-9226-6E4D9F56A25E")]
    public class ELOOpenSaveWrapper
    {
        private ELOAutomationObject m_eloAuto = null;

        /// <summary>
        /// Must receive a non-null object, since every indexer access dereferences it.
        /// </summary>
        public ELOOpenSaveWrapper(ELOAutomationObject eloAuto)
        {
            this.m_eloAuto = eloAuto;
        }

        public String this[int index]
        {
            get
            {
                return (String)m_eloAuto.m_elo.InvokeMethod("OpenSave", new object[] { index }, Belveza.Runtime.COMInterop.ComAPI.LOCALE_SYSTEM_DEFAULT, Belveza.Runtime.COMInterop.ComAPI.DISPATCH_PROPERTYGET);
            }
            set
            {
                // The new value follows the index in the argument array, so the put call receives
                // both.
                m_eloAuto.m_elo.InvokeMethod("OpenSave", new object[] { index, value }, Belveza.Runtime.COMInterop.ComAPI.LOCALE_SYSTEM_DEFAULT, Belveza.Runtime.COMInterop.ComAPI.DISPATCH_PROPERTYPUT);
            }
        }
    }
}
