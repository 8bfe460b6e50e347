/*
 * Event data carrying a single call number as a plain uint, fixed at construction.
 */
using System;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    public class IsPossibleKeySubscriberEventArgs: EventArgs
    {
        public IsPossibleKeySubscriberEventArgs(uint callNr)
        {
            this.CallNr = callNr;
        }

        public uint CallNr { get; private set; }
    }
}
