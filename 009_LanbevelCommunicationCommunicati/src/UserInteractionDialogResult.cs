namespace Lanbevel.Communication.CommunicationCCT {
	/// <summary>
	/// This enumeration describes the button results of a user interaction dialog.
	/// </summary>
	public enum UserInteractionDialogResult {
		/// <summary>
		/// The yes button is pressed.
		/// </summary>
		Yes,

		/// <summary>
		/// The no button is pressed.
		/// </summary>
		No,

		/// <summary>
		/// The cancel button is pressed.
		/// </summary>
		Cancel
	}
}
