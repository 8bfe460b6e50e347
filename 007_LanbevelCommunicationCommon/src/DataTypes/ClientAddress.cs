/*
 * Addresses a client as one server index byte whose high nibble is the slot and whose low nibble
 * is the index within that slot. AddressText shows both as two-digit numbers, with the index
 * counted from 1, and Increase walks forward while skipping low-nibble values of 8 and above.
 */
using Lanbevel.Communication.Common.Defines;

namespace Lanbevel.Communication.Common.DataTypes
{
    public class ClientAddress
    {
        private const byte SlotMask = 0xf0;
        private const byte ClientAddressMask = 0x0f;
        /// <summary>
        /// Valid slot indexes are 0 to 7, and IsValid and Increase rely on this.
        /// </summary>
        private const int MaxClientsPerSlot = 8;

        /// <summary>
        /// Addresses that stand for no card: central licences start at server index 0 (as
        /// CentralLicensePool.ConvertAddress maps them).
        /// </summary>
        public enum LogicalClientAddresses
        {
            Central = 0
        }

        public ClientAddress(byte serverIndex)
        {
            ServerIndex = serverIndex;
        }

        public ClientAddress(byte slot, byte slotIndex)
        {
            Slot = slot;
            SlotIndex = slotIndex;
        }

        public byte ServerIndex { get; set; }

        public byte Slot
        {
            get
            {
                return (byte)(ServerIndex >> 4);
            }
            set
            {
                // The slot is shifted left four bits, and the cast to byte drops anything above
                // the high nibble; slot 3 with index 2 gives 0x32.
                ServerIndex = (byte)((value << 4) + (ServerIndex & ClientAddressMask));
            }
        }

        public byte SlotIndex
        {
            get
            {
                return (byte)(ServerIndex & ClientAddressMask);
            }
            set
            {
                ServerIndex = (byte)((ServerIndex & SlotMask) + (value & ClientAddressMask));
            }
        }

        public string AddressText
        {
            get
            {
                // Slot 3 with index 2 shows as "03 / 03".
                return Slot.ToString("00") + " / " + (SlotIndex+1).ToString("00");
            }
        }

        public void Increase(int step)
        {
            for (var i = 0; i < step; i++)
            {
                Increase();
            }
        }
        public override string ToString()
        {
            return AddressText;
        }

        /// <summary>
        /// From slot 3 index 7 (0x37) the loop steps past 0x38 to 0x3F and stops at 0x40, which is
        /// slot 4 index 0.
        /// </summary>
        private void Increase()
        {
            ServerIndex++;
            while (!IsValid())
            {
                ServerIndex++;
            }
        }

        private bool IsValid()
        {
            return (SlotIndex < MaxClientsPerSlot);
        }
    }
}
