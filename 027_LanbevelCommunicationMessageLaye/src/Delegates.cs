/*
 * Delegate signatures: one runs a send/receive command for an IS number, returns success and
 * reports a block number through an out parameter; the other three map a step value to a byte.
 */
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    public delegate bool ExecuteCmdCallback(IISNr isNr, SendRecCommand cmd, SendRecData sendRecData, out IBlockNr blockNr);
    
    internal delegate byte ISPasswordStepCallback(ISPasswordStep step);
    
    internal delegate byte ISRestartStepCallback(IsToRestart step);
    
    public delegate byte SendRecStepCallback(IsSendRecStep step);
}
