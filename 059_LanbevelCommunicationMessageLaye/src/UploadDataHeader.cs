/*
 * Holds one decoded audio header entry: start sector, length, identity, client and raw text bytes,
 * all fixed at construction. Size and Text are derived on each read from the length and the text
 * bytes.
 */
using Lanbevel.Common;


namespace Lanbevel.Communication.MessageLayer
{
  public class UploadDataHeader : IUploadDataHeader
  {
    private ushort _startSector;
    private ushort _length;
    private byte _identity;
    private byte _client;
    private byte[] _textData;

    public UploadDataHeader(ushort startSector, ushort length, byte identity, byte client, byte[] textData)
    {
      _startSector = startSector;
      _length = length;
      _identity = identity;
      _client = client;
      _textData = textData;
    }

    public string Text
    {
      get
      {
        // Turns the raw bytes into a hex string and passes that to HexStringToUnicode to get the
        // readable text.
        return Utils.Functions.Conversions.HexStringToUnicode(Utils.Functions.Conversions.BytesToHexString(_textData));
      }
    }

    public int Size
    {
      get
      {
        // A Length of 4 gives a Size of 1024.
        return Length * 256;
      }
    }

    public ushort StartSector
    {
      get { return _startSector; }
    }

    public ushort Length
    {
      get { return _length; }
    }

    public byte Identity
    {
      get { return _identity; }
    }

    public byte Client
    {
      get { return _client; }
    }

    public byte[] TextData
    {
      get { return _textData; }
    }

    public override string ToString()
    {
      return string.Format("StartSector={0}, Length={1}, Identity={2}, Client={3}, Text={4}, Size={5} ", StartSector, Length, Identity, Client, Text, Size); 
    }
  }
}
