using System.IO;
using System.Security.Cryptography;
using DorsaTro.Common.Utils;

namespace DorsaTro.Common.IO
{
    /// <summary>
    /// Password based AES encryption of byte arrays and files, optionally GZip-compressing the data
    /// before it is encrypted.
    /// </summary>
    public static class Encryption
    {
        /// <summary>
        /// The password used for the program's own encrypted files (engine and wrapped assemblies,
        /// encrypted XML).
        /// </summary>
        public const string EncryptionKey = "<ENCRYPTION_KEY>";

        /// <summary>
        /// Fixed salt for deriving the key and IV from the password, so equal passwords give equal
        /// keys.
        /// </summary>
        private static readonly byte[] Salt = { 0x44, 0x6F, 0x72, 0x73, 0x61, 0x54, 0x72, 0x6F };

        private const int Iterations = 1000;

        /// <summary>
        /// Encrypts data with a password; with compressed set the data is GZip-compressed first.
        /// </summary>
        public static byte[] Encrypt(this byte[] data, string password, bool compressed)
        {
            if (compressed)
            {
                data = Compression.Compress(data);
            }

            using (Aes aes = CreateAes(password))
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                return encryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }

        /// <summary>
        /// Reverses Encrypt; compressed must be given as it was when encrypting. A wrong password
        /// throws CryptographicException.
        /// </summary>
        public static byte[] Decrypt(this byte[] data, string password, bool compressed)
        {
            byte[] result;
            using (Aes aes = CreateAes(password))
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                result = decryptor.TransformFinalBlock(data, 0, data.Length);
            }

            return compressed ? Compression.UnCompress(result) : result;
        }

        /// <summary>
        /// Reads a whole file and decrypts it.
        /// </summary>
        public static byte[] DecryptFile(string fileName, string password, bool compressed)
        {
            return Decrypt(File.ReadAllBytes(fileName), password, compressed);
        }

        private static Aes CreateAes(string password)
        {
            Aes aes = Aes.Create();
            using (Rfc2898DeriveBytes keyBytes = new Rfc2898DeriveBytes(password, Salt, Iterations))
            {
                aes.Key = keyBytes.GetBytes(32);
                aes.IV = keyBytes.GetBytes(16);
            }
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            return aes;
        }
    }
}
