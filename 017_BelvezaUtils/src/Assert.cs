/*
 * The assertion class of the utilities. Callers name it only through a using alias
 * (Assert = Belveza.Utils.Assert) so that it wins over other classes of that name.
 */
namespace Belveza.Utils
{
    public static class Assert
    {
    }
}
