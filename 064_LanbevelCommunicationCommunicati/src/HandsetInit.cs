/*
 * Runs one handset install or deinstall session. Execute opens the connection and, if that
 * succeeds, shows a modal dialog that is given this object and the shared data list. The dialog
 * calls back into Install or Deinstall, which forward the request to the message layer's device
 * messages. MessageLayer and Connect must be set before Execute, and the list must be filled
 * beforehand, because Execute empties it when it returns.
 */
using Lanbevel.Communication.MessageLayer;

namespace Lanbevel.Communication.CommunicationCCT
{
    public class HandsetInit : IHandsetInitDetails, IHandsetInit
    {
        #region private members

        /// <summary>
        /// Can only be set through MessageLayer. It is read only by Install and Deinstall, so it
        /// must be set before the dialog sends anything.
        /// </summary>
        private Lanbevel.Communication.MessageLayer.IMessageLayer msgLayer;
        private IConnect                                connect;
        private HandsetInitDataList                     dataList;

        #endregion //private members

        #region constructors/deconstructors

        /// <summary>
        /// Constructor
        /// </summary>
        public HandsetInit()
            :
            base()
        {
            // The list is created once and reused across calls to Execute, which clears it at the
            // end of each session.
            dataList = new HandsetInitDataList();
        }
        #endregion //constructors/deconstructors

        #region public implemented members of IHandsetInitDetails

        /// <summary>
        /// message layer object
        /// </summary>
        public Communication.MessageLayer.IMessageLayer MessageLayer
        {
            set
            {
                msgLayer = value;
            }
        }
        /// <summary>
        /// connect object
        /// </summary>
        public IConnect Connect
        {
            get
            {
                return connect;
            }
            set
            {
                connect = value;
            }
        }
        /// <summary>
        /// data to be initalized
        /// </summary>
        public IHandsetInitDataList DataList
        {
            get
            {
                return dataList;
            }
        }
        /// <summary>
        /// start function
        /// </summary>
        public void Execute()
        {
            XtraFormHandsetInit hsInit;
            try
            {
                // The dialog is shown only when Connect returns true. On false nothing is shown,
                // but the finally block still disconnects and clears the list.
                if (connect.Connect()) 
                {               
                    hsInit = new XtraFormHandsetInit(this, dataList);               
                    hsInit.ShowDialog();
                }
            }
            finally 
            {
                // This runs after the dialog closes or when an exception is thrown. The connection
                // is released and the station list emptied in every case, so the next session
                // needs a freshly filled list.
                connect.Disconnect();
                dataList.Clear();
            }
        }
        #endregion //public implemented members of IHandsetInitDetails

        #region internal members

        /// <summary>
        /// install handset
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        internal bool Install(Lanbevel.Common.DataTypes.IISNr isNr, Lanbevel.Communication.Common.DataTypes.IAddress address)
        {
            // Returns the message layer's result unchanged. The dialog ignores it.
            return msgLayer.DeviceMessages.InstallHandset(isNr,address);
        }

        /// <summary>
        /// deinstall handset
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        internal bool Deinstall(Lanbevel.Common.DataTypes.IISNr isNr, Lanbevel.Communication.Common.DataTypes.IAddress address)
        {
            return msgLayer.DeviceMessages.DeinstallHandset(isNr, address);
        }
        #endregion //internal members
    }
}
