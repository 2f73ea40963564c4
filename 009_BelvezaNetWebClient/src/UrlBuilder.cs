using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Belveza.Net.WebClient
{
    public static class UrlBuilder
    {
        public static string BuildUrl(string fullUrl, string subPath = null, IDictionary<string, string> queryString = null)
        {
            List<string> parts = new List<string>();
            if (queryString != null)
            {
                foreach (var kvp in queryString)
                {
                    var key = kvp.Key;
                    var value = kvp.Value;
                    parts.Add(key + "=" + HttpUtility.UrlEncode(value));
                }
            }

            if (!string.IsNullOrEmpty(subPath))
            {
                if (!fullUrl.EndsWith("/") && !subPath.StartsWith("/"))
                    fullUrl += "/";
                fullUrl += subPath;
            }

            if (parts.Count > 0)
            {
                fullUrl = fullUrl + "?" + String.Join("&", parts.ToArray());
            }

            return fullUrl;
        }
    }
}
