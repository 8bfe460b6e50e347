/*
 * A plain list of station entries; DownloadData adds one per configured station block it parses.
 */
using System.Collections.Generic;

namespace Lanbevel.Communication.MessageLayer
{
    public class DownloadDataStations : List<IDownloadDataStation>, IDownloadDataStations
    {
        #region Contructors and destructor.

        public DownloadDataStations()
            : base()
        {
        }

        #endregion
    }
}
