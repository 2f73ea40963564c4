/*
 * Pairs an index-server IndexValue with a field name and an optional aspect name. Value converts
 * between CLR objects and the typed IndexValue. Setting it builds a fresh IndexValue tagged with
 * the matching type, and reading it returns whichever field that tag selects. HasValue only
 * reports whether an inner IndexValue exists, not whether that value can be read back.
 */
using System;

namespace CalriZa
{
    public class IXIndexValue
    {
        private JalteTia.IndexServer.IndexValue m_indexValue=null;
        private string m_name=null;
        private string m_aspectName=null;

        public string AspectName
        {
            get
            {
                return m_aspectName;
            }
            set
            {
                m_aspectName = value;
            }
        }
        

        public JalteTia.IndexServer.IndexValue InnerValue
        {
            get
            {
                return m_indexValue;
            }
            set
            {
                m_indexValue = value;
            }
        }

        public bool HasValue
        {
            get
            {
                return m_indexValue!=null;
            }
        }

        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name=value;
            }
        }

        public object Value
        {
            get
            {
                if (m_indexValue!=null)
                {
                    // DATE values are read through intValue, the same field INT uses, and any
                    // other type tag falls through to null.
                    switch (m_indexValue.type)
                    {
                        case JalteTia.IndexServer.IndexValueTypeC.DOUBLE:
                            return m_indexValue.doubleValue;
                        case JalteTia.IndexServer.IndexValueTypeC.INT:
                            return m_indexValue.intValue;
                        case JalteTia.IndexServer.IndexValueTypeC.STRING:
                            return m_indexValue.stringValue;
                        case JalteTia.IndexServer.IndexValueTypeC.DATE:
                            return m_indexValue.intValue;
                    }
                }
                return null;
            }
            set
            {
                // Assigning null drops the inner value, so HasValue turns false.
                if (value==null)
                {
                    m_indexValue=null;
                }
                else
                {
                    // Every non-null assignment creates a new IndexValue. For a type none of the
                    // branches below handles, such as bool or DateTime, neither type nor value is
                    // set, yet HasValue becomes true.
                    m_indexValue= new JalteTia.IndexServer.IndexValue();
                    if (value is string)
                    {
                        m_indexValue.type=JalteTia.IndexServer.IndexValueTypeC.STRING;
                        m_indexValue.stringValue=Convert.ToString(value);
                    }
                    else if (value is Int32 || value is Int64 || value is Int16)
                    {
                        // Int64 and Int16 are stored through Convert.ToInt32, so a long outside
                        // the Int32 range makes Convert.ToInt32 throw OverflowException.
                        m_indexValue.type=JalteTia.IndexServer.IndexValueTypeC.INT;
                        m_indexValue.intValue=Convert.ToInt32(value);
                    }
                    else if (value is Double|| value is Single)
                    {
                        // A Single is widened to double before it is stored.
                        m_indexValue.type=JalteTia.IndexServer.IndexValueTypeC.DOUBLE;
                        m_indexValue.doubleValue=Convert.ToDouble(value);
                    }

                }
            }
        }
        public override string ToString()
        {
            return this.Name;
        }
    }
}
