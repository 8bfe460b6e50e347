namespace Lanbevel.Communication.CommunicationCCT {
	/// <summary>
	/// This enumeration describes states that can be used for TypeValue objects for getting the apropiate value depending on
	/// the multiplier.
	/// </summary>
	public enum TypeValueState {
		/// <summary>
		/// Unknown state. In this case, <em>GetStateValue</em> returns -1.
		/// </summary>
		Unknown = -1,


		/// <summary>
		/// State reached.
		/// </summary>
		Reached = 0,

		/// <summary>
		/// State selected.
		/// </summary>
		Selected,

		/// <summary>
		/// State work.
		/// </summary>
		Work,


		/// <summary>
		/// State ok.
		/// </summary>
		Ok,

		/// <summary>
		/// State failure.
		/// </summary>
		Failure,

		/// <summary>
		/// State offline.
		/// </summary>
		Offline,

		/// <summary>
		/// State prepared.
		/// </summary>
		Prepared,

		/// <summary>
		/// State warning.
		/// </summary>
		Warning,

		// The categories the cell sensing dialog (057) adds.
		Online,

		Working,

		// The states the firmware download dialog (014) moves its overview entries between.
		New, TypeStation, ValueStation
	}
}
