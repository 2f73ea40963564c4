/*
 * Base class for the export commands: it holds the shared parameters and turns ELO objects into
 * files. Subclasses build a file name with EvalNamingProperty and GetExtension, add resolved
 * UserInfo records to a package with PackUsers, and write the result with SerializeToFile,
 * SerializeToJson or SerializeToXml. Both serializers first pass the object through BuildPackage,
 * so a lone Sord, UserInfo, WFDiagram or DocMask is written wrapped in an ImportExportItemPackage.
 * ExportPath starts as the current directory and is used to root relative file names.
 */
using System;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Xml.Serialization;
using Newtonsoft.Json;
using JalteTia.IndexServer;

namespace CalriZa
{
    /// <summary>
    /// Abstract class handling export of items
    /// </summary>
    public abstract class ExportItemCmdlet : IXCmdlet
    {

        /// <summary>
        /// The current directory is read when the command object is constructed, before any
        /// parameters are bound.
        /// </summary>
        public ExportItemCmdlet() { this.ExportPath = Environment.CurrentDirectory; }

        /// <summary>
        /// Target path for export
        /// </summary>
        [Parameter(Mandatory=false, HelpMessage="Exporting item to a path")]
        public string ExportPath { get; set; }

        /// <summary>
        /// Target file name for export of the serialized object
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Exporting as file name")]
        public string FileName { get; set; }

        /// <summary>
        /// Export objects by ELO item identifier
        /// </summary>
        [Parameter(Mandatory=false, HelpMessage="Item id to export")]
        public string ItemId { get; set; }

        /// <summary>
        /// Use this property for fetching value when naming the object
        /// </summary>
        [Parameter(Mandatory=false, HelpMessage="Which property used for naming")]
        public string NamingProperty { get; set; }

        [Parameter(Mandatory=false, HelpMessage="Export the file using JSON format")]
        public SwitchParameter Json { get; set; }

        /// <summary>
        /// Only the Json switch decides the extension, and SerializeToFile then picks the format
        /// from it.
        /// </summary>
        protected string GetExtension ()
        {
            if (this.Json.ToBool())
            return ".json";
            else return ".xml";
        }

        /// <summary>
        /// Evaluate naming property, or gets default value
        /// </summary>
        /// <param name="obj">name</param>
        /// <returns></returns>
        protected string EvalNamingProperty (object obj)
        {
            string result = null;
            // For example, with no NamingProperty and a mask whose id is 12, the result is "12".
            // The property name is matched without case, and an unknown property or a null value
            // throws ArgumentException for NamingProperty.
            string useProperty = NamingProperty;

            if (String.IsNullOrEmpty (useProperty))
            {
                useProperty = "id";
            }

            if (obj != null)
            {
                var prop = obj.GetType().GetProperty(useProperty, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.IgnoreCase);
                if (prop == null)
                    throw new ArgumentException(String.Format("Property '{0}' not found on type '{1}'.", useProperty, obj.GetType().Name), "NamingProperty");
                object propValue = prop.GetValue(obj, null);

                if (propValue != null)
                {
                    result = propValue.ToString();                    
                }
            }

            // Each character that is invalid in a file name becomes '_', so "A/B" yields "A_B".
            var invalids = System.IO.Path.GetInvalidFileNameChars();
            // strip invalid chars
            if (result == null)
                throw new ArgumentException(String.Format("Property '{0}' has no value.", useProperty), "NamingProperty");
            foreach (char c in invalids)
            {
                result = result.Replace (c, '_');
            }

            return result;
        }

        /// <summary>
        /// Looks up each id with its own checkoutUsers call and keeps successful lookups keyed by
        /// id, so a repeated id is fetched once. An id whose lookup throws or returns nothing is
        /// added to MissingUserIDs instead. UserInfos is replaced by the fetched records.
        /// </summary>
        protected void PackUsers(System.Collections.Generic.IEnumerable<int> userIdList, ImportExportItemPackage pack)
        {
            System.Collections.Generic.Dictionary<int, UserInfo> fetchedUsers = new System.Collections.Generic.Dictionary<int, UserInfo>();

            foreach (var userId in userIdList)
            {
                if (!fetchedUsers.ContainsKey(userId))
                {
                    UserInfo userInfo = null;

                    try
                    {
                        var userInfos = Connection.IXConnection.Ix.checkoutUsers(new string[] { userId.ToString() }, CheckoutUsersC.BY_IDS_RAW, LockC.NO);
                        userInfo = userInfos[0];
                        fetchedUsers.Add(userId, userInfo);
                    }
                    catch (Exception)
                    {
                        pack.MissingUserIDs.Add(userId);
                    }
                }
            }

            pack.UserInfos = fetchedUsers.Values.ToArray();
        }

        protected ImportExportItemPackage BuildPackage(object obj)
        {
            // A package passes through unchanged, while any type other than the four listed below
            // yields null.
            if (!(obj is ImportExportItemPackage))
            {
                // Expect plain ELO object, pack it into a bundle of items

                ImportExportItemPackage importExportItemPackage = new ImportExportItemPackage();

                if (obj is Sord)
                    importExportItemPackage.Sords = new Sord[] { (Sord)obj };
                else if (obj is UserInfo)
                    importExportItemPackage.UserInfos = new UserInfo[] { (UserInfo)obj };
                else if (obj is WFDiagram)
                    importExportItemPackage.WFDiagrams = new WFDiagram[] { (WFDiagram)obj };
                else if (obj is DocMask)
                    importExportItemPackage.DocMasks = new DocMask[] { (DocMask)obj };
                else
                    importExportItemPackage = null;

                if (importExportItemPackage != null)
                    obj = importExportItemPackage;

                return importExportItemPackage;
            }
            else
                return (ImportExportItemPackage)obj;
        }

        protected void SerializeToFile(object obj, string fileName)
        {
            string ext = Path.GetExtension(fileName);

            // The extension is compared in lower case, so .JSON also selects JSON. Every other
            // extension, including none, gives XML.
            if (ext.ToLower() == ".json")
                SerializeToJson(obj, fileName);
            else
                SerializeToXml(obj, fileName);
        }

        protected void SerializeToJson(object obj, string fileName)
        {
            WriteVerbose("Serializing using JSON format ...");

            // Pack it into a bundle of items
            obj = BuildPackage(obj);

            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.Formatting = Newtonsoft.Json.Formatting.Indented;
            

            // A relative name is rooted in ExportPath only when it is the FileName parameter
            // itself. Names that callers have already built from ExportPath are used as given.
            if (!Path.IsPathRooted (fileName) && fileName == FileName)
            {
                fileName = Path.Combine(ExportPath, fileName);
            }

            string content = JsonConvert.SerializeObject(obj, settings);
            File.WriteAllText(fileName, content, System.Text.Encoding.UTF8);
        }

        protected void SerializeToXml(object obj, string fileName)
        {
            WriteVerbose("Serializing using XML format ...");

            // Pack it into a bundle of items
            obj = BuildPackage(obj);

            // Every relative name is rooted in ExportPath, which lets callers such as
            // ExportELOObjectCmd pass bare file names.
            if (!Path.IsPathRooted (fileName))
            {
                fileName = Path.Combine(ExportPath, fileName);
            }

            // The serializer is built for the runtime type, which is ImportExportItemPackage after
            // BuildPackage.
            XmlSerializer serializer = new XmlSerializer(obj.GetType());
            // FileMode.Create replaces any existing file at this path.
            using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {

                var writer = new System.Xml.XmlTextWriter(fs, System.Text.Encoding.UTF8);

                serializer.Serialize(writer, obj);
            }

        }
    }

}
