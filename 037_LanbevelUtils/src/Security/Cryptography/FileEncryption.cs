#region " Using "

#region " .Net"

using System;
using System.IO;
using System.Security.Cryptography;
using Lanbevel.Utils;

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
	/// Encrypts and decrypts whole files or streams with one static RijndaelLanbevel using PKCS7
	/// padding. Data from Encrypt is only readable by Decrypt using the same settings.
	/// </summary>
	public sealed class FileEncryption : IDisposable
	{
		#region · Data Members ·

		/// <summary>
		/// Standard Rijndael Object to current <see cref="FileEncryption"/>.
		/// </summary>
		private static RijndaelLanbevel rijndael;

		private bool isDisposed;

		#endregion

		#region · Constructors ·

		/// <summary>
		/// Static Constructor for <see cref="FileEncryption"/> class, assigns <see cref="rijndael"/>.
		/// </summary>
		static FileEncryption()
		{
			// PKCS7 lets input of any length be encrypted. The decryptor removes the padding
			// again, so both directions must use the same mode.
			rijndael = new RijndaelLanbevel(PaddingMode.PKCS7);
		}
		#endregion

		#region · (Static) Methods ·

		/// <summary>
		/// Encrypts a file with a standard rijndael object <see cref="rijndael"/> and saves as specified at <paramref name="fileNameEncrypted"/>.
		/// </summary>
		/// <param name="fileName">Path and name to the file to encrypt.</param>
		/// <param name="fileNameEncrypted">Path and file name where to save the encrypted version.</param>
		public static void Encrypt(string fileName, string fileNameEncrypted)
		{
			// The whole ciphertext is built in memory before the target file is created, so a
			// failed read never leaves a partial output file.
			MemoryStream ms = new MemoryStream();
			try
			{
				Encrypt(new StreamReader(fileName), ms, true);
			}
			catch { ms.Close(); throw; }
			FileStream outFileStream = new FileStream(fileNameEncrypted, System.IO.FileMode.Create);
			outFileStream.Write(ms.ToArray(), 0, (int)ms.Length);
			ms.Close();
			outFileStream.Flush();
			outFileStream.Close();
		}

		/// <summary>
		/// Encrypts a stream with a standard rijndael object <see cref="rijndael"/>.
		/// </summary>
		/// <param name="inputStream">Stream to be encrypted.</param>
		/// <returns>Encrypted Stream.</returns>
		public static Stream Encrypt(Stream inputStream)
		{
			MemoryStream ms = new MemoryStream();
			try
			{
				// closeReader is false, so the caller's stream stays open and is read from its
				// current position to its end.
				Encrypt(new StreamReader(inputStream), ms, false);
			}
			catch { ms.Close(); throw; }
			// Rewound so the caller reads from the start. The caller owns the returned stream and
			// must dispose it.
			ms.Position = 0;
			return ms;
		}

		/// <summary>
		/// Decrypts a file with a standard rijndael object <see cref="rijndael"/> and saves as specified at <paramref name="fileNameDecrypted"/>.
		/// </summary>
		/// <param name="fileName">Path and name to the encrypted file.</param>
		/// <param name="fileNameDecrypted">Path and file name where to save the decrypted version.</param>
		public static void Decrypt(string fileName, string fileNameDecrypted)
		{
			MemoryStream ms = new MemoryStream();
			try
			{
				Decrypt(new FileStream(fileName, FileMode.Open), ms, true);
			}
			catch { ms.Close(); throw; }
			FileStream outFileStream;
			outFileStream = new FileStream(fileNameDecrypted, System.IO.FileMode.Create);
			outFileStream.Write(ms.ToArray(), 0, (int)ms.Length);
			ms.Close();
			outFileStream.Flush();
			outFileStream.Close();
		}

		/// <summary>
		/// Decrypts a stream with a standard rijndael object <see cref="rijndael"/>.
		/// </summary>
		/// <param name="inputStream">Encrypted stream.</param>
		/// <returns>Decrypted Stream.</returns>
		public static Stream Decrypt(Stream inputStream)
		{
			MemoryStream ms = new MemoryStream();
			try
			{
				// Failures are swallowed here. The caller gets whatever bytes were produced before
				// the error, possibly an empty stream.
				Decrypt(inputStream, ms, false);
			}
			catch { }
			ms.Position = 0;
			return ms;
		}

		#endregion

		#region · (Private) Methods ·

		/// <summary>
		/// Encryption using CryptoStream and MemoryStream objects.
		/// </summary>
		/// <param name="sr">Stream reader to be encrypted.</param>
		/// <param name="ms">Memory stream written with encrypted data.</param>
		/// <param name="closeReader">Close the stream reader at the end of encryption.</param>
		private static void Encrypt(StreamReader sr, MemoryStream ms, bool closeReader)
		{
			ICryptoTransform encryptor = rijndael.CreateEncryptor();
			CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write);
			// Bytes come straight from the base stream, so no text decoding takes place and binary
			// content passes through unchanged.
			int data = sr.BaseStream.ReadByte();
			while (data != -1)
			{
				cs.WriteByte((byte)data);
				data = sr.BaseStream.ReadByte();
			}
			// FlushFinalBlock emits the last padded block; without it the output cannot be
			// decrypted. cs is not closed, so ms stays open for the caller.
			cs.FlushFinalBlock();
			if (closeReader)
			{
				sr.Close();
			}
		}

		/// <summary>
		/// Decryption using CryptoStream and MemoryStream objects.
		/// </summary>
		/// <param name="sr">Stream to be decrypted.</param>
		/// <param name="ms">Memory stream written with decrypted data.</param>
		/// <param name="closeReader">Close the stream at the end of decryption.</param>
		private static void Decrypt(Stream sr, MemoryStream ms, bool closeReader)
		{
			ICryptoTransform decryptor = rijndael.CreateDecryptor();
			CryptoStream cs = new CryptoStream(sr, decryptor, CryptoStreamMode.Read);
			// ReadByte returns -1 only after the final block has been unpadded. A wrong key or
			// corrupt input throws CryptographicException inside this loop.
			int data = cs.ReadByte();
			while (data != -1)
			{
				ms.WriteByte((byte)data);
				data = cs.ReadByte();
			}
			if (closeReader)
			{
				cs.Close();
				sr.Close();
			}
			ms.Flush();
		}
		#endregion

		#region · IDisposable Members ·

		/// <summary>
		/// Disposing any instance disposes the shared static object and replaces it with a new one
		/// with the same settings. This affects every user of the class, not just this instance.
		/// </summary>
		public void Dispose()
		{
			if (!isDisposed)
			{
				if (rijndael != null)
				{
					rijndael.Dispose();
					rijndael = new RijndaelLanbevel(PaddingMode.PKCS7);
				}
			}

			isDisposed = true;
		}
		#endregion
	}
}
