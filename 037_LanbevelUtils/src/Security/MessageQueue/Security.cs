#region Using Directives

#region .NET

using System.Security.Principal;
using System.Messaging;

#endregion

#region Solution

#endregion

#region Other

#endregion

#region Aliases

#endregion
#endregion

namespace Lanbevel.Utils.Security.MessageQueue
{
	/// <summary>
	/// Acces control and permission settings for MSMQ queues.
	/// </summary>
	public class Security
	{
		/// <summary>
		/// Returns the account name for the _Everyone account.
		/// </summary>
		public static string Everyone
		{
			get
			{
				// Translating the well-known SID yields the localized account name, which differs
				// with the system language. Translate throws when the SID cannot be mapped.
				return new SecurityIdentifier(WellKnownSidType.WorldSid, null).Translate(typeof(NTAccount)).Value;
			}
		}

		/// <summary>
		/// Returns the account name for the _Anonymous account.
		/// </summary>
		public static string Anonymous
		{
			get
			{
				return new SecurityIdentifier(WellKnownSidType.AnonymousSid, null).Translate(typeof(NTAccount)).Value;
			}
		}

		/// <summary>
		/// Grants Full permissions to Everyone.
		/// </summary>
		/// <param name="queue"></param>
		public static void QGrantEveryoneFull(System.Messaging.MessageQueue queue)
		{
			MessageQueueAccessControlEntry ACE = new MessageQueueAccessControlEntry(new Trustee(Everyone, null, TrusteeType.User), MessageQueueAccessRights.FullControl, AccessControlEntryType.Allow);
			// Grants FullControl to the Everyone account on this queue. The caller needs the right
			// to change the queue's permissions.
			queue.SetPermissions(ACE);
		}

		/// <summary>
		/// Grants Full permissions to Anonymous.
		/// </summary>
		/// <param name="queue"></param>
		public static void QGrantAnonymousFull(System.Messaging.MessageQueue queue)
		{
			// TrusteeType.Unknown leaves it to MSMQ to resolve what kind of account the name
			// refers to.
			MessageQueueAccessControlEntry ACE = new MessageQueueAccessControlEntry(new Trustee(Anonymous, null, TrusteeType.Unknown), MessageQueueAccessRights.FullControl, AccessControlEntryType.Allow);
			queue.SetPermissions(ACE);
		}
	}
}
