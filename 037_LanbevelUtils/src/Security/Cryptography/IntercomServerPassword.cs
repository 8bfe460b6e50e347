#region Using Directives

#region .NET

using System;

#endregion

#region Solution

#endregion

#region Other

using log4net;

#endregion

#region Aliases

#endregion
#endregion

namespace Lanbevel.Utils.Security.Cryptography
{
	/// <summary>
	/// Static class to generate the <see cref="IntercomServerPassword"/>
	/// </summary>
	public static class IntercomServerPassword
	{
		#region · Constants ·

		/// <summary>
		/// Maximum password length.
		/// </summary>
		private const int MaxPwdLength = 8;
		/// <summary>
		/// Minimum password length.
		/// </summary>
		private const int MinPwdLength = 4;

		#endregion

		#region · Data Members ·

		private static readonly ILog Logger = log4net.LogManager.GetLogger(typeof(IntercomServerPassword));

		#endregion

		#region · (Static) Methods ·

		/// <summary>
		/// Password calculation algorithm.  This method is used to set or check the server password.
		/// </summary>
		/// <param name="password">Password to calculate. (i.e. 1234) Must be a String with length 1-8. </param>
		/// <returns>Calculated password. (i.e. 01D2).  Returns 0 on exception</returns>
		public static ushort CalculatePassword(string password, bool newPwd)
		{
			try
			{
				//This table contains the weight of each character position in a password
				ushort[] table = {
				  1,     32,  1024,  32768,
				130,   2056,  8320,   4680};

				uint tempComputed = 0;
				ushort computed = 0;

				// Null or empty input returns 0. "0000" also returns 0 unless newPwd is set, so 0
				// doubles as the "no password" result.
				if (password == null || password.Length == 0 || (password.CompareTo("0000") == 0 && !newPwd))
					return 0;

				//assumes user I/O for direct table index
				for (int i = 0; i < password.Length; i++)
				{
					// Each character code is multiplied by its position weight. More than 8
					// characters indexes past the table; the exception is caught below and 0 is
					// returned. The largest possible sum (8 × 0xFFFF × 49011) still fits in a
					// uint.
					tempComputed += (uint)table[i] * (uint)password[i];
				}

				//Buffer the value to 16 bit max.
				computed = (ushort)((tempComputed >> 16) + (tempComputed & 0xFFFF));

				// Folds the sum to 16 bits, then swaps the two bytes. For "1234" the sum is
				// 1757809, which folds to 26 + 53873 = 53899 (0xD28B) and swaps to 0x8BD2.
				computed = (ushort)(((computed & 0xFF) << 8) + ((computed & 0xFF00) >> 8));

				return computed;
			}
			catch (Exception e)
			{
				Logger.Fatal("Calculate password failed.",e);
				return 0;
			}
		}
		#endregion
	}
}
