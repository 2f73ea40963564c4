/*
 * A licence file: the first line is the marker "BELVEZA-LICENSE-CONTAINER/1", the second line is
 * Base64 of the plain certificate XML (readable by anyone, it shows the options), the third line
 * is Base64 of the protected copy: a 16-byte salt, a 16-byte IV and the AES-256-CBC encryption of
 * the same certificate XML with a key made by PBKDF2-SHA256 (100000 rounds) from the password.
 * The password is the licensee's name, so a licence opens only for its customer.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace Belveza.Security.LicenseManagement
{
    public class LicenseCertificateContainer
    {
        private const string HEADER = "BELVEZA-LICENSE-CONTAINER/1";
        private const int KDF_ROUNDS = 100000;

        private LicenseCertificate m_plainVersion;
        private byte[] m_protected;

        private LicenseCertificateContainer()
        {
        }

        public LicenseCertificate PlainVersion
        {
            get { return m_plainVersion; }
        }

        public static bool IsContainerFile(string fileName)
        {
            using (StreamReader reader = new StreamReader(fileName, Encoding.ASCII))
                return string.Equals((reader.ReadLine() ?? string.Empty).Trim(), HEADER, StringComparison.Ordinal);
        }

        public static LicenseCertificateContainer FromFile(string fileName)
        {
            string[] lines = File.ReadAllLines(fileName, Encoding.ASCII).Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
            if (lines.Length < 3 || lines[0] != HEADER)
                throw new InvalidDataException("No license container file: " + fileName);

            LicenseCertificateContainer c = new LicenseCertificateContainer();
            c.m_plainVersion = LicenseCertificate.FromXml(Encoding.UTF8.GetString(Convert.FromBase64String(lines[1])));
            c.m_protected = Convert.FromBase64String(lines[2]);
            if (c.m_protected.Length < 48)
                throw new InvalidDataException("Damaged license container file: " + fileName);
            return c;
        }

        /// <summary>
        /// True when the password opens the protected certificate, both certificates are signed
        /// by the licence issuer and they hold the same options.
        /// </summary>
        public bool CheckPassword(string password)
        {
            try
            {
                LicenseCertificate opened = Open(password);
                return opened.Verify(false) && m_plainVersion.Verify(false)
                    && opened.SignedData.SequenceEqual(m_plainVersion.SignedData);
            }
            catch (CryptographicException)
            {
                return false;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (XmlException)
            {
                return false;
            }
        }

        internal LicenseCertificate Open(string password)
        {
            byte[] salt = new byte[16];
            byte[] iv = new byte[16];
            Buffer.BlockCopy(m_protected, 0, salt, 0, 16);
            Buffer.BlockCopy(m_protected, 16, iv, 0, 16);

            using (Rfc2898DeriveBytes kdf = new Rfc2898DeriveBytes(password ?? string.Empty, salt, KDF_ROUNDS, HashAlgorithmName.SHA256))
            using (Aes aes = Aes.Create())
            {
                aes.Key = kdf.GetBytes(32);
                aes.IV = iv;
                using (ICryptoTransform dec = aes.CreateDecryptor())
                {
                    byte[] xml = dec.TransformFinalBlock(m_protected, 32, m_protected.Length - 32);
                    return LicenseCertificate.FromXml(Encoding.UTF8.GetString(xml));
                }
            }
        }
    }
}
