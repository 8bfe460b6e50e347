using System;
using System.Collections.Generic;
using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Defines;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Errors of the licence administration (names as the dialogs and LicenseAdminMsgs use them;
    /// the dialogs show the text "LicenseAdminError." + name).
    /// </summary>
    public enum LicenseAdminError
    {
        NONE,
        CONNECT,
        CPU_UNREACHABLE,
        LICENSE_CPU_UNREACHABLE,
        LICENSE_SRV_UNREACHABLE,
        SYNCHRONIZATION_FAILED,
        INVALID_INPUT_VALUES,
        NO_EQUAL_PASSWORD,
        PARAMETER_ERROR,
        ErrorNoISConnected,
        FillTree,
        ReadOnly,
        UpdateProdDefs
    }

    /// <summary>
    /// Which side DoSynchronisation brings up to date: the intercom servers, the licence server or both.
    /// DBTOIS (from the configuration data to the intercom servers) is the intercom server side.
    /// </summary>
    [Flags]
    public enum SyncDirections
    {
        IntercomServer = 1,
        Server = 2,
        BothDirections = IntercomServer | Server,
        DBTOIS = IntercomServer
    }

    internal delegate void LicenseAdminGetDataStepCallback(LicenseAdminGetDataStep step);

    public delegate void LicenseAdminProdDefsEventHandler(IDictionary<Int16, string> prodDefs);
    public delegate void LicenseAdminISSerialNrChanged(IISNr isNr, String serialNumber);
    public delegate void LicenseAdminISPlatform(IISNr isNr, Platforms platform);
    public delegate void LicenseAdminErrorEventHandler(IISNr isNr, LicenseAdminError licenseAdminError);
    public delegate void LicenseAdminSpecErrorEventHandler(LicenseAdminError licenseAdminError, String specialText);
    public delegate void LicenseAdminSyncTaskErrorEventHandler(IISNr isNr, byte licenseIndex, SyncCommandTypes syncCommand, String specialText);
    public delegate void LicenseAdminSyncTaskFinishedEventHandler(IISNr isNr, byte licenseIndex, SyncAddOnAction addOnAction);
    public delegate void LicenseAdminSyncTaskActivationCodeEventHandler(string activationCode);
    public delegate void LicenseAdminDataEventHandler(IISNr isNr, ILicenseInfos data);
    public delegate void LicenseAdminISInfoEventHandler(IISNr isNr, string name, string serialNr, byte centralFlags,
        IntercomServerTypes type, IDownloadDataCards cards, IVersionInfo version);
    public delegate void LicenseAdminISMarkForRestartEventHandler(IISNr isNr, bool deactivationsDone);
}
