using System;
using System.Linq;
using System.Management.Automation;
using System.ServiceProcess;

namespace CalriZa
{
    /// <summary>
    /// Base of the ELO Windows service cmdlets: resolves the service names (all "ELO-*" services if none is given)
    /// </summary>
    public class ELOServiceCmdlet : Cmdlet
    {
        protected string m_caption = null;
        protected string m_verboseDescription = null;
        protected string m_verboseWarning = null;

        [Parameter(Mandatory = false, Position = 0, ValueFromPipeline = true, HelpMessage = "Service name(s), wildcards allowed. Default: all ELO-* services")]
        public object ServiceName { get; set; }

        /// <summary>
        /// Returns the service names; wildcards are matched against the installed services. With installedOnly a name
        /// that is not installed gives null, otherwise the action is confirmed (ShouldProcess) first.
        /// </summary>
        protected string[] GetServiceNames(bool installedOnly)
        {
            var names = ServiceName == null ? new[] { "ELO-*" } : LanguagePrimitives.ConvertTo<string[]>(ServiceName);
            var installed = ServiceController.GetServices().Select(s => s.ServiceName).ToArray();
            names = names.SelectMany(n => WildcardPattern.ContainsWildcardCharacters(n)
                ? installed.Where(i => new WildcardPattern(n, WildcardOptions.IgnoreCase).IsMatch(i))
                : new[] { installedOnly ? installed.FirstOrDefault(i => i.Equals(n, StringComparison.OrdinalIgnoreCase)) : n }).ToArray();

            var list = string.Join(", ", names);
            if (!installedOnly && m_caption != null && !ShouldProcess(string.Format(m_verboseDescription, list), string.Format(m_verboseWarning, list), m_caption))
                return null;
            return names;
        }
    }
}
