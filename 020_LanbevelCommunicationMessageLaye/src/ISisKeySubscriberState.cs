using System;
using System.Net.NetworkInformation;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of SisKeySubscriberState that its callers use.
    /// </summary>
    public interface ISisKeySubscriberState : ISisErrorCode
    {
        ushort KeySubscribersLeft { get; }
        PhysicalAddress MacAddress { get; }
        SisSubscriberState State { get; }
    }
}
