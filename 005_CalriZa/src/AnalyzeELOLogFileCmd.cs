/*
 * An empty placeholder class with no cmdlet attribute or members.
 */
namespace CalriZa
{
    public class AnalyzeELOLogFileCmd
    {
    }
}
