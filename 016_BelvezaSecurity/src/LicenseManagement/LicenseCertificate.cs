/*
 * A licence certificate: a list of options signed by the licence issuer. The XML form is
 *   <LicenseCertificate>
 *     <Options><Option ProductName="..." Name="..." Value="..." /></Options>
 *     <IssuerKey Modulus="base64" Exponent="base64" />
 *     <Signature>base64</Signature>
 *   </LicenseCertificate>
 * The signature is RSA PKCS#1 v1.5 with SHA-256 over the UTF-8 text of the options, one line
 * "ProductName TAB Name TAB Value LF" each, in file order. Verify accepts only the issuer whose
 * public key (modulus bytes followed by exponent bytes) has the SHA-256 ISSUER_KEY_SHA256; the
 * issuer's private key is not part of this code, so no one else can make a certificate that
 * passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace Belveza.Security.LicenseManagement
{
    public class LicenseCertificate
    {
        private const string ISSUER_KEY_SHA256 = "7c4068b245cb47f4db3ed987728af055fcf779f3317fee991ad5da96ea2e5324";

        private readonly List<LicenseOption> m_options = new List<LicenseOption>();
        private byte[] m_issuerModulus;
        private byte[] m_issuerExponent;
        private byte[] m_signature;

        private LicenseCertificate()
        {
        }

        public List<LicenseOption> Options
        {
            get { return m_options; }
        }

        /// <summary>
        /// Opens the password protected certificate of a licence container file. A wrong password
        /// or another file throws; the certificate is not verified yet (see Verify).
        /// </summary>
        public static LicenseCertificate Load(string fileName, string password)
        {
            return LicenseCertificateContainer.FromFile(fileName).Open(password);
        }

        internal static LicenseCertificate FromXml(string xml)
        {
            XElement root = XDocument.Parse(xml).Root;
            if (root == null || root.Name != "LicenseCertificate")
                throw new FormatException("No license certificate");

            LicenseCertificate cert = new LicenseCertificate();
            XElement options = root.Element("Options");
            if (options != null)
            {
                foreach (XElement o in options.Elements("Option"))
                {
                    cert.m_options.Add(new LicenseOption
                    {
                        ProductName = (string)o.Attribute("ProductName"),
                        Name = (string)o.Attribute("Name"),
                        Value = (string)o.Attribute("Value")
                    });
                }
            }

            XElement key = root.Element("IssuerKey");
            if (key != null)
            {
                cert.m_issuerModulus = Convert.FromBase64String((string)key.Attribute("Modulus") ?? string.Empty);
                cert.m_issuerExponent = Convert.FromBase64String((string)key.Attribute("Exponent") ?? string.Empty);
            }
            XElement sig = root.Element("Signature");
            if (sig != null)
                cert.m_signature = Convert.FromBase64String(sig.Value.Trim());
            return cert;
        }

        internal byte[] SignedData
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (LicenseOption o in m_options)
                    sb.Append(o.ProductName).Append('\t').Append(o.Name).Append('\t').Append(o.Value).Append('\n');
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }

        /// <summary>
        /// True when the certificate is signed by the licence issuer. Otherwise false, or a
        /// CryptographicException with the reason when throwOnError is set.
        /// </summary>
        public bool Verify(bool throwOnError)
        {
            string error = null;
            if (m_signature == null || m_signature.Length == 0 || m_issuerModulus == null || m_issuerModulus.Length == 0)
            {
                error = "the certificate is not signed";
            }
            else if (!IsLicenseIssuer(m_issuerModulus, m_issuerExponent))
            {
                error = "the certificate is not issued by the license issuer";
            }
            else
            {
                using (RSA rsa = RSA.Create())
                {
                    rsa.ImportParameters(new RSAParameters { Modulus = m_issuerModulus, Exponent = m_issuerExponent });
                    if (!rsa.VerifyData(SignedData, m_signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))
                        error = "the signature of the certificate is invalid";
                }
            }

            if (error == null)
                return true;
            if (throwOnError)
                throw new CryptographicException("License verification failed: " + error);
            return false;
        }

        private static bool IsLicenseIssuer(byte[] modulus, byte[] exponent)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(modulus.Concat(exponent ?? new byte[0]).ToArray());
                string hex = BitConverter.ToString(hash).Replace("-", string.Empty);
                return string.Equals(hex, ISSUER_KEY_SHA256, StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
