using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Interface that defines all messages belonging to the device standard
    /// </summary>
	public interface IDeviceMsgs : IMessageGroup
    {
        /// <summary>
        /// Transparent intercom messages for communication with third party hardware
        /// </summary>
        /// <param name="callNr">Call number of peripheral unit - can be "CallNr Any" if no CIS300/400 conencted</param>
        /// <param name="type">Message type (E.g. potentialfree=0x4f)</param>
        /// <param name="command">Command (E.g. potentialfree=0x02)</param>
        /// <param name="data">Data (E.g. potentialfree=3 bytes)</param>
        /// <returns>True=Successful, False=Device does not confirm, null=No answer</returns>
        IDataReceived TransparentMessage(ICallNr callNr, byte type, byte command, string data);

        /// <summary>
        /// Transparent intercom command for communication with third party hardware
        /// </summary>
        /// <param name="callNr">Call number of peripheral unit - can be "CallNr Any" if no CIS300/400 conencted</param>
        /// <param name="command">Command (E.g. Kamstrup HIU call1=0x06, call2=0x07)</param>
        /// <param name="data">Data</param>
        /// <returns>True=Successful, False=Device does not confirm, null=No answer</returns>
        IDataReceived TransparentCmdMessage(ICallNr callNr, byte command, string data);

        /// <summary>
        /// Transparent intercom messages with no answer for communication with third party hardware
        /// </summary>
        /// <param name="callNr">Call number of peripheral unit - can be "CallNr Any" if no CIS300/400 conencted</param>
        /// <param name="type">Message type (E.g. potentialfree=0x4f)</param>
        /// <param name="command">Command (E.g. potentialfree=0x02)</param>
        /// <param name="data">Data (E.g. potentialfree=3 bytes)</param>
        /// <returns>True=Successful, False=Failed</returns>
        bool TransparentMessageNoAnswer(ICallNr callNr, byte type, byte command, string data);

        /// <summary>
        /// Returns cell sensing calibration levels from DT6xx speech set
        /// </summary>
        /// <param name="isNr">IS Number of the selected IS - can be "IS Any" (empty)</param>
        /// <param name="callNr">Call number of the selected DT6xx speech set - can be "CallNr Any" (e.g. 070a) if no CIS300/400 conencted</param>
        /// <param name="adr">Main address of the selected IS (empty if no CIS300/400 conencted)</param>
        /// <param name="connISNr">IS number of the intercom server (IS), which has a power output connection to the subscriber (ICV) - can be "IS Any" (empty)</param>
        /// <param name="icxAdr">Main address of the given ISNr and used ICV (can be "Address Any" (empty))</param>
        /// <returns>All cell sensing calibration levels wrapped in a DataReceived class</returns>
        IDataReceived ReadCellSensing(IISNr isNr, ICallNr callNr, IAddress adr, IISNr connISNr, IAddress icxAdr);

        /// <summary>
        /// Writes cell sensing calibration levels to a DT6xx speech set
        /// </summary>
        /// <param name="isNr">IS Number of the selected IS - can be "IS Any" (empty)</param>
        /// <param name="callNr">Call number of the selected DT6xx speech set - can be "CallNr Any" (e.g. 070a) if no CIS300/400 conencted</param>
        /// <param name="adr">Main address of the selected IS (empty if no CIS300/400 conencted)</param>
        /// <param name="connISNr">IS number of the intercom server (IS), which has a power output connection to the subscriber (ICV) - can be "IS Any" (empty)</param>
        /// <param name="icxAdr">Main address of the given ISNr and used ICV (can be "Address Any" (empty))</param>
        /// <param name="calibMode">Calibration mode (can be 0-9; Attention: Using value 5 will shutdown listen mode on DT6xx);
        /// The value returned when the cell sensing calibration is started ('Read Cell Sensing Values') has to be reentered.</param>
        /// <returns>All cell sensing calibration levels wrapped in a DataReceived class</returns>
        IDataReceived WriteCellSensing(IISNr isNr, ICallNr callNr, IAddress adr, IISNr connISNr, IAddress icxAdr, byte calibMode);

        /// <summary>
        /// Simulates taking the DT6xx speech set handset off the base station and transferring it back, i.e. always on hook position
        /// 'AldMsg Handset/Hook Setting'
        /// </summary>
        /// <param name="isNr">IS Number of the selected IS - can be "IS Any" (empty)</param>
        /// <param name="address">Main address of the selected IS - can be "Address Any" (empty)</param>
        /// <param name="instDeinst">Handset statusbyte: 0x01 handset installed; 0x02 handset deinstalled</param>
        /// <returns>True if successful, otherwise false.</returns>
        bool Handset(IISNr isNr, IAddress address, byte instDeinst);

        /// <summary>
        /// Simulates taking the DT6xx speech set handset off the base station and transferring it back, i.e. always on hook position
        /// Same as Handset(isNr, address, 1)
        /// for "AldMsg Handset/Hook Setting"
        /// </summary>
        /// <param name="isNr">IS Number of the selected IS - can be "IS Any" (empty)</param>
        /// <param name="address">Main address of the selected IS - can be "Address Any" (empty)</param>
        /// <returns>True if successful, otherwise false.</returns>
        bool InstallHandset(IISNr isNr, IAddress address);

        /// <summary>
        /// Simulates releasing the DT6xx speech set handset from the base station, i.e. always off hook position
        /// Same as Handset(isNr, address, 2)
        /// for "AldMsg Handset/Hook Setting"
        /// </summary>
        /// <param name="isNr">IS Number of the selected IS - can be "IS Any" (empty)</param>
        /// <param name="address">Main address of the selected IS - can be "Address Any" (empty)</param>
        /// <returns>True if successful, otherwise false.</returns>
        bool DeinstallHandset(IISNr isNr, IAddress address);
    }
}
