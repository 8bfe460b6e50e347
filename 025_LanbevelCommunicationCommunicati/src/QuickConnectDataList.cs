/*
 * Keeps quick-connect entries in the order Add received them and reads them back by position. The
 * NewDataObject factories only build entries and never store them, so each must be passed to Add.
 */
using System.Collections.Generic;
using System.Net;

namespace Lanbevel.Communication.CommunicationCCT
{
    public class QuickConnectDataList : IQuickConnectDataList
    {
        private readonly List<IQuickConnectData> _quickConnectList = new List<IQuickConnectData>();

        public void Add(IQuickConnectData item)
        {
            _quickConnectList?.Add(item);
        }

        public void Clear()
        {
            _quickConnectList.Clear();
        }

        public int Count => _quickConnectList.Count;

        public IQuickConnectData GetAt(int index)
        {
            // An index at or past Count yields null instead of throwing; with two entries stored,
            // index 2 returns null.
            if (_quickConnectList.Count <= index)
                return null;
            return _quickConnectList[index];
        }

        public IQuickConnectData NewDataObject(string connectionText, bool isTcpConnection, IPEndPoint ipEndPoint)
        {
            return new QuickConnectData(connectionText, isTcpConnection, ipEndPoint);
        }

        public IQuickConnectData NewDataObject()
        {
            return new QuickConnectData();
        }

    }
}
