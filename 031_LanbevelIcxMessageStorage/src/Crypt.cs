/*
 * Converts message text to and from its stored form for a given level. At Icx level the text
 * passes through unchanged. Every other level hands the text to RijndaelSimple with the level's
 * name and the same fixed arguments in both directions, so text decrypts only at the level it was
 * encrypted with.
 */
using System.Text;
using Lanbevel.Utils.Security.Cryptography;

namespace Lanbevel.IcxMessageStorage
{
    public static class Crypt
    {
        private const string Salt = "SALT_PLACEHOLDER";

        private static readonly string IV = Encoding.ASCII.GetString(
            new byte[]
                {
                    0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
                });

        public static string Encrypt(string text, LevelType level)
        {
            // Null or empty input yields an empty string before the level check, so even at Icx
            // level Encrypt never returns null.
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            if (level == LevelType.Icx)
            {
                return text;
            }

            return RijndaelSimple.Encrypt(text, level.ToString(), Salt, "SHA1", 2, IV, 256);
        }

        public static string Decrypt(string text, LevelType level)
        {
            if (level == LevelType.Icx)
            {
                return text;
            }

            // Decrypt has no empty-input shortcut, unlike Encrypt. Any failure while decrypting is
            // swallowed and yields an empty string.
            try
            {
                return RijndaelSimple.Decrypt(text, level.ToString(), Salt, "SHA1", 2, IV, 256);
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
