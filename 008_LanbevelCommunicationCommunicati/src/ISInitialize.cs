/*
 * ISInitialize carries the message layer and connection that the caller assigns before Execute.
 * Execute connects, shows the dialog modally only when Connect returns true, and disconnects in a
 * finally block, so Disconnect also runs when Connect fails or throws. The dialog parses both
 * numbers and calls Init, which forwards to msgLayer.ISMessages.Initialize. When Init returns
 * false, the dialog reads Error and shows it as text. Init and Error both use msgLayer, so
 * MessageLayer must be set first.
 */
using System;
using System.Windows.Forms;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.Common.DataTypes;
using Lanbevel.MultiLanguage;
using DevExpress.XtraEditors;

namespace Lanbevel.Communication.CommunicationCCT
{
    /// <summary>
    /// Class for initializing an intercom server (menu entry "menuISInitialize").
    /// </summary>
    /// <remarks>
    /// Sends the Initialize request of the message layer: the intercom server
    /// of the given number takes the new number and keeps or clears its IP
    /// address.
    /// </remarks>
    public class ISInitialize : IISInitializeDetails, IISInitialize
    {
        #region Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ISInitialize() { }

        #endregion

        #region Properties

        /// <summary>
        /// Implementation of the message layer.
        /// </summary>
        public IMessageLayer MessageLayer
        {
            // MessageLayer has only a setter. If it is never assigned, Init and Error throw
            // NullReferenceException.
            set { msgLayer = value; }
        }

        /// <summary>
        /// Implementation of the interface to connect on the appropriate server.
        /// </summary>
        public IConnect Connect
        {
            get { return connect; }
            set { connect = value; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Starts the ISInitialize.
        /// </summary>
        public void Execute()
        {
            try
            {
                if (connect.Connect())
                {
                    XtraFormISInitialize frmInit = new XtraFormISInitialize(this);
                    // ShowDialog blocks, so the connection stays open until the dialog closes and
                    // is then closed by the finally block.
                    frmInit.ShowDialog();
                }
            }
            finally
            {
                connect.Disconnect();
            }
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Sends the Initialize request to the intercom server.
        /// </summary>
        /// <param name="isNr">Number of the intercom server.</param>
        /// <param name="newISNr">Its new number.</param>
        /// <param name="keepIPAddress">True keeps the IP address of the intercom server.</param>
        /// <returns>Returns the result of the Initialize.</returns>
        internal bool Init(IISNr isNr, IISNr newISNr, bool keepIPAddress)
        {
            return msgLayer.ISMessages.Initialize(isNr, newISNr, keepIPAddress);
        }

        /// <summary>
        /// The message layer's error of the last Init (read-once).
        /// </summary>
        internal CommunicationError Error
        {
            get { return msgLayer.ISMessages.Error; }
        }

        #endregion

        #region Member variables

        IMessageLayer msgLayer;
        IConnect connect;

        #endregion
    }

    /// <summary>
    /// Form for the ISInitialize.
    /// </summary>
    public class XtraFormISInitialize : XtraForm
    {
        #region Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public XtraFormISInitialize(ISInitialize isInitialize)
        {
            InitializeComponent();
            this.isInitialize = isInitialize;
            #region MultiCultureCode
            // The explicit assignments after Translate set each text from its own key, whatever
            // Translate set before.
            MultiLang.Translate(this);
            Text = MultiLang.Text("XtraFormISInitialize.Text");
            bttnClose.Text = MultiLang.Text("XtraFormISInitialize.bttnClose.Text");
            bttnInit.Text = MultiLang.Text("XtraFormISInitialize.bttnInit.Text");
            lblISNr.Text = MultiLang.Text("XtraFormISInitialize.lblISNr.Text");
            lblNewISNr.Text = MultiLang.Text("XtraFormISInitialize.lblNewISNr.Text");
            chkKeepIPAddress.Properties.Caption = MultiLang.Text("XtraFormISInitialize.chkKeepIPAddress.Properties.Caption");
            #endregion
        }

        #endregion

        #region Member variables

        private ISInitialize isInitialize;

        #endregion

        #region Private methods

        private void bttnInit_Click(object sender, EventArgs e)
        {
            // Both buttons stay disabled while the synchronous Init runs. They are enabled again
            // after a success or a failure, but not if Init throws.
            EnableControls(false);

            // The parse uses the non-short-circuit &, so both TryParse calls always run and both
            // out variables are definitely assigned before the ISNr constructors use them. The
            // text is read as decimal 0 to 255, so "256" or "1A" makes valid false.
            byte isNr, newISNr;
            // Nothing is sent unless both numbers are intercom server numbers; focus then returns to
            // the first field for correction.
            bool valid = byte.TryParse(txtISNr.Text, out isNr) & byte.TryParse(txtNewISNr.Text, out newISNr);
            // A successful Init shows nothing; only a false result brings up the message box.
            if (valid && !isInitialize.Init(new ISNr(isNr), new ISNr(newISNr), chkKeepIPAddress.Checked))
            {
                // The CommunicationError value is wrapped in MultiLangEnumeration, whose ToString
                // gives the text shown.
                XtraMessageBox.Show(LookAndFeel, new MultiLangEnumeration<CommunicationError>(isInitialize.Error).ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

            EnableControls(true);
            // After a send, focus moves to Close; after a parse failure, it moves to the first
            // number field.
            if (valid)
            {
                bttnClose.Focus();
            }
            else
            {
                txtISNr.Focus();
            }
        }

        private void EnableControls(bool enable)
        {
            bttnInit.Enabled = enable;
            bttnClose.Enabled = enable;
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here. isInitialize belongs to the caller.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Controls

        private LabelControl lblISNr;
        private LabelControl lblNewISNr;
        /// <summary>
        /// InitializeComponent limits both text fields to three characters, enough for any byte
        /// value in decimal.
        /// </summary>
        private TextEdit txtISNr;
        private TextEdit txtNewISNr;
        private CheckEdit chkKeepIPAddress;
        private SimpleButton bttnInit;
        private SimpleButton bttnClose;

        #endregion

        /// <summary>
        /// bttnClose is the CancelButton and carries DialogResult.Cancel, so clicking it or
        /// pressing Escape closes the dialog. bttnInit is the AcceptButton, so Enter starts Init.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblISNr = new DevExpress.XtraEditors.LabelControl();
            this.lblNewISNr = new DevExpress.XtraEditors.LabelControl();
            this.txtISNr = new DevExpress.XtraEditors.TextEdit();
            this.txtNewISNr = new DevExpress.XtraEditors.TextEdit();
            this.chkKeepIPAddress = new DevExpress.XtraEditors.CheckEdit();
            this.bttnInit = new DevExpress.XtraEditors.SimpleButton();
            this.bttnClose = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.txtISNr.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtNewISNr.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkKeepIPAddress.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // lblISNr
            // 
            this.lblISNr.Location = new System.Drawing.Point(12, 15);
            this.lblISNr.Name = "lblISNr";
            this.lblISNr.TabIndex = 0;
            this.lblISNr.Size = new System.Drawing.Size(130, 16);
            // 
            // txtISNr
            // 
            this.txtISNr.Location = new System.Drawing.Point(148, 12);
            this.txtISNr.Name = "txtISNr";
            this.txtISNr.TabIndex = 1;
            this.txtISNr.Properties.MaxLength = 3;
            this.txtISNr.Size = new System.Drawing.Size(160, 20);
            // 
            // lblNewISNr
            // 
            this.lblNewISNr.Location = new System.Drawing.Point(12, 43);
            this.lblNewISNr.Name = "lblNewISNr";
            this.lblNewISNr.TabIndex = 2;
            this.lblNewISNr.Size = new System.Drawing.Size(130, 16);
            // 
            // txtNewISNr
            // 
            this.txtNewISNr.Location = new System.Drawing.Point(148, 40);
            this.txtNewISNr.Name = "txtNewISNr";
            this.txtNewISNr.TabIndex = 3;
            this.txtNewISNr.Properties.MaxLength = 3;
            this.txtNewISNr.Size = new System.Drawing.Size(160, 20);
            // 
            // chkKeepIPAddress
            // 
            this.chkKeepIPAddress.Location = new System.Drawing.Point(12, 70);
            this.chkKeepIPAddress.Name = "chkKeepIPAddress";
            this.chkKeepIPAddress.TabIndex = 4;
            this.chkKeepIPAddress.Size = new System.Drawing.Size(296, 20);
            // 
            // bttnInit
            // 
            this.bttnInit.Location = new System.Drawing.Point(152, 104);
            this.bttnInit.Name = "bttnInit";
            this.bttnInit.TabIndex = 5;
            this.bttnInit.Size = new System.Drawing.Size(75, 26);
            this.bttnInit.Click += new System.EventHandler(this.bttnInit_Click);
            // 
            // bttnClose
            // 
            this.bttnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bttnClose.Location = new System.Drawing.Point(233, 104);
            this.bttnClose.Name = "bttnClose";
            this.bttnClose.TabIndex = 6;
            this.bttnClose.Size = new System.Drawing.Size(75, 26);
            // 
            // XtraFormISInitialize
            // 
            this.AcceptButton = this.bttnInit;
            this.CancelButton = this.bttnClose;
            this.ClientSize = new System.Drawing.Size(320, 142);
            this.Controls.Add(this.bttnClose);
            this.Controls.Add(this.bttnInit);
            this.Controls.Add(this.chkKeepIPAddress);
            this.Controls.Add(this.txtNewISNr);
            this.Controls.Add(this.lblNewISNr);
            this.Controls.Add(this.txtISNr);
            this.Controls.Add(this.lblISNr);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "XtraFormISInitialize";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            ((System.ComponentModel.ISupportInitialize)(this.txtISNr.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtNewISNr.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkKeepIPAddress.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
