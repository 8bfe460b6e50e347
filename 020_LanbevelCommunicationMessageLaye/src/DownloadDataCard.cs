using System;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Defines;
using Lanbevel.Common.DataTypes;
using Com = Lanbevel.Communication;
using ComDef = Lanbevel.Common.Defines;
using Version = Lanbevel.Communication.Common.DataTypes.Version;
using Lanbevel.Common;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.Utils;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Helpers to provide test support.
    /// We purposefully don't provide a constructor where we could restrict exposing
    /// the internals because in testing we want controlled access to the internals.
    /// </summary>
    public class DownloadDataCard : DownloadDataCommon, IDownloadDataCard
    {
        #region Contructors and destructor.

        public DownloadDataCard()
            : base()
        {
            // Sets this class's own empty flag; the base class keeps a separate one.
            this.emptyObject = true;
        }

        /// <summary>
        /// For ISs that are not CS. CS does not produce Type = 14 messages.
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="isNr"></param>
        /// <param name="address"></param>
        /// <param name="isType"></param>
        public DownloadDataCard(byte[] msg, IISNr isNr, byte address, ComDef.IntercomServerTypes isType)
            : this(msg, isNr, address)
        {
            this.intercomServerType = (byte)isType;
        }

        /// <summary>
        /// This is much a updated clone of 'DownloadDataCard(IDataReceived data, IISNr isNr)' but feeds data from
        /// a multimessage payload, rather than standard payload with a deal of convulted parsing in the constructor.
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="isNr"></param>
        public DownloadDataCard(byte[] msg, IISNr isNr, byte address)
        {
            this.ISNr = (IISNr)((ICloneable)isNr).Clone();
            this.Address = new Address(address);

            this.tag = msg[0]; // 14 (0x0e) = CPU card.

            // Online State.
            if ((msg[1] >> (int)4) == 1)
                Online = Tristate.True;
            else
                Online = Tristate.False;

            if (this.tag != CPUCARD)
            {
                // Obtains 2 bytes from the message and makes a word out of it.
                // The SIS client GUI needs this in decimal notation.
                this.SWVersion = Version.GetSoftwareVersion(msg[2], msg[3]);
                this.SWVersionSubDevice = Version.GetSoftwareVersion(msg[4]); // Software revision number of sub device.
            }
            else // CPU card.
            {
                // For a CPU card byte 4 holds the server type, which decides how bytes 2-3 are
                // read as a version.
                this.intercomServerType = msg[4];
                // Obtains 2 bytes from the message and makes a word out of it.
                // The SIS client GUI needs this in decimal notation.
                this.SWVersion = ISVersion.GetISSoftwareVersion(intercomServerType, msg[2], msg[3]);
            }

            this.feature = (byte)(msg[1] & 0x0f); // --f = 2 byte feature.

            // Records of 5 bytes, the fixed card size, leave generation at 0.
            if (msg.Length >= 6)
            {
                this.generation = msg[5];

                // GE256 always sets the 0x20 bit in gen 20. All other ISs leave it clear.
                // remove here the feature, so that this is carried to the other code.
                if ((generation & 0xF0) == 0x20)
                {
                    // Example: generation 0x23 becomes 0x03.
                    generation &= 0x0F;
                }
            }

            // Central info exists only in records of 15 bytes or more: high nibble is the
            // generation, low nibble the revision.
            if (msg.Length >= 15)
            {
                this.centralGeneration = (byte)((msg[14] & 0xF0) >> 4);
                this.cardRevision = (byte)(msg[14] & 0x0F);
                // Example: byte 0x43 gives central generation 4, revision 3, and IsGE150Card true.
                this.isGE150Card = (this.centralGeneration & 0x04) == 0x04;
            }
            // No central card info, use the previous implementation.
            else if (msg.Length >= 6)
            {
                // GE150? in one status information message logged generation has the value 64.
                this.isGE150Card = (this.generation & 0x40) == 0x40;
            }

            // Both empty flags are cleared so that neither SetDataOnEmptyObject overload
            // overwrites the parsed values.
            this.emptyObject = false;
            base.EmptyObject = false;
        }

        /// <summary>
        /// For SISC samples.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="isNr"></param>
        public DownloadDataCard(IDataReceived data, IISNr isNr)
        {
            byte[] msg;

            msg = (byte[])data.Messages[0];
            this.ISNr = (IISNr)((ICloneable)isNr).Clone();
            this.Address = new Address(msg[3]);

            this.tag = msg[0]; // 14 (0x0e) = CPU card.

            // A non-zero byte 13 gives Unknown rather than True, since this layout does not carry
            // a definite online flag.
            if (msg[13] > 0x00)
            {
                Online = Tristate.Unknown;
            }
            else
            {
                Online = Tristate.False;
            }

            if (this.tag != CPUCARD)
            {
                // Obtains 2 bytes from the message and makes a word out of it.
                // The SIS client GUI needs this in decimal notation.
                this.SWVersion = Version.GetSoftwareVersion(msg[13], msg[12]);
                this.SWVersionSubDevice = Version.GetSoftwareVersion(msg[14]); // Software revision number of sub device.
            }
            else // CPU card.
            {

                // In this layout the CPU card server type is at byte 37.
                this.intercomServerType = msg[37];
                // Obtains 2 bytes from the message and makes a word out of it.
                // The SIS client GUI needs this in decimal notation.
                SWVersion = ISVersion.GetISSoftwareVersion(intercomServerType, msg[13], msg[12]);
            }

            this.feature = (byte)(msg[17] & 0x0f); // --f = 2 byte feature.

            this.emptyObject = false;
            base.EmptyObject = false;
        }

        #endregion

        /// <summary>
        /// Helper to support test and generically what this function is for, which is to
        /// set the parameters of this object when we cannot through the normal method of construction
        /// due to the multimessage parsing.
        /// </summary>
        /// <param name="feature"></param>
        /// <param name="generation"></param>
        /// <param name="tag"></param>
        /// <param name="intercomServerType"></param>
        public void SetDataOnEmptyObject(byte feature, byte generation, byte tag, byte intercomServerType)
        {
            // The flag stays true, so this setter can be called any number of times on an empty
            // object.
            if (this.emptyObject == true)
            {
                this.feature = feature;
                this.generation = generation;
                this.tag = tag;
                this.intercomServerType = intercomServerType;

                this.emptyObject = true;
            }
        }

        #region IDownloadDataCard implementation.

        public byte Feature
        {
            get
            {
                return this.feature;
            }
        }

        public byte Generation
        {
            get
            {
                return this.generation;
            }
        }

        public byte Tag
        {
            get
            {
                return this.tag;
            }
        }

        public byte IntercomServerType
        {
            get
            {
                return this.intercomServerType;
            }
        }

        public byte CentralGeneration
        {
            get
            {
                return this.centralGeneration;
            }
        }

        public byte CardRevision
        {
            get
            {
                return this.cardRevision;
            }
        }

        public bool IsGE150Card
        {
            get
            {
                return this.isGE150Card;
            }
        }
        #endregion

        #region Fields.

        private byte feature;
        private byte generation;
        private byte tag;
        private byte intercomServerType;
        private byte centralGeneration;
        private byte cardRevision;
        private bool isGE150Card;
        private bool emptyObject;

        #endregion

        #region Constants.

        private const byte CPUCARD = 14;

        #endregion
    }
}
