/*
 * Collects the distinct addresses named in received messages. Each message is scanned in 4-byte
 * records whose first byte is a type tag and whose second byte is an address number.
 */
using System.Collections.Generic;
using System.Linq;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    public class InputAddresses : List<IAddress>, IInputAddresses
    {
        #region Contructors and destructor.

        private InputAddresses()
        {
        }

        public InputAddresses(IDataReceived data)
        {
            foreach (byte[] msg in data.Messages)
            {
                // The bound msg.Length - 2 keeps index + 1 in range; for an 11-byte message,
                // records start at 0, 4 and 8.
                for (int index = 0; index < msg.Length - 2; index += 4)
                {
                    IAddress address;

                    switch (msg[index])
                    {
                        case 0x56: // (86)V - VoIP address.
                            address = new Address(msg[index + 1]);
                            // A number already in the list is not added again, so duplicates
                            // across records or messages keep the first Address; other tags fall
                            // through and are ignored.
                            if (this.FirstOrDefault(a => a.Number == address.Number) == null)
                            {
                                this.Add(address);
                            }
                            break;

                        // Only 0x56 is currently caught from the SIS, but if more types exist catch them here.
                    }
                }
            }
        }

        #endregion
    }
}
