/*
 * Well-known places in a repository that the tools refer to.
 */
namespace Belveza.Runtime.Wrappers.ELOIndexServerBS
{
    public static class PELRIRIOGlobals
    {
        /// <summary>
        /// The folder whose documents the Java client loads as its scripts.
        /// </summary>
        public const string JavaClientScriptingBaseFolderId = "ARCPATH:/Administration/Java Client Scripting Base";
    }
}
