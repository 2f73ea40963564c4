/*
 * The pair of handles ServiceInstaller opens for one service: the service control manager and the
 * service. Dispose closes those that are open.
 */
using System;

namespace Belveza.Management.Services
{
    public class ServiceHandle : IDisposable
    {
        public IntPtr SCManager { get; set; } = IntPtr.Zero;
        public IntPtr Service { get; set; } = IntPtr.Zero;

        public bool IsValid
        {
            get { return SCManager != IntPtr.Zero && Service != IntPtr.Zero; }
        }

        public void Dispose()
        {
            if (Service != IntPtr.Zero)
                APIWrapper.CloseServiceHandle(Service);
            if (SCManager != IntPtr.Zero)
                APIWrapper.CloseServiceHandle(SCManager);
            Service = IntPtr.Zero;
            SCManager = IntPtr.Zero;
        }
    }
}
