#region " Using "

#region " .Net"

using System;
using System.Security.Cryptography;

#endregion

#region " Aliases "

#endregion
#endregion

namespace Lanbevel.Utils.Security.Cryptography
{
	/// <summary>
	/// Rijndael Class, holds an object of the class RijndaelManaged.
	/// </summary>
	internal class RijndaelLanbevel : IDisposable
	{
		#region · Data Members ·

		/// <summary>
		/// Rijndael Managed Object.
		/// </summary>
		private RijndaelManaged rijndael;
		private bool isDisposed;
		#endregion

		#region · Constructors ·

		/// <summary>
		/// Constructor method for standard <see cref="RijndaelLanbevel"/> instance.
		/// </summary>
		/// <param name="paddingMode">Padding of the rijndael insntance.</param>
		public RijndaelLanbevel(PaddingMode paddingMode)
		{
			//Rijndael
			rijndael = new RijndaelManaged();
			// Only padding is configurable. Mode and block size stay at the RijndaelManaged
			// defaults, so the IV is 16 bytes long.
			rijndael.Padding = paddingMode;
			
			//IV array
			rijndael.IV = new byte[16];
			
			//Key array
			rijndael.Key = new byte[32];
		}

		/// <summary>
		/// Referenced constructor method for sending custom key to the <see cref="RijndaelLanbevel"/> instance.
		/// </summary>
		/// <param name="paddingMode">Padding of the rijndael insntance.</param>
		/// <param name="key">Custom key.</param>
		public RijndaelLanbevel(PaddingMode paddingMode, byte[] key)
		{
			//Rijndael
			rijndael = new RijndaelManaged();
			// The key must be 16, 24 or 32 bytes long; otherwise the Key setter throws and no
			// instance is created.
			rijndael.Padding = paddingMode;
			//IV array
			rijndael.IV = new byte[16];
			//Key array
			rijndael.Key = key;
		}
		#endregion

		#region · Properties ·

		/// <summary>
		/// Gets a value indicating the length of the IV array.
		/// </summary>
		internal int IVLength
		{
			get
			{
				// Block length in bytes (16 with the default block size). StringEncryption
				// zero-fills its input to a multiple of this value.
				return rijndael.IV.Length;
			}
		}
		#endregion

		#region · Methods ·

		/// <summary>
		/// Referenced method to crate an encryptor with the Rijndael object <see cref="rijndael"/>.
		/// </summary>
		/// <returns>An ICryptoTransform encryptor object.</returns>
		public ICryptoTransform CreateEncryptor()
		{
			// Each call returns a new transform, which the caller owns and should dispose.
			return rijndael.CreateEncryptor();
		}

		/// <summary>
		/// Referenced method to crate a decryptor with the Rijndael object <see cref="rijndael"/>.
		/// </summary>
		/// <returns>An ICryptoTransform decryptor object.</returns>
		public ICryptoTransform CreateDecryptor()
		{
			return rijndael.CreateDecryptor();
		}
		#endregion

		#region · IDisposable Members ·

		public void Dispose()
		{
			this.Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!isDisposed)
			{
				// After disposal rijndael is null, so later calls to CreateEncryptor,
				// CreateDecryptor or IVLength throw.
				if (disposing && rijndael != null)
				{
					rijndael.Dispose();
					rijndael = null;
				}

				isDisposed = true;
			}
		}

		#endregion
	}
}
