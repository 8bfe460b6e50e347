namespace Lanbevel.Communication.SendReceiveRestartPwd
{
	/// <summary>
	/// What the send dialog's button does next: send the file, or restart the servers it was sent to.
	/// </summary>
	internal enum Action
	{
		Send,
		Restart
	}
}
