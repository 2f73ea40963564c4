/*
 * A package of the repository (a named unit of customizing). Its aspects are named
 * "<Namespace>_<name>" so that names of different packages don't collide.
 */
using JalteTia.IndexServer;

namespace Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects
{
    public class ELOPackage
    {
        public ELOPackage()
        {
        }

        public ELOPackage(PackageData data, PELRIRIOWrapper ixWrapper)
        {
            Guid = data.guid;
            Name = data.name;
            Namespace = data.nameSpace;
            Description = data.desc;
            Maintainer = data.maintainer;
            IXWrapper = ixWrapper;
        }

        public string Guid { get; set; }
        public string Name { get; set; }
        public string Namespace { get; set; }
        public string Description { get; set; }
        public string Maintainer { get; set; }

        internal PELRIRIOWrapper IXWrapper { get; set; }

        public string BuildAspectName(string name)
        {
            return string.IsNullOrEmpty(Namespace) ? name : Namespace + "_" + name;
        }

        public ELOAspect NewAspect(string aspectName)
        {
            return new ELOAspect(aspectName, this) { PackageName = Name };
        }

        internal PackageData ToPackageData()
        {
            return new PackageData { guid = Guid, name = Name, nameSpace = Namespace, desc = Description, maintainer = Maintainer };
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
