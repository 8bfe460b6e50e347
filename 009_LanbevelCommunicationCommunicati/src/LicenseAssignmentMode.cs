namespace Lanbevel.Communication.CommunicationCCT {
	/// <summary>
	/// This enumeartion describes how the license assignment is made for a station (or if no assignment is required).
	/// </summary>
	public enum LicenseAssignmentMode {
		/// <summary>
		/// The assignment of licenses is automatic made by the ClientServer.
		/// </summary>
		Automatic,

		/// <summary>
		/// The user has to make licenses available for use for an IS.
		/// </summary>
		Manual,

		// A server row whose mode is not known yet (licence dialog, 018).
		NotSet = -1
	}
}
