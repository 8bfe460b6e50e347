namespace Lanbevel.Communication.CommunicationCCT
{
    partial class XtraFormStationTest
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraFormStationTest));
            this.labelControlHead = new DevExpress.XtraEditors.LabelControl();
            this.textEditSourceCallNr = new DevExpress.XtraEditors.TextEdit();
            this.toolTipController = new DevExpress.Utils.ToolTipController();
            this.textEditDestCallNr = new DevExpress.XtraEditors.TextEdit();
            this.groupControlTest = new DevExpress.XtraEditors.GroupControl();
            this.spinEditVolume = new DevExpress.XtraEditors.SpinEdit();
            this.labelControlVolume = new DevExpress.XtraEditors.LabelControl();
            this.simpleButtonTestTone = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonConversation = new DevExpress.XtraEditors.SimpleButton();
            this.lookAndFeel = new DevExpress.LookAndFeel.DefaultLookAndFeel();
            this.labelControlOwnStation = new DevExpress.XtraEditors.LabelControl();
            this.labelControlTestStation = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.textEditSourceCallNr.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditDestCallNr.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlTest)).BeginInit();
            this.groupControlTest.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditVolume.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControlHead
            // 
            resources.ApplyResources(this.labelControlHead, "labelControlHead");
            this.labelControlHead.Name = "labelControlHead";
            // 
            // textEditSourceCallNr
            // 
            resources.ApplyResources(this.textEditSourceCallNr, "textEditSourceCallNr");
            this.textEditSourceCallNr.Name = "textEditSourceCallNr";
            this.textEditSourceCallNr.ToolTipController = this.toolTipController;
            // 
            // toolTipController
            // 
            this.toolTipController.AutoPopDelay = 2000;
            this.toolTipController.CloseOnClick = DevExpress.Utils.DefaultBoolean.True;
            this.toolTipController.IconSize = DevExpress.Utils.ToolTipIconSize.Large;
            this.toolTipController.ShowBeak = true;
            this.toolTipController.ToolTipLocation = DevExpress.Utils.ToolTipLocation.Default;
            // 
            // textEditDestCallNr
            // 
            resources.ApplyResources(this.textEditDestCallNr, "textEditDestCallNr");
            this.textEditDestCallNr.Name = "textEditDestCallNr";
            // 
            // groupControlTest
            // 
            this.groupControlTest.Controls.Add(this.spinEditVolume);
            this.groupControlTest.Controls.Add(this.labelControlVolume);
            this.groupControlTest.Controls.Add(this.simpleButtonTestTone);
            this.groupControlTest.Controls.Add(this.simpleButtonConversation);
            resources.ApplyResources(this.groupControlTest, "groupControlTest");
            this.groupControlTest.Name = "groupControlTest";
            // 
            // spinEditVolume
            // 
            resources.ApplyResources(this.spinEditVolume, "spinEditVolume");
            this.spinEditVolume.Name = "spinEditVolume";
            this.spinEditVolume.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.spinEditVolume.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.spinEditVolume.Spin += new DevExpress.XtraEditors.Controls.SpinEventHandler(this.spinEditVolume_Spin);
            this.spinEditVolume.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.spinEditVolume_EditValueChanging);
            // 
            // labelControlVolume
            // 
            resources.ApplyResources(this.labelControlVolume, "labelControlVolume");
            this.labelControlVolume.Name = "labelControlVolume";
            // 
            // simpleButtonTestTone
            // 
            resources.ApplyResources(this.simpleButtonTestTone, "simpleButtonTestTone");
            this.simpleButtonTestTone.Name = "simpleButtonTestTone";
            this.simpleButtonTestTone.Click += new System.EventHandler(this.btnTestTone_Click);
            // 
            // simpleButtonConversation
            // 
            resources.ApplyResources(this.simpleButtonConversation, "simpleButtonConversation");
            this.simpleButtonConversation.Name = "simpleButtonConversation";
            this.simpleButtonConversation.Click += new System.EventHandler(this.btnConversation_Click);
            // 
            // labelControlOwnStation
            // 
            resources.ApplyResources(this.labelControlOwnStation, "labelControlOwnStation");
            this.labelControlOwnStation.Name = "labelControlOwnStation";
            // 
            // labelControlTestStation
            // 
            resources.ApplyResources(this.labelControlTestStation, "labelControlTestStation");
            this.labelControlTestStation.Name = "labelControlTestStation";
            // 
            // XtraFormStationTest
            // 
            this.AcceptButton = this.simpleButtonConversation;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelControlTestStation);
            this.Controls.Add(this.labelControlOwnStation);
            this.Controls.Add(this.groupControlTest);
            this.Controls.Add(this.textEditDestCallNr);
            this.Controls.Add(this.textEditSourceCallNr);
            this.Controls.Add(this.labelControlHead);
            this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "XtraFormStationTest";
            this.ShowIcon = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.XtraFormStationTest_FormClosing);
            this.Load += new System.EventHandler(this.XtraFormStationTest_Load);
            ((System.ComponentModel.ISupportInitialize)(this.textEditSourceCallNr.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditDestCallNr.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlTest)).EndInit();
            this.groupControlTest.ResumeLayout(false);
            this.groupControlTest.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditVolume.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.LabelControl labelControlHead;
        private DevExpress.XtraEditors.TextEdit textEditSourceCallNr;
        private DevExpress.XtraEditors.TextEdit textEditDestCallNr;
        private DevExpress.XtraEditors.GroupControl groupControlTest;
        private DevExpress.XtraEditors.LabelControl labelControlVolume;
        private DevExpress.XtraEditors.SimpleButton simpleButtonTestTone;
        private DevExpress.XtraEditors.SimpleButton simpleButtonConversation;
        private DevExpress.XtraEditors.SpinEdit spinEditVolume;
        private DevExpress.LookAndFeel.DefaultLookAndFeel lookAndFeel;
        private DevExpress.XtraEditors.LabelControl labelControlOwnStation;
        private DevExpress.XtraEditors.LabelControl labelControlTestStation;
        private DevExpress.Utils.ToolTipController toolTipController;
    }
}
