namespace Lanbevel.Communication.MessageLayer
{
	/// <summary>
	/// All states an item can be.
	/// </summary>
    public enum ItemState : byte
    {
		/// <summary>
		/// Item has failed.
		/// </summary>
        Error,
		/// <summary>
		/// Item has not been handled yet.
		/// </summary>
        Untouched,
		/// <summary>
		/// Item has been valdated or finished.
		/// </summary>
        Finished,
		/// <summary>
		/// Item is tobe validated.
		/// </summary>
        Validated,
		/// <summary>
		/// Item is being downloaded.
		/// </summary>
		Downloading,
		/// <summary>
		/// Item has been restarted.
		/// </summary>
        Restarted,
		/// <summary>
		/// Item is currently being programmed to flash.
		/// </summary>
        ProgFlash,
    }
}
