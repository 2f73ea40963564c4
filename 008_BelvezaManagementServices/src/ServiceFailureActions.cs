/*
 * Declares the failure-actions record that ChangeRecoveryOption passes to
 * ChangeServiceFailureActions. It uses sequential Unicode marshalling, and lpsaActions points at
 * unmanaged type and delay pairs.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using static Belveza.Management.Services.APIWrapper;

namespace Belveza.Management.Services
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct ServiceFailureActions
    {
        public int dwResetPeriod;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string lpRebootMsg;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string lpCommand;
        public int cActions;
        public IntPtr lpsaActions;
    }
}
