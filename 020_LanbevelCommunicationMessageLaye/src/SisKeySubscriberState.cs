/*
 * Decodes a key subscriber reply on top of the error code read by the base class: the number of
 * key subscribers left, a MAC address and a subscriber state. Data that is too short, or a state
 * byte that is not a defined value, gives Offline.
 */
using System;
using System.Net.NetworkInformation;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.MessageLayer
{
    public class SisKeySubscriberState : SisErrorCode, ISisKeySubscriberState
    {
        public SisKeySubscriberState(byte[] bytes)
            : this(bytes, 0)
        {
        }

        public SisKeySubscriberState(byte[] bytes, int index)
            : base(bytes, index)
        {
            // A reply that carries only the error code has no subscriber data to read.
            if (bytes.Length < index + 10)
            {
                State = SisSubscriberState.Offline;
                return;
            }

            // Offsets are relative to index: the count is read from index+1, the MAC from index+3,
            // and the state from index+9, the last byte the length check guarantees.
            KeySubscribersLeft = Numbers.ToWord(bytes, index + 1);
            MacAddress = SisMacAddress.ToMacAddress(bytes, index + 3);

            var state = bytes[index + 6 + 3];
                
            // A byte that matches no defined state maps to Offline instead of an undefined enum
            // value.
            if (Enum.IsDefined(typeof(SisSubscriberState), (int)state))
            {
                State = (SisSubscriberState)state;
            }
            else
            {
                State = SisSubscriberState.Offline;
            }
        }

        public ushort KeySubscribersLeft { get; private set; }
        public PhysicalAddress MacAddress { get; private set; }
        public SisSubscriberState State { get; private set; }
    }
}
