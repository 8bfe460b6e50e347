/*
 * F1 starts at 1, so the members run 1 to 6 and none is zero.
 */
namespace Lanbevel.Communication.MessageLayer
{
    public enum FunctionKey
    {
        F1 = 0x01,
        F2,
        F3,
        Down,
        Up,
        Enter,
    }
}
