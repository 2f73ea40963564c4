/*
 * Names a list type for ExpressionXPath entries, with all behavior taken from List.
 */
using System.Collections.Generic;

namespace Belveza.Parsers.Expressions
{
    public class ExpressionXPathList : List<ExpressionXPath>
    {
        public ExpressionXPathList() : base()
        {
        }
    }

}
