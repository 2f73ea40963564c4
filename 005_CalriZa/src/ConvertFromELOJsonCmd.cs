using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Management.Automation;
using System.Text;

namespace CalriZa
{
    [Cmdlet(VerbsData.ConvertFrom, "ELOJson", DefaultParameterSetName = "AsJToken")]
    [OutputType(typeof(JToken), ParameterSetName = new[] { "AsJToken" })]
    [OutputType(typeof(Hashtable), ParameterSetName = new[] { "AsHashtable" })]
    [OutputType(typeof(ArrayList), ParameterSetName = new[] { "AsList" })]
    public class ConvertFromELOJsonCmd : PSCmdlet
    {
        [Parameter(Mandatory = true)]
        public string InputObject { get; set; }

        /// <summary>
        /// A path to a json token using a sequence of property names and array indexes separated by periods. 
        /// </summary>
        [Parameter(Mandatory = false)]
        public string Path { get; set; }

        /// <summary>
        /// Return hash table instead of a JToken (PSObject)
        /// </summary>
        [Parameter(Mandatory = false, ParameterSetName = "AsHashtable")]
        public SwitchParameter AsHashtable { get; set; }

        /// <summary>
        /// Return array list of hash tables instead of a JToken (PSObject)
        /// </summary>
        [Parameter(Mandatory = false, ParameterSetName = "AsList")]
        public SwitchParameter AsList { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            object rVal = null;

            if (!string.IsNullOrEmpty(InputObject))
            {      
                // load the json token
                bool isFile = false;

                // try to test if the json is written into a file path
                try { isFile = System.IO.File.Exists(InputObject); } catch (Exception) { }

                string json = null;
                if (isFile)
                {
                    json = System.IO.File.ReadAllText(InputObject, Encoding.UTF8);
                }
                else
                {
                    json = InputObject;
                }

                if(json.StartsWith("{"))
                {
                    WriteVerbose("Parsing JSON input object");
                    // object
                    rVal = JObject.Parse(json);
                }
                else if(json.StartsWith("["))
                {
                    WriteVerbose("Parsing JSON input array");
                    // array
                    rVal = JArray.Parse(json);
                }
                else
                {                    
                    // what else???
                    rVal = JToken.Parse(json);
                }
            }

            // apply non empty path
            if (!string.IsNullOrEmpty(Path))
            {
                rVal = ((JToken)rVal).SelectToken(Path);
            }

            WriteVerbose("Token-Type: " + (rVal == null ? "null" : rVal.GetType().ToString()));

            // convert toke
            if (AsHashtable.ToBool())
            {
                // object? --> best way to round trip is to use a dictionary of strings
                if(rVal is JObject)
                {
                    JObject obj = (JObject)rVal;
                    Hashtable h = new Hashtable();
                    foreach (var o in obj)
                    {
                        h[o.Key] = o.Value.Value<string>();
                    }
                    rVal = h;
                }
            }
            else if (AsList.ToBool())
            {
                // array of objects? --> best way to round trip is to create an list of hashtables 
                if (rVal is JArray)
                {
                    JArray arr = (JArray)rVal;
                    ArrayList list = new ArrayList();                    
                    for (int i=0; i<arr.Count; i++)
                    {
                        JObject obj = arr[i] as JObject;
                        if (obj == null)
                        {
                            list.Add(arr[i] is JValue ? (object)arr[i].Value<string>() : arr[i]);
                            continue;
                        }
                        Hashtable h = new Hashtable();
                        foreach(var o in obj)
                        {
                            h[o.Key] = o.Value.Value<string>();
                        }
                        list.Add(h);
                    }
                    rVal = list;
                }
            }

            WriteObject(rVal);
        }
    }
}
