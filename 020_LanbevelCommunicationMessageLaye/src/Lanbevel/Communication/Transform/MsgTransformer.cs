using System;
using System.Text;

namespace Lanbevel.Communication.Transform
{
  /// <summary>
  /// Converts bytes to upper-case hex ASCII, two characters per byte, with an optional one-byte
  /// checksum encoded the same way.
  /// </summary>
  public class MsgTransformer
  {
    /// <summary>
    /// Wandelt ein Byte Array in ein Ascii kodiertes um.
    /// </summary>
    /// <param name="cmd">Das Byte Array.</param>
    /// <param name="calcChecksum">Indikator ob eine Checksumme an das Array anzuheften ist.</param>
    /// <returns>Das Ascii kodierte Array.</returns>
    public static byte[] ByteArray2TwoAsciiArray(byte[] cmd, bool calcChecksum)
    {
      // Befehl sonderkodieren
      byte[] encoded = null;

      // Dezimalzahl für die CHKS-Bildung wegspeichern
      byte upperAsciiValue, lowerAsciiValue;
      ushort checksum = 0;
      int j = 0;

      if (calcChecksum)
      {
        // Two characters per input byte plus two for the checksum, e.g. 3 bytes give 8 characters.
        encoded = new byte[cmd.Length * 2 + 2];
      }
      else
      {
        encoded = new byte[cmd.Length * 2];
      }

      // Byte Array konvertieren
      for (int i = 0; i < cmd.Length; i++)
      {
        Byte2TwoAscii(cmd[i], out upperAsciiValue, out lowerAsciiValue);
        encoded[j++] = upperAsciiValue;
        encoded[j++] = lowerAsciiValue;
        // Checksumme wird aus dem orginal gebildet
        checksum += (cmd[i]);
      }

      // The checksum is 0xFFFF minus the sum of the raw bytes, and only its low byte is sent; for
      // bytes 01 02 the sum is 3 and "FC" is appended.
      if (calcChecksum)
      {
        // Checksumme bilden
        checksum = (ushort)(0xffff - checksum);
        // Checksumme kodieren
        Byte2TwoAscii((byte)(checksum % 256), out upperAsciiValue, out lowerAsciiValue);
        encoded[j++] = upperAsciiValue;
        encoded[j++] = lowerAsciiValue;
      }

      return encoded;
    }

    /// <summary>
    /// Wandelt ein Byte Array in ein Ascii kodiertes String um.
    /// </summary>
    /// <param name="bytes">Das Byte Array.</param>
    /// <returns>der Ascii kodierte String.</returns>
    public static string ByteArray2String(byte[] bytes)
    {
      return Encoding.UTF8.GetString(ByteArray2TwoAsciiArray(bytes, false));
    }

    public static void Byte2TwoAscii(byte cmd, out byte upper, out byte lower)
    {
      upper = 0;
      lower = 0;

      byte nibble = (byte)(cmd / 16);
      upper = GetAsciiValue(nibble);

      nibble = (byte)(cmd % 16);
      lower = GetAsciiValue(nibble);
    }

    public static byte GetAsciiValue(byte nibble)
    {
      if (nibble < 10)
      {
        // Nibbles 0 to 9 map to '0' to '9' and 10 to 15 map to 'A' to 'F'; no lower-case letters
        // are produced.
        return (byte)(nibble + 48);
      }

      return (byte)(nibble - 10 + 65);
    }

    public static byte GetByteValue(byte asciiValue)
    {
      if (asciiValue >= 48 && asciiValue <= 57)
      {
        // ASCII Darstellung für 0-9
        return (byte)(asciiValue - 48);
      }
      else if (asciiValue >= 65 && asciiValue <= 70)
      {
        // ASCII Darstellung für A-F
        return (byte)(asciiValue - 65 + 10);
      }

      // Any character outside '0'-'9' and 'A'-'F', lower case included, decodes as 0 without an
      // error.
      return 0;
    }
  }
}
