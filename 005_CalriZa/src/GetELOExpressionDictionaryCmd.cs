using System.Collections;
using System.Management.Automation;
using Belveza.Parsers.Expressions;

namespace CalriZa
{
    /// <summary>
    /// Base of the expression cmdlets: builds the ExpressionDictionary from -Variables (names as written in the
    /// expression, e.g. "[INVOICE_ID]") and the public properties of -InputObject ("{name}")
    /// </summary>
    public class GetELOExpressionDictionaryCmd : StopwatchCmd
    {
        [Parameter(Mandatory = false, HelpMessage = "Variables: name as written in the expression = value")]
        public Hashtable Variables { get; set; }

        [Parameter(Mandatory = false, ValueFromPipeline = true, HelpMessage = "Object whose properties are added as {name}")]
        public PSObject InputObject { get; set; }

        protected ExpressionDictionary GetExpressionDictionary()
        {
            var dict = new ExpressionDictionary();
            if (InputObject?.BaseObject is PSCustomObject)
                foreach (var p in InputObject.Properties)
                    dict["{" + p.Name.ToLower() + "}"] = p.Value;
            else if (InputObject != null)
                dict.AddObject(InputObject.BaseObject, string.Empty);
            if (Variables != null)
                foreach (DictionaryEntry e in Variables)
                    dict[e.Key.ToString()] = e.Value is PSObject pso ? pso.BaseObject : e.Value;
            return dict;
        }
    }
}
