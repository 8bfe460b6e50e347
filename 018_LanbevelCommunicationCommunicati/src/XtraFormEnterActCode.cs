/*
 * Shows a license's serial number and key read-only and asks for an activation code, which it
 * checks against the product ID and strips to its digits. Before showing the form, the caller sets
 * ISSerial, LicenseKey and ProductID, and optionally ActCode. Load copies these into the text
 * boxes and builds the input mask from ProductID. When the form closes with OK, FormClosing
 * validates the entry and keeps the form open if it does not fit.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.CommunicationCCT
{

    public class XtraFormEnterActCode : DevExpress.XtraEditors.XtraForm
    {
        private DefaultLookAndFeel lookAndFeel;
        private System.ComponentModel.IContainer components;
        private SimpleButton btnCancel;
        private SimpleButton btnOk;
        private TextEdit tbActivationCode;
        private LabelControl labelISSerial;
        private TextEdit tbISSerial;
        private LabelControl labelLicenseKey;
        private TextEdit tbLicenseKey;
        private LabelControl labelActivationCode;

        /// <summary>
        /// The mask set here from translated text is replaced in Load by one built from ProductID.
        /// </summary>
        public XtraFormEnterActCode(DefaultLookAndFeel lookAndFeel)
        {
            InitializeComponent();
            this.lookAndFeel = lookAndFeel;

            MultiLang.Translate(this);
            this.Text = MultiLang.Text("XtraFormEnterActCode.Text");
            btnCancel.Text = MultiLang.Text("XtraFormEnterActCode.btnCancel.Text");
            btnOk.Text = MultiLang.Text("XtraFormEnterActCode.btnOk.Text");
            labelActivationCode.Text = MultiLang.Text("XtraFormEnterActCode.labelActivationCode.Text");
            labelISSerial.Text = MultiLang.Text("XtraFormEnterActCode.labelISSerial.Text");
            labelLicenseKey.Text = MultiLang.Text("XtraFormEnterActCode.labelLicenseKey.Text");
            tbActivationCode.EditValue = MultiLang.Text("XtraFormEnterActCode.tbActivationCode.EditValue");
            tbActivationCode.Properties.Mask.EditMask = MultiLang.Text("XtraFormEnterActCode.tbActivationCode.Properties.Mask.EditMask");
        }

        public string ISSerial
        {
            get;
            set;
        }
        public string LicenseKey
        {
            get;
            set;
        }
        public string ActCode
        {
            get;
            set;
        }

        public string ProductID
        {
            get;
            set;
        }

        /// <summary>
        /// Reads the properties, so they must be set before the form is shown.
        /// </summary>
        private void XtraFormEnterActCode_Load( object sender, System.EventArgs e )
        {
            DevExpress.Data.CurrencyDataController.DisableThreadingProblemsDetection = true;

            tbISSerial.Text = ISSerial;
            tbLicenseKey.Text = LicenseKey;
            // For ProductID "123" the mask expects "T123-" followed by five dash-separated groups
            // of four digits.
            tbActivationCode.Properties.Mask.EditMask = "T" + ProductID + "-\\d{4}-\\d{4}-\\d{4}-\\d{4}-\\d{4}";
            tbActivationCode.Text = ActCode;
        }

        private void XtraFormEnterActCode_FormClosing(object sender, FormClosingEventArgs e)
        {
            if ( DialogResult == DialogResult.OK )
            {
                // Aktivierungscode überprüfen
                string s = tbActivationCode.Text.Replace( "-", string.Empty );
                // Removing dashes, the letter T and any underscores turns
                // "T123-1111-2222-3333-4444-5555" into "12311112222333344445555".
                s = s.Replace( "T", string.Empty );
                s = s.Replace( "_", string.Empty );

                // A length of 23 holds a 3-character product ID plus 20 digits. A shorter or
                // foreign code shows an error.
                if ( ( s.Length != 23 ) || ( s.Substring( 0, 3 ) != ProductID ) )
                {
                    XtraMessageBox.Show( lookAndFeel.LookAndFeel, MultiLang.Text("LICADM.NoValidActCode"), 
                                         MultiLang.Text("LICADM.EnterActCode"), MessageBoxButtons.OK, MessageBoxIcon.Error );
                    // Cancelling the close keeps the dialog open so the user can correct the code.
                    e.Cancel = true;
                    return;
                }

                // Only the 20 digits after the product ID are returned, e.g.
                // "11112222333344445555".
                ActCode = s.Substring( 3 );
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The button already sets DialogResult to OK, so validation happens in FormClosing.
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void tbActivationCode_KeyDown( object sender, KeyEventArgs e )
        {
            // Minus 
            if ( ( e.KeyValue == 109 ) || ( e.KeyValue == 189 ) )
            {
                // Both flags are needed so the minus key never reaches the masked editor.
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraFormEnterActCode));
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            this.tbActivationCode = new DevExpress.XtraEditors.TextEdit();
            this.labelISSerial = new DevExpress.XtraEditors.LabelControl();
            this.tbISSerial = new DevExpress.XtraEditors.TextEdit();
            this.labelLicenseKey = new DevExpress.XtraEditors.LabelControl();
            this.tbLicenseKey = new DevExpress.XtraEditors.TextEdit();
            this.labelActivationCode = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.tbActivationCode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbISSerial.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbLicenseKey.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // tbActivationCode
            // 
            resources.ApplyResources(this.tbActivationCode, "tbActivationCode");
            this.tbActivationCode.Name = "tbActivationCode";
            this.tbActivationCode.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("tbActivationCode.Properties.Mask.AutoComplete")));
            this.tbActivationCode.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("tbActivationCode.Properties.Mask.BeepOnError")));
            this.tbActivationCode.Properties.Mask.EditMask = resources.GetString("tbActivationCode.Properties.Mask.EditMask");
            this.tbActivationCode.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("tbActivationCode.Properties.Mask.MaskType")));
            this.tbActivationCode.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("tbActivationCode.Properties.Mask.SaveLiteral")));
            this.tbActivationCode.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("tbActivationCode.Properties.Mask.UseMaskAsDisplayFormat")));
            this.tbActivationCode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbActivationCode_KeyDown);
            // 
            // labelISSerial
            // 
            resources.ApplyResources(this.labelISSerial, "labelISSerial");
            this.labelISSerial.Name = "labelISSerial";
            // 
            // tbISSerial
            // 
            resources.ApplyResources(this.tbISSerial, "tbISSerial");
            this.tbISSerial.Name = "tbISSerial";
            this.tbISSerial.Properties.ReadOnly = true;
            // 
            // labelLicenseKey
            // 
            resources.ApplyResources(this.labelLicenseKey, "labelLicenseKey");
            this.labelLicenseKey.Name = "labelLicenseKey";
            // 
            // tbLicenseKey
            // 
            resources.ApplyResources(this.tbLicenseKey, "tbLicenseKey");
            this.tbLicenseKey.Name = "tbLicenseKey";
            this.tbLicenseKey.Properties.ReadOnly = true;
            // 
            // labelActivationCode
            // 
            resources.ApplyResources(this.labelActivationCode, "labelActivationCode");
            this.labelActivationCode.Name = "labelActivationCode";
            // 
            // XtraFormEnterActCode
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.labelActivationCode);
            this.Controls.Add(this.tbLicenseKey);
            this.Controls.Add(this.labelLicenseKey);
            this.Controls.Add(this.tbISSerial);
            this.Controls.Add(this.labelISSerial);
            this.Controls.Add(this.tbActivationCode);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "XtraFormEnterActCode";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.XtraFormEnterActCode_FormClosing);
            this.Load += new System.EventHandler(this.XtraFormEnterActCode_Load);
            ((System.ComponentModel.ISupportInitialize)(this.tbActivationCode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbISSerial.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbLicenseKey.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
