using System;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of NVDirData that its callers use.
    /// </summary>
    public interface INVDirData
    {
        bool IsEmpty();
        IISNr ISNr { get; }
        IDownloadData DownloadData { get; }
        bool HasDownloadData { get; }
        bool HasISData { get; }
        IDataReceived ISData { get; }
    }
}
