/*
 * Public connection contract that works in strings. Callers initialize it with connection
 * settings, open it and write text, and they learn of traffic and state changes through events.
 * TestConnection returns a boolean check result.
 */
namespace Lanbevel.Communication.Connection
{
    using System;
    using Lanbevel.Communication.Configuration;
    using Lanbevel.Utils.Misc;

    public interface IConnection : IDisposable
    {
        event EventHandler<StateEventArgs> ConnectionStateChanged;
        event EventHandler<DataEventArgs<string>> DataReceived;
        event EventHandler<DataEventArgs<string>> DataSent;

        bool IsConnected { get; }
        bool IsInitialized { get; }
        string Name { get; }

        void Close();
        void Initialize(ConnectionElement configuration);
        void Open();
        bool TestConnection();

        bool Write(string data);
    }
}
