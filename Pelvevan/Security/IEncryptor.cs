namespace Pelvevan.Security
{
    /// <summary>Encrypts text with a key; the result is read back by an <see cref="IDecryptor"/> with the same key.</summary>
    public interface IEncryptor
    {
        string Encrypt(string plainText);
    }
}
