/*
 * Builds activation data for one IISNr step by step: each AddPendingMacAddress call appends a MAC
 * taken from a message buffer, and AddRuntimeKey sets the runtime key. The error code is always 0
 * through the base constructor.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    public class SisPendingActivationData : SisErrorCode, ISisPendingActivationData
    {
        public SisPendingActivationData(IISNr isNr)
            : base((byte)0)
        {
            ISNr = isNr;
            PendingMacAddresses = new List<PhysicalAddress>();
        }

        public void AddPendingMacAddress(byte[] data)
        {
            // Both add methods read their payload from offset 4 of the buffer they are given.
            PhysicalAddress macAdresse = SisMacAddress.ToMacAddress(data, 4);
            PendingMacAddresses.Add(macAdresse);
        }

        public void AddRuntimeKey(byte[] data)
        {
            // A later call replaces the earlier key, so only the last one is kept.
            RuntimeKey = new SisDeviceRuntimeKey(data, 4, true);
        }

        public IISNr ISNr { get; private set; }
        public ISisDeviceRuntimeKey RuntimeKey { get; private set; }
        public IList<PhysicalAddress> PendingMacAddresses { get; private set; }
    }
}
