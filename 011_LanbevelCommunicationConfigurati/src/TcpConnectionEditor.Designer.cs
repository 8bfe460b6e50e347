namespace Lanbevel.Communication.Configuration.Editor
{
    #region Usings

    using System.Windows.Forms;
    using Lanbevel.Utils.UI.Controls.IPAddressControl;
    using DevExpress.Utils;
    using DevExpress.XtraEditors;
    using DevExpress.XtraLayout;
    using DevExpress.XtraLayout.Utils;

    #endregion
    partial class TcpConnectionEditor
    {
        #region Non-Public API

        /* Methods */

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TcpConnectionEditor));
			this.imageCollection = new DevExpress.Utils.ImageCollection();
			this.ipHost = new Lanbevel.Utils.UI.Controls.IPAddressControl.IPAddressControl();
			this.lcAll = new DevExpress.XtraLayout.LayoutControl();
			this.btnISQuery = new DevExpress.XtraEditors.SimpleButton();
			this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
			this.btnTest = new DevExpress.XtraEditors.SimpleButton();
			this.chkDisabled = new DevExpress.XtraEditors.CheckEdit();
			this.pbTestProgress = new DevExpress.XtraEditors.MarqueeProgressBarControl();
			this.txtPort = new DevExpress.XtraEditors.TextEdit();
			this.txtPassword = new DevExpress.XtraEditors.TextEdit();
			this.spnResponseTimeout = new DevExpress.XtraEditors.SpinEdit();
			this.spnInterval = new DevExpress.XtraEditors.SpinEdit();
			this.spnTimeout = new DevExpress.XtraEditors.SpinEdit();
			this.spnQueueInterval = new DevExpress.XtraEditors.SpinEdit();
			this.txtName = new DevExpress.XtraEditors.TextEdit();
			this.chkAutoActivate = new DevExpress.XtraEditors.CheckEdit();
			this.lgrLocalEndpoint = new DevExpress.XtraLayout.LayoutControlGroup();
			this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
			this.lgrGeneral = new DevExpress.XtraLayout.LayoutControlGroup();
			this.lciName = new DevExpress.XtraLayout.LayoutControlItem();
			this.lciDisabled = new DevExpress.XtraLayout.LayoutControlItem();
			this.lciPort = new DevExpress.XtraLayout.LayoutControlItem();
			this.lciPassword = new DevExpress.XtraLayout.LayoutControlItem();
			this.emptySpaceItem3 = new DevExpress.XtraLayout.EmptySpaceItem();
			this.emptySpaceItem2 = new DevExpress.XtraLayout.EmptySpaceItem();
			this.lciAdvanced = new DevExpress.XtraLayout.LayoutControlItem();
			this.emptySpaceItem7 = new DevExpress.XtraLayout.EmptySpaceItem();
			this.simpleSeparator1 = new DevExpress.XtraLayout.SimpleSeparator();
			this.esiConnectionUsage = new DevExpress.XtraLayout.EmptySpaceItem();
			this.emptySpaceItem10 = new DevExpress.XtraLayout.EmptySpaceItem();
			this.emptySpaceItem4 = new DevExpress.XtraLayout.EmptySpaceItem();
			this.esiName = new DevExpress.XtraLayout.EmptySpaceItem();
			this.esiHost = new DevExpress.XtraLayout.EmptySpaceItem();
			this.esiPassword = new DevExpress.XtraLayout.EmptySpaceItem();
			this.lciAutoActivate = new DevExpress.XtraLayout.LayoutControlItem();
			this.emptySpaceItem5 = new DevExpress.XtraLayout.EmptySpaceItem();
			this.emptySpaceItem6 = new DevExpress.XtraLayout.EmptySpaceItem();
			this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
			this.lciTestProgress = new DevExpress.XtraLayout.LayoutControlItem();
			this.lciTest = new DevExpress.XtraLayout.LayoutControlItem();
			this.emptySpaceItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
			this.lciStatusText = new DevExpress.XtraLayout.EmptySpaceItem();
			this.lciTestStatus = new DevExpress.XtraLayout.EmptySpaceItem();
			this.lcgAdvancedOptions = new DevExpress.XtraLayout.LayoutControlGroup();
			this.lciQueueInterval = new DevExpress.XtraLayout.LayoutControlItem();
			this.lciTimeout = new DevExpress.XtraLayout.LayoutControlItem();
			this.emptySpaceItem9 = new DevExpress.XtraLayout.EmptySpaceItem();
			this.lciInterval = new DevExpress.XtraLayout.LayoutControlItem();
			this.lciResponseTimeout = new DevExpress.XtraLayout.LayoutControlItem();
			this.emptySpaceItem8 = new DevExpress.XtraLayout.EmptySpaceItem();
			this.simpleSeparator2 = new DevExpress.XtraLayout.SimpleSeparator();
			this.lciShowLicenses = new DevExpress.XtraLayout.LayoutControlItem();
			this.lcShowLicenses = new DevExpress.XtraEditors.LabelControl();
			DevExpress.Utils.DefaultToolTipController defaultToolTipController = new DevExpress.Utils.DefaultToolTipController();
			((System.ComponentModel.ISupportInitialize)(this.imageCollection)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lcAll)).BeginInit();
			this.lcAll.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.chkDisabled.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbTestProgress.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtPort.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtPassword.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.spnResponseTimeout.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.spnInterval.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.spnTimeout.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.spnQueueInterval.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtName.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chkAutoActivate.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lgrLocalEndpoint)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lgrGeneral)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lciName)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lciDisabled)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lciPort)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lciPassword)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lciAdvanced)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem7)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.simpleSeparator1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.esiConnectionUsage)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem10)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.esiName)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.esiHost)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.esiPassword)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lciAutoActivate)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem5)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem6)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lciTestProgress)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lciTest)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lciStatusText)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lciTestStatus)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lcgAdvancedOptions)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lciQueueInterval)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lciTimeout)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem9)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lciInterval)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lciResponseTimeout)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem8)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.simpleSeparator2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lciShowLicenses)).BeginInit();
			this.SuspendLayout();
			// 
			// defaultToolTipController
			// 
			defaultToolTipController.DefaultController.AutoPopDelay = 10000;
			defaultToolTipController.DefaultController.Rounded = true;
			defaultToolTipController.DefaultController.ShowBeak = true;
			// 
			// imageCollection
			// 
			this.imageCollection.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection.ImageStream")));
			this.imageCollection.Images.SetKeyName(0, "Key-01_blue_16x16.png");
			this.imageCollection.Images.SetKeyName(1, "arrow_down.png");
			this.imageCollection.Images.SetKeyName(2, "arrow_right.png");
			this.imageCollection.Images.SetKeyName(3, "Delete-01_red_16x16.png");
			this.imageCollection.Images.SetKeyName(4, "Okay-01.png");
			this.imageCollection.Images.SetKeyName(5, "Subscriber-07.png");
			this.imageCollection.Images.SetKeyName(6, "Subscriber-05.png");
			this.imageCollection.Images.SetKeyName(7, "Subscriber-06.png");
			// 
			// ipHost
			// 
			defaultToolTipController.SetAllowHtmlText(this.ipHost, ((DevExpress.Utils.DefaultBoolean)(resources.GetObject("ipHost.AllowHtmlText"))));
			this.ipHost.AllowInternalTab = false;
			this.ipHost.AutoHeight = true;
			this.ipHost.BackColor = System.Drawing.SystemColors.Window;
			this.ipHost.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.ipHost.Cursor = System.Windows.Forms.Cursors.IBeam;
			resources.ApplyResources(this.ipHost, "ipHost");
			this.ipHost.Name = "ipHost";
			this.ipHost.ReadOnly = false;
			this.ipHost.ValueChangedEvent += new System.EventHandler<Lanbevel.Utils.UI.Controls.IPAddressControl.ValueChangedEventArgs>(this.ipHost_ValueChanged);
			// 
			// lcAll
			// 
			this.lcAll.AllowCustomization = false;
			this.lcAll.Controls.Add(this.ipHost);
			this.lcAll.Controls.Add(this.btnISQuery);
			this.lcAll.Controls.Add(this.labelControl2);
			this.lcAll.Controls.Add(this.btnTest);
			this.lcAll.Controls.Add(this.chkDisabled);
			this.lcAll.Controls.Add(this.pbTestProgress);
			this.lcAll.Controls.Add(this.lcShowLicenses);
			this.lcAll.Controls.Add(this.txtPort);
			this.lcAll.Controls.Add(this.txtPassword);
			this.lcAll.Controls.Add(this.spnResponseTimeout);
			this.lcAll.Controls.Add(this.spnInterval);
			this.lcAll.Controls.Add(this.spnTimeout);
			this.lcAll.Controls.Add(this.spnQueueInterval);
			this.lcAll.Controls.Add(this.txtName);
			this.lcAll.Controls.Add(this.chkAutoActivate);
			resources.ApplyResources(this.lcAll, "lcAll");
			this.lcAll.HiddenItems.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.lgrLocalEndpoint});
			this.lcAll.Images = this.imageCollection;
			this.lcAll.Name = "lcAll";
			this.lcAll.Root = this.layoutControlGroup1;
			this.lcAll.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lcAll_MouseMove);
			// 
			// btnISQuery
			// 
			resources.ApplyResources(this.btnISQuery, "btnISQuery");
			this.btnISQuery.Name = "btnISQuery";
			this.btnISQuery.StyleController = this.lcAll;
			this.btnISQuery.Click += new System.EventHandler(this.btnISQuery_Click);
			// 
			// labelControl2
			// 
			resources.ApplyResources(this.labelControl2, "labelControl2");
			this.labelControl2.Name = "labelControl2";
			this.labelControl2.StyleController = this.lcAll;
			// 
			// btnTest
			// 
			resources.ApplyResources(this.btnTest, "btnTest");
			this.btnTest.Name = "btnTest";
			this.btnTest.StyleController = this.lcAll;
			this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
			// 
			// chkDisabled
			// 
			resources.ApplyResources(this.chkDisabled, "chkDisabled");
			this.chkDisabled.Name = "chkDisabled";
			this.chkDisabled.Properties.AllowFocused = false;
			this.chkDisabled.Properties.Caption = resources.GetString("chkDisabled.Properties.Caption");
			this.chkDisabled.StyleController = this.lcAll;
			this.chkDisabled.CheckedChanged += new System.EventHandler(this.chkDisabled_CheckedChanged);
			this.chkDisabled.InvalidValue += new DevExpress.XtraEditors.Controls.InvalidValueExceptionEventHandler(this.chkDisabled_InvalidValue);
			this.chkDisabled.EditValueChanged += new System.EventHandler(this.chkDisabled_EditValueChanged);
			// 
			// pbTestProgress
			// 
			resources.ApplyResources(this.pbTestProgress, "pbTestProgress");
			this.pbTestProgress.Name = "pbTestProgress";
			this.pbTestProgress.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.pbTestProgress.Properties.ProgressViewStyle = DevExpress.XtraEditors.Controls.ProgressViewStyle.Broken;
			this.pbTestProgress.Properties.Stopped = true;
			this.pbTestProgress.StyleController = this.lcAll;
			// 
			// txtPort
			// 
			resources.ApplyResources(this.txtPort, "txtPort");
			this.txtPort.Name = "txtPort";
			this.txtPort.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("txtPort.Properties.Mask.AutoComplete")));
			this.txtPort.Properties.Mask.EditMask = resources.GetString("txtPort.Properties.Mask.EditMask");
			this.txtPort.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("txtPort.Properties.Mask.MaskType")));
			this.txtPort.StyleController = this.lcAll;
			this.txtPort.EditValueChanged += new System.EventHandler(this.txtPort_EditValueChanged);
			// 
			// txtPassword
			// 
			resources.ApplyResources(this.txtPassword, "txtPassword");
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.Properties.PasswordChar = '*';
			this.txtPassword.StyleController = this.lcAll;
			this.txtPassword.EditValueChanged += new System.EventHandler(this.txtPassword_EditValueChanged);
			// 
			// spnResponseTimeout
			// 
			resources.ApplyResources(this.spnResponseTimeout, "spnResponseTimeout");
			this.spnResponseTimeout.Name = "spnResponseTimeout";
			this.spnResponseTimeout.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
			this.spnResponseTimeout.StyleController = this.lcAll;
			// 
			// spnInterval
			// 
			resources.ApplyResources(this.spnInterval, "spnInterval");
			this.spnInterval.Name = "spnInterval";
			this.spnInterval.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
			this.spnInterval.StyleController = this.lcAll;
			this.spnInterval.EditValueChanged += new System.EventHandler(this.spnInterval_EditValueChanged);
			// 
			// spnTimeout
			// 
			resources.ApplyResources(this.spnTimeout, "spnTimeout");
			this.spnTimeout.Name = "spnTimeout";
			this.spnTimeout.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
			this.spnTimeout.StyleController = this.lcAll;
			this.spnTimeout.EditValueChanged += new System.EventHandler(this.spnTimeout_EditValueChanged);
			// 
			// spnQueueInterval
			// 
			resources.ApplyResources(this.spnQueueInterval, "spnQueueInterval");
			this.spnQueueInterval.Name = "spnQueueInterval";
			this.spnQueueInterval.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
			this.spnQueueInterval.StyleController = this.lcAll;
			this.spnQueueInterval.EditValueChanged += new System.EventHandler(this.spnQueueInterval_EditValueChanged);
			// 
			// txtName
			// 
			resources.ApplyResources(this.txtName, "txtName");
			this.txtName.Name = "txtName";
			this.txtName.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("txtName.Properties.Mask.AutoComplete")));
			this.txtName.Properties.Mask.EditMask = resources.GetString("txtName.Properties.Mask.EditMask");
			this.txtName.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("txtName.Properties.Mask.MaskType")));
			this.txtName.StyleController = this.lcAll;
			this.txtName.InvalidValue += new DevExpress.XtraEditors.Controls.InvalidValueExceptionEventHandler(this.txtName_InvalidValue);
			this.txtName.EditValueChanged += new System.EventHandler(this.txtName_EditValueChanged);
			this.txtName.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.txtName_EditValueChanging);
			// 
			// chkAutoActivate
			// 
			resources.ApplyResources(this.chkAutoActivate, "chkAutoActivate");
			this.chkAutoActivate.Name = "chkAutoActivate";
			this.chkAutoActivate.Properties.Caption = resources.GetString("chkAutoActivate.Properties.Caption");
			this.chkAutoActivate.StyleController = this.lcAll;
			this.chkAutoActivate.InvalidValue += new DevExpress.XtraEditors.Controls.InvalidValueExceptionEventHandler(this.chkAutoActivate_InvalidValue);
			this.chkAutoActivate.EditValueChanged += new System.EventHandler(this.chkAutoActivate_EditValueChanged);
			// 
			// lgrLocalEndpoint
			// 
			resources.ApplyResources(this.lgrLocalEndpoint, "lgrLocalEndpoint");
			this.lgrLocalEndpoint.ExpandButtonVisible = true;
			this.lgrLocalEndpoint.Expanded = false;
			this.lgrLocalEndpoint.Location = new System.Drawing.Point(0, 258);
			this.lgrLocalEndpoint.Name = "lgrLocalEndpoint";
			this.lgrLocalEndpoint.Size = new System.Drawing.Size(116, 33);
			this.lgrLocalEndpoint.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
			// 
			// layoutControlGroup1
			// 
			resources.ApplyResources(this.layoutControlGroup1, "layoutControlGroup1");
			this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.lgrGeneral,
            this.lciTestProgress,
            this.lciTest,
            this.emptySpaceItem1,
            this.lciStatusText,
            this.lciTestStatus,
            this.lcgAdvancedOptions,
            this.emptySpaceItem8,
            this.simpleSeparator2});
			this.layoutControlGroup1.Location = new System.Drawing.Point(0, 0);
			this.layoutControlGroup1.Name = "Root";
			this.layoutControlGroup1.Size = new System.Drawing.Size(470, 300);
			this.layoutControlGroup1.TextVisible = false;
			// 
			// lgrGeneral
			// 
			resources.ApplyResources(this.lgrGeneral, "lgrGeneral");
			this.lgrGeneral.GroupBordersVisible = false;
			this.lgrGeneral.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.lciName,
            this.lciDisabled,
            this.lciPort,
            this.lciPassword,
            this.emptySpaceItem3,
            this.emptySpaceItem2,
            this.lciAdvanced,
            this.emptySpaceItem7,
            this.simpleSeparator1,
            this.esiConnectionUsage,
            this.emptySpaceItem10,
            this.emptySpaceItem4,
            this.lciShowLicenses,
            this.esiName,
            this.esiHost,
            this.esiPassword,
            this.lciAutoActivate,
            this.emptySpaceItem5,
            this.emptySpaceItem6,
            this.layoutControlItem1,
            this.layoutControlItem2});
			this.lgrGeneral.Location = new System.Drawing.Point(0, 0);
			this.lgrGeneral.Name = "lgrGeneral";
			this.lgrGeneral.Size = new System.Drawing.Size(450, 131);
			this.lgrGeneral.TextVisible = false;
			// 
			// lciName
			// 
			this.lciName.Control = this.txtName;
			this.lciName.ControlAlignment = System.Drawing.ContentAlignment.MiddleRight;
			resources.ApplyResources(this.lciName, "lciName");
			this.lciName.Location = new System.Drawing.Point(72, 0);
			this.lciName.Name = "lciName";
			this.lciName.Size = new System.Drawing.Size(176, 25);
			this.lciName.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
			this.lciName.TextSize = new System.Drawing.Size(0, 0);
			this.lciName.TextToControlDistance = 0;
			this.lciName.TextVisible = false;
			// 
			// lciDisabled
			// 
			this.lciDisabled.Control = this.chkDisabled;
			this.lciDisabled.ControlAlignment = System.Drawing.ContentAlignment.MiddleRight;
			resources.ApplyResources(this.lciDisabled, "lciDisabled");
			this.lciDisabled.Location = new System.Drawing.Point(162, 76);
			this.lciDisabled.Name = "lciDisabled";
			this.lciDisabled.Size = new System.Drawing.Size(86, 22);
			this.lciDisabled.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.SupportHorzAlignment;
			this.lciDisabled.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
			this.lciDisabled.TextSize = new System.Drawing.Size(44, 13);
			this.lciDisabled.TextToControlDistance = 5;
			// 
			// lciPort
			// 
			this.lciPort.Control = this.txtPort;
			this.lciPort.ControlAlignment = System.Drawing.ContentAlignment.MiddleRight;
			resources.ApplyResources(this.lciPort, "lciPort");
			this.lciPort.Location = new System.Drawing.Point(164, 25);
			this.lciPort.Name = "lciPort";
			this.lciPort.Size = new System.Drawing.Size(84, 26);
			this.lciPort.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.SupportHorzAlignment;
			this.lciPort.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
			this.lciPort.TextSize = new System.Drawing.Size(24, 13);
			this.lciPort.TextToControlDistance = 5;
			// 
			// lciPassword
			// 
			this.lciPassword.Control = this.txtPassword;
			this.lciPassword.ControlAlignment = System.Drawing.ContentAlignment.MiddleRight;
			resources.ApplyResources(this.lciPassword, "lciPassword");
			this.lciPassword.Location = new System.Drawing.Point(72, 51);
			this.lciPassword.Name = "lciPassword";
			this.lciPassword.Size = new System.Drawing.Size(176, 25);
			this.lciPassword.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
			this.lciPassword.TextSize = new System.Drawing.Size(0, 0);
			this.lciPassword.TextToControlDistance = 0;
			this.lciPassword.TextVisible = false;
			// 
			// emptySpaceItem3
			// 
			this.emptySpaceItem3.AllowHotTrack = false;
			resources.ApplyResources(this.emptySpaceItem3, "emptySpaceItem3");
			this.emptySpaceItem3.Location = new System.Drawing.Point(0, 98);
			this.emptySpaceItem3.MaxSize = new System.Drawing.Size(0, 10);
			this.emptySpaceItem3.MinSize = new System.Drawing.Size(10, 10);
			this.emptySpaceItem3.Name = "emptySpaceItem3";
			this.emptySpaceItem3.Size = new System.Drawing.Size(450, 10);
			this.emptySpaceItem3.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
			this.emptySpaceItem3.TextSize = new System.Drawing.Size(0, 0);
			// 
			// emptySpaceItem2
			// 
			this.emptySpaceItem2.AllowHotTrack = false;
			resources.ApplyResources(this.emptySpaceItem2, "emptySpaceItem2");
			this.emptySpaceItem2.Location = new System.Drawing.Point(258, 71);
			this.emptySpaceItem2.Name = "emptySpaceItem2";
			this.emptySpaceItem2.Size = new System.Drawing.Size(182, 27);
			this.emptySpaceItem2.TextSize = new System.Drawing.Size(0, 0);
			// 
			// lciAdvanced
			// 
			this.lciAdvanced.Control = this.labelControl2;
			resources.ApplyResources(this.lciAdvanced, "lciAdvanced");
			this.lciAdvanced.ImageIndex = 1;
			this.lciAdvanced.Location = new System.Drawing.Point(0, 110);
			this.lciAdvanced.Name = "lciAdvanced";
			this.lciAdvanced.Size = new System.Drawing.Size(163, 21);
			this.lciAdvanced.TextSize = new System.Drawing.Size(109, 16);
			this.lciAdvanced.Click += new System.EventHandler(this.lciAdvanced_Click);
			// 
			// emptySpaceItem7
			// 
			this.emptySpaceItem7.AllowHotTrack = false;
			resources.ApplyResources(this.emptySpaceItem7, "emptySpaceItem7");
			this.emptySpaceItem7.Location = new System.Drawing.Point(163, 110);
			this.emptySpaceItem7.Name = "emptySpaceItem7";
			this.emptySpaceItem7.Size = new System.Drawing.Size(287, 21);
			this.emptySpaceItem7.TextSize = new System.Drawing.Size(0, 0);
			// 
			// simpleSeparator1
			// 
			this.simpleSeparator1.AllowHotTrack = false;
			resources.ApplyResources(this.simpleSeparator1, "simpleSeparator1");
			this.simpleSeparator1.Location = new System.Drawing.Point(0, 108);
			this.simpleSeparator1.Name = "simpleSeparator1";
			this.simpleSeparator1.Size = new System.Drawing.Size(450, 2);
			// 
			// esiConnectionUsage
			// 
			this.esiConnectionUsage.AllowHotTrack = false;
			this.esiConnectionUsage.AppearanceItemCaption.Options.UseTextOptions = true;
			this.esiConnectionUsage.AppearanceItemCaption.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
			resources.ApplyResources(this.esiConnectionUsage, "esiConnectionUsage");
			this.esiConnectionUsage.Location = new System.Drawing.Point(258, 49);
			this.esiConnectionUsage.Name = "esiConnectionUsage";
			this.esiConnectionUsage.Size = new System.Drawing.Size(182, 22);
			this.esiConnectionUsage.TextSize = new System.Drawing.Size(109, 0);
			this.esiConnectionUsage.TextVisible = true;
			this.esiConnectionUsage.TextChanged += new System.EventHandler(this.esiConnectionUsage_TextChanged);
			// 
			// emptySpaceItem10
			// 
			this.emptySpaceItem10.AllowHotTrack = false;
			resources.ApplyResources(this.emptySpaceItem10, "emptySpaceItem10");
			this.emptySpaceItem10.Location = new System.Drawing.Point(248, 0);
			this.emptySpaceItem10.MaxSize = new System.Drawing.Size(0, 95);
			this.emptySpaceItem10.MinSize = new System.Drawing.Size(10, 95);
			this.emptySpaceItem10.Name = "emptySpaceItem10";
			this.emptySpaceItem10.Size = new System.Drawing.Size(10, 98);
			this.emptySpaceItem10.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
			this.emptySpaceItem10.TextSize = new System.Drawing.Size(0, 0);
			// 
			// emptySpaceItem4
			// 
			this.emptySpaceItem4.AllowHotTrack = false;
			resources.ApplyResources(this.emptySpaceItem4, "emptySpaceItem4");
			this.emptySpaceItem4.Location = new System.Drawing.Point(440, 0);
			this.emptySpaceItem4.Name = "emptySpaceItem4";
			this.emptySpaceItem4.Size = new System.Drawing.Size(10, 98);
			this.emptySpaceItem4.TextSize = new System.Drawing.Size(0, 0);
			// 
			// esiName
			// 
			this.esiName.AllowHotTrack = false;
			resources.ApplyResources(this.esiName, "esiName");
			this.esiName.Location = new System.Drawing.Point(0, 0);
			this.esiName.Name = "esiName";
			this.esiName.Size = new System.Drawing.Size(68, 25);
			this.esiName.TextSize = new System.Drawing.Size(109, 0);
			this.esiName.TextVisible = true;
			// 
			// esiHost
			// 
			this.esiHost.AllowHotTrack = false;
			resources.ApplyResources(this.esiHost, "esiHost");
			this.esiHost.Location = new System.Drawing.Point(0, 25);
			this.esiHost.Name = "esiHost";
			this.esiHost.Size = new System.Drawing.Size(68, 25);
			this.esiHost.TextSize = new System.Drawing.Size(109, 0);
			this.esiHost.TextVisible = true;
			// 
			// esiPassword
			// 
			this.esiPassword.AllowHotTrack = false;
			resources.ApplyResources(this.esiPassword, "esiPassword");
			this.esiPassword.Location = new System.Drawing.Point(0, 50);
			this.esiPassword.Name = "esiPassword";
			this.esiPassword.Size = new System.Drawing.Size(68, 26);
			this.esiPassword.TextSize = new System.Drawing.Size(109, 0);
			this.esiPassword.TextVisible = true;
			// 
			// lciAutoActivate
			// 
			this.lciAutoActivate.Control = this.chkAutoActivate;
			this.lciAutoActivate.ControlAlignment = System.Drawing.ContentAlignment.MiddleRight;
			resources.ApplyResources(this.lciAutoActivate, "lciAutoActivate");
			this.lciAutoActivate.Location = new System.Drawing.Point(0, 76);
			this.lciAutoActivate.Name = "lciAutoActivate";
			this.lciAutoActivate.Size = new System.Drawing.Size(162, 22);
			this.lciAutoActivate.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.SupportHorzAlignment;
			this.lciAutoActivate.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
			this.lciAutoActivate.TextSize = new System.Drawing.Size(69, 13);
			this.lciAutoActivate.TextToControlDistance = 5;
			// 
			// emptySpaceItem5
			// 
			this.emptySpaceItem5.AllowHotTrack = false;
			resources.ApplyResources(this.emptySpaceItem5, "emptySpaceItem5");
			this.emptySpaceItem5.Location = new System.Drawing.Point(68, 0);
			this.emptySpaceItem5.MinSize = new System.Drawing.Size(4, 24);
			this.emptySpaceItem5.Name = "emptySpaceItem5";
			this.emptySpaceItem5.Size = new System.Drawing.Size(4, 76);
			this.emptySpaceItem5.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
			this.emptySpaceItem5.TextSize = new System.Drawing.Size(0, 0);
			// 
			// emptySpaceItem6
			// 
			this.emptySpaceItem6.AllowHotTrack = false;
			resources.ApplyResources(this.emptySpaceItem6, "emptySpaceItem6");
			this.emptySpaceItem6.Location = new System.Drawing.Point(322, 22);
			this.emptySpaceItem6.Name = "emptySpaceItem6";
			this.emptySpaceItem6.Size = new System.Drawing.Size(118, 27);
			this.emptySpaceItem6.TextSize = new System.Drawing.Size(0, 0);
			// 
			// layoutControlItem1
			// 
			this.layoutControlItem1.Control = this.btnISQuery;
			resources.ApplyResources(this.layoutControlItem1, "layoutControlItem1");
			this.layoutControlItem1.Location = new System.Drawing.Point(258, 22);
			this.layoutControlItem1.Name = "layoutControlItem1";
			this.layoutControlItem1.Size = new System.Drawing.Size(64, 27);
			this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
			this.layoutControlItem1.TextVisible = false;
			// 
			// layoutControlItem2
			// 
			this.layoutControlItem2.Control = this.ipHost;
			resources.ApplyResources(this.layoutControlItem2, "layoutControlItem2");
			this.layoutControlItem2.Location = new System.Drawing.Point(72, 25);
			this.layoutControlItem2.Name = "layoutControlItem2";
			this.layoutControlItem2.Size = new System.Drawing.Size(92, 26);
			this.layoutControlItem2.TextSize = new System.Drawing.Size(0, 0);
			this.layoutControlItem2.TextVisible = false;
			// 
			// lciTestProgress
			// 
			this.lciTestProgress.Control = this.pbTestProgress;
			resources.ApplyResources(this.lciTestProgress, "lciTestProgress");
			this.lciTestProgress.Location = new System.Drawing.Point(0, 270);
			this.lciTestProgress.MaxSize = new System.Drawing.Size(0, 50);
			this.lciTestProgress.MinSize = new System.Drawing.Size(20, 3);
			this.lciTestProgress.Name = "lciTestProgress";
			this.lciTestProgress.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
			this.lciTestProgress.Size = new System.Drawing.Size(64, 6);
			this.lciTestProgress.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
			this.lciTestProgress.TextSize = new System.Drawing.Size(0, 0);
			this.lciTestProgress.TextVisible = false;
			this.lciTestProgress.TrimClientAreaToControl = false;
			// 
			// lciTest
			// 
			this.lciTest.Control = this.btnTest;
			resources.ApplyResources(this.lciTest, "lciTest");
			this.lciTest.Location = new System.Drawing.Point(0, 243);
			this.lciTest.Name = "lciTest";
			this.lciTest.Size = new System.Drawing.Size(64, 27);
			this.lciTest.TextSize = new System.Drawing.Size(0, 0);
			this.lciTest.TextVisible = false;
			// 
			// emptySpaceItem1
			// 
			this.emptySpaceItem1.AllowHotTrack = false;
			resources.ApplyResources(this.emptySpaceItem1, "emptySpaceItem1");
			this.emptySpaceItem1.Location = new System.Drawing.Point(0, 276);
			this.emptySpaceItem1.MinSize = new System.Drawing.Size(10, 1);
			this.emptySpaceItem1.Name = "emptySpaceItem1";
			this.emptySpaceItem1.Size = new System.Drawing.Size(450, 4);
			this.emptySpaceItem1.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
			this.emptySpaceItem1.TextSize = new System.Drawing.Size(0, 0);
			// 
			// lciStatusText
			// 
			this.lciStatusText.AllowHotTrack = false;
			this.lciStatusText.AppearanceItemCaption.Options.UseTextOptions = true;
			this.lciStatusText.AppearanceItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			resources.ApplyResources(this.lciStatusText, "lciStatusText");
			this.lciStatusText.Location = new System.Drawing.Point(64, 243);
			this.lciStatusText.MaxSize = new System.Drawing.Size(0, 33);
			this.lciStatusText.MinSize = new System.Drawing.Size(10, 10);
			this.lciStatusText.Name = "lciStatusText";
			this.lciStatusText.Size = new System.Drawing.Size(36, 33);
			this.lciStatusText.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
			this.lciStatusText.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
			this.lciStatusText.TextSize = new System.Drawing.Size(0, 0);
			this.lciStatusText.TextVisible = true;
			// 
			// lciTestStatus
			// 
			this.lciTestStatus.AllowHide = false;
			this.lciTestStatus.AllowHotTrack = false;
			this.lciTestStatus.AppearanceItemCaption.Options.UseTextOptions = true;
			this.lciTestStatus.AppearanceItemCaption.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
			resources.ApplyResources(this.lciTestStatus, "lciTestStatus");
			this.lciTestStatus.Location = new System.Drawing.Point(100, 243);
			this.lciTestStatus.MaxSize = new System.Drawing.Size(0, 33);
			this.lciTestStatus.MinSize = new System.Drawing.Size(213, 33);
			this.lciTestStatus.Name = "lciTestStatus";
			this.lciTestStatus.Size = new System.Drawing.Size(350, 33);
			this.lciTestStatus.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
			this.lciTestStatus.TextSize = new System.Drawing.Size(109, 0);
			this.lciTestStatus.TextVisible = true;
			// 
			// lcgAdvancedOptions
			// 
			resources.ApplyResources(this.lcgAdvancedOptions, "lcgAdvancedOptions");
			this.lcgAdvancedOptions.GroupBordersVisible = false;
			this.lcgAdvancedOptions.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.lciQueueInterval,
            this.lciTimeout,
            this.emptySpaceItem9,
            this.lciInterval,
            this.lciResponseTimeout});
			this.lcgAdvancedOptions.Location = new System.Drawing.Point(0, 131);
			this.lcgAdvancedOptions.Name = "lcgAdvancedOptions";
			this.lcgAdvancedOptions.Size = new System.Drawing.Size(450, 100);
			// 
			// lciQueueInterval
			// 
			this.lciQueueInterval.Control = this.spnQueueInterval;
			this.lciQueueInterval.ControlAlignment = System.Drawing.ContentAlignment.MiddleRight;
			resources.ApplyResources(this.lciQueueInterval, "lciQueueInterval");
			this.lciQueueInterval.Location = new System.Drawing.Point(0, 0);
			this.lciQueueInterval.Name = "lciQueueInterval";
			this.lciQueueInterval.Size = new System.Drawing.Size(222, 25);
			this.lciQueueInterval.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.SupportHorzAlignment;
			this.lciQueueInterval.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
			this.lciQueueInterval.TextSize = new System.Drawing.Size(99, 13);
			this.lciQueueInterval.TextToControlDistance = 5;
			// 
			// lciTimeout
			// 
			this.lciTimeout.Control = this.spnTimeout;
			this.lciTimeout.ControlAlignment = System.Drawing.ContentAlignment.MiddleRight;
			resources.ApplyResources(this.lciTimeout, "lciTimeout");
			this.lciTimeout.Location = new System.Drawing.Point(0, 25);
			this.lciTimeout.Name = "lciTimeout";
			this.lciTimeout.Size = new System.Drawing.Size(222, 25);
			this.lciTimeout.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.SupportHorzAlignment;
			this.lciTimeout.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
			this.lciTimeout.TextSize = new System.Drawing.Size(91, 13);
			this.lciTimeout.TextToControlDistance = 5;
			// 
			// emptySpaceItem9
			// 
			this.emptySpaceItem9.AllowHotTrack = false;
			resources.ApplyResources(this.emptySpaceItem9, "emptySpaceItem9");
			this.emptySpaceItem9.Location = new System.Drawing.Point(222, 0);
			this.emptySpaceItem9.MinSize = new System.Drawing.Size(10, 10);
			this.emptySpaceItem9.Name = "emptySpaceItem9";
			this.emptySpaceItem9.Size = new System.Drawing.Size(228, 100);
			this.emptySpaceItem9.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
			this.emptySpaceItem9.TextSize = new System.Drawing.Size(0, 0);
			// 
			// lciInterval
			// 
			this.lciInterval.Control = this.spnInterval;
			this.lciInterval.ControlAlignment = System.Drawing.ContentAlignment.MiddleRight;
			resources.ApplyResources(this.lciInterval, "lciInterval");
			this.lciInterval.Location = new System.Drawing.Point(0, 50);
			this.lciInterval.Name = "lciInterval";
			this.lciInterval.Size = new System.Drawing.Size(222, 25);
			this.lciInterval.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.SupportHorzAlignment;
			this.lciInterval.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
			this.lciInterval.TextSize = new System.Drawing.Size(85, 13);
			this.lciInterval.TextToControlDistance = 5;
			// 
			// lciResponseTimeout
			// 
			this.lciResponseTimeout.Control = this.spnResponseTimeout;
			this.lciResponseTimeout.ControlAlignment = System.Drawing.ContentAlignment.MiddleRight;
			resources.ApplyResources(this.lciResponseTimeout, "lciResponseTimeout");
			this.lciResponseTimeout.Location = new System.Drawing.Point(0, 75);
			this.lciResponseTimeout.Name = "lciResponseTimeout";
			this.lciResponseTimeout.Size = new System.Drawing.Size(222, 25);
			this.lciResponseTimeout.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.SupportHorzAlignment;
			this.lciResponseTimeout.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
			this.lciResponseTimeout.TextSize = new System.Drawing.Size(132, 13);
			this.lciResponseTimeout.TextToControlDistance = 5;
			// 
			// emptySpaceItem8
			// 
			this.emptySpaceItem8.AllowHotTrack = false;
			resources.ApplyResources(this.emptySpaceItem8, "emptySpaceItem8");
			this.emptySpaceItem8.Location = new System.Drawing.Point(0, 231);
			this.emptySpaceItem8.MaxSize = new System.Drawing.Size(0, 10);
			this.emptySpaceItem8.MinSize = new System.Drawing.Size(10, 10);
			this.emptySpaceItem8.Name = "emptySpaceItem8";
			this.emptySpaceItem8.Size = new System.Drawing.Size(450, 10);
			this.emptySpaceItem8.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
			this.emptySpaceItem8.TextSize = new System.Drawing.Size(0, 0);
			// 
			// simpleSeparator2
			// 
			this.simpleSeparator2.AllowHotTrack = false;
			resources.ApplyResources(this.simpleSeparator2, "simpleSeparator2");
			this.simpleSeparator2.Location = new System.Drawing.Point(0, 241);
			this.simpleSeparator2.Name = "simpleSeparator2";
			this.simpleSeparator2.Size = new System.Drawing.Size(450, 2);
			// 
			// lciShowLicenses
			// 
			this.lciShowLicenses.AppearanceItemCaption.ForeColor = ((System.Drawing.Color)(resources.GetObject("lciShowLicenses.AppearanceItemCaption.ForeColor")));
			this.lciShowLicenses.AppearanceItemCaption.Options.UseForeColor = true;
			this.lciShowLicenses.Control = this.lcShowLicenses;
			resources.ApplyResources(this.lciShowLicenses, "lciShowLicenses");
			this.lciShowLicenses.ImageIndex = 0;
			this.lciShowLicenses.Location = new System.Drawing.Point(258, 0);
			this.lciShowLicenses.MinSize = new System.Drawing.Size(140, 22);
			this.lciShowLicenses.Name = "lciShowLicenses";
			this.lciShowLicenses.Size = new System.Drawing.Size(182, 22);
			this.lciShowLicenses.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
			this.lciShowLicenses.TextSize = new System.Drawing.Size(0, 0);
			this.lciShowLicenses.TextVisible = false;
			this.lciShowLicenses.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
			this.lciShowLicenses.Click += new System.EventHandler(this.lciShowLicenses_Click);
			// 
			// lcShowLicenses
			// 
			resources.ApplyResources(this.lcShowLicenses, "lcShowLicenses");
			this.lcShowLicenses.Name = "lcShowLicenses";
			this.lcShowLicenses.StyleController = this.lcAll;
			// 
			// TcpConnectionEditor
			// 
			defaultToolTipController.SetAllowHtmlText(this, ((DevExpress.Utils.DefaultBoolean)(resources.GetObject("$this.AllowHtmlText"))));
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lcAll);
			this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
			this.Name = "TcpConnectionEditor";
			((System.ComponentModel.ISupportInitialize)(this.imageCollection)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lcAll)).EndInit();
			this.lcAll.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.chkDisabled.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbTestProgress.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtPort.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtPassword.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.spnResponseTimeout.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.spnInterval.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.spnTimeout.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.spnQueueInterval.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtName.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chkAutoActivate.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lgrLocalEndpoint)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lgrGeneral)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lciName)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lciDisabled)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lciPort)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lciPassword)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lciAdvanced)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem7)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.simpleSeparator1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.esiConnectionUsage)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem10)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.esiName)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.esiHost)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.esiPassword)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lciAutoActivate)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem5)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem6)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lciTestProgress)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lciTest)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lciStatusText)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lciTestStatus)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lcgAdvancedOptions)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lciQueueInterval)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lciTimeout)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem9)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lciInterval)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lciResponseTimeout)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem8)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.simpleSeparator2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lciShowLicenses)).EndInit();
			this.ResumeLayout(false);

		}
        #endregion

        #region Controls

        private System.ComponentModel.IContainer components;
        private LayoutControl lcAll;
        private LayoutControlGroup layoutControlGroup1;
        private SpinEdit spnQueueInterval;
        private TextEdit txtName;
        private CheckEdit chkAutoActivate;
		private LayoutControlItem lciAutoActivate;
	    private LayoutControlItem lciName;
	    private LayoutControlItem lciQueueInterval;
		private SpinEdit spnTimeout;
	    private LayoutControlItem lciTimeout;
		private SpinEdit spnResponseTimeout;
	    private SpinEdit spnInterval;
		private LayoutControlItem lciInterval;
		private LayoutControlItem lciResponseTimeout;
		private IPAddressControl ipHost;
	    private TextEdit txtPassword;
	    private LayoutControlItem lciPassword;
		private TextEdit txtPort;
	    private LayoutControlItem lciPort;
		private LayoutControlGroup lgrGeneral;
		private LayoutControlGroup lgrLocalEndpoint;
		private DevExpress.XtraLayout.EmptySpaceItem lciStatusText;
		private MarqueeProgressBarControl pbTestProgress;
		private LayoutControlItem lciTestProgress;
		private CheckEdit chkDisabled;
		private LayoutControlItem lciDisabled;
		private SimpleButton btnTest;
		private LayoutControlItem lciTest;
		private EmptySpaceItem emptySpaceItem1;
		private EmptySpaceItem emptySpaceItem3;
		private EmptySpaceItem emptySpaceItem2;
		private ImageCollection imageCollection;
		private EmptySpaceItem lciTestStatus;
		private LabelControl labelControl2;
		private LayoutControlItem lciAdvanced;
		private EmptySpaceItem emptySpaceItem7;
		private LayoutControlGroup lcgAdvancedOptions;
		private EmptySpaceItem emptySpaceItem8;
		private EmptySpaceItem emptySpaceItem9;
		private SimpleSeparator simpleSeparator1;
		private SimpleSeparator simpleSeparator2;
		private EmptySpaceItem esiConnectionUsage;
		private EmptySpaceItem emptySpaceItem10;
		private EmptySpaceItem emptySpaceItem4;
		private EmptySpaceItem esiName;
		private EmptySpaceItem esiHost;
		private EmptySpaceItem esiPassword;
		private EmptySpaceItem emptySpaceItem5;
		private SimpleButton btnISQuery;
		private EmptySpaceItem emptySpaceItem6;
		private LayoutControlItem layoutControlItem1;
		private LayoutControlItem layoutControlItem2;
		private DevExpress.XtraEditors.LabelControl lcShowLicenses;
		private LayoutControlItem lciShowLicenses;

        #endregion
    }
}
