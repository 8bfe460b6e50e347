using System.Collections.Generic;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of DownloadDataStations that its callers use.
    /// </summary>
    public interface IDownloadDataStations : IList<IDownloadDataStation>
    {
    }
}
