/*
 * Turns a password string into a 16-bit code and uses it to answer a challenge:
 * CalcChallengeResponse decodes hex-text challenge bytes with ToAscii, appends the code from
 * CalculatePassword and hashes the result with MD5. A second response path passes the first 16
 * challenge bytes, zero-padded to 20, to the native digestBytes routine. Hex helpers convert
 * between byte arrays and spaced or unspaced hex text.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using log4net;

namespace Lanbevel.ComLog.Connection
{
	public static class IntercomServerPassword
	{
		private static readonly ILog Logger = LogManager.GetLogger(typeof(IntercomServerPassword));

		private const int MinPasswordLength = 4;
		private const int MaxPasswordLength = 8;

		[DllImport("ComLOG.Support.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern int digestBytes(byte[] data, int len, byte[] dataOut);

		[DllImport("ComLOG.Support.dll", EntryPoint = "digestBytes1", CallingConvention = CallingConvention.Cdecl)]
		private static extern byte[] digestBytes1(byte[] data, int len);

		public static UInt16 CalculatePassword(string password, bool newPwd)
		{
			try
			{
				UInt16 result = 0;

				// Each character is weighted by its position; a password longer than eight
				// characters indexes past this array and ends in the catch, returning 0.
				UInt16[] calcPartD = new UInt16[MaxPasswordLength] { 1, 32, 1024, 32768, 130, 2056, 8320, 4680 };
				UInt32 calcBufD = 0;

				// "0000" counts as no password unless newPwd is set.
				if (String.IsNullOrEmpty(password) == true || (password.CompareTo("0000") == 0 && !newPwd))
				{
					return 0;
				}

				for (int i = 0; i < password.Length; i++)
				{
					calcBufD += (UInt32)calcPartD[i] * (UInt32)password[i];
				}
				// Folds the upper 16 bits back into the lower; for "12", 49*1 + 50*32 = 1649 =
				// 0x0671, which becomes 0x7106 after the byte swap below.
				result = (UInt16)((calcBufD >> 16) + (calcBufD & 0x0000FFFF));

				result = (UInt16)(((result & 0xFF) << 8) + ((result & 0xFF00) >> 8));

				return result;
			}
			catch (Exception e)
			{
				Logger.Error("Exception in methode \"CalculatePassword\": " + e);
				return 0;
			}
		}

		public static byte[] CalcChallengeResponse(byte[] data, string password)
		{
			// data holds hex text, two characters per byte, so a 32-character challenge decodes to
			// 16 bytes plus two trailing code bytes.
			byte[] tempData = new byte[(data.Length / 2) + 2];
			UInt16 intercomServerPassword = CalculatePassword(password, true);

			Array.Copy(ToAscii(data), tempData, data.Length / 2);

			tempData[tempData.Length - 2] = (byte)((intercomServerPassword >> 8) & 0xFF);
			tempData[tempData.Length - 1] = (byte)((intercomServerPassword >> 0) & 0xFF);

			MD5 md5 = MD5.Create();
			return md5.ComputeHash(tempData);
		}

		public static byte[] CalcIcxChallengeResponse(byte[] data)
		{
			byte[] tempData = new byte[20];
			// Bytes 16 to 19 stay zero; data shorter than 16 bytes makes Array.Copy throw.
			Array.Copy(data, 0, tempData, 0, 16);

			byte[] responseData = new byte[16];
			digestBytes(tempData, 20, responseData);
			return responseData;
		}

		public static byte[] GetBytesFromHexString(String message)
		{
			message = message.Replace(" ", String.Empty);

			// Odd lengths give null; pairs that are not hex become 0.
			if (message.Length % 2 != 0)
			{
				return null;
			}

			byte[] data = new byte[message.Length / 2];

			int tempInt;
			for (int i = 0; i < data.Length; i++)
			{
				if (Int32.TryParse(message.Substring((i * 2), 2), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out tempInt))
					data[i] = (byte)tempInt;
				else
					data[i] = 0x00;
			}
			return data;
		}

		public static string GetHexString(byte[] data, int count, bool addSpaces)
		{
			if (data == null)
			{
				return String.Empty;
			}

			StringBuilder resultString = new StringBuilder();
			for (int i = 0; i < Math.Min(data.Length, count); i++)
			{
				resultString.Append(data[i].ToString("X2"));
				if (addSpaces)
				{
					resultString.Append(" ");
				}
			}
			// Removes the space appended after the last byte.
			return resultString.ToString().TrimEnd();
		}

		private static byte[] ToAscii(byte[] inData)
		{
			byte[] conv = new byte[inData.Length / 2];
			for (int i = 0; i < (inData.Length / 2); i++)
			{
				if (byte.TryParse(String.Empty + ((char)inData[2 * i]) + ((char)inData[(2 * i) + 1]), System.Globalization.NumberStyles.HexNumber, null as IFormatProvider, out conv[i]) == false)
					conv[i] = 0x00;
			}
			return conv;
		}
	}
}
