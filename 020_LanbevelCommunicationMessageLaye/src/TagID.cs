using Lanbevel.Utils.Functions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanbevel.Communication.MessageLayer
{
  /// <summary>
  /// Tag ID.
  /// </summary>
  public class TagID : ITagID
  {
    private string code;

    /// <summary>
    /// Erstellt eine Instanz der <see cref="TagID" /> Klasse.
    /// </summary>
    /// <param name="code">Der Code.</param>
    public TagID(string code)
    {
      this.code = code;
    }

    // Uid des Transponders
    public string Code
    {
      get
      {
        return this.code;
      }
    }
  }

  /// <summary>
  /// Liste aller Access Codes.
  /// </summary>
  public class AccessCodes : List<IAccessCode>, IAccessCodes
  {
  }

  /// <summary>
  /// Enthält alle relevanten Informationen eines einzelnen AccessCodes.
  /// </summary>
  public class AccessCode : IAccessCode
  {
    /// <summary>
    /// Flags bit 0 marks a seven-byte UID and bit 7 marks offline; the bits between are kept as
    /// given.
    /// </summary>
    private ushort tCode;
    private byte flags;
    private ITagID uId;

    /// <summary>
    /// Erstellt eine Instanz der <see cref="AccessCode" /> Klasse.
    /// </summary>
    public AccessCode()
    {
    }

    /// <summary>
    /// Erstellt eine Instanz der <see cref="AccessCode" /> Klasse.
    /// </summary>
    /// <param name="tCode">The t code.</param>
    /// <param name="UId">The u identifier.</param>
    /// <param name="offline">If set to <c>true</c> [offline].</param>
    public AccessCode(ushort tCode, ITagID UId, bool offline)
    {
      // UId is set before Offline, and each setter changes only its own bit of flags.
      this.TCode = tCode;
      this.UId = UId;
      this.Offline = offline;
    }

    public ushort TCode
    {
      get { return tCode; }
      set { tCode = value; }
    }

    public ITagID UId
    {
      get { return uId; }
      set
      {
        // A Code longer than eight hex characters sets the seven-byte bit, but a shorter code
        // never clears it. A null value throws here.
        uId = value;
        // When UId is set check if SevenByteUIdSize has to be set too
        if (uId.Code.Length > 8)
          SevenByteUIdSize = true;
      }
    }

    public byte Flags
    {
      get { return flags; }
      set { flags = value; }
    }

    public bool SevenByteUIdSize
    {
      get
      {
        return Convert.ToBoolean(flags & 0x01);
      }
      private set
      {
        flags = (byte)((flags & 0xFE) + Convert.ToByte(value));
      }
    }

    public bool Offline
    {
      get
      {
        return Convert.ToBoolean((flags & 0x80) >> 7);
      }
      private set
      {
        flags = (byte)((flags & 0x7F) + (Convert.ToByte(value) << 7));
      }
    }

    /// <summary>
    /// Gibt eine für den Anwender lesbare Zeichenfolge zurück, die das aktuelle Objekt darstellt.
    /// </summary>
    /// <returns>
    /// Eine Zeichenfolge, die das aktuelle Objekt darstellt.
    /// </returns>
    public override string ToString()
    {    	
      // Four hex digits of TCode, two of Flags, then the UID text as stored.
      return this.TCode.ToString("X4") + this.Flags.ToString("X2") + this.UId.Code;
    }
  }

  public class AccessCodeEventData : AccessCode, IAccessCodeEventData
  {
    private Lanbevel.Common.DataTypes.ICallNr callNr;

    public AccessCodeEventData()
    {
    }

    public Lanbevel.Common.DataTypes.ICallNr CallNr
    {
      get
      {
        return callNr;
      }
      set
      {
        callNr = value;
      }
    }
  }

  /// <summary>
  /// T-Code für den Transponder Modus.
  /// </summary>
  public class TCode : ITCode
  {
    private ushort code;

    public TCode()
    {
    }

    public TCode(ushort code)
    {
      this.code = code;
    }

    /// <summary>
    /// 0xFFFF is never treated as a code, so such slots are skipped when parsing.
    /// </summary>
    public static bool IsCode(ushort number)
    {
      if (number == 0xFFFF)
        return false;

      return true;
    }

    #region ITCode Members

    public ushort Code
    {
      get
      {
        return this.code;
      }
      set
      {
        this.code = value;
      }
    }

    #endregion

    #region IComparable<ITCode> Members

    /// <summary>
    /// Only tells equal (0) from different (1); it gives no ordering.
    /// </summary>
    public int CompareTo(ITCode other)
    {
      if (this.Code != other.Code)
      {
        return 1;
      }

      return 0;
    }
    #endregion

    #region ICloneable Members

    public Object Clone()
    {
      return new TCode(this.Code);
    }

    #endregion
  }

  /// <summary>
  /// Liste aller T-Codes.
  /// </summary>
  public class TCodes : List<ITCode>, ITCodes
  {
    #region ITCodes Members

    /// <summary>
    /// Each code takes two bytes on the wire.
    /// </summary>
    public int GetLength()
    {
      return this.Count * 2;
    }
    #endregion

    /// <summary>
    /// By default each code has its two bytes swapped before being written as hex.
    /// </summary>
    public string ToString(bool switchBytes)
    {
      string t = string.Empty;

      ushort bytes;

      foreach (ITCode c in this)
      {
        if (switchBytes)
        {
          bytes = c.Code.SwitchBytes();
        }
        else
        {
          bytes = c.Code;
        }

        t += bytes.UIntToHexString();
      }

      return t;
    }

    public override string ToString()
    {
      return ToString(true);
    }

    #region IComparable<TCodes> Members

    /// <summary>
    /// Equal when counts match and each code has an equal one in other; duplicates are not counted,
    /// so {1,1} and {1,2} with a 1 in each can both match.
    /// </summary>
    public int CompareTo(ITCodes other)
    {
      if (this.Count != other.Count)
      {
        return 1;
      }

      foreach (ITCode c1 in this)
      {
        bool found = false;

        foreach (ITCode c2 in other)
        {
          if (c1.CompareTo(c2) == 0)
          {
            found = true;

            break;
          }
        }

        if (!found)
        {
          return 1;
        }
      }

      return 0;
    }

    #endregion

    #region ICloneable Members

    public object Clone()
    {
      TCodes t = new TCodes();

      foreach (ITCode c in this)
      {
        t.Add((ITCode)c.Clone());
      }

      return t;
    }
    #endregion
  }

  /// <summary>
  /// Enhält die Informationen zur ISACOUTPUT Funktion.
  /// </summary>
  public class ISACOutput : IISACOutput
  {
    /// <summary>
    /// Low nibble holds Button and high nibble holds RelayToggle.
    /// </summary>
    private byte buttonRelayToggle;
    private ITCodes codes;
    private Lanbevel.Common.DataTypes.ICallNr callNr;

    /// <summary>
    /// Erstellt eine Instanz der <see cref="ISACOutput" /> Klasse.
    /// </summary>
    public ISACOutput()
    {
    }

    public ISACOutput(byte button, byte relayToggle, Lanbevel.Common.DataTypes.ICallNr callNr, ITCodes codes)
    {
      this.buttonRelayToggle = 0x00;
      this.Button = button;
      this.RelayToggle = relayToggle;
      this.codes = codes;
      this.callNr = callNr;
    }

    /// <summary>
    /// Block layout: button/relay byte, block length byte, call number word at pos+2, then code
    /// words up to pos+blockSize. The loop index is a byte, so blocks must end below 256.
    /// </summary>
    internal ISACOutput(byte[] bytes, byte pos, byte blockSize)
    {
      this.buttonRelayToggle = bytes[pos];

      this.codes = new TCodes();

      this.callNr = new Lanbevel.Common.DataTypes.CallNr(bytes.ToWord(pos + 2, true));

      // The i+1 bound keeps a trailing odd byte from being read as half a word.
      for (byte i = (byte)(pos + 4); i + 1 < pos + blockSize; i += 2)
      {
        ushort code = bytes.ToWord(i, true);

        if (TCode.IsCode(code))
        {
          this.codes.Add(new TCode(code));
        }
      }
    }

    #region IISACOutput Members

    public byte Button
    {
      get
      {
        return (byte)(this.buttonRelayToggle & 0x0f);
      }
      set
      {
        // clear set bits
        byte b = buttonRelayToggle;
        b &= 0xf0;
        // set new bits
        b |= (byte)(value & 0x0f);
        this.buttonRelayToggle = b;
      }
    }

    public byte RelayToggle
    {
      get
      {
        // Shifting a byte right leaves only the high nibble, so no mask is needed.
        return (byte)(this.buttonRelayToggle >> 4);
      }
      set
      {
        // clear set bits
        byte b = buttonRelayToggle;
        b &= 0x0f;
        // set new bits
        b |= (byte)((value & 0x0f) << 4);
        this.buttonRelayToggle = b;
      }
    }

    public Lanbevel.Common.DataTypes.ICallNr CallNr
    {
      get
      {
        return this.callNr;
      }
      set
      {
        this.callNr = value;
      }
    }

    public ITCodes Codes
    {
      get
      {
        return this.codes;
      }
      set
      {
        this.codes = value;
      }
    }

    /// <summary>
    /// Länge des kompletten Objektes
    /// </summary>
    /// <returns>Länge in Bytes</returns>
    public int GetLength()
    {
      if (this.codes == null)
      {
        return 0;
      }

      // The four extra bytes are the button/relay byte, the length byte and the call number word;
      // with no codes list the length is 0, not 4.
      return this.codes.GetLength() + 4;
    }
   
    /// <summary>
    /// Vergleicht eine ich mit anderen ISACOutput
    /// </summary>
    /// <param name="other">Vergleichsobjekt</param>
    /// <param name="ignoreButtonRelayToggle">ind wahr wird das Bit 0 bis 3 und 4 bis 7 nicht beachtet.</param>
    /// <returns></returns>
    public int CompareTo(IISACOutput other, bool ignoreButtonRelayToggle)
    {
      if (!ignoreButtonRelayToggle)
      {
        return CompareTo(other);
      }

      // Compares only call number and codes, skipping the button and relay nibbles.
      if (this.callNr.CompareTo(other.CallNr) != 0)
      {
        return this.callNr.CompareTo(other.CallNr);
      }

      return this.codes.CompareTo(other.Codes);
    }

    #endregion

    #region IComparable<IISACOutput> Members

    public int CompareTo(IISACOutput other)
    {
      if (this.Button != other.Button)
      {
        return 1;
      }

      if (this.RelayToggle != other.RelayToggle)
      {
        return 1;
      }

      if (this.callNr.CompareTo(other.CallNr) != 0)
      {
        return this.callNr.CompareTo(other.CallNr);
      }

      return this.codes.CompareTo(other.Codes);
    }

    #endregion

    public override string ToString()
    {
      string s;
      // The length byte is taken from the codes, so it matches what ToString writes.
      byte l = (byte)this.GetLength();

      s = this.buttonRelayToggle.ByteToHexString();
      s += l.ByteToHexString();
      s += this.callNr.ToString(true);

      if (this.codes != null)
      {
        s += this.codes.ToString();
      }

      return s;
    }

    #region ICloneable Member

    public object Clone()
    {
      // Copies call number and codes deeply, so changes to the clone do not reach this object.
      ISACOutput i = new ISACOutput();

      i.buttonRelayToggle = this.buttonRelayToggle;
      if (this.callNr != null)
        i.callNr = (Lanbevel.Common.DataTypes.ICallNr)this.callNr.Clone();
      if (this.codes != null)
        i.codes = (ITCodes)this.codes.Clone();

      return i;
    }
    #endregion
  }

  /// <summary>
  /// Enthält eine Liste der ISACOUTPUT Informationen.
  /// </summary>
  public class ISACOutputs : List<IISACOutput>, IISACOutputs
  {
    /// <summary>
    /// Erstellt eine Instanz der <see cref="ISACOutputs" /> Klasse.
    /// </summary>
    public ISACOutputs()
    {
    }

    /// <summary>
    /// Erstellt eine neue ISACOutputs Instanz. Kopiert die Daten aus der Nachricht.  
    /// </summary>
    /// <param name="bytes">Die Nachricht die die Information enthällt.</param>
    /// <param name="length">Die Gesamtlänge der Outputs.</param>
    /// <param name="offset">Der Offset.</param>
    internal ISACOutputs(byte[] bytes, byte length, byte offset)
    {
      byte blockSize = 0;

      byte i = offset;

      // Each block gives its own length in its second byte; parsing stops at the first block
      // shorter than four bytes or one that runs past the message.
      while (i + 1 < length)
      {
        blockSize = bytes[i + 1];

        if (blockSize < 4 || i + blockSize > length || i + blockSize > bytes.Length)
        {
          break;
        }

        this.Add(new ISACOutput(bytes, i, blockSize));
        
        i += blockSize;
      }
    }

    /// <summary>
    /// Holt einen IISACOutput anhand eind übergebenen Rusfnummer aus der Liste
    /// </summary>
    /// <param name="callNr">Rufnummer des zu holende Output</param>
    /// <returns></returns>
    public IISACOutput Get(Lanbevel.Common.DataTypes.ICallNr callNr)
    {
      foreach (IISACOutput o in this)
      {
        // Returns the first match; a later entry with the same call number is never found.
        if (o.CallNr.CompareTo(callNr) == 0)
        {
          return o;
        }
      }

      return null;
    }

    /// <summary>
    /// Holt einen IISACOutput anhand eind übergebenen Rusfnummer aus der Liste. Wenn er nicht vorhanden ist wird er erstellt
    /// </summary>
    /// <param name="callNr">Rufnummer des zu holende oder zu erstellenden Output</param>
    /// <returns></returns>
    public IISACOutput GetOrCreate(Lanbevel.Common.DataTypes.ICallNr callNr)
    {
      IISACOutput o = this.Get(callNr);

      if (o == null)
      {
        // New entries start with button and relay 0 and an empty code list.
        o = new ISACOutput(0, 0, callNr, new TCodes());

        this.Add(o);
      }

      return o;
    }

    /// <summary>
    /// Länge der Objekte
    /// </summary>
    /// <returns>Gesamtlänge in Bytes</returns>
    public int GetLength()
    {
      int i = 0;

      foreach (IISACOutput o in this)
      {
        i += o.GetLength();
      }

      return i;
    }

    /// <summary>
    /// Vergleicht ein Objekt mit anderen ISACOutputs
    /// </summary>
    /// <param name="other">Vergleichsobjekt</param>
    /// <param name="ignoreButtonRelayToggle">Ind wahr, wenn die Bit 0 bis 3 und 4 bis 7 bei Vergleich nicht beachtet werden sollen</param>
    /// <returns></returns>
    public int CompareTo(IISACOutputs other, bool ignoreButtonRelayToggle)
    {
      // Same matching as for TCodes: any equal element satisfies each entry, without a one-to-one
      // pairing.
      if (this.Count != other.Count)
      {
        return 1;
      }

      foreach (IISACOutput i1 in this)
      {
        bool found = false;

        foreach (IISACOutput i2 in other)
        {
          if (i1.CompareTo(i2, ignoreButtonRelayToggle) == 0)
          {
            found = true;

            break;
          }
        }

        if (!found)
        {
          return 1;
        }
      }

      return 0;
    }

    #region IComparable<ISACOutputs> Members

    /// <summary>
    /// Vergleicht ein Objekt mit anderen ISACOutputs
    /// </summary>
    /// <param name="other">Vergleichsobjekt</param>
    /// <returns></returns>
    public int CompareTo(IISACOutputs other)
    {
      return this.CompareTo(other, false);
    }
    #endregion    

    public override string ToString()
    {
      string s = string.Empty;

      foreach (IISACOutput o in this)
      {
        s += o.ToString();
      }

      return s;
    }

    #region ICloneable Member

    public object Clone()
    {
      ISACOutputs o = new ISACOutputs();

      foreach (IISACOutput t in this)
      {
        o.Add((IISACOutput)t.Clone());
      }

      return o;
    }
    #endregion
  }

  /// <summary>
  /// Enthält die fixen Daten und die Outputs der ISACOUTPUT Information.
  /// </summary>
  public class ISAccessCodes : IISAccessCodes
  {
    /// <summary>
    /// The five fixed bytes follow the length byte; a null or wrong-sized array falls back to the
    /// default.
    /// </summary>
    private const int FIXDATA_LENGTH = 5;

    private byte[] fixData;
    private IISACOutputs outputs;

    /// <summary>
    /// Erstellt eine Instanz der <see cref="ISAccessCodes" /> Klasse.
    /// </summary>
    public ISAccessCodes()
    {
      this.fixData = new byte[] { 0x10, 0x01, 0x00, 0x00, 0x00 };
      this.outputs = new ISACOutputs();
    }

    /// <summary>
    /// Erstellt eine Instanz der <see cref="ISAccessCodes" /> Klasse.
    /// </summary>
    /// <param name="fixData">Die fixen Daten.</param>
    /// <param name="outputs">Die Outputs.</param>
    public ISAccessCodes(byte[] fixData, IISACOutputs outputs)
    {
      if (fixData == null || fixData.Length != FIXDATA_LENGTH)
      {
        this.fixData = new byte[] { 0x10, 0x01, 0x00, 0x00, 0x00 };
      }
      else
      {
        this.fixData = fixData;
      }

      if (outputs == null)
      {
        this.outputs = new ISACOutputs();
      }
      else
      {
        this.outputs = outputs;
      }
    }

    /// <summary>
    /// Erstellt eine Instanz der <see cref="ISAccessCodes" /> Klasse.
    /// </summary>
    /// <param name="data">Die Daten.</param>
    public ISAccessCodes(IDataReceived data)
    {
      byte[] bytes = (byte[])data.Messages[0];
      
      // A message of six bytes or fewer has no outputs, so defaults are used.
      if (bytes.Length <= 6)
      {
        // Liste leer
        this.fixData = new byte[] { 0x10, 0x01, 0x00, 0x00, 0x00 };
        this.outputs = new ISACOutputs();

        return;
      }

      this.fixData = new byte[FIXDATA_LENGTH];

      // Byte 0 of the message is skipped and bytes 1 to 5 are the fixed data; outputs begin at
      // offset 6.
      Array.Copy(bytes, 1, this.fixData, 0, FIXDATA_LENGTH);

      // The message length is cast to byte, so for messages of 256 bytes or more it wraps and
      // parsing ends early.
      this.outputs = new ISACOutputs(bytes, (byte)bytes.Length, 6);
    }

    /// <summary>
    /// Gibt ein Byte Array zurück, das die fixen Daten des ISACOUTPUTS enthällt. 
    /// </summary>
    public byte[] FixBytes
    {
      get { return this.fixData; }
    }

    /// <summary>
    /// Outputs
    /// </summary>
    public IISACOutputs Outputs
    {
      get
      {
        return this.outputs;
      }
      set
      {
        this.outputs = value;
      }
    }

    /// <summary>
    /// Länge des Objektes in Bytes
    /// </summary>
    /// <returns></returns>
    public int GetLength()
    {
      // Eight bytes are counted on top of the outputs, e.g. one output with two codes gives 8 + 8
      // = 16.
      int l = 8;

      if (this.outputs != null)
      {
        l += this.outputs.GetLength();
      }

      return l;
    }

    public override string ToString()
    {
      // The length is written as one byte, so totals above 255 wrap.
      byte l = (byte)this.GetLength();

      if (l < 8)
      {
        l = 8;
      }

      string s = l.ByteToHexString();

      s += this.fixData.BytesToHexString();

      if (this.outputs != null)
      {
        s += this.outputs.ToString();
      }

      return s;
    }

    #region ICloneable Member

    public object Clone()
    {
      ISAccessCodes isa = new ISAccessCodes();

      Array.Copy(this.fixData, isa.fixData, FIXDATA_LENGTH);

      // Throws if Outputs was set to null.
      isa.outputs = (IISACOutputs)this.outputs.Clone();

      return isa;
    }

    #endregion
  }
}
