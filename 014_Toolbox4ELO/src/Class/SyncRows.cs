namespace Toolbox4ELO.Class
{
    /// <summary>Column names of the ELOSync repository grid (a repository of appsettings.json "Repositories").</summary>
    public class SyncRepositoryRow
    {
        public string Name { get; set; }
        public string Key { get; set; }
        public string Url { get; set; }
        public string WebClientUrl { get; set; }
        public string OAuthCallbackUrl { get; set; }
        public string LoginMode { get; set; }
    }

    /// <summary>Column names of the ELOSync AzureAd certificate grid (appsettings.json "AzureAd.ClientCertificates").</summary>
    public class SyncAzureCertificateRow
    {
        public string SourceType { get; set; }
        public string CertificateDiskPath { get; set; }
        public string CertificatePassword { get; set; }
    }

    /// <summary>Column name of the ELO XC mailbox grid.</summary>
    public class MailboxIntegrationRow
    {
        public string EmailAddress { get; set; }
    }
}
