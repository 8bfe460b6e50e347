using System.Collections.Generic;
using Lanbevel.Common.DataTypes;


namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Reports one failure per station together with its send/receive error code.
    /// </summary>
    public delegate void SendRecErrorEventHandler(IISNr isNr, ISSendRecError sendRecError);

    /// <summary>
    /// Error method which is called of the backoffice IS sending image data.
    /// </summary>
    /// <param name="failedControlDesks">list of control desks which can not be send to image data</param>
    public delegate void FailedControlDesksEventHandler(IISNr isNr, IList<ICallNr> failedControlDesks);
}
