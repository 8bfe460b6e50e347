namespace Lanbevel.Utils.Security.Cryptography
{
    /// <summary>
    /// StringEncryption in the extension form SftpSettings calls it in.
    /// </summary>
    public static class StringEncryptionExtensions
    {
        public static string Encrypt(this string text)
        {
            return StringEncryption.Encrypt(text);
        }

        public static string Decrypt(this string text)
        {
            return StringEncryption.Decrypt(text);
        }
    }
}
