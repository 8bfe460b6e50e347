// Stands in for the Hardlock USB dongle API (the P/Invoke wrapper of the dongle driver), which is
// not available here. It reports that no dongle is present, so licence checks stay in force.
using AKS.HardlockStructs;

namespace AKS
{
    internal static class Hardlock
    {
        /// <summary>Driver status "no dongle found".</summary>
        internal const int NoDongle = 7;

        internal static PROG_PARAM InitPROG_PARAM()
        {
            return new PROG_PARAM { szMemFile = new byte[128], szExecFile = new byte[128], szCDB = new byte[128] };
        }

        internal static class NativeMethods
        {
            internal static int HL_LOGIN(int modAd, int access, byte[] refKey, byte[] verKey)
            {
                return NoDongle;
            }

            internal static int HL_LOGOUT()
            {
                return NoDongle;
            }

            internal static int HL_READBL(byte[] eeprom)
            {
                return NoDongle;
            }

            internal static int StdCHLProg(ref PROG_PARAM param)
            {
                return NoDongle;
            }
        }
    }
}
