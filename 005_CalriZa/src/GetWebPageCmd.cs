/*
 * Downloads a URL as a string with WebClient and writes it to the pipeline. Network credentials
 * are attached when a user name is given. The cmdlet follows at most one HTML meta-refresh
 * redirect found in the returned text. Any failure is turned into a terminating error.
 */
using Belveza.Management.Services;
using System;
using System.Management.Automation;
using System.Net;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Get, "WebPage")]
    [CmdletDescription("Get contents of a web page")]
    public class GetWebPageCmd : Cmdlet
    {
        [Parameter(Mandatory=false, HelpMessage="Follow the redirects")]
        public SwitchParameter FollowRedirects { get; set; }

        [Parameter(Mandatory = true, HelpMessage = "URL of the web page")]
        public string URL { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "User name for accessing the web page")]
        public string UserName { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Password for accessing the web page")]
        public string Password { get; set; }
 
        /// <summary>
        /// Returns the target of the first tag matching meta http-equiv="refresh" content="N;
        /// URL=target" (case-insensitive, double quotes, this attribute order), or null; e.g.
        /// content="0; URL=/start.html" gives "/start.html".
        /// </summary>
        protected string GetForwardUrl(string data)
        {
            string res = null;

            System.Text.RegularExpressions.Regex refreshRegEx = new System.Text.RegularExpressions.Regex(@"meta http-equiv=""refresh"" content=""[0-9]+; URL=([^""]+)""", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            System.Text.RegularExpressions.Match match = refreshRegEx.Match(data);
            if (match != null && match.Success)
            {
                res = match.Groups[1].Value;
            }

            return res;
        }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            try
            {
                using (WebClient wc = new WebClient())
                {
                    if (!string.IsNullOrEmpty(this.UserName))
                    {
                        wc.Credentials = new NetworkCredential(UserName, Password);
                    }

                    var url = this.URL;
                    var baseUri = new Uri(url);

                    var data = wc.DownloadString(url);
                    // True when the switch is absent or set, so only an explicit
                    // -FollowRedirects:$false skips redirect handling.
                    if (!FollowRedirects.IsPresent || FollowRedirects.ToBool())
                    {
                        var forward = GetForwardUrl(data);
                        if (!string.IsNullOrEmpty(forward))
                        {
                            if(!(forward.StartsWith("http:")||forward.StartsWith("https://")))
                                forward = new Uri(baseUri, forward).ToString();
                            
                            data = wc.DownloadString(forward);
                        }
                    }

                    WriteObject(data);
                }
            }
            catch (System.Exception ex)
            {
                // Every failure, including network and URI parse errors, is reported with category
                // InvalidArgument.
                ThrowTerminatingError(new ErrorRecord(ex, "Error while retrieving web page", ErrorCategory.InvalidArgument, null));
            }
        }
    }
}
