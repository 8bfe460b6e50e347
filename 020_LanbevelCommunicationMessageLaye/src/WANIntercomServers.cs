using System.Collections.Generic;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    public interface IWANIntercomServers : IList<IISNr>
    {
    }

    /// <summary>
    /// The WAN intercom servers of the answer of WANMsgs.GetWANIntercomServers: one IS number per data byte.
    /// </summary>
    public class WANIntercomServers : List<IISNr>, IWANIntercomServers
    {
        public WANIntercomServers(IDataReceived data)
        {
            foreach (ICMessage msg in data.Messages)
            {
                foreach (byte b in msg.Data)
                {
                    Add(new ISNr(b));
                }
            }
        }
    }
}
