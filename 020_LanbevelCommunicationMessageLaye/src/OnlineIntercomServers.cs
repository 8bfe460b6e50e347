/*
 * Builds the online state of intercom servers from a bitmap reply and finds an entry by IS number.
 * Anything other than exactly one message gives an empty list.
 */
using System;
using System.Collections.Generic;

using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    public class OnlineIntercomServers : List<IOnlineIntercomServer>, IOnlineIntercomServers
    {
        private const int IS_PER_BYTE = 8;

        public OnlineIntercomServers()
        {
        }

        public OnlineIntercomServers(IDataReceived data)
        {
            if(data == null || data.MessageCount() != 1)
            {
                return;
            }
            
            byte[] b = (byte[])data.Messages[0];
            for(int i = 0; i < b.Length; i++)
            {
                int start = 0;
                if(i == 0)
                {
                    // first ISNr is 1, so skip the first bit of the first byte
                    start = 1;
                }
                
                for(int j = start; j < IS_PER_BYTE; j++)
                {
                    // calculate ISNr
                    byte isNr = (byte)(i*IS_PER_BYTE+j);
                    // 0-bit set => IS offline, 1-bit set => IS online
                    bool isOnline = Convert.ToBoolean(b[i] & (Byte)(Math.Pow(2, IS_PER_BYTE-1-j)));
                    
                    this.Add(new OnlineIntercomServer(new ISNr(isNr), isOnline));
                }
            }
        }

        /// <summary>
        /// A linear search using CompareTo that returns null when no entry matches.
        /// </summary>
        public IOnlineIntercomServer GetAt(IISNr isNr)
        {
            foreach (OnlineIntercomServer o in this)
            {
                if (o.ISNr.CompareTo(isNr) == 0)
                {
                    return o;
                }
            }
            return null;
        }
    }
}
