using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Lanbevel.Utils.ExtensionMethods
{
    /// <summary>
    /// Packs a (large) text for transport, e.g. the adapter settings sent over WCF: GZip of the
    /// UTF-8 bytes as Base64, and back.
    /// </summary>
    public static class StringZipExtensions
    {
        public static string Zip(this string text)
        {
            using (var output = new MemoryStream())
            {
                using (var zip = new GZipStream(output, CompressionMode.Compress))
                {
                    var bytes = Encoding.UTF8.GetBytes(text);
                    zip.Write(bytes, 0, bytes.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }

        public static string UnZip(this string zipped)
        {
            using (var zip = new GZipStream(new MemoryStream(Convert.FromBase64String(zipped)), CompressionMode.Decompress))
            using (var reader = new StreamReader(zip, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
