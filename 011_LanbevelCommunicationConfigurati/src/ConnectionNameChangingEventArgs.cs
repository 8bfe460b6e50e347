/*
 * Carries a connection's old and new name for the ConnectionNameChanging event; both are fixed at
 * construction.
 */
using System;

namespace Lanbevel.Communication.Configuration.Editor
{
	public class ConnectionNameChangingEventArgs : EventArgs
	{
		public string OldName { get; private set; }
		public string NewName { get; private set; }

		public ConnectionNameChangingEventArgs(string oldName, string newName)
		{
			OldName = oldName;
			NewName = newName;
		}
	}
}
