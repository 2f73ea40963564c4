/*
 * Holds a name, a version and a custom-instance flag for a business solution as plain get/set
 * properties over private fields, which start as null, null and false. ToString returns Name,
 * which stays null until it is set.
 */
using System;

namespace CalriZa
{
    public class IXBusinessSolution
    {
        private string m_name=null;
        private string m_version=null;
        private bool m_hasCustomInstance = false;


        public bool HasCustomInstance
        {
            get
            {
                return m_hasCustomInstance;
            }
            set
            {
                m_hasCustomInstance = value;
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

        public string Version
        {
            get
            {
                return m_version;
            }
            set
            {
                m_version=value;
            }
        }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
