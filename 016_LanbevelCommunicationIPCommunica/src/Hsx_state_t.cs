/*
 * Three states valued 0, 1 and 2 in declaration order; HSX_STATE_NONE is 0, so it is also the
 * enum's default value.
 */
namespace Lanbevel.Communication.IPCommunication
{
    public enum Hsx_state_t
    {
        HSX_STATE_NONE = 0,
        HSX_STATE_ADR,
        HSX_STATE_DATA
    }
}
