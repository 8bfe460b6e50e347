/*
 * Dialog that lets the user pick one connection name from a supplied list and set an exclusive
 * flag, writing both into the caller's settings object. The constructor builds the controls,
 * translates their captions and keeps references to the settings and the list. Load fills the
 * combo box and preselects the stored connection. OK copies the values back only when an item is
 * selected. Because the settings object is edited in place, the caller sees the changes once the
 * dialog closes, while Cancel leaves it as it was.
 */
using Lanbevel.MultiLanguage;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Lanbevel.Communication.CommunicationCCT
{
    public class XtraFormConfigure : DevExpress.XtraEditors.XtraForm
    {

        #region class variables

        private ComCCTSettings settings;
        private List<String> connections;

        #endregion class variables

        public XtraFormConfigure(ComCCTSettings settings, List<String> connections)
        {
            InitializeComponent();
            // Translate runs first; the explicit assignments below then overwrite the captions of
            // the form and these four controls with their keyed texts.
            MultiLang.Translate(this);
            this.settings = settings;
            this.connections = connections;
            this.Text = MultiLang.Text("XtraFormConfigure.Text");
            this.btnCancel.Text = MultiLang.Text("XtraFormConfigure.btnCancel.Text");
            this.btnOk.Text = MultiLang.Text("XtraFormConfigure.btnOk.Text");
            this.chkExclusive.Properties.Caption = MultiLang.Text("XtraFormConfigure.chkExclusive.Properties.Caption");
            this.lblConnection.Text = MultiLang.Text("XtraFormConfigure.lblConnection.Text");
        }

        private void XtraFormConfigure_Load(object sender, EventArgs e)
        {
            // Use the skin
            DevExpress.Skins.SkinManager.EnableFormSkins();
            DevExpress.Skins.SkinManager.Default.RegisterAssembly(typeof(DevExpress.UserSkins.LanbevelBlack).Assembly);
            // Fill the combobox  
            if (connections == null || connections.Count <= 0)
            {
                return;
            }
            cboConnection.Properties.Items.AddRange(connections);
            // Clears any selection before the stored connection name is applied.
            cboConnection.SelectedIndex = -1;
            cboConnection.SelectedItem = settings.Connection;
            chkExclusive.Checked = settings.Exclusive;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            String selecteditem = (String)cboConnection.SelectedItem;
            // Index -1 means nothing was chosen, and empty names are ignored; the Exclusive flag
            // is saved only together with a connection, so toggling it alone is discarded.
            if (cboConnection.SelectedIndex >= 0 && !String.IsNullOrEmpty(selecteditem))
            {
                settings.Connection = selecteditem;
                settings.Exclusive = chkExclusive.Checked;
            }
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraFormConfigure));
            this.lblConnection = new DevExpress.XtraEditors.LabelControl();
            this.cboConnection = new DevExpress.XtraEditors.ComboBoxEdit();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.lookAndFeel = new DevExpress.LookAndFeel.DefaultLookAndFeel();
            this.chkExclusive = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.cboConnection.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkExclusive.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // lblConnection
            // 
            resources.ApplyResources(this.lblConnection, "lblConnection");
            this.lblConnection.Name = "lblConnection";
            // 
            // cboConnection
            // 
            resources.ApplyResources(this.cboConnection, "cboConnection");
            this.cboConnection.Name = "cboConnection";
            this.cboConnection.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cboConnection.Properties.Buttons"))))});
            this.cboConnection.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // chkExclusive
            // 
            resources.ApplyResources(this.chkExclusive, "chkExclusive");
            this.chkExclusive.Name = "chkExclusive";
            this.chkExclusive.Properties.AutoWidth = true;
            this.chkExclusive.Properties.Caption = resources.GetString("chkExclusive.Properties.Caption");
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            // 
            // XtraFormConfigure
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.chkExclusive);
            this.Controls.Add(this.cboConnection);
            this.Controls.Add(this.lblConnection);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "XtraFormConfigure";
            this.Load += new System.EventHandler(this.XtraFormConfigure_Load);
            ((System.ComponentModel.ISupportInitialize)(this.cboConnection.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkExclusive.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        #region class properties

        private IContainer components;
        private DevExpress.XtraEditors.SimpleButton btnOk;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.LookAndFeel.DefaultLookAndFeel lookAndFeel;
        private DevExpress.XtraEditors.LabelControl lblConnection;
        private DevExpress.XtraEditors.ComboBoxEdit cboConnection;
        private DevExpress.XtraEditors.CheckEdit chkExclusive;

        #endregion class properties

    }
}
