/*
 * Describes the JSON configuration of an LDAP sync: a root object with switches and a list of
 * domains, plus a server type with an LDAP URL and counters. Loading goes from FromFile to
 * FromStream to FromJson, reading UTF-8 text and deserializing with Newtonsoft.Json. Properties
 * missing from the JSON keep their initializer defaults.
 */
using JalteTia.IndexServer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CalriZa
{
    /// <summary>
    /// IX LDAP File
    /// </summary>
    public class IXLDAPConfigFile
    {
        /// <summary>
        /// Switches default to true and counters to zero when the JSON omits them.
        /// </summary>
        public bool CreateNewUser { get; set; } = true;
        public bool AssignGroups { get; set; } = true;

        /// <summary>
        /// A list of ids of IX member objects for which the IXLDAP should suppress any processing.
        /// Use this to ensure that the IXLDAP makes no changes to any members you added manually
        /// </summary>
        public List<string> NotResponsibleForUserOrGroupIds { get; set; } = new List<string>();
        public bool Enabled { get; set; } = true;
        public int ChangedMembers { get; set; } = 0;

        public List<IXLDAPDomain> Domains { get; set; } = new List<IXLDAPDomain>();
        public static IXLDAPConfigFile FromJson(string json)
        {
            return JsonConvert.DeserializeObject<IXLDAPConfigFile>(json);
        }
        public static IXLDAPConfigFile FromStream(Stream stm)
        {
            // Disposing the reader also closes the passed stream.
            using (var reader = new StreamReader(stm, Encoding.UTF8))
            {
                return IXLDAPConfigFile.FromJson(reader.ReadToEnd());
            }
        }
        public static IXLDAPConfigFile FromFile(string fileName)
        {
            // The file is opened read-only and must exist, or the FileStream constructor throws.
            using (var fs = new FileStream(fileName, FileMode.Open, System.IO.FileAccess.Read))
            {
                return IXLDAPConfigFile.FromStream(fs);
            }
        }
    }
    public class IXLDAPServer
    {
        public string LdapUrl { get; set; }
        public double Priority { get; set; } = 0;
        public int LastLoginDurationMillis { get; set; } = 0;
        public int ChangedMembers { get; set; } = 0;
    }
    public class IXLDAPDomain
    {
        public string AttributeForUserPropOS { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Both DN lists start empty, so entries from the JSON are simply added to them.
        /// </summary>
        public List<string> PersonSearchDNList { get; set; } = new List<string>();
        public List<string> GroupSearchDNList { get; set; } = new List<string>();
        public string DomainPrefix { get; set; }
        public string DefaultUserName { get; set; }
        public string DefaultUserPasswordEncr { get; set; }
        public int ConnectionTimeoutSeconds { get; set; } = 10;
        public int SearchTimeLimitSeconds { get; set; } = 9;
        public int MaxGroupNesting { get; set; } = 0;

        public string NameFormatter { get; set; } = "$CN$";

        public string AttributeNameMemberOf { get; set; } = "memberOf";
        public string AttributeNameMail { get; set; } = "mail";

        /// <summary>
        /// Each filter holds a {0} placeholder for the searched value.
        /// </summary>
        public string SearchFilterForGroups { get; set; } = "(&(objectCategory=group)(member={0}))";
        public string SearchFilterForMail { get; set; } = "(&(objectclass=person)(mail={0}))";
        public string SearchFilterForPerson { get; set; } = "(&(objectclass=person)(sAMAccountName={0}))";

        /// <summary>
        /// Replace makes a JSON attribute list replace the constructor's defaults. Newtonsoft would
        /// otherwise add the entries to the prefilled list, which gives duplicates.
        /// </summary>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public List<string> AttributesToRead { get; set; } = new List<string>();


        public int ChangedMembers { get; set; } = 0;

        /// <summary>
        /// Prefills 19 attribute names, which remain the list whenever the JSON has no
        /// AttributesToRead entry.
        /// </summary>
        public IXLDAPDomain()
        {
            AttributesToRead.AddRange(new string[]
            {
                        "manager" , "mailnickname", "proxyaddresses", "cn", "msexchmailboxguid",
                        "samaccountname", "samaccounttype", "userprincipalname", "entryuuid",
                        "grouptype", "objectguid", "domain", "displayname", "name", "objectsid",
                        "guid", "distinguishedname", "objectcategory", "useraccountcontrol"
            });
        }
    }
}
