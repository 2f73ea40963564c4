using System;
using Microsoft.Win32;

namespace Belveza.Management.Tomcat
{
    /// <summary>
    /// Options of Tomcat Windows services: the service wrapper (procrun) keeps the Java options of each
    /// service under HKLM\SOFTWARE\Apache Software Foundation\Procrun 2.0\&lt;service name&gt;.
    /// </summary>
    public static class TomcatOptions
    {
        private static readonly string[] ProcrunKeys =
        {
            @"SOFTWARE\Apache Software Foundation\Procrun 2.0",
            @"SOFTWARE\WOW6432Node\Apache Software Foundation\Procrun 2.0"
        };

        /// <summary>
        /// Deletes the registry settings of the Tomcat service <paramref name="serviceName"/>.
        /// Returns true when settings were found and deleted.
        /// </summary>
        public static bool DeleteFromRegistry(string serviceName, bool throwOnError)
        {
            if (string.IsNullOrWhiteSpace(serviceName))
                return false;

            bool deleted = false;
            try
            {
                foreach (string procrunKey in ProcrunKeys)
                {
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(procrunKey, true))
                    {
                        if (key == null)
                            continue;

                        using (RegistryKey serviceKey = key.OpenSubKey(serviceName))
                        {
                            if (serviceKey == null)
                                continue;
                        }

                        key.DeleteSubKeyTree(serviceName);
                        deleted = true;
                    }
                }
            }
            catch (Exception)
            {
                if (throwOnError)
                    throw;
            }

            return deleted;
        }
    }
}
