/*
 * The certificate work of CACertificateAuthority and CertificateTools, done with BouncyCastle so
 * that it runs on every runtime (Mono has no CertificateRequest): key pairs, X.509 v3
 * certificates and password protected PKCS#12 (PFX) files with 3DES, which .NET, Mono and Java
 * read alike.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace Belveza.Security.Certificates
{
    internal static class CertificateBuilder
    {
        private static readonly SecureRandom s_random = new SecureRandom();

        public static AsymmetricCipherKeyPair CreateRsaKey(int bits)
        {
            RsaKeyPairGenerator generator = new RsaKeyPairGenerator();
            generator.Init(new RsaKeyGenerationParameters(BigInteger.ValueOf(65537), s_random, bits, 100));
            return generator.GenerateKeyPair();
        }

        public static AsymmetricCipherKeyPair CreateEcKey(string curveName)
        {
            ECKeyPairGenerator generator = new ECKeyPairGenerator();
            generator.Init(new ECKeyGenerationParameters(ECNamedCurveTable.GetOid(curveName), s_random));
            return generator.GenerateKeyPair();
        }

        /// <summary>A generator for a certificate of subject and public key, issued by issuer, with a random serial number and the subject key identifier.</summary>
        public static X509V3CertificateGenerator Start(X509Name issuer, X509Name subject, AsymmetricKeyParameter publicKey, DateTime notBefore, DateTime notAfter)
        {
            X509V3CertificateGenerator generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(new BigInteger(127, s_random).SetBit(126));
            generator.SetIssuerDN(issuer);
            generator.SetSubjectDN(subject);
            generator.SetNotBefore(notBefore);
            generator.SetNotAfter(notAfter);
            generator.SetPublicKey(publicKey);
            generator.AddExtension(X509Extensions.SubjectKeyIdentifier, false, SubjectKeyIdentifier.CreateSha1KeyIdentifier(SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(publicKey)));
            return generator;
        }

        /// <summary>Signs with the issuer's key: RSA PKCS#1 or ECDSA with the hash named ("SHA256", "SHA384").</summary>
        public static X509Certificate Sign(X509V3CertificateGenerator generator, AsymmetricKeyParameter issuerKey, string hash)
        {
            string algorithm = hash + (issuerKey is RsaKeyParameters ? "WITHRSA" : "WITHECDSA");
            return generator.Generate(new Asn1SignatureFactory(algorithm, issuerKey, s_random));
        }

        /// <summary>A PFX holding the key with its certificate chain (the key's certificate first).</summary>
        public static byte[] ExportPfx(AsymmetricKeyParameter privateKey, X509Certificate[] chain, string password)
        {
            Pkcs12Store store = new Pkcs12StoreBuilder()
                .SetKeyAlgorithm(PkcsObjectIdentifiers.PbeWithShaAnd3KeyTripleDesCbc)
                .SetCertAlgorithm(PkcsObjectIdentifiers.PbeWithShaAnd3KeyTripleDesCbc)
                .SetUseDerEncoding(true)
                .Build();
            string alias = chain[0].SubjectDN.GetValueList(X509Name.CN).FirstOrDefault() ?? "1";
            store.SetKeyEntry(alias, new AsymmetricKeyEntry(privateKey), chain.Select(x => new X509CertificateEntry(x)).ToArray());
            using (MemoryStream stream = new MemoryStream())
            {
                store.Save(stream, (password ?? string.Empty).ToCharArray(), s_random);
                return stream.ToArray();
            }
        }

        /// <summary>Reads the first key of a PFX file and its certificate.</summary>
        public static AsymmetricKeyParameter ReadPfx(string fileName, string password, out X509Certificate certificate)
        {
            Pkcs12Store store = new Pkcs12StoreBuilder().Build();
            using (FileStream stream = File.OpenRead(fileName))
                store.Load(stream, (password ?? string.Empty).ToCharArray());
            string alias = store.Aliases.FirstOrDefault(store.IsKeyEntry);
            if (alias == null)
                throw new CryptographicException("The CA file holds no private key: " + fileName);
            certificate = store.GetCertificate(alias).Certificate;
            return store.GetKey(alias).Key;
        }
    }
}
