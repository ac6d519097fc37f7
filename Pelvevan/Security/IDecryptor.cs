namespace Pelvevan.Security
{
    /// <summary>Decrypts text that an <see cref="IEncryptor"/> with the same key produced.</summary>
    public interface IDecryptor
    {
        string Decrypt(string encryptedText);
    }
}
