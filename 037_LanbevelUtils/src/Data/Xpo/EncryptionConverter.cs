using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using DevExpress.Xpo.Metadata;

namespace Lanbevel.Utils.Data.Xpo
{
    /// <summary>
    /// Stores a string member encrypted (AES, a random IV in front, Base64), and decrypts it on
    /// reading. The key is this library's own (the original key is not in the repository), so
    /// stores written by another build do not decrypt. A password of up to 47 bytes (UTF-8) fits
    /// the 100 characters of a password column.
    /// </summary>
    public class EncryptionConverter : ValueConverter
    {
        private const string KeyName = "Lanbevel.Utils.Data.Xpo.EncryptionConverter";

        public override Type StorageType => typeof(string);

        public override object ConvertToStorageType(object value)
        {
            if (value == null)
            {
                return null;
            }

            using (var aes = CreateAlgorithm())
            using (var stream = new MemoryStream())
            {
                aes.GenerateIV();
                stream.Write(aes.IV, 0, aes.IV.Length);
                using (var crypto = new CryptoStream(stream, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    var plain = Encoding.UTF8.GetBytes((string)value);
                    crypto.Write(plain, 0, plain.Length);
                }

                return Convert.ToBase64String(stream.ToArray());
            }
        }

        public override object ConvertFromStorageType(object value)
        {
            if (value == null)
            {
                return null;
            }

            var stored = Convert.FromBase64String((string)value);
            using (var aes = CreateAlgorithm())
            {
                var iv = new byte[aes.BlockSize / 8];
                Array.Copy(stored, iv, iv.Length);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                {
                    var plain = decryptor.TransformFinalBlock(stored, iv.Length, stored.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        private static Aes CreateAlgorithm()
        {
            var aes = Aes.Create();
            using (var kdf = new Rfc2898DeriveBytes(KeyName, Encoding.ASCII.GetBytes("EncryptionConverter"), 1000))
            {
                aes.Key = kdf.GetBytes(32);
            }

            return aes;
        }
    }
}
