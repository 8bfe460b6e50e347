using Lanbevel.Communication.Common.Cct.Download;

namespace Lanbevel.Communication.MessageLayer
{
	/// <summary>
	/// One firmware file to send, with the per-device records that should receive it.
	/// </summary>
	public class FirmwareFile : IFirmwareFile
	{
		private FirmwareDLDatas data;
		private string fileName;
		private GEHFile gehFile;
		private bool loaded;
		private bool isISFile;
		private ushort blockNumber;

		/// <summary>
		/// Standard constructor of the FirmwareFile class
		/// </summary>
		/// <param name="gehFile">gehFile is for isFilesInterface used </param>
		/// <param name="fileName"></param>
		/// <param name="loaded"></param>
		/// <param name="isISFile"></param>
		public FirmwareFile(GEHFile gehFile, string fileName, bool loaded, bool isISFile) : this(gehFile, fileName, loaded, isISFile, 0)
		{
		}

		/// <summary>
		/// Constructor of the FirmwareFile class, allows the creation
		/// of FirmwareFiles by means of blocks
		/// </summary>
		/// <param name="gehFile">gehFile is for isFilesInterface used </param>
		/// <param name="fileName"></param>
		/// <param name="loaded"></param>
		/// <param name="isISFile"></param>
		/// <param name="blockNumber">is valid for preAudioTags (posErrors)</param>
		public FirmwareFile(GEHFile gehFile, string fileName, bool loaded, bool isISFile, ushort blockNumber)
		{
			// A null gehFile leaves GEHFile null and IsSisFile false.
			if (gehFile != null)
			{
				// Stores a clone, so later changes to the caller's GEHFile do not reach this file.
				this.gehFile = (gehFile.Clone() as GEHFile);
				this.IsSisFile = gehFile.FileType == DownloadFileType.Sis;
			}

			this.fileName = fileName;
			this.loaded = loaded;
			this.isISFile = isISFile;
			this.blockNumber = blockNumber;
			// Starts with an empty device list; callers fill it through Data.
			this.data = new FirmwareDLDatas();
		}

		public IFirmwareDLDatas Data
		{
			get { return this.data; }
		}

		public string FileName
		{
			get { return this.fileName; }
		}

		public GEHFile GEHFile
		{
			get { return this.gehFile; }
		}

		public bool Loaded
		{
			get { return this.loaded; }
		}

		public bool IsISFile
		{
			get { return this.isISFile; }
		}

		public ushort BlockNumber
		{
			get { return this.blockNumber; }
		}

		#region newSisSoftware extension

		public bool IsSisFile { get; private set; }

		#endregion
	}
}
