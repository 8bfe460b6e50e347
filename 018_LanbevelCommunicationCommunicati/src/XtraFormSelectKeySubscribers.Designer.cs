namespace Lanbevel.Communication.CommunicationCCT
{
	partial class XtraFormSelectKeySubscribers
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

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraFormSelectKeySubscribers));
			this.intercomServersBindingSource = new System.Windows.Forms.BindingSource();
			this.dataSetKeySubscribers = new DataSetKeySubscribers();
			this.gridControlSubscribers = new DevExpress.XtraGrid.GridControl();
			this.subscribersBindingSource = new System.Windows.Forms.BindingSource();
			this.gridViewSubscribers = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.colSubscriberId = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colSubscriberAddress = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colSubscriberName = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colSubscriberIsKeySubscriber = new DevExpress.XtraGrid.Columns.GridColumn();
			this.repositoryItemCheckEditKeySubscriber = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
			this.colSubscriberCallNr = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colSubscriberType = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colSubscriberMacAddress = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colSubscriberState = new DevExpress.XtraGrid.Columns.GridColumn();
			this.repositoryItemImageComboBoxSubscriberState = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
			this.imageCollection = new DevExpress.Utils.ImageCollection();
			this.toolTipController = new DevExpress.Utils.ToolTipController();
			this.lblSisInstances = new DevExpress.XtraEditors.LabelControl();
			this.checkEditKeySubscribers = new DevExpress.XtraEditors.CheckEdit();
			this.bttnOk = new DevExpress.XtraEditors.SimpleButton();
			this.bttnClose = new DevExpress.XtraEditors.SimpleButton();
			this.lookAndFeel = new DevExpress.LookAndFeel.DefaultLookAndFeel();
			this.treeListSisInstances = new DevExpress.XtraTreeList.TreeList();
			this.colName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.colStateImageIndex = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.repositoryItemImageComboBox = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
			this.colCountdown = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.repositoryItemTimeEditCountdown = new DevExpress.XtraEditors.Repository.RepositoryItemTimeEdit();
			this.colSerialNr = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.bttnGetData = new DevExpress.XtraEditors.SimpleButton();
			this.linkLicenseInfo = new System.Windows.Forms.LinkLabel();
			this.marqueeProgress = new DevExpress.XtraEditors.MarqueeProgressBarControl();
			this.txtRuntimeKey = new DevExpress.XtraEditors.TextEdit();
			this.txtActivationKey = new DevExpress.XtraEditors.TextEdit();
			this.btnTestLicenseServerConnectivity = new DevExpress.XtraEditors.SimpleButton();
			this.imageCollectionTestLicSrvCon = new DevExpress.Utils.ImageCollection();
			this.labelTestLicenseServerConnection = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.intercomServersBindingSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSetKeySubscribers)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridControlSubscribers)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.subscribersBindingSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridViewSubscribers)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEditKeySubscriber)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBoxSubscriberState)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imageCollection)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditKeySubscribers.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.treeListSisInstances)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemTimeEditCountdown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.marqueeProgress.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtRuntimeKey.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtActivationKey.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imageCollectionTestLicSrvCon)).BeginInit();
			this.SuspendLayout();
			// 
			// intercomServersBindingSource
			// 
			this.intercomServersBindingSource.DataMember = "IntercomServers";
			this.intercomServersBindingSource.DataSource = this.dataSetKeySubscribers;
			// 
			// dataSetKeySubscribers
			// 
			this.dataSetKeySubscribers.DataSetName = "DataSetKeySubscribers";
			this.dataSetKeySubscribers.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
			// 
			// gridControlSubscribers
			// 
			resources.ApplyResources(this.gridControlSubscribers, "gridControlSubscribers");
			this.gridControlSubscribers.DataSource = this.subscribersBindingSource;
			this.gridControlSubscribers.MainView = this.gridViewSubscribers;
			this.gridControlSubscribers.Name = "gridControlSubscribers";
			this.gridControlSubscribers.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
			this.repositoryItemCheckEditKeySubscriber,
			this.repositoryItemImageComboBoxSubscriberState});
			this.gridControlSubscribers.ToolTipController = this.toolTipController;
			this.gridControlSubscribers.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
			this.gridViewSubscribers});
			// 
			// subscribersBindingSource
			// 
			this.subscribersBindingSource.DataMember = "Subscribers";
			this.subscribersBindingSource.DataSource = this.dataSetKeySubscribers;
			// 
			// gridViewSubscribers
			// 
			this.gridViewSubscribers.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
			this.colSubscriberId,
			this.colSubscriberAddress,
			this.colSubscriberName,
			this.colSubscriberIsKeySubscriber,
			this.colSubscriberCallNr,
			this.colSubscriberType,
			this.colSubscriberMacAddress,
			this.colSubscriberState});
			this.gridViewSubscribers.GridControl = this.gridControlSubscribers;
			this.gridViewSubscribers.Name = "gridViewSubscribers";
			this.gridViewSubscribers.OptionsCustomization.AllowFilter = false;
			this.gridViewSubscribers.OptionsCustomization.AllowGroup = false;
			this.gridViewSubscribers.OptionsDetail.AllowZoomDetail = false;
			this.gridViewSubscribers.OptionsDetail.EnableMasterViewMode = false;
			this.gridViewSubscribers.OptionsDetail.ShowDetailTabs = false;
			this.gridViewSubscribers.OptionsDetail.SmartDetailExpand = false;
			this.gridViewSubscribers.OptionsFilter.AllowColumnMRUFilterList = false;
			this.gridViewSubscribers.OptionsFilter.AllowFilterEditor = false;
			this.gridViewSubscribers.OptionsFilter.AllowMRUFilterList = false;
			this.gridViewSubscribers.OptionsMenu.EnableColumnMenu = false;
			this.gridViewSubscribers.OptionsMenu.EnableFooterMenu = false;
			this.gridViewSubscribers.OptionsMenu.EnableGroupPanelMenu = false;
			this.gridViewSubscribers.OptionsMenu.ShowDateTimeGroupIntervalItems = false;
			this.gridViewSubscribers.OptionsMenu.ShowGroupSortSummaryItems = false;
			this.gridViewSubscribers.OptionsView.ShowDetailButtons = false;
			this.gridViewSubscribers.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
			this.gridViewSubscribers.OptionsView.ShowGroupExpandCollapseButtons = false;
			this.gridViewSubscribers.OptionsView.ShowGroupPanel = false;
			// 
			// colSubscriberId
			// 
			this.colSubscriberId.FieldName = "Id";
			this.colSubscriberId.Name = "colSubscriberId";
			// 
			// colSubscriberAddress
			// 
			this.colSubscriberAddress.FieldName = "Address";
			this.colSubscriberAddress.Name = "colSubscriberAddress";
			this.colSubscriberAddress.OptionsColumn.AllowEdit = false;
			// 
			// colSubscriberName
			// 
			resources.ApplyResources(this.colSubscriberName, "colSubscriberName");
			this.colSubscriberName.FieldName = "Name";
			this.colSubscriberName.Name = "colSubscriberName";
			this.colSubscriberName.OptionsColumn.AllowEdit = false;
			// 
			// colSubscriberIsKeySubscriber
			// 
			resources.ApplyResources(this.colSubscriberIsKeySubscriber, "colSubscriberIsKeySubscriber");
			this.colSubscriberIsKeySubscriber.ColumnEdit = this.repositoryItemCheckEditKeySubscriber;
			this.colSubscriberIsKeySubscriber.FieldName = "KeySubscriber";
			this.colSubscriberIsKeySubscriber.Name = "colSubscriberIsKeySubscriber";
			this.colSubscriberIsKeySubscriber.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
			// 
			// repositoryItemCheckEditKeySubscriber
			// 
			resources.ApplyResources(this.repositoryItemCheckEditKeySubscriber, "repositoryItemCheckEditKeySubscriber");
			this.repositoryItemCheckEditKeySubscriber.Name = "repositoryItemCheckEditKeySubscriber";
			// 
			// colSubscriberCallNr
			// 
			resources.ApplyResources(this.colSubscriberCallNr, "colSubscriberCallNr");
			this.colSubscriberCallNr.FieldName = "CallNrText";
			this.colSubscriberCallNr.Name = "colSubscriberCallNr";
			this.colSubscriberCallNr.OptionsColumn.AllowEdit = false;
			// 
			// colSubscriberType
			// 
			resources.ApplyResources(this.colSubscriberType, "colSubscriberType");
			this.colSubscriberType.FieldName = "TypeText";
			this.colSubscriberType.Name = "colSubscriberType";
			this.colSubscriberType.OptionsColumn.AllowEdit = false;
			// 
			// colSubscriberMacAddress
			// 
			resources.ApplyResources(this.colSubscriberMacAddress, "colSubscriberMacAddress");
			this.colSubscriberMacAddress.FieldName = "MacAddress";
			this.colSubscriberMacAddress.Name = "colSubscriberMacAddress";
			this.colSubscriberMacAddress.OptionsColumn.AllowEdit = false;
			// 
			// colSubscriberState
			// 
			resources.ApplyResources(this.colSubscriberState, "colSubscriberState");
			this.colSubscriberState.ColumnEdit = this.repositoryItemImageComboBoxSubscriberState;
			this.colSubscriberState.FieldName = "State";
			this.colSubscriberState.Name = "colSubscriberState";
			this.colSubscriberState.OptionsColumn.AllowEdit = false;
			this.colSubscriberState.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
			this.colSubscriberState.OptionsColumn.ShowInCustomizationForm = false;
			// 
			// repositoryItemImageComboBoxSubscriberState
			// 
			resources.ApplyResources(this.repositoryItemImageComboBoxSubscriberState, "repositoryItemImageComboBoxSubscriberState");
			this.repositoryItemImageComboBoxSubscriberState.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
			new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("repositoryItemImageComboBoxSubscriberState.Items"), resources.GetObject("repositoryItemImageComboBoxSubscriberState.Items1"), ((int)(resources.GetObject("repositoryItemImageComboBoxSubscriberState.Items2")))),
			new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("repositoryItemImageComboBoxSubscriberState.Items3"), resources.GetObject("repositoryItemImageComboBoxSubscriberState.Items4"), ((int)(resources.GetObject("repositoryItemImageComboBoxSubscriberState.Items5")))),
			new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("repositoryItemImageComboBoxSubscriberState.Items6"), resources.GetObject("repositoryItemImageComboBoxSubscriberState.Items7"), ((int)(resources.GetObject("repositoryItemImageComboBoxSubscriberState.Items8"))))});
			this.repositoryItemImageComboBoxSubscriberState.Name = "repositoryItemImageComboBoxSubscriberState";
			this.repositoryItemImageComboBoxSubscriberState.SmallImages = this.imageCollection;
			// 
			// imageCollection
			// 
			this.imageCollection.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection.ImageStream")));
			this.imageCollection.Images.SetKeyName(0, "server.png");
			this.imageCollection.Images.SetKeyName(1, "Network-02.png");
			this.imageCollection.Images.SetKeyName(2, "server_sis.png");
			this.imageCollection.Images.SetKeyName(3, "server_key_yellow.png");
			this.imageCollection.Images.SetKeyName(4, "server_go.png");
			this.imageCollection.Images.SetKeyName(5, "Key-01_green_16x16.png");
			this.imageCollection.Images.SetKeyName(6, "Key-01_yellow_16x16.png");
			this.imageCollection.Images.SetKeyName(7, "Key-01_red_16x16.png");
			this.imageCollection.Images.SetKeyName(8, "server_key.png");
			this.imageCollection.Images.SetKeyName(9, "server_delete.png");
			this.imageCollection.Images.SetKeyName(10, "server_error.png");
			this.imageCollection.Images.SetKeyName(11, "Network-01.png");
			this.imageCollection.Images.SetKeyName(12, "Network-04.png");
			this.imageCollection.Images.SetKeyName(13, "Restart.png");
			this.imageCollection.Images.SetKeyName(14, "Restart Waiting.png");
			this.imageCollection.Images.SetKeyName(15, "UpdateKeysubscribers.png");
			this.imageCollection.Images.SetKeyName(16, "LicenseUpdate.png");
			// 
			// toolTipController
			// 
			this.toolTipController.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.toolTipController_GetActiveObjectInfo);
			// 
			// lblSisInstances
			// 
			resources.ApplyResources(this.lblSisInstances, "lblSisInstances");
			this.lblSisInstances.Name = "lblSisInstances";
			// 
			// checkEditKeySubscribers
			// 
			resources.ApplyResources(this.checkEditKeySubscribers, "checkEditKeySubscribers");
			this.checkEditKeySubscribers.Name = "checkEditKeySubscribers";
			this.checkEditKeySubscribers.Properties.AllowGrayed = true;
			this.checkEditKeySubscribers.Properties.AutoWidth = true;
			this.checkEditKeySubscribers.Properties.Caption = resources.GetString("checkEditKeySubscribers.Properties.Caption");
			this.checkEditKeySubscribers.CheckStateChanged += new System.EventHandler(this.checkEditKeySubscribers_CheckStateChanged);
			// 
			// bttnOk
			// 
			resources.ApplyResources(this.bttnOk, "bttnOk");
			this.bttnOk.Name = "bttnOk";
			this.bttnOk.Click += new System.EventHandler(this.bttnOk_Click);
			// 
			// bttnClose
			// 
			resources.ApplyResources(this.bttnClose, "bttnClose");
			this.bttnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bttnClose.Name = "bttnClose";
			this.bttnClose.Click += new System.EventHandler(this.bttnClose_Click);
			// 
			// lookAndFeel
			// 
			this.lookAndFeel.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
			// 
			// treeListSisInstances
			// 
			this.treeListSisInstances.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
			this.colName,
			this.colStateImageIndex,
			this.colCountdown,
			this.colSerialNr});
			this.treeListSisInstances.Cursor = System.Windows.Forms.Cursors.Default;
			this.treeListSisInstances.DataSource = this.intercomServersBindingSource;
			this.treeListSisInstances.KeyFieldName = "ISNr";
			resources.ApplyResources(this.treeListSisInstances, "treeListSisInstances");
			this.treeListSisInstances.Name = "treeListSisInstances";
			this.treeListSisInstances.OptionsBehavior.Editable = false;
			this.treeListSisInstances.ParentFieldName = "ParentId";
			this.treeListSisInstances.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
			this.repositoryItemImageComboBox,
			this.repositoryItemTimeEditCountdown});
			this.treeListSisInstances.ToolTipController = this.toolTipController;
			this.treeListSisInstances.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.treeListSisInstances_FocusedNodeChanged);
			// 
			// colName
			// 
			resources.ApplyResources(this.colName, "colName");
			this.colName.FieldName = "Name";
			this.colName.Name = "colName";
			// 
			// colStateImageIndex
			// 
			resources.ApplyResources(this.colStateImageIndex, "colStateImageIndex");
			this.colStateImageIndex.ColumnEdit = this.repositoryItemImageComboBox;
			this.colStateImageIndex.FieldName = "StateImageIndex";
			this.colStateImageIndex.Format.FormatType = DevExpress.Utils.FormatType.Numeric;
			this.colStateImageIndex.Name = "colStateImageIndex";
			this.colStateImageIndex.OptionsColumn.AllowMoveToCustomizationForm = false;
			this.colStateImageIndex.OptionsColumn.AllowSort = false;
			this.colStateImageIndex.OptionsColumn.ShowInCustomizationForm = false;
			// 
			// repositoryItemImageComboBox
			// 
			resources.ApplyResources(this.repositoryItemImageComboBox, "repositoryItemImageComboBox");
			this.repositoryItemImageComboBox.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
			new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("repositoryItemImageComboBox.Items"), resources.GetObject("repositoryItemImageComboBox.Items1"), ((int)(resources.GetObject("repositoryItemImageComboBox.Items2")))),
			new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("repositoryItemImageComboBox.Items3"), resources.GetObject("repositoryItemImageComboBox.Items4"), ((int)(resources.GetObject("repositoryItemImageComboBox.Items5")))),
			new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("repositoryItemImageComboBox.Items6"), resources.GetObject("repositoryItemImageComboBox.Items7"), ((int)(resources.GetObject("repositoryItemImageComboBox.Items8")))),
			new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("repositoryItemImageComboBox.Items9"), resources.GetObject("repositoryItemImageComboBox.Items10"), ((int)(resources.GetObject("repositoryItemImageComboBox.Items11")))),
			new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("repositoryItemImageComboBox.Items12"), resources.GetObject("repositoryItemImageComboBox.Items13"), ((int)(resources.GetObject("repositoryItemImageComboBox.Items14")))),
			new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("repositoryItemImageComboBox.Items15"), resources.GetObject("repositoryItemImageComboBox.Items16"), ((int)(resources.GetObject("repositoryItemImageComboBox.Items17")))),
			new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("repositoryItemImageComboBox.Items18"), resources.GetObject("repositoryItemImageComboBox.Items19"), ((int)(resources.GetObject("repositoryItemImageComboBox.Items20")))),
			new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("repositoryItemImageComboBox.Items21"), resources.GetObject("repositoryItemImageComboBox.Items22"), ((int)(resources.GetObject("repositoryItemImageComboBox.Items23")))),
			new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("repositoryItemImageComboBox.Items24"), resources.GetObject("repositoryItemImageComboBox.Items25"), ((int)(resources.GetObject("repositoryItemImageComboBox.Items26")))),
			new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("repositoryItemImageComboBox.Items27"), resources.GetObject("repositoryItemImageComboBox.Items28"), ((int)(resources.GetObject("repositoryItemImageComboBox.Items29")))),
			new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("repositoryItemImageComboBox.Items30"), resources.GetObject("repositoryItemImageComboBox.Items31"), ((int)(resources.GetObject("repositoryItemImageComboBox.Items32")))),
			new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("repositoryItemImageComboBox.Items33"), resources.GetObject("repositoryItemImageComboBox.Items34"), ((int)(resources.GetObject("repositoryItemImageComboBox.Items35")))),
			new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("repositoryItemImageComboBox.Items36"), resources.GetObject("repositoryItemImageComboBox.Items37"), ((int)(resources.GetObject("repositoryItemImageComboBox.Items38")))),
			new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("repositoryItemImageComboBox.Items39"), resources.GetObject("repositoryItemImageComboBox.Items40"), ((int)(resources.GetObject("repositoryItemImageComboBox.Items41")))),
			new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("repositoryItemImageComboBox.Items42"), resources.GetObject("repositoryItemImageComboBox.Items43"), ((int)(resources.GetObject("repositoryItemImageComboBox.Items44")))),
			new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("repositoryItemImageComboBox.Items45"), resources.GetObject("repositoryItemImageComboBox.Items46"), ((int)(resources.GetObject("repositoryItemImageComboBox.Items47"))))});
			this.repositoryItemImageComboBox.Name = "repositoryItemImageComboBox";
			this.repositoryItemImageComboBox.SmallImages = this.imageCollection;
			// 
			// colCountdown
			// 
			resources.ApplyResources(this.colCountdown, "colCountdown");
			this.colCountdown.ColumnEdit = this.repositoryItemTimeEditCountdown;
			this.colCountdown.FieldName = "CountdownTime";
			this.colCountdown.Name = "colCountdown";
			// 
			// repositoryItemTimeEditCountdown
			// 
			resources.ApplyResources(this.repositoryItemTimeEditCountdown, "repositoryItemTimeEditCountdown");
			this.repositoryItemTimeEditCountdown.Name = "repositoryItemTimeEditCountdown";
			// 
			// colSerialNr
			// 
			resources.ApplyResources(this.colSerialNr, "colSerialNr");
			this.colSerialNr.FieldName = "SerialNr";
			this.colSerialNr.Format.FormatType = DevExpress.Utils.FormatType.Numeric;
			this.colSerialNr.Name = "colSerialNr";
			// 
			// bttnGetData
			// 
			resources.ApplyResources(this.bttnGetData, "bttnGetData");
			this.bttnGetData.Name = "bttnGetData";
			this.bttnGetData.Click += new System.EventHandler(this.bttnGetData_Click);
			// 
			// linkLicenseInfo
			// 
			resources.ApplyResources(this.linkLicenseInfo, "linkLicenseInfo");
			this.linkLicenseInfo.Name = "linkLicenseInfo";
			this.linkLicenseInfo.TabStop = true;
			this.linkLicenseInfo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLicenseInfo_LinkClicked);
			// 
			// marqueeProgress
			// 
			resources.ApplyResources(this.marqueeProgress, "marqueeProgress");
			this.marqueeProgress.Name = "marqueeProgress";
			this.marqueeProgress.Properties.ShowTitle = true;
			this.marqueeProgress.Properties.Stopped = true;
			// 
			// txtRuntimeKey
			// 
			resources.ApplyResources(this.txtRuntimeKey, "txtRuntimeKey");
			this.txtRuntimeKey.Name = "txtRuntimeKey";
			this.txtRuntimeKey.Properties.Appearance.Options.UseTextOptions = true;
			this.txtRuntimeKey.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.txtRuntimeKey.Properties.ReadOnly = true;
			this.txtRuntimeKey.TabStop = false;
			// 
			// txtActivationKey
			// 
			resources.ApplyResources(this.txtActivationKey, "txtActivationKey");
			this.txtActivationKey.Name = "txtActivationKey";
			this.txtActivationKey.Properties.Appearance.Options.UseTextOptions = true;
			this.txtActivationKey.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.txtActivationKey.Properties.ReadOnly = true;
			this.txtActivationKey.TabStop = false;
			// 
			// btnTestLicenseServerConnectivity
			// 
			resources.ApplyResources(this.btnTestLicenseServerConnectivity, "btnTestLicenseServerConnectivity");
			this.btnTestLicenseServerConnectivity.ImageList = this.imageCollectionTestLicSrvCon;
			this.btnTestLicenseServerConnectivity.ImageLocation = DevExpress.XtraEditors.ImageLocation.TopCenter;
			this.btnTestLicenseServerConnectivity.Name = "btnTestLicenseServerConnectivity";
			this.btnTestLicenseServerConnectivity.Click += new System.EventHandler(this.btnTestLicenseServerConnectivity_Click);
			// 
			// imageCollectionTestLicSrvCon
			// 
			this.imageCollectionTestLicSrvCon.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollectionTestLicSrvCon.ImageStream")));
			this.imageCollectionTestLicSrvCon.Images.SetKeyName(0, "Okay 01.png");
			this.imageCollectionTestLicSrvCon.Images.SetKeyName(1, "Delete-01_red_16x16.png");
			// 
			// labelTestLicenseServerConnection
			// 
			resources.ApplyResources(this.labelTestLicenseServerConnection, "labelTestLicenseServerConnection");
			this.labelTestLicenseServerConnection.Name = "labelTestLicenseServerConnection";
			// 
			// XtraFormSelectKeySubscribers
			// 
			this.AcceptButton = this.bttnOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.bttnClose;
			this.Controls.Add(this.labelTestLicenseServerConnection);
			this.Controls.Add(this.btnTestLicenseServerConnectivity);
			this.Controls.Add(this.txtActivationKey);
			this.Controls.Add(this.txtRuntimeKey);
			this.Controls.Add(this.marqueeProgress);
			this.Controls.Add(this.linkLicenseInfo);
			this.Controls.Add(this.bttnGetData);
			this.Controls.Add(this.treeListSisInstances);
			this.Controls.Add(this.bttnClose);
			this.Controls.Add(this.bttnOk);
			this.Controls.Add(this.checkEditKeySubscribers);
			this.Controls.Add(this.lblSisInstances);
			this.Controls.Add(this.gridControlSubscribers);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
			this.LookAndFeel.UseDefaultLookAndFeel = false;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "XtraFormSelectKeySubscribers";
			this.ShowIcon = false;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.XtraFormSelectKeySubscribers_FormClosing);
			this.Load += new System.EventHandler(this.XtraFormSelectKeySubscribers_Load);
			((System.ComponentModel.ISupportInitialize)(this.intercomServersBindingSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSetKeySubscribers)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridControlSubscribers)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.subscribersBindingSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridViewSubscribers)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEditKeySubscriber)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBoxSubscriberState)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imageCollection)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditKeySubscribers.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.treeListSisInstances)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemTimeEditCountdown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.marqueeProgress.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtRuntimeKey.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtActivationKey.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imageCollectionTestLicSrvCon)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private DevExpress.XtraGrid.GridControl gridControlSubscribers;
		private DevExpress.XtraGrid.Views.Grid.GridView gridViewSubscribers;
		private DevExpress.XtraEditors.LabelControl lblSisInstances;
		private DevExpress.XtraEditors.CheckEdit checkEditKeySubscribers;
		private DevExpress.XtraEditors.SimpleButton bttnOk;
		private DevExpress.XtraEditors.SimpleButton bttnClose;
		private DevExpress.LookAndFeel.DefaultLookAndFeel lookAndFeel;
		private System.Windows.Forms.BindingSource intercomServersBindingSource;
		private DataSetKeySubscribers dataSetKeySubscribers;
		private DevExpress.XtraTreeList.TreeList treeListSisInstances;
		private DevExpress.XtraTreeList.Columns.TreeListColumn colName;
		private DevExpress.XtraTreeList.Columns.TreeListColumn colStateImageIndex;
		private DevExpress.XtraTreeList.Columns.TreeListColumn colCountdown;
		private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repositoryItemImageComboBox;
		private DevExpress.Utils.ImageCollection imageCollection;
		private System.Windows.Forms.BindingSource subscribersBindingSource;
		private DevExpress.XtraGrid.Columns.GridColumn colSubscriberId;
		private DevExpress.XtraGrid.Columns.GridColumn colSubscriberAddress;
		private DevExpress.XtraGrid.Columns.GridColumn colSubscriberName;
		private DevExpress.XtraGrid.Columns.GridColumn colSubscriberIsKeySubscriber;
		private DevExpress.XtraGrid.Columns.GridColumn colSubscriberType;
		private DevExpress.XtraGrid.Columns.GridColumn colSubscriberMacAddress;
		private DevExpress.XtraGrid.Columns.GridColumn colSubscriberCallNr;
		private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEditKeySubscriber;
		private DevExpress.XtraTreeList.Columns.TreeListColumn colSerialNr;
		private DevExpress.XtraGrid.Columns.GridColumn colSubscriberState;
		private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repositoryItemImageComboBoxSubscriberState;
		private DevExpress.Utils.ToolTipController toolTipController;
		private DevExpress.XtraEditors.Repository.RepositoryItemTimeEdit repositoryItemTimeEditCountdown;
		private DevExpress.XtraEditors.SimpleButton bttnGetData;
		private System.Windows.Forms.LinkLabel linkLicenseInfo;
		private DevExpress.XtraEditors.MarqueeProgressBarControl marqueeProgress;
		private DevExpress.XtraEditors.TextEdit txtRuntimeKey;
		private DevExpress.XtraEditors.TextEdit txtActivationKey;
		private DevExpress.XtraEditors.SimpleButton btnTestLicenseServerConnectivity;
		private DevExpress.Utils.ImageCollection imageCollectionTestLicSrvCon;
		private System.Windows.Forms.Label labelTestLicenseServerConnection;
	}
}
