using Com = Lanbevel.Common.DataTypes;
using System;
using System.Diagnostics.Contracts;
using Lanbevel.Common;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of SisMasterState that its callers use.
    /// </summary>
    public interface ISisMasterState : ISisErrorCode
    {
        Com.IISNr ISNr { get; }
        SisSetupState SetupState { get; }
        TimeSpan CountdownTime { get; }
    }
}
