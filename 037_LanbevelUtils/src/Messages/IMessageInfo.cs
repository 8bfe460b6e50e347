using System.Collections.Generic;

namespace Lanbevel.Utils.Messages
{
    /// <summary>
    /// Tag and info pairs carried next to a message.
    /// </summary>
    public interface IMessageInfo
    {
        Dictionary<string, string> MessageInfo { get; }

        void AddMessageInfo(string tag, string info);
    }
}
