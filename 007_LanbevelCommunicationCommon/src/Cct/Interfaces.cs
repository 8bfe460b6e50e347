namespace Lanbevel.Communication.Common.Cct
{
    /// <summary>
    /// A CCT file as a whole: Load fills Storage and Save writes it back out.
    /// </summary>
    public interface ICCTFile
    {
        CCTStorage Storage { get; set; }
        bool Load(string fileName);
        /// <summary>
        /// overwriteExisting decides whether an existing file may be replaced.
        /// </summary>
        bool Save(string fileName, bool overwriteExisting);
    }

    /// <summary>
    /// Line of a CCT file
    /// </summary>
    public interface ICCTLine
    {
        /// <summary>
        /// Code that identifies the kind of line this handler is responsible for.
        /// </summary>
        string LineCode { get; }

        /// <summary>
        /// Checks if the line belongs to this class
        /// </summary>
        /// <param name="line">line to check</param>
        /// <returns></returns>
        bool CheckLine(string line);

        /// <summary>
        /// Reads a line an adds it to the storage object
        /// </summary>
        /// <param name="line">line content</param>
        /// <param name="storage">storage object</param>
        /// <param name="sisVersions">version list with all for SIS cards and masters</param>
        /// <returns></returns>
        bool ProcessLine(string line, CCTStorage storage, System.Collections.Generic.IDictionary<string, string> sisVersions = null);
    }

    /// <summary>
    /// License file data like modem configuration
    /// </summary>
    public interface IModemLine : ICCTLine
    {
        /// <summary>
        /// Write line of the storage object to a file
        /// </summary>
        /// <returns></returns>
        string WriteLine();

        /// <summary>
        /// Checks whether the line has any data
        /// </summary>
        /// <returns></returns>
        bool IsEmpty();
    }

    /// <summary>
    /// License file data like version or phonebook info
    /// </summary>
    public interface IVersionLine : ICCTLine
    {
        /// <summary>
        /// Write line of the storage object to a file
        /// </summary>
        /// <returns></returns>
        string WriteLine();

        /// <summary>
        /// Checks whether the line has any data
        /// </summary>
        /// <returns></returns>
        bool IsEmpty();
    }

    /// <summary>
    /// License file data like authorization info
    /// </summary>
    public interface IDataLine : ICCTLine
    {
        /// <summary>
        /// Write line of the storage
        /// </summary>
        /// <param name="storageData">storage object with the information</param>
        /// <returns></returns>
        string WriteLine(StorageData storageData);

        /// <summary>
        /// Write line of the storage
        /// </summary>
        /// <param name="storageData">storage object with the information</param>
        /// <returns></returns>
        string WriteSisMasterDataLine(StorageData storageData);
    }

    /// <summary>
    /// Line for the initial IS config
    /// </summary>
    public interface IInitLine : ICCTLine
    {
        /// <summary>
        /// Writes the line using only state the implementation already holds, since no storage
        /// object is passed in.
        /// </summary>
        string WriteLine();
    }

    /// <summary>
    /// Line for decription texts
    /// </summary>
    public interface ITextBlockLine : ICCTLine
    {
        /// <summary>
        /// Writes one text block line from the given block.
        /// </summary>
        string WriteLine(StorageBlock storageBlock);
    }

    /// <summary>
    /// Line for free texts; they are read over and not stored.
    /// </summary>
    public interface ITextLine : ICCTLine
    {
    }
}
