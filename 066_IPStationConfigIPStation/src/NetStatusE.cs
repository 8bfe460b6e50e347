namespace IPStationConfig.IPStation
{
	/// <summary>
	/// State of the selected network adapter, shown as the status bar icon (blinking unless Ok).
	/// </summary>
	public enum NetStatusE
	{
		Unknown,
		Ok,
		Broken,
		Error
	}

	/// <summary>
	/// Which stations "Write settings" writes; the button caption shows the first three letters.
	/// </summary>
	public enum WriteSettingsTypeE
	{
		All,
		Modified,
		Selected
	}
}
