/*
 * Invokes a function registered on the index server through the current connection, in one of two
 * modes. With the String switch, the parameter is turned into a string (JSON for dictionaries,
 * ToString otherwise) and the string result is written as is. Without it, the parameter and the
 * result travel as Any values converted by the AnyToObjectEx and AnyToObject helpers.
 */
using JalteTia;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;

namespace CalriZa
{
    [Cmdlet("Call", "ELOFunction")]
    [CmdletDescription("Invokes a registered PELRIRIO function")]
    public class CallELOFunctionCmd : IXCmdlet
    {
        #region Parameters

        [Parameter(Mandatory = true, HelpMessage = "Function name of registered function")]
        public string FunctionName
        {
            get; set;
        }

        [Parameter(Mandatory = false, HelpMessage = "Parameter object")]
        public Object Parameter
        {
            get; set;
        }

        [Parameter(Mandatory = false, HelpMessage = "Execute the function as string")]
        public SwitchParameter String
        {
            get; set;
        }


        #endregion

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // Both checks are needed because -String:$false is present but false, and that case
            // falls through to the Any mode.
            if (this.String.IsPresent && this.String.ToBool())
            {
                WriteVerbose("Calling " + FunctionName + " As String Function");
                string ParameterString = null;

                // Dictionary keys are stringified before serializing, so any key type yields a
                // JSON object; for example the hashtable @{id=5} becomes {"id":5}. Two keys that
                // stringify alike, such as 1 and "1", make Dictionary.Add throw.
                if (Parameter is IDictionary)
                {
                    var NormDictionary = new Dictionary<string, object>();
                    IDictionary values = (Parameter as IDictionary);
                    foreach(var item in values)
                    {
                        dynamic irecord = item;
                        object th = irecord.Key;
                        object td = irecord.Value;
                        NormDictionary.Add(Convert.ToString(th), td);
                    } 
                    
                    ParameterString = Newtonsoft.Json.JsonConvert.SerializeObject(NormDictionary);
                }
                else
                {
                    // A null Parameter leaves ParameterString null, and that null is passed to the
                    // server as is.
                    if (Parameter != null)
                    {
                        ParameterString = Parameter.ToString();
                    }
                }

                string Result = Connection.IXConnection.Ix.executeRegisteredFunctionString(FunctionName, ParameterString);
                if (Result != null)
                    WriteObject(Result);
                else
                {
                    WriteVerbose("No response from function (empty result)");
                }
            }
            else
            {
                WriteVerbose("Calling " + FunctionName + " As Any Function");
                IndexServer.Any ans = null;
                // Without a parameter the function gets a null Any, and a null return writes
                // nothing to the pipeline.
                ans = Parameter != null ? AnyToObjectEx.fromObject(Parameter) : null;
                var retValue = Connection.IXConnection.Ix.executeRegisteredFunction(FunctionName, ans);
                if (retValue != null)
                    this.WriteObject(IndexServer.AnyToObject.ToObject(retValue));
            }
        }
    }
}
