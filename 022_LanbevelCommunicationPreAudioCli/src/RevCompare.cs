namespace Lanbevel.Communication.PreAudioClient
{
    /// <summary>
    /// The rev compare.  ("Revision")
    /// </summary>
    public enum RevCompare
    {
        /// <summary> Never compare </summary>
        NoCompare = 0,

        /// <summary> Compare only if version and card type are not equal </summary>
        ConditionalExact = 1,

        /// <summary> Compare only if version and card type are not equal </summary>
        ConditionalSameOrHigher = 2,

        /// <summary> Always compare - exact equal </summary>
        Exact = 11,

        /// <summary> Always compare - higher or exact equal </summary>
        SameOrHigher = 12
    }
}
