/*
 * The child elements of a parsed expression element, in source order: the operands of an
 * operator or the parameters of a function.
 */
using System.Collections.Generic;

namespace Belveza.Parsers.Expressions
{
    public class ExpressionElementCollection : List<ExpressionElement>
    {
        public ExpressionElementCollection()
        {
        }
    }
}
