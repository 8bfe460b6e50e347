/*
 * Reports how many objects the SIS will send, along with its serial number and IS number; the base
 * gets error code 0, so IsError is always false.
 */
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    public class SisCountOfObjectsToReceive: SisErrorCode, ISisCountOfObjectsToReceive
    {
        public SisCountOfObjectsToReceive(ushort countOfObjects, uint sisSerialNo, IISNr isNo)
            : base(0x00)
        {
            this.CountOfObjectsToReceive = countOfObjects;
            this.SisSerialNumber = sisSerialNo;
            this.IsNo = isNo;
        }

        #region ISisCountOfObjectsToReceive Members

        public ushort CountOfObjectsToReceive { get; private set; }

        public uint SisSerialNumber { get; private set; }

        public IISNr IsNo { get; private set; }

        #endregion


    }
}
