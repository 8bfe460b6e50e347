namespace Lanbevel.Communication.Configuration.Editor
{
    partial class ISQueryForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ISQueryForm));
            this.xtraTabList = new DevExpress.XtraTab.XtraTabControl();
            this.xtraTabISs = new DevExpress.XtraTab.XtraTabPage();
            this.gridControlTerminals = new DevExpress.XtraGrid.GridControl();
            this.gridViewTerminals = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colServerID = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colServerType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colDescription = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repoEditColDescription = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.colMacAddress = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colIPAddress = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colSubnetMask = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colRouterIP = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colTunnelIP = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colTunnelOwner = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colNetAddress = new DevExpress.XtraGrid.Columns.GridColumn();
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.cmbNetAdapter = new DevExpress.XtraEditors.ComboBoxEdit();
            this.popupMenuAdapters = new DevExpress.XtraBars.PopupMenu(this.components);
            this.groupNetwork = new DevExpress.XtraEditors.GroupControl();
            this.btnQueryNetwork = new DevExpress.XtraEditors.SimpleButton();
            this.btnCloseTunnel = new DevExpress.XtraEditors.SimpleButton();
            this.btnOpenTunnel = new DevExpress.XtraEditors.SimpleButton();
            this.toolTipController = new DevExpress.Utils.ToolTipController(this.components);
            this.btnWriteChanges = new DevExpress.XtraEditors.SimpleButton();
            this.btnClose = new DevExpress.XtraEditors.SimpleButton();
            this.progressFull = new DevExpress.XtraEditors.MarqueeProgressBarControl();
            this.progressPercent = new DevExpress.XtraEditors.ProgressBarControl();
            this.hintTipController = new DevExpress.Utils.ToolTipController(this.components);
            this.lblCaption = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabList)).BeginInit();
            this.xtraTabList.SuspendLayout();
            this.xtraTabISs.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlTerminals)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewTerminals)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repoEditColDescription)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbNetAdapter.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuAdapters)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupNetwork)).BeginInit();
            this.groupNetwork.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.progressFull.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressPercent.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // xtraTabList
            // 
            resources.ApplyResources(this.xtraTabList, "xtraTabList");
            this.xtraTabList.AppearancePage.Header.Font = ((System.Drawing.Font)(resources.GetObject("xtraTabList.AppearancePage.Header.Font")));
            this.xtraTabList.AppearancePage.Header.Options.UseFont = true;
            this.xtraTabList.Name = "xtraTabList";
            this.xtraTabList.SelectedTabPage = this.xtraTabISs;
            this.xtraTabList.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtraTabISs});
            // 
            // xtraTabISs
            // 
            this.xtraTabISs.Controls.Add(this.gridControlTerminals);
            this.xtraTabISs.Name = "xtraTabISs";
            resources.ApplyResources(this.xtraTabISs, "xtraTabISs");
            // 
            // gridControlTerminals
            // 
            resources.ApplyResources(this.gridControlTerminals, "gridControlTerminals");
            this.gridControlTerminals.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.gridControlTerminals.LookAndFeel.UseDefaultLookAndFeel = false;
            this.gridControlTerminals.MainView = this.gridViewTerminals;
            this.gridControlTerminals.MenuManager = this.barManager;
            this.gridControlTerminals.Name = "gridControlTerminals";
            this.gridControlTerminals.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repoEditColDescription});
            this.gridControlTerminals.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewTerminals});
            // 
            // gridViewTerminals
            // 
            this.gridViewTerminals.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colServerID,
            this.colServerType,
            this.colDescription,
            this.colMacAddress,
            this.colIPAddress,
            this.colSubnetMask,
            this.colRouterIP,
            this.colTunnelIP,
            this.colTunnelOwner,
            this.colNetAddress});
            this.gridViewTerminals.GridControl = this.gridControlTerminals;
            this.gridViewTerminals.Name = "gridViewTerminals";
            this.gridViewTerminals.OptionsBehavior.Editable = false;
            this.gridViewTerminals.OptionsCustomization.AllowFilter = false;
            this.gridViewTerminals.OptionsCustomization.AllowGroup = false;
            this.gridViewTerminals.OptionsFilter.AllowColumnMRUFilterList = false;
            this.gridViewTerminals.OptionsFilter.AllowFilterEditor = false;
            this.gridViewTerminals.OptionsFilter.AllowMRUFilterList = false;
            this.gridViewTerminals.OptionsView.ShowGroupExpandCollapseButtons = false;
            this.gridViewTerminals.OptionsView.ShowGroupPanel = false;
            this.gridViewTerminals.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.gridViewTerminals_RowCellStyle);
            this.gridViewTerminals.HiddenEditor += new System.EventHandler(this.gridViewTerminals_HiddenEditor);
            this.gridViewTerminals.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gridViewTerminals_FocusedRowChanged);
            this.gridViewTerminals.DoubleClick += new System.EventHandler(this.gridViewTerminals_DoubleClick);
            // 
            // colServerID
            // 
            this.colServerID.AppearanceCell.Options.UseTextOptions = true;
            this.colServerID.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.colServerID, "colServerID");
            this.colServerID.FieldName = "ISNr.Number";
            this.colServerID.Name = "colServerID";
            // 
            // colServerType
            // 
            this.colServerType.AppearanceCell.Options.UseTextOptions = true;
            this.colServerType.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            resources.ApplyResources(this.colServerType, "colServerType");
            this.colServerType.FieldName = "TypeText";
            this.colServerType.Name = "colServerType";
            this.colServerType.OptionsColumn.AllowEdit = false;
            // 
            // colDescription
            // 
            this.colDescription.ColumnEdit = this.repoEditColDescription;
            this.colDescription.FieldName = "Description";
            this.colDescription.Name = "colDescription";
            resources.ApplyResources(this.colDescription, "colDescription");
            // 
            // repoEditColDescription
            // 
            resources.ApplyResources(this.repoEditColDescription, "repoEditColDescription");
            this.repoEditColDescription.Name = "repoEditColDescription";
            // 
            // colMacAddress
            // 
            this.colMacAddress.FieldName = "MacAddress";
            this.colMacAddress.Name = "colMacAddress";
            this.colMacAddress.OptionsColumn.AllowEdit = false;
            resources.ApplyResources(this.colMacAddress, "colMacAddress");
            // 
            // colIPAddress
            // 
            this.colIPAddress.FieldName = "IPAddress";
            this.colIPAddress.Name = "colIPAddress";
            resources.ApplyResources(this.colIPAddress, "colIPAddress");
            // 
            // colSubnetMask
            // 
            this.colSubnetMask.FieldName = "SubnetMask";
            this.colSubnetMask.Name = "colSubnetMask";
            resources.ApplyResources(this.colSubnetMask, "colSubnetMask");
            // 
            // colRouterIP
            // 
            this.colRouterIP.FieldName = "RouterIP";
            this.colRouterIP.Name = "colRouterIP";
            resources.ApplyResources(this.colRouterIP, "colRouterIP");
            // 
            // colTunnelIP
            // 
            resources.ApplyResources(this.colTunnelIP, "colTunnelIP");
            this.colTunnelIP.FieldName = "TunnelIPAddress";
            this.colTunnelIP.Name = "colTunnelIP";
            // 
            // colTunnelOwner
            // 
            resources.ApplyResources(this.colTunnelOwner, "colTunnelOwner");
            this.colTunnelOwner.FieldName = "TunnelOwnerMac";
            this.colTunnelOwner.Name = "colTunnelOwner";
            // 
            // colNetAddress
            // 
            resources.ApplyResources(this.colNetAddress, "colNetAddress");
            this.colNetAddress.FieldName = "NetAddress";
            this.colNetAddress.Name = "colNetAddress";
            // 
            // barManager
            // 
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            this.barManager.MaxItemId = 1;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
            // 
            // cmbNetAdapter
            // 
            resources.ApplyResources(this.cmbNetAdapter, "cmbNetAdapter");
            this.cmbNetAdapter.Name = "cmbNetAdapter";
            this.cmbNetAdapter.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cmbNetAdapter.Properties.Buttons"))))});
            this.cmbNetAdapter.Properties.PopupFormMinSize = new System.Drawing.Size(0, 25);
            this.cmbNetAdapter.Properties.PopupFormSize = new System.Drawing.Size(0, 25);
            this.cmbNetAdapter.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.cmbNetAdapter.SelectedIndexChanged += new System.EventHandler(this.cmbNetAdapter_SelectedIndexChanged);
            // 
            // popupMenuAdapters
            // 
            this.popupMenuAdapters.Manager = this.barManager;
            this.popupMenuAdapters.Name = "popupMenuAdapters";
            // 
            // groupNetwork
            // 
            resources.ApplyResources(this.groupNetwork, "groupNetwork");
            this.groupNetwork.AppearanceCaption.Font = ((System.Drawing.Font)(resources.GetObject("groupNetwork.AppearanceCaption.Font")));
            this.groupNetwork.AppearanceCaption.Options.UseFont = true;
            this.groupNetwork.Controls.Add(this.btnQueryNetwork);
            this.groupNetwork.Controls.Add(this.cmbNetAdapter);
            this.groupNetwork.Controls.Add(this.btnCloseTunnel);
            this.groupNetwork.Controls.Add(this.btnOpenTunnel);
            this.groupNetwork.Name = "groupNetwork";
            // 
            // btnQueryNetwork
            // 
            resources.ApplyResources(this.btnQueryNetwork, "btnQueryNetwork");
            this.btnQueryNetwork.Name = "btnQueryNetwork";
            this.btnQueryNetwork.Click += new System.EventHandler(this.btnQueryNetwork_Click);
            // 
            // btnCloseTunnel
            // 
            resources.ApplyResources(this.btnCloseTunnel, "btnCloseTunnel");
            this.btnCloseTunnel.Name = "btnCloseTunnel";
            this.btnCloseTunnel.Click += new System.EventHandler(this.btnCloseTunnel_Click);
            // 
            // btnOpenTunnel
            // 
            resources.ApplyResources(this.btnOpenTunnel, "btnOpenTunnel");
            this.btnOpenTunnel.Name = "btnOpenTunnel";
            this.btnOpenTunnel.Click += new System.EventHandler(this.btnOpenTunnel_Click);
            // 
            // btnWriteChanges
            // 
            resources.ApplyResources(this.btnWriteChanges, "btnWriteChanges");
            this.btnWriteChanges.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnWriteChanges.Appearance.Font")));
            this.btnWriteChanges.Appearance.Options.UseFont = true;
            this.btnWriteChanges.Name = "btnWriteChanges";
            this.btnWriteChanges.Click += new System.EventHandler(this.btnWriteChanges_Click);
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnClose.Appearance.Font")));
            this.btnClose.Appearance.Options.UseFont = true;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Name = "btnClose";
            // 
            // progressFull
            // 
            resources.ApplyResources(this.progressFull, "progressFull");
            this.progressFull.MenuManager = this.barManager;
            this.progressFull.Name = "progressFull";
            this.progressFull.Properties.MarqueeAnimationSpeed = 30;
            this.progressFull.Properties.ProgressAnimationMode = DevExpress.Utils.Drawing.ProgressAnimationMode.Cycle;
            this.progressFull.Properties.ProgressViewStyle = DevExpress.XtraEditors.Controls.ProgressViewStyle.Broken;
            this.progressFull.Properties.ShowTitle = true;
            this.progressFull.Properties.Stopped = true;
            // 
            // progressPercent
            // 
            resources.ApplyResources(this.progressPercent, "progressPercent");
            this.progressPercent.Name = "progressPercent";
            this.progressPercent.Properties.ShowTitle = true;
            // 
            // hintTipController
            // 
            this.hintTipController.ToolTipLocation = DevExpress.Utils.ToolTipLocation.BottomRight;
            this.hintTipController.ToolTipType = DevExpress.Utils.ToolTipType.SuperTip;
            // 
            // lblCaption
            // 
            resources.ApplyResources(this.lblCaption, "lblCaption");
            this.lblCaption.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("lblCaption.Appearance.BackColor")));
            this.lblCaption.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption.Appearance.Font")));
            this.lblCaption.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblCaption.Appearance.ForeColor")));
            this.lblCaption.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblCaption.Name = "lblCaption";
            // 
            // ISQueryForm
            // 
            this.AcceptButton = this.btnClose;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.Controls.Add(this.lblCaption);
            this.Controls.Add(this.btnWriteChanges);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.groupNetwork);
            this.Controls.Add(this.xtraTabList);
            this.Controls.Add(this.progressPercent);
            this.Controls.Add(this.progressFull);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MinimizeBox = false;
            this.Name = "ISQueryForm";
            this.ShowIcon = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ISQueryForm_FormClosing);
            this.Load += new System.EventHandler(this.ISQueryForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabList)).EndInit();
            this.xtraTabList.ResumeLayout(false);
            this.xtraTabISs.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridControlTerminals)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewTerminals)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repoEditColDescription)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbNetAdapter.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuAdapters)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupNetwork)).EndInit();
            this.groupNetwork.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.progressFull.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressPercent.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DevExpress.XtraTab.XtraTabControl xtraTabList;
        private DevExpress.XtraTab.XtraTabPage xtraTabISs;
        private DevExpress.XtraEditors.GroupControl groupNetwork;
        private DevExpress.XtraEditors.SimpleButton btnClose;
        private DevExpress.XtraBars.PopupMenu popupMenuAdapters;
        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.Utils.ToolTipController toolTipController;
        private DevExpress.XtraEditors.MarqueeProgressBarControl progressFull;
        private DevExpress.XtraGrid.GridControl gridControlTerminals;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewTerminals;
        private DevExpress.XtraGrid.Columns.GridColumn colMacAddress;
        private DevExpress.XtraGrid.Columns.GridColumn colIPAddress;
        private DevExpress.XtraGrid.Columns.GridColumn colSubnetMask;
        private DevExpress.XtraGrid.Columns.GridColumn colRouterIP;
        private DevExpress.XtraGrid.Columns.GridColumn colDescription;
        private DevExpress.XtraGrid.Columns.GridColumn colServerID;
        private DevExpress.XtraGrid.Columns.GridColumn colServerType;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repoEditColDescription;
        private DevExpress.XtraEditors.SimpleButton btnWriteChanges;
        private DevExpress.XtraEditors.ProgressBarControl progressPercent;
        private DevExpress.XtraEditors.SimpleButton btnOpenTunnel;
        private DevExpress.XtraGrid.Columns.GridColumn colTunnelIP;
        private DevExpress.XtraEditors.SimpleButton btnCloseTunnel;
        private DevExpress.Utils.ToolTipController hintTipController;
        private DevExpress.XtraGrid.Columns.GridColumn colTunnelOwner;
        private DevExpress.XtraGrid.Columns.GridColumn colNetAddress;
        private DevExpress.XtraEditors.ComboBoxEdit cmbNetAdapter;
        private DevExpress.XtraEditors.SimpleButton btnQueryNetwork;
        private DevExpress.XtraEditors.LabelControl lblCaption;
    }
}
