using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.Common.Defines;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
	/// <summary>
	/// Download data for one target, which is a station, a substation or a card; which constructor
	/// was used fixes the kind.
	/// </summary>
	public class FirmwareDLData : IFirmwareDLData
	{
		private bool isCard;
		private bool isSubStation;
		private bool isExtendedClient;

		/// <summary>
		/// Konstruktor der Klasse FirmwareDLData; stellt Daten fuer eine Einzelstation dar
		/// </summary>
		/// <param name="isPasswd">enthaelt ISNammer, Name und Passwort</param>
		/// <param name="stationType">StationTyp</param>
		/// <param name="address">Addresse</param>
		/// <param name="isVersionOld">alte Firmwareversion einer Station</param>
		public FirmwareDLData(IISPasswd isPasswd, StationTypes stationType, IAddress address, IVersionInfo isVersionOld) : this(isPasswd, stationType, address, isVersionOld, null)
		{
		}

		/// <summary>
		/// Station without an extended address: no extended client, driver class 0.
		/// </summary>
		public FirmwareDLData(IISPasswd isPasswd, StationTypes stationType, IAddress address, IVersionInfo isVersionOld, ExStationType exStationType) : this(isPasswd, stationType, address, isVersionOld, exStationType, null, 0, 0)
		{
		}

		/// <summary>
		/// Station with an extended address, which makes it an extended client.
		/// </summary>
		public FirmwareDLData(IISPasswd isPasswd, StationTypes stationType, IAddress address, IVersionInfo isVersionOld, IAddress extendedAddress, byte driverClass) : this(isPasswd, stationType, address, isVersionOld, null, extendedAddress, driverClass, 0)
		{
		}
		/// <summary>
		/// Konstruktor der Klasse FirmwareDLData; stellt Daten fuer eine Einzelstation dar
		/// </summary>
		/// <param name="isPasswd">enthaelt ISNammer, Name und Passwort</param>
		/// <param name="stationType">StationTyp</param>
		/// <param name="address">Addresse</param>
		/// <param name="isVersionOld">alte Firmwareversion einer Station</param>
		/// <param name="exStationType">Extended station type of booth station</param>
		/// <param name="firmwareClass">FirmwareClass* for CCT Serial Station firmware download</param>
		public FirmwareDLData(IISPasswd isPasswd, StationTypes stationType, IAddress address, IVersionInfo isVersionOld, ExStationType exStationType,
			byte firmwareClass) : this(isPasswd, stationType, address, isVersionOld, exStationType, null, 0, firmwareClass)
		{
		}

		public FirmwareDLData(IISPasswd isPasswd, StationTypes stationType, IAddress address, IVersionInfo isVersionOld,
			IAddress extendedAddress, byte driverClass, byte firmwareClass) : this(isPasswd, stationType, address, isVersionOld, null, extendedAddress, driverClass, firmwareClass)
		{
		}

		/// <summary>
		/// Every station constructor ends here; isCard and isSubStation stay false.
		/// </summary>
		public FirmwareDLData(IISPasswd isPasswd, StationTypes stationType, IAddress address, IVersionInfo isVersionOld, ExStationType exStationType,
			IAddress extendedAddress, byte driverClass, byte firmwareClass)
		{
			this.ISPasswd = isPasswd;
			this.StationType = stationType;
			this.FirmwareClass = firmwareClass;
			this.isCard = false;
			this.Address = address;
			this.ISVersionOld = isVersionOld;
			this.isSubStation = false;
			this.SubProcessor = false;

			//see if it is a extended client
			if (extendedAddress == null)
			{
				// ExStationType is only kept for non-extended stations; with an extended address
				// it is ignored and stays at its default.
				this.isExtendedClient = false;
				this.ExStationType = exStationType;
			}
			else
			{
				// For extended clients ExtendedAddress and DriverClass are set instead, so
				// ExStationType stays unset.
				this.isExtendedClient = true;
				this.ExtendedAddress = extendedAddress;
				this.DriverClass = driverClass;
			}
			// Processed starts false and is set by the caller once this record has been handled.
			this.Processed = false;
		}

		/// <summary>
		/// Konstruktor der Klasse FirmwareDLData; stellt Daten fuer eine Einzelstation dar
		/// </summary>
		/// <param name="isPasswd">enthaelt ISNammer, Name und Passwort</param>
		/// <param name="subStationType">SubStationTyp</param>
		/// <param name="address">Addresse</param>
		/// <param name="isVersionOld">alte Firmwareversion einer Station</param>
		public FirmwareDLData(IISPasswd isPasswd, SubStationTypes subStationType, IAddress address, IVersionInfo isVersionOld) : this(isPasswd, subStationType, address, isVersionOld, 0)
		{
		}

		/// <summary>
		/// Konstruktor der Klasse FirmwareDLData; stellt Daten fuer eine Einzelstation dar
		/// </summary>
		/// <param name="isPasswd">enthaelt ISNammer, Name und Passwort</param>
		/// <param name="subStationType">SubStationTyp</param>
		/// <param name="address">Addresse</param>
		/// <param name="isVersionOld">alte Firmwareversion einer Station</param>
		/// <param name="firmwareClass">FirmwareClass* for CCT Serial Station firmware download</param>
		public FirmwareDLData(IISPasswd isPasswd, SubStationTypes subStationType, IAddress address, IVersionInfo isVersionOld, byte firmwareClass)
		{
			// Substation records leave StationType, ExtendedAddress and DriverClass at their
			// defaults.
			this.ISPasswd = isPasswd;
			this.SubStationType = subStationType;
			this.FirmwareClass = firmwareClass;
			this.isCard = false;
			this.Address = address;
			this.ISVersionOld = isVersionOld;
			this.isSubStation = true;
			this.SubProcessor = false;
			this.isExtendedClient = false;
			this.Processed = false;
		}

		/// <summary>
		/// Konstruktor der Klasse FirmwareDLData; stellt Daten fuer eine Einzelstation dar
		/// </summary>
		/// <param name="isPasswd">enthaelt ISNammer, Name und Passwort</param>
		/// <param name="cardType">Kartentyp (z.B. CT_PreAmplifier)</param>
		/// <param name="address">Addresse</param>
		/// <param name="isVersionOld">alte Firmwareversion einer Station</param>
		public FirmwareDLData(IISPasswd isPasswd, Cards cardType, IAddress address, IVersionInfo isVersionOld) : this(isPasswd, cardType, address, isVersionOld, 0)
		{
		}

		/// <summary>
		/// Konstruktor der Klasse FirmwareDLData; stellt Daten fuer eine Einzelstation dar
		/// </summary>
		/// <param name="isPasswd">enthaelt ISNammer, Name und Passwort</param>
		/// <param name="cardType">Kartentyp (z.B. CT_PreAmplifier)</param>
		/// <param name="address">Addresse</param>
		/// <param name="isVersionOld">alte Firmwareversion einer Station</param>
		/// <param name="sftpDownloadSettings"></param>
		public FirmwareDLData(IISPasswd isPasswd, Cards cardType, IAddress address, IVersionInfo isVersionOld, string serialNr, ISftpDownloadSettings sftpDownloadSettings) : this(isPasswd, cardType, address, isVersionOld, 0, serialNr, sftpDownloadSettings)
		{
		}

		/// <summary>
		/// Konstruktor der Klasse FirmwareDLData; stellt Daten fuer eine Einzelstation dar
		/// </summary>
		/// <param name="isPasswd">enthaelt ISNammer, Name und Passwort</param>
		/// <param name="cardType">Kartentyp (z.B. CT_PreAmplifier)</param>
		/// <param name="address">Addresse</param>
		/// <param name="isVersionOld">alte Firmwareversion einer Station</param>
		/// <param name="cardBlockCount">Firmware block count to download</param>
		public FirmwareDLData(IISPasswd isPasswd, Cards cardType, IAddress address, IVersionInfo isVersionOld,
			ushort cardBlockCount) : this(isPasswd, cardType, address, isVersionOld, cardBlockCount, string.Empty, null)
		{
		}

		/// <summary>
		/// Every card constructor ends here; cards are never substations or extended clients.
		/// </summary>
		public FirmwareDLData(IISPasswd isPasswd, Cards cardType, IAddress address, IVersionInfo isVersionOld, ushort cardBlockCount, string serialNr, ISftpDownloadSettings sftpDownloadSettings)
		{
			this.ISPasswd = isPasswd;
			this.CardType = cardType;
			this.isCard = true;
			this.Address = address;
			this.ISVersionOld = isVersionOld;
			this.isSubStation = false;
			this.SubProcessor = false;
			this.CardBlockCount = cardBlockCount;
			this.isExtendedClient = false;
			// Callers that pass no serial number get an empty string, not null.
			this.SerialNr = serialNr;
			this.Processed = false;
			// Only the SFTP card path passes settings; the other card constructors leave this
			// null.
			SftpDownloadSettings = sftpDownloadSettings;
		}

		/// <summary>
		/// Property, welche einen die Addresse der Station zurueckliefert
		/// </summary>
		public IAddress Address { get; private set; }

		/// <summary>
		/// Property, welche einen den Kartentyp zurueckliefert
		/// </summary>
		public Cards CardType { get; private set; }

		/// <summary>
		/// Property, welche einen die ISPasswd zurueckliefert
		/// </summary>
		public IISPasswd ISPasswd { get; private set; }

		/// <summary>
		/// Property, welche einen die StationType zurueckliefert
		/// </summary>
		public StationTypes StationType { get; private set; }

		/// <summary>
		/// Property, welche die SubStationType zurueckliefert
		/// </summary>
		/// <returns>besondereStationType</returns>
		public SubStationTypes SubStationType { get; private set; }

		/// <summary>
		/// Property, welche einen die alte ISFirmware zurueckliefert
		/// </summary>
		public IVersionInfo ISVersionOld { get; set; }

		/// <summary>
		/// Property, welche die erweiterte Addresse zurueckliefert
		/// </summary>
		public IAddress ExtendedAddress { get; private set; }

		/// <summary>
		/// Property, welche die DriverClass zurueckliefert
		/// </summary>
		public byte DriverClass { get; private set; }

		/// <summary>
		/// Property, welche die FirmwareClass zurueckliefert
		/// </summary>
		public byte FirmwareClass { get; private set; }

		/// <summary>
		/// Property, welche zurueckliefert, ob das Update fuer diesen Datensatz
		/// bereits durchgefuehrt wurde
		/// </summary>
		public bool Processed { get; set; }

		/// <summary>
		/// Property, welche zurueckliefert, ob das Update fuer diesen Datensatz ein Subprocessor ist
		/// </summary>
		public bool SubProcessor { get; set; }

		/// <summary>
		/// Property, welche einen die ExStationType zurueckliefert
		/// </summary>
		public ExStationType ExStationType { get; set; }

		public string SerialNr { get; private set; }

		public ushort CardBlockCount { get; private set; }

		#region newSisSoftware extension

		public ISftpDownloadSettings SftpDownloadSettings { get; set; }
		#endregion newSisSoftware extension
		/// <summary>
		/// Diese Methode liefert zurueck, ob ein Update fuer eine Karte oder eine Station
		/// vorgesehen ist
		/// </summary>
		/// <returns>true - Karte; false - Station</returns>
		public bool IsCard()
		{
			return this.isCard;
		}

		/// <summary>
		/// This method is determine is it a substation
		/// </summary>
		/// <returns>true - SubStation; false - keine SubStation</returns>
		public bool IsSubStation()
		{
			return this.isSubStation;
		}

		/// <summary>
		/// This method is determine is it a sub Processor
		/// </summary>
		/// <returns>isPrcessor</returns>
		public bool IsSubProcessor()
		{
			// Unlike the other kinds this flag is settable, so the answer can change after
			// construction.
			return this.SubProcessor;
		}

		public bool IsExtendedClient()
		{
			return this.isExtendedClient;
		}
	}
}
