using Lanbevel.Communication.Configuration;
using log4net;
using log4net.Util;
using System;
using System.Text;

namespace Lanbevel.Communication.Connection
{
    /// <summary>
    /// Class ProtocolBase.
    /// </summary>
    /// <seealso cref="Lanbevel.Communication.Connection.IProtocol" />
    /// <seealso cref="System.IDisposable" />
    internal abstract class ProtocolBase : IProtocol, IDisposable
    {
        #region Fields

        private static readonly ILog Logger = LogManager.GetLogger(typeof(ProtocolBase));
        private IAdapter adapter;
        private bool disposed;
        private readonly object sendLock = new object();
        private readonly object validationLock = new object();
        /// <summary>
        /// Last write result that triggered a state event. It changes only when a write enters or
        /// leaves Timeout, so other result changes leave it as it is.
        /// </summary>
        private ValidationResult writeState;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProtocolBase"/> class.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        internal ProtocolBase(IAdapter adapter)
        {
            this.adapter = adapter;
            // The adapter is dereferenced here and must not be null. Later members check for null
            // because Dispose sets the field to null.
            this.adapter.DataReceived += OnDataReceived;
            this.adapter.DataSent += RaiseDataSent;
            this.adapter.DataValidation += OnDataValidation;
        }

        #endregion Constructors

        #region Events

        /// <summary>
        /// Occurs when [connection state changed].
        /// </summary>
        public event EventHandler<StateEventArgs> ConnectionStateChanged;

        /// <summary>
        /// Occurs when [data received].
        /// </summary>
        public event EventHandler<InternalDataEventArgs> DataReceived;

        /// <summary>
        /// Occurs when [data sent].
        /// </summary>
        public event EventHandler<InternalDataEventArgs> DataSent;

        #endregion Events

        #region Properties

        /// <summary>
        /// Gets a value indicating whether this instance is inialized.
        /// </summary>
        /// <value><c>true</c> if this instance is inialized; otherwise, <c>false</c>.</value>
        public virtual bool IsInitalized
        {
            get
            {
                return this.adapter.IsInitialized;
            }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Initializes the protocol with the specified settings.
        /// </summary>
        /// <param name="settings">The settings.</param>
        public abstract void Initialize(ConnectionElement settings);

        /// <summary>
        /// Sends data to the logical unit.
        /// </summary>
        /// <param name="data">The data to be transfered.</param>
        /// <returns>Success of transfer.</returns>
        public abstract bool Send(byte[] data);

        /// <summary>
        /// Opens a coonection.
        /// </summary>
        public void Connect()
        {
            if (this.adapter != null && this.adapter.IsInitialized)
            {
                // Connecting is raised before Open, so it comes before any state reported while
                // opening. Nothing is raised when the adapter is missing or not initialized.
                this.RaiseConnectionStateChanged(this, new StateEventArgs(State.Connecting));
                this.adapter.Open();
            }
        }

        /// <summary>
        /// Closes a connection.
        /// </summary>
        public virtual void Disconnect()
        {
            // Disconnecting is raised even when the adapter has already been released by Dispose.
            this.RaiseConnectionStateChanged(this, new StateEventArgs(State.Disconnecting));
            if (this.adapter != null)
            {
                this.adapter.Close();
            }
        }

        /// <summary>
        /// Releases the resources and suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Sends data to the logical unit
        /// </summary>
        /// <param name="data">The data to be transfered.</param>
        /// <param name="timeout">The timeout in milliseconds to wait for the data to be send.</param>
        /// <returns>Success of transfer.</returns>
        public virtual bool Send(byte[] data, int timeout)
        {
            try
            {
                // sendLock serializes writes together with the read-compare-update of writeState.
                // Without it, two senders could raise duplicate or out-of-order state events.
                lock (this.sendLock)
                {
                    if (this.adapter == null)
                    {
                        return false;
                    }

                    ValidationResult writeResult = this.adapter.Write(data, timeout);

                    if (writeResult != this.writeState)
                    {
                        // Only transitions into or out of Timeout produce events. Okay to Timeout
                        // raises Disconnected. Timeout to Okay raises Connected. Timeout to any
                        // other result only records it.
                        if (writeResult == ValidationResult.Timeout || this.writeState == ValidationResult.Timeout)
                        {
                            if (Logger.IsDebugEnabled)
                            {
                                Logger.DebugFormat("Adapter write state: {0}", writeResult);
                            }

                            if (writeResult == ValidationResult.Timeout)
                            {
                                this.RaiseConnectionStateChanged(this, new StateEventArgs(State.Disconnected));
                            }
                            else if (writeResult == ValidationResult.Okay)
                            {
                                this.RaiseConnectionStateChanged(this, new StateEventArgs(State.Connected));
                            }

                            this.writeState = writeResult;
                        }
                    }

                    // Any result other than Okay counts as failure. Exceptions from the adapter
                    // are logged and also reported as false.
                    return writeResult == ValidationResult.Okay;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Send failed.", ex);
                return false;
            }
        }

        /// <summary>
        /// Called when [data validation].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="InternalDataEventArgs"/> instance containing the event data.</param>
        internal void OnDataValidation(object sender, InternalDataEventArgs e)
        {
            // Runs synchronously on the adapter's event, so the adapter waits for the verdict.
            this.Validate(e.Data);
        }

        /// <summary>
        /// Raises the connection state changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="StateEventArgs"/> instance containing the event data.</param>
        internal void RaiseConnectionStateChanged(object sender, StateEventArgs e)
        {
            // The handler is copied to a local so an unsubscribe between the check and the call
            // cannot leave a null delegate. The same pattern is used by the other Raise methods.
            EventHandler<StateEventArgs> connectionStateChanged = this.ConnectionStateChanged;
            if (connectionStateChanged != null)
            {
                connectionStateChanged(this, e);
            }
        }

        /// <summary>
        /// Raises the data sent.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="InternalDataEventArgs"/> instance containing the event data.</param>
        internal void RaiseDataSent(object sender, InternalDataEventArgs e)
        {
            EventHandler<InternalDataEventArgs> dataSent = this.DataSent;
            if (dataSent != null)
            {
                // ProcessData runs only when DataSent has a subscriber.
                dataSent(this, new InternalDataEventArgs(this.ProcessData(e.Data)));
            }
        }

        /// <summary>
        /// Validates the specified data.
        /// </summary>
        /// <param name="data">The data.</param>
        internal void Validate(byte[] data)
        {
            // validationLock lets only one message be validated and answered at a time.
            lock (this.validationLock)
            {
                try
                {
                    var result = this.ValidateInternal(data);

                    if (!result)
                    {
                        Logger.Warn("Message validation failed.");
                    }

                    if (this.adapter != null)
                    {
                        // The adapter is told the result whether valid or not. If ValidateInternal
                        // throws, no response is sent at all.
                        this.adapter.ValidationResponse(result);
                    }
                }
                catch (Exception ex)
                {
                    var message = string.Format("Validation exception for message {0} !", Encoding.UTF8.GetString(data));
                    Logger.Error(message, ex);
                }
            }
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            Logger.DebugFormatExt("dispose({0}) [disposed={1}]", disposing, this.disposed);
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (this.adapter != null)
                    {
                        // Handlers are unhooked before disposing so the adapter cannot call back
                        // into this instance. Nulling the field makes Send and Validate fall into
                        // their null checks.
                        this.adapter.DataReceived -= this.OnDataReceived;
                        this.adapter.DataSent -= RaiseDataSent;
                        this.adapter.DataValidation -= this.OnDataValidation;
                        this.adapter.Dispose();
                        this.adapter = null;
                    }
                }
            }

            this.disposed = true;
        }

        /// <summary>
        /// Raises the data received.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="InternalDataEventArgs" /> instance containing the event data.</param>
        protected virtual void OnDataReceived(object sender, InternalDataEventArgs e)
        {
            // Incoming data always passes through ProcessData before DataReceived is raised.
            this.RaiseDataReceived(sender, new InternalDataEventArgs(this.ProcessData(e.Data)));
        }

        /// <summary>
        /// Raises the data received.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="InternalDataEventArgs"/> instance containing the event data.</param>
        protected void RaiseDataReceived(object sender, InternalDataEventArgs e)
        {
            EventHandler<InternalDataEventArgs> dataReceived = this.DataReceived;
            if (dataReceived != null)
            {
                dataReceived(this, e);
            }
        }

        /// <summary>
        /// Processes the data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>The processed data.</returns>
        protected abstract byte[] ProcessData(byte[] data);

        /// <summary>
        /// Validates the specified data internally.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns><c>True</c> if the data is valid; otherwise <c>false</c>.</returns>
        protected abstract bool ValidateInternal(byte[] data);

        #endregion Protected Methods
    }
}
