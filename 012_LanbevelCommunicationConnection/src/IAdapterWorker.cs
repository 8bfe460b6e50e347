/*
 * Callbacks through which a worker hands raw byte buffers back to be published as received, sent
 * or validation events. The attributes silence the code-analysis rule that would suggest declaring
 * them as events.
 */
namespace Lanbevel.Communication.Connection
{
    using System.Diagnostics.CodeAnalysis;

    public interface IAdapterWorker
    {
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate", Justification = "Per design.")]
        void RaiseReceivedEvent(byte[] data);
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate", Justification = "Per design.")]
        void RaiseSentEvent(byte[] data);
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate", Justification = "Per design.")]
        void RaiseValidationEvent(byte[] data);
    }
}
