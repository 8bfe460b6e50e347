using System.Xml.Serialization;
using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.CommunicationCCT {
	/// <summary>
	/// This event handler is called when a card of a station is restarted.
	/// </summary>
	/// <param name="isNr">The IS number of the card that is restarted.</param>
	/// <param name="address">The address of the card that is restarted.</param>
	/// <param name="cardType">One of the CardType values.</param>
	public delegate void RestartCardFinishedEventHandler(IISNr isNr, IAddress address, Cards cardType);

	/// <summary>
	/// This event handler is called when the software version of a card is received after a restart.
	/// </summary>
	/// <param name="isNr">The IS number of the card that is restarted.</param>
	/// <param name="address">The address of the card that is restarted.</param>
	/// <param name="cardType">One of the CardType values.</param>
	/// <param name="versions">The software versions received after the restart.</param>
	public delegate void RestartCardSWVersionEventHandler(IISNr isNr, IAddress address, Cards cardType, IVersionInfos versions);

	/// <summary>
	/// This event handler is called if an IS restart causes an error. This can happen for restarting an IS (ES,
	/// IS, LIS, SIS) or for restarting a SIS in the managed restart mode.
	/// </summary>
	/// <param name="isNr">The IS number of the IS which has an error while restarted.</param>
	/// <param name="error">One of the ISRestartError values.</param>
	public delegate void RestartErrorEventHandler(IISNr isNr, ISRestartError error);

	/// <summary>
	/// This enumeration describes the caller of the IS restart routine.
	/// </summary>
	public enum RestartHost {
		/// <summary>
		/// The send procedure calls the restart.
		/// </summary>
		SendForm,

		/// <summary>
		/// The restart tool calls it.
		/// </summary>
		RestartForm,

		/// <summary>
		/// The license procedure calls it.
		/// </summary>
		LicenseForm,

		/// <summary>
		/// The software download procedure calls it.
		/// </summary>
		DownloadForm,

		/// <summary>
		/// The caller of the procedure is not known or is not set with a valid value.
		/// </summary>
		Unknown,

		// The callers the message groups and the download form name.
		None,
		IntercomServer,
		ManagedRestartClient,
		ManagedRestartClientAndIntercomServer,
		Client,
		Station,
		GUIStartAllManaged
	};

	/// <summary>
	/// This event handler is called when the station restart is finished.
	/// </summary>
	/// <param name="isNr">The IS number of the station that is restarted.</param>
	/// <param name="address">The address of the station that is restarted.</param>
	/// <param name="stationType">One of the stationtype values.</param>
	/// <param name="subStation">True if it is a sub station or false if is isn't a sub station.</param>
	/// <param name="extendedClient">True if the exec2 is extended exec2 client (need some time because depending on the card count
	/// of timing has to be made) or false if it normal (or not a client).</param>
	public delegate void RestartStationFinishedEventHandler(IISNr isNr, IAddress address, byte stationType, bool subStation, bool extendedClient);

	/// <summary>
	/// This event handler is called when the IS software version is received after an station restart.
	/// </summary>
	/// <param name="isNr">The IS number of the station that is restarted.</param>
	/// <param name="versions">The versions received.</param>
	public delegate void RestartISSWVersionEventHandler(IISNr isNr, IVersionInfos versions);

	/// <summary>
	/// This event handler is called when an station restart is finished.
	/// </summary>
	/// <param name="isNr">The IS number of the station which software version is received.</param>
	/// <param name="address">The address station which software version is received.</param>
	/// <param name="stationType">The type of the station.</param>
	/// <param name="subStation">True if it is a sub station or false if is isn't a sub station.</param>
	/// <param name="extendedClient">True if the exec2 is extended exec2 client (need some time because depending on the card count
	/// of timing has to be made) or false if it normal (or not a client).</param>
	/// <param name="versions">The software versions received after the restart (of timing card or other card types).</param>
	public delegate void RestartStationSWVersionEventHandler(IISNr isNr, IAddress address, byte stationType, bool subStation, bool extendedClient, IVersionInfos versions);
}
