/*
 * Small certificate helpers: a self-signed RSA certificate with its private key for a DNS name
 * (for example the client certificate of an app registration) and the PEM export of a
 * certificate.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Belveza.Security.Certificates;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.X509;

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
            AsymmetricCipherKeyPair key = CertificateBuilder.CreateRsaKey(2048);
            X509Name subject = new X509Name("CN=" + dnsName);
            DateTime notBefore = DateTime.UtcNow.Date.AddDays(validFromDays);
            X509V3CertificateGenerator generator = CertificateBuilder.Start(subject, subject, key.Public, notBefore, notBefore.AddDays(validDays));
            generator.AddExtension(X509Extensions.BasicConstraints, false, new BasicConstraints(false));
            generator.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(KeyUsage.DigitalSignature | KeyUsage.KeyEncipherment));
            generator.AddExtension(X509Extensions.ExtendedKeyUsage, false, new ExtendedKeyUsage(KeyPurposeID.id_kp_clientAuth, KeyPurposeID.id_kp_serverAuth));
            generator.AddExtension(X509Extensions.SubjectAlternativeName, false, new GeneralNames(new GeneralName(GeneralName.DnsName, dnsName)));
            Org.BouncyCastle.X509.X509Certificate certificate = CertificateBuilder.Sign(generator, key.Private, "SHA256");

            // through a PFX so that the key is persisted and exportable on every platform
            string transferPassword = Guid.NewGuid().ToString("N");
            return new X509Certificate2(CertificateBuilder.ExportPfx(key.Private, new[] { certificate }, transferPassword), transferPassword, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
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
