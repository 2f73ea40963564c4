/*
 * Wraps a script block as an IComparer. New-Comparer emits one CustomComparer, and each Compare
 * call runs the script with the two items as arguments and reduces its first output to -1, 0 or 1.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Management.Automation;
using System.Collections;

namespace CalriZa
{
   [Cmdlet(VerbsCommon.New, "Comparer")]
    public class NewComparerCmd:PSCmdlet
    {
        private ScriptBlock m_CompareScript = null;
        [Parameter(Mandatory = true, Position = 0)]
        public ScriptBlock CompareScript
        {
            get
            {
                return m_CompareScript;
            }
            set
            {
                m_CompareScript = value;
            }
        }

        protected override void BeginProcessing()
        {
            WriteVerbose(String.Format("CompareScript: {0}", CompareScript.ToString()));
            // Runs once in BeginProcessing, so one comparer is emitted per invocation whatever the
            // pipeline input.
            WriteObject(new CustomComparer(CompareScript));
    
        }
    }

    public sealed class CustomComparer : IComparer
    {
        private ScriptBlock m_CompareScript = null;
        public CustomComparer(ScriptBlock compareScript)
        {
            // The object cast compares the reference with null directly.
            if ((object) compareScript == null)
                throw new ArgumentNullException("compareScript");
            m_CompareScript = compareScript;
        }
        public ScriptBlock CompareScript
        {
            get
            {
                return m_CompareScript;
            }
            set
            {
                if ((object) value == null)
                    throw new ArgumentNullException("CompareScript");
                m_CompareScript = value;
            }
        }

        public Int32 Compare(object x, object y)
        {
            Collection<PSObject> results = CompareScript.Invoke(x, y);
            // An empty or null result counts the two items as equal.
            if (results.Count == 0 || results[0] == null)
                return 0;
            // The first result is converted to double and reduced to its sign, so 42 gives 1 and
            // -0.5 gives -1. A value that cannot be converted throws.
            return Math.Sign(Convert.ToDouble(results[0].BaseObject));
        }

    }
}
