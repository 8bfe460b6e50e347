/*
 * Provides the concrete list and item types for restart version queries. RestartGetVersions is a
 * plain list of IRestartGetVersion entries. Each RestartGetVersion holds an IS number, an address,
 * a device type, a tag byte and two flags, all fixed at construction.
 */
using System.Collections.Generic;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Adds no members of its own, so Add, Clear and indexing all come from
    /// List&lt;IRestartGetVersion&gt;.
    /// </summary>
    public class RestartGetVersions : List<IRestartGetVersion>, IRestartGetVersions
    {
    }

    public class RestartGetVersion : IRestartGetVersion
    {
        private IISNr _isNr;
        private IAddress _address;
        private DeviceTypes _deviceType;
        private byte _tag;
        private bool _subStation;
        private bool _extendedClient;

        /// <summary>
        /// Stores each argument as given without validation, so a null isNr or address is returned
        /// unchanged by its getter. There are no setters, so changing a value means building a new
        /// object.
        /// </summary>
        public RestartGetVersion(IISNr isNr, IAddress address, DeviceTypes deviceType, byte tag, bool subStation, bool extendedClient)
        {
            _isNr = isNr;
            _address = address;
            _deviceType = deviceType;
            _tag = tag;
            _subStation = subStation;
            _extendedClient = extendedClient;
        }

        public IISNr ISNr
        {
            get { return _isNr; }
        }

        public IAddress Address
        {
            get { return _address; }
        }

        public DeviceTypes DeviceType
        {
            get { return _deviceType; }
        }

        public byte Tag
        {
            get { return _tag; }
        }

        public bool IsSubStation
        {
            get { return _subStation; }
        }

        public bool IsExtendedClient
        {
            get { return _extendedClient; }
        }
    }
}
