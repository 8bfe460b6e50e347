using System;
using Lanbevel.Communication.Configuration.Editor;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// The message layer as CommunicationCCT holds it: groups, connection to the ComHub, settings.
    /// </summary>
    public interface IMessageLayerEx : IMessageLayer, IComAdapterMain, IDisposable
    {
        IMsgLayerSettings Settings { get; }

        ComAdapterConfigClient ConfigClient { get; }
    }
}
