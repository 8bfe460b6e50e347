using System;
using System.Net.NetworkInformation;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// MAC addresses in SIS master messages: 6 bytes, sent as 12 hex digits.
    /// </summary>
    public static class SisMacAddress
    {
        public const int Length = 6;

        public static PhysicalAddress ToMacAddress(byte[] bytes, int index)
        {
            byte[] mac = new byte[Length];
            Array.Copy(bytes, index, mac, 0, Length);
            return new PhysicalAddress(mac);
        }

        public static string ToHexString(PhysicalAddress macAddress)
        {
            return macAddress.ToString();
        }
    }

    /// <summary>
    /// Countdown and retention times in SIS master messages: 4 bytes, seconds, high byte first.
    /// </summary>
    public static class SisCountdownTime
    {
        public const int Length = 4;

        public static TimeSpan BytesToTimeSpan(byte[] bytes, int index)
        {
            if (bytes.Length < index + Length)
            {
                return TimeSpan.Zero;
            }
            uint seconds = ((uint)bytes[index] << 24) + ((uint)bytes[index + 1] << 16) + ((uint)bytes[index + 2] << 8) + bytes[index + 3];
            return TimeSpan.FromSeconds(seconds);
        }
    }
}
