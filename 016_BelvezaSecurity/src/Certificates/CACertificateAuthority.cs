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
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.X509;

namespace Belveza.Security.Certificates
{
    public class CACertificateAuthority
    {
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

            X509Name subject = new X509Name(subjectName ?? "CN=" + m_name);
            DateTime notBefore = DateTime.UtcNow.AddDays(-1);
            AsymmetricCipherKeyPair key = CertificateGlobals.UseRSA ? CertificateBuilder.CreateRsaKey(4096) : CertificateBuilder.CreateEcKey("P-384");
            X509V3CertificateGenerator generator = CertificateBuilder.Start(subject, subject, key.Public, notBefore, notBefore.AddYears(20));
            generator.AddExtension(X509Extensions.BasicConstraints, true, new BasicConstraints(true));
            generator.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(KeyUsage.KeyCertSign | KeyUsage.CrlSign | KeyUsage.DigitalSignature));
            X509Certificate caCert = CertificateBuilder.Sign(generator, key.Private, CertificateGlobals.UseRSA ? "SHA256" : "SHA384");

            string dir = Path.GetDirectoryName(Path.GetFullPath(m_caPfxFileName));
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(m_caPfxFileName, CertificateBuilder.ExportPfx(key.Private, new[] { caCert }, m_password));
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

            X509Certificate ca;
            AsymmetricKeyParameter caKey = CertificateBuilder.ReadPfx(m_caPfxFileName, m_password, out ca);
            AsymmetricCipherKeyPair key = CertificateGlobals.UseRSA ? CertificateBuilder.CreateRsaKey(2048) : CertificateBuilder.CreateEcKey("P-256");
            DateTime notBefore = DateTime.UtcNow.AddDays(-1);
            DateTime notAfter = notBefore.AddYears(2);
            if (notAfter > ca.NotAfter)
                notAfter = ca.NotAfter;

            X509V3CertificateGenerator generator = CertificateBuilder.Start(ca.SubjectDN, new X509Name("CN=" + hostName), key.Public, notBefore, notAfter);
            generator.AddExtension(X509Extensions.BasicConstraints, false, new BasicConstraints(false));
            generator.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(CertificateGlobals.UseRSA
                ? KeyUsage.DigitalSignature | KeyUsage.KeyEncipherment
                : KeyUsage.DigitalSignature | KeyUsage.KeyAgreement));
            generator.AddExtension(X509Extensions.ExtendedKeyUsage, false, clientCertificate
                ? new ExtendedKeyUsage(KeyPurposeID.id_kp_serverAuth, KeyPurposeID.id_kp_clientAuth)
                : new ExtendedKeyUsage(KeyPurposeID.id_kp_serverAuth));

            var names = new System.Collections.Generic.List<GeneralName> { new GeneralName(GeneralName.DnsName, hostName) };
            foreach (string alt in alternativeNames ?? new string[0])
            {
                IPAddress ip;
                if (IPAddress.TryParse(alt, out ip))
                    names.Add(new GeneralName(GeneralName.IPAddress, alt));
                else if (!string.Equals(alt, hostName, StringComparison.OrdinalIgnoreCase))
                    names.Add(new GeneralName(GeneralName.DnsName, alt));
            }
            generator.AddExtension(X509Extensions.SubjectAlternativeName, false, new GeneralNames(names.ToArray()));

            X509Certificate issued = CertificateBuilder.Sign(generator, caKey, "SHA256");
            File.WriteAllBytes(target, CertificateBuilder.ExportPfx(key.Private, new[] { issued, ca }, password));
            return target;
        }
    }
}
