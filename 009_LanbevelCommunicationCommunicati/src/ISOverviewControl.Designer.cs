using Lanbevel.Communication.Common;
using System;
using System.Collections.Generic;

namespace Lanbevel.Communication.CommunicationCCT
{
    public class ISOverviewControl : DevExpress.XtraEditors.XtraUserControl
    {
        private DataSetISOverview dsOverview;
        private bool isOnly;
        private WorkColumnCaption workColumnCaption;

        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraGrid.GridControl gridControlISOverview;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewISOverview;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnType;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnReached;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnSelected;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnWork;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnOk;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnFailure;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnOffline;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnPrepared;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnSum;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnWarning;

        public ISOverviewControl()
        {
            this.InitializeComponent();
            MultiLanguage.MultiLang.Translate(this);
            
            gridColumnType.Caption = MultiLanguage.MultiLang.Text("TypeColumnCaption");
            gridColumnSum.Caption = MultiLanguage.MultiLang.Text("SumColumnCaption");
            gridColumnReached.Caption = MultiLanguage.MultiLang.Text("ReachedColumnCaption");
            gridColumnOffline.Caption = MultiLanguage.MultiLang.Text("OfflineColumnCaption");
            gridColumnSelected.Caption = MultiLanguage.MultiLang.Text("SelectedColumnCaption");
            gridColumnPrepared.Caption = MultiLanguage.MultiLang.Text("PreparedColumnCaption");
            gridColumnOk.Caption = MultiLanguage.MultiLang.Text("OkColumnCaption");
            gridColumnWarning.Caption = MultiLanguage.MultiLang.Text("WarningColumnCaption");
            gridColumnFailure.Caption = MultiLanguage.MultiLang.Text("FailureColumnCaption"); 

            isOnly = false;
            workColumnCaption = WorkColumnCaption.Downloading;
            dsOverview = new DataSetISOverview();
        }

        private void ISOverviewControl_Load(object sender, EventArgs e)
        {
            Clear();
            gridControlISOverview.DataSource = dsOverview.TypeValues;
        }

        #region Properties

        public WorkColumnCaption WorkColumnCaption
        {
            get
            {
                return workColumnCaption;
            }
            set
            {
                workColumnCaption = value;
                gridColumnWork.Caption = MultiLanguage.MultiLang.Text("WorkColumnCaption." + workColumnCaption.ToString());
            }
        }

        public bool ISOnly
        {
            get 
            { 
                return isOnly; 
            }
            set 
            { 
                isOnly = value; 
            }
        }

        public bool ShowSelectedColumn
        {
            get
            {
                return gridColumnSelected.Visible;
            }
            set
            {
                gridColumnSelected.Visible = value;
            }
        }

        public bool ShowOfflineColumn
        {
            get
            {
                return gridColumnOffline.Visible;
            }
            set
            {
                gridColumnOffline.Visible = value;
            }
        }

        public bool ShowPreparedColumn
        {
            get
            {
                return gridColumnPrepared.Visible;
            }
            set
            {
                gridColumnPrepared.Visible = value;
            }
        }
        #endregion


        public void Clear()
        {
            dsOverview.Clear();
        }

        /// <summary>
        /// change the stateFrom to stateTo
        /// stateTo needs only to be Ok,Reached or Prepared
        /// </summary>
        /// <param name="stateFrom"></param>
        /// <param name="stateTo"></param>
        public void ChangeTypeValues(TypeValueState stateFrom, TypeValueState stateTo)
        {
            dsOverview.ChangeTypeValues(stateFrom, stateTo);
        }

        public void SetTypeValue(ITypeValueDetail value)
        {
            if (ISOnly && value.DeviceType != DeviceTypes.IntercomServers)
            {
                return;
            }
            dsOverview.Set(value);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.gridControlISOverview = new DevExpress.XtraGrid.GridControl();
            this.gridViewISOverview = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumnType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnSum = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnReached = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnOffline = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnSelected = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnPrepared = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnWork = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnOk = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnWarning = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnFailure = new DevExpress.XtraGrid.Columns.GridColumn();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlISOverview)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewISOverview)).BeginInit();
            this.SuspendLayout();
            // 
            // gridControlISOverview
            // 
            this.gridControlISOverview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControlISOverview.Location = new System.Drawing.Point(0, 0);
            this.gridControlISOverview.MainView = this.gridViewISOverview;
            this.gridControlISOverview.Name = "gridControlISOverview";
            this.gridControlISOverview.Size = new System.Drawing.Size(868, 45);
            this.gridControlISOverview.TabIndex = 0;
            this.gridControlISOverview.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewISOverview});
            // 
            // gridViewISOverview
            // 
            this.gridViewISOverview.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumnType,
            this.gridColumnSum,
            this.gridColumnReached,
            this.gridColumnOffline,
            this.gridColumnSelected,
            this.gridColumnPrepared,
            this.gridColumnWork,
            this.gridColumnOk,
            this.gridColumnWarning,
            this.gridColumnFailure});
            this.gridViewISOverview.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
            this.gridViewISOverview.GridControl = this.gridControlISOverview;
            this.gridViewISOverview.Name = "gridViewISOverview";
            this.gridViewISOverview.OptionsBehavior.Editable = false;
            this.gridViewISOverview.OptionsCustomization.AllowFilter = false;
            this.gridViewISOverview.OptionsCustomization.AllowGroup = false;
            this.gridViewISOverview.OptionsMenu.EnableFooterMenu = false;
            this.gridViewISOverview.OptionsMenu.EnableGroupPanelMenu = false;
            this.gridViewISOverview.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridViewISOverview.OptionsSelection.EnableAppearanceFocusedRow = false;
            this.gridViewISOverview.OptionsSelection.EnableAppearanceHideSelection = false;
            this.gridViewISOverview.OptionsView.ShowGroupPanel = false;
            // 
            // gridColumnType
            // 
            this.gridColumnType.Caption = "Type";
            this.gridColumnType.FieldName = "TypeText";
            this.gridColumnType.Name = "gridColumnType";
            this.gridColumnType.Visible = true;
            this.gridColumnType.VisibleIndex = 0;
            // 
            // gridColumnSum
            // 
            this.gridColumnSum.Caption = "Sum";
            this.gridColumnSum.FieldName = "Sum";
            this.gridColumnSum.Name = "gridColumnSum";
            this.gridColumnSum.Visible = true;
            this.gridColumnSum.VisibleIndex = 1;
            // 
            // gridColumnReached
            // 
            this.gridColumnReached.Caption = "Reached";
            this.gridColumnReached.FieldName = "Reached";
            this.gridColumnReached.Name = "gridColumnReached";
            this.gridColumnReached.Visible = true;
            this.gridColumnReached.VisibleIndex = 2;
            // 
            // gridColumnOffline
            // 
            this.gridColumnOffline.Caption = "Offline";
            this.gridColumnOffline.FieldName = "Offline";
            this.gridColumnOffline.Name = "gridColumnOffline";
            this.gridColumnOffline.Visible = true;
            this.gridColumnOffline.VisibleIndex = 3;
            // 
            // gridColumnSelected
            // 
            this.gridColumnSelected.Caption = "Selected";
            this.gridColumnSelected.FieldName = "Selected";
            this.gridColumnSelected.Name = "gridColumnSelected";
            this.gridColumnSelected.Visible = true;
            this.gridColumnSelected.VisibleIndex = 4;
            // 
            // gridColumnPrepared
            // 
            this.gridColumnPrepared.Caption = "Prepared";
            this.gridColumnPrepared.FieldName = "Prepared";
            this.gridColumnPrepared.Name = "gridColumnPrepared";
            this.gridColumnPrepared.Visible = true;
            this.gridColumnPrepared.VisibleIndex = 5;
            // 
            // gridColumnWork
            // 
            this.gridColumnWork.Caption = "Work";
            this.gridColumnWork.FieldName = "Work";
            this.gridColumnWork.Name = "gridColumnWork";
            this.gridColumnWork.Visible = true;
            this.gridColumnWork.VisibleIndex = 6;
            // 
            // gridColumnOk
            // 
            this.gridColumnOk.Caption = "Ok";
            this.gridColumnOk.FieldName = "Ok";
            this.gridColumnOk.Name = "gridColumnOk";
            this.gridColumnOk.Visible = true;
            this.gridColumnOk.VisibleIndex = 7;
            // 
            // gridColumnWarning
            // 
            this.gridColumnWarning.Caption = "Warning";
            this.gridColumnWarning.FieldName = "Warning";
            this.gridColumnWarning.Name = "gridColumnWarning";
            this.gridColumnWarning.Visible = true;
            this.gridColumnWarning.VisibleIndex = 8;
            // 
            // gridColumnFailure
            // 
            this.gridColumnFailure.Caption = "Failure";
            this.gridColumnFailure.FieldName = "Failure";
            this.gridColumnFailure.Name = "gridColumnFailure";
            this.gridColumnFailure.Visible = true;
            this.gridColumnFailure.VisibleIndex = 9;
            // 
            // ISOverviewControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gridControlISOverview);
            this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.Name = "ISOverviewControl";
            this.Size = new System.Drawing.Size(868, 45);
            this.Load += new System.EventHandler(this.ISOverviewControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridControlISOverview)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewISOverview)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
