/*
 * Internal contract for a pending protocol message: the command to resend, a regex for matching
 * replies, a remaining time counted down once its timer starts, retry permission, a finished
 * check, an optional state message to send, and completion signalling.
 */
namespace Lanbevel.Communication.ProtocolLayer
{
    public interface IProtocolMessageInternal : IProtocolMessage
    {
        #region properties

        string Command { get; }

        string ReceiveExpression { get; }
        string StateMessage { get; }
        int ReceiveTimeout { get; }

        int RemainingTime { get; set; }

        bool MessageTimerStarted { get; }

        bool IsFinished { get; }

        bool NeedToSendStateMessage { get; }

        bool ENQMessage { get; set; }
        #endregion

        #region public methods

        void AddReceivedData(IProtocolDataReceived data);

        bool AllowRetry();

        void FireDataReceivedEvent(IProtocolDataReceived data);

        void Retry();

        void SetReceivedEvent();

        #endregion
    }
}
