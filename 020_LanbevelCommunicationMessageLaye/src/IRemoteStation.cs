/*
 * Read-only view of a remote station's dialling behaviour: seven RemoteStationDialMode values, two
 * call numbers, and a list of SubscriberKey entries that IsKeyUsed checks one key against.
 */
using System;
using System.Collections.Generic;
using Lanbevel.Common;
using Lanbevel.Common.DataTypes;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of RemoteStation that its callers use.
    /// </summary>
    public interface IRemoteStation
    {
        RemoteStationDialMode AfterDiallingX { get; }
        RemoteStationDialMode AfterDialling09 { get; }
        RemoteStationDialMode AfterDiallingT { get; }
        RemoteStationDialMode Dialling09TX { get; }
        RemoteStationDialMode DiallingUpDown { get; }
        RemoteStationDialMode DiallingEnter { get; }
        RemoteStationDialMode DiallingFunctionKeys { get; }
        ICallNr V24CallNr { get; }
        ICallNr CallNrParty { get; }
        /// <summary>
        /// Typed IList, which exposes Add and Remove despite the getter-only property; whether they
        /// work depends on the list returned.
        /// </summary>
        IList<SubscriberKey> Keys { get; }
        bool IsKeyUsed(SubscriberKey key);
    }
}
