/*
 * Pending activation data of one intercom server: raw bytes enter through the two Add methods and
 * come out as the runtime key and the list of pending MAC addresses.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of SisPendingActivationData that its callers use.
    /// </summary>
    public interface ISisPendingActivationData : ISisErrorCode
    {
        void AddPendingMacAddress(byte[] data);
        void AddRuntimeKey(byte[] data);
        IISNr ISNr { get; }
        ISisDeviceRuntimeKey RuntimeKey { get; }
        IList<PhysicalAddress> PendingMacAddresses { get; }
    }
}
