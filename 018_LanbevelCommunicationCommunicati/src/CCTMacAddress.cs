using System.Linq;
using System.Net.NetworkInformation;

namespace Lanbevel.Communication.CommunicationCCT
{
    /// <summary>
    /// MAC address of a key subscriber, made from its text form (12 hex digits, optionally
    /// separated by ':' or '-').
    /// </summary>
    public class CCTMacAddress : IMacAddress
    {
        private readonly PhysicalAddress address;

        public CCTMacAddress(string address)
        {
            this.address = PhysicalAddress.Parse(address.Replace(":", "").Replace("-", "").ToUpperInvariant());
        }

        public PhysicalAddress ToPhysicalAddress()
        {
            return address;
        }

        public override string ToString()
        {
            return ToString(false);
        }

        /// <summary>
        /// gedStyle gives the 12 hex digits without separators; otherwise the bytes are
        /// separated by ':'.
        /// </summary>
        public string ToString(bool gedStyle)
        {
            return string.Join(gedStyle ? "" : ":", address.GetAddressBytes().Select(b => b.ToString("X2")));
        }
    }
}
