namespace Lanbevel.Communication.CommunicationCCT {
	/// <summary>
	/// This enumeration describes what caused the error if an IS cannot be restarted.
	/// </summary>
	public enum ISRestartError {
		/// <summary>
		/// Error is not available or not set (or set to a wrong value).
		/// </summary>
		NoError,


		/// <summary>
		/// Error while the IS is running.
		/// </summary>
		Run,

		/// <summary>
		/// Error after the IS has been restarted.
		/// </summary>
		ReadISInfo,

		/// <summary>
		/// Error while setting the verification number (after the IS has been restarted).
		/// </summary>
		SetVerificationNr,

		/// <summary>
		/// Error while restarting the IS.
		/// </summary>
		Restarting,

		/// <summary>
		/// Error while waiting for the IS restart.
		/// </summary>
		WaitTillRestarted,

		/// <summary>
		/// Error while checking the verification number.
		/// </summary>
		CheckVerificationNr,


		/// <summary>
		/// Error while restarting an IS in the managed restart mode.
		/// </summary>
		ManagedRestarting,

		// The errors ISRestartMsgs reports.
		None,
		InternalError,
		ISCommunicationNotStarted,
		SetVerificationNrFailed,
		RestartFailed,
		RestartCanceled,
		CheckVerificationNrFailed
	}
}
