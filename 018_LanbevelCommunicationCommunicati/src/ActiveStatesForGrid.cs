namespace Lanbevel.Communication.CommunicationCCT
{
    /// <summary>
    /// Row states of the licence grid beyond ActiveStates: licences of a device the dialog cannot
    /// handle. The grid's inactive filter hides them.
    /// </summary>
    public enum ActiveStatesForGrid
    {
        InvalidHardwareDevice = 0x30,
        UndefinedHardwareDevice,
        InvalidCCTversion
    }
}
