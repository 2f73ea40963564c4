using Belveza.Parsers.Expressions;
using System;
using System.Management.Automation;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Get, "ELOExpression")]
    [CmdletDescription("Parses a VisualBasic Like Expression against")]
    [OutputType(typeof(string))]
    public class GetELOExpressionCmd : GetELOExpressionDictionaryCmd
    {
        /// <summary>
        /// Expressions that can be parsed include both arithmetic and logical operations following Visual Basic conventions. 
        /// An inline if clause is supported. The operator precedence is compatible with Visual Basic. 
        /// String constants as well as numeric constants and object variables are supported.
        /// 
        /// e.g. 
        /// 
        ///     [INVOICE_ID] = 42. 
        ///     Condition ? Expression1 : Expression2. 
        ///     Iif(Condition, Expression1, Expression2).
        /// </summary>
        [Parameter(Mandatory = true, HelpMessage = "Expression to parse")]
        public string Expression { get; set; }

        /// <summary>
        /// Parameter that will disable the parsing of the expression and just replace the variables in the string
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Do not parse the expression, just replace the variables")]
        public SwitchParameter ReplaceVariables { get; set; }

        protected override void ProcessRecord()
        {
            // just write object?
            bool isExpr = ExpressionParser.IsExpression(Expression);
            if (!isExpr)
            {
                if (!ReplaceVariables.ToBool())
                {
                    this.WriteVerbose("Expression: " + Expression + " is no valid expression. Returning Expression string ...");
                    this.WriteObject(Expression);
                    return;
                }
            }

            base.StartWatch(null);

            // get ExpressionDictionary for parser
            ExpressionDictionary dict = GetExpressionDictionary();


            // parse expression?
            object rVal = null;

            if (ReplaceVariables.ToBool())
            {
                rVal = ExpressionParser.ReplaceVariables(Expression, dict);                
            }
            else
            {
                // parse/evaluate the expression
                ExpressionParser exprParser = new Belveza.Parsers.Expressions.ExpressionParser();
                rVal = exprParser.Eval(Expression, dict);
            }

            this.WriteObject(rVal);

            base.StopWatch();
        }
    }
}
