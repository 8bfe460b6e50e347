namespace Lanbevel.Utils.Messages
{
    /// <summary>
    /// Which filter list of a hub session decides first whether a received message passes.
    /// </summary>
    public enum FilterPassingOrder
    {
        ProcessWhitelistFirst,
        ProcessBlacklistFirst
    }
}
