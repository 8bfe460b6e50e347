namespace AKS.HardlockEnums
{
    /// <summary>
    /// Access private Hardlock type
    /// </summary>
    internal enum HL_ACCESS : ushort
    {
        // Access to local device only
        LOCAL_DEVICE = 1,
        // Access to network device only
        NET_DEVICE,
        // Don't care about device type
        DONT_CARE,
    }
}
