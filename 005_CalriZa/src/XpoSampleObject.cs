/*
 * Non-persistent XPO object with one Name property in the pattern XpoClassBuilder.Build generates:
 * a private field set through SetPropertyValue, followed by a RaisePropertyChangedEvent for Name.
 */
using DevExpress.Xpo;
using System;

namespace CalriZa
{
    /// <summary>
    /// XPO Sample 
    /// </summary>
    [NonPersistent]
    public class XpoSampleObject : XPCustomObject
    {
        private String m_name;

        public XpoSampleObject(Session session) : base(session) { }

        public String Name
        {
            get { return this.m_name; }
            set 
            {
                this.SetPropertyValue<string>("Name", ref this.m_name, value); 
                this.RaisePropertyChangedEvent("Name");
            }

        }
    }
}
