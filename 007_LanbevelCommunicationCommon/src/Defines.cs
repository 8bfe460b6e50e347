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
        ExtendedClient,
        // The names ISRestartMsgs uses.
        IS = IntercomServers,
        CARD = Cards,
        STATION = Stations,
        // The names the firmware download (059) uses: for the kind of file (Extended: IS file,
        // All: SIS file) and for the device it reports on.
        Extended = IntercomServers,
        IntercomServer = IntercomServers,
        SwDesktop = IntercomServers,
        Card = Cards,
        SwWatch = Cards,
        SubStation = Stations,
        Station = Stations, // the name the cell sensing dialog (057) uses
        EHMServer = Stations,
        All = SisMasters,
        SISMaster = SisMasters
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
