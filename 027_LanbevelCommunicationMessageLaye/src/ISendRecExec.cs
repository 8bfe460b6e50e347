/*
 * Contract for running send, receive and delete commands against an IS number, each returning
 * success plus a block number through an out parameter. It also has hooks for progress reporting,
 * further-execution decisions, clearing that state and recording an error.
 */
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    public interface ISendRecExec
    {
        bool ExecuteCmdSend(IISNr isNr, SendRecCommand cmd, SendRecData data, out IBlockNr blockNr);
        bool ExecuteCmdReceive(IISNr isNr, SendRecCommand cmd, SendRecData data, out IBlockNr blockNr);
        bool ExecuteCmdDelete(IISNr isNr, SendRecCommand cmd, SendRecData data, out IBlockNr blockNr);
        
        void FireOnISProgress(IISNr isNr, byte value);
        
        FurtherExecution GetFurtherExecution(IISNr isNr, bool cancelBreaksAll, bool clearError);
        
        void ClearFurtherExecution();
        
        void SetError(CommunicationError error);
    }
}
