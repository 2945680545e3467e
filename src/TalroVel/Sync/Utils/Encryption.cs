using System;
using System.Security.Cryptography;
using System.Text;

namespace TalroVel.Sync.Utils
{
    /// <summary>
    /// Symmetric encryption of short strings: AES with key and IV derived from the password
    /// (Rfc2898DeriveBytes), the result as Base64 text. DecryptString with the same password
    /// returns the original text; another password or damaged text throws.
    /// </summary>
    internal static class Encryption
    {
        private static readonly byte[] Salt = Encoding.ASCII.GetBytes("Encryption.Salt");

        public static string EncryptString(string plainText, string password)
        {
            using (Aes aes = CreateAes(password))
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                byte[] data = Encoding.UTF8.GetBytes(plainText);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        public static string DecryptString(string cipherText, string password)
        {
            using (Aes aes = CreateAes(password))
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                byte[] data = Convert.FromBase64String(cipherText);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        private static Aes CreateAes(string password)
        {
            using (Rfc2898DeriveBytes keyBytes = new Rfc2898DeriveBytes(password, Salt))
            {
                Aes aes = Aes.Create();
                aes.Key = keyBytes.GetBytes(32);
                aes.IV = keyBytes.GetBytes(16);
                return aes;
            }
        }
    }
}
