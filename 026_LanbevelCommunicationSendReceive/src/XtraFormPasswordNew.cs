/*
 * Shows a modal dialog that collects the old and new system password for a list of intercom
 * servers. The constructor translates every text. Load then puts the server numbers into the
 * label's format string and registers the skin. The OK handler either keeps the dialog open or
 * builds the password pair that Password returns. Because the translated label text is set before
 * Load runs, Load formats that translated string.
 */
namespace Lanbevel.Communication.SendReceiveRestartPwd
{
    using DevExpress.Data;
    using DevExpress.LookAndFeel;
    using DevExpress.Skins;
    using DevExpress.UserSkins;
    using DevExpress.XtraEditors;
    using Lanbevel.Common.DataTypes;
    using Lanbevel.Communication.MessageLayer;
    using Lanbevel.MultiLanguage;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Modal prompt for the new system password of the intercom servers that share the current
    /// one: the old password, the new one and its repetition. Read Password after the dialog
    /// closed with OK.
    /// </summary>
    public class XtraFormPasswordNew : XtraForm
    {
        /// <summary>
        /// Stays null until the OK handler has built it, so Cancel or a mismatch leaves it null.
        /// </summary>
        private IPasswdOldNew password;
        private IList<IISNr> intercomServers;
        private IContainer components = null;
        private LabelControl lblIntercomServers;
        private LabelControl lblPasswordOld;
        private TextEdit txtPasswordOld;
        private LabelControl lblPasswordNew;
        private TextEdit txtPasswordNew;
        private LabelControl lblPasswordRepeat;
        private TextEdit txtPasswordRepeat;
        private SimpleButton bttnOk;
        private SimpleButton bttnCancel;
        private DefaultLookAndFeel lookAndFeel;

        public XtraFormPasswordNew(IList<IISNr> intercomServers)
        {
            this.InitializeComponent();
            // A null list becomes empty, so Load joins nothing and fills {0} with an empty string
            // instead of throwing.
            this.intercomServers = intercomServers ?? new List<IISNr>();
            MultiLang.Translate(this);
            this.Text = MultiLang.Text("XtraFormPasswordNew.Text");
            this.bttnCancel.Text = MultiLang.Text("XtraFormPasswordNew.bttnCancel.Text");
            this.bttnOk.Text = MultiLang.Text("XtraFormPasswordNew.bttnOk.Text");
            this.lblIntercomServers.Text = MultiLang.Text("XtraFormPasswordNew.lblIntercomServers.Text");
            this.lblPasswordOld.Text = MultiLang.Text("XtraFormPasswordNew.lblPasswordOld.Text");
            this.lblPasswordNew.Text = MultiLang.Text("XtraFormPasswordNew.lblPasswordNew.Text");
            this.lblPasswordRepeat.Text = MultiLang.Text("XtraFormPasswordNew.lblPasswordRepeat.Text");
        }

        /// <summary>
        /// Null unless OK was clicked with the new password typed the same twice.
        /// </summary>
        public IPasswdOldNew Password
        {
            get
            {
                return this.password;
            }
        }

        private void bttnOk_Click(object sender, EventArgs e)
        {
            // A new password that differs from its repetition keeps the dialog open.
            if (this.txtPasswordNew.Text != this.txtPasswordRepeat.Text)
            {
                // bttnOk carries DialogResult.OK; resetting the result to None cancels the close
                // that the click would otherwise cause.
                this.DialogResult = DialogResult.None;
                XtraMessageBox.Show(this.lookAndFeel.LookAndFeel, MultiLang.Text("XtraFormPasswordNew.PasswordsDiffer"), MultiLang.Text("CCT.Password"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                // Only the repetition is cleared and focused, so the user retypes just that box;
                // the old and new entries keep their text.
                this.txtPasswordRepeat.Text = string.Empty;
                this.txtPasswordRepeat.Focus();
                return;
            }

            // The old password is wrapped unchecked here. For example, new "abc" and repeat "abc"
            // give a pair of the old text and "abc", while "abc" against "abd" stops at the check
            // above.
            this.password = new PasswordOldNew(new Passwd(this.txtPasswordOld.Text), new Passwd(this.txtPasswordNew.Text));
        }

        private void XtraFormPasswordNew_Load(object sender, EventArgs e)
        {
            CurrencyDataController.DisableThreadingProblemsDetection = true;
            // The label's text is a format string with the servers' numbers as {0}.
            this.lblIntercomServers.Text = string.Format(this.lblIntercomServers.Text, string.Join(", ", this.intercomServers.Select(isNr => isNr.Number.ToString())));
            SkinManager.EnableFormSkins();
            // Registers the assembly of LanbevelBlack, so the skin named in InitializeComponent
            // can be found when the form is skinned.
            SkinManager.Default.RegisterAssembly(typeof(LanbevelBlack).Assembly);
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
        /// All three boxes take at most 8 characters, shown as '*'. AcceptButton and CancelButton
        /// map Enter to the same OK click handler and Escape to Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager manager = new ComponentResourceManager(typeof(XtraFormPasswordNew));
            this.lblIntercomServers = new LabelControl();
            this.lblPasswordOld = new LabelControl();
            this.txtPasswordOld = new TextEdit();
            this.lblPasswordNew = new LabelControl();
            this.txtPasswordNew = new TextEdit();
            this.lblPasswordRepeat = new LabelControl();
            this.txtPasswordRepeat = new TextEdit();
            this.bttnOk = new SimpleButton();
            this.bttnCancel = new SimpleButton();
            this.lookAndFeel = new DefaultLookAndFeel();
            ((ISupportInitialize)this.txtPasswordOld.Properties).BeginInit();
            ((ISupportInitialize)this.txtPasswordNew.Properties).BeginInit();
            ((ISupportInitialize)this.txtPasswordRepeat.Properties).BeginInit();
            base.SuspendLayout();
            manager.ApplyResources(this.lblIntercomServers, "lblIntercomServers");
            this.lblIntercomServers.Name = "lblIntercomServers";
            manager.ApplyResources(this.lblPasswordOld, "lblPasswordOld");
            this.lblPasswordOld.Name = "lblPasswordOld";
            manager.ApplyResources(this.txtPasswordOld, "txtPasswordOld");
            this.txtPasswordOld.Name = "txtPasswordOld";
            this.txtPasswordOld.Properties.MaxLength = 8;
            this.txtPasswordOld.Properties.PasswordChar = '*';
            manager.ApplyResources(this.lblPasswordNew, "lblPasswordNew");
            this.lblPasswordNew.Name = "lblPasswordNew";
            manager.ApplyResources(this.txtPasswordNew, "txtPasswordNew");
            this.txtPasswordNew.Name = "txtPasswordNew";
            this.txtPasswordNew.Properties.MaxLength = 8;
            this.txtPasswordNew.Properties.PasswordChar = '*';
            manager.ApplyResources(this.lblPasswordRepeat, "lblPasswordRepeat");
            this.lblPasswordRepeat.Name = "lblPasswordRepeat";
            manager.ApplyResources(this.txtPasswordRepeat, "txtPasswordRepeat");
            this.txtPasswordRepeat.Name = "txtPasswordRepeat";
            this.txtPasswordRepeat.Properties.MaxLength = 8;
            this.txtPasswordRepeat.Properties.PasswordChar = '*';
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
            base.Controls.Add(this.txtPasswordRepeat);
            base.Controls.Add(this.lblPasswordRepeat);
            base.Controls.Add(this.txtPasswordNew);
            base.Controls.Add(this.lblPasswordNew);
            base.Controls.Add(this.txtPasswordOld);
            base.Controls.Add(this.lblPasswordOld);
            base.Controls.Add(this.lblIntercomServers);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            base.LookAndFeel.UseDefaultLookAndFeel = false;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "XtraFormPasswordNew";
            base.Load += new EventHandler(this.XtraFormPasswordNew_Load);
            ((ISupportInitialize)this.txtPasswordOld.Properties).EndInit();
            ((ISupportInitialize)this.txtPasswordNew.Properties).EndInit();
            ((ISupportInitialize)this.txtPasswordRepeat.Properties).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
