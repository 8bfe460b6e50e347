namespace Lanbevel.Communication.PreAudioClient
{
    /// <summary>
    /// All possible operations: download, upload, delete
    /// </summary>
    public enum AudioAction
    {
        /// <summary>
        /// Download file(s) to device
        /// </summary>
        Download,

        /// <summary>
        /// Upload file(s) from device
        /// </summary>
        Upload,

        /// <summary>
        /// Erase file from device
        /// </summary>
        Erase
    }
}
