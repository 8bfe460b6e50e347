/*
 * Describes the ComAdapter connection. Callers choose one of the listed Connections with
 * UseConnection, optionally as exclusive, and can follow ConnectionState through the
 * ConnectionStateChanged event. CurrentConnection names the connection in use.
 */
using Lanbevel.ComAdapter.Client;
using Lanbevel.Communication.Contract;
using System;
using System.Collections.Generic;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Interface that represents the connection handling towards the ComAdapter.
    /// </summary>
    public interface IComAdapterMain
    {
        event EventHandler<Lanbevel.ComAdapter.Client.ConnectionStateChangedEventArgs> ConnectionStateChanged;

        ConnectionState ConnectionState { get; }

        List<string> Connections { get; }

        string CurrentConnection { get; }

        bool IsConnectedToComAdapter { get; }

        bool UseConnection(string connection);
        bool UseConnection(string connection, bool exclusive);
    }
}
