using System;
using System.ServiceModel;

namespace Lanbevel.Utils.ServiceModel
{
    /// <summary>
    /// The new state of a WCF client's channel.
    /// </summary>
    public class CommunicationStateChangedEventArgs : EventArgs
    {
        public CommunicationStateChangedEventArgs(CommunicationState state)
        {
            State = state;
        }

        public CommunicationState State { get; private set; }
    }
}
