namespace Lanbevel.Communication.SendReceiveRestartPwd
{
	/// <summary>
	/// Values of the configuration tool's licence data the SIS assignment dialog compares with.
	/// </summary>
	public static class CctLicenceDataValues
	{
		/// <summary>
		/// Result codes a SIS master gives in the error byte of a create or remove instance answer
		/// (0 is no error, 1 the general error SisMsgs assumes when no valid answer comes).
		/// </summary>
		public enum eSisResultCode
		{
			/// <summary>The master does not meet the conditions for another instance.</summary>
			ePresuppositionsFail = 2,

			/// <summary>The instance still holds licences and cannot be removed.</summary>
			eHaveLicences = 3
		}
	}
}
