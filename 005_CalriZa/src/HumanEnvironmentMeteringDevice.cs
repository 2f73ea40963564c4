/*
 * Abstract base whose virtual DoMeasure does nothing unless overridden.
 */
namespace CalriZa
{
    public abstract class HumanEnvironmentMeteringDevice
    {
        public virtual void DoMeasure() { }
    }
}
