using System.Xml;
using System.IO;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.CommunicationCCT
{
  /// <summary>
  /// Enthaelt die Settings welche von der AudioConfigTool benoetigt werden. 
  /// Die Daten können mittels statischer Methoden aus einer XML-Datei geladen und gespeichert werden.
  /// </summary>
  internal class AudioConfigSettings
  {
    /// <summary>
    /// Names of the XML elements and attributes used by Load, Save, Volumes and DefinedValues.
    /// Changing them makes existing files unreadable.
    /// </summary>
    static AudioConfigSettings()
    {
      SETTINGS = "acsettings";
      GROUP = "group";
      ITEM = "item";
      ID = "id";
      VALUE = "value";
      EXTENSION = "acs";
    }

    internal AudioConfigSettings(DSVolume.VolumesDataTable volumeTable)
    {
      CreateDefault(volumeTable);
    }

    /// <summary>
    /// not visible for client
    /// </summary>
    private AudioConfigSettings()
    {
      this.volumes = null;
      this.values = null;
    }

    private Volumes volumes;
    private DefinedValues values;

    public Volumes Volumes
    {
      get { return volumes; }
    }

    public DefinedValues Values
    {
      get { return values; }
    }

    /// <summary>
    /// Hilfsmethode zum Laden einer XML-Datei mit AudioConfigSettings
    /// </summary>
    /// <param name="fileName">Datei mit Pfad</param>
    public static AudioConfigSettings Load(string fileName)
    {
      // A missing file gives null rather than an exception. A file that exists but is malformed
      // still throws from doc.Load.
      if (!File.Exists(fileName))
      {
        return null;
      }

      XmlDocument doc = new XmlDocument();
      // No resolver, so external entities and DTDs referenced by the file are not fetched.
      doc.XmlResolver = null;
      doc.Load(fileName);

      XmlElement root = doc.DocumentElement;

      // Groups missing from the file leave Volumes or Values null. If a group appears twice, the
      // last one wins.
      AudioConfigSettings settings = new AudioConfigSettings();

      foreach (XmlNode node in root)
      {
        // Every child of the root must carry an id attribute, otherwise IsVolume or IsValue gets
        // null.
        XmlAttribute idAttrib = node.Attributes[AudioConfigSettings.ID];
        if (Lanbevel.Communication.CommunicationCCT.Volumes.IsVolume(idAttrib))
        {
          settings.volumes = new Volumes(node);
        }
        else if (DefinedValues.IsValue(idAttrib))
        {
          settings.values = new DefinedValues(node);
        }
      }

      return settings;
    }

    /// <summary>
    /// Hilfsmethode zum Speichern einer XML-Datei mit AudioConfigSettings.
    /// Bereits existierende Datei wird ggf. überschrieben.
    /// </summary>
    /// <param name="settings">Settings, die gespeichert werden sollen</param>
    /// <param name="fileName">Datei mit Pfad</param>
    public static void Save(AudioConfigSettings settings, string fileName)
    {
      // Deleted up front, so the old file is already gone if writing the new one fails.
      if (File.Exists(fileName))
      { // file already exist -> delete first
        File.Delete(fileName);
      }

      XmlDocument doc = new XmlDocument();
      XmlElement root = doc.CreateElement(AudioConfigSettings.SETTINGS);
      doc.AppendChild(root);

      // Values are written before volumes. Load does not depend on this order.
      if (settings.values != null)
      {
        settings.values.Save(root, doc);
      }
      if (settings.volumes != null)
      {
        settings.volumes.Save(root, doc);
      }

      doc.Save(fileName);
    }

    #region internal things...

    internal static string SETTINGS { get; set; }
    internal static string GROUP { get; set; }
    internal static string ITEM { get; set; }
    internal static string ID { get; set; }
    internal static string VALUE { get; set; }
    internal static string EXTENSION { get; set; }

    private void CreateDefault(DSVolume.VolumesDataTable volumeTable)
    {
      this.volumes = new Volumes();
      foreach (DSVolume.VolumesRow row in volumeTable)
      {
        // Master rows get no default entry.
        if (!row.IsMaster)
        {
          this.volumes.Add(new Volume(row.VolumeIndex, row.DefaultValue));
        }
      }

      values = new DefinedValues();
      // Defaults for a fresh set: AVC and levels off, all three microphone gains at 0x08.
      values.AVCVolumes = 0;
      values.Levels = 0;
      values.MicGainInt = 0x08;
      values.MicGainExt = 0x08;
      values.MicGainGoose = 0x08;
    }

    #endregion
  }
}
