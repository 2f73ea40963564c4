using System;

namespace Belveza.Azure.Common.Authentication
{
    /// <summary>
    /// How an app signs in to Azure AD (Entra ID): its tenant, client id and, for a confidential client, its secret.
    /// </summary>
    public class AzureAuthenticationConfig
    {
        public string TenantId { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }

        /// <summary>True: a confidential client signing in with ClientSecret; false: a public client (interactive sign-in).</summary>
        public bool UseClientSecret { get; set; }

        /// <summary>The sign-in authority.</summary>
        public string Instance { get; set; } = "https://login.microsoftonline.com/";

        /// <summary>The Graph API base address.</summary>
        public string GraphEndpoint { get; set; } = "https://graph.microsoft.com/v1.0/";
    }
}
