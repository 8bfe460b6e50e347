namespace Lanbevel.Communication.PreAudioClient
{
    using Lanbevel.Communication.Common.Cct.Download;

    /// <summary>
    /// Interface to a MD device, general 
    /// </summary>
    public interface IMDDeviceRow 
    {
        /// <summary>
        /// The type of the device
        /// </summary>
        byte Type { get; set; }
        
        /// <summary>
        /// Get the name of the MD device
        /// </summary>
        string Name { get; set; }
        
        /// <summary>
        /// Is the device downloadable?
        /// </summary>
        bool Downloadable { get; set; }
        /// <summary>
        /// Check the type of the file to that of the device</summary>
        /// <param name="dataRow">
        /// The data row.
        /// </param>
        /// <param name="file">
        /// The file.
        /// </param>
        /// <param name="genericType">
        /// The generic type.
        /// </param>
        /// <returns>
        /// true: type is okay
        /// </returns>
        bool CheckType(IDataRow dataRow, GEHFile file, bool genericType);
    }
}
