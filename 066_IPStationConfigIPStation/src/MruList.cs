using System.Collections.Generic;
using System.IO;

namespace IPStationConfig.IPStation
{
	/// <summary>
	/// Recently used station-list files, newest first, up to ten; kept in the settings file.
	/// </summary>
	public class MruList
	{
		private const int MaxEntries = 10;

		public List<MruItem> Entries { get; set; } = new List<MruItem>();

		public void AddEntry(string fileName)
		{
			Entries.RemoveAll(item => string.Equals(item.FileName, fileName, System.StringComparison.OrdinalIgnoreCase));
			Entries.Insert(0, new MruItem { FileName = fileName });
			if (Entries.Count > MaxEntries)
				Entries.RemoveRange(MaxEntries, Entries.Count - MaxEntries);
		}
	}

	public class MruItem
	{
		private const int MaxLength = 50;

		public string FileName { get; set; } = "";

		/// <summary>
		/// The file name for the menu: a long path keeps its root and its end, with "..." between.
		/// </summary>
		public string TrimmedFileName
		{
			get
			{
				if (FileName.Length <= MaxLength)
					return FileName;
				string name = Path.GetFileName(FileName);
				string root = Path.GetPathRoot(FileName);
				return root + "..." + Path.DirectorySeparatorChar + name;
			}
		}
	}
}
