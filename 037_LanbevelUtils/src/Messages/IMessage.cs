using System;

namespace Lanbevel.Utils.Messages
{
    /// <summary>
    /// A message of the intercom protocol, split into its fields.
    /// </summary>
    public interface IMessage : ICloneable
    {
        string Receiver { get; }

        string Initiator { get; }

        string Task { get; }

        string Type { get; }

        string Data { get; }

        string Param1 { get; }

        string Param2 { get; }

        MessageType MsgType { get; }

        MessagePriority Priority { get; set; }

        bool DiscardIfDuplication { get; set; }

        string ToIcxString();
    }
}
