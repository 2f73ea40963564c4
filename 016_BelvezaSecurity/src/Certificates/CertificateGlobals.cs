/*
 * Settings shared by the certificate classes: UseRSA chooses RSA keys (true) or elliptic curve
 * keys (false) for the certificates of the own certificate authority.
 */
namespace Belveza.Security.Certificates
{
    public static class CertificateGlobals
    {
        public static bool UseRSA { get; set; } = true;
    }
}
