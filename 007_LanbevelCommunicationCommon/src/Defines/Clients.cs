namespace Lanbevel.Communication.Common.Defines
{
    /// <summary>
    /// The values are not in order; members without an explicit value take the previous value plus
    /// one, so Subscriber = 81, Music = 97 and Input = 86.
    /// </summary>
    public enum Clients
    {
        /// <summary>
        /// Inputs/Outputs/Memories (also Stations).
        /// </summary>
        Client = 80,

        /// <summary>
        /// Station inputs/outputs.
        /// <remarks>
        /// !Not Used In Software.
        /// </remarks>
        /// </summary>
        Subscriber,

        Desk = 96,

        /// <summary>
        /// Music client.
        /// <remarks>
        /// !Not Used In Software.
        /// </remarks>
        /// </summary>
        Music,

        S0 = 104,

        Output = 85,

        Input,

        /// <summary>
        /// 0x70 is 112.
        /// </summary>
        V24 = 0x70,

        Channel = 87,

        GEV = 102,

        CNET = 103,

        CNET_LAN = 101,

        IAX = 105,
    }
}
