namespace Lanbevel.Communication.SendReceiveRestartPwd
{
  partial class XtraFormFailedControlDesks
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraFormFailedControlDesks));
      this.lblDescription = new DevExpress.XtraEditors.LabelControl();
      this.gridControlDesks = new DevExpress.XtraGrid.GridControl();
      this.gridViewControlDesks = new DevExpress.XtraGrid.Views.Grid.GridView();
      this.gridColISNr = new DevExpress.XtraGrid.Columns.GridColumn();
      this.gridColCallNr = new DevExpress.XtraGrid.Columns.GridColumn();
      this.bttnClose = new DevExpress.XtraEditors.SimpleButton();
      this.lookAndFeel = new DevExpress.LookAndFeel.DefaultLookAndFeel();
      ((System.ComponentModel.ISupportInitialize)(this.gridControlDesks)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.gridViewControlDesks)).BeginInit();
      this.SuspendLayout();
      // 
      // lblDescription
      // 
      resources.ApplyResources(this.lblDescription, "lblDescription");
      this.lblDescription.Name = "lblDescription";
      // 
      // gridControlDesks
      // 
      resources.ApplyResources(this.gridControlDesks, "gridControlDesks");
      this.gridControlDesks.MainView = this.gridViewControlDesks;
      this.gridControlDesks.Name = "gridControlDesks";
      this.gridControlDesks.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewControlDesks});
      // 
      // gridViewControlDesks
      // 
      this.gridViewControlDesks.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColISNr,
            this.gridColCallNr});
      this.gridViewControlDesks.GridControl = this.gridControlDesks;
      this.gridViewControlDesks.Name = "gridViewControlDesks";
      this.gridViewControlDesks.OptionsBehavior.Editable = false;
      this.gridViewControlDesks.OptionsDetail.AllowZoomDetail = false;
      this.gridViewControlDesks.OptionsDetail.ShowDetailTabs = false;
      this.gridViewControlDesks.OptionsDetail.SmartDetailExpand = false;
      this.gridViewControlDesks.OptionsView.ShowDetailButtons = false;
      // 
      // gridColISNr
      // 
      this.gridColISNr.AppearanceCell.Options.UseTextOptions = true;
      this.gridColISNr.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
      resources.ApplyResources(this.gridColISNr, "gridColISNr");
      this.gridColISNr.FieldName = "ISNr";
      this.gridColISNr.Name = "gridColISNr";
      this.gridColISNr.OptionsColumn.AllowEdit = false;
      this.gridColISNr.OptionsColumn.ReadOnly = true;
      // 
      // gridColCallNr
      // 
      this.gridColCallNr.AppearanceCell.Options.UseTextOptions = true;
      this.gridColCallNr.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
      resources.ApplyResources(this.gridColCallNr, "gridColCallNr");
      this.gridColCallNr.FieldName = "CallNr";
      this.gridColCallNr.Name = "gridColCallNr";
      this.gridColCallNr.OptionsColumn.AllowEdit = false;
      this.gridColCallNr.OptionsColumn.ReadOnly = true;
      // 
      // bttnClose
      // 
      this.bttnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
      resources.ApplyResources(this.bttnClose, "bttnClose");
      this.bttnClose.Name = "bttnClose";
      // 
      // XtraFormFailedControlDesks
      // 
      this.AcceptButton = this.bttnClose;
      this.CancelButton = this.bttnClose;
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.bttnClose);
      this.Controls.Add(this.gridControlDesks);
      this.Controls.Add(this.lblDescription);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
      this.LookAndFeel.UseDefaultLookAndFeel = false;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "XtraFormFailedControlDesks";
      this.ShowInTaskbar = false;
      this.Load += new System.EventHandler(this.XtraFormFailedControlDesks_Load);
      ((System.ComponentModel.ISupportInitialize)(this.gridControlDesks)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.gridViewControlDesks)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private DevExpress.XtraEditors.LabelControl lblDescription;
    private DevExpress.XtraGrid.GridControl gridControlDesks;
    private DevExpress.XtraGrid.Views.Grid.GridView gridViewControlDesks;
    private DevExpress.XtraEditors.SimpleButton bttnClose;
    private DevExpress.XtraGrid.Columns.GridColumn gridColISNr;
    private DevExpress.XtraGrid.Columns.GridColumn gridColCallNr;
    private DevExpress.LookAndFeel.DefaultLookAndFeel lookAndFeel;
  }
}
