namespace Lanbevel.Communication.Common.Defines
{
    /// <summary>
    /// Implicit values follow the previous member; Tel comes right after S0 = 56, so it is 57.
    /// </summary>
    public enum Drivers
    {
        /// <summary>
        /// the general driver
        /// </summary>
        Driver = 32,

        /// <summary>
        /// the station driver (old)
        /// </summary>
        Station,

        Output = 37,
        Input,
        CPUOutput,
        StationInput,

        /// <summary>
        /// the interface drivers (CNET_V24, Comcard)
        /// </summary>
        V24 = 0x2C,
        CPUV24,
        StationV24,

        Channel = 53,
        GEV,

        /// <summary>
        /// IAX and DSP both have the value 55, so converting 55 back to a name finds only one of
        /// the two.
        /// </summary>
        IAX = 55,
        S0,

        Tel,
        /// <summary>
        /// The EE members start again at 48 and run up to Tieline = 52, below the V24 members at
        /// 0x2C to 0x2E.
        /// </summary>
        EE400 = 48,
        EE700,
        EESimplex,
        GEPMusic,
        Tieline,
        DSP = 55,
        DSP_Tel = 58,
        EE900 = 59,

        // The bus drivers whose addresses are the sources of control desk messages (ISReceiveMsgs).
        Bus1RecMSG = 60,
        Bus2RecMSG,
        Bus1ACKRec,
    }
}
