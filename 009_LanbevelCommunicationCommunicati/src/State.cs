namespace Lanbevel.Communication.CommunicationCCT {
	/// <summary>
	/// This enumeration describes all possible states of the send process of a station icon.
	/// </summary>
	public enum State {
		/// <summary>
		/// New station
		/// </summary>
		New,

		/// <summary>
		/// No communication with station
		/// </summary>
		Offline,

		/// <summary>
		/// Station reached
		/// </summary>
		Reached,

		/// <summary>
		/// Receiving initial data
		/// </summary>
		Receiving,

		/// <summary>
		/// Failure
		/// </summary>
		Failure,

		/// <summary>
		/// OK
		/// </summary>
		Ok,

		/// <summary>
		/// Settings modified
		/// </summary>
		Modified,

		/// <summary>
		/// Sending settings
		/// </summary>
		Sending,

		/// <summary>
		/// Connected with station
		/// </summary>
		Connected,

		/// <summary>
		/// Wrong password
		/// </summary>
		WrongPassword,

		/// <summary>
		/// Password input cancelled
		/// </summary>
		PasswordInputCanceled,

		/// <summary>
		/// Warning
		/// </summary>
		Warning,

		/// <summary>
		/// Wrong IS version number
		/// </summary>
		WrongISVersion,

		/// <summary>
		/// Filtered by SIS filter
		/// </summary>
		Filtered,

		/// <summary>
		/// Data found in downloader file but no data found on the non active boot image
		/// </summary>
		NotDownloadAble,

		/// <summary>
		/// Failure: no SIS master data on the system later than on the configs
		/// </summary>
		SisMasterDataNotReceived = 15,

		/// <summary>
		/// Station in safe mode
		/// </summary>
		SafeMode = 16,

		/// <summary>
		/// Wrong IS type number
		/// </summary>
		WrongISType = 17,

		/// <summary>
		/// Config files got changed
		/// </summary>
		ManagedRestartConfigChanged = 18,

		/// <summary>
		/// Config files got changed, no restart
		/// </summary>
		ManagedRestartConfigChangedNoRestart = 20,

		/// <summary>
		/// Restart canceled
		/// </summary>
		ManagedRestartRestartCanceled = 21,


		/// <summary>
		/// Waits for restart
		/// </summary>
		WaitForRestart = 22,

		/// <summary>
		/// Failure while getting data.
		/// </summary>
		FailureGetData = 23,

		/// <summary>
		/// Wrts are calibrated.
		/// </summary>
		Calibrated = 24,

		/// <summary>
		/// Wrts are uncalibrated.
		/// </summary>
		Uncalibrated = 25,

		/// <summary>
		/// Prepared for downloading.
		/// </summary>
		PreparedForDownload = 26,

		/// <summary>
		/// Waiting for the SW download.
		/// </summary>
		WaitForDownload = 27,

		/// <summary>
		/// Downloading SW to the station.
		/// </summary>
		Downloading = 28,

		/// <summary>
		/// ISUpdated.
		/// </summary>
		Updated = 29,

		/// <summary>
		/// Uploading SW from the station.
		/// </summary>
		Uploading = 30,

		/// <summary>
		/// Uploaded SW from the station.
		/// </summary>
		Uploaded = 31,

		/// <summary>
		/// Erasing of the download card.
		/// </summary>
		Erasing = 32,

		/// <summary>
		/// Erasing of the download card succeded.
		/// </summary>
		Erased = 33,

		/// <summary>
		/// Waiting for the SW upload.
		/// </summary>
		WaitForUpload = 34,

		/// <summary>
		/// Restarting in the managed restart mode.
		/// </summary>
		ManagedRestartRestarting = 35,

		/// <summary>
		/// No config files got changed
		/// </summary>
		ManagedRestartNoConfigChanged = 36,

		/// <summary>
		/// Restart after a certain time
		/// </summary>
		ManagedRestartRestartAfterCertainTime = 37,

		/// <summary>
		/// IS data sent
		/// </summary>
		ISDataSended = 38,

		/// <summary>
		/// Waits for restart information
		/// </summary>
		ManagedRestartWaitForRestartInfo = 39,

		/// <summary>
		/// Config files got changed, restart ok
		/// </summary>
		ManagedRestartConfigChangedRestartOk = 40,
		// The states the send, receive and password dialogs (026) set.
		ReceivingStorageMarkedExecution, IsRestartingSt, NotFinished, LoggedIn, DeviceError, DeviceErrorTooOften,
		ISTypeNotEqual, WaitForFilter, Execute, SourceFilesEqualTarget, ManagedRestart,
		// The states the WAN dialog (026) sets.
		TimesyncErr, RegionAvailable,

		/// <summary>
		/// Unknown state
		/// </summary>
		// The states the licence dialogs (018) set.
		NoAnswer = 60, NoKeyCached, Locked, NotDefined, Disconnected, Blocked, notSelected, errorRegion, errorSyncAborted,
		Error, BadPassword, Restarting, connected, stateDone, stateAwaitingRestart,
		// The states the cell sensing dialog (057) sets.
		Online, Checking, Retrieve, Wait, Working, Failed, Failed2, FailedPasswordRequest, PasswordIs, SurfaceSensingSuccessful,
		// The states the firmware download dialog (014) sets; a row queued for download is a selected one.
		Loaded = 160, LoadedAndOnline, Selected, Downloaded, Finished, ErrorSTAGE, Continue, WaitingRestartStartTimeSet,
		WaitingForRestartStartCounterSet, InOffline, Excluded, Skipped, SentHeader, NoAccessToComputer, DownloadFinished, Timeout,
		Password, NotUnlocked, NotSupported, NoRight, NoIS, NA, IsDownloaded, DownloadingBackup, DownloadVersion,
		DownloadAfterRestart, DoNothing, DisVersion, Canceled, BackupDownloaded, AddDownloaded, QueuedForDownload = Selected,
		Unknown = 99
	}
}
