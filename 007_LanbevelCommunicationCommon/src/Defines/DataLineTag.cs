/*
 * Data line tags. The SIS tags run from 0x40 through SISCON, which is 0x46.
 */
namespace Lanbevel.Communication.Common.Defines
{
    public enum DataLineTag
    {
        Unknown = 0x0,
        SISMaster = 0x40,
        SISTrunk,
        SISClient,
        SISKeyMac,
        SISCSA,
        SISVersion,
        SISCON,
    }
}
