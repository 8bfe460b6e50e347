/*
 * Holds a reader's mode selection in one of two forms. Compatibility mode has only a mode byte.
 * Extended mode adds colour, brightness and flashing rate, and optionally an offline timeout. The
 * details are parsed from received bytes and written back as a hex string by ToString, using the
 * same byte positions. ExtendedModeDetails, which is true only when all three extended values are
 * set, chooses the form for both output and comparison. The static helpers decide from a software
 * version whether a reader accepts extended mode.
 */
using System;
using Lanbevel.Utils.Functions;

using Lanbevel.Common;
using Lanbevel.Communication.IPStationCommunication;
using log4net;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
  /// <summary>
  /// Enthällt die relevanten Informationen zur Moduswahl eines Readers
  /// </summary>
  public class ReaderModeDetails : IReaderModeDetails
  {
    /// <summary>
    /// 
    /// </summary>
    private ReaderModeDetails()
    {
    }

    /// <summary>
    /// The optional values stay null, so ExtendedModeDetails is false and ToString writes only the
    /// mode.
    /// </summary>
    public ReaderModeDetails(ReaderMode mode)
    {
      this.Mode = mode;
    }

    public ReaderModeDetails(ReaderMode mode, ReaderLED colour, ReaderBrightness brightness, ReaderFlashingRate flashingRate, byte offlineTimeout)
      : this(mode, colour, brightness, (byte)flashingRate, offlineTimeout)
    {
    }

    public ReaderModeDetails(ReaderMode mode, ReaderLED colour, ReaderBrightness brightness, byte flashingRate, byte offlineTimeout)
    {
      this.Mode = mode;
      this.Colour = colour;
      this.Brightness = brightness;
      this.FlashingRate = flashingRate;
      this.OfflineTimeout = offlineTimeout;
    }

    public ReaderModeDetails(IDataReceived data)
    {
      // Byte layout: [0] mode, [1] colour plus one, [2] brightness in the high nibble, [3]
      // flashing rate, [4] offline timeout.
      var m = (byte[])data.Messages[0];

      this.Mode = (ReaderMode)m[0];

      // With fewer than 4 bytes, the extended values stay null and the object is in compatibility
      // mode.
      if (m.Length >= 4)
      {
        // The colour on the wire is one-based; for example, byte 2 becomes ReaderLED value 1.
        this.Colour = (ReaderLED)(m[1] - 1);
        // Only the upper nibble holds brightness, which matches the '0' that ToString writes after
        // it.
        this.Brightness = (ReaderBrightness)((m[2] >> 4) & 0x0F);
        this.FlashingRate = m[3];
      }

      if (m.Length >= 5)
      {
        this.OfflineTimeout = m[4];
      }
    }

    public ReaderMode Mode { get; set; }
    /// <summary>
    /// A null value means the field was not part of the message.
    /// </summary>
    public ReaderLED? Colour { get; set; }
    public ReaderBrightness? Brightness { get; set; }
    public byte? FlashingRate { get; set; }
    public byte? OfflineTimeout { get; set; }

    public bool ExtendedModeDetails
    {
      get
      {
        if (this.Colour != null && this.Brightness != null && this.FlashingRate != null)
        {
          return true;
        }
        return false;
      }
    }

    public override string ToString()
    {
      if (this.ExtendedModeDetails)
      {
        // For example, mode 1, colour 0, brightness 5, rate 0x10 and timeout 0x1E give
        // "010150101E".
        if (this.OfflineTimeout != null)
        {
          // --- extended mode with offline timeout ---
          return string.Format("{0:X2}{1:X2}{2:X1}0{3:X2}{4:X2}",
            (byte)this.Mode,
            (byte)this.Colour + 1,
            (byte)this.Brightness,
            (byte)this.FlashingRate,
            (byte)this.OfflineTimeout);
        }
        // --- extended mode ---
        return string.Format("{0:X2}{1:X2}{2:X1}0{3:X2}", (byte)this.Mode, (byte)this.Colour + 1, (byte)this.Brightness, (byte)this.FlashingRate);
      }
      else
      {
        // --- compatibility mode  ---
        return string.Format("{0:X2}", (byte)this.Mode);
      }
    }

    #region ICloneable Member

    public object Clone()
    {
      // Copies mode and all optional values, so later changes to the clone do not affect this
      // object.
      return new ReaderModeDetails(this.Mode)
      {
        Brightness = this.Brightness,
        Colour = this.Colour,
        FlashingRate = this.FlashingRate,
        OfflineTimeout = this.OfflineTimeout
      };
    }
    #endregion

    #region IComparable<IReaderModeDetails> Members

    /// <summary>
    /// When neither side has extended details, only the mode is compared.
    /// </summary>
    public int CompareTo(IReaderModeDetails other)
    {
      int r;

      r = this.Mode.CompareTo(other.Mode);
      if (r != 0)
      {
        return r;
      }

      // When the two sides differ in extendedness, the result is 1 whichever side has extended
      // details, so it only signals inequality, not an order.
      if (this.ExtendedModeDetails != other.ExtendedModeDetails)
      {
        return 1;
      }

      if (!this.ExtendedModeDetails)
      {
        return 0;
      }

      // Extended details are compared in this order: brightness, colour, flashing rate, then
      // offline timeout.
      r = Brightness.Value.CompareTo(other.Brightness.Value);
      if (r != 0)
      {
        return r;
      }

      r = Colour.Value.CompareTo(other.Colour.Value);
      if (r != 0)
      {
        return r;
      }

      r = FlashingRate.Value.CompareTo(other.FlashingRate.Value);
      if (r != 0)
      {
        return r;
      }

      // As above, a mismatch in whether a timeout is present only signals inequality.
      if (OfflineTimeout.HasValue != other.OfflineTimeout.HasValue)
        return 1;

      if (!OfflineTimeout.HasValue)
        return 0;

      r = OfflineTimeout.Value.CompareTo(other.OfflineTimeout.Value);
      if (r != 0)
      {
        return r;
      }

      return 0;
    }

    #endregion

    public static bool ReaderSupportsExtendedMode(string version)
    {
      // The text is parsed with Version.GetSoftwareVersionFromText; if that gives null, the result
      // is false.
      return ReaderSupportsExtendedMode(Lanbevel.Communication.Common.DataTypes.Version.GetSoftwareVersionFromText(version, false));
    }

    public static bool ReaderSupportsExtendedMode(IVersionInfo versionInfo)
    {
      if (versionInfo == null)
        return false;
      // A major version of 10 or more with a last digit of 4 or more is accepted, such as 14 or
      // 24. Since the next check accepts every major version from 20 up, this check only adds 14
      // to 19; 13 is rejected.
      if (versionInfo.Major >= 10 && versionInfo.Major % 10 >= 4) // E14, ..., E24, ...
        return true;
      if (versionInfo.Major >= 20)
        return true;
      // Major versions 2 to 9 are accepted for any minor version, major 1 only from minor 4 (1.3
      // no, 1.4 yes), and major 0 never.
      if (versionInfo.Major >= 2 && versionInfo.Major < 10 || versionInfo.Major == 1 && versionInfo.Minor >= 4)
        return true;

      return false;
    }
  }
}
