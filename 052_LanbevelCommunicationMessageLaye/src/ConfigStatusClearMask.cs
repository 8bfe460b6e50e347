namespace Lanbevel.Communication.MessageLayer
{
    public enum ConfigStatusClearMask
    {
        /// <summary>
        /// Sets every bit of a 16-bit mask.
        /// </summary>
        ConfigStatusAnswerAndResetStatusBits = 0xFFFF,
        ConfigStatusOnlyAnswer = 0x0000
    }
}
