/*
 * Holds a station's door-opener settings, read from the first received message or set one by one
 * through the properties. The data constructor runs the base Function constructor first and then
 * copies bytes 14 to 25 into the fields. The single-byte fields take one byte each, while the
 * control station call number and the maximum connect time each take two bytes. If the message is
 * too short, the fields keep their defaults.
 */
using System;
using Lanbevel.Utils.Functions;
using Lanbevel.Common.DataTypes;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.MessageLayer
{
  /// <summary>
  /// Enhält alle Informationen über die LPX Überwachung
  /// </summary>
  public class DoorOpener : Function, IDoorOpener
  {
    /// <summary>
    /// Each byte field takes one byte of the message; numberControlStation and maxConnectTime are
    /// built from two-byte words.
    /// </summary>
    private byte flags;
    private byte doorOpenSelfDelay;
    private ICallNr numberControlStation;

    private byte doorOpenTime;
    private byte maxRetries;
    private ushort maxConnectTime;
    private byte clearTime;

    private byte waitingChannel;
    private byte ringSystemGroup;

    private byte openGroupNr;

    /// <summary>
    /// Constructor
    /// </summary>
    public DoorOpener()
    {
    }

    /// <summary>
    /// Aus Datenbytes konvertieren 
    /// </summary>
    /// <param name="data"></param>
    public DoorOpener(IDataReceived data)
      : base(data)
    {
      // Only the first entry of data.Messages is decoded, and it must be a byte array.
      byte[] m = (byte[])data.Messages[0];

      // The last byte read is index 25, so at least 26 bytes are needed. A shorter array leaves
      // every field at its default: 0 for the bytes and null for the call number, although the
      // base constructor has already run.
      if (m.Length < 26)
      {
        // Datenstrom entspricht nicht dem eigenen Format
        return;
      }

      this.flags = m[14];
      this.doorOpenSelfDelay = m[15];
      // The two bytes at 16 and 17 form the call number; their byte order is whatever ToWord uses.
      this.numberControlStation = new CallNr(m.ToWord(16));
      this.doorOpenTime = m[18];
      this.maxRetries = m[19];
      // This reads the word at bytes 20 and 21 of the same first message that m refers to.
      this.maxConnectTime = ((byte[])data.Messages[0]).ToWord(20);
      this.clearTime = m[22];
      this.waitingChannel = m[23];
      this.ringSystemGroup = m[24];
      this.openGroupNr = m[25];
    }

    public byte Flags
    {
      get
      {
        return this.flags;
      }
      set
      {
        this.flags = value;
      }
    }

    public byte DoorOpenSelfDelay
    {
      get
      {
        return this.doorOpenSelfDelay;
      }
      set
      {
        this.doorOpenSelfDelay = value;
      }
    }

    public ICallNr NumberControlStation
    {
      get
      {
        return this.numberControlStation;
      }
      set
      {
        this.numberControlStation = value;
      }
    }

    public byte DoorOpenTime
    {
      get
      {
        return this.doorOpenTime;
      }
      set
      {
        this.doorOpenTime = value;
      }
    }

    public byte MaxRetries
    {
      get
      {
        return this.maxRetries;
      }
      set
      {
        this.maxRetries = value;
      }
    }

    public ushort MaxConnectTime
    {
      get
      {
        return this.maxConnectTime;
      }
      set
      {
        this.maxConnectTime = value;
      }
    }

    public byte ClearTime
    {
      get
      {
        return this.clearTime;
      }
      set
      {
        this.clearTime = value;
      }
    }

    public byte WaitingChannel
    {
      get
      {
        return this.waitingChannel;
      }
      set
      {
        this.waitingChannel = value;
      }
    }

    public byte RingSystemGroup
    {
      get
      {
        return this.ringSystemGroup;
      }
      set
      {
        this.ringSystemGroup = value;
      }
    }

    public byte OpenGroupNr
    {
      get
      {
        return this.openGroupNr;
      }
      set
      {
        this.openGroupNr = value;
      }
    }
  }    
}
