/*
 * Settings shared by the expression functions. CurrentDirectory is the folder against which the
 * file functions resolve relative paths; unset, it is the process working directory.
 */
using System.IO;

namespace Belveza.Parsers.Expressions
{
    public static class ExpressionParserGlobals
    {
        private static string m_currentDirectory = null;

        public static string CurrentDirectory
        {
            get { return m_currentDirectory ?? Directory.GetCurrentDirectory(); }
            set { m_currentDirectory = value; }
        }
    }
}
