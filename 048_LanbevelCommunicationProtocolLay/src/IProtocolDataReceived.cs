/*
 * Received protocol data that extends IDataReceived with an error state and a retry count, can be
 * cleared and cloned (optionally reordering messages), can take further received data appended or
 * inserted, and can strip header bytes.
 */
using System;

namespace Lanbevel.Communication.ProtocolLayer
{
    using global::Lanbevel.Communication.MessageLayer;

    public interface IProtocolDataReceived : IDataReceived, ICloneable
    {
        ProtocolError ProtocolError { get; set; }
        int Retries { set; }

        void Clear();
        
        IProtocolDataReceived Clone(bool changeMessageOrder);
        void AddDataReceived(IProtocolDataReceived data);
        void AddDataReceivedAt(IProtocolDataReceived data, int index);
        ICMessage RemoveHeaderBytesFromMessage(ICMessage message, uint bytes);

    }
}
