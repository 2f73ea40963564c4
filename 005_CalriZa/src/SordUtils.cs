/*
 * Extension methods that read and write the index keys (objKeys) of a Sord and copy them into
 * PowerShell session variables. GetKey returns the first value of a key whose name matches
 * case-insensitively. SetKey replaces the values of existing keys with one string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalteTia.IndexServer;
using System.Management.Automation;

namespace CalriZa
{
    public static class SordUtils
    {
        public static string ARCPATH_PREFIX = "ARCPATH:";
        public static string FSPATH_PREFIX = "FSPATH:";

        /// <summary>
        /// Variable names are the key names with '.' and ':' turned into '_', so "INV.NO:1" becomes
        /// INV_NO_1. One value sets the variable to that string, several values set it to the whole
        /// array, and no values remove it. Variables are created with AllScope.
        /// </summary>
        public static void ApplyVariables(this Sord sord, PSCmdlet psCmdlet)            
        {
            var ss = psCmdlet.SessionState;
            if (sord.objKeys != null)
            {
                foreach (ObjKey k in sord.objKeys)
                {
                    string varName = k.name;
                    if (varName.Contains("."))
                        varName = varName.Replace(".", "_"); // replace dot with underline
                    if (varName.Contains(":"))
                        varName = varName.Replace(":", "_"); // replace colon with underline

                    if (k.data != null && k.data.Length > 0)
                    {
                        object value;
                        if (k.data.Length > 1)
                            value = k.data;
                        else
                            value = k.data[0];
                        ss.PSVariable.Set(new PSVariable(varName, value, ScopedItemOptions.AllScope));
                    }
                    else
                    {
                        // Any exception from removal is ignored, so one key cannot stop the loop.
                        try
                        {
                            ss.PSVariable.Remove(varName);
                        }
                        catch(Exception) { }
                    }
                }
            }
        }


        /// <summary>
        /// Returns null when objKeys is null or no matching key has data. A match with empty data
        /// is skipped, so a later key with the same name can still supply the value.
        /// </summary>
        public static string GetKey(this Sord sord, string key)
        {
            string ret = null;
            if (sord.objKeys == null)
                return ret;
            foreach (ObjKey k in sord.objKeys)
                if (String.Compare(k.name, key, true) == 0)
                {
                    if (k.data != null && k.data.Length > 0)
                    {
                        ret = k.data[0];
                        break;
                    }
                }
                    
            return ret;
        }

        /// <summary>
        /// Only existing keys change, and null objKeys leaves the Sord untouched. The value
        /// replaces all data when overwrite is true or the key's data is null or empty. Otherwise
        /// the key is kept, and later keys with the same name are tried.
        /// </summary>
        public static void SetKey(this Sord sord, string key, string val, bool overwrite)
        {
            if (sord.objKeys != null)
                foreach (ObjKey k in sord.objKeys)
                    if (String.Compare(k.name, key, true) == 0)
                        if (!(!overwrite && k.data != null) || k.data.Length == 0)
                        {
                            k.data = new string[] { val };
                            break;
                        }
        }
    }
}
