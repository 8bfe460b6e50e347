/*
 * A plain list of card entries; DownloadData adds one entry per occupied timeslot it parses.
 */
using System.Collections.Generic;

namespace Lanbevel.Communication.MessageLayer
{
    public class DownloadDataCards : List<IDownloadDataCard>, IDownloadDataCards
    {
        #region Contructors and destructor.

        public DownloadDataCards()
            : base()
        {
            
        }

        #endregion
    }
}
