using System;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Defines;
using Lanbevel.Common.DataTypes;
using Lanbevel.Common;
using Com = Lanbevel.Communication;
using Version = Lanbevel.Communication.Common.DataTypes.Version;
using Lanbevel.Communication.Common.Utils;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Station entry of a download, parsed from a byte record or from client and driver messages.
    /// </summary>
    public class DownloadDataStation : DownloadDataCommon, IDownloadDataStation
    {
        #region Contructors and destructor.

        public DownloadDataStation()
            : base()
        {
            EmptyObject = true;
        }

        /// <summary>
        /// For ISs that are not CS. CS does not produce Type = 14 messages.
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="isNr"></param>
        /// <param name="extendedClient"></param>
        public DownloadDataStation(byte[] msg, IISNr isNr, bool extendedClient)
            : this(msg, isNr)
        {
            // Set after the record parse has finished, so it overrides nothing that the parse
            // sets.
            this.ExtendedClient = extendedClient;
        }

        /// <summary>
        /// This is much a updated clone of 'DownloadDataStation(IDataReceived dataClient, IDataReceived dataDriver, IISNr isNr, IAddress address)'
        /// but feeds data from a multimessage payload.
        /// This function give the same results as the above, through processing the data slightly differently due to differences in the implementation of
        /// how the message info is presented.
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="isNr"></param>
        public DownloadDataStation(byte[] msg, IISNr isNr)
        {
            this.ISNr = (IISNr)((ICloneable)isNr).Clone();
            this.Address = new Address(msg[0]);

            // Because we don't have 'Get Station Name' as being a prerequisite for 'Get Station SW Version', in the sets below we need to cater for this by ensuring the Call number of the payload qthat we order the bytes correctly as follows:
            // First byte - will be 0xFF, unless the optional byte on the end of the SW Version message is set.
            // Second byte - Call number are bits 0 - 7 typically.
            // Third byte - Call number are bits 8 - 15 typically.
            // Fourth byte - Call number bits 16 - 23 typically.
            byte[] tempCallnr = new byte[4] { 0xff, msg[1], msg[2], msg[3] };
            // Byte 12 supplies the top call-number byte when present; otherwise a zero low byte
            // becomes 0xFF.
            if (msg.Length >= 13)
            {
                tempCallnr[0] = msg[12];
            }
            else if (tempCallnr[1] == 0)
            {
                tempCallnr[1] = 0xFF;
            }
            // Example: bytes FF 12 34 00 are read as a dword with the byte order ToDWord defines.
            this.CallNr = new CallNr(Numbers.ToDWord(tempCallnr, 0));

            this.StationType = msg[4];
            this.SubStationType = (byte)(msg[8] & 0x0F);

            if (msg[5].IsBitSet(4))
                this.Online = Tristate.True;
            else
                this.Online = Tristate.False;

            // Bit 5 of byte 5 selects a three-part version whose third part is the low 12 bits of
            // bytes 9-10; the subdevice version is then not set.
            if (msg[5].IsBitSet(5))
            {
                this.SWVersion = Version.GetSoftwareVersion(msg[6],
                                                                 msg[7],
                                                                 (int)Numbers.ToDWord(msg, 9, 2).GetLowBits(12));
            }
            else
            {
                this.SWVersion = Version.GetSoftwareVersion(msg[6], msg[7]);
                this.SWVersionSubDevice = Version.GetSoftwareVersion(msg[9],
                                                                     msg[10]);
            }

            if (msg.Length >= 12)
                this.DriverClass = msg[11];

            // Each optional trailing field is read only when the record is long enough; shorter
            // records leave it at its default.
            if (msg.Length >= 14)
            {
                this.ExtendedAddress = new Address(msg[13]);
            }

            if (msg.Length >= 15)
                this.ExStationType = msg[14];

            if (msg.Length >= 16)
                this.FirmwareClass = msg[15];

            EmptyObject = false;
            base.EmptyObject = false;
        }

        public DownloadDataStation(IDataReceived dataClient, IDataReceived dataDriver, IISNr isNr, IAddress address)
        {
            byte[] msg;

            this.ISNr = (IISNr)((ICloneable)isNr).Clone();
            this.Address = (IAddress)((ICloneable)address).Clone();

            msg = (byte[])dataClient.Messages[0];

            this.CallNr = new CallNr(Numbers.ToDWord(msg, 37, 3));
            // A three-byte call number of uint.MaxValue falls back to the word at bytes 10-11.
            if (this.CallNr.Number == uint.MaxValue)
                this.CallNr = new CallNr(Numbers.ToWord(msg, 10, true));

            msg = (byte[])dataDriver.Messages[0];

            this.StationType = msg[10];

            // A non-zero byte 11 gives Unknown, and the same byte also feeds SWVersion.
            if (msg[11] != 0)
                this.Online = Tristate.Unknown;
            else
                this.Online = Tristate.False;

            this.SWVersion = Version.GetSoftwareVersion(msg[11]);
            this.SWVersionSubDevice = Version.GetSoftwareVersion(msg[13]);

            EmptyObject = false;
            base.EmptyObject = false;
        }

        #endregion

        #region Setter helper on an empty object.

        public void SetDataOnEmptyObject(ICallNr callNr, byte stationType, byte subStationType, byte driverClass)
        {
            // Only works while the empty flag is set, and it leaves the flag set.
            if (this.EmptyObject == true)
            {
                this.CallNr = callNr;
                this.StationType = stationType;
                this.SubStationType = subStationType;
                this.DriverClass = driverClass;

                this.EmptyObject = true;
            }
        }

        #endregion

        #region Properties.

        /// <summary>
        /// This shadows the base setter; it gives this class its own flag, which the base
        /// SetDataOnEmptyObject ignores.
        /// </summary>
        private bool EmptyObject { get; set; }

        #endregion

        #region IDownloadDataStation implementation.

        public ICallNr CallNr { get; set; }

        public byte StationType { get; set; }

        public byte SubStationType { get; set; }

        public byte DriverClass { get; set; }

        public byte FirmwareClass
        {
            get
            {
                return firmwareClass;
            }
            set
            {
                firmwareClass = value;
                // Any assignment, even 0, marks the firmware class as present.
                this.HasFirmwareClass = true;
            }
        }

        public bool ExtendedClient { get; set; }

        public IAddress ExtendedAddress { get; set; }

        /// <summary>
        /// This is not a StationType, therefore is an extended (type).
        /// </summary>
        public byte ExStationType { get; set; }

        public bool HasFirmwareClass { get; set; }
        #endregion

        #region Fields.

        private byte firmwareClass;

        #endregion
    }
}
