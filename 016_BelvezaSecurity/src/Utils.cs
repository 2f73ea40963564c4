/*
 * Password helpers of the connection profiles. An encrypted password is the marker "{AES}"
 * followed by Base64 of a random 16-byte IV and the AES-256-CBC cipher text of the UTF-8
 * password. The key is derived in code (PBKDF2-SHA256 of a fixed phrase and salt), so every
 * installation of the module reads the profiles of every other one: this keeps passwords out of
 * plain sight in profile files, it is no protection against someone who has this library.
 */
using System;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace Belveza.Security
{
    public static class Utils
    {
        private const string ENCRYPTED_PREFIX = "{AES}";
        private const string KEY_PHRASE = "Belveza.Security.Utils/profile-passwords";
        private static readonly byte[] KEY_SALT = Encoding.UTF8.GetBytes("Belveza.Security.Utils.Salt.v1");
        private static readonly Lazy<byte[]> s_key = new Lazy<byte[]>(() =>
        {
            using (var kdf = new Rfc2898DeriveBytes(KEY_PHRASE, KEY_SALT, 10000, HashAlgorithmName.SHA256))
                return kdf.GetBytes(32);
        });

        public static string EncryptPassword(string password)
        {
            if (password == null)
                return null;

            using (Aes aes = Aes.Create())
            {
                aes.Key = s_key.Value;
                aes.GenerateIV();
                using (ICryptoTransform enc = aes.CreateEncryptor())
                {
                    byte[] plain = Encoding.UTF8.GetBytes(password);
                    byte[] cipher = enc.TransformFinalBlock(plain, 0, plain.Length);
                    byte[] all = new byte[aes.IV.Length + cipher.Length];
                    Buffer.BlockCopy(aes.IV, 0, all, 0, aes.IV.Length);
                    Buffer.BlockCopy(cipher, 0, all, aes.IV.Length, cipher.Length);
                    return ENCRYPTED_PREFIX + Convert.ToBase64String(all);
                }
            }
        }

        /// <summary>
        /// Throws a FormatException for a value that is not encrypted and a
        /// CryptographicException for one that was not made by EncryptPassword.
        /// </summary>
        public static string DecryptPassword(string encryptedPassword)
        {
            if (!IsEncrypted(encryptedPassword))
                throw new FormatException("The password is not encrypted");

            byte[] all = Convert.FromBase64String(encryptedPassword.Substring(ENCRYPTED_PREFIX.Length));
            using (Aes aes = Aes.Create())
            {
                byte[] iv = new byte[16];
                Buffer.BlockCopy(all, 0, iv, 0, iv.Length);
                aes.Key = s_key.Value;
                aes.IV = iv;
                using (ICryptoTransform dec = aes.CreateDecryptor())
                {
                    byte[] plain = dec.TransformFinalBlock(all, iv.Length, all.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        /// <summary>
        /// True for the marker followed by Base64 of an IV and at least one cipher block.
        /// </summary>
        public static bool IsEncrypted(string password)
        {
            if (string.IsNullOrEmpty(password) || !password.StartsWith(ENCRYPTED_PREFIX, StringComparison.Ordinal))
                return false;
            try
            {
                byte[] all = Convert.FromBase64String(password.Substring(ENCRYPTED_PREFIX.Length));
                return all.Length >= 32 && all.Length % 16 == 0;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        /// <summary>
        /// Opens the file for writing without changing it. False when the account is refused.
        /// </summary>
        public static bool HasWritePermission(string fileName)
        {
            try
            {
                using (new FileStream(fileName, FileMode.Open, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete))
                    return true;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (SecurityException)
            {
                return false;
            }
        }
    }
}
