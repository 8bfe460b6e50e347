using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;

namespace CSCrypto
{
	/// <summary>
	/// Encrypts the named elements of an XML document (the passwords in saved station lists) with
	/// W3C XML encryption (AES-256), and decrypts every encrypted element of a loaded document.
	/// </summary>
	public static class Program
	{
		private const string KeyName = "IPStationConfig";

		private static SymmetricAlgorithm CreateKey()
		{
			var aes = Aes.Create();
			using (var kdf = new Rfc2898DeriveBytes(KeyName, Encoding.ASCII.GetBytes("CSCrypto"), 1000))
			{
				aes.Key = kdf.GetBytes(32);
			}
			return aes;
		}

		public static void Encrypt(XmlDocument doc, string elementName)
		{
			using (var key = CreateKey())
			{
				foreach (var element in doc.GetElementsByTagName(elementName).OfType<XmlElement>().ToList())
				{
					var encryptedData = new EncryptedData
					{
						Type = EncryptedXml.XmlEncElementUrl,
						EncryptionMethod = new EncryptionMethod(EncryptedXml.XmlEncAES256Url)
					};
					encryptedData.KeyInfo.AddClause(new KeyInfoName(KeyName));
					encryptedData.CipherData.CipherValue = new EncryptedXml().EncryptData(element, key, false);
					EncryptedXml.ReplaceElement(element, encryptedData, false);
				}
			}
		}

		public static void Decrypt(XmlDocument doc)
		{
			using (var key = CreateKey())
			{
				var exml = new EncryptedXml(doc);
				exml.AddKeyNameMapping(KeyName, key);
				exml.DecryptDocument();
			}
		}
	}
}
