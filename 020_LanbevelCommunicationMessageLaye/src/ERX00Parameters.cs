/*
 * Holds the SET_ERX parameters in one backing struct that is stored and sent as 16 bytes. Create
 * fills the struct as two 64-bit halves and GetBytes writes those halves back in the same order.
 * The properties read and write named fields of that same struct, so their place within the 16
 * bytes follows the struct's layout. Brightness and volume share one byte, and several flags share
 * another byte that is changed by masking.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
  /// <summary>
  /// Struct for storing the parameters used by SET_ERX.
  /// </summary>
  public class ERX00Parameters : IERX00Parameters
  {
    #region Fields
    /// <summary>
    /// This is the only state, and every property and both byte conversions work on it.
    /// </summary>
    private ERX00ParamsStruct paramsStruct;
    #endregion

    #region Constructor
    public ERX00Parameters()
      : base()
    {
      // A new instance starts with callNrV24 set to 0xFFFF; Create replaces it when it loads the
      // two halves.
      this.paramsStruct.callNrV24 = 0xFFFF;
    }
    #endregion

    #region Public Static Methods
    public static ERX00Parameters Create(byte[] msg, int offset)
    {
      // At least 16 bytes must follow the offset. For example, a 20-byte array works with offset 4
      // but returns null with offset 5.
      if (msg.Length - offset < 16) return null; // Mindestgröße ist 16

      ERX00Parameters parameters = new ERX00Parameters();
      // Bytes offset to offset+7 become the first half and offset+8 to offset+15 the second.
      // BitConverter uses the platform byte order, so GetBytes returns the same 16 bytes on the
      // same platform.
      parameters.paramsStruct.paramStruct1 = BitConverter.ToUInt64(msg, offset);
      parameters.paramsStruct.paramStruct2 = BitConverter.ToUInt64(msg, offset + 8);

      return parameters;
    }

    public static ERX00Parameters Create(byte[] msg)
    {
      return Create(msg, 0);
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Returns the ERX00 Parameters as Byte-Array.
    /// </summary>
    /// <returns>The Byte-Array.</returns>
    public byte[] GetBytes()
    {
      byte[] bytes1 = BitConverter.GetBytes(this.paramsStruct.paramStruct1);
      byte[] bytes2 = BitConverter.GetBytes(this.paramsStruct.paramStruct2);

      // The result is 8 + 8 = 16 bytes, first half then second half, matching the layout Create
      // reads.
      byte[] resultBytes = new byte[bytes1.Length + bytes2.Length];
      bytes1.CopyTo(resultBytes, 0);
      bytes2.CopyTo(resultBytes, bytes1.Length);

      return resultBytes;
    }
    #endregion

    #region IERX00Parameters Members
    public ushort CardB
    {
      get
      {
        return this.paramsStruct.cardB;
      }
      set
      {
        this.paramsStruct.cardB = value;
      }
    }

    public byte CardC
    {
      get
      {
        return this.paramsStruct.cardC;
      }
      set
      {
        this.paramsStruct.cardC = value;
      }
    }

    public byte CardD
    {
      get
      {
        return this.paramsStruct.cardD;
      }
      set
      {
        this.paramsStruct.cardD = value;
      }
    }

    public ushort SimulatedAccessCode
    {
      get
      {
        return this.paramsStruct.simAccessCode;
      }
      set
      {
        this.paramsStruct.simAccessCode = value;
      }
    }

    public ICallNr CallNrV24
    {
      get
      {
        // Each read builds a new CallNr from the stored ushort, so changing the returned object
        // does not change the stored value.
        return new CallNr(this.paramsStruct.callNrV24);
      }
      set
      {
        // Only the low 16 bits of Number are kept.
        this.paramsStruct.callNrV24 = (ushort)value.Number;
      }
    }

    public ushort ClientAddress
    {
      get
      {
        return this.paramsStruct.clientAddress;
      }
      set
      {
        this.paramsStruct.clientAddress = value;
      }
    }

    public byte PeriodError
    {
      get
      {
        return this.paramsStruct.periodError;
      }
      set
      {
        this.paramsStruct.periodError = value;
      }
    }

    public byte PeriodOpen
    {
      get
      {
        return this.paramsStruct.periodOpen;
      }
      set
      {
        this.paramsStruct.periodOpen = value;
      }
    }

    public byte BrightnessLEDs
    {
      get
      {
        // Brightness is the high nibble of the shared byte and volume the low nibble; for example,
        // 0x3A gives brightness 3 and volume 10.
        return (byte)(((byte)this.paramsStruct.brightnessVolume & 0xF0) >> 4);
      }
      set
      {
        // The value is shifted into the high nibble and the current Volume is added. For example,
        // brightness 5 with volume 10 gives 0x5A; bits shifted past 8 are dropped by the byte
        // cast.
        this.paramsStruct.brightnessVolume = (BrightnessVolume)(byte)((value << 4) + Volume);
      }
    }
    public byte Volume
    {
      get
      {
        return (byte)((byte)this.paramsStruct.brightnessVolume & 0x0F);
      }
      set
      {
        // The high nibble is kept and the value is added without masking, so the value must stay
        // within 0 to 15. For example, 0x30 plus 0x12 gives 0x42, which also changes brightness.
        this.paramsStruct.brightnessVolume = (BrightnessVolume)(byte)(((byte)this.paramsStruct.brightnessVolume & 0xF0) + value);
      }
    }

    public bool XDialling
    {
      get
      {
        return (this.paramsStruct.flags & ERX00Flags.XDialling) == ERX00Flags.XDialling;
      }
      set
      {
        SetFlag(ERX00Flags.XDialling, value);
      }
    }

    public MemSize MemSize
    {
      get
      {
        // The MemSize bits are masked out of the flags byte and shifted right by one, so bit 1
        // becomes the value's lowest bit.
        return (MemSize)(((byte)this.paramsStruct.flags & (byte)ERX00Flags.MemSize) >> 1);
      }
      set
      {
        this.SetMemSize(value);
      }
    }

    public bool FlashIfOffline
    {
      get
      {
        return (this.paramsStruct.flags & ERX00Flags.FlashIfOffline) == ERX00Flags.FlashIfOffline;
      }
      set
      {
        SetFlag(ERX00Flags.FlashIfOffline, value);
      }
    }

    public byte Flags
    {
      get
      {
        return (byte)this.paramsStruct.flags;
      }
    }

    public byte OfflineTimeout
    {
      get
      {
        return this.paramsStruct.offlineTimeout;
      }
      set
      {
        this.paramsStruct.offlineTimeout = value;
      }
    }
    #endregion

    #region Private Methods
    private void SetFlag(ERX00Flags flag, bool value)
    {
      if (value)
      {
        this.paramsStruct.flags |= flag;
      }
      else
      {
        // Only the bits of the given flag are cleared; all other flags are kept.
        this.paramsStruct.flags = (ERX00Flags)((byte)this.paramsStruct.flags & ~(byte)(flag));
      }
    }

    private void SetMemSize(MemSize memSize)
    {
      // Bit 1 is cleared before memSize is shifted into it; for example, memSize 1 sets 0x02.
      this.paramsStruct.flags &= (ERX00Flags)0xFD;
      this.paramsStruct.flags |= (ERX00Flags)((byte)memSize << 1);
    }
    #endregion
  }
}
