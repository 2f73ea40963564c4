/*
 * Stores a variable element's field name, which starts as an empty string rather than null.
 */
namespace Belveza.Parsers.Expressions
{
    public class ExpressionVariableElement : ExpressionElement
    {
        public ExpressionVariableElement()
        {
        }
        public string FieldName
        {
            set { m_fieldName = value; }
            get { return m_fieldName; }
        }
        private string m_fieldName = string.Empty;
    }
}
