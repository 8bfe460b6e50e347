#region " Using "

#region " .Net"

using System;
using System.Security.Cryptography;
using System.IO;
using Lanbevel.Utils;
using Lanbevel.Utils.Functions;

#endregion

#region " Solution Defined"

#endregion

#region " Other"

#endregion

#region " Aliases "

#endregion
#endregion

namespace Lanbevel.Utils.Security.Cryptography
{
	/// <summary>
	/// Encrypts strings to a hex string without padding mode. Input is zero-filled to whole blocks,
	/// so decrypted text ends at the first zero byte.
	/// </summary>
	public sealed class StringEncryption : IDisposable
	{
		#region · Data Members ·
		/// <summary>
		/// Standard Rijndael Object to current <see cref="StringEncryption"/>.
		/// </summary>
		private static RijndaelLanbevel rijndaelDefault;

		private bool isDisposed;
		#endregion

		#region · Constructors ·

		/// <summary>
		/// Static Constructor for <see cref="StringEncryption"/> class, assigns <see cref="rijndaelDefault"/>.
		/// </summary>
		static StringEncryption()
		{
			// With PaddingMode.None the transform accepts only whole blocks; Encrypt adds zero
			// fill to meet that.
			rijndaelDefault = new RijndaelLanbevel(System.Security.Cryptography.PaddingMode.None);
		}
		#endregion

		#region · Methods (Static)·

		/// <summary>
		/// Returns an encrypted string using  <see cref="rijndaelDefault"/>.
		/// </summary>
		/// <param name="text">Text to encrypt.</param>
		/// <returns>Encrypted string.</returns>
		public static string Encrypt(string text)
		{
			return Encrypt(text, rijndaelDefault);
		}

		/// <summary>
		/// Returns an encrypted string using a custom key.
		/// </summary>
		/// <param name="text">Text to encrypt.</param>
		/// <param name="key">Custom byte key used to encrypt <paramref name="text"/>.</param>
		/// <returns>Encrypted string.</returns>
		public static string Encrypt(string text, byte[] key)
		{
			// A new instance is created per call with the caller's key. A key that is not 16, 24
			// or 32 bytes long throws here, before the try block.
			RijndaelLanbevel rijndael = new RijndaelLanbevel(PaddingMode.None, key);
			return Encrypt(text, rijndael);
		}

		/// <summary>
		/// Returns a decrypted string using  <see cref="rijndaelDefault"/>.
		/// </summary>
		/// <param name="text">Text to Decrypt.</param>
		/// <returns>Decrypted string.</returns>
		public static string Decrypt(string text)
		{
			return Decrypt(text, rijndaelDefault);
		}

		/// <summary>
		/// Returns a decrypted string using a custom key.
		/// </summary>
		/// <param name="text">Text to decrypt.</param>
		/// <param name="key">Custom byte key used to decrypt <paramref name="text"/>.</param>
		/// <returns>Decrypted string.</returns> 
		public static string Decrypt(string text, byte[] key)
		{
			RijndaelLanbevel rijndael = new RijndaelLanbevel(PaddingMode.None, key);
			return Decrypt(text, rijndael);
		}

		/// <summary>
		/// Encrypts a string using a <see cref="RijndaelLanbevel"/> object <paramref name="rijndael"/> and return the as a hex string.
		/// </summary>
		/// <param name="text">Text to encrypt.</param>
		/// <param name="rijndael"><see cref="RijndaelLanbevel"/> to encrypt <paramref name="text"/></param>
		/// <returns>Encrypted string.</returns>
		private static string Encrypt(string text, RijndaelLanbevel rijndael)
		{
			if (rijndael == null)
				return text;

			try
			{
				MemoryStream inMS = new MemoryStream();
				// StreamWriter writes UTF-8 without a byte order mark. The StreamReader used in
				// Decrypt reads UTF-8 by default, so the encodings match.
				StreamWriter sw = new StreamWriter(inMS);
				sw.Write(text);
				sw.Flush();

				MemoryStream outMS = new MemoryStream();
				ICryptoTransform encryptor = rijndael.CreateEncryptor();

				CryptoStream cs = new CryptoStream(outMS, encryptor, CryptoStreamMode.Write);

				// Example: "hello" is 5 bytes and gets 11 zero bytes, making 16. A 16-byte text
				// gets no fill, and empty text stays at 0 bytes.
				while (inMS.Length % rijndael.IVLength != 0)
					inMS.WriteByte(0);

				inMS.Position = 0;
				StreamReader sRead = new StreamReader(inMS);

				int data;
				while ((data = inMS.ReadByte()) != -1)
				{
					cs.WriteByte((byte)data);
				}
				// Flush rather than FlushFinalBlock is enough here: the input is whole blocks
				// without padding, so every block has already been transformed.
				cs.Flush();
				outMS.Position = 0;
				sRead.Close();
				byte[] result = new byte[outMS.Length];
				outMS.Read(result, 0, (int)outMS.Length);
				return Conversions.BytesToHexString(result);
			}
			catch (Exception) { throw; }
			return text;
		}

		/// <summary>
		/// Decrypts a string using a <see cref="RijndaelLanbevel"/> object <paramref name="rijndael"/> and return the text as a string.
		/// </summary>
		/// <param name="text">Text to decrypt.</param>
		/// <param name="rijndael"><see cref="RijndaelLanbevel"/> ot decrypt <paramref name="text"/></param>
		/// <returns>Decrypted string.</returns>
		private static string Decrypt(string text, RijndaelLanbevel rijndael)
		{
			if (rijndael == null)
				return text;
			// Any failure (invalid hex, wrong key, length not a whole number of blocks) returns
			// the input text unchanged instead of throwing.
			try
			{
				MemoryStream ms = new MemoryStream();
				byte[] inText = Conversions.HexStringToBytes(text);
				ms.Write(inText, 0, inText.Length);
				ms.Seek(0, SeekOrigin.Begin);

				ICryptoTransform decryptor = rijndael.CreateDecryptor();
				CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read);
				MemoryStream finalMS = new MemoryStream();

				// Reading stops at the first zero byte, which strips the zero fill. A text that
				// itself contains a NUL character is cut at that point. The loop is capped at the
				// ciphertext length.
				int data = cs.ReadByte();
				int i;
				for (i = 0; i < ms.Length; i++)
				{
					if (data == 0)
						break;
					finalMS.WriteByte((byte)data);
					data = cs.ReadByte();
				}
				finalMS.Flush();
				finalMS.Seek(0, SeekOrigin.Begin);

				cs.Close();
				StreamReader sr = new StreamReader(finalMS);
				string result = sr.ReadToEnd();
				finalMS.Close();
				sr.Close();
				return result;
			}
			catch (Exception) { }
			return text;
		}
		#endregion

		#region · IDisposable Members ·

		/// <summary>
		/// Disposing any instance replaces the shared default object for every caller, not just
		/// this instance.
		/// </summary>
		public void Dispose()
		{
			if (!isDisposed)
			{
				if (rijndaelDefault != null)
				{
					rijndaelDefault.Dispose();
					rijndaelDefault = new RijndaelLanbevel(System.Security.Cryptography.PaddingMode.None);
				}
			}

			isDisposed = true;
		}
		#endregion
	}
}
