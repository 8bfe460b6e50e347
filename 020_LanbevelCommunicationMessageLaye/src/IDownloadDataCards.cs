using System.Collections.Generic;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of DownloadDataCards that its callers use.
    /// </summary>
    public interface IDownloadDataCards : IList<IDownloadDataCard>
    {
    }
}
