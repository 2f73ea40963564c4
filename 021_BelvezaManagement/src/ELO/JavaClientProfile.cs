using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace Belveza.Management.ELO
{
    /// <summary>
    /// A logon profile of the ELO Java Client: a name and the Index Server URL of its repository. The client keeps
    /// its settings in the Java preferences of the user (HKCU\Software\JavaSoft\Prefs, node "ELO Digital Office");
    /// every node there that holds an Index Server URL (http(s)://server:port/ix-repository/ix) is a profile.
    /// </summary>
    public class JavaClientProfile
    {
        private const string PreferencesKey = @"Software\JavaSoft\Prefs";
        private static readonly Regex IndexServerUrl = new Regex(@"^https?://[^/\s]+/ix-[^/\s]+/ix/?$", RegexOptions.IgnoreCase);

        public JavaClientProfile(string profileName, string indexServerUrl)
        {
            ProfileName = profileName;
            IndexServerURL = indexServerUrl;
        }

        public string ProfileName { get; private set; }

        public string IndexServerURL { get; private set; }

        /// <summary>The Web Client of the repository: .../ix-NAME/ix becomes .../web-NAME/.</summary>
        private string WebClientURL
        {
            get
            {
                Match match = Regex.Match(IndexServerURL ?? string.Empty, @"^(?<base>https?://[^/]+)/ix-(?<name>[^/]+)/ix/?$", RegexOptions.IgnoreCase);
                if (!match.Success)
                    throw new InvalidOperationException("Not an Index Server URL: " + IndexServerURL);
                return match.Groups["base"].Value + "/web-" + match.Groups["name"].Value + "/";
            }
        }

        /// <summary>The profiles of the current user, ordered by name.</summary>
        public static JavaClientProfile[] GetProfiles()
        {
            var profiles = new List<JavaClientProfile>();
            using (RegistryKey prefs = Registry.CurrentUser.OpenSubKey(PreferencesKey))
            {
                if (prefs == null)
                    return profiles.ToArray();

                foreach (string name in prefs.GetSubKeyNames().Where(x => string.Equals(DecodeJavaName(x), "ELO Digital Office", StringComparison.OrdinalIgnoreCase)))
                {
                    using (RegistryKey eloNode = prefs.OpenSubKey(name))
                        CollectProfiles(eloNode, profiles, 3);
                }
            }

            return profiles
                .GroupBy(x => x.ProfileName, StringComparer.OrdinalIgnoreCase)
                .Select(x => x.First())
                .OrderBy(x => x.ProfileName, StringComparer.OrdinalIgnoreCase)
                .ToArray();
        }

        /// <summary>
        /// Opens the Web Client of this profile in a browser: the given browser (with extra arguments) or, without
        /// one, the default browser; with useSso it logs on with the Windows account.
        /// </summary>
        public void StartWebClient(string browserPath, string browserArguments, bool useSso)
        {
            string url = WebClientURL + (useSso ? "pages/startup.jsp?useSSO=true" : string.Empty);
            if (string.IsNullOrWhiteSpace(browserPath) && Environment.OSVersion.Platform == PlatformID.Unix)
                Process.Start(new ProcessStartInfo("xdg-open", "\"" + url + "\"") { UseShellExecute = false }); // the desktop's default browser (Mono's shell execute gives up on URLs)
            else if (string.IsNullOrWhiteSpace(browserPath))
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            else
                Process.Start(browserPath, ((browserArguments ?? string.Empty) + " \"" + url + "\"").Trim());
        }

        public override string ToString()
        {
            return ProfileName;
        }

        private static void CollectProfiles(RegistryKey node, List<JavaClientProfile> profiles, int depth)
        {
            if (node == null || depth < 0)
                return;

            foreach (string subKeyName in node.GetSubKeyNames())
            {
                using (RegistryKey subKey = node.OpenSubKey(subKeyName))
                {
                    if (subKey == null)
                        continue;

                    string url = subKey.GetValueNames()
                        .Select(x => DecodeJavaName(Convert.ToString(subKey.GetValue(x))))
                        .FirstOrDefault(x => IndexServerUrl.IsMatch(x));
                    if (url != null)
                        profiles.Add(new JavaClientProfile(DecodeJavaName(subKeyName), url));

                    CollectProfiles(subKey, profiles, depth - 1);
                }
            }
        }

        /// <summary>
        /// Java preferences on Windows write an upper-case letter as "/X", '/' as '\' and '\' as "//".
        /// </summary>
        private static string DecodeJavaName(string value)
        {
            if (string.IsNullOrEmpty(value))
                return string.Empty;

            var result = new StringBuilder(value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                if (c == '/' && i + 1 < value.Length)
                {
                    char next = value[++i];
                    result.Append(next == '/' ? '\\' : next);
                }
                else
                {
                    result.Append(c == '\\' ? '/' : c);
                }
            }
            return result.ToString();
        }
    }
}
