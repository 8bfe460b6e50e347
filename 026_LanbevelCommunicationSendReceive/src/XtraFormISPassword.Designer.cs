namespace Lanbevel.Communication.SendReceiveRestartPwd
{
  partial class XtraFormISPassword
  {
    private System.ComponentModel.IContainer components = null;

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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraFormISPassword));
      this.bttnGetData = new DevExpress.XtraEditors.SimpleButton();
      this.bttnSetPassword = new DevExpress.XtraEditors.SimpleButton();
      this.SuspendLayout();
      // 
      // bttnGetData
      // 
      resources.ApplyResources(this.bttnGetData, "bttnGetData");
      this.bttnGetData.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("bttnGetData.Appearance.Font")));
      this.bttnGetData.Appearance.Options.UseFont = true;
      this.bttnGetData.Name = "bttnGetData";
      this.bttnGetData.Click += new System.EventHandler(this.bttnGetData_Click);
      // 
      // bttnSetPassword
      // 
      resources.ApplyResources(this.bttnSetPassword, "bttnSetPassword");
      this.bttnSetPassword.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("bttnSetPassword.Appearance.Font")));
      this.bttnSetPassword.Appearance.Options.UseFont = true;
      this.bttnSetPassword.Name = "bttnSetPassword";
      this.bttnSetPassword.Click += new System.EventHandler(this.bttnSetPassword_Click);
      // 
      // XtraFormISPassword
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.bttnGetData);
      this.Controls.Add(this.bttnSetPassword);
      this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
      this.LookAndFeel.UseDefaultLookAndFeel = false;
      this.Name = "XtraFormISPassword";
      this.Load += new System.EventHandler(this.XtraFormISPassword_Load);
      this.Controls.SetChildIndex(this.bttnSetPassword, 0);
      this.Controls.SetChildIndex(this.bttnGetData, 0);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private DevExpress.XtraEditors.SimpleButton bttnGetData;
    private DevExpress.XtraEditors.SimpleButton bttnSetPassword;
  }
}
