namespace Vibemosphere.hMailServer.XPO
{
    /// <summary>A row of hm_domains.</summary>
    public class HMailDomainRecord
    {
        public long DomainId { get; set; }
        public string DomainName { get; set; }
        public bool Active { get; set; }
    }

    /// <summary>A row of hm_accounts with the name of its domain.</summary>
    public class HMailAccountRecord
    {
        public long AccountId { get; set; }
        public long AccountDomainId { get; set; }
        public string DomainName { get; set; }
        public string AccountAddress { get; set; }
        public bool Active { get; set; }

        /// <summary>hMailServer password encryption: 0 none, 2 MD5, 3 salted SHA256.</summary>
        public byte PasswordEncryption { get; set; }
    }
}
