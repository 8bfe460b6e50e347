using System;
using Lanbevel.Communication.Configuration.Editor;
using Lanbevel.Common.Contracts;
using Lanbevel.Communication.MessageLayer;

namespace Lanbevel.Communication.ProtocolLayer
{
    /// <summary>
    ///   Interface for the Protocol layer. Defines events for sending and receiving data
    /// </summary>
    public interface IProtocolLayer : IComAdapterMain, IDisposable
    {
        event EventHandler<ProtocolDataReceivedEventArgs> DataReceived;
        bool Send(string msg);
        /// <summary>
        /// Returns nothing, so the outcome is read from the message's ReceivedEvent and MessageOK.
        /// </summary>
        void ExecuteMessage(IProtocolMessage message);

        ComAdapterConfigClient ConfigClient { get; }

        bool SetupIPTunnel(IPServerDetail server);

        bool DiscardIPTunnel(IPServerDetail server);
    }
}
