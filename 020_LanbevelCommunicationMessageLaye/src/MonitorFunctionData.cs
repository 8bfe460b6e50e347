/*
 * Holds a chip number, a validity byte and a password, either given directly or read from the
 * first received message.
 */
using System.Diagnostics.Contracts;
using Com = Lanbevel.Communication;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.MessageLayer
{
    public class MonitorFunctionData : IMonitorFunctionData
    {
        #region Contructors and destructor.

        private MonitorFunctionData()
        {
        }

        public MonitorFunctionData(byte chip, bool valid, ushort password)
        {
            this.chip = chip;
            // The bool is stored as 1 or 0, so both constructors keep the byte form that IsValid
            // tests.
            if (valid)
                this.valid = 1;
            else
                this.valid = 0;
            this.password = password;
        }

        public MonitorFunctionData(IDataReceived dataRec)
        {
            byte[] msg;

            msg = (byte[])dataRec.Messages[0];
            // A message under 2 bytes leaves all fields zero; a 2- or 3-byte message sets valid
            // and chip but leaves the password zero.
            if (msg.Length >= 2)
            {
                this.valid = msg[0];
                this.chip = msg[1];
                if (msg.Length >= 4)
                    this.password = Numbers.ToWord(msg, 2);
            }
        }

        #endregion

        #region IMonitorFunctionData implementation.

        public byte Chip
        {
            get
            {
                return chip;
            }
        }

        public ushort Password
        {
            get
            {
                return password;
            }
        }

        public bool IsChip()
        {
            // Values of 0x40 and above count as a chip; for example, 0x3F gives false and 0x40
            // gives true.
            if (chip >= 0x40)
                return true;
            else
                return false;
        }

        public bool IsValid()
        {
            // Any nonzero validity byte counts as valid, not only 1.
            return (valid > 0);
        }

        #endregion

        #region Props.

        private byte chip;
        private byte valid;
        private ushort password;

        #endregion


    }
}
