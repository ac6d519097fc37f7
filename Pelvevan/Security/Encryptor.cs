using System;
using System.Security.Cryptography;
using System.Text;

namespace Pelvevan.Security
{
    /// <summary>
    /// AES-GCM encryption with a key from <see cref="SecurityUtils.GenerateKey"/>. Each call uses
    /// a fresh random nonce, so encrypting the same text twice gives different results.
    /// </summary>
    public class Encryptor : IEncryptor
    {
        private readonly byte[] key;

        public Encryptor(byte[] key)
        {
            EncryptedValue.CheckKey(key);
            this.key = (byte[])key.Clone();
        }

        /// <summary>Encrypts the text; null stays null.</summary>
        public string Encrypt(string plainText)
        {
            if (plainText == null) return null;
            var plain = Encoding.UTF8.GetBytes(plainText);
            var result = new byte[EncryptedValue.HeaderSize + plain.Length];
            result[0] = EncryptedValue.Format;
            var nonce = result.AsSpan(1, EncryptedValue.NonceSize);
            var tag = result.AsSpan(1 + EncryptedValue.NonceSize, EncryptedValue.TagSize);
            var cipher = result.AsSpan(EncryptedValue.HeaderSize);
            RandomNumberGenerator.Fill(nonce);
            using var aes = new AesGcm(key, EncryptedValue.TagSize);
            aes.Encrypt(nonce, plain, cipher, tag);
            return Convert.ToBase64String(result);
        }
    }
}
