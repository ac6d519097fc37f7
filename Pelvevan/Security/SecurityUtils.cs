using System;
using System.Security.Cryptography;
using System.Text;

namespace Pelvevan.Security
{
    /// <summary>
    /// Key derivation for the values the platform stores encrypted (e.g. a solution's connection
    /// strings): the key is derived from a seed (the solution ID) and a key version.
    /// </summary>
    public static class SecurityUtils
    {
        public const int KeySize = 32;
        private const int Iterations = 10000;

        /// <summary>
        /// Derives a 256-bit key from the seed with PBKDF2 (SHA-256); the version selects the
        /// salt, so keys of different versions differ for the same seed.
        /// </summary>
        public static byte[] GenerateKey(string seed, int version)
        {
            if (string.IsNullOrEmpty(seed)) throw new ArgumentException("A key needs a seed.", nameof(seed));
            var salt = SHA256.HashData(Encoding.UTF8.GetBytes("Pelvevan.Security.Key.v" + version));
            return Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(seed), salt, Iterations, HashAlgorithmName.SHA256, KeySize);
        }
    }
}
