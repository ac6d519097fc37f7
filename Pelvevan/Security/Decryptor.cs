using System;
using System.Security.Cryptography;
using System.Text;

namespace Pelvevan.Security
{
    /// <summary>
    /// Reads values written by <see cref="Encryptor"/> with the same key.
    /// </summary>
    public class Decryptor : IDecryptor
    {
        private readonly byte[] key;

        public Decryptor(byte[] key)
        {
            EncryptedValue.CheckKey(key);
            this.key = (byte[])key.Clone();
        }

        /// <summary>
        /// Decrypts the value. A value that is not in the encrypted layout (for instance a
        /// connection string stored in plain text) is returned as it is. A value in the layout
        /// that does not authenticate with this key throws a <see cref="CryptographicException"/>.
        /// </summary>
        public string Decrypt(string encryptedText)
        {
            if (string.IsNullOrEmpty(encryptedText)) return encryptedText;
            var data = new byte[encryptedText.Length];
            if (!Convert.TryFromBase64String(encryptedText, data, out var length)
                || length < EncryptedValue.HeaderSize
                || data[0] != EncryptedValue.Format)
            {
                return encryptedText;
            }
            var span = data.AsSpan(0, length);
            var nonce = span.Slice(1, EncryptedValue.NonceSize);
            var tag = span.Slice(1 + EncryptedValue.NonceSize, EncryptedValue.TagSize);
            var cipher = span.Slice(EncryptedValue.HeaderSize);
            var plain = new byte[cipher.Length];
            using var aes = new AesGcm(key, EncryptedValue.TagSize);
            aes.Decrypt(nonce, cipher, tag, plain);
            return Encoding.UTF8.GetString(plain);
        }
    }
}
