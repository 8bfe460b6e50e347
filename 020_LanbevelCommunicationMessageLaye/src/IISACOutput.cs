using Lanbevel.Common.DataTypes;
using System;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Interface that represents one Access Code for ICx.
    /// </summary>
	public interface IISACOutput : IComparable<IISACOutput>, ICloneable
    {
        /// <summary>
        /// Returns/Sets the button of an access code for ICx.
        /// </summary>
        byte Button { get; set; }

        /// <summary>
        /// This holds the relay toggle setting for the access code.
        /// </summary>
        byte RelayToggle { get; set; }

        /// <summary>
        /// Returns/Sets the codes of an access code for ICx.
        /// </summary>
        ITCodes Codes { get; set; }

        /// <summary>
        /// Returns/Sets the ActCode CallNr or Req. Clients.
        /// </summary>
        ICallNr CallNr { get; set; }

        /// <summary>
        /// This returns the encoded length of this entry.
        /// </summary>
        int GetLength();

        /// <summary>
        /// The extra overload can leave out Button and RelayToggle, so only the codes and the call
        /// number are compared.
        /// </summary>
        int CompareTo(IISACOutput other, bool ignoreButtonRelayToggle);
    }
}
