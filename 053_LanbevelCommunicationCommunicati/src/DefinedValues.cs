/*
 * Holds the DSP values of the audio configuration tool (AVC level, AVC volume and three microphone
 * gains) and moves them between an XML group element and the message layer's client audio data.
 * The node constructor reads the group and Save writes it; FromClientData and ToClientData copy
 * the values to and from the client data. Both XML directions use the element and attribute names
 * held by AudioConfigSettings, and IsValue recognises the group by its id. The internal and
 * external microphone gains share one 16-bit micgain item.
 */
using System;
using System.Xml;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.CommunicationCCT
{
  /// <summary>
  /// Haelt die "diversen" Settings des AudioConfigTools
  /// </summary>
  internal class DefinedValues
  {
    /// <summary>
    /// Leaves all values at 0; AudioConfigSettings fills in its defaults after creating an instance
    /// this way.
    /// </summary>
    internal DefinedValues()
    { 
    }

    #region internal things...

    /// <summary>
    /// Reads each child item by its id attribute. Items with an unknown id are skipped, and a value
    /// absent from the node stays 0. Every child needs an id attribute, and each known item also
    /// needs a value attribute, or a NullReferenceException follows.
    /// </summary>
    internal DefinedValues(System.Xml.XmlNode node)
    {
      foreach (XmlNode item in node)
      {
        XmlAttribute idAttrib = item.Attributes[AudioConfigSettings.ID];
        XmlAttribute vAttrib = item.Attributes[AudioConfigSettings.VALUE];

        string itemId = idAttrib.Value;
        switch (itemId)
        {
          case AVCLEVELS:
            Conversions.HexStringToByte(vAttrib.Value, out levels);
            break;
          case MICGAIN:
            {
              UInt16 ms;
              // The high byte is the internal gain and the low byte the external gain: a value
              // read as 0x0A08 gives MicGainInt 0x0A and MicGainExt 0x08, matching the packing in
              // Save.
              Conversions.HexStringToUInt(vAttrib.Value, out ms);
              micGainExt = (byte)(ms & 0xFF);
              micGainInt = (byte)(ms >> 8);
            }
            break;
          case AVCVOLUME:
            Conversions.HexStringToByte(vAttrib.Value, out avcVolumes);
            break;
          case MICGAINGOOSE:
            Conversions.HexStringToByte(vAttrib.Value, out micGainGoose);
            break;
        };
      }
    }

    private const string IDENTIFIER = "def";
    private const string AVCLEVELS = "avclevels";
    private const string MICGAIN = "micgain";
    private const string AVCVOLUME = "avcvolume";
    private const string MICGAINGOOSE = "micgaingoose";

    private byte levels;
    private byte avcVolumes;
    private byte micGainInt;
    private byte micGainExt;
    private byte micGainGoose;
    #endregion

    #region public methodes...

    /// <summary>
    /// AVC-Level
    /// </summary>
    public byte Levels
    {
      get { return levels; }
      set { levels = value; }
    }

    /// <summary>
    /// Einstellungen für AVC auf digitalen Konsolen
    /// </summary>
    public byte AVCVolumes
    {
      get { return avcVolumes; }
      set { avcVolumes = value; }
    }

    /// <summary>
    /// Interner Mikrofonverstärkung
    /// </summary>
    public byte MicGainInt
    {
      get { return micGainInt; }
      set { micGainInt = value; }
    }

    /// <summary>
    /// Externe Mikrofonverstärkung
    /// </summary>
    public byte MicGainExt
    {
      get { return micGainExt; }
      set { micGainExt = value; }
    }

    /// <summary>
    /// Gooseneck-Miro-Grundverstärkung
    /// </summary>
    public byte MicGainGoose
    {
      get { return micGainGoose; }
      set { micGainGoose = value; }
    }

    /// <summary>
    /// weist den zu ladenden Konfigurations-Wert als zum "diversen" Bereich zugeordnet aus.
    /// </summary>
    public static bool IsValue(XmlAttribute attrib)
    {
      // Only an id equal to IDENTIFIER marks this group; a null attribute throws here.
      if (attrib.Value.CompareTo(IDENTIFIER) == 0)
        return true;
      else
        return false;
    }

    /// <summary>
    /// Unlike ToClientData, this does not check for null, so clientData and its DSPParam must be
    /// present; HasGooseneck is not copied.
    /// </summary>
    public void FromClientData(IClientAudioData clientData)
    {
      AVCVolumes = clientData.DSPParam.AVCVolume;
      Levels = clientData.DSPParam.Levels;
      MicGainInt = clientData.DSPParam.MicGainInt;
      MicGainExt = clientData.DSPParam.MicGainExt;
      MicGainGoose = clientData.DSPParam.MicGainGoose;
    }

    public void ToClientData(IClientAudioData clientData)
    {
      // Without data or DSP parameters nothing is written and the call simply returns.
      if (clientData == null || clientData.DSPParam == null)
        return;

      clientData.DSPParam.AVCVolume = AVCVolumes;
      clientData.DSPParam.Levels = Levels;
      clientData.DSPParam.MicGainInt = MicGainInt;
      clientData.DSPParam.MicGainExt = MicGainExt;
      clientData.DSPParam.MicGainGoose = MicGainGoose;
    }

    #endregion

    internal void Save(XmlNode parent, XmlDocument doc)
    {
      // Writes one group element with id IDENTIFIER followed by four items. The constructor
      // matches items by id, so their order does not matter for loading.
      XmlElement group = doc.CreateElement(AudioConfigSettings.GROUP);
      XmlAttribute group_attrib = doc.CreateAttribute(AudioConfigSettings.ID);
      group_attrib.Value = IDENTIFIER;
      group.Attributes.Append(group_attrib);
      parent.AppendChild(group);

      XmlElement item;

      item = doc.CreateElement(AudioConfigSettings.ITEM);
      group_attrib = doc.CreateAttribute(AudioConfigSettings.ID);
      group_attrib.Value = AVCLEVELS;
      item.Attributes.Append(group_attrib);

      group_attrib = doc.CreateAttribute(AudioConfigSettings.VALUE);
      group_attrib.Value = Conversions.ByteToHexString(levels);
      item.Attributes.Append(group_attrib);

      group.AppendChild(item);

      item = doc.CreateElement(AudioConfigSettings.ITEM);
      group_attrib = doc.CreateAttribute(AudioConfigSettings.ID);
      group_attrib.Value = AVCVOLUME;
      item.Attributes.Append(group_attrib);

      group_attrib = doc.CreateAttribute(AudioConfigSettings.VALUE);
      group_attrib.Value = Conversions.ByteToHexString(avcVolumes);
      item.Attributes.Append(group_attrib);

      group.AppendChild(item);

      item = doc.CreateElement(AudioConfigSettings.ITEM);
      group_attrib = doc.CreateAttribute(AudioConfigSettings.ID);
      group_attrib.Value = MICGAIN;
      item.Attributes.Append(group_attrib);

      // Packs the internal gain into the high byte and the external gain into the low byte: 0x0A
      // and 0x08 give 0x0A08. The largest possible result, 0xFFFF, still fits a UInt16.
      UInt16 hvalue = (ushort)((micGainInt << 8) + micGainExt);      
      group_attrib = doc.CreateAttribute(AudioConfigSettings.VALUE);
      group_attrib.Value = Conversions.UIntToHexString(hvalue);
      item.Attributes.Append(group_attrib);

      group.AppendChild(item);

      item = doc.CreateElement(AudioConfigSettings.ITEM);
      group_attrib = doc.CreateAttribute(AudioConfigSettings.ID);
      group_attrib.Value = MICGAINGOOSE;
      item.Attributes.Append(group_attrib);

      group_attrib = doc.CreateAttribute(AudioConfigSettings.VALUE);
      group_attrib.Value = Conversions.ByteToHexString(micGainGoose);
      item.Attributes.Append(group_attrib);

      group.AppendChild(item);
    }
  }
}
