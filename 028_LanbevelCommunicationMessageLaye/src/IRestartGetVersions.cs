using System.Collections.Generic;
using Lanbevel.Communication.CommunicationCCT;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// The devices whose software versions are read after a restart (RestartGetVersions).
    /// </summary>
    public interface IRestartGetVersions : IList<IRestartGetVersion>
    {
    }
}
