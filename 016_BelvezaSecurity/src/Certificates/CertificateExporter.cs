/*
 * Fetches the certificate that a TLS server presents: an https:// or ldaps:// URL (default ports
 * 443 and 636) is opened, the TLS handshake is made and the server certificate is kept.
 * acceptInvalidCertificates lets the handshake pass certificates that this machine does not trust,
 * which is the usual case when the certificate is fetched to be imported into a trust store.
 */
using System;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;

namespace Belveza.Security.Certificates
{
    public class CertificateExporter : IDisposable
    {
        private const int CONNECT_TIMEOUT_MS = 15000;

        private readonly Uri m_uri;
        private readonly bool m_acceptInvalidCertificates;
        private TcpClient m_client;

        public CertificateExporter(string url, bool acceptInvalidCertificates)
        {
            m_uri = new Uri(url);
            if (m_uri.Scheme != "https" && m_uri.Scheme != "ldaps")
                throw new NotSupportedException("Only https:// and ldaps:// URLs are supported: " + url);
            m_acceptInvalidCertificates = acceptInvalidCertificates;
        }

        private int Port
        {
            get { return m_uri.IsDefaultPort || m_uri.Port < 0 ? (m_uri.Scheme == "ldaps" ? 636 : 443) : m_uri.Port; }
        }

        /// <summary>
        /// The server certificate, or null when none is presented or the connection fails and
        /// throwOnError is false.
        /// </summary>
        public X509Certificate2 GetCertificate(bool throwOnError)
        {
            try
            {
                m_client?.Dispose();
                m_client = new TcpClient();
                if (!m_client.ConnectAsync(m_uri.Host, Port).Wait(CONNECT_TIMEOUT_MS))
                    throw new TimeoutException("Connection to " + m_uri.Host + ":" + Port + " timed out");

                X509Certificate2 received = null;
                RemoteCertificateValidationCallback validate = (sender, cert, chain, errors) =>
                {
                    if (cert != null)
                        received = new X509Certificate2(cert);
                    return m_acceptInvalidCertificates || errors == SslPolicyErrors.None;
                };

                using (SslStream ssl = new SslStream(m_client.GetStream(), false, validate))
                {
                    ssl.ReadTimeout = CONNECT_TIMEOUT_MS;
                    ssl.WriteTimeout = CONNECT_TIMEOUT_MS;
                    ssl.AuthenticateAsClient(m_uri.Host);
                }
                return received;
            }
            catch (Exception)
            {
                if (throwOnError)
                    throw;
                return null;
            }
        }

        /// <summary>
        /// A file name for the certificate, made of host and port, e.g. "ldap.example.org_636.pem".
        /// </summary>
        public string GetExportFileName()
        {
            string name = m_uri.Host + "_" + Port + ".pem";
            foreach (char c in Path.GetInvalidFileNameChars())
                name = name.Replace(c, '_');
            return name;
        }

        public void Dispose()
        {
            m_client?.Dispose();
            m_client = null;
        }
    }
}
