/*
 * Static helpers used by the cmdlets for certificate validation, reflective property copying,
 * workflow type lookup, ACL string parsing and filter script evaluation. EnableAllCerts changes
 * ServicePointManager for the whole process. The other helpers work on their arguments, and ACL
 * parsing also makes one user lookup on the given connection.
 */
using System.Management.Automation;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using JalteTia.IndexServer;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace CalriZa
{
    public static class Tools
    {
        private static bool m_validationCallbackSet = false;
        /// <summary>
        /// Installs a callback that accepts every server certificate, but only when no callback is
        /// set yet, so an existing one is kept. The setting applies to all later connections in the
        /// process.
        /// </summary>
        public static void EnableAllCerts(PSCmdlet cmdlet = null)
        {
            if (ServicePointManager.ServerCertificateValidationCallback == null)
            {
                if (cmdlet!=null) cmdlet.WriteVerbose("Ignoring certificate validity on endpoint ...");
                ServicePointManager.ServerCertificateValidationCallback += delegate (object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
                {
                    return true;
                };
            }
            m_validationCallbackSet = true;
        }

        /// <summary>
        /// Copies every public writable instance property of src's runtime type to dst, skipping
        /// the names listed in skipList. src must not be null, and dst must be of that runtime type
        /// or SetValue throws.
        /// </summary>
        public static void CopyProperties<T>(T src, T dst, params string[] skipList)
        {
            System.Type typeClass = src.GetType();
            foreach (PropertyInfo p in typeClass.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.SetProperty))
            {
                bool bSkip = skipList != null && skipList.Contains(p.Name);
                if (bSkip || !p.CanWrite) continue;

                object value = p.GetValue(src);
                p.SetValue(dst, value);
            }
        }

        /// <summary>
        /// Looks up a WFTypeC field by name, ignoring case. Null or empty input returns null, and
        /// an unknown name throws.
        /// </summary>
        public static WFTypeZ GetEloWorkflowType(string strType)
        {
            WFTypeZ ret = null;
            if (!string.IsNullOrEmpty(strType))
            {
                System.Reflection.FieldInfo fi = typeof(WFTypeC).GetField(strType, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.IgnoreCase);
                if (fi != null)
                {
                    ret = (WFTypeZ)fi.GetValue(null);
                }
                else
                {
                    throw new System.Exception("Invalid workflow type " + strType);
                }
            }
            return ret;
        }
        
        /// <summary>Parse aclitems into a list of acl items</summary>
        public static AclItem[] ParseACLItems(IXConnection conn,string[] aclItems, bool append=false, Sord sord=null)
        {
            // With append and a sord, the result starts from the sord's current items, so new
            // entries update or extend them.
            List<AclItem> newAclItems = new List<AclItem>();
            List<string> aclNames = new List<string>();

            if (sord != null)
            {
                if (append)
                {
                    if (sord.aclItems!=null) newAclItems.AddRange(sord.aclItems);
                }
            }

            // This first pass collects the distinct first parts of two-part items, so all users
            // are resolved in one checkoutUsers call.
            foreach (string aclItm in aclItems)
            {
                string[] aclProps = aclItm.Split(new char[] { ';' });
                
                if (aclProps.Length == 2)
                {
                    // collect user ids and names to resolve
                    if (!aclNames.Contains(aclProps[0])) aclNames.Add(aclProps[0]);
               }
            }

            UserInfo[] userInfos = new UserInfo[0];
            if (aclNames.Count > 0)
            {
                userInfos = conn.Ix.checkoutUsers(aclNames.ToArray(), CheckoutUsersC.BY_IDS, LockC.NO);
            }

            foreach (string aclItm in aclItems)
            {
                // 4 parts
                // [#id|name];[G|U]name|id];[access];[rights]
                // [#id|name];[rights]
                string[] aclProps = aclItm.Split(new char[] { ';' });
                AclItem aitm = new AclItem();
                
                // Two parts mean "who;rights", where who is an id, a name or a GUID matched
                // against the checked-out users. Names and GUIDs are compared ignoring case, and
                // an unresolved entry throws. A user info type of 0 gives item type 0; anything
                // else gives 1.
                if (aclProps.Length == 2)
                {
                    string idOrName = aclProps[0];
                    int userId = 0;
                    UserInfo foundUsr = null;
                    foreach (UserInfo usrInfo in userInfos)
                    {
                        if (int.TryParse(idOrName, out userId))
                        {
                            if (usrInfo.id==userId) foundUsr = usrInfo;
                        } else {
                            if (string.Compare(usrInfo.name, idOrName,true)==0) foundUsr = usrInfo;
                            else if (string.Compare(usrInfo.guid, idOrName, true) == 0) foundUsr = usrInfo;
                        }
                        if (foundUsr != null) break;
                    }
                    if (foundUsr == null) throw new System.Exception("Cannot resolve user id "+idOrName);

                    aitm.id = foundUsr.id;
                    aitm.name = foundUsr.name;
                    aitm.type = foundUsr.type == 0 ? 0 : 1;
                }
                else if (aclProps.Length == 4)
                {
                    // Four parts mean "id;name;kind;rights". The id must be an integer, and kind
                    // "G" gives type 0 while any other value gives 1. Items with any other number
                    // of parts keep their default id, name and type.
                    aitm.id = System.Convert.ToInt32(aclProps[0]);
                    aitm.name = aclProps[1];

                    if (aclProps[2].Equals("G")) aitm.type = 0;
                    else aitm.type = 1;
                }
                // Rights are always the last part, and each letter adds a bit: R 1, W 2, D 4, E 8,
                // L 16, P 32, and A all six (63). So "RW" gives 3, and unknown or lower-case
                // letters are ignored.
                string rightsString = aclProps[aclProps.GetUpperBound(0)];
                for (int ix = 0; ix < rightsString.Length; ix++)
                {
                    char cRight = rightsString[ix];
                    if (cRight == 'R') aitm.access |= 1;
                    else if (cRight == 'W') aitm.access |= 2;
                    else if (cRight == 'A') aitm.access |= 63;
                    else if (cRight == 'D') aitm.access |= 4;
                    else if (cRight == 'E') aitm.access |= 8;
                    else if (cRight == 'L') aitm.access |= 16;
                    else if (cRight == 'P') aitm.access |= 32;
                }

                // Check wether to update or add
                bool bAdd = true;
                // With append, an item with the same type and id replaces the access of the
                // existing item instead of being added. Without append, duplicate entries are all
                // added.
                if (append)
                {
                    foreach (AclItem existingItm in newAclItems)
                    {
                        if (existingItm.type == aitm.type && existingItm.id == aitm.id)
                        {
                            bAdd = false;
                            // set the access rights
                            existingItm.access = aitm.access;
                            break;
                        }
                    }
                }

                if (bAdd) newAclItems.Add(aitm);
            }

            return newAclItems.ToArray();
        }

        public static Belveza.Runtime.Wrappers.ELOIndexServerBS.FilterMode RepNodeFilterFunction(Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects.ELORepositoryNode repNode, ScriptBlock FilterFunction)
        {
            // VISIBLE is returned when no script is given or when the script returns no
            // FilterMode.
            Belveza.Runtime.Wrappers.ELOIndexServerBS.FilterMode iMode = Belveza.Runtime.Wrappers.ELOIndexServerBS.FilterMode.VISIBLE;

            if (FilterFunction != null)
            {
                // Execute the function here
                System.Collections.ObjectModel.Collection<PSObject> result = FilterFunction.Invoke(new object[] { repNode });

                // Find a returned filter mode object
                foreach (PSObject obj in result)
                {
                    // The script is called with the node as its only argument. The first output
                    // that is a FilterMode wins, and later outputs are ignored.
                    object value = obj.BaseObject;
                    if (value == null) value = obj.ImmediateBaseObject;

                    if (value is Belveza.Runtime.Wrappers.ELOIndexServerBS.FilterMode)
                    {
                        iMode = (Belveza.Runtime.Wrappers.ELOIndexServerBS.FilterMode)value;
                        break;
                    }
                }
            }
            return iMode;
        }
    }
}
