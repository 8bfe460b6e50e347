namespace Lanbevel.Communication.PreAudioClient
{
    /// <summary>
    /// The state
    /// </summary>
    internal enum DialogStates
    {
        /// <summary>
        /// The normal state
        /// </summary>
        Normal,

        /// <summary>
        /// The get data state
        /// </summary>
        GetData,

        /// <summary>
        /// The download file state
        /// </summary>
        DownloadFile,

        /// <summary>
        /// The downloading state
        /// </summary>
        Downloading,

        /// <summary>
        /// The restarting state
        /// </summary>
        Restarting,

        /// <summary>
        /// The uploading state
        /// </summary>
        Uploading,

        /// <summary>
        /// The erasing state
        /// </summary>
        Erasing
    }
}
