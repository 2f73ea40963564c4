/*
 * One step of a service's recovery: what to do on a failure and after how many milliseconds.
 */
namespace Belveza.Management.Services
{
    public class FailureAction
    {
        public FailureAction(RecoverAction type, int delay)
        {
            Type = type;
            Delay = delay;
        }

        public RecoverAction Type { get; private set; }
        public int Delay { get; private set; }
    }
}
