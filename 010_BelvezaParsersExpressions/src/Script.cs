/*
 * Source code for AssemblyGenerator: the source texts, the extra assemblies to reference and the
 * .NET language (C# unless set otherwise).
 */
using System.Collections.Generic;

namespace Belveza.Parsers.Expressions
{
    public class Script
    {
        private readonly string[] m_sourceCode;
        private readonly List<string> m_references = new List<string>();

        public Script(string sourceCode)
        {
            m_sourceCode = string.IsNullOrEmpty(sourceCode) ? new string[0] : new[] { sourceCode };
            Language = new DotNetLanguage("C#", string.Empty, string.Empty);
        }

        public string[] SourceCode
        {
            get { return m_sourceCode; }
        }

        public List<string> References
        {
            get { return m_references; }
        }

        internal DotNetLanguage Language { get; set; }
    }
}
