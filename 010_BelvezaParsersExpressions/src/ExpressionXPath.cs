/*
 * Holds the settings for one XML lookup: an XPath, the attributes that give name, value and type,
 * optional class and fixed names, and prefix and suffix strings that default to braces.
 */
namespace Belveza.Parsers.Expressions
{
    public class ExpressionXPath
    {
        public ExpressionXPath()
        {
        }

        public string Prefix { get; set; } = "{";
        public string ClassName { get; set; } = null;
        public string FixedName { get; set; } = null;
        public string Suffix { get; set; } = "}";
        public string XPath { get; set; } = null;
        public string NameAttribute { get; set; } = null;
        public string ValueAttribute { get; set; } = null;
        public string TypeAttribute { get; set; } = null;
    }
}
