namespace Lanbevel.Communication.CommunicationCCT
{
  partial class XtraFormAudioConfig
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
      this.lblStation = new DevExpress.XtraEditors.LabelControl();
      this.lblState = new DevExpress.XtraEditors.LabelControl();
      this.gridControlVolumes = new DevExpress.XtraGrid.GridControl();
      this.gridViewVolumes = new DevExpress.XtraGrid.Views.Grid.GridView();
      this.gridColName = new DevExpress.XtraGrid.Columns.GridColumn();
      this.gridColVolume = new DevExpress.XtraGrid.Columns.GridColumn();
      this.gridColVolumeEx = new DevExpress.XtraGrid.Columns.GridColumn();
      this.grpDSP = new DevExpress.XtraEditors.GroupControl();
      this.lblAVCVolume = new DevExpress.XtraEditors.LabelControl();
      this.spinAVCVolume = new DevExpress.XtraEditors.SpinEdit();
      this.lblLevels = new DevExpress.XtraEditors.LabelControl();
      this.spinLevels = new DevExpress.XtraEditors.SpinEdit();
      this.lblMicGainInt = new DevExpress.XtraEditors.LabelControl();
      this.spinMicGainInt = new DevExpress.XtraEditors.SpinEdit();
      this.lblMicGainExt = new DevExpress.XtraEditors.LabelControl();
      this.spinMicGainExt = new DevExpress.XtraEditors.SpinEdit();
      this.lblMicGainGoose = new DevExpress.XtraEditors.LabelControl();
      this.spinMicGainGoose = new DevExpress.XtraEditors.SpinEdit();
      this.lblIdentityGain = new DevExpress.XtraEditors.LabelControl();
      this.spinIdentityGain = new DevExpress.XtraEditors.SpinEdit();
      this.bttnLoad = new DevExpress.XtraEditors.SimpleButton();
      this.bttnSave = new DevExpress.XtraEditors.SimpleButton();
      this.bttnOk = new DevExpress.XtraEditors.SimpleButton();
      this.bttnCancel = new DevExpress.XtraEditors.SimpleButton();
      ((System.ComponentModel.ISupportInitialize)(this.gridControlVolumes)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.gridViewVolumes)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.grpDSP)).BeginInit();
      this.grpDSP.SuspendLayout();
      this.SuspendLayout();
      // 
      // lblStation
      // 
      this.lblStation.Location = new System.Drawing.Point(12, 12);
      this.lblStation.Name = "lblStation";
      this.lblStation.Size = new System.Drawing.Size(496, 16);
      // 
      // lblState
      // 
      this.lblState.Location = new System.Drawing.Point(12, 34);
      this.lblState.Name = "lblState";
      this.lblState.Size = new System.Drawing.Size(496, 16);
      // 
      // gridControlVolumes
      // 
      this.gridControlVolumes.Location = new System.Drawing.Point(12, 58);
      this.gridControlVolumes.MainView = this.gridViewVolumes;
      this.gridControlVolumes.Name = "gridControlVolumes";
      this.gridControlVolumes.Size = new System.Drawing.Size(300, 330);
      this.gridControlVolumes.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
      this.gridViewVolumes});
      // 
      // gridViewVolumes
      // 
      this.gridViewVolumes.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
      this.gridColName,
      this.gridColVolume,
      this.gridColVolumeEx});
      this.gridViewVolumes.GridControl = this.gridControlVolumes;
      this.gridViewVolumes.Name = "gridViewVolumes";
      this.gridViewVolumes.OptionsCustomization.AllowFilter = false;
      this.gridViewVolumes.OptionsCustomization.AllowGroup = false;
      this.gridViewVolumes.OptionsCustomization.AllowSort = false;
      this.gridViewVolumes.OptionsView.ShowGroupPanel = false;
      // 
      // gridColName
      // 
      this.gridColName.FieldName = "Name";
      this.gridColName.Name = "gridColName";
      this.gridColName.OptionsColumn.AllowEdit = false;
      this.gridColName.Visible = true;
      // 
      // gridColVolume
      // 
      this.gridColVolume.FieldName = "Volume";
      this.gridColVolume.Name = "gridColVolume";
      this.gridColVolume.Visible = true;
      // 
      // gridColVolumeEx
      // 
      this.gridColVolumeEx.FieldName = "VolumeEx";
      this.gridColVolumeEx.Name = "gridColVolumeEx";
      this.gridColVolumeEx.Visible = true;
      // 
      // grpDSP
      // 
      this.grpDSP.Controls.Add(this.lblAVCVolume);
      this.grpDSP.Controls.Add(this.spinAVCVolume);
      this.grpDSP.Controls.Add(this.lblLevels);
      this.grpDSP.Controls.Add(this.spinLevels);
      this.grpDSP.Controls.Add(this.lblMicGainInt);
      this.grpDSP.Controls.Add(this.spinMicGainInt);
      this.grpDSP.Controls.Add(this.lblMicGainExt);
      this.grpDSP.Controls.Add(this.spinMicGainExt);
      this.grpDSP.Controls.Add(this.lblMicGainGoose);
      this.grpDSP.Controls.Add(this.spinMicGainGoose);
      this.grpDSP.Controls.Add(this.lblIdentityGain);
      this.grpDSP.Controls.Add(this.spinIdentityGain);
      this.grpDSP.Location = new System.Drawing.Point(324, 58);
      this.grpDSP.Name = "grpDSP";
      this.grpDSP.Size = new System.Drawing.Size(184, 214);
      // 
      // lblAVCVolume
      // 
      this.lblAVCVolume.Location = new System.Drawing.Point(8, 30);
      this.lblAVCVolume.Name = "lblAVCVolume";
      this.lblAVCVolume.Size = new System.Drawing.Size(100, 16);
      // 
      // spinAVCVolume
      // 
      this.spinAVCVolume.Location = new System.Drawing.Point(112, 28);
      this.spinAVCVolume.Name = "spinAVCVolume";
      this.spinAVCVolume.Properties.MaxValue = new decimal(new int[] { 255, 0, 0, 0 });
      this.spinAVCVolume.Size = new System.Drawing.Size(64, 20);
      // 
      // lblLevels
      // 
      this.lblLevels.Location = new System.Drawing.Point(8, 60);
      this.lblLevels.Name = "lblLevels";
      this.lblLevels.Size = new System.Drawing.Size(100, 16);
      // 
      // spinLevels
      // 
      this.spinLevels.Location = new System.Drawing.Point(112, 58);
      this.spinLevels.Name = "spinLevels";
      this.spinLevels.Properties.MaxValue = new decimal(new int[] { 255, 0, 0, 0 });
      this.spinLevels.Size = new System.Drawing.Size(64, 20);
      // 
      // lblMicGainInt
      // 
      this.lblMicGainInt.Location = new System.Drawing.Point(8, 90);
      this.lblMicGainInt.Name = "lblMicGainInt";
      this.lblMicGainInt.Size = new System.Drawing.Size(100, 16);
      // 
      // spinMicGainInt
      // 
      this.spinMicGainInt.Location = new System.Drawing.Point(112, 88);
      this.spinMicGainInt.Name = "spinMicGainInt";
      this.spinMicGainInt.Properties.MaxValue = new decimal(new int[] { 255, 0, 0, 0 });
      this.spinMicGainInt.Size = new System.Drawing.Size(64, 20);
      // 
      // lblMicGainExt
      // 
      this.lblMicGainExt.Location = new System.Drawing.Point(8, 120);
      this.lblMicGainExt.Name = "lblMicGainExt";
      this.lblMicGainExt.Size = new System.Drawing.Size(100, 16);
      // 
      // spinMicGainExt
      // 
      this.spinMicGainExt.Location = new System.Drawing.Point(112, 118);
      this.spinMicGainExt.Name = "spinMicGainExt";
      this.spinMicGainExt.Properties.MaxValue = new decimal(new int[] { 255, 0, 0, 0 });
      this.spinMicGainExt.Size = new System.Drawing.Size(64, 20);
      // 
      // lblMicGainGoose
      // 
      this.lblMicGainGoose.Location = new System.Drawing.Point(8, 150);
      this.lblMicGainGoose.Name = "lblMicGainGoose";
      this.lblMicGainGoose.Size = new System.Drawing.Size(100, 16);
      // 
      // spinMicGainGoose
      // 
      this.spinMicGainGoose.Location = new System.Drawing.Point(112, 148);
      this.spinMicGainGoose.Name = "spinMicGainGoose";
      this.spinMicGainGoose.Properties.MaxValue = new decimal(new int[] { 255, 0, 0, 0 });
      this.spinMicGainGoose.Size = new System.Drawing.Size(64, 20);
      // 
      // lblIdentityGain
      // 
      this.lblIdentityGain.Location = new System.Drawing.Point(8, 180);
      this.lblIdentityGain.Name = "lblIdentityGain";
      this.lblIdentityGain.Size = new System.Drawing.Size(100, 16);
      // 
      // spinIdentityGain
      // 
      this.spinIdentityGain.Location = new System.Drawing.Point(112, 178);
      this.spinIdentityGain.Name = "spinIdentityGain";
      this.spinIdentityGain.Properties.MaxValue = new decimal(new int[] { 255, 0, 0, 0 });
      this.spinIdentityGain.Size = new System.Drawing.Size(64, 20);
      // 
      // bttnLoad
      // 
      this.bttnLoad.Location = new System.Drawing.Point(324, 290);
      this.bttnLoad.Name = "bttnLoad";
      this.bttnLoad.Size = new System.Drawing.Size(88, 26);
      this.bttnLoad.Click += new System.EventHandler(this.bttnLoad_Click);
      // 
      // bttnSave
      // 
      this.bttnSave.Location = new System.Drawing.Point(420, 290);
      this.bttnSave.Name = "bttnSave";
      this.bttnSave.Size = new System.Drawing.Size(88, 26);
      this.bttnSave.Click += new System.EventHandler(this.bttnSave_Click);
      // 
      // bttnOk
      // 
      this.bttnOk.Location = new System.Drawing.Point(324, 362);
      this.bttnOk.Name = "bttnOk";
      this.bttnOk.Size = new System.Drawing.Size(88, 26);
      this.bttnOk.Click += new System.EventHandler(this.bttnOk_Click);
      // 
      // bttnCancel
      // 
      this.bttnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.bttnCancel.Location = new System.Drawing.Point(420, 362);
      this.bttnCancel.Name = "bttnCancel";
      this.bttnCancel.Size = new System.Drawing.Size(88, 26);
      // 
      // XtraFormAudioConfig
      // 
      this.AcceptButton = this.bttnOk;
      this.CancelButton = this.bttnCancel;
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(520, 400);
      this.Controls.Add(this.lblStation);
      this.Controls.Add(this.lblState);
      this.Controls.Add(this.gridControlVolumes);
      this.Controls.Add(this.grpDSP);
      this.Controls.Add(this.bttnLoad);
      this.Controls.Add(this.bttnSave);
      this.Controls.Add(this.bttnOk);
      this.Controls.Add(this.bttnCancel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "XtraFormAudioConfig";
      this.ShowIcon = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Load += new System.EventHandler(this.XtraFormAudioConfig_Load);
      ((System.ComponentModel.ISupportInitialize)(this.gridControlVolumes)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.gridViewVolumes)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.grpDSP)).EndInit();
      this.grpDSP.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion

    private DevExpress.XtraEditors.LabelControl lblStation;
    private DevExpress.XtraEditors.LabelControl lblState;
    private DevExpress.XtraGrid.GridControl gridControlVolumes;
    private DevExpress.XtraGrid.Views.Grid.GridView gridViewVolumes;
    private DevExpress.XtraGrid.Columns.GridColumn gridColName;
    private DevExpress.XtraGrid.Columns.GridColumn gridColVolume;
    private DevExpress.XtraGrid.Columns.GridColumn gridColVolumeEx;
    private DevExpress.XtraEditors.GroupControl grpDSP;
    private DevExpress.XtraEditors.LabelControl lblAVCVolume;
    private DevExpress.XtraEditors.SpinEdit spinAVCVolume;
    private DevExpress.XtraEditors.LabelControl lblLevels;
    private DevExpress.XtraEditors.SpinEdit spinLevels;
    private DevExpress.XtraEditors.LabelControl lblMicGainInt;
    private DevExpress.XtraEditors.SpinEdit spinMicGainInt;
    private DevExpress.XtraEditors.LabelControl lblMicGainExt;
    private DevExpress.XtraEditors.SpinEdit spinMicGainExt;
    private DevExpress.XtraEditors.LabelControl lblMicGainGoose;
    private DevExpress.XtraEditors.SpinEdit spinMicGainGoose;
    private DevExpress.XtraEditors.LabelControl lblIdentityGain;
    private DevExpress.XtraEditors.SpinEdit spinIdentityGain;
    private DevExpress.XtraEditors.SimpleButton bttnLoad;
    private DevExpress.XtraEditors.SimpleButton bttnSave;
    private DevExpress.XtraEditors.SimpleButton bttnOk;
    private DevExpress.XtraEditors.SimpleButton bttnCancel;
  }
}
