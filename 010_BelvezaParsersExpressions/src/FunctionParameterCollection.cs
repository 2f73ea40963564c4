/*
 * Maps parameter names to their types in a hashtable and keeps a separate ArrayList of the names
 * in the order they were added, because hashtable keys have no order.
 */
using System;
using System.Collections;

namespace Belveza.Parsers.Expressions
{

    public class FunctionParameterCollection : DictionaryBase
    {
        private ArrayList m_parameterNames = new ArrayList();

        /// <summary>
        /// Initializes a new instance of the FunctionParameterCollection class.
        /// </summary>
        public FunctionParameterCollection()
        {
        }

        /// <summary>
        /// A duplicate name makes Hashtable.Add throw ArgumentException.
        /// </summary>
        public void Add(string paramName, System.Type t)
        {
            InnerHashtable.Add(paramName, t);
            m_parameterNames.Add(paramName);
        }

        /// <summary>
        /// Use this list rather than Keys when the order of the parameters matters.
        /// </summary>
        public ArrayList ParameterNames
        {
            get { return m_parameterNames; }
        }

        public ICollection Keys
        {
            get { return InnerHashtable.Keys; }
        }
        public System.Type this[string paramName]
        {
            get { return (System.Type)InnerHashtable[paramName]; }
            set { InnerHashtable[paramName] = value; }
        }
        public void Remove(string paramName)
        {
            InnerHashtable.Remove(paramName);
            m_parameterNames.Remove(paramName);
        }
    }
}
