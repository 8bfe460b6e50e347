namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Error is pinned to 2 so it stays stable if values are added after Canceled.
    /// </summary>
    public enum SendRecCmdExecuteResult
    {
        Ok = 0,
        Canceled,
        Error = 2,
        OK = Ok,
    }

    public enum VerificationResult
    {
        // either no result yet, or NetAdminState=Verification
        Unknown = -1,
        Ok = 0,

        // Sending the CRC value yielded NetAdminState=OutOfSync
        Failed,

        // Sending the CRC value yielded NetAdminState=WaitForVerification
        WaitForVerification,

        // Sending the CRC value yielded NetAdminState=WaitForVerificationLong
        WaitForVerificationLong,

        // Timeout while waiting after sent the CRC for NetAdminState=WaitForVerificationLong
        WaitForOvertime
    };
}
