/*
 * Holds the fields of a function record read from the first received message, and exposes them
 * through settable properties so callers can fill or change them afterwards.
 */
using ComDef = Lanbevel.Communication.Common.Defines;
using Com = Lanbevel.Communication;
using Lanbevel.Common.DataTypes;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.MessageLayer
{
    public class Function : IFunction
    {
        #region Contructors and destructor.

        /// <summary>
        /// Protected, so only derived types can create an instance with every field at its default
        /// and then set values through the properties.
        /// </summary>
        protected Function()
        {
        }

        protected Function(IDataReceived data)
        {
            byte[] msg;

            msg = (byte[])data.Messages[0];

            // Messages shorter than 14 bytes leave every field at its default (null call number,
            // zero bytes) instead of throwing; byte 13 is the last byte read, so 14 is the
            // minimum.
            if (msg.Length < 14)
                return;

            // Bytes 6 and 7 form the call number through Numbers.ToWord; bytes 8 to 11 follow as
            // single-byte fields in order.
            this.callNr = new Lanbevel.Common.DataTypes.CallNr(Numbers.ToWord(msg, 6));
            this.priority = msg[8];
            this.nvFlags = msg[9];
            this.functionMode = msg[10];
            this.requiredDriver = msg[11];
            // The word at bytes 12 and 13 is read the same way as the call number.
            this.fill = Numbers.ToWord(msg, 12);
        }

        #endregion

        #region IFunction implementation.

        public Lanbevel.Common.DataTypes.ICallNr CallNr
        {
            get
            {
                return this.callNr;
            }
            set
            {
                this.callNr = value;
            }
        }

        public byte Priority
        {
            get
            {
                return this.priority;
            }
            set
            {
                this.priority = value;
            }
        }

        public byte NVFlags
        {
            get
            {
                return this.nvFlags;
            }
            set
            {
                this.nvFlags = value;
            }
        }

        public byte FunctionMode
        {
            get
            {
                return this.functionMode;
            }
            set
            {
                this.functionMode = value;
            }
        }

        public byte RequiredDriver
        {
            get
            {
                return this.requiredDriver;
            }
            set
            {
                this.requiredDriver = value;
            }
        }

        #endregion

        #region Properties.

        private Lanbevel.Common.DataTypes.ICallNr callNr;

        #endregion

        #region Fields

        private byte priority;
        private byte nvFlags;
        private byte functionMode;
        private byte requiredDriver;
        /// <summary>
        /// Place hold only. Unknown what this is for.
        /// </summary>
        private ushort fill;

        #endregion
    }
}
