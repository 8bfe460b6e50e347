/*
 * Dialog that asks for a tunnel IP address and proposes a free one found through the
 * configuration. Loading the form or pressing Search sets DialogState to FindingIPAddress and
 * starts FindFreeIPAddress. QueryState events are queued and handled by HandleQueryState, which
 * fills in the address and returns the dialog to Idle. DialogState drives both the event
 * subscription and whether Search and OK are enabled. OK parses the text, checks that the address
 * is free and applies it; closing with OK is refused until the dialog is idle and the address was
 * accepted.
 */
using System;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Lanbevel.Common.Contracts;
using Lanbevel.Communication.Configuration;
using Lanbevel.Communication.Contract;
using Lanbevel.ISQuery;
using Lanbevel.MultiLanguage;
using Lanbevel.Utils;
using Lanbevel.Utils.Collections.Generic;
using Lanbevel.Utils.Functions;
using DevExpress.XtraEditors;

namespace Lanbevel.Communication.Configuration.Editor
{
    public partial class ISQueryTunnelForm : XtraForm
    {
        #region private Member
        private MappedComAdapterConfiguration _config;
		private NetDevice _curNetDevice;
		private IPServerDetail _server;
        private DecouplingActionQueue<QueryStateEventArgs> _configQueryQueue;
        /// <summary>
        /// Set only by btnOk_Click, and true once the address passed parsing, the free check and
        /// SetTunnelIPAddress; FormClosing reads it to allow an OK close.
        /// </summary>
        private bool _validIP;
        private DialogStates _dialogState;
        #endregion

        #region public methods
        public ISQueryTunnelForm(MappedComAdapterConfiguration config, NetDevice curNetDevice, IPServerDetail server)
        {

            InitializeComponent();
            MultiLang.Translate(this);

            _config = config;
            _curNetDevice = curNetDevice;
            _server = server;
            _configQueryQueue = new DecouplingActionQueue<QueryStateEventArgs>(HandleQueryState, "Handling Query State Tunnel Form");

            // Subscribes once here; Load then sets DialogState to FindingIPAddress, which
            // replaces this subscription rather than adding a second one.
            _config.QueryState += this._config_QueryState;

            this.Text = MultiLang.Text("ISQueryTunnelForm.Text");
            this.btnCancel.Text = MultiLang.Text("ISQueryTunnelForm.btnCancel.Text");
            this.btnOk.Text = MultiLang.Text("ISQueryTunnelForm.btnOk.Text");
            this.btnSearch.Text = MultiLang.Text("ISQueryTunnelForm.btnSearch.Text");
            this.labelControl1.Text = MultiLang.Text("ISQueryTunnelForm.labelControl1.Text");
            this.tbIPAddress.Properties.Mask.EditMask = MultiLang.Text("ISQueryTunnelForm.tbIPAddress.Properties.Mask.EditMask");
        }

        private void _config_QueryState(object sender, QueryStateEventArgs e)
        {
            if (_configQueryQueue != null)
                _configQueryQueue.Enqueue(e);
        }        

        private void HandleQueryState(QueryStateEventArgs e)
        {

            if (this.InvokeRequired)
            {
                // Re-runs this method on the UI thread with the same event and returns, so the
                // controls below are touched only on that thread.
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { e });
                return;
            }
            // Any query result ends the search: the buttons are enabled again and the event
            // subscription is removed.
            this.DialogState = DialogStates.Idle;
            this.Cursor = Cursors.Default;
            switch (e.State)
            {                
                case QueryStates.FreeIPAddress:
                    if (e.Value != null)
                    {
                        // A non-null value is cast to a byte array and shown as an address string;
                        // null means no free address was found.
                        string value = Conversions.IPAddressBytesToString((byte[])e.Value);
                        this.tbIPAddress.Text = value;
                    }
                    else
                    {
                        MessageBox.Show(MultiLang.Text("ISQueryForm.NoFreeIPFound"), MultiLang.Text("ISQueryForm.IPTunnelSetup.Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    break;                
                default:
                    break;
            }
        }

        public string TunnelIPAddress { get; set; }

		#endregion

		#region internal properties

		internal DialogStates DialogState 
        {
            get
            {
                return _dialogState;
            }
            set
            {
                _dialogState = value;
                // Any busy state keeps exactly one subscription; Idle removes it, so results stop
                // arriving until the next search.
                if (value != DialogStates.Idle)
                    this.RegisterConfigEvents();
                else
                    this.UnregisterConfigEvents();
                this.UpdateButtonsForState();
            }
        }

        #endregion

        #region private Methods

        private void RegisterConfigEvents()
        {
            if (_config == null)
                return;
            // Removing first makes repeated calls add the handler only once.
            _config.QueryState -= this._config_QueryState;
            _config.QueryState += this._config_QueryState;
        }

        private void UnregisterConfigEvents()
        {
            if (_config == null)
                return;
            _config.QueryState -= this._config_QueryState;
        }

        private void UpdateButtonsForState()
        {
            if (this.InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod());
                return;
            }
            // Search and OK stay disabled while a search runs, so neither a second search nor an
            // OK can start during it.
            this.btnSearch.Enabled = this.DialogState == DialogStates.Idle;
            this.btnOk.Enabled = this.DialogState == DialogStates.Idle;
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            this.InternalFindFreeIPAddress();
        }

        private void ISQueryTunnelForm_Load(object sender, EventArgs e)
        {
            this.InternalFindFreeIPAddress();
        }

        private void InternalFindFreeIPAddress()
        {
            this.Cursor = Cursors.WaitCursor;
            // The state is set before the request, so after an earlier Idle removed the handler it
            // is attached again before any result can arrive.
            this.DialogState = DialogStates.FindingIPAddress;
            _config.FindFreeIPAddress(_curNetDevice);
        }

        private void ISQueryTunnelForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.DialogResult == DialogResult.OK)
            {
                // An OK close is cancelled while a search is still running or the address was not
                // accepted; a message is shown only in the second case.
                if (this.DialogState != DialogStates.Idle || !_validIP)
                {
                    e.Cancel = true;
                    if (!_validIP)
                        MessageBox.Show(MultiLang.Text("ISQueryForm.EnterValidIP"), MultiLang.Text("ISQueryForm.IPTunnelSetup.Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

            }
            // Cleanup runs only when the close goes ahead, so a cancelled close keeps the
            // subscription and the queue alive.
            if (!e.Cancel)
            {
                this.Cursor = Cursors.Default;
                this.UnregisterConfigEvents();
                _configQueryQueue.Clear();
                _configQueryQueue.Dispose();
            }
            
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Reset first, so any early return below leaves the address marked invalid and a later
            // OK close is refused.
            _validIP = false;
            IPAddress validatedIP;
            if (!IPAddress.TryParse(this.tbIPAddress.Text, out validatedIP))
                return;
            // Replaces the typed text with IPAddress's own string form, which the free check,
            // SetTunnelIPAddress and TunnelIPAddress then receive.
            this.tbIPAddress.Text = validatedIP.ToString();
            if (!_config.CheckFreeIPAddress(_curNetDevice, this.tbIPAddress.Text))
                return;
            // The result decides _validIP; the address is stored and Close attempted either way,
            // and FormClosing cancels the close if the result was false.
            _validIP = _config.SetTunnelIPAddress(_curNetDevice, _server, this.tbIPAddress.Text);
            TunnelIPAddress = this.tbIPAddress.Text;
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }
        #endregion

    }
}
