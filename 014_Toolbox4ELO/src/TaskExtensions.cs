using System.Threading.Tasks;

namespace Toolbox4ELO
{
    internal static class TaskExtensions
    {
        /// <summary>Runs the task without awaiting it; a fault is observed so that it is not rethrown later.</summary>
        public static void Forget(this Task task)
        {
            task.ContinueWith(t => t.Exception, TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
