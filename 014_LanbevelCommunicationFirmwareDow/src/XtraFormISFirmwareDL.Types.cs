using System;
using System.Drawing;
using System.Windows.Forms;

using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.Common.Cct.Download;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.MessageLayer;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraSplashScreen;
using log4net;

namespace Lanbevel.Communication.FirmwareDownload
{
    #region Enumerations

    /// <summary>
    /// Order matches the tab pages of the dialog, so the value must not be reordered without
    /// reordering the tabs.
    /// </summary>
    internal enum DialogTab
    {
        /// <summary>
        /// Id for 'Intercom Server' tab.
        /// </summary>
        IntercomServer,
        /// <summary>
        /// Id for 'Cards' tab.
        /// </summary>
        Cards,
        /// <summary>
        /// Id for 'Stations' tab.
        /// </summary>
        Stations,
        /// <summary>
        /// Id for 'SIS Masters' tab.
        /// </summary>
        SISMasters
    }
    /// <summary>
    /// The state the dialog is in; controls are enabled or disabled per state through the
    /// EnableControlsDelegate.
    /// </summary>
    internal enum DialogStates
    {
        /// <summary>
        /// Idle, waiting for user input.
        /// </summary>
        Normal,
        /// <summary>
        /// Reading device data from the system.
        /// </summary>
        GetData,
        /// <summary>
        /// Loading the firmware file.
        /// </summary>
        DownloadFile,
        /// <summary>
        /// Transferring firmware to the devices.
        /// </summary>
        Downloading,
        /// <summary>
        /// Waiting for devices to restart after a download.
        /// </summary>
        Restarting
    }

    /// <summary>
    /// Public because it is part of the contract used by other assemblies to describe how a
    /// hardware revision is checked against a firmware version number; the numeric values are kept
    /// explicit so that stored or transmitted values keep their meaning.
    /// </summary>
    public enum RevCompare
    {
        /// <summary>
        /// Zero is the default value of the enum, so an unset comparison field means no hardware
        /// revision check at all.
        /// </summary>
        NoCompare                    = 0, // No compare
        ConditionalExact             = 1, // Show warning if hardware revison is not exactly the same as the version number
        ConditionalSameOrHigher      = 2, // Show warning if hardware revison is not exactly the same or higher as the version number
        /// <summary>
        /// The strict values 11 and 12 repeat the conditional values 1 and 2 plus ten, so they
        /// express the same comparison as a hard requirement instead of a warning.
        /// </summary>
        Exact                        =11, // No and equality - Hardware version must be the same as the version number
        SameOrHigher                 =12, // No and equality - Hardware version must be equal to or higher than version number
        /// <summary>
        /// SameOrOneHigher accepts exactly two revisions: for a version number of 3, hardware
        /// revisions 3 and 4 pass, and 2 and 5 fail.
        /// </summary>
        SameOrOneHigher              =13, // No and equality - Hardware version must be equal to or a version higher than version number
        /// <summary>
        /// The conditional members (1 and 2) sit below 10 and the strict members start at 11 and
        /// 21, so the numeric range separates warn-only comparisons from hard requirements; new
        /// members must keep to these ranges.
        /// </summary>
        SameOrLower                  =21  // No and equality - Hardware version must be equal to or lower than version number
    }

    #endregion
    #region interface IDataRow & interface IDeviceDataRow
    /// <summary>
    /// Interface for accessing data of DevExpress cells or rows.
    /// </summary>
    public interface IDataRow : IComparable<IDataRow>
    {
        #region Properties

        /// <summary>
        /// Id of the IS node.
        /// </summary>
        byte ISNr { get; set; }

        /// <summary>
        /// Name of the device (Eg. 01.02F or III 100).
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// Current firmware version (Eg. 01.06.02 or 01.60.24).
        /// </summary>
        string Version { get; set; }
        /// <summary>
        /// New firmware version (Eg. 01.08.05 or 02.02.21).
        /// </summary>
        string VersionNew { get; set; }
        /// <summary>
        /// Single step for new firmware version (Eg. 01.07.03 or 02.01.06) for communication with redSENS units.
        /// </summary>
        string VersionNewTemp { get; set; }
        /// <summary>
        /// The state of the firmware download process. (Eg. 'Downloading' or 'Switching Partition')
        /// </summary>
        byte State { get; set; }

        /// <summary>
        /// The text of the state. (can be the same as <see cref="State"/>).
        /// </summary>
        string StateText { get; set; }

        /// <summary>
        /// Progress of the firmware download process in percent.
        /// </summary>
        int Progress { get; set; }

        /// <summary>
        /// Device is able to function as a subprocessor for then Intercom Server or Card, or for subdevices <see cref="Common.DeviceTypes.Rei_II_Addon"/> and <see cref="Common.DeviceTypes.Siptel_II_Addon"/>.)
        /// </summary>
        bool SubProcessor { get; set; }

        /// <summary>
        /// Hardware revision of the device.
        /// </summary>
        byte Revision { get; set; }

        /// <summary>
        /// Row may be added to the selection.
        /// </summary>
        bool AllowedToAddToSelection { get; }
        #endregion
        #region Methods
        	/// <summary>
        	/// Create a <see cref="FirmwareDLData"/> object.
        	/// </summary>
        FirmwareDLData CreateDownloadData();
        #endregion
    }

    /// <summary>
    /// Interface for accessing data of DevExpress cells or rows of a specific device type.
    /// </summary>
    public interface IDeviceDataRow : IDataRow, IComparable<IDataRow>, IComparable<IDeviceDataRow>
    {
        #region Properties

        /// <summary>
        /// Device Type.
        /// </summary>
        byte Type { get; set; }
        /// <summary>
        /// Device type text.
        /// </summary>
        string TypeText { get; set; }
        /// <summary>
        /// Address.
        /// </summary>
        byte Address { get; set; }

        /// <summary>
        /// Device is able to receive firmware downloads, regardless of any abilities to communicate with it.
        /// </summary>
        bool Downloadable { get; set; }
        /// <summary>
        /// Device is currently online.
        /// </summary>
        byte Online { get; set; }
        /// <summary>
        /// Device is currently online text.
        /// </summary>
        string OnlineText { get; set; }
        /// <summary>
        /// Device is a sub device
        /// (eg. Rei II Addon, Siptel II Addon on Redsens)
        /// </summary>
        bool SubDevice { get; set; }
        /// <summary>
        /// Card IS generation.
        /// </summary>
        byte CardISGeneration { get; set; }
        /// <summary>
        /// Extended Station type, for identification of Induction III.
        /// </summary>
        byte ExStationType { get; set; }
        /// <summary>
        /// Device specific (Extended) Download Class to determine firmware files for download, which are basically the same for the device.
        /// </summary>
        byte ExDLClass { get; set; }
        /// <summary>
        /// If device is a client for an extended protocol. (access via extended address)
        /// </summary>
        bool ExtendedClient { get; set; }
        /// <summary>
        /// The extended address of the device. (used only if the device is extended client).
        /// </summary>
        byte ExtendedAddress { get; set; }
        /// <summary>
        /// Driver class id.
        /// </summary>
        byte DriverClass { get; set; }
        /// <summary>
        /// Device is called an 'Card'.
        /// </summary>
        bool IsCard { get; }
        #endregion
    }
    #endregion
    #region interface IMDDeviceRow
    /// <summary>
    /// Interface for accessing data of media descriptor (dg) rows descriptions.
    /// </summary>
    public interface IMDDeviceRow
    {
        #region Properties

        /// <summary>
        /// Device type id.
        /// </summary>
        byte Type { get; set; }
        /// <summary>
        /// Device type name.
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// Device type downloadable.
        /// </summary>
        bool Downloadable { get; set; }
        #endregion
        #region Methods
        	/// <summary>
        	/// Device type and file select check.
        	/// </summary>
        	/// <param name="dataRow">The data row.</param>
        	/// <param name="file">The file / firmware.</param>
        	/// <param name="genericType">If the device type allows generic types.</param>
        bool CheckType(IDataRow dataRow, GEHFile file, bool genericType);
        #endregion
    }
    #endregion
    #region interface ITextTranslation
    /// <summary>
    /// Interface for translating states into texts.
    /// </summary>
    public interface ITextTranslation
    {
        /// <summary>
        /// Text of a state.
        /// </summary>
        /// <param name="state">The state.</param>
        string StateText(State state);
        /// <summary>
        /// Text of a tristate.
        /// </summary>
        /// <param name="tristate">The tristate.</param>
        string TristateText(Tristate tristate);
    }
    #endregion

    /// <summary>
    /// A window for firmware upgrades.
    /// With generic device type selection.
    /// </summary>
    public partial class XtraFormISFirmwareDL : XtraForm, ITextTranslation
    {
        #region Logger

        /// <summary>
        /// A named logger, so the output of this dialog goes to the shared "Communication" logger
        /// configuration instead of a per-class logger.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger("Communication");

        #endregion

        #region Region - Delegates

        /// <summary>
        /// The delegates below let worker or event threads call into the form; Windows Forms
        /// controls must only be touched on the UI thread, so these are used with Invoke or
        /// BeginInvoke.
        /// </summary>
        private delegate IPasswd RequestPasswordDelegate(IISNr isNr);
        private delegate void EnableControlsDelegate(DialogStates dialogState);
        private delegate void SelectTabPageDelegate(DeviceTypes workingOn);
        /// <summary>
        /// Progress is passed as a Byte, so a value from 0 to 100 percent fits.
        /// </summary>
        private delegate void SetProgressDelegate(Byte value);
        private delegate void ShowErrorInfoDelegate(Boolean show);
        /// <summary>
        /// The flag tells whether the offline download ended successfully.
        /// </summary>
        private delegate void HandleOfflineDLFinishedDelegate(Boolean successful);
        #endregion
    }
}
