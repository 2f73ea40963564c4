/*
 * One entry of a keyword list with its children, as PELRIRIOWrapper.GetKeyword returns the list.
 */
using System.Collections.Generic;
using JalteTia.IndexServer;

namespace Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects
{
    public class ELOKeyword
    {
        public ELOKeyword(Keyword keyword)
        {
            Id = keyword.id;
            Text = keyword.text;
            Enabled = keyword.enabled;
            if (keyword.children != null)
            {
                foreach (Keyword child in keyword.children)
                    Children.Add(new ELOKeyword(child));
            }
        }

        public string Id { get; set; }
        public string Text { get; set; }
        public bool Enabled { get; set; }
        public List<ELOKeyword> Children { get; } = new List<ELOKeyword>();

        public override string ToString()
        {
            return Text;
        }
    }
}
