/*
 * Declares an empty public class that has no members or behavior.
 */
namespace CalriZa
{
    public class CreateELOFakeDocuments
    {
    }
}
