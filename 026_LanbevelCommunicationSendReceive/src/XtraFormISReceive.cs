/*
 * Runs the receive dialog for intercom servers. The Receive button pairs each selected server with
 * its stored password (or none), subscribes to the message object's events and starts
 * isReceive.Receive with the current Storage, the ignore-different-passwords flag and FileName.
 * Progress, per-server state, failed control desks and errors then come back through event
 * handlers. Each handler first re-dispatches itself onto the UI thread before touching controls.
 * The finished handler unsubscribes, sets final progress and focus, shows any collected failed
 * control desks, and marks storage for saving on success.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.MultiLanguage;
using DevExpress.UserSkins;
using System.Reflection;
using DevExpress.Skins;
using Lanbevel.Utils;
using DevExpress.XtraEditors;

namespace Lanbevel.Communication.SendReceiveRestartPwd
{
    public partial class XtraFormISReceive : XtraFormISBase
    {
        #region Variables
        /// <summary>
        /// Receiver given to the constructor; its ISReceiveMsgs object supplies every event this
        /// form listens to.
        /// </summary>
        private ISReceive isReceive = null;
        private IISReceiveMsgs isReceiveMsgs = null;
        /// <summary>
        /// Holds the failed control desks reported per server during one receive run; it is cleared
        /// on each click and shown at finish when it has rows.
        /// </summary>
        private DataSetFailedControlDesks dsFailedControlDesks = null;
        #endregion

        #region Constructor

        public XtraFormISReceive( ISReceive isReceive )
            : base( isReceive, true )
        {
            // The skin assembly is registered before InitializeComponent, so the skin named there
            // is available when the designer code applies it.
            DevExpress.Skins.SkinManager.EnableFormSkins();
            DevExpress.Skins.SkinManager.Default.RegisterAssembly( typeof( LanbevelBlack ).Assembly );
            InitializeComponent();

            // Layout file
            LayoutFile = "GUICfgSendReceiveISReceive.xml";

            this.Text = MultiLang.Text( "XtraFormISBase.Receive.Caption" );

            this.isReceive = isReceive;
            isReceiveMsgs = isReceive.ISReceiveMsgs;
            // The same message object serves as BaseMsgs and PasswordCheck, so the base form and
            // this form react to one event source.
            BaseMsgs = isReceiveMsgs;
            PasswordCheck = isReceiveMsgs;
            ShowModified = true;

            ISOverviewWorkColumnCaption = WorkColumnCaption.Received;

            dsFailedControlDesks = new DataSetFailedControlDesks();

            // Multilang            
            this.Text = MultiLang.Text("XtraFormISReceive.Text");
            this.bttnReceive.Text = MultiLang.Text("XtraFormISReceive.bttnReceive.Text");
            this.checkIgnoreDiffPasswords.Properties.Caption = MultiLang.Text("XtraFormISReceive.checkIgnoreDiffPasswords.Properties.Caption");
        }
        #endregion

        #region Events

        private void XtraFormISReceive_Load( object sender, EventArgs e )
        {
            // Each time the form loads, the ignore-different-passwords option starts unchecked.
            checkIgnoreDiffPasswords.Checked = false;
            CaptionText = MultiLang.Text( "CCT.ReceiveLabelCaption" );
        }
        #endregion

        #region Recorders events

        private void isReceiveMsgs_OnFinished( bool successful )
        {
			// CrossThread-Call Abfrage
			if(this.InvokeRequired)
			{
				// SafeInvokeHelper calls this same method again on the UI thread with the same
				// argument; the return keeps the body from also running on the worker thread.
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), successful);
				return;
			}

            // Unsubscribing here matters because every Receive click subscribes again; if this
            // step were skipped, the next run would fire each handler twice.
            UnregisterOnEvents();
            Working = false;
            ShowErrorInfo = true;
            // On success, progress goes to 100 and focus moves to close; on failure, progress
            // drops to 0 and focus returns to the Receive button for a retry.
            if( successful )
            {
                SetProgress( 100 );
                FocusToClose();
            }
            else
            {
                SetProgress( 0 );
                FocusToReceive();
            }

            if( dsFailedControlDesks.FailedControlDesks.Rows.Count > 0 )
            {
                // This runs on the UI thread already, so Invoke runs synchronously and the modal
                // dialog blocks until it is closed.
                Invoke( new ShowFailedControlDesksDelegate( ShowFailedControlDesks ) );
            }

            // SaveStorage is only raised here, never cleared: a value of true stays true even
            // after a failed run, while false takes the run's result.
            if( !SaveStorage )
            {
                SaveStorage = successful;
            }
        }

        private void isReceiveMsgs_OnISExecute( IISNr isNr )
        {
			// CrossThread-Call Abfrage
			if(this.InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), isNr);
				return;
			}

            // Resets this server's progress bar to 0 when its work begins.
            SetISProgress( isNr, 0 );
            SetState( isNr, State.Receiving );
        }
        
        private void isReceiveMsgs_OnSetSisReceivingState( IISNr isNr )
        {
            // CrossThread-Call Abfrage
            if( InvokeRequired )
            {
                SafeInvokeHelper.Invoke( this, MethodBase.GetCurrentMethod(), isNr );
                return;
            }

            SetState( isNr, State.ReceivingStorageMarkedExecution );            
        }

        private void isReceiveMsgs_OnStorageReceived( CCTStorage storageReceived )
        {
			// CrossThread-Call Abfrage
			if(this.InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), storageReceived);
				return;
			}

            // A null storage is ignored, so the previously held Storage stays in place.
            if (storageReceived != null)
            {
                Storage = storageReceived;

                if( storageReceived != null )
                {
                    SaveStorage = true;
                }
            }
        }

        private void isReceiveMsgs_OnFailedControlDesks( IISNr isNr, IList<ICallNr> failedControlDesks )
        {
			// CrossThread-Call Abfrage
			if(this.InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), isNr, failedControlDesks);
				return;
			}

            dsFailedControlDesks.AddFailedControlDesks( isNr, failedControlDesks );
        }

        private void isReceiveMsgs_OnSendRecError( IISNr isNr, ISSendRecError sendRecError )
        {
			// CrossThread-Call Abfrage
			if(this.InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), isNr, sendRecError);
				return;
			}

            // A restarting server is shown as a state rather than an error; any other code becomes
            // error text looked up by a key built from the enum name.
            if( sendRecError == ISSendRecError.IsRestartingSt )
            {
                SetState( isNr, State.IsRestartingSt );
            }
            else
            {
                AddErrorInfo( isNr, MultiLang.Text( "ISSendRecError." + sendRecError.ToString() ) );
            }
        }

        #endregion

        #region bttnReceive

        private void bttnReceive_Click( object sender, EventArgs e )
        {
            // Error display stays hidden while a run is in progress; the finished handler turns it
            // back on.
            ShowErrorInfo = false;

            List<IISNr> intercomServers = GetSelectedIntercomServers();
            // With nothing selected, the method returns before subscribing, so no handlers are
            // left attached.
            if( intercomServers.Count <= 0 ) return;

            List<IISPasswd> isAndPasswords = new List<IISPasswd>();
            foreach( IISNr intercomServer in intercomServers )
            {
                string password = GetISPassword(intercomServer);
                IISPasswd pwdIS;
                // A null password means none is stored, so the pair is built without a Passwd.
                if(password != null)
                {
                    pwdIS = new ISAndPassword(intercomServer, new Passwd(password));
                }
                else
                {
                    pwdIS = new ISAndPassword(intercomServer);
                }  
                isAndPasswords.Add( pwdIS );
            }

            RegisterOnEvents();

            // When a storage from an earlier run is pending save, UpdateOnlineISs runs before the
            // new receive starts.
            if( SaveStorage )
            {
                UpdateOnlineISs();
            }

            // Failed desks from a previous run are dropped, so the dialog at finish lists only
            // this run's failures.
            dsFailedControlDesks.Clear();
            SetProgress( 0 );
            Working = true;
            // Results are reported through the events subscribed above, not through a return
            // value.
            isReceive.Receive( isAndPasswords, Storage, checkIgnoreDiffPasswords.Checked, FileName );
        }

        #endregion

        #region Register/unregister on events

        /// <summary>
        /// Declared without override, so it hides the base method; a call through a base-class
        /// reference does not add these subscriptions.
        /// </summary>
        protected void RegisterOnEvents()
        {
            base.RegisterOnEvents();

            isReceiveMsgs.OnSetSisReceivingState += new ISEventHandler( isReceiveMsgs_OnSetSisReceivingState );            
            isReceiveMsgs.OnISExecute += new ISEventHandler( isReceiveMsgs_OnISExecute );
            isReceiveMsgs.OnFinished += new FinishedEventHandler( isReceiveMsgs_OnFinished );
            isReceiveMsgs.OnStorageReceived += new StorageReceivedEventHandler( isReceiveMsgs_OnStorageReceived );
            isReceiveMsgs.OnFailedControlDesks += new FailedControlDesksEventHandler( isReceiveMsgs_OnFailedControlDesks );
            isReceiveMsgs.OnSendRecError += new SendRecErrorEventHandler( isReceiveMsgs_OnSendRecError );
        }

        /// <summary>
        /// Removal with fresh delegate instances works because delegates compare equal when they
        /// share target and method.
        /// </summary>
        protected void UnregisterOnEvents()
        {
            base.UnregisterOnEvents();

            isReceiveMsgs.OnSetSisReceivingState -= new ISEventHandler( isReceiveMsgs_OnSetSisReceivingState );
            isReceiveMsgs.OnISExecute -= new ISEventHandler( isReceiveMsgs_OnISExecute );
            isReceiveMsgs.OnFinished -= new FinishedEventHandler( isReceiveMsgs_OnFinished );
            isReceiveMsgs.OnStorageReceived -= new StorageReceivedEventHandler( isReceiveMsgs_OnStorageReceived );
            isReceiveMsgs.OnFailedControlDesks -= new FailedControlDesksEventHandler( isReceiveMsgs_OnFailedControlDesks );
            isReceiveMsgs.OnSendRecError -= new SendRecErrorEventHandler( isReceiveMsgs_OnSendRecError );
        }

        protected void FocusToReceive()
        {
            // Marshals itself onto the UI thread, because it can be reached from the finished
            // handler.
            if( InvokeRequired )
            {
                SetFocusDelegate del = new SetFocusDelegate( FocusToReceive );
                Invoke( del );
                return;
            }
            bttnReceive.Focus();
        }
        #endregion

        #region Enable/disable controls

        protected override void EnableControls( bool enable )
        {
            if( InvokeRequired )
            {
                EnableControlsDelegate del = new EnableControlsDelegate( EnableControls );
                Invoke( del, enable );
                return;
            }

            // Base controls are toggled first, then the Receive button and checkbox, so a running
            // receive cannot be restarted or have its option changed.
            base.EnableControls( enable );

            this.bttnReceive.Enabled = enable;
            this.checkIgnoreDiffPasswords.Enabled = enable;
        }

        private delegate void EnableControlsDelegate( bool enable );
        #endregion

        #region Delegates

        private delegate void ShowFailedControlDesksDelegate();
        #endregion

        #region ShowFailedControlDesks

        private void ShowFailedControlDesks()
        {
            XtraFormFailedControlDesks frm = new XtraFormFailedControlDesks( dsFailedControlDesks );
            // Shown modally with this form as owner.
            frm.ShowDialog( this );
        }
        #endregion

    }
}
