/*
 * A list of station cell sensing records that can be grouped by intercom server: one member lists
 * the distinct servers in first-seen order, the other returns the stations that belong to one
 * server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    public class CellSensingDatas : List<ICellSensingData>, ICellSensingDatas
    {

        public IList<IISNr> IntercomServers
        {
            get 
            {
                IList<IISNr> isNrs = new List<IISNr>();
                foreach (var item in this)
                {
                    IISNr isNr = item.IntercomServer;
                    if (!isNrs.Contains(isNr))
                    {
                        isNrs.Add(isNr);
                    }
                }
                return isNrs; 
            }
        }

        /// <summary>
        /// Matching uses Equals, and the result holds the same station objects rather than copies,
        /// so changes made to them show in this list too.
        /// </summary>
        public ICellSensingDatas GetStationsForIS(IISNr isNr)
        {
            ICellSensingDatas cellSensingDatas = new CellSensingDatas();
            foreach (var item in this)
            {
                if (item.IntercomServer.Equals(isNr))
                {
                    cellSensingDatas.Add(item);
                }
            }
            return cellSensingDatas;
        }
    }
}
