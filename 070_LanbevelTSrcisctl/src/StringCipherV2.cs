using System.Security.Cryptography;
using System.Text;
using Lanbevel.Utils.Security.Cryptography;

namespace Lanbevel.TS.rcis_ctl
{
    /// <summary>
    /// Encrypts the credentials of the settings with a pass phrase: the phrase's SHA-256 hash is the
    /// key of the library's string encryption (Rijndael, hex text).
    /// </summary>
    public static class StringCipherV2
    {
        public static string Encrypt(string plainText, string passPhrase)
        {
            return StringEncryption.Encrypt(plainText ?? string.Empty, Key(passPhrase));
        }

        public static string Decrypt(string cipherText, string passPhrase)
        {
            return StringEncryption.Decrypt(cipherText ?? string.Empty, Key(passPhrase));
        }

        private static byte[] Key(string passPhrase)
        {
            using (var sha256 = SHA256.Create())
            {
                return sha256.ComputeHash(Encoding.UTF8.GetBytes(passPhrase));
            }
        }
    }
}
