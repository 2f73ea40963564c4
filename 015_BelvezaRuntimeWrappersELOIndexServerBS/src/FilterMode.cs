/*
 * What an export filter function decides for a repository node: VISIBLE exports it, HIDDEN leaves it
 * (and, for a folder, everything below it) out.
 */
namespace Belveza.Runtime.Wrappers.ELOIndexServerBS
{
    public enum FilterMode
    {
        VISIBLE,
        HIDDEN
    }
}
