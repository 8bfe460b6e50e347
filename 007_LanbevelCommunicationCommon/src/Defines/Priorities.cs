/*
 * Numeric priority levels, one per kind of activity, from Default at 0 up to TelDialer at 249.
 */
namespace Lanbevel.Communication.Common.Defines
{
    public enum Priorities
    {
        Default = 0,
        InputDial = 16,
        EE880Test = 24,
        RingGroupReceive = 36,
        ConferenceRXMix = 42,
        RingGroupSend = 48,
        Secretary = 96,
        AlarmRXPassive = 112,
        Call = 128,
        /// <summary>
        /// OBSMonitor, RingGroupAccept and Dial all share 144, so turning 144 back into a name
        /// gives only one of them.
        /// </summary>
        OBSMonitor = 144,
        RingGroupAccept = 144,
        Dial = 144,
        DialRepeat = 152,
        CallbackDial = 152,
        DoorOpen = 160,
        ConferenceRXHigh = 168,
        ConferenceTX = 176,
        AlarmTX = 192,
        PauseProg = 200,
        AlarmRXActive3 = 200,
        AlarmRXActive2 = 208,
        AlarmRXActive4 = 208,
        AlarmProg = 208,
        AlarmGenTX = 248,
        TelDialer = 249,
    }
}
