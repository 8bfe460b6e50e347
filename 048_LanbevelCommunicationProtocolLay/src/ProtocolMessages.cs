/*
 * A plain list of protocol messages typed by their internal interface, adding nothing to List.
 */
using System.Collections.Generic;

using Lanbevel.Communication.MessageLayer;

namespace Lanbevel.Communication.ProtocolLayer
{
    /// <summary>
    /// Collection of ProtocolMessages
    /// </summary>
    internal class ProtocolMessages : List<IProtocolMessageInternal>
    {
        internal ProtocolMessages()
        {
        }
    }
}
