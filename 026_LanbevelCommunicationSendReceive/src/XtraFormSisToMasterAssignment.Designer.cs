using System.ComponentModel;

namespace Lanbevel.Communication.SendReceiveRestartPwd
{
	partial class XtraFormSisToMasterAssignment
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraFormSisToMasterAssignment));
            this.gridControlSisInstances = new DevExpress.XtraGrid.GridControl();
            this.freeInstancesBindingSource = new System.Windows.Forms.BindingSource();
            this.dataSetSisAssignment = new Lanbevel.Communication.SendReceiveRestartPwd.DataSetSisAssignment();
            this.gridViewSisInstances = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colImage = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemImageComboBox = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.imageCollection1 = new DevExpress.Utils.ImageCollection();
            this.colISNr = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colSerialNr = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colISName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.treeListSisMasters = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumnSisMasters = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.assignedInstancesBindingSource = new System.Windows.Forms.BindingSource();
            this.bttnAddAssignment = new DevExpress.XtraEditors.SimpleButton();
            this.bttnExecute = new DevExpress.XtraEditors.SimpleButton();
            this.bttnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.lblSisInstances = new DevExpress.XtraEditors.LabelControl();
            this.lblSisMasters = new DevExpress.XtraEditors.LabelControl();
            this.lookAndFeel = new DevExpress.LookAndFeel.DefaultLookAndFeel();
            this.toolTipController = new DevExpress.Utils.ToolTipController();
            this.marqueeProgress = new DevExpress.XtraEditors.MarqueeProgressBarControl();
            this.barManagerPopupMenu = new DevExpress.XtraBars.BarManager();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barStaticItemRemoveInstance = new DevExpress.XtraBars.BarStaticItem();
            this.popupMenuRemoveInstance = new DevExpress.XtraBars.PopupMenu();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlSisInstances)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.freeInstancesBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetSisAssignment)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewSisInstances)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeListSisMasters)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.assignedInstancesBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.marqueeProgress.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManagerPopupMenu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuRemoveInstance)).BeginInit();
            this.SuspendLayout();
            // 
            // gridControlSisInstances
            // 
            this.gridControlSisInstances.AllowDrop = true;
            resources.ApplyResources(this.gridControlSisInstances, "gridControlSisInstances");
            this.gridControlSisInstances.DataSource = this.freeInstancesBindingSource;
            this.gridControlSisInstances.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.gridControlSisInstances.LookAndFeel.UseDefaultLookAndFeel = false;
            this.gridControlSisInstances.MainView = this.gridViewSisInstances;
            this.gridControlSisInstances.Name = "gridControlSisInstances";
            this.gridControlSisInstances.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemImageComboBox});
            this.gridControlSisInstances.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewSisInstances});
            this.gridControlSisInstances.DragOver += new System.Windows.Forms.DragEventHandler(this.gridControlSisInstances_DragOver);
            this.gridControlSisInstances.DoubleClick += new System.EventHandler(this.gridControlSisInstances_DoubleClick);
            // 
            // freeInstancesBindingSource
            // 
            this.freeInstancesBindingSource.DataMember = "FreeInstances";
            this.freeInstancesBindingSource.DataSource = this.dataSetSisAssignment;
            // 
            // dataSetSisAssignment
            // 
            this.dataSetSisAssignment.DataSetName = "DataSetSisAssignment";
            this.dataSetSisAssignment.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // gridViewSisInstances
            // 
            this.gridViewSisInstances.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colImage,
            this.colISNr,
            this.colSerialNr,
            this.colISName});
            this.gridViewSisInstances.GridControl = this.gridControlSisInstances;
            this.gridViewSisInstances.Images = this.imageCollection1;
            this.gridViewSisInstances.Name = "gridViewSisInstances";
            this.gridViewSisInstances.OptionsBehavior.Editable = false;
            this.gridViewSisInstances.OptionsCustomization.AllowColumnMoving = false;
            this.gridViewSisInstances.OptionsCustomization.AllowFilter = false;
            this.gridViewSisInstances.OptionsCustomization.AllowGroup = false;
            this.gridViewSisInstances.OptionsDetail.EnableMasterViewMode = false;
            this.gridViewSisInstances.OptionsDetail.ShowDetailTabs = false;
            this.gridViewSisInstances.OptionsMenu.EnableColumnMenu = false;
            this.gridViewSisInstances.OptionsMenu.EnableFooterMenu = false;
            this.gridViewSisInstances.OptionsMenu.EnableGroupPanelMenu = false;
            this.gridViewSisInstances.OptionsSelection.MultiSelect = true;
            this.gridViewSisInstances.OptionsView.ShowGroupPanel = false;
            this.gridViewSisInstances.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.gridViewSisInstances_SelectionChanged);
            this.gridViewSisInstances.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gridViewSisInstances_MouseDown);
            this.gridViewSisInstances.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gridViewSisInstances_MouseMove);
            // 
            // colImage
            // 
            resources.ApplyResources(this.colImage, "colImage");
            this.colImage.ColumnEdit = this.repositoryItemImageComboBox;
            this.colImage.FieldName = "ImageIndex";
            this.colImage.Name = "colImage";
            // 
            // repositoryItemImageComboBox
            // 
            resources.ApplyResources(this.repositoryItemImageComboBox, "repositoryItemImageComboBox");
            this.repositoryItemImageComboBox.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemImageComboBox.Buttons"))))});
            this.repositoryItemImageComboBox.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("repositoryItemImageComboBox.Items"), resources.GetObject("repositoryItemImageComboBox.Items1"), ((int)(resources.GetObject("repositoryItemImageComboBox.Items2")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("repositoryItemImageComboBox.Items3"), resources.GetObject("repositoryItemImageComboBox.Items4"), ((int)(resources.GetObject("repositoryItemImageComboBox.Items5")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("repositoryItemImageComboBox.Items6"), resources.GetObject("repositoryItemImageComboBox.Items7"), ((int)(resources.GetObject("repositoryItemImageComboBox.Items8")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("repositoryItemImageComboBox.Items9"), resources.GetObject("repositoryItemImageComboBox.Items10"), ((int)(resources.GetObject("repositoryItemImageComboBox.Items11")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("repositoryItemImageComboBox.Items12"), resources.GetObject("repositoryItemImageComboBox.Items13"), ((int)(resources.GetObject("repositoryItemImageComboBox.Items14")))),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem(resources.GetString("repositoryItemImageComboBox.Items15"), resources.GetObject("repositoryItemImageComboBox.Items16"), ((int)(resources.GetObject("repositoryItemImageComboBox.Items17"))))});
            this.repositoryItemImageComboBox.Name = "repositoryItemImageComboBox";
            this.repositoryItemImageComboBox.SmallImages = this.imageCollection1;
            // 
            // imageCollection1
            // 
            this.imageCollection1.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection1.ImageStream")));
            this.imageCollection1.Images.SetKeyName(0, "arrow_left.png");
            this.imageCollection1.Images.SetKeyName(1, "arrow_right.png");
            this.imageCollection1.Images.SetKeyName(2, "server_key.png");
            this.imageCollection1.Images.SetKeyName(3, "server_go.png");
            this.imageCollection1.Images.SetKeyName(4, "server_add.png");
            this.imageCollection1.Images.SetKeyName(5, "server_delete.png");
            this.imageCollection1.Images.SetKeyName(6, "server.png");
            this.imageCollection1.Images.SetKeyName(7, "server_error.png");
            // 
            // colISNr
            // 
            resources.ApplyResources(this.colISNr, "colISNr");
            this.colISNr.FieldName = "ISNr";
            this.colISNr.Name = "colISNr";
            // 
            // colSerialNr
            // 
            this.colSerialNr.FieldName = "SerialNr";
            this.colSerialNr.Name = "colSerialNr";
            resources.ApplyResources(this.colSerialNr, "colSerialNr");
            // 
            // colISName
            // 
            resources.ApplyResources(this.colISName, "colISName");
            this.colISName.FieldName = "ISName";
            this.colISName.Name = "colISName";
            // 
            // treeListSisMasters
            // 
            resources.ApplyResources(this.treeListSisMasters, "treeListSisMasters");
            this.treeListSisMasters.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumnSisMasters});
            this.treeListSisMasters.DataSource = this.assignedInstancesBindingSource;
            this.treeListSisMasters.KeyFieldName = "Id";
            this.treeListSisMasters.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.treeListSisMasters.LookAndFeel.UseDefaultLookAndFeel = false;
            this.treeListSisMasters.Name = "treeListSisMasters";
            this.treeListSisMasters.OptionsMenu.EnableColumnMenu = false;
            this.treeListSisMasters.OptionsMenu.EnableFooterMenu = false;
            this.treeListSisMasters.ParentFieldName = "ParentId";
            this.treeListSisMasters.SelectImageList = this.imageCollection1;
            this.treeListSisMasters.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeListSisMasters_DragDrop);
            this.treeListSisMasters.DragOver += new System.Windows.Forms.DragEventHandler(this.treeListSisMasters_DragOver);
            this.treeListSisMasters.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeListSisMasters_MouseDown);
            this.treeListSisMasters.MouseMove += new System.Windows.Forms.MouseEventHandler(this.treeListSisMasters_MouseMove);
            this.treeListSisMasters.MouseUp += new System.Windows.Forms.MouseEventHandler(this.treeListSisMasters_MouseUp);
            // 
            // treeListColumnSisMasters
            // 
            resources.ApplyResources(this.treeListColumnSisMasters, "treeListColumnSisMasters");
            this.treeListColumnSisMasters.FieldName = "ISName";
            this.treeListColumnSisMasters.Name = "treeListColumnSisMasters";
            this.treeListColumnSisMasters.OptionsColumn.AllowEdit = false;
            this.treeListColumnSisMasters.OptionsColumn.AllowMove = false;
            this.treeListColumnSisMasters.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumnSisMasters.OptionsColumn.AllowSize = false;
            this.treeListColumnSisMasters.OptionsColumn.AllowSort = false;
            this.treeListColumnSisMasters.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // assignedInstancesBindingSource
            // 
            this.assignedInstancesBindingSource.DataMember = "AssignedInstances";
            this.assignedInstancesBindingSource.DataSource = this.dataSetSisAssignment;
            // 
            // bttnAddAssignment
            // 
            resources.ApplyResources(this.bttnAddAssignment, "bttnAddAssignment");
            this.bttnAddAssignment.ImageIndex = 1;
            this.bttnAddAssignment.ImageList = this.imageCollection1;
            this.bttnAddAssignment.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.bttnAddAssignment.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.bttnAddAssignment.LookAndFeel.UseDefaultLookAndFeel = false;
            this.bttnAddAssignment.Name = "bttnAddAssignment";
            this.bttnAddAssignment.Click += new System.EventHandler(this.bttnAddAssignment_Click);
            // 
            // bttnExecute
            // 
            resources.ApplyResources(this.bttnExecute, "bttnExecute");
            this.bttnExecute.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.bttnExecute.LookAndFeel.UseDefaultLookAndFeel = false;
            this.bttnExecute.Name = "bttnExecute";
            this.bttnExecute.Click += new System.EventHandler(this.bttnExecuteClick);
            // 
            // bttnCancel
            // 
            resources.ApplyResources(this.bttnCancel, "bttnCancel");
            this.bttnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bttnCancel.Name = "bttnCancel";
            // 
            // lblSisInstances
            // 
            resources.ApplyResources(this.lblSisInstances, "lblSisInstances");
            this.lblSisInstances.Name = "lblSisInstances";
            // 
            // lblSisMasters
            // 
            resources.ApplyResources(this.lblSisMasters, "lblSisMasters");
            this.lblSisMasters.Name = "lblSisMasters";
            // 
            // lookAndFeel
            // 
            this.lookAndFeel.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            // 
            // toolTipController
            // 
            this.toolTipController.AutoPopDelay = 2000;
            this.toolTipController.CloseOnClick = DevExpress.Utils.DefaultBoolean.True;
            this.toolTipController.IconSize = DevExpress.Utils.ToolTipIconSize.Large;
            this.toolTipController.ShowBeak = true;
            this.toolTipController.ToolTipLocation = DevExpress.Utils.ToolTipLocation.TopCenter;
            // 
            // marqueeProgress
            // 
            resources.ApplyResources(this.marqueeProgress, "marqueeProgress");
            this.marqueeProgress.Name = "marqueeProgress";
            this.marqueeProgress.Properties.ShowTitle = true;
            this.marqueeProgress.Properties.Stopped = true;
            // 
            // barManagerPopupMenu
            // 
            this.barManagerPopupMenu.DockControls.Add(this.barDockControlTop);
            this.barManagerPopupMenu.DockControls.Add(this.barDockControlBottom);
            this.barManagerPopupMenu.DockControls.Add(this.barDockControlLeft);
            this.barManagerPopupMenu.DockControls.Add(this.barDockControlRight);
            this.barManagerPopupMenu.Form = this;
            this.barManagerPopupMenu.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barStaticItemRemoveInstance});
            this.barManagerPopupMenu.MaxItemId = 1;
            // 
            // barDockControlTop
            // 
            resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
            this.barDockControlTop.CausesValidation = false;
            // 
            // barDockControlBottom
            // 
            resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
            this.barDockControlBottom.CausesValidation = false;
            // 
            // barDockControlLeft
            // 
            resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
            this.barDockControlLeft.CausesValidation = false;
            // 
            // barDockControlRight
            // 
            resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
            this.barDockControlRight.CausesValidation = false;
            // 
            // barStaticItemRemoveInstance
            // 
            resources.ApplyResources(this.barStaticItemRemoveInstance, "barStaticItemRemoveInstance");
            this.barStaticItemRemoveInstance.Glyph = global::Lanbevel.Communication.SendReceiveRestartPwd.Properties.Resources.Delete_01_red_16x16;
            this.barStaticItemRemoveInstance.Id = 0;
            this.barStaticItemRemoveInstance.Name = "barStaticItemRemoveInstance";
            this.barStaticItemRemoveInstance.TextAlignment = System.Drawing.StringAlignment.Near;
            this.barStaticItemRemoveInstance.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barStaticItemRemoveInstance_ItemClick);
            // 
            // popupMenuRemoveInstance
            // 
            this.popupMenuRemoveInstance.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barStaticItemRemoveInstance, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph)});
            this.popupMenuRemoveInstance.Manager = this.barManagerPopupMenu;
            this.popupMenuRemoveInstance.Name = "popupMenuRemoveInstance";
            this.popupMenuRemoveInstance.BeforePopup += new System.ComponentModel.CancelEventHandler(this.popupMenuRemoveInstance_BeforePopup);
            // 
            // XtraFormSisToMasterAssignment
            // 
            this.AcceptButton = this.bttnExecute;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bttnCancel;
            this.Controls.Add(this.marqueeProgress);
            this.Controls.Add(this.lblSisMasters);
            this.Controls.Add(this.lblSisInstances);
            this.Controls.Add(this.bttnCancel);
            this.Controls.Add(this.bttnExecute);
            this.Controls.Add(this.bttnAddAssignment);
            this.Controls.Add(this.treeListSisMasters);
            this.Controls.Add(this.gridControlSisInstances);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "XtraFormSisToMasterAssignment";
            this.ShowIcon = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.XtraFormSisToMasterAssignment_FormClosing);
            this.Load += new System.EventHandler(this.XtraFormSisToMasterAssignment_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridControlSisInstances)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.freeInstancesBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetSisAssignment)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewSisInstances)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeListSisMasters)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.assignedInstancesBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.marqueeProgress.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManagerPopupMenu)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuRemoveInstance)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

		private DevExpress.XtraGrid.GridControl gridControlSisInstances;
		private DevExpress.XtraGrid.Views.Grid.GridView gridViewSisInstances;
		private DevExpress.XtraTreeList.TreeList treeListSisMasters;
		private DevExpress.XtraEditors.SimpleButton bttnAddAssignment;
		private DevExpress.XtraEditors.SimpleButton bttnExecute;
		private DevExpress.XtraEditors.SimpleButton bttnCancel;
		private DevExpress.XtraEditors.LabelControl lblSisInstances;
		private DevExpress.XtraEditors.LabelControl lblSisMasters;
		private DevExpress.Utils.ImageCollection imageCollection1;
		private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnSisMasters;
		private DataSetSisAssignment dataSetSisAssignment;
		private System.Windows.Forms.BindingSource assignedInstancesBindingSource;
		private System.Windows.Forms.BindingSource freeInstancesBindingSource;
		private DevExpress.XtraGrid.Columns.GridColumn colISNr;
		private DevExpress.XtraGrid.Columns.GridColumn colSerialNr;
		private DevExpress.XtraGrid.Columns.GridColumn colISName;
		private DevExpress.XtraGrid.Columns.GridColumn colImage;
		private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repositoryItemImageComboBox;
		private DevExpress.LookAndFeel.DefaultLookAndFeel lookAndFeel;
		private DevExpress.Utils.ToolTipController toolTipController;
		private DevExpress.XtraEditors.MarqueeProgressBarControl marqueeProgress;
		private DevExpress.XtraBars.BarManager barManagerPopupMenu;
		private DevExpress.XtraBars.BarDockControl barDockControlTop;
		private DevExpress.XtraBars.BarDockControl barDockControlBottom;
		private DevExpress.XtraBars.BarDockControl barDockControlLeft;
		private DevExpress.XtraBars.BarDockControl barDockControlRight;
		private DevExpress.XtraBars.PopupMenu popupMenuRemoveInstance;
		private DevExpress.XtraBars.BarStaticItem barStaticItemRemoveInstance;
	}
}
