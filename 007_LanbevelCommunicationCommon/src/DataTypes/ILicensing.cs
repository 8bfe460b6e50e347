namespace Lanbevel.Communication.Common.DataTypes
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Common base of all license entries; LicEntryType tells which concrete entry it is.
    /// </summary>
    public interface ILicenseDataBase : ICloneable, IComparable<ILicenseDataBase>
    {
        LicenseEntryTypes LicEntryType { get; set; }

        /// <summary>
        /// Number of bytes this entry takes up when stored as bytes.
        /// </summary>
        byte DataLen { get; }

        /// <summary>
        /// Reads the content from a byte array
        /// </summary>
        /// <param name="data">byte array</param>
        /// <param name="offset">start index in array</param>
        bool FromBytes(byte[] data, byte offset);

        /// <summary>
        /// returns the class as text
        /// </summary>
        /// <returns>text representation</returns>
        string ToString();
    }

    /// <summary>
    /// License-specific data
    /// </summary>
    public interface ILicenseInfo : ICloneable, IComparable<ILicenseInfo>
    {
        /// <summary>
        /// intecom server number
        /// </summary>
        Lanbevel.Common.DataTypes.IISNr ISNr { get; set; }

        /// <summary>
        /// Target server for a license move, used together with SyncCommandTypes.MoveLicToIS.
        /// </summary>
        Lanbevel.Common.DataTypes.IISNr MoveLicenseToISNr { get; set; }

        /// <summary>
        /// address of license holder
        /// </summary>
        IAddress Address { get; set; }

        /// <summary>
        /// license dataset
        /// </summary>
        IList<ILicenseDataBase> LicenseData { get; set; }

        /// <summary>
        /// The live data entry of this license; it is read-only here and comes from the
        /// implementation.
        /// </summary>
        ILicLiveData LiveData { get; }

        /// <summary>
        /// Unlike DeactCode, the activation code can be set from outside.
        /// </summary>
        ILicActivationCode ActCode { get; set; }

        ILicActivationCode DeactCode { get; }

        /// <summary>
        /// List of all sync commands
        /// </summary>
        IList<ILicSyncCommand> SyncCmds { get; }

        /// <summary>
        /// Run time key for demo license
        /// </summary>
        ILicRuntimeKey RuntimeKey { get; set; }

        /// <summary>
        /// license key
        /// </summary>
        string LicenseKey { get; }

        /// <summary>
        /// Removes every entry in LicenseData that has the given type.
        /// </summary>
        void RemoveDataOfType(LicenseEntryTypes entryType);
    }

    public interface ILicLiveData : ILicenseDataBase, ICloneable, IComparable<ILicenseDataBase>
    {
        /// <summary>
        /// license index
        /// </summary>
        byte LicenseIndex { get; set; }

        /// <summary>
        /// product ID
        /// </summary>
        short ProductID { get; set; }

        /// <summary>
        /// license type
        /// </summary>
        short LicenseType { get; set; }

        /// <summary>
        /// IS address
        /// </summary>
        byte Address { get; set; }

        /// <summary>
        /// generation
        /// </summary>
        byte Generation { get; set; }

        /// <summary>
        /// license serial (0 - FFFF)
        /// </summary>
        string SerialNumber { get; set; }

        /// <summary>
        /// license checksum
        /// </summary>
        short LicChecksum { get; set; }

        /// <summary>
        /// timeout
        /// </summary>
        ushort Timeout { get; set; }

        /// <summary>
        /// License key in text form, derived by the implementation and read-only.
        /// </summary>
        string LicenseKey { get; }
    }

    public interface ILicActivationCode : ILicenseDataBase, ICloneable, IComparable<ILicenseDataBase>
    {
        /// <summary>
        /// Activation or deactivation code kept as text; LicEntryType tells which one it is.
        /// </summary>
        string Code { get; set; }
    }

    /// <summary>
    /// License sync command
    /// </summary>
    public interface ILicSyncCommand : ILicenseDataBase, ICloneable, IComparable<ILicenseDataBase>
    {
        /// <summary>
        /// Sync command to be executed
        /// </summary>
        SyncCommandTypes CommandType { get; set; }

        /// <summary>
        /// Source is attachement of another device
        /// </summary>
        IAddress FromAddress { get; set; }

        /// <summary>
        /// address in target card
        /// </summary>
        IAddress ToAddress { get; set; }

        /// <summary>
        /// action to apply on attached device
        /// </summary>
        SyncAddOnAction AddOnAction { get; set; }
    }

    /// <summary>
    /// Run time key for demo license
    /// </summary>
    public interface ILicRuntimeKey : ILicenseDataBase, ICloneable, IComparable<ILicenseDataBase>
    {
        /// <summary>
        /// Key
        /// </summary>
        uint Key { get; set; }
    }

    /// <summary>
    /// Sync task of the license administration
    /// </summary>
    public interface ILicAdminSyncTask : ICloneable, IComparable<ILicAdminSyncTask>
    {
        /// <summary>
        /// The action this task performs; the other fields hold its arguments.
        /// </summary>
        SyncCommandTypes SyncCommand { get; set; }

        Lanbevel.Common.DataTypes.IISNr ISNr { get; set; }

        /// <summary>
        /// Serial number and checksum of the server, passed in through CreateNewTask.
        /// </summary>
        int ISSerialNr { get; set; }

        int ISChecksum { get; set; }

        byte LicenseIndex { get; set; }

        IAddress FromAddress { get; set; }

        IAddress ToAddress { get; set; }

        ILicenseInfo LicenseInfo { get; set; }

        LicenseHandlingErrorTypes HandlingError { get; set; }

        SyncAddOnAction AddOnAction { get; set; }

        /// <summary>
        /// Flag byte for a SetCentralFlags task, set through the CreateNewTask overload that takes
        /// it.
        /// </summary>
        byte CentralFlags { get; set; }
    }

    /// <summary>
    /// List of sync tasks of the license administration
    /// </summary>
    public interface ILicAdminSyncTasks : IList<ILicAdminSyncTask>
    {
        /// <summary>
        /// Overload that creates a task for setting central flags.
        /// </summary>
        ILicAdminSyncTask CreateNewTask(Lanbevel.Common.DataTypes.IISNr isNr, byte centralFlags);

        ILicAdminSyncTask CreateNewTask(Lanbevel.Common.DataTypes.IISNr isNr, byte licenseIndex, SyncCommandTypes syncCommand, ILicenseInfo licInfo, int isSerialNr, int isChecksum);

        void RemoveTasksForISLic(Lanbevel.Common.DataTypes.IISNr isNr, byte licenseIndex);

        /// <summary>
        /// Returns the matching task; with the ILicAdminSyncTask return type, a miss is likely null
        /// rather than a bool.
        /// </summary>
        ILicAdminSyncTask HasSyncCommandForISLic(Lanbevel.Common.DataTypes.IISNr isNr, byte licenseIndex, SyncCommandTypes syncCommand);

        bool HasDeactTaskForThisLic(ILicAdminSyncTask srcTask);

        ILicAdminSyncTasks GetTasksForISLic(Lanbevel.Common.DataTypes.IISNr isNr, byte licenseIndex);

        ILicAdminSyncTasks GetTasksForSyncCommand(SyncCommandTypes syncCommand);

        IList<Lanbevel.Common.DataTypes.IISNr> GetAffectedISs();

        ILicAdminSyncTasks GetTasksForIS(Lanbevel.Common.DataTypes.IISNr isNr);

        /// <summary>
        /// Returns the tasks as a list ordered by LicenseIndex.
        /// </summary>
        ILicAdminSyncTasks SortByLicenseIndex();
    }

    /// <summary>
    /// List of the license infos of an intercom server.
    /// </summary>
    public interface ILicenseInfos : IList<ILicenseInfo>
    {
    }
}
