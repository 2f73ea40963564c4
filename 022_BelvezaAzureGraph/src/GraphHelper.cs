using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Belveza.Azure.Common.Authentication;
using Newtonsoft.Json.Linq;

namespace Belveza.Azure.Graph
{
    /// <summary>
    /// Calls to Microsoft Graph for app registrations.
    /// </summary>
    public class GraphHelper
    {
        private AzureAuthenticationConfig config;

        public void Initialize(AzureAuthenticationConfig config)
        {
            if (config == null)
                throw new ArgumentNullException(nameof(config));
            if (string.IsNullOrWhiteSpace(config.TenantId) || string.IsNullOrWhiteSpace(config.ClientId))
                throw new ArgumentException("TenantId and ClientId of the signing-in app are required.", nameof(config));
            this.config = config;
        }

        /// <summary>
        /// Uploads the public key of the certificate (LocalMachine\My, by thumbprint) to the app registration with the
        /// application id appId, valid for the given days; replaceExisting drops the app's other certificates.
        /// </summary>
        public async Task RegisterAppCertificate(string appId, string thumbprint, bool replaceExisting, string displayName, int validDays)
        {
            if (config == null)
                throw new InvalidOperationException("GraphHelper is not initialized.");

            X509Certificate2 certificate = FindCertificate(thumbprint);
            using (HttpClient client = new HttpClient())
            {
                string token = await AcquireTokenAsync(client).ConfigureAwait(false);
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);

                string graph = config.GraphEndpoint.TrimEnd('/') + "/";
                string query = graph + "applications?$filter=" + Uri.EscapeDataString("appId eq '" + appId.Replace("'", "''") + "'") + "&$select=id,keyCredentials";
                JObject found = await SendAsync(client, new HttpRequestMessage(HttpMethod.Get, query)).ConfigureAwait(false);
                JObject application = (found["value"] as JArray)?.OfType<JObject>().FirstOrDefault();
                if (application == null)
                    throw new InvalidOperationException("No app registration with application id " + appId + " was found.");

                JArray keyCredentials = new JArray();
                if (!replaceExisting && application["keyCredentials"] is JArray existing)
                {
                    foreach (JObject key in existing.OfType<JObject>())
                        keyCredentials.Add(key);
                }

                DateTime start = DateTime.UtcNow;
                keyCredentials.Add(new JObject
                {
                    ["type"] = "AsymmetricX509Cert",
                    ["usage"] = "Verify",
                    ["key"] = Convert.ToBase64String(certificate.RawData),
                    ["displayName"] = displayName ?? certificate.Subject,
                    ["startDateTime"] = start.ToString("o"),
                    ["endDateTime"] = start.AddDays(validDays).ToString("o")
                });

                HttpRequestMessage patch = new HttpRequestMessage(new HttpMethod("PATCH"), graph + "applications/" + (string)application["id"])
                {
                    Content = new StringContent(new JObject { ["keyCredentials"] = keyCredentials }.ToString(), Encoding.UTF8, "application/json")
                };
                await SendAsync(client, patch).ConfigureAwait(false);
            }
        }

        private async Task<string> AcquireTokenAsync(HttpClient client)
        {
            if (!config.UseClientSecret || string.IsNullOrEmpty(config.ClientSecret))
                throw new NotSupportedException("Only the confidential client (client secret) sign-in is supported here; interactive sign-in needs a browser.");

            string authority = config.Instance.TrimEnd('/') + "/" + Uri.EscapeDataString(config.TenantId) + "/oauth2/v2.0/token";
            FormUrlEncodedContent form = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["client_id"] = config.ClientId,
                ["client_secret"] = config.ClientSecret,
                ["scope"] = config.GraphEndpoint.Substring(0, config.GraphEndpoint.IndexOf('/', "https://".Length)) + "/.default",
                ["grant_type"] = "client_credentials"
            });
            JObject token = await SendAsync(client, new HttpRequestMessage(HttpMethod.Post, authority) { Content = form }).ConfigureAwait(false);
            return (string)token["access_token"] ?? throw new InvalidOperationException("The sign-in returned no access token.");
        }

        private static async Task<JObject> SendAsync(HttpClient client, HttpRequestMessage request)
        {
            using (request)
            using (HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false))
            {
                string body = response.Content == null ? string.Empty : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                    throw new InvalidOperationException("Graph request " + request.Method + " " + request.RequestUri + " failed: " + (int)response.StatusCode + " " + body);
                return string.IsNullOrWhiteSpace(body) ? new JObject() : JObject.Parse(body);
            }
        }

        private static X509Certificate2 FindCertificate(string thumbprint)
        {
            using (X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine))
            {
                store.Open(OpenFlags.ReadOnly);
                X509Certificate2Collection found = store.Certificates.Find(X509FindType.FindByThumbprint, System.Text.RegularExpressions.Regex.Replace(thumbprint ?? string.Empty, "[^0-9A-Fa-f]", string.Empty), false);
                if (found.Count == 0)
                    throw new InvalidOperationException("Certificate " + thumbprint + " was not found in LocalMachine\\My.");
                return found[0];
            }
        }
    }
}
