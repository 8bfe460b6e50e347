/*
 * Holds constants shared by the user-management code: default language, product name, database and
 * default account names, the logon timeout, the settings file name, permission keys and version
 * labels, plus an enum of logon outcomes. UserManagementUtils appends AccountManagementCfgFile to
 * a per-version settings folder. The version labels have the same major-dot-minor form that
 * GetCurrentCctVersionString builds.
 */
namespace Lanbevel.Communication.UserManagement
{
    public static class UserManagementCommon
    {
        /// <summary>
        /// Two-letter ISO 639-1 language code.
        /// </summary>
        public const string DefaultLanguage = "de";

        public const string CCTName = "CCT 800";

        public const string DBMaster = "master";
        public const string DBDefaultUser = "DefaultUser";
        public const string DBDefaultRole = "DefaultRole";

        public const int AutoLogonTimeout = 5; //seconds
        public const int CountOfDefaultUser = 2;

        /// <summary>
        /// This is only the file name; UserManagementUtils.GetUserManagementCfgFile joins it to
        /// LocalApplicationData\Lanbevel\CCT\&lt;major.minor&gt;.
        /// </summary>
        public const string AccountManagementCfgFile = "AccountManagementCfg.xml";

        //For use in ACC permissions ComboBox
        public const string MenuISReceive = "3368";
        /// <summary>
        /// Permission keys stay strings so leading zeros such as in "0408" and "0001" survive;
        /// parsed as numbers, "0001" would become 1.
        /// </summary>
        public const string TreeISBlocksRoot = "0408";
        public const string TreeProject = "0293";
        public const string SubscriberList = "1497";
        public const string SubscriberMenus = "3446";
        public const string SubscriberNaming = "0001";
        public const string SubscriberGeneral = "3469";
        public const string BlocksTimeZones = "3467";
        #region VirtuoSis
        public const string VirtuoSisMasterRoot = "3567";
        public const string VirtuoSisMasterGeneralSettings = "3626";
        public const string VirtuoSisMasterNetworkSettings = "3568";
        public const string VirtuoSisMasterSipSettings = "3569";
        public const string VirtuoSisMasterFileManagement = "3590";
        #endregion
        
        public const string MenuISSearch = "3487";
        public const string MenuISSaveCurrentConnectionInPersistentList = "3422";
        public const string MenuISSaveCurrentConnectionInCurrentCctFile = "3423";
        public const string MenuISSetConnectionFromProject = "3516";
        public const string MenuISDisconnectFromTunnel = "3488";
        public const string MenuISConnectToWANRegion = "3378";
        public const string MenuISDisconnectFromWANRegion = "3379";
        public const string MenuISCheckingForCollisions = "3421";
        public const string MenuISInitializeHandset = "3380";
        public const string MenuISInitializeControlDesk = "3381";
        public const string MenuISResetVolume = "3382";
        public const string MenuISLowerVolume = "3383";
        public const string MenuISPreRecordedAudio = "3384";
        public const string MenuISSurfaceSensing = "3385";
        public const string MenuISStationtest = "3386";
        public const string MenuISActivateConnection = "3516";

        /// <summary>
        /// Each label has the "major.minor" shape GetCurrentCctVersionString returns, so Major 7
        /// and Minor 1 yield "7.1", equal to version71.
        /// </summary>
        public const string version50 = "5.0";
        public const string version51 = "5.1";
        public const string version60 = "6.0";
        public const string version61 = "6.1";
        public const string version70 = "7.0";
        public const string version71 = "7.1";
        public const string version80 = "8.0";
    }

    /// <summary>
    /// Zero and positive members are logon states and every failure is negative, so a result below
    /// zero signals an error without checking each code.
    /// </summary>
    public enum UserManagementResult
    {
        LoggedOut = 0,
        LoggedIn = 1,
        SilentLoggedIn = 2,

        UmNotInitialized = -1,
        ExceptionOccured = -2,
        CurrentUserIsUnknown = -3,

        SilentLogInNotAllowed = -98,
        UnknownError = -99
    }
}
