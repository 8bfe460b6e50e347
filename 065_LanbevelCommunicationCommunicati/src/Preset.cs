using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Lanbevel.Communication.CommunicationCCT
{
    /// <summary>
    /// A plain list of presets with no behaviour of its own.
    /// </summary>
    class Presets : List<Preset>
    {
        public Presets():base()
	    {
	    }
    }

	/// <summary>
	/// Class Preset.
	/// </summary>
	class Preset : IComparable<Preset>
	{
		#region Static Fields
		private static string SETTINGS = "eqsettings";
		private static string GROUP = "group";
		private static string ID = "id";
		private const string GRP_MIC = "mic";
		private const string GRP_LS = "ls";
		internal static string EXTENSION = "eq";
		#endregion

		private EqualizerSettings eqSettings;
		private string text;
		private string file;
		
		#region Public Methods
		/// <summary>
		/// Initializes a new instance of the <see cref="Preset"/> class.
		/// </summary>
		/// <param name="preset">The preset.</param>
		/// <param name="text">The text.</param>
		internal Preset(EqualSettingsPreset preset, string text)
		{
			// An empty file marks a built-in preset. IsFilePreset and ToString depend on this, so
			// file must never be null.
			this.file = string.Empty;
			this.text = text;
			this.eqSettings = new EqualizerSettings(preset);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Preset"/> class.
		/// </summary>
		/// <param name="settings">The settings.</param>
		/// <param name="file">The file.</param>
		internal Preset(EqualizerSettings settings, string file)
		{
			// A file preset has empty text, so it sorts ahead of named built-in presets in
			// CompareTo. The settings object is kept by reference, not copied.
			this.text = string.Empty;
			this.eqSettings = settings;
			this.file = file;
		}

		/// <summary>
		/// Gets a value indicating whether this instance is file preset.
		/// </summary>
		/// <value><c>true</c> if this instance is file preset; otherwise, <c>false</c>.</value>
		public bool IsFilePreset
		{
			get
			{
				if (file.Length > 0)
					return true;
				return false;
			}
		}

		/// <summary>
		/// Gets the equalizer settings.
		/// </summary>
		/// <value>The equalizer settings.</value>
		public EqualizerSettings EqualizerSettings
		{
			get { return this.eqSettings; }
		}
		#endregion

		#region Internal Methods

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents this instance.</returns>
		public override string ToString()
		{
			if (IsFilePreset)
			{
				// File presets show only the file name, without the folder.
				return Path.GetFileName(file);
			}
			return this.text;
		}

		/// <summary>
		/// Loads the specified file name.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <returns>Preset.</returns>
		internal static Preset Load(string fileName)
		{
			// A missing file gives null rather than an exception, so callers must check for it. A
			// malformed file still throws from XmlDocument.Load.
			if (!File.Exists(fileName))
			{
				return null;
			}

			XmlDocument doc = new XmlDocument();
			doc.Load(fileName);
			XmlElement root = doc.DocumentElement;
			// Starts from Linear, so any band or group absent from the file stays 0 and the
			// equalizer stays off.
			EqualizerSettings settings = new EqualizerSettings();
			foreach (XmlNode groupNode in root)
			{
				// Every child of the root must have an "id" attribute. Groups other than "mic" and
				// "ls" are ignored. If a group appears twice, the later one overwrites matching
				// bands.
				switch (groupNode.Attributes[ID].Value)
				{
					case GRP_MIC:
						settings.SetMicValues(groupNode);
						break;

					case GRP_LS:
						settings.SetLSValues(groupNode);
						break;
				}
			}
			return new Preset(settings, fileName);
		}

		/// <summary>
		/// Saves the specified preset.
		/// </summary>
		/// <param name="preset">The preset.</param>
		/// <param name="fileName">Name of the file.</param>
		/// <returns><c>true</c> if successful, <c>false</c> otherwise.</returns>
		internal static bool Save(Preset preset, string fileName)
		{
			// An existing file is removed before the new document is built. If a later step
			// throws, the old file is already gone. The method returns true whenever it finishes
			// without throwing.
			if (File.Exists(fileName))
			{
				File.Delete(fileName);
			}

			XmlDocument doc = new XmlDocument();

			XmlElement root = doc.CreateElement(SETTINGS);
			doc.AppendChild(root);

			// Mic
			XmlElement element = doc.CreateElement(GROUP);
			XmlAttribute attr = doc.CreateAttribute(ID);
			attr.Value = GRP_MIC;
			element.Attributes.Append(attr);
			preset.eqSettings.SaveMicValues(element, doc);
			root.AppendChild(element);

			// LS
			element = doc.CreateElement(GROUP);
			attr = doc.CreateAttribute(ID);
			attr.Value = GRP_LS;
			element.Attributes.Append(attr);
			preset.eqSettings.SaveLSValues(element, doc);
			root.AppendChild(element);

			doc.Save(fileName);
			return true;
		}

		#endregion

		#region IComparable<Preset> Members

		/// <summary>
		/// Compares to.
		/// </summary>
		/// <param name="other">The other.</param>
		/// <returns>Int32.</returns>
		public int CompareTo(Preset other)
		{
			// Presets are ordered by text first, then by file path, then by settings. The last
			// step gives only 0 or 1, so two presets with the same names are never ordered by
			// their values.
			int result = this.text.CompareTo(other.text);
			if (result != 0)
				return result;
			result = this.file.CompareTo(other.file);
			if (result != 0)
				return result;
			return this.eqSettings.CompareTo(other.eqSettings);
		}

		#endregion
	}
}
