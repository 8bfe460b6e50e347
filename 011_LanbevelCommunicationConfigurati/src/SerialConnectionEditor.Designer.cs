namespace Lanbevel.Communication.Configuration.Editor {
    partial class SerialConnectionEditor {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SerialConnectionEditor));
            this.defaultToolTipController = new DevExpress.Utils.DefaultToolTipController();
            this.imageCollection = new DevExpress.Utils.ImageCollection();
            this.lcAll = new DevExpress.XtraLayout.LayoutControl();
            this.spnInterval = new DevExpress.XtraEditors.SpinEdit();
            this.lcAdvanced = new DevExpress.XtraEditors.LabelControl();
            this.lcShowLicenses = new DevExpress.XtraEditors.LabelControl();
            this.chkDisabled = new DevExpress.XtraEditors.CheckEdit();
            this.cbHandShake = new DevExpress.XtraEditors.ComboBoxEdit();
            this.cbeComParams = new DevExpress.XtraEditors.ComboBoxEdit();
            this.cbSpeed = new DevExpress.XtraEditors.ComboBoxEdit();
            this.cbPort = new DevExpress.XtraEditors.ComboBoxEdit();
            this.cbStopBits = new DevExpress.XtraEditors.ComboBoxEdit();
            this.cbParity = new DevExpress.XtraEditors.ComboBoxEdit();
            this.cbByteSize = new DevExpress.XtraEditors.ComboBoxEdit();
            this.spnRetries = new DevExpress.XtraEditors.SpinEdit();
            this.btnTest = new DevExpress.XtraEditors.SimpleButton();
            this.spnTimeout = new DevExpress.XtraEditors.SpinEdit();
            this.pbTestProgress = new DevExpress.XtraEditors.MarqueeProgressBarControl();
            this.chkAutoActivate = new DevExpress.XtraEditors.CheckEdit();
            this.spnQueueInterval = new DevExpress.XtraEditors.SpinEdit();
            this.txtName = new DevExpress.XtraEditors.TextEdit();
            this.lciHandShake = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.emptySpaceItem2 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.lciTest = new DevExpress.XtraLayout.LayoutControlItem();
            this.lciTestProgress = new DevExpress.XtraLayout.LayoutControlItem();
            this.lgrGeneral = new DevExpress.XtraLayout.LayoutControlGroup();
            this.lciAdvanced = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem4 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.simpleSeparator2 = new DevExpress.XtraLayout.SimpleSeparator();
            this.lciAutoActivate = new DevExpress.XtraLayout.LayoutControlItem();
            this.lciDisabled = new DevExpress.XtraLayout.LayoutControlItem();
            this.lciComParams = new DevExpress.XtraLayout.LayoutControlItem();
            this.lciPort = new DevExpress.XtraLayout.LayoutControlItem();
            this.lciName = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem11 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.lciShowLicenses = new DevExpress.XtraLayout.LayoutControlItem();
            this.esiConnectionUsage = new DevExpress.XtraLayout.EmptySpaceItem();
            this.emptySpaceItem5 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.emptySpaceItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.emptySpaceItem3 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.emptySpaceItem8 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.esiParameters = new DevExpress.XtraLayout.EmptySpaceItem();
            this.esiName = new DevExpress.XtraLayout.EmptySpaceItem();
            this.esiComPort = new DevExpress.XtraLayout.EmptySpaceItem();
            this.lcgAdvancedOptions = new DevExpress.XtraLayout.LayoutControlGroup();
            this.lciByteSize = new DevExpress.XtraLayout.LayoutControlItem();
            this.lciSpeed = new DevExpress.XtraLayout.LayoutControlItem();
            this.lciParity = new DevExpress.XtraLayout.LayoutControlItem();
            this.lciStopBits = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem7 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.lciQueueInterval = new DevExpress.XtraLayout.LayoutControlItem();
            this.lciRetries = new DevExpress.XtraLayout.LayoutControlItem();
            this.lciTimeout = new DevExpress.XtraLayout.LayoutControlItem();
            this.lciInterval = new DevExpress.XtraLayout.LayoutControlItem();
            this.lciTestStatus = new DevExpress.XtraLayout.EmptySpaceItem();
            this.emptySpaceItem6 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.simpleSeparator1 = new DevExpress.XtraLayout.SimpleSeparator();
            this.emptySpaceItem10 = new DevExpress.XtraLayout.EmptySpaceItem();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lcAll)).BeginInit();
            this.lcAll.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spnInterval.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkDisabled.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbHandShake.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbeComParams.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbSpeed.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbPort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbStopBits.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbParity.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbByteSize.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnRetries.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnTimeout.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbTestProgress.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkAutoActivate.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnQueueInterval.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciHandShake)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciTest)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciTestProgress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lgrGeneral)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciAdvanced)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.simpleSeparator2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciAutoActivate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciDisabled)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciComParams)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem11)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciShowLicenses)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.esiConnectionUsage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.esiParameters)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.esiName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.esiComPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lcgAdvancedOptions)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciByteSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciSpeed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciParity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciStopBits)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciQueueInterval)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciRetries)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciTimeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciInterval)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciTestStatus)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.simpleSeparator1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).BeginInit();
            this.SuspendLayout();
            // 
            // defaultToolTipController
            // 
            this.defaultToolTipController.DefaultController.AutoPopDelay = 10000;
            this.defaultToolTipController.DefaultController.Rounded = true;
            this.defaultToolTipController.DefaultController.ShowBeak = true;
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
            // lcAll
            // 
            this.lcAll.AllowCustomization = false;
            this.lcAll.Controls.Add(this.spnInterval);
            this.lcAll.Controls.Add(this.lcAdvanced);
            this.lcAll.Controls.Add(this.lcShowLicenses);
            this.lcAll.Controls.Add(this.chkDisabled);
            this.lcAll.Controls.Add(this.cbHandShake);
            this.lcAll.Controls.Add(this.cbeComParams);
            this.lcAll.Controls.Add(this.cbSpeed);
            this.lcAll.Controls.Add(this.cbPort);
            this.lcAll.Controls.Add(this.cbStopBits);
            this.lcAll.Controls.Add(this.cbParity);
            this.lcAll.Controls.Add(this.cbByteSize);
            this.lcAll.Controls.Add(this.spnRetries);
            this.lcAll.Controls.Add(this.btnTest);
            this.lcAll.Controls.Add(this.spnTimeout);
            this.lcAll.Controls.Add(this.pbTestProgress);
            this.lcAll.Controls.Add(this.chkAutoActivate);
            this.lcAll.Controls.Add(this.spnQueueInterval);
            this.lcAll.Controls.Add(this.txtName);
            resources.ApplyResources(this.lcAll, "lcAll");
            this.lcAll.HiddenItems.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.lciHandShake});
            this.lcAll.Images = this.imageCollection;
            this.lcAll.Name = "lcAll";
            this.lcAll.Root = this.layoutControlGroup1;
            this.lcAll.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lcAll_MouseMove);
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
            // lcAdvanced
            // 
            resources.ApplyResources(this.lcAdvanced, "lcAdvanced");
            this.lcAdvanced.Name = "lcAdvanced";
            this.lcAdvanced.StyleController = this.lcAll;
            // 
            // lcShowLicenses
            // 
            resources.ApplyResources(this.lcShowLicenses, "lcShowLicenses");
            this.lcShowLicenses.Name = "lcShowLicenses";
            this.lcShowLicenses.StyleController = this.lcAll;
            // 
            // chkDisabled
            // 
            this.chkDisabled.AutoSizeInLayoutControl = true;
            resources.ApplyResources(this.chkDisabled, "chkDisabled");
            this.chkDisabled.Name = "chkDisabled";
            this.chkDisabled.Properties.AllowFocused = false;
            this.chkDisabled.Properties.Caption = resources.GetString("chkDisabled.Properties.Caption");
            this.chkDisabled.StyleController = this.lcAll;
            this.chkDisabled.CheckedChanged += new System.EventHandler(this.chkDisabled_CheckedChanged);
            this.chkDisabled.InvalidValue += new DevExpress.XtraEditors.Controls.InvalidValueExceptionEventHandler(this.chkDisabled_InvalidValue);
            this.chkDisabled.EditValueChanged += new System.EventHandler(this.chkDisabled_EditValueChanged);
            // 
            // cbHandShake
            // 
            resources.ApplyResources(this.cbHandShake, "cbHandShake");
            this.cbHandShake.Name = "cbHandShake";
            this.cbHandShake.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cbHandShake.Properties.Buttons"))))});
            this.cbHandShake.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbHandShake.StyleController = this.lcAll;
            this.cbHandShake.EditValueChanged += new System.EventHandler(this.cbHandShake_EditValueChanged);
            // 
            // cbeComParams
            // 
            resources.ApplyResources(this.cbeComParams, "cbeComParams");
            this.cbeComParams.Name = "cbeComParams";
            this.cbeComParams.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cbeComParams.Properties.Buttons"))))});
            this.cbeComParams.StyleController = this.lcAll;
            this.cbeComParams.SelectedIndexChanged += new System.EventHandler(this.cbeComParams_SelectedIndexChanged);
            // 
            // cbSpeed
            // 
            resources.ApplyResources(this.cbSpeed, "cbSpeed");
            this.cbSpeed.Name = "cbSpeed";
            this.cbSpeed.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cbSpeed.Properties.Buttons"))))});
            this.cbSpeed.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbSpeed.StyleController = this.lcAll;
            this.cbSpeed.EditValueChanged += new System.EventHandler(this.cbSpeed_EditValueChanged);
            // 
            // cbPort
            // 
            resources.ApplyResources(this.cbPort, "cbPort");
            this.cbPort.Name = "cbPort";
            this.cbPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cbPort.Properties.Buttons"))))});
            this.cbPort.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbPort.StyleController = this.lcAll;
            this.cbPort.EditValueChanged += new System.EventHandler(this.cbPort_EditValueChanged);
            // 
            // cbStopBits
            // 
            resources.ApplyResources(this.cbStopBits, "cbStopBits");
            this.cbStopBits.Name = "cbStopBits";
            this.cbStopBits.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cbStopBits.Properties.Buttons"))))});
            this.cbStopBits.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbStopBits.StyleController = this.lcAll;
            this.cbStopBits.EditValueChanged += new System.EventHandler(this.cbStopBits_EditValueChanged);
            // 
            // cbParity
            // 
            resources.ApplyResources(this.cbParity, "cbParity");
            this.cbParity.Name = "cbParity";
            this.cbParity.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cbParity.Properties.Buttons"))))});
            this.cbParity.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbParity.StyleController = this.lcAll;
            this.cbParity.EditValueChanged += new System.EventHandler(this.cbParity_EditValueChanged);
            // 
            // cbByteSize
            // 
            resources.ApplyResources(this.cbByteSize, "cbByteSize");
            this.cbByteSize.Name = "cbByteSize";
            this.cbByteSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cbByteSize.Properties.Buttons"))))});
            this.cbByteSize.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbByteSize.StyleController = this.lcAll;
            this.cbByteSize.EditValueChanged += new System.EventHandler(this.cbByteSize_EditValueChanged);
            // 
            // spnRetries
            // 
            resources.ApplyResources(this.spnRetries, "spnRetries");
            this.spnRetries.Name = "spnRetries";
            this.spnRetries.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.spnRetries.StyleController = this.lcAll;
            this.spnRetries.EditValueChanged += new System.EventHandler(this.spnRetries_EditValueChanged);
            // 
            // btnTest
            // 
            resources.ApplyResources(this.btnTest, "btnTest");
            this.btnTest.Name = "btnTest";
            this.btnTest.StyleController = this.lcAll;
            this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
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
            // pbTestProgress
            // 
            resources.ApplyResources(this.pbTestProgress, "pbTestProgress");
            this.pbTestProgress.Name = "pbTestProgress";
            this.pbTestProgress.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pbTestProgress.Properties.ProgressViewStyle = DevExpress.XtraEditors.Controls.ProgressViewStyle.Solid;
            this.pbTestProgress.Properties.Stopped = true;
            this.pbTestProgress.StyleController = this.lcAll;
            // 
            // chkAutoActivate
            // 
            this.chkAutoActivate.AutoSizeInLayoutControl = true;
            resources.ApplyResources(this.chkAutoActivate, "chkAutoActivate");
            this.chkAutoActivate.Name = "chkAutoActivate";
            this.chkAutoActivate.Properties.Caption = resources.GetString("chkAutoActivate.Properties.Caption");
            this.chkAutoActivate.StyleController = this.lcAll;
            this.chkAutoActivate.ToolTipController = this.defaultToolTipController.DefaultController;
            this.chkAutoActivate.InvalidValue += new DevExpress.XtraEditors.Controls.InvalidValueExceptionEventHandler(this.chkAutoActivate_InvalidValue);
            this.chkAutoActivate.EditValueChanged += new System.EventHandler(this.chkAutoActivate_EditValueChanged);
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
            // lciHandShake
            // 
            this.lciHandShake.Control = this.cbHandShake;
            resources.ApplyResources(this.lciHandShake, "lciHandShake");
            this.lciHandShake.Location = new System.Drawing.Point(188, 0);
            this.lciHandShake.Name = "lciHandShake";
            this.lciHandShake.Size = new System.Drawing.Size(277, 48);
            this.lciHandShake.TextSize = new System.Drawing.Size(60, 13);
            // 
            // layoutControlGroup1
            // 
            resources.ApplyResources(this.layoutControlGroup1, "layoutControlGroup1");
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.emptySpaceItem2,
            this.lciTest,
            this.lciTestProgress,
            this.lgrGeneral,
            this.lcgAdvancedOptions,
            this.lciTestStatus,
            this.emptySpaceItem6,
            this.simpleSeparator1,
            this.emptySpaceItem10});
            this.layoutControlGroup1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup1.Name = "Root";
            this.layoutControlGroup1.Size = new System.Drawing.Size(470, 300);
            this.layoutControlGroup1.TextVisible = false;
            // 
            // emptySpaceItem2
            // 
            this.emptySpaceItem2.AllowHotTrack = false;
            resources.ApplyResources(this.emptySpaceItem2, "emptySpaceItem2");
            this.emptySpaceItem2.Location = new System.Drawing.Point(0, 274);
            this.emptySpaceItem2.MinSize = new System.Drawing.Size(110, 1);
            this.emptySpaceItem2.Name = "emptySpaceItem2";
            this.emptySpaceItem2.Size = new System.Drawing.Size(450, 6);
            this.emptySpaceItem2.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.SupportHorzAlignment;
            this.emptySpaceItem2.TextSize = new System.Drawing.Size(0, 0);
            // 
            // lciTest
            // 
            this.lciTest.Control = this.btnTest;
            resources.ApplyResources(this.lciTest, "lciTest");
            this.lciTest.Location = new System.Drawing.Point(0, 241);
            this.lciTest.Name = "lciTest";
            this.lciTest.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 2);
            this.lciTest.Size = new System.Drawing.Size(81, 25);
            this.lciTest.TextSize = new System.Drawing.Size(0, 0);
            this.lciTest.TextVisible = false;
            // 
            // lciTestProgress
            // 
            this.lciTestProgress.Control = this.pbTestProgress;
            resources.ApplyResources(this.lciTestProgress, "lciTestProgress");
            this.lciTestProgress.Location = new System.Drawing.Point(0, 266);
            this.lciTestProgress.MaxSize = new System.Drawing.Size(0, 50);
            this.lciTestProgress.MinSize = new System.Drawing.Size(20, 3);
            this.lciTestProgress.Name = "lciTestProgress";
            this.lciTestProgress.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.lciTestProgress.Size = new System.Drawing.Size(81, 8);
            this.lciTestProgress.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.SupportHorzAlignment;
            this.lciTestProgress.TextSize = new System.Drawing.Size(0, 0);
            this.lciTestProgress.TextVisible = false;
            this.lciTestProgress.TrimClientAreaToControl = false;
            // 
            // lgrGeneral
            // 
            resources.ApplyResources(this.lgrGeneral, "lgrGeneral");
            this.lgrGeneral.GroupBordersVisible = false;
            this.lgrGeneral.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.lciAdvanced,
            this.emptySpaceItem4,
            this.simpleSeparator2,
            this.lciAutoActivate,
            this.lciDisabled,
            this.lciComParams,
            this.lciPort,
            this.lciName,
            this.emptySpaceItem11,
            this.lciShowLicenses,
            this.esiConnectionUsage,
            this.emptySpaceItem5,
            this.emptySpaceItem1,
            this.emptySpaceItem3,
            this.emptySpaceItem8,
            this.esiParameters,
            this.esiName,
            this.esiComPort});
            this.lgrGeneral.Location = new System.Drawing.Point(0, 0);
            this.lgrGeneral.Name = "lgrGeneral";
            this.lgrGeneral.Size = new System.Drawing.Size(450, 129);
            // 
            // lciAdvanced
            // 
            this.lciAdvanced.Control = this.lcAdvanced;
            resources.ApplyResources(this.lciAdvanced, "lciAdvanced");
            this.lciAdvanced.ImageIndex = 1;
            this.lciAdvanced.Location = new System.Drawing.Point(0, 108);
            this.lciAdvanced.Name = "lciAdvanced";
            this.lciAdvanced.Size = new System.Drawing.Size(140, 21);
            this.lciAdvanced.TextSize = new System.Drawing.Size(109, 16);
            this.lciAdvanced.Click += new System.EventHandler(this.lciAdvanced_Click);
            // 
            // emptySpaceItem4
            // 
            this.emptySpaceItem4.AllowHotTrack = false;
            resources.ApplyResources(this.emptySpaceItem4, "emptySpaceItem4");
            this.emptySpaceItem4.Location = new System.Drawing.Point(140, 108);
            this.emptySpaceItem4.Name = "emptySpaceItem4";
            this.emptySpaceItem4.Size = new System.Drawing.Size(310, 21);
            this.emptySpaceItem4.TextSize = new System.Drawing.Size(0, 0);
            // 
            // simpleSeparator2
            // 
            this.simpleSeparator2.AllowHotTrack = false;
            resources.ApplyResources(this.simpleSeparator2, "simpleSeparator2");
            this.simpleSeparator2.Location = new System.Drawing.Point(0, 106);
            this.simpleSeparator2.Name = "simpleSeparator2";
            this.simpleSeparator2.Size = new System.Drawing.Size(450, 2);
            // 
            // lciAutoActivate
            // 
            this.lciAutoActivate.Control = this.chkAutoActivate;
            this.lciAutoActivate.ControlAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            resources.ApplyResources(this.lciAutoActivate, "lciAutoActivate");
            this.lciAutoActivate.Location = new System.Drawing.Point(0, 73);
            this.lciAutoActivate.MinSize = new System.Drawing.Size(101, 23);
            this.lciAutoActivate.Name = "lciAutoActivate";
            this.lciAutoActivate.Size = new System.Drawing.Size(140, 23);
            this.lciAutoActivate.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.SupportHorzAlignment;
            this.lciAutoActivate.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.lciAutoActivate.TextSize = new System.Drawing.Size(69, 13);
            this.lciAutoActivate.TextToControlDistance = 5;
            // 
            // lciDisabled
            // 
            this.lciDisabled.Control = this.chkDisabled;
            this.lciDisabled.ControlAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            resources.ApplyResources(this.lciDisabled, "lciDisabled");
            this.lciDisabled.Location = new System.Drawing.Point(140, 73);
            this.lciDisabled.MinSize = new System.Drawing.Size(79, 23);
            this.lciDisabled.Name = "lciDisabled";
            this.lciDisabled.Size = new System.Drawing.Size(124, 23);
            this.lciDisabled.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.SupportHorzAlignment;
            this.lciDisabled.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.lciDisabled.TextSize = new System.Drawing.Size(44, 13);
            this.lciDisabled.TextToControlDistance = 5;
            // 
            // lciComParams
            // 
            this.lciComParams.Control = this.cbeComParams;
            this.lciComParams.ControlAlignment = System.Drawing.ContentAlignment.MiddleRight;
            resources.ApplyResources(this.lciComParams, "lciComParams");
            this.lciComParams.Location = new System.Drawing.Point(70, 49);
            this.lciComParams.MinSize = new System.Drawing.Size(144, 24);
            this.lciComParams.Name = "lciComParams";
            this.lciComParams.Size = new System.Drawing.Size(194, 24);
            this.lciComParams.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.SupportHorzAlignment;
            this.lciComParams.TextSize = new System.Drawing.Size(0, 0);
            this.lciComParams.TextVisible = false;
            // 
            // lciPort
            // 
            this.lciPort.Control = this.cbPort;
            this.lciPort.ControlAlignment = System.Drawing.ContentAlignment.MiddleRight;
            resources.ApplyResources(this.lciPort, "lciPort");
            this.lciPort.Location = new System.Drawing.Point(70, 25);
            this.lciPort.MinSize = new System.Drawing.Size(144, 24);
            this.lciPort.Name = "lciPort";
            this.lciPort.Size = new System.Drawing.Size(194, 24);
            this.lciPort.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.SupportHorzAlignment;
            this.lciPort.TextSize = new System.Drawing.Size(0, 0);
            this.lciPort.TextVisible = false;
            // 
            // lciName
            // 
            this.lciName.Control = this.txtName;
            this.lciName.ControlAlignment = System.Drawing.ContentAlignment.MiddleRight;
            resources.ApplyResources(this.lciName, "lciName");
            this.lciName.Location = new System.Drawing.Point(70, 0);
            this.lciName.Name = "lciName";
            this.lciName.Size = new System.Drawing.Size(194, 25);
            this.lciName.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.lciName.TextSize = new System.Drawing.Size(0, 0);
            this.lciName.TextToControlDistance = 0;
            this.lciName.TextVisible = false;
            // 
            // emptySpaceItem11
            // 
            this.emptySpaceItem11.AllowHotTrack = false;
            resources.ApplyResources(this.emptySpaceItem11, "emptySpaceItem11");
            this.emptySpaceItem11.Location = new System.Drawing.Point(264, 0);
            this.emptySpaceItem11.MaxSize = new System.Drawing.Size(0, 95);
            this.emptySpaceItem11.MinSize = new System.Drawing.Size(10, 95);
            this.emptySpaceItem11.Name = "emptySpaceItem11";
            this.emptySpaceItem11.Size = new System.Drawing.Size(10, 96);
            this.emptySpaceItem11.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.SupportHorzAlignment;
            this.emptySpaceItem11.TextSize = new System.Drawing.Size(0, 0);
            // 
            // lciShowLicenses
            // 
            this.lciShowLicenses.AppearanceItemCaption.ForeColor = ((System.Drawing.Color)(resources.GetObject("lciShowLicenses.AppearanceItemCaption.ForeColor")));
            this.lciShowLicenses.AppearanceItemCaption.Options.UseForeColor = true;
            this.lciShowLicenses.Control = this.lcShowLicenses;
            resources.ApplyResources(this.lciShowLicenses, "lciShowLicenses");
            this.lciShowLicenses.ImageIndex = 0;
            this.lciShowLicenses.Location = new System.Drawing.Point(274, 0);
            this.lciShowLicenses.MinSize = new System.Drawing.Size(140, 22);
            this.lciShowLicenses.Name = "lciShowLicenses";
            this.lciShowLicenses.Size = new System.Drawing.Size(166, 22);
            this.lciShowLicenses.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.SupportHorzAlignment;
            this.lciShowLicenses.TextSize = new System.Drawing.Size(0, 0);
            this.lciShowLicenses.TextVisible = false;
            this.lciShowLicenses.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
            this.lciShowLicenses.Click += new System.EventHandler(this.lciShowLicenses_Click);
            // 
            // esiConnectionUsage
            // 
            this.esiConnectionUsage.AllowHotTrack = false;
            this.esiConnectionUsage.AppearanceItemCaption.Options.UseTextOptions = true;
            this.esiConnectionUsage.AppearanceItemCaption.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.esiConnectionUsage, "esiConnectionUsage");
            this.esiConnectionUsage.Location = new System.Drawing.Point(274, 22);
            this.esiConnectionUsage.MinSize = new System.Drawing.Size(10, 24);
            this.esiConnectionUsage.Name = "esiConnectionUsage";
            this.esiConnectionUsage.Size = new System.Drawing.Size(166, 50);
            this.esiConnectionUsage.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.SupportHorzAlignment;
            this.esiConnectionUsage.TextSize = new System.Drawing.Size(109, 0);
            this.esiConnectionUsage.TextVisible = true;
            this.esiConnectionUsage.TextChanged += new System.EventHandler(this.esiConnectionUsage_TextChanged);
            // 
            // emptySpaceItem5
            // 
            this.emptySpaceItem5.AllowHotTrack = false;
            resources.ApplyResources(this.emptySpaceItem5, "emptySpaceItem5");
            this.emptySpaceItem5.Location = new System.Drawing.Point(274, 72);
            this.emptySpaceItem5.MinSize = new System.Drawing.Size(104, 24);
            this.emptySpaceItem5.Name = "emptySpaceItem5";
            this.emptySpaceItem5.Size = new System.Drawing.Size(166, 24);
            this.emptySpaceItem5.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.SupportHorzAlignment;
            this.emptySpaceItem5.TextSize = new System.Drawing.Size(0, 0);
            // 
            // emptySpaceItem1
            // 
            this.emptySpaceItem1.AllowHotTrack = false;
            resources.ApplyResources(this.emptySpaceItem1, "emptySpaceItem1");
            this.emptySpaceItem1.Location = new System.Drawing.Point(440, 0);
            this.emptySpaceItem1.MinSize = new System.Drawing.Size(10, 10);
            this.emptySpaceItem1.Name = "emptySpaceItem1";
            this.emptySpaceItem1.Size = new System.Drawing.Size(10, 96);
            this.emptySpaceItem1.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.SupportHorzAlignment;
            this.emptySpaceItem1.TextSize = new System.Drawing.Size(0, 0);
            // 
            // emptySpaceItem3
            // 
            this.emptySpaceItem3.AllowHotTrack = false;
            resources.ApplyResources(this.emptySpaceItem3, "emptySpaceItem3");
            this.emptySpaceItem3.Location = new System.Drawing.Point(0, 96);
            this.emptySpaceItem3.MaxSize = new System.Drawing.Size(0, 10);
            this.emptySpaceItem3.MinSize = new System.Drawing.Size(10, 10);
            this.emptySpaceItem3.Name = "emptySpaceItem3";
            this.emptySpaceItem3.Size = new System.Drawing.Size(450, 10);
            this.emptySpaceItem3.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.SupportHorzAlignment;
            this.emptySpaceItem3.TextSize = new System.Drawing.Size(0, 0);
            // 
            // emptySpaceItem8
            // 
            this.emptySpaceItem8.AllowHotTrack = false;
            resources.ApplyResources(this.emptySpaceItem8, "emptySpaceItem8");
            this.emptySpaceItem8.Location = new System.Drawing.Point(66, 0);
            this.emptySpaceItem8.MinSize = new System.Drawing.Size(4, 24);
            this.emptySpaceItem8.Name = "emptySpaceItem8";
            this.emptySpaceItem8.Size = new System.Drawing.Size(4, 73);
            this.emptySpaceItem8.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.SupportHorzAlignment;
            this.emptySpaceItem8.TextSize = new System.Drawing.Size(0, 0);
            // 
            // esiParameters
            // 
            this.esiParameters.AllowHotTrack = false;
            resources.ApplyResources(this.esiParameters, "esiParameters");
            this.esiParameters.Location = new System.Drawing.Point(0, 48);
            this.esiParameters.Name = "esiParameters";
            this.esiParameters.Size = new System.Drawing.Size(66, 25);
            this.esiParameters.TextSize = new System.Drawing.Size(109, 0);
            this.esiParameters.TextVisible = true;
            // 
            // esiName
            // 
            this.esiName.AllowHotTrack = false;
            resources.ApplyResources(this.esiName, "esiName");
            this.esiName.Location = new System.Drawing.Point(0, 0);
            this.esiName.Name = "esiName";
            this.esiName.Size = new System.Drawing.Size(66, 24);
            this.esiName.TextSize = new System.Drawing.Size(109, 0);
            this.esiName.TextVisible = true;
            // 
            // esiComPort
            // 
            this.esiComPort.AllowHotTrack = false;
            resources.ApplyResources(this.esiComPort, "esiComPort");
            this.esiComPort.Location = new System.Drawing.Point(0, 24);
            this.esiComPort.Name = "esiComPort";
            this.esiComPort.Size = new System.Drawing.Size(66, 24);
            this.esiComPort.TextSize = new System.Drawing.Size(109, 0);
            this.esiComPort.TextVisible = true;
            // 
            // lcgAdvancedOptions
            // 
            resources.ApplyResources(this.lcgAdvancedOptions, "lcgAdvancedOptions");
            this.lcgAdvancedOptions.GroupBordersVisible = false;
            this.lcgAdvancedOptions.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.lciByteSize,
            this.lciSpeed,
            this.lciParity,
            this.lciStopBits,
            this.emptySpaceItem7,
            this.lciQueueInterval,
            this.lciRetries,
            this.lciTimeout,
            this.lciInterval});
            this.lcgAdvancedOptions.Location = new System.Drawing.Point(0, 129);
            this.lcgAdvancedOptions.Name = "lcgAdvancedOptions";
            this.lcgAdvancedOptions.Size = new System.Drawing.Size(450, 100);
            // 
            // lciByteSize
            // 
            this.lciByteSize.Control = this.cbByteSize;
            resources.ApplyResources(this.lciByteSize, "lciByteSize");
            this.lciByteSize.Location = new System.Drawing.Point(242, 50);
            this.lciByteSize.Name = "lciByteSize";
            this.lciByteSize.Size = new System.Drawing.Size(208, 25);
            this.lciByteSize.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.lciByteSize.TextSize = new System.Drawing.Size(109, 13);
            // 
            // lciSpeed
            // 
            this.lciSpeed.Control = this.cbSpeed;
            resources.ApplyResources(this.lciSpeed, "lciSpeed");
            this.lciSpeed.Location = new System.Drawing.Point(242, 0);
            this.lciSpeed.Name = "lciSpeed";
            this.lciSpeed.Size = new System.Drawing.Size(208, 25);
            this.lciSpeed.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.lciSpeed.TextSize = new System.Drawing.Size(109, 13);
            // 
            // lciParity
            // 
            this.lciParity.Control = this.cbParity;
            resources.ApplyResources(this.lciParity, "lciParity");
            this.lciParity.Location = new System.Drawing.Point(242, 25);
            this.lciParity.Name = "lciParity";
            this.lciParity.Size = new System.Drawing.Size(208, 25);
            this.lciParity.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.lciParity.TextSize = new System.Drawing.Size(109, 13);
            // 
            // lciStopBits
            // 
            this.lciStopBits.Control = this.cbStopBits;
            resources.ApplyResources(this.lciStopBits, "lciStopBits");
            this.lciStopBits.Location = new System.Drawing.Point(242, 75);
            this.lciStopBits.Name = "lciStopBits";
            this.lciStopBits.Size = new System.Drawing.Size(208, 25);
            this.lciStopBits.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.lciStopBits.TextSize = new System.Drawing.Size(109, 13);
            // 
            // emptySpaceItem7
            // 
            this.emptySpaceItem7.AllowHotTrack = false;
            resources.ApplyResources(this.emptySpaceItem7, "emptySpaceItem7");
            this.emptySpaceItem7.Location = new System.Drawing.Point(224, 0);
            this.emptySpaceItem7.MaxSize = new System.Drawing.Size(0, 96);
            this.emptySpaceItem7.MinSize = new System.Drawing.Size(10, 96);
            this.emptySpaceItem7.Name = "emptySpaceItem7";
            this.emptySpaceItem7.Size = new System.Drawing.Size(18, 100);
            this.emptySpaceItem7.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.SupportHorzAlignment;
            this.emptySpaceItem7.TextSize = new System.Drawing.Size(0, 0);
            // 
            // lciQueueInterval
            // 
            this.lciQueueInterval.Control = this.spnQueueInterval;
            this.lciQueueInterval.ControlAlignment = System.Drawing.ContentAlignment.MiddleRight;
            resources.ApplyResources(this.lciQueueInterval, "lciQueueInterval");
            this.lciQueueInterval.Location = new System.Drawing.Point(0, 0);
            this.lciQueueInterval.Name = "lciQueueInterval";
            this.lciQueueInterval.Size = new System.Drawing.Size(224, 25);
            this.lciQueueInterval.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.lciQueueInterval.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.lciQueueInterval.TextSize = new System.Drawing.Size(99, 13);
            this.lciQueueInterval.TextToControlDistance = 5;
            // 
            // lciRetries
            // 
            this.lciRetries.Control = this.spnRetries;
            this.lciRetries.ControlAlignment = System.Drawing.ContentAlignment.MiddleRight;
            resources.ApplyResources(this.lciRetries, "lciRetries");
            this.lciRetries.Location = new System.Drawing.Point(0, 25);
            this.lciRetries.Name = "lciRetries";
            this.lciRetries.Size = new System.Drawing.Size(224, 25);
            this.lciRetries.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.lciRetries.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.lciRetries.TextSize = new System.Drawing.Size(38, 13);
            this.lciRetries.TextToControlDistance = 5;
            // 
            // lciTimeout
            // 
            this.lciTimeout.Control = this.spnTimeout;
            this.lciTimeout.ControlAlignment = System.Drawing.ContentAlignment.MiddleRight;
            resources.ApplyResources(this.lciTimeout, "lciTimeout");
            this.lciTimeout.Location = new System.Drawing.Point(0, 50);
            this.lciTimeout.Name = "lciTimeout";
            this.lciTimeout.Size = new System.Drawing.Size(224, 25);
            this.lciTimeout.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.lciTimeout.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.lciTimeout.TextSize = new System.Drawing.Size(91, 13);
            this.lciTimeout.TextToControlDistance = 5;
            // 
            // lciInterval
            // 
            this.lciInterval.Control = this.spnInterval;
            this.lciInterval.ControlAlignment = System.Drawing.ContentAlignment.MiddleRight;
            resources.ApplyResources(this.lciInterval, "lciInterval");
            this.lciInterval.Location = new System.Drawing.Point(0, 75);
            this.lciInterval.Name = "lciInterval";
            this.lciInterval.Size = new System.Drawing.Size(224, 25);
            this.lciInterval.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.lciInterval.TextSize = new System.Drawing.Size(109, 13);
            // 
            // lciTestStatus
            // 
            this.lciTestStatus.AllowHotTrack = false;
            this.lciTestStatus.AppearanceItemCaption.BorderColor = ((System.Drawing.Color)(resources.GetObject("lciTestStatus.AppearanceItemCaption.BorderColor")));
            this.lciTestStatus.AppearanceItemCaption.Options.UseBorderColor = true;
            this.lciTestStatus.AppearanceItemCaption.Options.UseTextOptions = true;
            this.lciTestStatus.AppearanceItemCaption.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.lciTestStatus, "lciTestStatus");
            this.lciTestStatus.Location = new System.Drawing.Point(101, 241);
            this.lciTestStatus.MaxSize = new System.Drawing.Size(0, 33);
            this.lciTestStatus.MinSize = new System.Drawing.Size(213, 33);
            this.lciTestStatus.Name = "lciTestStatus";
            this.lciTestStatus.Size = new System.Drawing.Size(349, 33);
            this.lciTestStatus.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.SupportHorzAlignment;
            this.lciTestStatus.TextSize = new System.Drawing.Size(109, 0);
            this.lciTestStatus.TextVisible = true;
            // 
            // emptySpaceItem6
            // 
            this.emptySpaceItem6.AllowHotTrack = false;
            resources.ApplyResources(this.emptySpaceItem6, "emptySpaceItem6");
            this.emptySpaceItem6.Location = new System.Drawing.Point(0, 229);
            this.emptySpaceItem6.MaxSize = new System.Drawing.Size(0, 10);
            this.emptySpaceItem6.MinSize = new System.Drawing.Size(10, 10);
            this.emptySpaceItem6.Name = "emptySpaceItem6";
            this.emptySpaceItem6.Size = new System.Drawing.Size(450, 10);
            this.emptySpaceItem6.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.SupportHorzAlignment;
            this.emptySpaceItem6.TextSize = new System.Drawing.Size(0, 0);
            // 
            // simpleSeparator1
            // 
            this.simpleSeparator1.AllowHotTrack = false;
            resources.ApplyResources(this.simpleSeparator1, "simpleSeparator1");
            this.simpleSeparator1.Location = new System.Drawing.Point(0, 239);
            this.simpleSeparator1.Name = "simpleSeparator1";
            this.simpleSeparator1.Size = new System.Drawing.Size(450, 2);
            // 
            // emptySpaceItem10
            // 
            this.emptySpaceItem10.AllowHotTrack = false;
            resources.ApplyResources(this.emptySpaceItem10, "emptySpaceItem10");
            this.emptySpaceItem10.Location = new System.Drawing.Point(81, 241);
            this.emptySpaceItem10.Name = "emptySpaceItem10";
            this.emptySpaceItem10.Size = new System.Drawing.Size(20, 33);
            this.emptySpaceItem10.TextSize = new System.Drawing.Size(0, 0);
            // 
            // SerialConnectionEditor
            // 
            this.defaultToolTipController.SetAllowHtmlText(this, ((DevExpress.Utils.DefaultBoolean)(resources.GetObject("$this.AllowHtmlText"))));
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lcAll);
            this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.Name = "SerialConnectionEditor";
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lcAll)).EndInit();
            this.lcAll.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.spnInterval.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkDisabled.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbHandShake.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbeComParams.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbSpeed.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbPort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbStopBits.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbParity.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbByteSize.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnRetries.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnTimeout.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbTestProgress.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkAutoActivate.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnQueueInterval.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciHandShake)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciTest)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciTestProgress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lgrGeneral)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciAdvanced)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.simpleSeparator2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciAutoActivate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciDisabled)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciComParams)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem11)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciShowLicenses)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.esiConnectionUsage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.esiParameters)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.esiName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.esiComPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lcgAdvancedOptions)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciByteSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciSpeed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciParity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciStopBits)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciQueueInterval)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciRetries)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciTimeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciInterval)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciTestStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.simpleSeparator1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraLayout.LayoutControl lcAll;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraEditors.SpinEdit spnRetries;
        private DevExpress.XtraEditors.SpinEdit spnQueueInterval;
        private DevExpress.XtraEditors.TextEdit txtName;
        private DevExpress.XtraEditors.SpinEdit spnTimeout;
        private DevExpress.XtraEditors.CheckEdit chkAutoActivate;
        private DevExpress.XtraEditors.ComboBoxEdit cbSpeed;
        private DevExpress.XtraEditors.ComboBoxEdit cbHandShake;
        private DevExpress.XtraEditors.ComboBoxEdit cbPort;
        private DevExpress.XtraEditors.ComboBoxEdit cbStopBits;
        private DevExpress.XtraEditors.ComboBoxEdit cbParity;
        private DevExpress.XtraEditors.ComboBoxEdit cbByteSize;
        private DevExpress.XtraLayout.LayoutControlItem lciHandShake;
        private DevExpress.XtraEditors.MarqueeProgressBarControl pbTestProgress;
        private DevExpress.XtraLayout.LayoutControlItem lciTestProgress;
        private DevExpress.XtraEditors.CheckEdit chkDisabled;
        private DevExpress.XtraEditors.SimpleButton btnTest;
        private DevExpress.XtraLayout.LayoutControlItem lciTest;
        private DevExpress.XtraLayout.LayoutControlGroup lgrGeneral;
        private DevExpress.XtraEditors.LabelControl lcShowLicenses;
        private DevExpress.Utils.ImageCollection imageCollection;
        private DevExpress.XtraEditors.ComboBoxEdit cbeComParams;
        private DevExpress.XtraLayout.LayoutControlItem lciQueueInterval;
        private DevExpress.XtraLayout.LayoutControlItem lciRetries;
        private DevExpress.XtraLayout.LayoutControlItem lciTimeout;
        private DevExpress.XtraLayout.LayoutControlItem lciByteSize;
        private DevExpress.XtraLayout.LayoutControlItem lciParity;
        private DevExpress.XtraLayout.LayoutControlItem lciSpeed;
        private DevExpress.XtraLayout.LayoutControlItem lciStopBits;
        private DevExpress.XtraEditors.LabelControl lcAdvanced;
        private DevExpress.XtraLayout.LayoutControlItem lciAdvanced;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem4;
        private DevExpress.XtraLayout.LayoutControlGroup lcgAdvancedOptions;
        private DevExpress.XtraLayout.SimpleSeparator simpleSeparator2;
        private DevExpress.XtraLayout.EmptySpaceItem lciTestStatus;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem6;
        private DevExpress.XtraLayout.SimpleSeparator simpleSeparator1;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem10;
        private DevExpress.Utils.DefaultToolTipController defaultToolTipController;
        private DevExpress.XtraLayout.LayoutControlItem lciAutoActivate;
        private DevExpress.XtraLayout.LayoutControlItem lciDisabled;
        private DevExpress.XtraLayout.LayoutControlItem lciComParams;
        private DevExpress.XtraLayout.LayoutControlItem lciPort;
        private DevExpress.XtraLayout.LayoutControlItem lciName;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem11;
        private DevExpress.XtraLayout.LayoutControlItem lciShowLicenses;
        private DevExpress.XtraLayout.EmptySpaceItem esiConnectionUsage;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem5;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem1;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem3;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem7;
        private DevExpress.XtraEditors.SpinEdit spnInterval;
        private DevExpress.XtraLayout.LayoutControlItem lciInterval;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem8;
        private DevExpress.XtraLayout.EmptySpaceItem esiParameters;
        private DevExpress.XtraLayout.EmptySpaceItem esiName;
        private DevExpress.XtraLayout.EmptySpaceItem esiComPort;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem2;
    }
}
