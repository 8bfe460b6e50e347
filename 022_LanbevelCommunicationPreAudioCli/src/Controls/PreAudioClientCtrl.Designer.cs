namespace Lanbevel.Communication.PreAudioClient.Controls
{
    partial class PreAudioClientCtrl
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreAudioClientCtrl));
            this.splitContainerControl = new DevExpress.XtraEditors.SplitContainerControl();
            this.mainTreeList = new DevExpress.XtraTreeList.TreeList();
            this.treeListBaseCol = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.panelCenter = new DevExpress.XtraEditors.PanelControl();
            this.playlistGridCtrl = new Lanbevel.Communication.PreAudioClient.Controls.PlaylistGridCtrl();
            this.linklistGridCtrl = new Lanbevel.Communication.PreAudioClient.Controls.LinklistGridCtrl();
            this.libraryGridCtrl = new Lanbevel.Communication.PreAudioClient.Controls.LibraryGridCtrl();
            this.barCmdRemoveLink = new DevExpress.XtraBars.BarButtonItem();
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barCmdNewPlaylist = new DevExpress.XtraBars.BarButtonItem();
            this.barCmdRemovePlaylist = new DevExpress.XtraBars.BarButtonItem();
            this.barCmdImportPlaylist = new DevExpress.XtraBars.BarButtonItem();
            this.barCmdExportPlaylist = new DevExpress.XtraBars.BarButtonItem();
            this.barCmdAddNewNode = new DevExpress.XtraBars.BarButtonItem();
            this.panelBase = new DevExpress.XtraEditors.PanelControl();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl)).BeginInit();
            this.splitContainerControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mainTreeList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelCenter)).BeginInit();
            this.panelCenter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelBase)).BeginInit();
            this.panelBase.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainerControl
            // 
            resources.ApplyResources(this.splitContainerControl, "splitContainerControl");
            this.splitContainerControl.Name = "splitContainerControl";
            // 
            // splitContainerControl.Panel1
            // 
            this.splitContainerControl.Panel1.Controls.Add(this.mainTreeList);
            resources.ApplyResources(this.splitContainerControl.Panel1, "splitContainerControl.Panel1");
            // 
            // splitContainerControl.Panel2
            // 
            this.splitContainerControl.Panel2.Controls.Add(this.panelCenter);
            resources.ApplyResources(this.splitContainerControl.Panel2, "splitContainerControl.Panel2");
            this.splitContainerControl.SplitterPosition = 165;
            // 
            // mainTreeList
            // 
            this.mainTreeList.Appearance.FocusedCell.BackColor = ((System.Drawing.Color)(resources.GetObject("mainTreeList.Appearance.FocusedCell.BackColor")));
            this.mainTreeList.Appearance.FocusedCell.Options.UseBackColor = true;
            this.mainTreeList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListBaseCol});
            resources.ApplyResources(this.mainTreeList, "mainTreeList");
            this.mainTreeList.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.mainTreeList.Name = "mainTreeList";
            this.mainTreeList.OptionsSelection.MultiSelect = true;
            this.mainTreeList.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.mainTreeList_FocusedNodeChanged);
            this.mainTreeList.SelectionChanged += new System.EventHandler(this.mainTreeList_SelectionChanged);
            this.mainTreeList.DragDrop += new System.Windows.Forms.DragEventHandler(this.mainTreeList_DragDrop);
            this.mainTreeList.DragOver += new System.Windows.Forms.DragEventHandler(this.mainTreeList_DragOver);
            this.mainTreeList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.mainTreeList_KeyDown);
            this.mainTreeList.MouseDown += new System.Windows.Forms.MouseEventHandler(this.mainTreeList_MouseDown);
            this.mainTreeList.MouseUp += new System.Windows.Forms.MouseEventHandler(this.mainTreeList_MouseUp);
            // 
            // treeListBaseCol
            // 
            resources.ApplyResources(this.treeListBaseCol, "treeListBaseCol");
            this.treeListBaseCol.FieldName = "PreAudio";
            this.treeListBaseCol.Name = "treeListBaseCol";
            this.treeListBaseCol.OptionsColumn.AllowEdit = false;
            // 
            // panelCenter
            // 
            this.panelCenter.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelCenter.Controls.Add(this.playlistGridCtrl);
            this.panelCenter.Controls.Add(this.linklistGridCtrl);
            this.panelCenter.Controls.Add(this.libraryGridCtrl);
            resources.ApplyResources(this.panelCenter, "panelCenter");
            this.panelCenter.Name = "panelCenter";
            // 
            // playlistGridCtrl
            // 
            resources.ApplyResources(this.playlistGridCtrl, "playlistGridCtrl");
            this.playlistGridCtrl.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.playlistGridCtrl.Name = "playlistGridCtrl";
            // 
            // linklistGridCtrl
            // 
            resources.ApplyResources(this.linklistGridCtrl, "linklistGridCtrl");
            this.linklistGridCtrl.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.linklistGridCtrl.Name = "linklistGridCtrl";
            this.linklistGridCtrl.Leave += new System.EventHandler(this.linklistGridCtrl_Leave);
            // 
            // libraryGridCtrl
            // 
            resources.ApplyResources(this.libraryGridCtrl, "libraryGridCtrl");
            this.libraryGridCtrl.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.libraryGridCtrl.Name = "libraryGridCtrl";
            // 
            // barCmdRemoveLink
            // 
            resources.ApplyResources(this.barCmdRemoveLink, "barCmdRemoveLink");
            this.barCmdRemoveLink.CategoryGuid = new System.Guid("28436982-3479-40a6-b1f7-2d48da90e863");
            this.barCmdRemoveLink.Id = 1;
            this.barCmdRemoveLink.Name = "barCmdRemoveLink";
            // 
            // barManager
            // 
            this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2,
            this.bar3});
            this.barManager.Categories.AddRange(new DevExpress.XtraBars.BarManagerCategory[] {
            ((DevExpress.XtraBars.BarManagerCategory)(resources.GetObject("barManager.Categories"))),
            ((DevExpress.XtraBars.BarManagerCategory)(resources.GetObject("barManager.Categories1")))});
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barCmdNewPlaylist,
            this.barCmdRemoveLink,
            this.barCmdRemovePlaylist,
            this.barCmdImportPlaylist,
            this.barCmdExportPlaylist,
            this.barCmdAddNewNode});
            this.barManager.MainMenu = this.bar2;
            this.barManager.MaxItemId = 9;
            this.barManager.StatusBar = this.bar3;
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.FloatLocation = new System.Drawing.Point(1746, 214);
            this.bar1.FloatSize = new System.Drawing.Size(46, 29);
            this.bar1.Offset = 25;
            resources.ApplyResources(this.bar1, "bar1");
            this.bar1.Visible = false;
            // 
            // bar2
            // 
            this.bar2.BarName = "Main menu";
            this.bar2.DockCol = 0;
            this.bar2.DockRow = 0;
            this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar2.FloatLocation = new System.Drawing.Point(2520, 531);
            this.bar2.OptionsBar.AllowQuickCustomization = false;
            this.bar2.OptionsBar.MultiLine = true;
            this.bar2.OptionsBar.UseWholeRow = true;
            resources.ApplyResources(this.bar2, "bar2");
            this.bar2.Visible = false;
            // 
            // bar3
            // 
            this.bar3.BarName = "Status bar";
            this.bar3.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.bar3.DockCol = 0;
            this.bar3.DockRow = 0;
            this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar3.OptionsBar.AllowQuickCustomization = false;
            this.bar3.OptionsBar.DrawDragBorder = false;
            this.bar3.OptionsBar.UseWholeRow = true;
            resources.ApplyResources(this.bar3, "bar3");
            this.bar3.Visible = false;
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
            // barCmdNewPlaylist
            // 
            resources.ApplyResources(this.barCmdNewPlaylist, "barCmdNewPlaylist");
            this.barCmdNewPlaylist.CategoryGuid = new System.Guid("8a1b0ad6-19d9-4aee-98f3-f2702ab5a594");
            this.barCmdNewPlaylist.Id = 0;
            this.barCmdNewPlaylist.Name = "barCmdNewPlaylist";
            // 
            // barCmdRemovePlaylist
            // 
            resources.ApplyResources(this.barCmdRemovePlaylist, "barCmdRemovePlaylist");
            this.barCmdRemovePlaylist.CategoryGuid = new System.Guid("8a1b0ad6-19d9-4aee-98f3-f2702ab5a594");
            this.barCmdRemovePlaylist.Id = 2;
            this.barCmdRemovePlaylist.Name = "barCmdRemovePlaylist";
            // 
            // barCmdImportPlaylist
            // 
            resources.ApplyResources(this.barCmdImportPlaylist, "barCmdImportPlaylist");
            this.barCmdImportPlaylist.CategoryGuid = new System.Guid("8a1b0ad6-19d9-4aee-98f3-f2702ab5a594");
            this.barCmdImportPlaylist.Id = 4;
            this.barCmdImportPlaylist.Name = "barCmdImportPlaylist";
            // 
            // barCmdExportPlaylist
            // 
            resources.ApplyResources(this.barCmdExportPlaylist, "barCmdExportPlaylist");
            this.barCmdExportPlaylist.CategoryGuid = new System.Guid("8a1b0ad6-19d9-4aee-98f3-f2702ab5a594");
            this.barCmdExportPlaylist.Id = 6;
            this.barCmdExportPlaylist.Name = "barCmdExportPlaylist";
            // 
            // barCmdAddNewNode
            // 
            resources.ApplyResources(this.barCmdAddNewNode, "barCmdAddNewNode");
            this.barCmdAddNewNode.CategoryGuid = new System.Guid("8a1b0ad6-19d9-4aee-98f3-f2702ab5a594");
            this.barCmdAddNewNode.Id = 7;
            this.barCmdAddNewNode.Name = "barCmdAddNewNode";
            // 
            // panelBase
            // 
            this.panelBase.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelBase.Controls.Add(this.splitContainerControl);
            resources.ApplyResources(this.panelBase, "panelBase");
            this.panelBase.Name = "panelBase";
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = "openFileDialog1";
            // 
            // PreAudioClientCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelBase);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.Name = "PreAudioClientCtrl";
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl)).EndInit();
            this.splitContainerControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mainTreeList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelCenter)).EndInit();
            this.panelCenter.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelBase)).EndInit();
            this.panelBase.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
			#endregion

			private DevExpress.XtraEditors.PanelControl panelBase;
			private DevExpress.XtraEditors.SplitContainerControl splitContainerControl;
			private DevExpress.XtraEditors.PanelControl panelCenter;
			private DevExpress.XtraTreeList.TreeList mainTreeList;
			private DevExpress.XtraTreeList.Columns.TreeListColumn treeListBaseCol;
			private DevExpress.XtraBars.BarManager barManager;
			private DevExpress.XtraBars.Bar bar1;
			private DevExpress.XtraBars.Bar bar2;
			private DevExpress.XtraBars.Bar bar3;
			private DevExpress.XtraBars.BarDockControl barDockControlTop;
			private DevExpress.XtraBars.BarDockControl barDockControlBottom;
			private DevExpress.XtraBars.BarDockControl barDockControlLeft;
			private DevExpress.XtraBars.BarDockControl barDockControlRight;
			private DevExpress.XtraBars.BarButtonItem barCmdNewPlaylist;
			private DevExpress.XtraBars.BarButtonItem barCmdRemoveLink;
			private DevExpress.XtraBars.BarButtonItem barCmdRemovePlaylist;
			private Lanbevel.Communication.PreAudioClient.Controls.LibraryGridCtrl libraryGridCtrl;
			private Lanbevel.Communication.PreAudioClient.Controls.LinklistGridCtrl linklistGridCtrl;
			private Lanbevel.Communication.PreAudioClient.Controls.PlaylistGridCtrl playlistGridCtrl;
			private System.Windows.Forms.SaveFileDialog saveFileDialog;
			private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
			private System.Windows.Forms.OpenFileDialog openFileDialog;
			private DevExpress.XtraBars.BarButtonItem barCmdImportPlaylist;
			private DevExpress.XtraBars.BarButtonItem barCmdExportPlaylist;
			private DevExpress.XtraBars.BarButtonItem barCmdAddNewNode;
    }
}
