namespace Lanbevel.Communication.CommunicationCCT
{
    /// <summary>
    /// Image index of the licence-server connectivity test button (its image collection holds
    /// the success image first, the failure image second).
    /// </summary>
    public enum LicenseAdminTest
    {
        NoTest = -1,
        Successful = 0,
        Failed = 1
    }
}
