/*
 * Abstract base for import cmdlets. ProcessRecord hands a single FileName to ProcessFile with
 * singleEntry true. Otherwise it hands every *.xml file in ImportPath to ProcessFile with
 * singleEntry false. ReadFromXmlRaw and ReadFromXml deserialize XML or JSON import files. For
 * sords, document masks, workflow diagrams and user infos, the file is read as an
 * ImportExportItemPackage and the matching array is returned.
 */
using JalteTia.IndexServer;
using Newtonsoft.Json;
using Belveza.Management.Services;
using System;
using System.Text;
using System.Management.Automation;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using ELOMDTYPE = de.elo.ix.client.metastore.ELOMDTYPE;

namespace CalriZa
{
    public abstract class ImportItemCmdlet : IXCmdlet
    {
        [Parameter(Mandatory = false, HelpMessage = "Import file name")]
        public string FileName { get; set; }

        [Parameter(Mandatory=false, HelpMessage="Import path")]
        public string ImportPath { get; set; }

        [Parameter(Mandatory=false, HelpMessage="Import name or id")]
        public string ItemId { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // FileName takes precedence over ImportPath; when neither is set, nothing is imported.
            if (!string.IsNullOrEmpty(FileName))
            {
                ProcessFile(FileName, true);
            }else if (!string.IsNullOrEmpty(ImportPath))
            {
                // Only the top directory is scanned, and only for *.xml, so JSON files there are
                // not picked up.
                var files = Directory.GetFiles(ImportPath,  "*.xml");
                foreach (var file in files)
                {
                    ProcessFile(Path.GetFullPath(file), false);
                }
            }

        }


        /// <summary>
        /// For the four packaged types, type is swapped to ImportExportItemPackage, and
        /// embeddedList names the array property to return afterwards.
        /// </summary>
        protected object ReadFromXmlRaw(Type type, string fileName)
        {
            object res = null;

            //check in case of json
            string ext = Path.GetExtension(fileName);
            System.Reflection.PropertyInfo embeddedList = null;
            if (!type.Equals(typeof(ImportExportItemPackage)))
            {
                if (type.Equals(typeof(JalteTia.IndexServer.Sord)))
                {
                    embeddedList = typeof(ImportExportItemPackage).GetProperty("Sords", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Public);
                }else if (type.Equals(typeof(JalteTia.IndexServer.DocMask)))
                {
                    embeddedList = typeof(ImportExportItemPackage).GetProperty("DocMasks", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Public);

                }else if (type.Equals(typeof(JalteTia.IndexServer.WFDiagram)))
                {
                    embeddedList = typeof(ImportExportItemPackage).GetProperty("WFDiagrams", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Public);
                }else if(type.Equals(typeof(JalteTia.IndexServer.UserInfo)))
                {
                    embeddedList = typeof(ImportExportItemPackage).GetProperty("UserInfos", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Public);
                }

                if (embeddedList != null)
                    type = typeof(ImportExportItemPackage);
            }

            // Relative names are resolved under ImportPath; the extension was taken earlier and
            // does not depend on this.
            if (!Path.IsPathRooted(fileName) && !string.IsNullOrEmpty(this.ImportPath))
            {
                fileName = Path.Combine(this.ImportPath, fileName);
            }

            // JSON is always parsed as ImportExportItemPackage, whatever type was requested; e.g.
            // a .json file with type Sord yields the package's Sords array below.
            if (string.Compare(ext, ".json", true) == 0)
            {
                var str = File.ReadAllText(fileName, Encoding.UTF8);
                res = JsonConvert.DeserializeObject<ImportExportItemPackage>(str);
            }
            else
            {
                XmlSerializer s = new XmlSerializer(type);
                using (var fs = File.OpenRead(fileName))
                {
                    XmlTextReader rdr = new XmlTextReader(fs);
                    // With no resolver, external references in the XML are not loaded while
                    // deserializing.
                    rdr.XmlResolver = null;

                    res = s.Deserialize(rdr);
                }
            }


            if (embeddedList != null)
            {
                res = (Array)embeddedList.GetValue(res, null);
            }

            return res;
        }

        /// <summary>
        /// Returns the first element when the raw result is an array; an empty array makes
        /// GetValue(0) throw, and a null result is returned as null.
        /// </summary>
        protected object ReadFromXml(Type type, string fileName)
        {
            var res = ReadFromXmlRaw(type, fileName);

            if (res is Array)
                res = ((Array)res).GetValue(0);

            return res;
        }

        protected abstract void ProcessFile(string fileName, bool singleEntry);
    }
}
