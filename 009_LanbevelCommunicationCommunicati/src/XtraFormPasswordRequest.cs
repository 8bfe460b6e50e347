/*
 * Modal dialog that asks for the password of one Intercom Server. OK builds a Passwd from the
 * typed text, and the caller reads it through Password after the dialog closes; after Cancel it
 * stays null. On load, the label text is formatted with the server number, and a retry first shows
 * a warning box.
 */
namespace Lanbevel.Communication.CommunicationCCT
{
    using DevExpress.Data;
    using DevExpress.LookAndFeel;
    using DevExpress.Skins;
    using DevExpress.UserSkins;
    using DevExpress.XtraEditors;
    using Lanbevel.Common;
    using Lanbevel.Common.DataTypes;
    using Lanbevel.Communication.Common;
    using Lanbevel.Communication.MessageLayer;
    using Lanbevel.MultiLanguage;
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    public class XtraFormPasswordRequest : XtraForm
    {
        private IPasswd passwd;
        private IISNr isNr;
        /// <summary>
        /// When true, Load shows the retry warning before the user can type.
        /// </summary>
        private bool isRetry;
        private IContainer components = null;
        private LabelControl lblPasswordRequest;
        private TextEdit txtPassword;
        private SimpleButton bttnOk;
        private SimpleButton bttnCancel;
        private DefaultLookAndFeel lookAndFeel;

        public XtraFormPasswordRequest(IISNr isNr, bool isRetry)
        {
            this.InitializeComponent();
            this.isNr = isNr;
            this.isRetry = isRetry;
            MultiLang.Translate(this);
            this.Text = MultiLang.Text("XtraFormPasswordRequest.Text", new object[0]);
            this.bttnCancel.Text = MultiLang.Text("XtraFormPasswordRequest.bttnCancel.Text", new object[0]);
            this.bttnOk.Text = MultiLang.Text("XtraFormPasswordRequest.bttnOk.Text", new object[0]);
            this.lblPasswordRequest.Text = MultiLang.Text("XtraFormPasswordRequest.lblPasswordRequest.Text", new object[0]);
        }

        /// <summary>
        /// bttnOk also carries DialogResult.OK, so the form closes with OK and Password is already
        /// set when the caller resumes.
        /// </summary>
        private void bttnOk_Click(object sender, EventArgs e)
        {
            this.passwd = new Passwd(this.txtPassword.Text);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The password box takes at most 8 characters and masks them with '*'. The OK and Cancel
        /// buttons are the form's accept and cancel buttons, so Enter and Esc trigger them.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager manager = new ComponentResourceManager(typeof(XtraFormPasswordRequest));
            this.lblPasswordRequest = new LabelControl();
            this.txtPassword = new TextEdit();
            this.bttnOk = new SimpleButton();
            this.bttnCancel = new SimpleButton();
            this.lookAndFeel = new DefaultLookAndFeel();
            ((ISupportInitialize)this.txtPassword.Properties).BeginInit();
            base.SuspendLayout();
            manager.ApplyResources(this.lblPasswordRequest, "lblPasswordRequest");
            this.lblPasswordRequest.Name = "lblPasswordRequest";
            manager.ApplyResources(this.txtPassword, "txtPassword");
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Properties.MaxLength = 8;
            this.txtPassword.Properties.PasswordChar = '*';
            this.bttnOk.DialogResult = DialogResult.OK;
            manager.ApplyResources(this.bttnOk, "bttnOk");
            this.bttnOk.Name = "bttnOk";
            this.bttnOk.Click += new EventHandler(this.bttnOk_Click);
            this.bttnCancel.DialogResult = DialogResult.Cancel;
            manager.ApplyResources(this.bttnCancel, "bttnCancel");
            this.bttnCancel.Name = "bttnCancel";
            this.AcceptButton = this.bttnOk;
            this.CancelButton = this.bttnCancel;
            manager.ApplyResources(this, "$this");
            base.Controls.Add(this.bttnCancel);
            base.Controls.Add(this.bttnOk);
            base.Controls.Add(this.txtPassword);
            base.Controls.Add(this.lblPasswordRequest);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            base.LookAndFeel.UseDefaultLookAndFeel = false;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "XtraFormPasswordRequest";
            base.Load += new EventHandler(this.XtraFormPasswordRequest_Load);
            ((ISupportInitialize)this.txtPassword.Properties).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// The label's own text is used as a format string, with isNr.Number as its argument. The
        /// assembly holding the LanbevelBlack type is registered with the skin manager before any
        /// message box is shown.
        /// </summary>
        private void XtraFormPasswordRequest_Load(object sender, EventArgs e)
        {
            CurrencyDataController.DisableThreadingProblemsDetection = true;
            this.lblPasswordRequest.Text = string.Format(this.lblPasswordRequest.Text, this.isNr.Number);
            SkinManager.EnableFormSkins();
            SkinManager.Default.RegisterAssembly(typeof(LanbevelBlack).Assembly);
            if (this.isRetry)
            {
                XtraMessageBox.Show(this.lookAndFeel.LookAndFeel, MultiLang.Text("XtraFormPasswordRequest.PasswordRetry", new object[0]), MultiLang.Text("CCT.Password", new object[0]), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Null until OK is clicked, and still null after Cancel or after closing the dialog
        /// without OK.
        /// </summary>
        public IPasswd Password
        {
            get
            {
                return this.passwd;
            }
        }
    }
}
