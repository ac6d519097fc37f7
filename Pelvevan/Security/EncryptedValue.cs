using System;

namespace Pelvevan.Security
{
    /// <summary>
    /// Layout of an encrypted value: base64 of a format byte, the 12-byte nonce, the 16-byte
    /// AES-GCM tag and the ciphertext.
    /// </summary>
    internal static class EncryptedValue
    {
        internal const byte Format = 1;
        internal const int NonceSize = 12;
        internal const int TagSize = 16;
        internal const int HeaderSize = 1 + NonceSize + TagSize;

        internal static void CheckKey(byte[] key)
        {
            if (key == null || (key.Length != 16 && key.Length != 24 && key.Length != 32))
            {
                throw new ArgumentException("The key must be 128, 192 or 256 bits long.", nameof(key));
            }
        }
    }
}
