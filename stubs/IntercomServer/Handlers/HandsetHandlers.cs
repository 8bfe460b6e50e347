// Stand-in for the handset requests of the handset init worker (064, interface definitions in 019
// MessageDefinitions\DeviceMsgs.xml): install/reinstall (01) or deinstall (00) of the handset at an
// address; no answer. The device keeps the addresses with an installed handset.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace IntercomServerStandIn
{
    public partial class IntercomServerDevice
    {
        /// <summary>Addresses whose handset is installed.</summary>
        public readonly HashSet<byte> InstalledHandsets = new HashSet<byte>();

        /// <summary>Handset (3E): address, 01 = install, 00 = deinstall.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)3E(?<aa>..)(?<id>..)$")]
        private IEnumerable<string> Handset(Match m)
        {
            if (ForMe(m))
            {
                byte address = Convert.ToByte(m.Groups["aa"].Value, 16);
                if (m.Groups["id"].Value == "01")
                {
                    InstalledHandsets.Add(address);
                }
                else
                {
                    InstalledHandsets.Remove(address);
                }
            }
            return null;
        }
    }
}
