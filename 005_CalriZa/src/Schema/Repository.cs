/*
 * A named repository and a BindingList collection of them.
 */
using System.ComponentModel;

namespace CalriZa.Schema
{
    public class Repository
    {
        public string Name { get; set; }


    }

    public class RepositoryCollection : BindingList<Repository>
    {
        
    }
}
