namespace Lanbevel.Communication.CommunicationCCT
{
  partial class XtraFormISWaitTillConnect
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose( bool disposing)
    {
      if( disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraFormISWaitTillConnect));
      this.lookAndFeel = new DevExpress.LookAndFeel.DefaultLookAndFeel();
      this.lblDescription = new DevExpress.XtraEditors.LabelControl();
      this.lblContdown = new DevExpress.XtraEditors.LabelControl();
      this.lblSeconds = new DevExpress.XtraEditors.LabelControl();
      this.bttnStop = new DevExpress.XtraEditors.SimpleButton();
      this.bttnCancel = new DevExpress.XtraEditors.SimpleButton();
      this.timerConnect = new System.Windows.Forms.Timer();
      this.txtTime = new DevExpress.XtraEditors.TextEdit();
      this.progressTime = new DevExpress.XtraEditors.ProgressBarControl();
      ((System.ComponentModel.ISupportInitialize)(this.txtTime.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.progressTime.Properties)).BeginInit();
      this.SuspendLayout();
      // 
      // lblDescription
      // 
      resources.ApplyResources(this.lblDescription, "lblDescription");
      this.lblDescription.Name = "lblDescription";
      // 
      // lblContdown
      // 
      resources.ApplyResources(this.lblContdown, "lblContdown");
      this.lblContdown.Name = "lblContdown";
      // 
      // lblSeconds
      // 
      resources.ApplyResources(this.lblSeconds, "lblSeconds");
      this.lblSeconds.Name = "lblSeconds";
      // 
      // bttnStop
      // 
      resources.ApplyResources(this.bttnStop, "bttnStop");
      this.bttnStop.Name = "bttnStop";
      this.bttnStop.Click += new System.EventHandler(this.bttnStop_Click);
      // 
      // bttnCancel
      // 
      this.bttnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      resources.ApplyResources(this.bttnCancel, "bttnCancel");
      this.bttnCancel.Name = "bttnCancel";
      this.bttnCancel.Click += new System.EventHandler(this.bttnCancel_Click);
      // 
      // timerConnect
      // 
      this.timerConnect.Interval = 1000;
      this.timerConnect.Tick += new System.EventHandler(this.timerConnect_Tick);
      // 
      // txtTime
      // 
      resources.ApplyResources(this.txtTime, "txtTime");
      this.txtTime.Name = "txtTime";
      this.txtTime.Properties.AllowFocused = false;
      this.txtTime.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
      this.txtTime.Properties.MaxLength = 3;
      this.txtTime.Properties.ReadOnly = true;
      this.txtTime.TabStop = false;
      // 
      // progressTime
      // 
      resources.ApplyResources(this.progressTime, "progressTime");
      this.progressTime.Name = "progressTime";
      this.progressTime.Properties.ProgressViewStyle = DevExpress.XtraEditors.Controls.ProgressViewStyle.Solid;
      this.progressTime.Properties.ReadOnly = true;
      // 
      // XtraFormISWaitTillConnect
      // 
      this.CancelButton = this.bttnCancel;
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.progressTime);
      this.Controls.Add(this.txtTime);
      this.Controls.Add(this.bttnCancel);
      this.Controls.Add(this.bttnStop);
      this.Controls.Add(this.lblSeconds);
      this.Controls.Add(this.lblContdown);
      this.Controls.Add(this.lblDescription);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
      this.LookAndFeel.UseDefaultLookAndFeel = false;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "XtraFormISWaitTillConnect";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.XtraFormISWaitTillConnect_FormClosing);
      this.Load += new System.EventHandler(this.XtraFormISWaitTillConnect_Load);
      ((System.ComponentModel.ISupportInitialize)(this.txtTime.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.progressTime.Properties)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private DevExpress.LookAndFeel.DefaultLookAndFeel lookAndFeel;
    private DevExpress.XtraEditors.LabelControl lblDescription;
    private DevExpress.XtraEditors.LabelControl lblContdown;
    private DevExpress.XtraEditors.LabelControl lblSeconds;
    private DevExpress.XtraEditors.SimpleButton bttnStop;
    private DevExpress.XtraEditors.SimpleButton bttnCancel;
    private System.Windows.Forms.Timer timerConnect;
    private DevExpress.XtraEditors.TextEdit txtTime;
    private DevExpress.XtraEditors.ProgressBarControl progressTime;
  }
}
