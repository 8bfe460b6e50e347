using System.Collections.Generic;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// What every message group (fixed or add-in) offers its callers.
    /// </summary>
    public interface IMessageGroup
    {
        /// <summary>
        /// Error of the last call; read-once.
        /// </summary>
        CommunicationError Error { get; }

        List<string> GetDependentMessageInterfaces();
    }
}
