using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common.DataTypes;
using System;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Interface that defines all messages belonging to the access system standard
    /// </summary>
	public interface IAccessMsgs : IMessageGroup
	{
        /// <summary>
        /// Returns all ISs with their corresponding IS numbers whose access subscriber data (UIDs) match the specified conditions
        /// </summary>
        /// <param name="isNr">IS Number of the selected IS - can be "IS Any" (empty)</param>
        /// <param name="passwd">Password (when using local programming of ET706-R readers with own power supply)
        /// - e.g. Connection.Connect("09a060a0ffff", 0x4e);</param>
        /// <param name="receiveConditionId">One of the following; if none of them is set, all entries will be taken if not empty:
        /// Get UIDs of ET706-R/QR from C7205 AMS (a1ff80a08003) or CIS300/400 Intercom server (a1ff83600003); Note: This method outputs 16 UIDs whereas GetUIDs has a slightly different behavior and only outputs 15 UIDs in theses cases. Non-empty UIDs on the reader are ignored (e.g. a100);
        /// 0x00 Get UIDs of XR7xxx readers with memory from broadcast (a1ff80000001); XR7xxx reader is used if "00" has been read on the master from inside the sleeve; Note: different behavior of GetUIDs; This method outputs 16 UIDs whereas GetUIDs has a slightly different behavior and only outputs up to 15 UIDs in these cases; Non-empty UIDs on the reader are ignored (e.g. a100);
        /// 0x01 Get UIDs of ET706-R/QR with memory from broadcast (a1ff80000002); Note: different behavior of GetUIDs; This method outputs 16 UIDs whereas GetUIDs has a slightly different behavior and only outputs up to 15 UIDs in these cases; Non-empty UIDs on the reader are ignored (e.g. a100);
        /// 0x02 Get UIDs of ET706-R/QR (Plug-In Unit++) with memory from broadcast (a1ff80000003)</param>
        ISubscriberInfos GetAccessSubscribers(IISNr isNr, ushort passwd, int receiveConditionId);

        /// <summary>
        /// Sets all configuration settings of an ET706-R/QR
        /// </summary>
        /// <param name="address">Main address of IS containing the ET706-R/QR - can be "Address Any" (empty)</param>
        /// <param name="callNr">Call number of the selected ET706-R/QR - can be "CallNr Any" (empty)</param>
        /// <param name="parameters">Configuration of an ET706-R/QR</param>
        /// <returns>True or False depending on whether the configuration was set successfully</returns>
        bool SetConfigData(IISNr isNr, IAddress address, ICallNr callNr, IERX00Parameters parameters);

        /// <summary>
        /// Returns all configuration settings of an ET706-R/QR
        /// </summary>
        /// <param name="address">Main address of IS containing the ET706-R/QR - can be "Address Any" (empty)</param>
        /// <returns>One ERX00ParamsStruct if configuration data is available - null if no data is currently available</returns>
        IERX00Parameters GetConfigData(IISNr isNr, IAddress address);

        /// <summary>
        /// Returns the currently set values of ICx Access codes from a specified C7205 AMS server or a CIS300/400 Intercom server
        /// 'AldMsg Get Access Codes'
        /// </summary>
        /// <param name="address">Main address of IS containing the ICx</param>
        /// <returns>One ISAccessCodesStruct containing currently set ICx Access code values</returns>
        IISAccessCodes GetISAccessCodes(IISNr isNr, IAddress address);

        /// <summary>
        /// Sets a list of ICx Access codes of a specified C7205 AMS server or a CIS300/400 Intercom server
        /// 'AldMsg Alarm Codes'
        /// </summary>
        /// <param name="isNr">IS which should be controlled - can be "IS Any" (empty)</param>
        /// <param name="isType">Type of selected IS: 17=C7205 AMS; 22=CIS300/400 Intercom server</param>
        /// <param name="callNr">Call number of IP unit - can be "CallNr Any" (e.g. 080a)</param>
        /// <param name="address">Main address of IS containing the ICx</param>
        /// <returns>True or False depending on whether the ICx Access codes were set successfully</returns>
        bool SetISAccessCodes(IISNr isNr, IntercomServerTypes isType, ICallNr callNr, IAddress address, IISAccessCodes accessCodes);

        /// <summary>
        /// Removes a list of ICx Access codes of a specified C7205 AMS server or a CIS300/400 Intercom server
        /// 'AldMsg Remove Access Codes'
        /// </summary>
        /// <param name="isNr">IS which should be controlled - can be "IS Any" (empty)</param>
        /// <param name="isType">Type of selected IS: 17=C7205 AMS; 22=CIS300/400 Intercom server</param>
        /// <param name="callNr">Call number of IP unit - can be "CallNr Any" (e.g. 080a)</param>
        /// <param name="address">Main address of IS containing the ICx</param>
        /// <returns>True or False depending on whether the ICx Access codes were set successfully</returns>
        bool RemoveISAccessCodes(IISNr isNr, IntercomServerTypes isType, ICallNr callNr, IAddress address, IISAccessCodes accessCodes);

        /// <summary>
        /// Generates an event whenever an enabled UID has been read on all ET706-R/QR and XR7xxx or
        /// the details of an ET706-R/QR configuration have been changed.
        /// 'AldMsg Tag Read'
        /// </summary>
		event TagReadEventHandler OnTagRead;
        /// <summary>
        /// Generates an event whenever a UID has been read on an ET706-R/QR or XR7xxx.
        /// 'AldMsg UID received'
        /// </summary>
		event UIDReceivedEventHandler OnUIDReceived;
        /// <summary>
        /// Generates an event whenever configuration data of an ET706-R/QR has been received.
        /// 'AldMsg UIDs to receive'
        /// </summary>
		event UIDsToReceiveEventHandler OnUIDsToReceive;
        /// <summary>
        /// Generates an event whenever a UID has been read on an ET706-R/QR or XR7xxx and forwarded;
        /// It also occurs after configuration data of an ET706-R/QR has been sent.
        /// 'AldMsg UID sent'
        /// </summary>
		event UIDSentEventHandler OnUIDSent;

        /// <summary>
        /// Returns the status of all ET706-R/QR, which are connected to an IS, matching the source IS number 
        /// and whether their UIDs match a specified access subscriber level and given password
        /// 'AldMsg Get Access Subscribers (by Password)'
        /// </summary>
        /// <param name="isNr">IS Number of the selected IS - can be "IS Any" (empty)</param>
        /// <param name="passwd">Password (when using local programming of ET706-R readers with own power supply)
        /// - e.g. Connection.Connect("09a060a0ffff", 0x4e);</param>
        /// <returns>All ISs with their corresponding IS numbers whose access subscriber data of ET706-R/QR or XR7xxx readers match the specified conditions</returns>
        ISubscriberInfos GetAccessSubscribers(IISNr isNr, ushort passwd);

        /// <summary>
        /// Returns the status of all ET706-R/QR, which are connected to an IS, matching the source IS number 
        /// and whether their UIDs match a specified access subscriber level and given password from AMS.
        /// 'AldMsg Get Access Subscribers (by Password)'
        /// </summary>
        /// <param name="isNr">IS Number of the selected IS - can be "IS Any" (empty)</param>
        /// <returns>All ISs with their corresponding IS numbers whose access subscriber data of ET706-R/QR or XR7xxx readers match the specified conditions</returns>
        ISubscriberInfos GetAccessSubscribers(IISNr isNr);

        /// <summary>
        /// Returns the door opener status
        /// 'AldMsg Get Door Opener'
        /// </summary>
        /// <param name="isNr">IS which should be controlled - can be "IS Any" (empty)</param>
        /// <param name="address">Main address of IS - can be "Address Any" (empty) to generically control the first IS online</param>
        /// <returns>One DoorOpenerStruct if the door opener status of the selected IS is available - null if no data is currently available</returns>
        IDoorOpener GetDoorOpener(IISNr isNr, IAddress address);

        /// <summary>
        /// Sets UIDs of all reader types (ET706-R/QR or XR7xxx) with memory to availability (valid/invalid) status or local programming status.
        /// 'AldMsg Access Codes'
        /// </summary>
        /// <param name="accessCodes">UID and its availability status</param>
        /// <param name="callNr">Call number of the selected ET706-R/QR or XR7xxx - can be "CallNr Any" (empty)</param>
        /// <returns>True or False depending on whether the UID could be set successfully</returns>
        bool SetAccessCodes(ICallNr callNr, IAccessCodes accessCodes);

        /// <summary>
        /// Sets UIDs of a reader type ET706-R/QR without memory to valid or invalid status.
        /// 'AldMsg Write Access Key'
        /// </summary>
        /// <param name="accessCode">UID and its validity status</param>
        /// <param name="callNr">Call number of the selected ET706-R/QR - can be "CallNr Any" (empty)</param>
        /// <returns>True or False depending on whether the UID could be set successfully</returns>
        bool SetUID(ICallNr callNr, IAccessCode accessCode);

        /// <summary>
        /// Returns the currently read UIDs of ET706-R/QR (Plug-In Unit++) with memory.
        /// 'AldMsg Get Access Codes'
        /// </summary>
        /// <param name="callNr">Call number of the selected ET706-R/QR - can be "CallNr Any" (empty)</param>
        /// <returns>One UidsStruct containing valid, invalid and local programming UIDs of all reader types ET706-R/QR or XR7xxx</returns>
        IAccessCodes GetUIDs(ICallNr callNr);

        /// <summary>
        /// Returns the currently read valid UIDs of reader types ET706-R/QR (Plug-In Unit++) with memory or XR7xxx.
        /// For ET706-R/QR Plug In Unit+ die UIDs local programming status (E with 8th byte > 0) are returned,
        /// All other UIDs are not displayed
        /// 'AldMsg Get Access Codes'
        /// </summary>
        /// <param name="callNr">Call number of the selected ET706-R/QR or XR7xxx - can be "CallNr Any" (empty)</param>
        /// <returns>One UidsStruct containing valid UIDs of ET706-R/QR (Plug-In Unit++) or XR7xxx</returns>
        IAccessCodes GetUIDs(ICallNr callNr, int receiveConditionId);

        /// <summary>
        /// Removes UIDs of a ET706-R/QR (Plug-In Unit++) or an XR7xxx with memory.
        /// 'AldMsg Clear Access Codes'
        /// </summary>
        /// <param name="callNr">Call number of the selected ET706-R/QR or XR7xxx - can be "CallNr Any" (empty)</param>
        /// <returns>True or False depending on whether the UID could be set successfully</returns>
        bool ClearUIDs(ICallNr callNr);

        /// <summary>
        /// Operates an ET706-R/QR or ET706-P/PQ green or red LED or an XR7xxx green LED on a reader type ET706-R/QR or XR7xxx until a new state occurs.
        /// 'AldMsg ET706R LED'
        /// </summary>
        /// <param name="callNr">Call number of the selected ET706-R/QR or XR7xxx - can be "CallNr Any" (empty)</param>
        /// <param name="mode">One of the following LED modes:
        /// 0x00 no LEDs active depending on master states
        /// 0x10 red LED off, 0x11 red LED on, 0x12 red LED slow blinking, 0x13 red LED fast blinking, 0x14 red LED short blink three times
        /// 0x20 green LED off, 0x21 green LED on, 0x22 green LED slow blinking, 0x23 green LED fast blinking, 0x24 green LED short blink three times</param>
        /// <returns>True or False depending on whether the LED was set successfully</returns>
        bool SetLED(ICallNr callNr, byte mode);

        /// <summary>
        /// Operates both LEDs of an ET706-R/QR or XR7xxx permanently with opened or locked check or operates an XR7xxx green LED with opened or locked check.
        /// 'AldMsg ET706-R/QRMode'
        /// </summary>
        /// <param name="callNr">Call number of the selected ET706-R/QR or XR7xxx - can be "CallNr Any" (empty)</param>
        /// <param name="mode">One of the following LED modes:
        /// 0x00: off; 0x01: opened; 0x02: locked</param>
        /// <returns>True or False depending on whether the LED was set successfully</returns>
        bool SetReaderMode(ICallNr callNr, ReaderModeDetails mode);

        /// <summary>
        /// Returns the file states of both ET706-R/QR LEDs or the XR7xxx green LED.
        /// 'AldMsg Get LED State (by Mode)'
        /// </summary>
        /// <param name="callNr">Call number of the selected ET706-R/QR or XR7xxx - can be "CallNr Any" (empty)</param>
        /// <returns>One LedStateStruct containing red and green LED file states</returns>
        ReaderModeDetails GetReaderMode(ICallNr callNr);
	}
}
