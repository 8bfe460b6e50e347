namespace Lanbevel.Communication.CommunicationCCT {
	/// <summary>
	/// This enumeration describes the result of the license check for a card and sub station within it (if a sub station is found).
	/// </summary>
	public enum SisLicenseCheckError {
		/// <summary>
		/// There is an unknown error value.
		/// </summary>
		Unknown = -1,


		/// <summary>
		/// There are no errors and the license check returns the right result.
		/// </summary>
		NoError = 0,


		/// <summary>
		/// The license is not for the slot where the card is located (for the main station or the sub station).
		/// </summary>
		LicenseNotForSlot = 1,


		/// <summary>
		/// There is no valid license serial number after reading (maybee there is no license at all).
		/// </summary>
		NoValidSerialNumber = 2,


		/// <summary>
		/// There is a temporary license set where it isn't allowed by the user (in a SIS = seamless IS or in a AIS = addressable IS).
		/// </summary>
		TempLicenseNotAllowed = 3,
		// The names the licence dialog (018) uses.
		NoSisError = NoError, SISLIC_NO_ERROR = NoError
	}
}
