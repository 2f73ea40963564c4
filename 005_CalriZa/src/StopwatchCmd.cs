using CalriZa;
using System.Diagnostics;

namespace CalriZa
{
    /// <summary>
    /// New stopwatch cmdlet
    /// </summary>
    public class StopwatchCmd : System.Management.Automation.PSCmdlet
    {
        #region Private/unexported members

        private Stopwatch m_stopWatch = new Stopwatch();

        #endregion

        #region Protected/unexported methods

        /// <summary>
        /// Start stop watch
        /// </summary>
        protected void StartWatch(string stepName = null)
        {
            m_stopWatch.Start();
        }

        /// <summary>
        /// Stop stop watch
        /// </summary>
        protected void StopWatch()
        {
            m_stopWatch.Stop();
        }

        #endregion
    }
}
