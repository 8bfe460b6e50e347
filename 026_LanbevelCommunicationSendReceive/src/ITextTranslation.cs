using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.CommunicationCCT;

namespace Lanbevel.Communication.SendReceiveRestartPwd
{
	/// <summary>
	/// Texts of the WAN dialog (XtraFormISWan) that its region table shows: the state text, the
	/// label of a region's password and the password last reported for a WAN intercom server.
	/// </summary>
	public interface ITextTranslation
	{
		string StateText(State state);

		string PasswordText(IISNr isNr, ushort password);

		ushort Password(IISNr isNr);
	}
}
