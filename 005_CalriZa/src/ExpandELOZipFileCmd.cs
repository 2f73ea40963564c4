/*
 * Exposes the inherited zip expansion cmdlet as Expand-ELOZipFile, with no behavior of its own.
 */
using System.Management.Automation;

namespace CalriZa
{
    [Cmdlet(VerbsData.Expand, "ELOZipFile")]
    [CmdletDescription("Expands a zip file")]
    public class ExpandELOZipFileCmd : WelvaRio.Core.ExpandZipFileCmd
    {

    }
}
