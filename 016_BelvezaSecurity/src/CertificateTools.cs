/*
 * Small certificate helpers: a self-signed RSA certificate with its private key for a DNS name
 * (for example the client certificate of an app registration) and the PEM export of a
 * certificate.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Belveza.Security
{
    public static class CertificateTools
    {
        /// <summary>
        /// Subject and DNS name are dnsName; valid from today plus validFromDays for validDays
        /// days. The result holds its private key and can be exported as PFX.
        /// </summary>
        public static X509Certificate2 CreateSelfSignedCertificate(string dnsName, int validFromDays, int validDays)
        {
            using (RSA rsa = RSA.Create(2048))
            {
                CertificateRequest req = new CertificateRequest("CN=" + dnsName, rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                req.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, false));
                req.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.KeyEncipherment, true));
                req.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.2"), new Oid("1.3.6.1.5.5.7.3.1") }, false));
                SubjectAlternativeNameBuilder san = new SubjectAlternativeNameBuilder();
                san.AddDnsName(dnsName);
                req.CertificateExtensions.Add(san.Build());
                req.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(req.PublicKey, false));

                DateTimeOffset notBefore = DateTimeOffset.UtcNow.Date.AddDays(validFromDays);
                using (X509Certificate2 cert = req.CreateSelfSigned(notBefore, notBefore.AddDays(validDays)))
                {
                    // re-import so that the key is persisted and exportable on every platform
                    return new X509Certificate2(cert.Export(X509ContentType.Pfx), (string)null, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
                }
            }
        }

        public static void ExportToPEM(X509Certificate2 certificate, string fileName)
        {
            File.WriteAllText(fileName, ToPEM("CERTIFICATE", certificate.RawData), Encoding.ASCII);
        }

        private static string ToPEM(string label, byte[] data)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("-----BEGIN ").Append(label).Append("-----\n");
            string b64 = Convert.ToBase64String(data);
            for (int i = 0; i < b64.Length; i += 64)
                sb.Append(b64, i, Math.Min(64, b64.Length - i)).Append('\n');
            sb.Append("-----END ").Append(label).Append("-----\n");
            return sb.ToString();
        }
    }
}
