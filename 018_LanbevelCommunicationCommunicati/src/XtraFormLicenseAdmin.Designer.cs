using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Mask;

namespace Lanbevel.Communication.CommunicationCCT
{
    partial class XtraFormLicenseAdmin
    {
        #region Windows Form Designer generated code

    
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraFormLicenseAdmin));
            DevExpress.XtraGrid.GridLevelNode gridLevelNode1 = new DevExpress.XtraGrid.GridLevelNode();
            DevExpress.XtraGrid.GridLevelNode gridLevelNode2 = new DevExpress.XtraGrid.GridLevelNode();
            this.splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
            this.treeISList = new DevExpress.XtraTreeList.TreeList();
            this.colName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.gridISDetail = new DevExpress.XtraGrid.GridControl();
            this.dataSetLicenseAdmin = new Lanbevel.Communication.CommunicationCCT.DataSetLicenseAdmin();
            this.gridViewISCards = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colISCardsSlotText = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colISCardsISNr = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colISCardsSlot = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridViewISDetail = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colISDetailAddressText = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryDetailAddressTextEdit = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.colISDetailLicenseIDText = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colISDetailProductIDText = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colISDetailLicenseCode = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colISDetailGeneration = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colISDetailActiveStateText = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colISDetailError = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colISDetailActiveState = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridViewISList = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colISListISNr = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colISListName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colISListSerial = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colISListStatus = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colISListSerialRaw = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colListTypeAndSerial = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colLicenseAssignmentMode = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colLicenseAssignmentModeComboBox = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.barManager = new DevExpress.XtraBars.BarManager();
            this.barAndDockingController = new DevExpress.XtraBars.BarAndDockingController();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.dockManager = new DevExpress.XtraBars.Docking.DockManager();
            this.barSubItem1 = new DevExpress.XtraBars.BarSubItem();
            this.barStaticItem1 = new DevExpress.XtraBars.BarStaticItem();
            this.barbtnISDetailActivate = new DevExpress.XtraBars.BarButtonItem();
            this.barbtnISDetailDeactivate = new DevExpress.XtraBars.BarButtonItem();
            this.barStaticItem2 = new DevExpress.XtraBars.BarStaticItem();
            this.barbtnISDetailDetach = new DevExpress.XtraBars.BarButtonItem();
            this.barbtnISDetailEnterCode = new DevExpress.XtraBars.BarButtonItem();
            this.barbtnISDetailCancel = new DevExpress.XtraBars.BarButtonItem();
            this.barbtnISDetailRemoveCode = new DevExpress.XtraBars.BarButtonItem();
            this.barCheckItem1 = new DevExpress.XtraBars.BarCheckItem();
            this.barbtnISDetailRemoveCodes = new DevExpress.XtraBars.BarButtonItem();
            this.barbtnISDetailShowDeactCode = new DevExpress.XtraBars.BarButtonItem();
            this.btnCreateTempLic = new DevExpress.XtraEditors.SimpleButton();
            this.btnLicEnter = new DevExpress.XtraEditors.SimpleButton();
            this.gridLicenses = new DevExpress.XtraGrid.GridControl();
            this.gridViewLicences = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colProductIDText = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colLicenseIDText = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colLicenseCode = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colGeneration = new DevExpress.XtraGrid.Columns.GridColumn();
            this.lookAndFeel = new DevExpress.LookAndFeel.DefaultLookAndFeel();
            this.btnGetData = new DevExpress.XtraEditors.SimpleButton();
            this.btnErrorInfo = new DevExpress.XtraEditors.SimpleButton();
            this.progressFull = new DevExpress.XtraEditors.ProgressBarControl();
            this.grpNetwork = new DevExpress.XtraEditors.GroupControl();
            this.labelLicenseServerConnectionTest = new DevExpress.XtraEditors.LabelControl();
            this.btnTestLicenseServerConnectivity = new DevExpress.XtraEditors.SimpleButton();
            this.imageCollection = new DevExpress.Utils.ImageCollection();
            this.btnSyncInfo = new DevExpress.XtraEditors.SimpleButton();
            this.chkInactiveFilter = new DevExpress.XtraEditors.CheckEdit();
            this.btnSyncBoth = new DevExpress.XtraEditors.SimpleButton();
            this.btnClose = new DevExpress.XtraEditors.SimpleButton();
            this.popupMenuISDetail = new DevExpress.XtraBars.PopupMenu();
            this.panelControl = new DevExpress.XtraEditors.PanelControl();
            this.panelProgressFull = new System.Windows.Forms.Panel();
            this.progressMarquee = new DevExpress.XtraEditors.MarqueeProgressBarControl();
            this.hintPanel = new DevExpress.Utils.Frames.NotePanel();
            this.toolTipController = new DevExpress.Utils.ToolTipController();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.panelControl3 = new DevExpress.XtraEditors.PanelControl();
            this.lblCaption = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).BeginInit();
            this.splitContainerControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeISList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridISDetail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetLicenseAdmin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewISCards)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewISDetail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryDetailAddressTextEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewISList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.colLicenseAssignmentModeComboBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dockManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridLicenses)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewLicences)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressFull.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grpNetwork)).BeginInit();
            this.grpNetwork.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkInactiveFilter.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuISDetail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl)).BeginInit();
            this.panelControl.SuspendLayout();
            this.panelProgressFull.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.progressMarquee.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).BeginInit();
            this.panelControl3.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainerControl1
            // 
            resources.ApplyResources(this.splitContainerControl1, "splitContainerControl1");
            this.splitContainerControl1.Name = "splitContainerControl1";
            this.splitContainerControl1.Panel1.Controls.Add(this.treeISList);
            this.splitContainerControl1.Panel1.MinSize = 180;
            resources.ApplyResources(this.splitContainerControl1.Panel1, "splitContainerControl1.Panel1");
            this.splitContainerControl1.Panel2.Controls.Add(this.gridISDetail);
            resources.ApplyResources(this.splitContainerControl1.Panel2, "splitContainerControl1.Panel2");
            this.splitContainerControl1.SplitterPosition = 196;
            // 
            // treeISList
            // 
            this.treeISList.AllowDrop = true;
            this.treeISList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.colName});
            resources.ApplyResources(this.treeISList, "treeISList");
            this.treeISList.Name = "treeISList";
            this.treeISList.OptionsBehavior.Editable = false;
            this.treeISList.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.treeISList_FocusedNodeChanged);
            this.treeISList.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeISList_DragDrop);
            this.treeISList.DragOver += new System.Windows.Forms.DragEventHandler(this.treeISList_DragOver);
            this.treeISList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeISList_KeyDown);
            // 
            // colName
            // 
            resources.ApplyResources(this.colName, "colName");
            this.colName.FieldName = "Name";
            this.colName.Name = "colName";
            // 
            // gridISDetail
            // 
            this.gridISDetail.AllowDrop = true;
            this.gridISDetail.DataSource = this.dataSetLicenseAdmin;
            resources.ApplyResources(this.gridISDetail, "gridISDetail");
            gridLevelNode1.LevelTemplate = this.gridViewISCards;
            gridLevelNode2.LevelTemplate = this.gridViewISDetail;
            gridLevelNode2.RelationName = "ISCards_ISLicDetails";
            gridLevelNode1.Nodes.AddRange(new DevExpress.XtraGrid.GridLevelNode[] {
            gridLevelNode2});
            gridLevelNode1.RelationName = "IntercomServers_ISCards";
            this.gridISDetail.LevelTree.Nodes.AddRange(new DevExpress.XtraGrid.GridLevelNode[] {
            gridLevelNode1});
            this.gridISDetail.MainView = this.gridViewISList;
            this.gridISDetail.MenuManager = this.barManager;
            this.gridISDetail.Name = "gridISDetail";
            this.gridISDetail.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.colLicenseAssignmentModeComboBox});
            this.gridISDetail.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewISCards,
            this.gridViewISDetail,
            this.gridViewISList});
            this.gridISDetail.DragDrop += new System.Windows.Forms.DragEventHandler(this.gridISDetail_DragDrop);
            this.gridISDetail.DragOver += new System.Windows.Forms.DragEventHandler(this.gridISDetail_DragOver);
            this.gridISDetail.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridISDetail_KeyDown);
            // 
            // dataSetLicenseAdmin
            // 
            this.dataSetLicenseAdmin.DataSetName = "DataSetLicenseAdmin";
            this.dataSetLicenseAdmin.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // gridViewISCards
            // 
            this.gridViewISCards.ActiveFilterEnabled = false;
            this.gridViewISCards.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colISCardsSlotText,
            this.colISCardsISNr,
            this.colISCardsSlot});
            this.gridViewISCards.GridControl = this.gridISDetail;
            this.gridViewISCards.Name = "gridViewISCards";
            this.gridViewISCards.OptionsBehavior.AutoExpandAllGroups = true;
            this.gridViewISCards.OptionsBehavior.Editable = false;
            this.gridViewISCards.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.Click;
            this.gridViewISCards.OptionsCustomization.AllowColumnMoving = false;
            this.gridViewISCards.OptionsCustomization.AllowFilter = false;
            this.gridViewISCards.OptionsCustomization.AllowGroup = false;
            this.gridViewISCards.OptionsDetail.AllowZoomDetail = false;
            this.gridViewISCards.OptionsDetail.ShowDetailTabs = false;
            this.gridViewISCards.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridViewISCards.OptionsSelection.EnableAppearanceFocusedRow = false;
            this.gridViewISCards.OptionsSelection.EnableAppearanceHideSelection = false;
            this.gridViewISCards.OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.CellSelect;
            this.gridViewISCards.OptionsSelection.UseIndicatorForSelection = false;
            this.gridViewISCards.OptionsView.ShowColumnHeaders = false;
            this.gridViewISCards.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.gridViewISCards.OptionsView.ShowGroupPanel = false;
            this.gridViewISCards.OptionsView.ShowIndicator = false;
            this.gridViewISCards.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.gridViewISCards_CustomDrawCell);
            this.gridViewISCards.MasterRowExpanded += new DevExpress.XtraGrid.Views.Grid.CustomMasterRowEventHandler(this.gridViewISCards_MasterRowExpanded);
            // 
            // colISCardsSlotText
            // 
            resources.ApplyResources(this.colISCardsSlotText, "colISCardsSlotText");
            this.colISCardsSlotText.FieldName = "SlotText";
            this.colISCardsSlotText.Name = "colISCardsSlotText";
            this.colISCardsSlotText.OptionsColumn.AllowEdit = false;
            // 
            // colISCardsISNr
            // 
            resources.ApplyResources(this.colISCardsISNr, "colISCardsISNr");
            this.colISCardsISNr.FieldName = "ISNr";
            this.colISCardsISNr.Name = "colISCardsISNr";
            // 
            // colISCardsSlot
            // 
            resources.ApplyResources(this.colISCardsSlot, "colISCardsSlot");
            this.colISCardsSlot.FieldName = "Slot";
            this.colISCardsSlot.Name = "colISCardsSlot";
            // 
            // gridViewISDetail
            // 
            this.gridViewISDetail.ActiveFilterEnabled = false;
            this.gridViewISDetail.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colISDetailAddressText,
            this.colISDetailLicenseIDText,
            this.colISDetailProductIDText,
            this.colISDetailLicenseCode,
            this.colISDetailGeneration,
            this.colISDetailActiveStateText,
            this.colISDetailError,
            this.colISDetailActiveState});
            this.gridViewISDetail.GridControl = this.gridISDetail;
            this.gridViewISDetail.Name = "gridViewISDetail";
            this.gridViewISDetail.OptionsBehavior.AutoExpandAllGroups = true;
            this.gridViewISDetail.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.Click;
            this.gridViewISDetail.OptionsCustomization.AllowColumnMoving = false;
            this.gridViewISDetail.OptionsCustomization.AllowFilter = false;
            this.gridViewISDetail.OptionsCustomization.AllowGroup = false;
            this.gridViewISDetail.OptionsFilter.AllowColumnMRUFilterList = false;
            this.gridViewISDetail.OptionsFilter.AllowFilterEditor = false;
            this.gridViewISDetail.OptionsFilter.AllowMRUFilterList = false;
            this.gridViewISDetail.OptionsSelection.MultiSelect = true;
            this.gridViewISDetail.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.gridViewISDetail.OptionsView.ShowGroupPanel = false;
            this.gridViewISDetail.ShowGridMenu += new DevExpress.XtraGrid.Views.Grid.GridMenuEventHandler(this.gridViewISDetail_ShowGridMenu);
            this.gridViewISDetail.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.gridViewISDetail_SelectionChanged);
            this.gridViewISDetail.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.gridViewISDetail_ShowingEditor);
            this.gridViewISDetail.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.gridViewISDetail_CellValueChanged);
            this.gridViewISDetail.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gridViewISDetail_MouseDown);
            this.gridViewISDetail.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gridViewISDetail_MouseMove);
            this.gridViewISDetail.Click += new System.EventHandler(this.gridViewISDetail_Click);
            // 
            // colISDetailAddressText
            // 
            resources.ApplyResources(this.colISDetailAddressText, "colISDetailAddressText");
            this.colISDetailAddressText.ColumnEdit = this.repositoryDetailAddressTextEdit;
            this.colISDetailAddressText.FieldName = "AddressText";
            this.colISDetailAddressText.Name = "colISDetailAddressText";
            // 
            // repositoryDetailAddressTextEdit
            // 
            resources.ApplyResources(this.repositoryDetailAddressTextEdit, "repositoryDetailAddressTextEdit");
            this.repositoryDetailAddressTextEdit.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("repositoryDetailAddressTextEdit.Mask.AutoComplete")));
            this.repositoryDetailAddressTextEdit.Mask.BeepOnError = ((bool)(resources.GetObject("repositoryDetailAddressTextEdit.Mask.BeepOnError")));
            this.repositoryDetailAddressTextEdit.Mask.EditMask = resources.GetString("repositoryDetailAddressTextEdit.Mask.EditMask");
            this.repositoryDetailAddressTextEdit.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("repositoryDetailAddressTextEdit.Mask.MaskType")));
            this.repositoryDetailAddressTextEdit.Name = "repositoryDetailAddressTextEdit";
            this.repositoryDetailAddressTextEdit.ValidateOnEnterKey = true;
            this.repositoryDetailAddressTextEdit.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.repositoryDetailAddressTextEdit_EditValueChanging);
            // 
            // colISDetailLicenseIDText
            // 
            resources.ApplyResources(this.colISDetailLicenseIDText, "colISDetailLicenseIDText");
            this.colISDetailLicenseIDText.FieldName = "LicenseIDText";
            this.colISDetailLicenseIDText.Name = "colISDetailLicenseIDText";
            this.colISDetailLicenseIDText.OptionsColumn.AllowEdit = false;
            // 
            // colISDetailProductIDText
            // 
            resources.ApplyResources(this.colISDetailProductIDText, "colISDetailProductIDText");
            this.colISDetailProductIDText.FieldName = "ProductIDText";
            this.colISDetailProductIDText.Name = "colISDetailProductIDText";
            this.colISDetailProductIDText.OptionsColumn.AllowEdit = false;
            // 
            // colISDetailLicenseCode
            // 
            resources.ApplyResources(this.colISDetailLicenseCode, "colISDetailLicenseCode");
            this.colISDetailLicenseCode.FieldName = "LicenseCode";
            this.colISDetailLicenseCode.Name = "colISDetailLicenseCode";
            this.colISDetailLicenseCode.OptionsColumn.AllowEdit = false;
            // 
            // colISDetailGeneration
            // 
            resources.ApplyResources(this.colISDetailGeneration, "colISDetailGeneration");
            this.colISDetailGeneration.FieldName = "Generation";
            this.colISDetailGeneration.Name = "colISDetailGeneration";
            this.colISDetailGeneration.OptionsColumn.AllowEdit = false;
            // 
            // colISDetailActiveStateText
            // 
            resources.ApplyResources(this.colISDetailActiveStateText, "colISDetailActiveStateText");
            this.colISDetailActiveStateText.FieldName = "ActiveStateText";
            this.colISDetailActiveStateText.Name = "colISDetailActiveStateText";
            this.colISDetailActiveStateText.OptionsColumn.AllowEdit = false;
            // 
            // colISDetailError
            // 
            resources.ApplyResources(this.colISDetailError, "colISDetailError");
            this.colISDetailError.FieldName = "Error";
            this.colISDetailError.Name = "colISDetailError";
            // 
            // colISDetailActiveState
            // 
            resources.ApplyResources(this.colISDetailActiveState, "colISDetailActiveState");
            this.colISDetailActiveState.FieldName = "ActiveState";
            this.colISDetailActiveState.Name = "colISDetailActiveState";
            // 
            // gridViewISList
            // 
            this.gridViewISList.ActiveFilterEnabled = false;
            this.gridViewISList.Appearance.Row.BackColor = ((System.Drawing.Color)(resources.GetObject("gridViewISList.Appearance.Row.BackColor")));
            this.gridViewISList.Appearance.Row.Options.UseBackColor = true;
            this.gridViewISList.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colISListISNr,
            this.colISListName,
            this.colISListSerial,
            this.colISListStatus,
            this.colISListSerialRaw,
            this.colListTypeAndSerial,
            this.colLicenseAssignmentMode});
            this.gridViewISList.GridControl = this.gridISDetail;
            this.gridViewISList.Name = "gridViewISList";
            this.gridViewISList.OptionsBehavior.AutoExpandAllGroups = true;
            this.gridViewISList.OptionsCustomization.AllowColumnMoving = false;
            this.gridViewISList.OptionsCustomization.AllowFilter = false;
            this.gridViewISList.OptionsCustomization.AllowGroup = false;
            this.gridViewISList.OptionsDetail.AllowZoomDetail = false;
            this.gridViewISList.OptionsDetail.ShowDetailTabs = false;
            this.gridViewISList.OptionsSelection.MultiSelect = true;
            this.gridViewISList.OptionsView.ShowChildrenInGroupPanel = true;
            this.gridViewISList.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.gridViewISList.OptionsView.ShowGroupPanel = false;
            this.gridViewISList.MasterRowExpanded += new DevExpress.XtraGrid.Views.Grid.CustomMasterRowEventHandler(this.gridViewISList_MasterRowExpanded);
            this.gridViewISList.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.gridViewISList_ShowingEditor);
            this.gridViewISList.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.gridViewISList_CellValueChanged);
            // 
            // colISListISNr
            // 
            resources.ApplyResources(this.colISListISNr, "colISListISNr");
            this.colISListISNr.FieldName = "ISNr";
            this.colISListISNr.Name = "colISListISNr";
            this.colISListISNr.OptionsColumn.AllowEdit = false;
            // 
            // colISListName
            // 
            resources.ApplyResources(this.colISListName, "colISListName");
            this.colISListName.FieldName = "Name";
            this.colISListName.Name = "colISListName";
            this.colISListName.OptionsColumn.AllowEdit = false;
            // 
            // colISListSerial
            // 
            resources.ApplyResources(this.colISListSerial, "colISListSerial");
            this.colISListSerial.FieldName = "SerialText";
            this.colISListSerial.Name = "colISListSerial";
            this.colISListSerial.OptionsColumn.AllowEdit = false;
            // 
            // colISListStatus
            // 
            resources.ApplyResources(this.colISListStatus, "colISListStatus");
            this.colISListStatus.FieldName = "StatusText";
            this.colISListStatus.Name = "colISListStatus";
            this.colISListStatus.OptionsColumn.AllowEdit = false;
            // 
            // colISListSerialRaw
            // 
            resources.ApplyResources(this.colISListSerialRaw, "colISListSerialRaw");
            this.colISListSerialRaw.FieldName = "SerialNr";
            this.colISListSerialRaw.Name = "colISListSerialRaw";
            // 
            // colListTypeAndSerial
            // 
            resources.ApplyResources(this.colListTypeAndSerial, "colListTypeAndSerial");
            this.colListTypeAndSerial.FieldName = "TypeAndSerialText";
            this.colListTypeAndSerial.Name = "colListTypeAndSerial";
            // 
            // colLicenseAssignmentMode
            // 
            this.colLicenseAssignmentMode.AppearanceCell.Options.UseTextOptions = true;
            this.colLicenseAssignmentMode.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            resources.ApplyResources(this.colLicenseAssignmentMode, "colLicenseAssignmentMode");
            this.colLicenseAssignmentMode.ColumnEdit = this.colLicenseAssignmentModeComboBox;
            this.colLicenseAssignmentMode.FieldName = "LicenseAssignmentMode";
            this.colLicenseAssignmentMode.Name = "colLicenseAssignmentMode";
            // 
            // colLicenseAssignmentModeComboBox
            // 
            this.colLicenseAssignmentModeComboBox.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("colLicenseAssignmentModeComboBox.Appearance.BackColor")));
            this.colLicenseAssignmentModeComboBox.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this.colLicenseAssignmentModeComboBox, "colLicenseAssignmentModeComboBox");
            this.colLicenseAssignmentModeComboBox.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("colLicenseAssignmentModeComboBox.Buttons"))))});
            this.colLicenseAssignmentModeComboBox.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            this.colLicenseAssignmentModeComboBox.EditFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            this.colLicenseAssignmentModeComboBox.Name = "colLicenseAssignmentModeComboBox";
            // 
            // barManager
            // 
            this.barManager.Controller = this.barAndDockingController;
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.DockManager = this.dockManager;
            this.barManager.Form = this;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barSubItem1,
            this.barStaticItem1,
            this.barbtnISDetailActivate,
            this.barbtnISDetailDeactivate,
            this.barStaticItem2,
            this.barbtnISDetailDetach,
            this.barbtnISDetailEnterCode,
            this.barbtnISDetailCancel,
            this.barbtnISDetailRemoveCode,
            this.barCheckItem1,
            this.barbtnISDetailRemoveCodes,
            this.barbtnISDetailShowDeactCode});
            this.barManager.MaxItemId = 13;
            // 
            // barAndDockingController
            // 
            this.barAndDockingController.PropertiesBar.AllowLinkLighting = false;
            this.barAndDockingController.PropertiesBar.DefaultGlyphSize = new System.Drawing.Size(16, 16);
            this.barAndDockingController.PropertiesBar.DefaultLargeGlyphSize = new System.Drawing.Size(32, 32);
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
            // dockManager
            // 
            this.dockManager.Controller = this.barAndDockingController;
            this.dockManager.Form = this;
            this.dockManager.MenuManager = this.barManager;
            this.dockManager.TopZIndexControls.AddRange(new string[] {
            "DevExpress.XtraBars.BarDockControl",
            "System.Windows.Forms.StatusBar",
            "DevExpress.XtraBars.Ribbon.RibbonStatusBar",
            "DevExpress.XtraBars.Ribbon.RibbonControl"});
            this.dockManager.StartDocking += new DevExpress.XtraBars.Docking.DockPanelCancelEventHandler(this.dockManager_StartDocking);
            // 
            // barSubItem1
            // 
            resources.ApplyResources(this.barSubItem1, "barSubItem1");
            this.barSubItem1.Id = 0;
            this.barSubItem1.Name = "barSubItem1";
            // 
            // barStaticItem1
            // 
            resources.ApplyResources(this.barStaticItem1, "barStaticItem1");
            this.barStaticItem1.Id = 1;
            this.barStaticItem1.Name = "barStaticItem1";
            this.barStaticItem1.TextAlignment = System.Drawing.StringAlignment.Near;
            // 
            // barbtnISDetailActivate
            // 
            resources.ApplyResources(this.barbtnISDetailActivate, "barbtnISDetailActivate");
            this.barbtnISDetailActivate.Id = 2;
            this.barbtnISDetailActivate.Name = "barbtnISDetailActivate";
            this.barbtnISDetailActivate.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barbtnISDetailActivate_ItemClick);
            // 
            // barbtnISDetailDeactivate
            // 
            resources.ApplyResources(this.barbtnISDetailDeactivate, "barbtnISDetailDeactivate");
            this.barbtnISDetailDeactivate.Id = 3;
            this.barbtnISDetailDeactivate.Name = "barbtnISDetailDeactivate";
            this.barbtnISDetailDeactivate.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barbtnISDetailDeactivate_ItemClick);
            // 
            // barStaticItem2
            // 
            resources.ApplyResources(this.barStaticItem2, "barStaticItem2");
            this.barStaticItem2.Id = 4;
            this.barStaticItem2.Name = "barStaticItem2";
            this.barStaticItem2.TextAlignment = System.Drawing.StringAlignment.Near;
            // 
            // barbtnISDetailDetach
            // 
            resources.ApplyResources(this.barbtnISDetailDetach, "barbtnISDetailDetach");
            this.barbtnISDetailDetach.Id = 5;
            this.barbtnISDetailDetach.Name = "barbtnISDetailDetach";
            this.barbtnISDetailDetach.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barbtnISDetailDetach_ItemClick);
            // 
            // barbtnISDetailEnterCode
            // 
            resources.ApplyResources(this.barbtnISDetailEnterCode, "barbtnISDetailEnterCode");
            this.barbtnISDetailEnterCode.Id = 6;
            this.barbtnISDetailEnterCode.Name = "barbtnISDetailEnterCode";
            this.barbtnISDetailEnterCode.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barbtnISDetailEnterCode_ItemClick);
            // 
            // barbtnISDetailCancel
            // 
            resources.ApplyResources(this.barbtnISDetailCancel, "barbtnISDetailCancel");
            this.barbtnISDetailCancel.Id = 7;
            this.barbtnISDetailCancel.Name = "barbtnISDetailCancel";
            this.barbtnISDetailCancel.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barbtnISDetailCancel_ItemClick);
            // 
            // barbtnISDetailRemoveCode
            // 
            resources.ApplyResources(this.barbtnISDetailRemoveCode, "barbtnISDetailRemoveCode");
            this.barbtnISDetailRemoveCode.Id = 8;
            this.barbtnISDetailRemoveCode.Name = "barbtnISDetailRemoveCode";
            // 
            // barCheckItem1
            // 
            resources.ApplyResources(this.barCheckItem1, "barCheckItem1");
            this.barCheckItem1.Id = 9;
            this.barCheckItem1.Name = "barCheckItem1";
            // 
            // barbtnISDetailRemoveCodes
            // 
            resources.ApplyResources(this.barbtnISDetailRemoveCodes, "barbtnISDetailRemoveCodes");
            this.barbtnISDetailRemoveCodes.Id = 10;
            this.barbtnISDetailRemoveCodes.Name = "barbtnISDetailRemoveCodes";
            this.barbtnISDetailRemoveCodes.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barbtnISDetailRemoveCodes_ItemClick);
            // 
            // barbtnISDetailShowDeactCode
            // 
            resources.ApplyResources(this.barbtnISDetailShowDeactCode, "barbtnISDetailShowDeactCode");
            this.barbtnISDetailShowDeactCode.Id = 12;
            this.barbtnISDetailShowDeactCode.Name = "barbtnISDetailShowDeactCode";
            this.barbtnISDetailShowDeactCode.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barbtnISDetailShowDeactCode_ItemClick);
            // 
            // btnCreateTempLic
            // 
            resources.ApplyResources(this.btnCreateTempLic, "btnCreateTempLic");
            this.btnCreateTempLic.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnCreateTempLic.Appearance.Font")));
            this.btnCreateTempLic.Appearance.Options.UseFont = true;
            this.btnCreateTempLic.Name = "btnCreateTempLic";
            this.btnCreateTempLic.Click += new System.EventHandler(this.btnCreateTempLic_Click);
            // 
            // btnLicEnter
            // 
            resources.ApplyResources(this.btnLicEnter, "btnLicEnter");
            this.btnLicEnter.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnLicEnter.Appearance.Font")));
            this.btnLicEnter.Appearance.Options.UseFont = true;
            this.btnLicEnter.Name = "btnLicEnter";
            this.btnLicEnter.Click += new System.EventHandler(this.btnLicEnter_Click);
            // 
            // gridLicenses
            // 
            this.gridLicenses.AllowDrop = true;
            resources.ApplyResources(this.gridLicenses, "gridLicenses");
            this.gridLicenses.Cursor = System.Windows.Forms.Cursors.Default;
            this.gridLicenses.DataSource = this.dataSetLicenseAdmin;
            this.gridLicenses.MainView = this.gridViewLicences;
            this.gridLicenses.Name = "gridLicenses";
            this.gridLicenses.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewLicences});
            this.gridLicenses.DragDrop += new System.Windows.Forms.DragEventHandler(this.gridLicenses_DragDrop);
            this.gridLicenses.DragOver += new System.Windows.Forms.DragEventHandler(this.gridLicenses_DragOver);
            this.gridLicenses.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridLicenses_KeyDown);
            // 
            // gridViewLicences
            // 
            this.gridViewLicences.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colProductIDText,
            this.colLicenseIDText,
            this.colLicenseCode,
            this.colGeneration});
            this.gridViewLicences.GridControl = this.gridLicenses;
            this.gridViewLicences.Name = "gridViewLicences";
            this.gridViewLicences.OptionsBehavior.Editable = false;
            this.gridViewLicences.OptionsCustomization.AllowColumnMoving = false;
            this.gridViewLicences.OptionsCustomization.AllowFilter = false;
            this.gridViewLicences.OptionsCustomization.AllowGroup = false;
            this.gridViewLicences.OptionsSelection.MultiSelect = true;
            this.gridViewLicences.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.gridViewLicences.OptionsView.ShowGroupPanel = false;
            resources.ApplyResources(this.gridViewLicences, "gridViewLicences");
            this.gridViewLicences.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gridViewLicences_MouseDown);
            this.gridViewLicences.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gridViewLicences_MouseMove);
            // 
            // colProductIDText
            // 
            resources.ApplyResources(this.colProductIDText, "colProductIDText");
            this.colProductIDText.FieldName = "ProductIDText";
            this.colProductIDText.Name = "colProductIDText";
            // 
            // colLicenseIDText
            // 
            resources.ApplyResources(this.colLicenseIDText, "colLicenseIDText");
            this.colLicenseIDText.FieldName = "LicenseIDText";
            this.colLicenseIDText.Name = "colLicenseIDText";
            this.colLicenseIDText.OptionsColumn.AllowEdit = false;
            // 
            // colLicenseCode
            // 
            resources.ApplyResources(this.colLicenseCode, "colLicenseCode");
            this.colLicenseCode.FieldName = "LicenseCode";
            this.colLicenseCode.Name = "colLicenseCode";
            this.colLicenseCode.OptionsColumn.AllowEdit = false;
            // 
            // colGeneration
            // 
            resources.ApplyResources(this.colGeneration, "colGeneration");
            this.colGeneration.FieldName = "Generation";
            this.colGeneration.Name = "colGeneration";
            this.colGeneration.OptionsColumn.AllowEdit = false;
            // 
            // btnGetData
            // 
            this.btnGetData.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnGetData.Appearance.Font")));
            this.btnGetData.Appearance.Options.UseFont = true;
            resources.ApplyResources(this.btnGetData, "btnGetData");
            this.btnGetData.Name = "btnGetData";
            this.btnGetData.Click += new System.EventHandler(this.btnGetData_Click);
            // 
            // btnErrorInfo
            // 
            resources.ApplyResources(this.btnErrorInfo, "btnErrorInfo");
            this.btnErrorInfo.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnErrorInfo.Appearance.Font")));
            this.btnErrorInfo.Appearance.Options.UseFont = true;
            this.btnErrorInfo.Name = "btnErrorInfo";
            this.btnErrorInfo.Click += new System.EventHandler(this.btnErrorInfo_Click);
            // 
            // progressFull
            // 
            resources.ApplyResources(this.progressFull, "progressFull");
            this.progressFull.Name = "progressFull";
            this.progressFull.Properties.ShowTitle = true;
            // 
            // grpNetwork
            // 
            resources.ApplyResources(this.grpNetwork, "grpNetwork");
            this.grpNetwork.AppearanceCaption.Font = ((System.Drawing.Font)(resources.GetObject("grpNetwork.AppearanceCaption.Font")));
            this.grpNetwork.AppearanceCaption.Options.UseFont = true;
            this.grpNetwork.Controls.Add(this.labelLicenseServerConnectionTest);
            this.grpNetwork.Controls.Add(this.btnTestLicenseServerConnectivity);
            this.grpNetwork.Controls.Add(this.btnSyncInfo);
            this.grpNetwork.Controls.Add(this.chkInactiveFilter);
            this.grpNetwork.Controls.Add(this.btnErrorInfo);
            this.grpNetwork.Controls.Add(this.btnGetData);
            this.grpNetwork.Controls.Add(this.btnSyncBoth);
            this.grpNetwork.Name = "grpNetwork";
            // 
            // labelLicenseServerConnectionTest
            // 
            resources.ApplyResources(this.labelLicenseServerConnectionTest, "labelLicenseServerConnectionTest");
            this.labelLicenseServerConnectionTest.Name = "labelLicenseServerConnectionTest";
            // 
            // btnTestLicenseServerConnectivity
            // 
            resources.ApplyResources(this.btnTestLicenseServerConnectivity, "btnTestLicenseServerConnectivity");
            this.btnTestLicenseServerConnectivity.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnTestLicenseServerConnectivity.Appearance.Font")));
            this.btnTestLicenseServerConnectivity.Appearance.Options.UseFont = true;
            this.btnTestLicenseServerConnectivity.Appearance.Options.UseTextOptions = true;
            this.btnTestLicenseServerConnectivity.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.btnTestLicenseServerConnectivity.ImageList = this.imageCollection;
            this.btnTestLicenseServerConnectivity.ImageLocation = DevExpress.XtraEditors.ImageLocation.TopCenter;
            this.btnTestLicenseServerConnectivity.Name = "btnTestLicenseServerConnectivity";
            this.btnTestLicenseServerConnectivity.Click += new System.EventHandler(this.btnTestLicenseServerConnectivity_Click);
            // 
            // imageCollection
            // 
            this.imageCollection.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection.ImageStream")));
            this.imageCollection.Images.SetKeyName(0, "Okay 01.png");
            this.imageCollection.Images.SetKeyName(1, "Delete-01_red_16x16.png");
            // 
            // btnSyncInfo
            // 
            resources.ApplyResources(this.btnSyncInfo, "btnSyncInfo");
            this.btnSyncInfo.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnSyncInfo.Appearance.Font")));
            this.btnSyncInfo.Appearance.Options.UseFont = true;
            this.btnSyncInfo.Name = "btnSyncInfo";
            this.btnSyncInfo.Click += new System.EventHandler(this.btnSyncInfo_Click);
            // 
            // chkInactiveFilter
            // 
            resources.ApplyResources(this.chkInactiveFilter, "chkInactiveFilter");
            this.chkInactiveFilter.Name = "chkInactiveFilter";
            this.chkInactiveFilter.Properties.AutoWidth = true;
            this.chkInactiveFilter.Properties.Caption = resources.GetString("chkInactiveFilter.Properties.Caption");
            this.chkInactiveFilter.CheckedChanged += new System.EventHandler(this.chkInactiveFilter_CheckedChanged);
            // 
            // btnSyncBoth
            // 
            resources.ApplyResources(this.btnSyncBoth, "btnSyncBoth");
            this.btnSyncBoth.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnSyncBoth.Appearance.Font")));
            this.btnSyncBoth.Appearance.Options.UseFont = true;
            this.btnSyncBoth.Name = "btnSyncBoth";
            this.btnSyncBoth.Click += new System.EventHandler(this.btnSyncBoth_Click);
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnClose.Appearance.Font")));
            this.btnClose.Appearance.Options.UseFont = true;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Name = "btnClose";
            // 
            // popupMenuISDetail
            // 
            this.popupMenuISDetail.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barbtnISDetailActivate, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barbtnISDetailDeactivate),
            new DevExpress.XtraBars.LinkPersistInfo(this.barbtnISDetailCancel),
            new DevExpress.XtraBars.LinkPersistInfo(this.barbtnISDetailEnterCode, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barbtnISDetailRemoveCodes),
            new DevExpress.XtraBars.LinkPersistInfo(this.barbtnISDetailShowDeactCode, true)});
            this.popupMenuISDetail.Manager = this.barManager;
            this.popupMenuISDetail.Name = "popupMenuISDetail";
            // 
            // panelControl
            // 
            resources.ApplyResources(this.panelControl, "panelControl");
            this.panelControl.Controls.Add(this.grpNetwork);
            this.panelControl.Controls.Add(this.panelProgressFull);
            this.panelControl.Controls.Add(this.hintPanel);
            this.panelControl.Controls.Add(this.splitContainerControl1);
            this.panelControl.Name = "panelControl";
            // 
            // panelProgressFull
            // 
            this.panelProgressFull.BackColor = System.Drawing.Color.Transparent;
            this.panelProgressFull.Controls.Add(this.progressMarquee);
            this.panelProgressFull.Controls.Add(this.progressFull);
            this.panelProgressFull.Controls.Add(this.btnClose);
            resources.ApplyResources(this.panelProgressFull, "panelProgressFull");
            this.panelProgressFull.Name = "panelProgressFull";
            // 
            // progressMarquee
            // 
            resources.ApplyResources(this.progressMarquee, "progressMarquee");
            this.progressMarquee.MenuManager = this.barManager;
            this.progressMarquee.Name = "progressMarquee";
            this.progressMarquee.Properties.ShowTitle = true;
            // 
            // hintPanel
            // 
            resources.ApplyResources(this.hintPanel, "hintPanel");
            this.hintPanel.ArrowImage = ((System.Drawing.Image)(resources.GetObject("hintPanel.ArrowImage")));
            this.hintPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
            this.hintPanel.ForeColor = System.Drawing.Color.Black;
            this.hintPanel.Name = "hintPanel";
            this.hintPanel.TabStop = false;
            // 
            // panelControl2
            // 
            resources.ApplyResources(this.panelControl2, "panelControl2");
            this.panelControl2.Controls.Add(this.btnLicEnter);
            this.panelControl2.Controls.Add(this.btnCreateTempLic);
            this.panelControl2.Name = "panelControl2";
            // 
            // panelControl3
            // 
            resources.ApplyResources(this.panelControl3, "panelControl3");
            this.panelControl3.Controls.Add(this.gridLicenses);
            this.panelControl3.Name = "panelControl3";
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
            // XtraFormLicenseAdmin
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.Controls.Add(this.lblCaption);
            this.Controls.Add(this.panelControl3);
            this.Controls.Add(this.panelControl2);
            this.Controls.Add(this.panelControl);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.KeyPreview = true;
            this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MinimizeBox = false;
            this.Name = "XtraFormLicenseAdmin";
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.XtraFormLicenseAdmin_FormClosing);
            this.Load += new System.EventHandler(this.XtraFormLicenseAdmin_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.XtraFormLicenseAdmin_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).EndInit();
            this.splitContainerControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeISList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridISDetail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetLicenseAdmin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewISCards)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewISDetail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryDetailAddressTextEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewISList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.colLicenseAssignmentModeComboBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dockManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridLicenses)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewLicences)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressFull.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grpNetwork)).EndInit();
            this.grpNetwork.ResumeLayout(false);
            this.grpNetwork.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkInactiveFilter.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuISDetail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl)).EndInit();
            this.panelControl.ResumeLayout(false);
            this.panelProgressFull.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.progressMarquee.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).EndInit();
            this.panelControl3.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        #endregion


    }
}
