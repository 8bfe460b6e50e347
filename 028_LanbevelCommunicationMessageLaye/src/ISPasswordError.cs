namespace Lanbevel.Communication.MessageLayer
{
    public enum ISPasswordError
    {
        /// <summary>
        /// NoError is zero so a default value reads as success; the remaining members name the step
        /// that failed.
        /// </summary>
        NoError = 0,
        Run,
        ReadISInfo,
        GetPassword,
        CheckPassword,
        CalculateNewPassword,
        WritePassword,
        PasswordInputCanceled,
        WrongPassword,

        // The errors ISPasswordMsgs reports.
        Exception,
        ReadData,
        ParseData,
        EmptyPassword,
        Convert,

        // The errors the password dialog (026) tells apart.
        IntercomServerDisconnectedTryLater,
        IntercomServerDisconnectedTooOften
    }
}
