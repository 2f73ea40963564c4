/*
 * Runs when PowerShell imports the module assembly and prepares assembly binding for three
 * dependencies that ship in the same folder. OnImport loads them from the module's own directory.
 * It then hooks AppDomain.AssemblyResolve, so a failed bind for one of those exact full names
 * receives the copy loaded here.
 */
using System;
using System.Management.Automation;
using System.Reflection;
using System.IO;

namespace CalriZa
{
    public class ModuleInitializer : IModuleAssemblyInitializer
    {
        // Methods
        public void OnImport()
        {
            var curAssmPath = Assembly.GetExecutingAssembly().Location;
            var curPath=Path.GetDirectoryName(curAssmPath);
            // The loads happen eagerly, so a missing file makes LoadFrom throw during import
            // rather than on first use.
            var compUnsafeAssm=Assembly.LoadFrom(Path.Combine(curPath, "System.Runtime.CompilerServices.Unsafe.dll"));
            var openDocAssm = Assembly.LoadFrom(Path.Combine(curPath, "DocumentFormat.OpenXml.dll"));
            var memAssm = Assembly.LoadFrom(Path.Combine(curPath, "System.Memory.dll"));
            AppDomain.CurrentDomain.AssemblyResolve+=new ResolveEventHandler(
                 delegate(object sender, ResolveEventArgs e) 
                 {
                    if (e.Name== "System.Runtime.CompilerServices.Unsafe, Version=4.0.4.1, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")
                    {
                        return compUnsafeAssm;
                    }
                    else if (e.Name== "DocumentFormat.OpenXml, Version=2.16.0.0, Culture=neutral, PublicKeyToken=8fb06cb64d019a17")
                    {
                        return openDocAssm;
                    }
                    else if (e.Name== "System.Memory, Version=4.0.1.1, Culture=neutral, PublicKeyToken=cc7b13ffcd2ddd51")
                    {
                        return memAssm;
                    }
                    else
                    {
                        // Any other unresolved name is matched by exact full name against the
                        // assemblies already loaded in the domain. Returning null leaves the
                        // failure to the runtime.
                        foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                        {
                            if (asm.FullName == e.Name)
                            {
                                return asm;
                            }
                        }
                        return null;
                    }
                }
            );

        }
    }
}
