/*
 * A small certificate authority kept in one password protected PFX file: Init makes the root
 * certificate, MakeDeviceCertificate issues server certificates for host names and writes each
 * with its key and the CA certificate as a PFX beside the CA file. The path given to the
 * constructor is either the PFX file itself (it has an extension) or its folder, which then
 * holds "ca.pfx".
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Belveza.Security.Certificates
{
    public class CACertificateAuthority
    {
        private const string SERVER_AUTH_OID = "1.3.6.1.5.5.7.3.1";
        private const string CLIENT_AUTH_OID = "1.3.6.1.5.5.7.3.2";

        private readonly string m_caPfxFileName;
        private readonly string m_name;
        private readonly string m_password;

        public CACertificateAuthority(string path, string name, string password)
        {
            m_caPfxFileName = Path.HasExtension(path) ? path : Path.Combine(path, "ca.pfx");
            m_name = name;
            m_password = password;
        }

        public string CAPFXFileName
        {
            get { return m_caPfxFileName; }
        }

        public bool Exists
        {
            get { return File.Exists(m_caPfxFileName); }
        }

        /// <summary>
        /// Creates the root certificate (20 years) with the subject subjectName, or "CN=" and the
        /// authority name when null. An existing CA file is replaced only with overwrite.
        /// </summary>
        public void Init(string subjectName, bool overwrite)
        {
            if (Exists && !overwrite)
                throw new IOException("The certificate authority already exists: " + m_caPfxFileName);

            string subject = subjectName ?? "CN=" + m_name;
            DateTimeOffset notBefore = DateTimeOffset.UtcNow.AddDays(-1);
            DateTimeOffset notAfter = notBefore.AddYears(20);
            X509Certificate2 caCert;

            if (CertificateGlobals.UseRSA)
            {
                using (RSA key = RSA.Create(4096))
                {
                    CertificateRequest req = new CertificateRequest(subject, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                    AddCAExtensions(req);
                    caCert = req.CreateSelfSigned(notBefore, notAfter);
                }
            }
            else
            {
                using (ECDsa key = ECDsa.Create(ECCurve.NamedCurves.nistP384))
                {
                    CertificateRequest req = new CertificateRequest(subject, key, HashAlgorithmName.SHA384);
                    AddCAExtensions(req);
                    caCert = req.CreateSelfSigned(notBefore, notAfter);
                }
            }

            using (caCert)
            {
                string dir = Path.GetDirectoryName(Path.GetFullPath(m_caPfxFileName));
                Directory.CreateDirectory(dir);
                File.WriteAllBytes(m_caPfxFileName, caCert.Export(X509ContentType.Pfx, m_password));
            }
        }

        private static void AddCAExtensions(CertificateRequest req)
        {
            req.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
            req.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign | X509KeyUsageFlags.CrlSign | X509KeyUsageFlags.DigitalSignature, true));
            req.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(req.PublicKey, false));
        }

        /// <summary>
        /// Issues a certificate (2 years, at most until the CA expires) for hostName and the
        /// alternative names (DNS names or IP addresses) and writes it to outputFileName, or to
        /// "hostName.pfx" beside the CA file when null. The PFX password is pfxPassword, or the CA
        /// password when null. clientCertificate adds client authentication to the server use.
        /// Returns the PFX file name.
        /// </summary>
        public string MakeDeviceCertificate(string hostName, string pfxPassword, string[] alternativeNames, string outputFileName, bool clientCertificate)
        {
            if (!Exists)
                throw new FileNotFoundException("The certificate authority does not exist", m_caPfxFileName);

            string password = pfxPassword ?? m_password;
            string target = outputFileName ?? Path.Combine(Path.GetDirectoryName(Path.GetFullPath(m_caPfxFileName)), hostName + ".pfx");

            using (X509Certificate2 ca = new X509Certificate2(m_caPfxFileName, m_password, X509KeyStorageFlags.Exportable))
            {
                X509SignatureGenerator generator;
                RSA caRsa = ca.GetRSAPrivateKey();
                ECDsa caEc = caRsa == null ? ca.GetECDsaPrivateKey() : null;
                if (caRsa != null)
                    generator = X509SignatureGenerator.CreateForRSA(caRsa, RSASignaturePadding.Pkcs1);
                else if (caEc != null)
                    generator = X509SignatureGenerator.CreateForECDsa(caEc);
                else
                    throw new CryptographicException("The CA file holds no private key: " + m_caPfxFileName);

                AsymmetricAlgorithm key = CertificateGlobals.UseRSA ? (AsymmetricAlgorithm)RSA.Create(2048) : ECDsa.Create(ECCurve.NamedCurves.nistP256);
                try
                {
                    CertificateRequest req = key is RSA
                        ? new CertificateRequest("CN=" + hostName, (RSA)key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
                        : new CertificateRequest("CN=" + hostName, (ECDsa)key, HashAlgorithmName.SHA256);

                    req.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, false));
                    req.CertificateExtensions.Add(new X509KeyUsageExtension(key is RSA
                        ? X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.KeyEncipherment
                        : X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.KeyAgreement, true));
                    OidCollection usages = new OidCollection { new Oid(SERVER_AUTH_OID) };
                    if (clientCertificate)
                        usages.Add(new Oid(CLIENT_AUTH_OID));
                    req.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(usages, false));

                    SubjectAlternativeNameBuilder san = new SubjectAlternativeNameBuilder();
                    san.AddDnsName(hostName);
                    foreach (string alt in alternativeNames ?? new string[0])
                    {
                        IPAddress ip;
                        if (IPAddress.TryParse(alt, out ip))
                            san.AddIpAddress(ip);
                        else if (!string.Equals(alt, hostName, StringComparison.OrdinalIgnoreCase))
                            san.AddDnsName(alt);
                    }
                    req.CertificateExtensions.Add(san.Build());
                    req.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(req.PublicKey, false));

                    DateTimeOffset notBefore = DateTimeOffset.UtcNow.AddDays(-1);
                    DateTimeOffset notAfter = notBefore.AddYears(2);
                    if (notAfter > ca.NotAfter)
                        notAfter = ca.NotAfter;

                    byte[] serial = new byte[16];
                    using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                        rng.GetBytes(serial);
                    serial[0] &= 0x7F;

                    using (X509Certificate2 issued = req.Create(ca.SubjectName, generator, notBefore, notAfter, serial))
                    using (X509Certificate2 withKey = key is RSA ? issued.CopyWithPrivateKey((RSA)key) : issued.CopyWithPrivateKey((ECDsa)key))
                    using (X509Certificate2 caPublic = new X509Certificate2(ca.RawData))
                    {
                        X509Certificate2Collection chain = new X509Certificate2Collection { withKey, caPublic };
                        File.WriteAllBytes(target, chain.Export(X509ContentType.Pfx, password));
                    }
                }
                finally
                {
                    key.Dispose();
                    caRsa?.Dispose();
                    caEc?.Dispose();
                }
            }
            return target;
        }
    }
}
