using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.CommunicationCCT
{
  /// <summary>
  /// One volume of the audio config settings: its index and its raw byte.
  /// </summary>
  internal class Volume
  {
    internal Volume(ushort index, byte value)
    {
      Index = index;
      Value = value;
    }

    public ushort Index { get; private set; }

    public byte Value { get; private set; }
  }

  /// <summary>
  /// The volumes of the audio config settings: a group with id "vol", one item per volume (id the
  /// index, value the raw byte, both hex).
  /// </summary>
  internal class Volumes : IEnumerable<Volume>
  {
    private const string IDENTIFIER = "vol";

    private readonly List<Volume> volumes = new List<Volume>();

    internal Volumes()
    {
    }

    /// <summary>
    /// Builds the volumes from a "vol" group; every item needs both id and value attributes.
    /// </summary>
    internal Volumes(XmlNode node)
    {
      foreach (XmlNode item in node)
      {
        ushort index;
        byte value;
        Conversions.HexStringToUInt(item.Attributes[AudioConfigSettings.ID].Value, out index);
        Conversions.HexStringToByte(item.Attributes[AudioConfigSettings.VALUE].Value, out value);
        Add(new Volume(index, value));
      }
    }

    /// <summary>
    /// Marks the group to load as the volumes; the attribute must not be null.
    /// </summary>
    public static bool IsVolume(XmlAttribute attrib)
    {
      return attrib.Value.CompareTo(IDENTIFIER) == 0;
    }

    public void Add(Volume volume)
    {
      volumes.Add(volume);
    }

    internal void Save(XmlNode parent, XmlDocument doc)
    {
      XmlElement group = doc.CreateElement(AudioConfigSettings.GROUP);
      XmlAttribute attrib = doc.CreateAttribute(AudioConfigSettings.ID);
      attrib.Value = IDENTIFIER;
      group.Attributes.Append(attrib);
      parent.AppendChild(group);

      foreach (Volume volume in volumes)
      {
        XmlElement item = doc.CreateElement(AudioConfigSettings.ITEM);
        attrib = doc.CreateAttribute(AudioConfigSettings.ID);
        attrib.Value = Conversions.UIntToHexString(volume.Index);
        item.Attributes.Append(attrib);

        attrib = doc.CreateAttribute(AudioConfigSettings.VALUE);
        attrib.Value = Conversions.ByteToHexString(volume.Value);
        item.Attributes.Append(attrib);

        group.AppendChild(item);
      }
    }

    public IEnumerator<Volume> GetEnumerator()
    {
      return volumes.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }
}
