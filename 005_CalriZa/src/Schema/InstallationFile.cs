/*
 * Object tree of installation settings: an InstallationFile holds access managers, each with a
 * server name, a name and repositories. Both collections derive from BindingList, so they raise
 * list-change events, and the constructors create them empty.
 */
using System.ComponentModel;

namespace CalriZa.Schema
{
    public class AccessManager
    {
        public AccessManager()
        {
            Repositories = new RepositoryCollection();
        }

        public string ServerName { get; set; }

        public string Name { get; set; }

        public RepositoryCollection Repositories { get; set; }
    }

    public class AccessManagerCollection : BindingList<AccessManager>
    {

    }

    public class InstallationFile
    {
        public InstallationFile()
        {
            AccessManagers = new AccessManagerCollection();
        }

        public AccessManagerCollection AccessManagers { get; set; }

    }
}
