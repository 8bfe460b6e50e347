namespace Lanbevel.Communication.SendReceiveRestartPwd
{
	/// <summary>
	/// What the WAN dialog is busy with; anything but None disables its buttons.
	/// </summary>
	internal enum WorkingOn
	{
		None,
		Connect,
		GetRegions
	}
}
