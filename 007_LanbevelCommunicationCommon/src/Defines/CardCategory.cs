namespace Lanbevel.Communication.Common.Defines
{
    /// <summary>
    /// identifyer for com win upload and download handling
    /// </summary>
    public enum CardCategory
    {
        /// <summary>
        /// The numbering has gaps, so a new category needs an explicit value.
        /// </summary>
        Analog = 0,
        Digital = 2,
        IP = 4,
        Stento = 7,
        S0 = 8,
        Tel = 9,
        DSPTel = 10,
        Audio = 11,
        IAX = 12,
        SIPC = 13,
        SIPT = 14,
        /// <summary>
        /// Keep Undefined as the catch-all value for every card without its own category.
        /// </summary>
        Undefined = 15          // use for every card which does not use the above id's
    };
}
