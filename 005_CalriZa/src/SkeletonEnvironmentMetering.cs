/*
 * Exposes a parameterless static Measure method, callable without creating an instance.
 */
namespace CalriZa
{
    public class SkeletonEnvironmentMetering
    {
        public static void Measure()
        {
        }
    }
}
