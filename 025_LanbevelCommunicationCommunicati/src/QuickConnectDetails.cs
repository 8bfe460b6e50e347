/*
 * Groups a message layer that can be set but not read back, a settable connect object, and an
 * entry list created once in the constructor and exposed only through a getter.
 */
using Lanbevel.Communication.MessageLayer;

namespace Lanbevel.Communication.CommunicationCCT
{
    public class QuickConnectDetails : IQuickConnectDetails, IQuickConnect
    {
        private IMessageLayer _msgLayer;
        private readonly QuickConnectDataList _dataList;

        public QuickConnectDetails()
        {
            _dataList = new QuickConnectDataList();
        }

        public IMessageLayer MessageLayer
        {
            set { _msgLayer = value; }
        }

        public IConnect Connect { get; set; }

        public IQuickConnectDataList DataList { get { return _dataList; } }
    }
}
