/*
 * Resets one control desk by call number through a modal dialog. Execute opens the server
 * connection through Connect, shows the dialog only if connecting succeeds, and disconnects in
 * every case once the dialog closes. The dialog turns the typed text into a CallNr and, unless its
 * Number is uint.MaxValue, calls Init. Init forwards it as a ClearConfig request on the message
 * layer. MessageLayer and Connect must both be set before Execute runs.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.Common.DataTypes;
using Lanbevel.MultiLanguage;
using DevExpress.Data;
using DevExpress.Skins;
using DevExpress.UserSkins;
using DevExpress.XtraEditors;

namespace Lanbevel.Communication.CommunicationCCT
{
    /// <summary>
    /// Class for resetting a control desk per slave.
    /// </summary>
    /// <remarks>
    /// Executes a ClearConfig.req for any control desk.
    /// If this control desk is active, it resets
    /// itself.
    /// </remarks>
    public class ControlDeskInit : IControlDeskInitDetails, IControlDeskInit
    {
        #region Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ControlDeskInit(){}

        #endregion

        #region Properties

        /// <summary>
        /// Implementation of the message layer.
        /// </summary>
        /// <remarks>
        /// This property has to be set
        /// in order to execute the ControlDeskInit class.
        /// </remarks>
        public IMessageLayer MessageLayer
        {
            // Write-only; Init reads the stored value, so it must be assigned before the dialog's
            // init button is used.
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
        /// Starts the ControlDeskInit
        /// </summary>
        public void Execute()
        {
            try
            {
                // The dialog is shown only when Connect returns true; otherwise Execute goes
                // straight to the finally block.
                if (connect.Connect())
                {
                    XtraFormControlDeskInit frmInit = new XtraFormControlDeskInit(this);

                    // ShowDialog blocks until the form closes, so the disconnect below runs only
                    // after the user is done.
                    frmInit.ShowDialog();
                }
            }
            finally
            {
                // Runs even when Connect returned false or threw, so every Execute call ends with
                // a Disconnect.
                connect.Disconnect();
            }
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Sends a ClearConfig.req to the specified control desk.
        /// </summary>
        /// <param name="callNr">Call number of the control desk.</param>
        /// <returns>Returns the result of the clearConfig.</returns>
        internal bool Init(ICallNr callNr)
        {
            // Passes through the boolean result of ClearConfig for the given call number.
            return msgLayer.EE880Messages.ClearConfig(callNr);
        } 


        #endregion

        #region Member variables

        IMessageLayer msgLayer;
        IConnect connect;

        #endregion
    }

    /// <summary>
    /// Form for the ControlDeskInit.
    /// </summary>
    public class XtraFormControlDeskInit : XtraForm
    {
         #region Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public XtraFormControlDeskInit(ControlDeskInit controlDeskInit)
        {
            InitializeComponent();
            this.controlDeskInit = controlDeskInit;
            #region MultiCultureCode
            // Runs after InitializeComponent, so these translated texts, including the edit mask,
            // replace the values loaded from resources.
            MultiLang.Translate(this);
            Text = MultiLang.Text("XtraFormControlDeskInit.Text");
            bttnClose.Text = MultiLang.Text("XtraFormControlDeskInit.bttnClose.Text");
            bttnInit.Text = MultiLang.Text("XtraFormControlDeskInit.bttnInit.Text");
            lblCallNr.Text = MultiLang.Text("XtraFormControlDeskInit.lblCallNr.Text");
            lblInitDescription.Text = MultiLang.Text("XtraFormControlDeskInit.lblInitDescription.Text");
            txtCallNr.Properties.Mask.EditMask = MultiLang.Text("XtraFormControlDeskInit.txtCallNr.Properties.Mask.EditMask");
            #endregion      
        }

        #endregion

        #region Member variables

        private ControlDeskInit controlDeskInit;

        #endregion

        #region Private methods

        private void XtraFormControlDeskInit_Load(object sender, EventArgs e)
        {
            CurrencyDataController.DisableThreadingProblemsDetection = true;
            SkinManager.EnableFormSkins();
            // Registers the assembly holding the LanbevelBlack skin, so its skins can be looked up
            // by name.
            SkinManager.Default.RegisterAssembly(typeof(LanbevelBlack).Assembly);
        }

        private void bttnInit_Click(object sender, EventArgs e)
        {
            // Both buttons stay disabled while the synchronous request runs, so it cannot be
            // started twice or the dialog closed during the send.
            EnalbeControls(false);

            ICallNr callNr = new CallNr(txtCallNr.Text);
            // A Number of uint.MaxValue is treated as no usable call number, and nothing is sent.
            if (callNr.Number != uint.MaxValue)
            {
                controlDeskInit.Init(callNr);             
            }
            
            EnalbeControls(true);
            // After a send, focus goes to Close; with an unusable number it returns to the text
            // box for correction.
            if (callNr.Number != uint.MaxValue)
            {
                bttnClose.Focus();
            }
            else
            {
                txtCallNr.Focus();
            }
        }

        private void EnalbeControls(bool enable)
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
            // Only the designer container is disposed here; the base class handles the form's
            // controls.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Controls

        private DevExpress.LookAndFeel.DefaultLookAndFeel lookAndFeel;
        private LabelControl lblInitDescription;
        private LabelControl lblCallNr;
        private TextEdit txtCallNr;
        private SimpleButton bttnInit;
        private SimpleButton bttnClose;

        #endregion

        /// <summary>
        /// Sets up the form. MaxLength limits the call number to four characters, AcceptButton
        /// makes Enter trigger init, and Close, as CancelButton with DialogResult Cancel, closes
        /// the dialog on Escape.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraFormControlDeskInit));
            this.lookAndFeel = new DevExpress.LookAndFeel.DefaultLookAndFeel();
            this.lblInitDescription = new DevExpress.XtraEditors.LabelControl();
            this.lblCallNr = new DevExpress.XtraEditors.LabelControl();
            this.txtCallNr = new DevExpress.XtraEditors.TextEdit();
            this.bttnInit = new DevExpress.XtraEditors.SimpleButton();
            this.bttnClose = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.txtCallNr.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // lblInitDescription
            // 
            resources.ApplyResources(this.lblInitDescription, "lblInitDescription");
            this.lblInitDescription.Name = "lblInitDescription";
            // 
            // lblCallNr
            // 
            resources.ApplyResources(this.lblCallNr, "lblCallNr");
            this.lblCallNr.Name = "lblCallNr";
            // 
            // txtCallNr
            // 
            resources.ApplyResources(this.txtCallNr, "txtCallNr");
            this.txtCallNr.Name = "txtCallNr";
            this.txtCallNr.Properties.Mask.EditMask = resources.GetString("txtCallNr.Properties.Mask.EditMask");
            this.txtCallNr.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("txtCallNr.Properties.Mask.MaskType")));
            this.txtCallNr.Properties.MaxLength = 4;
            // 
            // bttnInit
            // 
            resources.ApplyResources(this.bttnInit, "bttnInit");
            this.bttnInit.Name = "bttnInit";
            this.bttnInit.Click += new System.EventHandler(this.bttnInit_Click);
            // 
            // bttnClose
            // 
            this.bttnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.bttnClose, "bttnClose");
            this.bttnClose.Name = "bttnClose";
            // 
            // XtraFormControlDeskInit
            // 
            this.AcceptButton = this.bttnInit;
            this.CancelButton = this.bttnClose;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.bttnClose);
            this.Controls.Add(this.bttnInit);
            this.Controls.Add(this.txtCallNr);
            this.Controls.Add(this.lblCallNr);
            this.Controls.Add(this.lblInitDescription);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "XtraFormControlDeskInit";
            this.Load += new System.EventHandler(this.XtraFormControlDeskInit_Load);
            ((System.ComponentModel.ISupportInitialize)(this.txtCallNr.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }  
        #endregion
    }
}
