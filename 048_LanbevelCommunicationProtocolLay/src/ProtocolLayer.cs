/*
 * Connects the protocol layer to a ComAdapter client: commands go out through Send, and incoming
 * messages come back through the client's MessageReceived event. The constructor loads
 * ProtocolSettings while a load handler may build the client, then creates the client if it is
 * still missing, subscribes to its events and creates the config client. ExecuteMessage sends each
 * command under a lock shared by all instances, and commands that expect a reply are first
 * registered with a ProtocolMessageThread. Every incoming message is offered to that thread before
 * it may be raised as DataReceived. Client connection and communication changes are forwarded as
 * ConnectionStateChanged.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Threading;
using Lanbevel.Common.Contracts;
using Lanbevel.Communication.Configuration.Editor;
using Lanbevel.Communication.Contract;
using Lanbevel.Communication.InterfaceFilesInterface;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.Communication.ProtocolLayer.Settings;
using Lanbevel.ComAdapter.Client;
using log4net;
using Lanbevel.Utils.Functions;
using Lanbevel.Utils.Messages;
using Lanbevel.Utils.Misc;


namespace Lanbevel.Communication.ProtocolLayer
{
    public class ProtocolLayer : IProtocolLayer, IComAdapterMain
    {
        private const int WAIT_TILL_STARTED = 5000;

        private static readonly ILog Logger = LogManager.GetLogger("CommunicLowLevel");

        private ProtocolMessageThread msgThread;  //Thread to check if received data give an answer to sent command

        private bool disposed;
        private ComAdapterClient _client;
        private ComAdapterConfigClient _configClient;
        /// <summary>
        /// A new GUID per instance; it identifies this layer to both clients only in Tunneled mode,
        /// while Direct mode passes null instead.
        /// </summary>
        String _clientId = Guid.NewGuid().ToString();

        private ComAdapterConnection comAdapterConnection;

        /// <summary>
        /// Static, so ExecuteMessage calls from every ProtocolLayer instance in the process run one
        /// at a time.
        /// </summary>
        private static object lockObjectExecMsg = new object();

        public event EventHandler<ProtocolDataReceivedEventArgs> DataReceived;
        public event EventHandler<Lanbevel.ComAdapter.Client.ConnectionStateChangedEventArgs> ConnectionStateChanged;

        public ProtocolLayer(ComAdapterConnection comAdapterConnection, UnknownMsgEvent fireReceiveEvent)
        {
            FireReceiveEvent = fireReceiveEvent;
            msgThread = new ProtocolMessageThread(this);
            this.comAdapterConnection = comAdapterConnection;
            // The handler is attached only around ProtocolSettings.Init and removed right after,
            // so only that settings load can build the client through it.
            ProtocolSettings.OnLoadWorks += new ProtocolSettingsLoadCheckHandler(ProtocolSettings_OnLoadWorks);
            ProtocolSettings.Init();            
            ProtocolSettings.OnLoadWorks -= new ProtocolSettingsLoadCheckHandler(ProtocolSettings_OnLoadWorks);
            try
            {
                // Null here unless the load handler already built a client during Init; in that
                // case the existing client is kept and only subscribed.
                if (_client == null)
                {
                    _client = CreateClient(comAdapterConnection);
                }

                // These three subscriptions are removed again in Dispose before the client is
                // disposed.
                _client.ConnectionStateChanged += OnConnectionStateChanged;
                _client.CommunicationStateChanged += _client_CommunicationStateChanged;
                _client.MessageReceived += OnMessageReceived;

                if (_configClient == null)
                {
                    _configClient = CreateConfigClient(comAdapterConnection);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the layer can exist without a client;
                // members that use _client check it for null.
                Logger.Fatal("Exception during start of internal CCA-Service.", ex);
            }
        }

        //to wait for changed connection stream mode (cca/direct)
        private ComAdapterClient CreateClient(ComAdapterConnection connection)
        {
            ComAdapterClient client = null;
            // Direct mode creates the client with a null id, Tunneled mode with this instance's
            // GUID; any other connection value returns null.
            switch (comAdapterConnection)
            {
                case ComAdapterConnection.Direct:
                    client = new ComAdapterClient(null, GetConfig(), 17000);
                    break;
                case ComAdapterConnection.Tunneled:
                    client = new ComAdapterClient(_clientId, GetConfig(), 17000);
                    break;
            }
            return client;
        }

        //to wait for changed connection stream mode (cca/direct)
        private ComAdapterConfigClient CreateConfigClient(ComAdapterConnection connection)
        {
            ComAdapterConfigClient client = null;
            // Same selection as CreateClient: a null id for Direct, the instance GUID for
            // Tunneled, and a null client otherwise.
            switch (comAdapterConnection)
            {
                case ComAdapterConnection.Direct:
                    client = new ComAdapterConfigClient(null);
                    break;
                case ComAdapterConnection.Tunneled:            
                    client = new ComAdapterConfigClient(_clientId);
                    break;
            }
            return client;
        }

        //to wait for changed connection stream mode (cca/direct)        
        bool ProtocolSettings_OnLoadWorks()
        {
            // Tells ProtocolSettings whether a client could be built from the settings being
            // loaded; on failure _client is set back to null, so the constructor tries
            // CreateClient once more after Init.
            bool ret = false;
            try
            {
                _client = CreateClient(comAdapterConnection);
                ret = true;
            }
            catch (Exception)
            {
                _client = null;
            }
            return ret;
        }

        private System.Configuration.Configuration GetConfig()
        {
            // Clients are built from the configuration ProtocolSettings holds, which is why they
            // are created during or after ProtocolSettings.Init.
            return Lanbevel.Communication.ProtocolLayer.Settings.ProtocolSettings.AppConfig;
        }

        /// <summary>
        /// When not None, each received message is raised as DataReceived even if a pending command
        /// also took it.
        /// </summary>
        public UnknownMsgEvent FireReceiveEvent { get; private set; }

        public ConnectionState ConnectionState
        {
            get
            {
                if (_client != null)
                {
                    return _client.ConnectionState;
                }
                // Without a client the layer reports itself as disconnected.
                return ConnectionState.Disconnected;
            }
        }

        public FilterPassingOrder FilterOrder
        {
            set
            {
                // Without a client the value is dropped and not kept anywhere.
                if (_client != null)
                {
                    _client.FilterOrder = value;
                }
            }
        }

        public List<string> Connections
        {
            get
            {
                if (_client != null)
                {
                    return _client.Connections;
                }
                // Callers get null, not an empty list, when there is no client.
                return null;
            }
        }

        public string CurrentConnection
        {
            get
            {
                if (_client != null)
                {
                    return _client.CurrentConnection;
                }
                return null;
            }
        }

        public bool IsConnectedToComAdapter
        {
            get { return _client != null && _client.IsComAdapterAvailable; }
        }

        public ComAdapterConfigClient ConfigClient
        {
            get { return _configClient; }
        }

        public bool UseConnection(string connection)
        {
            // Defaults to non-exclusive use.
            return UseConnection(connection, false);
        }

        public bool UseConnection(string connection, bool exclusive)
        {
            // False without a client; otherwise the client's own result.
            return _client != null && _client.UseConnection(connection, exclusive);
        }

        /// <summary>
        /// Reports failure when no client exists; otherwise a failure shows up only as an exception from the client.
        /// </summary>
        public bool Send(string msg)
        {
            if (_client == null)
            {
                return false;
            }
            _client.Send(msg);
            return true;
        }

        public void ExecuteMessage(IProtocolMessage message)
        {
            // Because the lock is static, no two commands are registered or sent at the same time
            // through any layer instance.
            lock (lockObjectExecMsg)
            {
                // The cast throws InvalidCastException for messages that do not implement
                // IProtocolMessageInternal.
                IProtocolMessageInternal lMessage = (IProtocolMessageInternal) message;

                string formatedMessage = lMessage.Command;

                // Commands without a receive expression expect no reply: they are sent, retried
                // while not OK and allowed, then finished at once. As Send returns true whenever a
                // client exists, the retry loop runs only without a client.
                if (!lMessage.CanReceiveData())
                {
                    Logger.Debug("Execute Message no answer: " + formatedMessage);
                    lMessage.MessageOK = Send(formatedMessage);

                    while (!lMessage.MessageOK && lMessage.AllowRetry())
                    {
                        lMessage.Retry();
                        Thread.Sleep(50);
                        Logger.Info("Retry Message no answer: " + formatedMessage);
                        lMessage.MessageOK = Send(formatedMessage);
                    }
                    // Marks the message finished and signals its ReceivedEvent, so a waiting
                    // caller wakes at once.
                    lMessage.SetReceivedEvent();
                    return;
                }

                // A reply is expected but no client exists: the message fails at once and is
                // signalled instead of being registered for monitoring.
                if (_client == null)
                {
                    lMessage.MessageOK = false;
                    lMessage.SetReceivedEvent();
                    return;
                }

                //Add message to the list of messages to be monitored.
                msgThread.AddMessage(lMessage);

                // The message was registered with the monitor thread above before this send, so a
                // reply arriving right after sending can already be matched; Send's result is
                // ignored, and nothing on this path waits for the reply or signals ReceivedEvent.
                Logger.Debug("Execute Message: " + formatedMessage);
                //Send the message (formatedMessage)
                Send(formatedMessage);
            }
        }

        public bool SetupIPTunnel(IPServerDetail tunneledServer)
        {
            // False without a config client; otherwise the config client's result.
            return _configClient != null && _configClient.SetupIPTunnel(tunneledServer);
        }

        public bool DiscardIPTunnel(IPServerDetail tunneledServer)
        {
            // False without a config client; otherwise the config client's result.
            return _configClient != null && _configClient.DiscardIPTunnel(tunneledServer);
        }

        private void OnMessageReceived(object sender, MessageReceivedEventArgs e)
        {
            Logger.DebugFormat("ProtocolLayer.MessageReceived message {0}", e.Message.ToIcxString());
            try
            {
                // The left operand runs first, so every message is offered to the message thread;
                // it is raised as DataReceived only when no pending command took it or
                // FireReceiveEvent is not None, and only if there are subscribers.
                if (!msgThread.DataForMessage(e.Message) || FireReceiveEvent != UnknownMsgEvent.None)
                {
                    if (DataReceived != null)
                    {
                        ProtocolDataReceived data = new ProtocolDataReceived(e.Message);
                        DataReceived(sender,new ProtocolDataReceivedEventArgs(data));
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including those thrown by DataReceived subscribers, are logged here
                // and do not propagate back into the client's event raising.
                Logger.Error(string.Format("Exception in ProtocolLayer.MessageReceived for message {0}", e.Message.ToIcxString()), ex);
            }
        }

        private void OnConnectionStateChanged(object sender, Lanbevel.ComAdapter.Client.ConnectionStateChangedEventArgs e)
        {
            if (ConnectionStateChanged != null)
            {
                // Forwards the client's sender and arguments unchanged.
                ConnectionStateChanged(sender, e);
            }
        }

        private void _client_CommunicationStateChanged(object sender, DataEventArgs<bool> e)
        {
            // Only a loss of communication (false) is reported, as Disconnected; restored
            // communication is not forwarded here.
            if (!e.Data && ConnectionStateChanged != null)
            {
                ConnectionStateChanged(sender, new Lanbevel.ComAdapter.Client.ConnectionStateChangedEventArgs(Lanbevel.Communication.Contract.ConnectionState.Disconnected));
            }
        }

        #region Disposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // The handlers are removed before the client is disposed, so none of them is
                    // called after disposal.
                    if (_client != null)
                    {
                        _client.MessageReceived -= OnMessageReceived;
                        _client.ConnectionStateChanged -= OnConnectionStateChanged;
                        _client.CommunicationStateChanged -= _client_CommunicationStateChanged;
                        _client.Dispose();
                    }
                    // The message thread is disposed whether or not a client exists.
                    msgThread.Dispose();
                }
            }
            disposed = true;
        }

        #endregion
    }
}
