/*
 * Reads a call number, driver, idle function and display text from the first received message when
 * it holds at least 18 bytes; shorter messages leave every property at its default, with Text
 * null.
 */
using System;
using System.Diagnostics.Contracts;
using Com = Lanbevel.Communication;
using ComDef = Lanbevel.Communication.Common.Defines;
using Lanbevel.Common.DataTypes;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.MessageLayer
{
    public class InputDetails: IInputDetails
    {
        #region Contructors and destructor.

        private InputDetails()
        {
            
        }

        public InputDetails(IDataReceived data)
        {
            const int DispMessageLength = 14;
            ICMessage msg;

            msg = data.Messages[0];

            if (msg.Length >= 18)
            {
                // Byte 7 is passed before byte 6 when building the call number.
                CallNr = new CallNr(msg.Data[7], msg.Data[6]);
                Driver = (ComDef.Drivers)msg.Data[8];
                IdleFunction = (ComDef.Functions)msg.Data[9];

                // For a 25-byte message the text length is min(14, 9) = 9, so bytes 16 to 24 are
                // copied; at 30 bytes or more it stays at 14.
                int dispLength = Math.Min(DispMessageLength, msg.Length - 16);
                byte[] dispMessage = new byte[dispLength];
                // Copies up to 14 bytes from offset 16, limited to the bytes the message holds.
                Array.Copy((byte[])msg, 16, dispMessage, 0, dispLength);

                // The bytes pass through a hex string before becoming Unicode text, and
                // surrounding whitespace is trimmed.
                string converted = Conversions.BytesToHexString(dispMessage);
                Text = Conversions.HexStringToUnicode(converted).Trim();
            }
        }

        #endregion

        #region IInputDetails implementation.

        public ICallNr CallNr { get; private set; }

        public ComDef.Drivers Driver { get; private set; }

        public ComDef.Functions IdleFunction { get; private set; }

        public string Text { get; private set; }

        #endregion
    }
}
