/*
 * Turns one of three inputs (an XML string, any object or a hashtable), each in its own parameter
 * set, into a JSON string written to the pipeline. Formatted adds indentation, and CamelCasing
 * lower-cases the first letter of property names.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections;
using System.Management.Automation;
using System.Xml;

namespace CalriZa
{
    [Cmdlet(VerbsData.ConvertTo, "ELOJson")]
    [CmdletDescription("Convert XML data to JSON")]
    public class ConvertToELOJsonCmd : PSCmdlet
    {

        /// <summary>
        /// The empty default keeps the last branch from meeting null, so that branch yields {} if
        /// neither XMLData nor InputObject is set.
        /// </summary>
        [Parameter(Mandatory = true, ParameterSetName = "ThroughHashtable")]
        public Hashtable Hashtable { get; set; } = new Hashtable();
        
        [Parameter(Mandatory = true, ParameterSetName = "ThroughXMLData")]
        public string XMLData { get; set; }

        [Parameter(Mandatory = true, ParameterSetName = "ThroughInputObject")]
        public object InputObject { get; set; }
        [Parameter(Mandatory = false)]
        public SwitchParameter Formatted { get; set; }
        
        [Parameter(Mandatory = false)]
        public SwitchParameter CamelCasing { get; set; }
        
        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            string jsonData = null;
            JsonSerializerSettings jsonConvertSettings = new JsonSerializerSettings();
            // fmt is kept separately because SerializeXmlNode takes only a Formatting value, not
            // the settings object.
            Newtonsoft.Json.Formatting fmt = Newtonsoft.Json.Formatting.None;
            if (Formatted.ToBool())
            {
                jsonConvertSettings.Formatting = Newtonsoft.Json.Formatting.Indented;
                fmt = Newtonsoft.Json.Formatting.Indented;
            }
            // The camel-case resolver also renames dictionary keys, so a Hashtable key FirstName
            // comes out as firstName. It has no effect on the XML path.
            if (CamelCasing.ToBool()) jsonConvertSettings.ContractResolver = new CamelCasePropertyNamesContractResolver();
                 
            //Convert XML data
            if (XMLData != null)
            {
                XmlDocument xd = new XmlDocument();
                // LoadXml throws on malformed XML, and the exception leaves ProcessRecord before
                // any output is written.
                xd.LoadXml(XMLData);
                jsonData = JsonConvert.SerializeXmlNode(xd, fmt);
            }
            else if (InputObject != null)//convert any Powershell object
            {
                PSObject pso = InputObject as PSObject;
                // Values from PowerShell may arrive wrapped in PSObject. Unwrapping lets Json.NET
                // serialize the underlying .NET object rather than the wrapper.
                if (pso != null)
                {
                    InputObject = pso.BaseObject;
                }
                jsonData = JsonConvert.SerializeObject(InputObject, jsonConvertSettings);
            }
            else if (Hashtable !=null)
            {
                jsonData = JsonConvert.SerializeObject(Hashtable, jsonConvertSettings);
            }

            WriteObject(jsonData);
        }
    }
}
