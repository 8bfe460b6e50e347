namespace Lanbevel.Communication.CommunicationCCT {
	/// <summary>
	/// This enumeration describes all possible caption texts of the work state counter 
	/// (with the spinning wheel) of a station icon.
	/// </summary>
	public enum WorkColumnCaption {
		/// <summary>
		/// Updating
		/// </summary>
		Updating,

		/// <summary>
		/// Sending
		/// </summary>
		Sending,

		/// <summary>
		/// Receiving
		/// </summary>
		Receiving,

		/// <summary>
		/// Downloading
		/// </summary>
		Downloading,

		/// <summary>
		/// Uploading
		/// </summary>
		Uploading,

		/// <summary>
		/// Erasing
		/// </summary>
		Erasing,
		// The captions the send, receive and password dialogs (026) use.
		Work, Received, Orders,
		// The caption the firmware download dialog (014) uses.
		Progress
	}
}
