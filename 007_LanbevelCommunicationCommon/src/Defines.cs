namespace Lanbevel.Communication.Common
{
    /// <summary>
    /// Values are implicit, 0 to 3, so inserting a new member shifts every value after it.
    /// </summary>
    public enum DeviceTypes
    {
        IntercomServers,
        Cards,
        Stations,
        SisMasters,
        // The device kinds ISMsgs and AddInBaseISEvents ask versions for.
        MasterBoard,
        Amplifier,
        ExtendedClient
    }

    /// <summary>
    /// Default is the third state, used when neither False nor True has been chosen.
    /// </summary>
    public enum Tristate
    {
        False,
        True,
        Default,
        Unknown
    }
}
