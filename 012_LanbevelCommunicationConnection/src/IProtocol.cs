/*
 * Protocol-layer contract. After Initialize with settings, it connects and disconnects, sends byte
 * arrays with or without an explicit timeout, and raises connection-state and data events.
 */
using System;

namespace Lanbevel.Communication.Connection
{
    using Lanbevel.Communication.Configuration;
    using Lanbevel.Utils.Misc;

    public interface IProtocol: IDisposable
    {
        event EventHandler<StateEventArgs> ConnectionStateChanged;
        event EventHandler<InternalDataEventArgs> DataReceived;
        event EventHandler<InternalDataEventArgs> DataSent;

        bool IsInitalized { get; }

        void Connect();
        void Disconnect();

        void Initialize(ConnectionElement settings);
        bool Send(byte[] data);
        bool Send(byte[] data, int timeout);
    }
}
