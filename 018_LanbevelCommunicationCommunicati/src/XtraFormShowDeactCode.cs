/*
 * Read-only dialog that shows an intercom server serial, a license key and a deactivation code.
 * The caller assigns ISSerial, LicenseKey, DeactCode and ProductID before showing it, and the Load
 * handler copies them into the text boxes. The deactivation code field gets an input mask built
 * from ProductID.
 */
using DevExpress.XtraEditors;
using System;

namespace Lanbevel.Communication.CommunicationCCT
{
    public class XtraFormShowDeactCode : DevExpress.XtraEditors.XtraForm
    {
        private DevExpress.LookAndFeel.DefaultLookAndFeel lookAndFeel;
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.SimpleButton btnRemove;
        private DevExpress.XtraEditors.SimpleButton btnOk;
        private TextEdit tbDeactivationCode;
        private LabelControl labelISSerial;
        private TextEdit tbISSerial;
        private LabelControl labelLicenseKey;
        private TextEdit tbLicenseKey;
        private LabelControl labelDeactivationCode;

        public XtraFormShowDeactCode(DevExpress.LookAndFeel.DefaultLookAndFeel lookAndFeel)
        {
            // Must run first so the controls exist before translation and the text assignments
            // below touch them.
            InitializeComponent();

            // Save the default look and feel components.
            this.lookAndFeel = lookAndFeel;

            // Loads texts for visual components.
            Lanbevel.MultiLanguage.MultiLang.Translate(this);

            // Sets texts for visual components.
            this.Text = Lanbevel.MultiLanguage.MultiLang.Text("XtraFormShowDeactCode.Text");
            this.btnOk.Text = Lanbevel.MultiLanguage.MultiLang.Text("XtraFormShowDeactCode.btnOk.Text");
            this.btnRemove.Text = Lanbevel.MultiLanguage.MultiLang.Text("XtraFormShowDeactCode.btnRemove.Text");
            this.labelDeactivationCode.Text = Lanbevel.MultiLanguage.MultiLang.Text("XtraFormShowDeactCode.labelDeactivationCode.Text");
            this.labelISSerial.Text = Lanbevel.MultiLanguage.MultiLang.Text("XtraFormShowDeactCode.labelISSerial.Text");
            this.labelLicenseKey.Text = Lanbevel.MultiLanguage.MultiLang.Text("XtraFormShowDeactCode.labelLicenseKey.Text");            
            this.tbDeactivationCode.EditValue = Lanbevel.MultiLanguage.MultiLang.Text("XtraFormShowDeactCode.tbDeactivationCode.EditValue");
            // The Load handler replaces this translated mask and the edit value above once the
            // form is shown.
            this.tbDeactivationCode.Properties.Mask.EditMask = Lanbevel.MultiLanguage.MultiLang.Text("XtraFormShowDeactCode.tbDeactivationCode.Properties.Mask.EditMask");
        }

        public string ISSerial { get; set; }

        public string LicenseKey { get; set; }

        public string DeactCode { get; set; }

        public string ProductID { get; set; }

        #region Event handler

        private void XtraFormEnterActCode_Load(object sender, EventArgs e)
        {
            // No warning when accessing diferent threads.
            DevExpress.Data.CurrencyDataController.DisableThreadingProblemsDetection = true;

            this.tbISSerial.Text = ISSerial;
            this.tbLicenseKey.Text = LicenseKey;
            // With ProductID "5" the mask becomes T5- followed by five groups of four digits
            // joined by hyphens. A null ProductID just leaves the prefix as "T-".
            this.tbDeactivationCode.Properties.Mask.EditMask = "T" + ProductID + "-\\d{4}-\\d{4}-\\d{4}-\\d{4}-\\d{4}";
            // Assigned after the mask so the code is shown under the product-specific mask rather
            // than the translated one.
            this.tbDeactivationCode.Text = DeactCode;
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Disposes all resources used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    // Disposes all containing components.
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Inizialize all visual components.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraFormShowDeactCode));
            this.btnRemove = new DevExpress.XtraEditors.SimpleButton();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            this.tbDeactivationCode = new DevExpress.XtraEditors.TextEdit();
            this.labelISSerial = new DevExpress.XtraEditors.LabelControl();
            this.tbISSerial = new DevExpress.XtraEditors.TextEdit();
            this.labelLicenseKey = new DevExpress.XtraEditors.LabelControl();
            this.tbLicenseKey = new DevExpress.XtraEditors.TextEdit();
            this.labelDeactivationCode = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.tbDeactivationCode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbISSerial.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbLicenseKey.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // btnRemove
            // 
            resources.ApplyResources(this.btnRemove, "btnRemove");
            this.btnRemove.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnRemove.Name = "btnRemove";
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnOk.Name = "btnOk";
            // 
            // tbDeactivationCode
            // 
            resources.ApplyResources(this.tbDeactivationCode, "tbDeactivationCode");
            this.tbDeactivationCode.Name = "tbDeactivationCode";
            this.tbDeactivationCode.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("tbDeactivationCode.Properties.Mask.AutoComplete")));
            this.tbDeactivationCode.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("tbDeactivationCode.Properties.Mask.BeepOnError")));
            this.tbDeactivationCode.Properties.Mask.EditMask = resources.GetString("tbDeactivationCode.Properties.Mask.EditMask");
            this.tbDeactivationCode.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("tbDeactivationCode.Properties.Mask.MaskType")));
            this.tbDeactivationCode.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("tbDeactivationCode.Properties.Mask.SaveLiteral")));
            this.tbDeactivationCode.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("tbDeactivationCode.Properties.Mask.UseMaskAsDisplayFormat")));
            this.tbDeactivationCode.Properties.ReadOnly = true;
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
            // labelDeactivationCode
            // 
            resources.ApplyResources(this.labelDeactivationCode, "labelDeactivationCode");
            this.labelDeactivationCode.Name = "labelDeactivationCode";
            // 
            // XtraFormShowDeactCode
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnOk;
            this.Controls.Add(this.labelDeactivationCode);
            this.Controls.Add(this.tbLicenseKey);
            this.Controls.Add(this.labelLicenseKey);
            this.Controls.Add(this.tbISSerial);
            this.Controls.Add(this.labelISSerial);
            this.Controls.Add(this.tbDeactivationCode);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnRemove);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.LookAndFeel.SkinName = "Commend_Black_Skin";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "XtraFormShowDeactCode";
            this.ShowIcon = false;
            this.Load += new System.EventHandler(this.XtraFormEnterActCode_Load);
            ((System.ComponentModel.ISupportInitialize)(this.tbDeactivationCode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbISSerial.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbLicenseKey.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
