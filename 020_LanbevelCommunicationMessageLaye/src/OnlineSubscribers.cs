using System;
using System.Collections.Generic;
using Com = Lanbevel.Communication;
using ComDef = Lanbevel.Common.Defines;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// List of online flags decoded from one online-subscriber message, one entry per bit of the
    /// payload.
    /// </summary>
    public class OnlineSubscribers : List<IOnlineSubscriber>, IOnlineSubscribers
    {
        #region Contructors and destructor.

        public OnlineSubscribers()
            : base()
        {
        }

        /// <summary>
        /// Returns an empty list when data is null or holds anything other than exactly one
        /// message; the single message is cast to a byte array.
        /// </summary>
        public OnlineSubscribers(IDataReceived data, ComDef.IntercomServerTypes isType)
        {
            if (data == null)
                return;

            if (data.MessageCount() != 1)
                return; // byte message expected.

            byte[] msg;

            msg = (byte[])data.Messages[0];

            switch (isType)
            {
                case ComDef.IntercomServerTypes.LanbevelIS:
                case ComDef.IntercomServerTypes.LanbevelCS:
                case ComDef.IntercomServerTypes.Lanbevel1200:
                // Each byte is split into 2 nibbles. The higher nibble is interpreted in order 3,2,1,0 and then
                // the lower nibble is interpreted in order 3,2,1,0. If the bit is true the subscriber is online.
                {
                    byte high;
                    byte low;
                    byte slotNo;

                    for (int x = 0; x < msg.Length; x++)
                    {
                        // Example: byte 0xA5 gives high nibble 0xA (slot 2x+1) and low nibble 0x5
                        // (slot 2x+2), so byte 0 covers slots 1 and 2.
                        high = (byte)((byte)msg[x] >> 4); // moves the high nibble to the low nibble so we can make it a byte instead of worry about the position.
                        // Slots are 1-based, two per byte, so byte x yields slots 2x+1 and 2x+2.
                        slotNo = (byte)((x * 2) + 1);
                        this.CardSubscribers(slotNo, high);

                        low = (byte)((byte)msg[x] & 0x0F); // masks off the high nibble.
                        slotNo++; // next card.
                        this.CardSubscribers(slotNo, low);
                    }
                }
                break;

                // Byte 0 is skipped here, so byte x maps directly to slot x and each byte holds
                // eight subscribers.
                default:
                    // Each byte (card), starts at Major number 1 (and then there's 8 minor numbers per card).
                    for (int x = 1; x < msg.Length; x++)
                    {
                        byte slotNo;

                        slotNo = (byte)x;
                        this.CardSubscribersGE800(slotNo, msg[x]);
                    }
                    break;
            }
        }

        #endregion

        #region Privates.

        /// <summary>
        /// Adds four entries for one slot, with the nibble's bit 3 becoming minor 0 and bit 0
        /// becoming minor 3; every bit is added, online or not.
        /// </summary>
        private void CardSubscribers(byte slot, byte nibble)
        {
            int count;

            count = 3;
            while (count >= 0) // Count runs in -ve direction because the bits are indexed in a 'count' backwards.
            {
                byte minor;
                IAddress address;
                bool subscriberOnline;

                subscriberOnline = Convert.ToBoolean(((nibble >> count) & 0x1)); // 0x1 is only bit that should be true.

                // count 3..0 maps to minor 0..3, e.g. count 1 gives minor 2.
                minor = (byte)(Math.Abs(count - 3));
                address = new Address(slot, minor);

                this.Add(new OnlineSubscriber(address, subscriberOnline));

                count--;
            }
        }

        /// <summary>
        /// Same as CardSubscribers but for a whole byte: bit 7 becomes minor 0 and bit 0 becomes
        /// minor 7, giving eight entries per slot.
        /// </summary>
        private void CardSubscribersGE800(byte slot, byte data)
        {
            int count;

            count = 7;
            while (count >= 0) // Count runs in -ve direction because the bits are indexed in a 'count' backwards.
            {
                byte minor;
                IAddress address;
                bool subscriberOnline;

                subscriberOnline = Convert.ToBoolean(((data >> count) & 0x1)); // 0x1 is only bit that should be true.

                // count 7..0 maps to minor 0..7, e.g. count 5 gives minor 2.
                minor = (byte)(Math.Abs(count - 7));
                address = new Address(slot, minor);

                this.Add(new OnlineSubscriber(address, subscriberOnline));

                count--;
            }
        }

        #endregion
    }
}
