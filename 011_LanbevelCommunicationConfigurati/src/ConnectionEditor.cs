/*
 * Base editor control for one connection. It raises change, rename, tested-connection and
 * form-closed events to its host, and offers internal update methods that can be called from any
 * thread. UpdateConnectionInUse, UpdateConnectionState and SuccessfullyTestedConnectionInternal
 * each re-enter themselves on the control's thread through Invoke and a matching private delegate.
 * They then pass their arguments to a protected virtual hook. Those hooks and OnCloseRequest are
 * empty here, so derived editors supply the behaviour by overriding them.
 */
using Lanbevel.Communication.Contract;
using Lanbevel.MultiLanguage;
using Lanbevel.Utils.Misc;
using DevExpress.XtraEditors;
using System;
using System.ComponentModel;

namespace Lanbevel.Communication.Configuration.Editor
{
    public partial class ConnectionEditor : XtraUserControl
    {
        #region private delegates

        /// <summary>
        /// Delegate types matching the methods that marshal themselves onto the UI thread, because
        /// Invoke needs a concrete delegate to call.
        /// </summary>
        private delegate void SuccessfullyTestedConnectionInvoker(string connectionName);
        private delegate void UpdateConnectionInUseInvoker(string connectionName, bool inUse);
        private delegate void UpdateConnectionStateInvoker(string connectionName, ConnectionState state);

        #endregion private delegates

        protected enum TestResult { Clear, Ok, Fault }


        #region public properties
        /// <summary>
        /// Forwards to the virtual AllowEditInternal so a derived editor can react when editing is
        /// switched on or off.
        /// </summary>
        public bool AllowEdit
        {
            get { return AllowEditInternal; }
            set { AllowEditInternal = value; }
        }
        #endregion

        #region protected properties

        protected virtual bool AllowEditInternal { get; set; }
        protected IComAdapterInformationProvider InformationProvider { get; set; }

        protected LicenseDialog CurrentLicenseDialog { get; set; }

        #endregion


        #region events
        public event EventHandler EditValuesChanged;
		public event EventHandler<ConnectionNameChangingEventArgs> ConnectionNameChanging;
        public event EventHandler<EventArgs> ConnectionEditorISQueryFormClosed;
        public event EventHandler<DataEventArgs<string>> SuccessfullyTestedConnection;

        #endregion
        #region event invocators

        protected virtual void OnEditValuesChanged(EventArgs e)
        {
            // Copying the handler to a local first means a concurrent unsubscribe cannot null it
            // between the check and the call.
            var h = EditValuesChanged;
            if (null != h)
            {
                h(this, e);
            }
        }

		protected virtual void OnConnectionNameChanging(ConnectionNameChangingEventArgs e)
		{
			var h = ConnectionNameChanging;
			if (null != h)
			{
				h(this, e);
			}
		}

        protected virtual void OnConnectionEditorISQueryFormClosed(EventArgs e)
        {
            ConnectionEditorISQueryFormClosed?.Invoke(this, e);
        }

        protected virtual void OnSuccessfullyTestedConnection(DataEventArgs<string> connection)
        {
            var h = SuccessfullyTestedConnection;
            if (null != h)
            {
                h(this, connection);
            }
        }

        protected virtual void OnCloseRequest(CancelEventArgs e)
        {
        }

        #endregion

        #region protected methods

        protected virtual void UpdateConnectionUsageInfoInternal(string connectionName, bool inUse)
		{
		}

		protected virtual void UpdateConnectionStateInternal(string connectionName, ConnectionState state)
		{
		}

        protected virtual void SuccessfullyTestedConnectionInternal(string connectionName)
        {
            // Off the UI thread, the same method is invoked synchronously on the control's thread
            // with the same argument, and this call returns, so the event is raised only on the UI
            // thread.
            if (InvokeRequired)
            {
                Invoke(new SuccessfullyTestedConnectionInvoker(this.SuccessfullyTestedConnectionInternal), new object[] { connectionName });
                return;
            }
            OnSuccessfullyTestedConnection(new DataEventArgs<string>(connectionName));
        }

        #endregion
        #region public methods

        internal void UpdateConnectionInUse(string connectionName, bool inUse)
        {
            if (InvokeRequired)
            {
                Invoke(new UpdateConnectionInUseInvoker(this.UpdateConnectionInUse), new object[] { connectionName, inUse });
                return;
            }
            UpdateConnectionUsageInfoInternal(connectionName, inUse);
        }

        internal void UpdateConnectionState(string connectionName, ConnectionState state)
        {
            if (InvokeRequired)
            {
                Invoke(new UpdateConnectionStateInvoker(this.UpdateConnectionState), new object[] { connectionName, state });
                return;
            }
            UpdateConnectionStateInternal(connectionName, state);
        }

        /// <summary>
        /// True unless an override of OnCloseRequest sets Cancel; with the empty base hook it is
        /// always true.
        /// </summary>
        internal bool CanClose
        {
            get
            {
                var e = new CancelEventArgs(false);
                OnCloseRequest(e);
                return !e.Cancel;
            }
        }

        #endregion
    }
}
