using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// These are messages for detecting and configuring an EE880 config manager and managing its
    /// flash directory.
    /// </summary>
    public interface IEE880Msgs : IMessageGroup
    {
        /// <summary>
        /// Checks if device is a EE880 config manager
        /// </summary>
        /// <param name="isNr">IS Number</param>
        /// <param name="tag">Tag at IS</param>
        /// <param name="address">Address of device</param>
        /// <returns>True, if device is a EE880 config manager</returns>
        IDataReceived IsEE880(IISNr isNr, byte tag, IAddress address);

        /// <summary>
        /// Returns call number of EE880, if available
        /// </summary>
        /// <param name="isNr">IS Number</param>
        /// <param name="address">Address of device</param>
        /// <returns>Call number of EE880, if available</returns>
        ICallNr GetInfo(IISNr isNr, IAddress address);

        /// <summary>
        /// Configuration of EE880
        /// </summary>
        /// <param name="callNr">Call number of unit - can be "CallNr Any" if no CIS300/400 conencted</param>
        /// <param name="todo">Defines config/key config file</param>
        /// <param name="data">Data</param>
        bool Config(ICallNr callNr, byte todo, ushort data);

        /// <summary>
        /// This clears the configuration stored on the unit.
        /// </summary>
        bool ClearConfig(ICallNr callNr);

        /// <summary>
        /// This returns the raw flash directory.
        /// </summary>
        IDataReceived GetFlashDir(ICallNr callNr);

        /// <summary>
        /// This resets the flash directory.
        /// </summary>
        bool ResetFlashDir(ICallNr callNr);

        /// <summary>
        /// The counts of key-config and config entries are written together with a checksum.
        /// </summary>
        bool SetFlashDir(ICallNr callNr, ushort keyConfigCount, ushort configCount, ushort checksum);

        /// <summary>
        /// This reads a config entry by its 16-bit key.
        /// </summary>
        string GetConfigData(ICallNr callNr, ushort key);

        /// <summary>
        /// This reads a key-config entry by its 16-bit key.
        /// </summary>
        string GetKeyConfigData(ICallNr callNr, ushort key);

        /// <summary>
        /// This writes a config entry under its key.
        /// </summary>
        bool WriteConfigData(ICallNr callNr, ushort key, string data);

        /// <summary>
        /// This writes a key-config entry under its key.
        /// </summary>
        bool WriteKeyConfigData(ICallNr callNr, ushort key, string data);

        /// <summary>
        /// This returns the unit's 16-bit download counter.
        /// </summary>
        ushort DownloadCounter(ICallNr callNr);
    }
}
