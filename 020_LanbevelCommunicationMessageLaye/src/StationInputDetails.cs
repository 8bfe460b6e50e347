/*
 * Reads a client address and a port byte from the first received message; messages under 18 bytes
 * leave IsStationInput false and ClientAddress null.
 */
using System;
using Com = Lanbevel.Communication;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    public class StationInputDetails: IStationInputDetails
    {
        #region Contructors and destructor.

        private StationInputDetails()
        {
            
        }

        public StationInputDetails(IDataReceived data)
        {
            IsStationInput = false;
            
            ICMessage msg;

            msg = data.Messages[0];

            if (msg.Length >= 18)
            {
                IsStationInput = true;
                ClientAddress = new Address(msg.Data[16]);
                this.port = msg.Data[17];
            }
        }

        #endregion

        #region IStationInputDetails implementation.

        public bool IsStationInput { get; private set; }

        /// <summary>
        /// Address of the client which is actually is the input. 
        /// </summary>
        public IAddress ClientAddress { get; private set; }

        public byte Port
        {
            get
            {
                // Only the low nibble is the port number, so 0x83 gives port 3.
                return (byte)(this.port & 0x0F);
            }
        }

        public bool IsSubdevicePort 
        {
            get 
            {
                // Bit 7 alone decides this, since a byte shifted right by 7 is 0 or 1; 0x83 gives
                // true.
                return Convert.ToBoolean(this.port >> 7);
            }
        }
        #endregion

        #region Fields.

        private byte port;

        #endregion
    }
}
