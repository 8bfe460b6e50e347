using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using System;
using System.Drawing;

namespace IPStationConfig.IPStation
{
    /// <summary>
    /// This Class hold all settings of the settings dialog of Ipconfig.
    /// </summary>
    public class AppSettings
    {
        /// <summary>
        /// This has no initializer, so it starts at the enum's default value until a loaded file or
        /// the UI sets it.
        /// </summary>
        private DockVisibility _dockPanelVisibility;
        private string _ProgramVersion = "0.0";
        private string _DefaultIPAddress = "192.168.0.100";
        private string _DefaultSubnetMask = "255.255.255.0";
        private string _DefaultRouterIP = "192.168.0.255";
        private string _DefaultCentralIP = "192.168.0.1";
        private int _DefaultFirstPort = 16400;
        private string _PingTargetIP = "192.168.0.1";
        private string _DeviceName = "";
        /// <summary>
        /// The list is created here so a fresh instance never hands out a null list. A loaded file
        /// replaces it through the public setter.
        /// </summary>
        private MruList _MruRecentConfigs = new MruList();
        /// <summary>
        /// Modified is the starting write mode, so only changed settings are written until the user
        /// picks another mode.
        /// </summary>
        private WriteSettingsTypeE _WriteSettingsType = WriteSettingsTypeE.Modified;
        private bool _AutoQuerySettings = true;
        /// <summary>
        /// This is a template string. The "{ip4}" token is kept literally here and is only expanded
        /// by code that applies the template.
        /// </summary>
        private string _DefaultCallNrString = "1{ip4}";
        private string _DefaultDescriptionString = "IpBox #1{ip4}";
        /// <summary>
        /// The initial value and the increment below go together with the templates when numbering
        /// is applied.
        /// </summary>
        private int _DefaultInitialValue = 100;
        private int _DefaultIncrement = 1;
        private BarDockStyle _ToolBarDockStyle = BarDockStyle.Top;
        /// <summary>
        /// The width starts at 1, not 0, so a panel restored from defaults is never given a zero
        /// width.
        /// </summary>
        private int _DockPanelWidth = 1;
        private bool _FullScreen;
        /// <summary>
        /// Empty location and size mark that no window layout has been stored yet. A saved file
        /// overwrites both.
        /// </summary>
        private Point _WindowPosition = Point.Empty;
        private Size _WindowSize = Size.Empty;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to build this class. The field
        /// initializers above are the values that stay in place for any element missing from the
        /// settings file.
        /// </summary>
        public AppSettings()
        {
        }

        /// <summary>
        /// Stores location and size of the last exit so it can be restored at start.
        /// </summary>
        public Point WindowLocation
        {
            // Every public get/set pair here is written to and read from the XML file by name.
            // Renaming a property makes old files lose that value silently, and it falls back to
            // its default.
            get { return _WindowPosition; }
            set { _WindowPosition = value; }
        }

        /// <summary>
        /// Stores location and size of the last exit so it can be restored at start.
        /// </summary>
        public Size WindowSize
        {
            get { return _WindowSize; }
            set { _WindowSize = value; }
        }

        /// <summary>
        /// Set or Get the Version string of the current IPConfig program.
        /// </summary>
        public string ProgramVersion
        {
            // WriteSettings overwrites this with the running assembly version before each save, so
            // a value set elsewhere does not persist.
            get { return _ProgramVersion; }
            set { _ProgramVersion = value; }
        }

        /// <summary>
        /// Set or Get the IP Address of the IPBox.
        /// </summary>
        public string DefaultIPAddress
        {
            get { return _DefaultIPAddress; }
            set { _DefaultIPAddress = value; }
        }

        /// <summary>
        /// Set or Get the Subnetmask the Station Box uses.
        /// </summary>
        public string DefaultSubnetMask
        {
            get { return _DefaultSubnetMask; }
            set { _DefaultSubnetMask = value; }
        }

        /// <summary>
        /// Set or Get the default Router Address of the Station Box.
        /// </summary>
        public string DefaultRouterIP
        {
            get { return _DefaultRouterIP; }
            set { _DefaultRouterIP = value; }
        }

        /// <summary>
        /// Set or Get the default IP-Address of the central.
        /// </summary>
        public string DefaultCentralIP
        {
            get { return _DefaultCentralIP; }
            set { _DefaultCentralIP = value; }
        }

        /// <summary>
        /// Set or Get the default First Port used for the IpBox Configuration.
        /// </summary>
        public int DefaultFirstPort
        {
            get { return _DefaultFirstPort; }
            set { _DefaultFirstPort = value; }
        }

        /// <summary>
        /// Set or Get the default IP-Address for the Test Ping.
        /// </summary>
        public string PingTargetIP
        {
            get { return _PingTargetIP; }
            set { _PingTargetIP = value; }
        }

        /// <summary>
        /// Set or Get the Station Devcice Name
        /// </summary>
        public string DeviceName
        {
            get { return _DeviceName; }
            set { _DeviceName = value; }
        }

        /// <summary>
        /// Contains an ordered list of up to ten 
        /// recently-used settings list
        /// dropdown control.
        /// </summary>
        public MruList MruRecentSettings
        {
            get { return _MruRecentConfigs; }
            set { _MruRecentConfigs = value; }
        }

        /// <summary>
        /// Set or Get the Write settings process type ( None, all, or only modified ).
        /// </summary>
        public WriteSettingsTypeE WriteSettingsType
        {
            get { return _WriteSettingsType; }
            set { _WriteSettingsType = value; }
        }

        /// <summary>
        /// If on, the program starts with a query of all settings.
        /// Set or Get if the program should automatically read all settings at startup.
        /// </summary>
        public bool AutoQuerySettings
        {
            get { return _AutoQuerySettings; }
            set { _AutoQuerySettings = value; }
        }

        /// <summary>
        /// Set or Get the default Call Number string that should be applied to the editors.
        /// </summary>
        public string DefaultCallNrString
        {
            get { return _DefaultCallNrString; }
            set { _DefaultCallNrString = value; }
        }

        /// <summary>
        /// Set or Get the default description string. That string will be used to filled in automatically at the description editor event.
        /// </summary>
        public string DefaultDescriptionString
        {
            get { return _DefaultDescriptionString; }
            set { _DefaultDescriptionString = value; }
        }

        /// <summary>
        /// Set or Get the Default Initial Value, that is used when applying a default call number or description string.
        /// </summary>
        public int DefaultInitialValue
        {
            get { return _DefaultInitialValue; }
            set { _DefaultInitialValue = value; }
        }

        /// <summary>
        /// Set or Get the Default Increment value, that is used when applying a default call number or description string.
        /// </summary>
        public int DefaultIncrement
        {
            get { return _DefaultIncrement; }
            set { _DefaultIncrement = value; }
        }

        /// <summary>
        /// Stores the Toolbar settings.
        /// Set or Get the Dock Style of the Main Window.
        /// </summary>
        public BarDockStyle ToolBarDockStyle
        {
            get { return _ToolBarDockStyle; }
            set { _ToolBarDockStyle = value; }
        }

        /// <summary>
        /// Stores the Docking Panel settings.
        /// Set or Get the Visibility of the Search Panel.
        /// </summary>
        public DockVisibility DockPanelVisibility
        {
            get { return _dockPanelVisibility; }
            set { _dockPanelVisibility = value; }
        }

        /// <summary>
        /// Set or Get the Additional Panel Width.
        /// </summary>
        public int DockPanelWidth
        {
            get { return _DockPanelWidth; }
            set { _DockPanelWidth = value; }
        }

        /// <summary>
        /// Set or Get the "Maximize" settings of the Main window.
        /// </summary>
        public bool FullScreen
        {
            get { return _FullScreen; }
            set { _FullScreen = value; }
        }
    }
}
