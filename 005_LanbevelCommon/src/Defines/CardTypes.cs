using Lanbevel.Utils;

namespace Lanbevel.Common.Defines
{
    /// <summary>
    /// All known cards
    /// </summary>
    public enum Cards
    {
        /// <summary>
        /// Values are explicit hardware codes, not in numeric order; each must stay unique.
        /// </summary>
        None = 0x00,
        GE16Clients_Virtual = 0x01,
        VOIPSERV = 0x02,
        /// <summary>
        /// The attributes classify a card, so the category follows from the marks rather than the
        /// value range.
        /// </summary>
        [IsCPUCard]
        CPUCard = 0x0E,
        NoCard = 0x0F,
        [IsIOCard]
        GE16E = 0x08,
        [IsIOCard]
        GE16E_Virtual = 0x18,
        [IsIOCard]
        GE16A = 0x09,
        [IsIOCard]
        GE16A_Virtual = 0x19,
        [IsIOCard]
        GE8E8A = 0x0A,
        [IsIOCard]
        GE8E8A_Virtual = 0x1A,
        [IsChannelCard]
        GEK = 0x06,
        [IsInterfaceCard]
        V24 = 0x0B,
        [IsInterfaceCard]
        V24Pro = 0x1B,
        [IsInterfaceCard]
        V24IP = 0x7B,
        /// <summary>
        /// GEV carries no category attribute, so it belongs to none of the marked groups.
        /// </summary>
        GEV = 0x0C,

        // Net Cards
        [IsNetWorkCard]
        CNET_LAN = 0x1C,
        [IsNetWorkCard]
        CNET_WAN = 0x7C,
        [IsNetWorkCard]
        CNET = 0x0D,
        [IsNetWorkCard]
        CNET_E1 = 0x1D,

        // Subscriber Cards
        [IsSubscriberCard]
        GET4S = 0x03,
        [IsSubscriberCard]
        GETA = 0x04,
        [IsSubscriberCard]
        GED = 0x07,
        [IsSubscriberCard]
        GEDDSP = 0x17,
        [IsNetWorkCard]
        GEL = 0x05,
        [IsNetWorkCard]
        S0 = 0x15,
        /// <summary>
        /// S0TEL has two attributes, so it falls into both the network and subscriber groups.
        /// </summary>
        [IsNetWorkCard]
        [IsSubscriberCard]
        S0TEL = 0x13,
        [IsInterfaceCard]
        GTEL = 0x14,
        [IsSubscriberCard]
        DSP = 0x71,
        [IsSubscriberCard]
        GED4Tel = 0x72,
        [IsSubscriberCard]
        GED4Aud = 0x73,
        [IsSubscriberCard]
        GED2Aud = 0x76,
        [IsSubscriberCard]
        GETStento = 0x11,
        [IsSubscriberCard]
        [IsDSPCardType]
        DSPIP4 = 0x78,
        /// <summary>
        /// Only DSPIP32 and G8_IF are marked as having hardware revisions.
        /// </summary>
        [IsSubscriberCard]
        [HasHWRevisions]
        DSPIP32 = 0x75,
        [IsSubscriberCard]
        DSPIP8 = 0x79,
        [IsSubscriberCard]
        DSPIP_S = 0x7A,
        [IsSubscriberCard]
        DSPIP_Gen = 0xF8,
        [IsSubscriberCard]
        DSP_GED = 0x77,
        [IsSubscriberCard]
        [IsDSPCardType]
        DSP_GET = 0x74,
        [IsSubscriberCard]
        [IsDSPCardType]
        DSP_SISSIPT8 = 0x58,
        [IsSubscriberCard]
        [IsDSPCardType]
        DSP_SISSIPC8 = 0x59,
        [IsSubscriberCard]
        [IsDSPCardType]
        DSP_SISISP38 = 0x6A,
        [IsSubscriberCard]
        SIS_CSA = 0x5B,
        [IsSubscriberCard]
        [IsDSPCardType]
        DSP_IAX2 = 0x7D,
        [IsSubscriberCard]
        [IsDSPCardType]
        DSP_IAX4 = 0x7E,
        [IsSubscriberCard]
        [IsDSPCardType]
        DSP_IAX8 = 0x7F,
        [IsNetWorkCard]
        CNET_Gen = 0x8C,
        /// <summary>
        /// These generic codes have no attribute, so attribute-based category checks skip them.
        /// </summary>
        DSPIAX_Gen = 0xFF,
        DSPSub_Gen = 0xF1,
        GTEL_ASC = 0xF0,
        G8_NET = 0x10,
        [HasHWRevisions]
        G8_IF = 0x12
    }

    /// <summary>
    /// GE700 is fixed at 7, so 6 is unused and GE800, GE800U and SIS follow as 8, 9 and 10.
    /// </summary>
    public enum IntercomServerTypes
    {
        GE100,
        GE150,
        GE200,
        GE300,
        GEIP32,
        IS300,
        /// <summary>
        /// Removing "= 7" would renumber GE700 and every later member down by one.
        /// </summary>
        GE700 = 7,
        GE800,
        GE800U,
        SIS
    }

    /// <summary>
    /// SlotGEP is 0, so Slot1 to Slot12 take the values 1 to 12 and SlotA is 13.
    /// </summary>
    public enum Slots
    {
        SlotGEP,
        Slot1,
        Slot2,
        Slot3,
        Slot4,
        Slot5,
        Slot6,
        Slot7,
        Slot8,
        Slot9,
        Slot10,
        Slot11,
        Slot12,
        SlotA,
        SlotB,
        SlotC
    }

    /// <summary>
    /// Types of stations
    /// </summary>
    public enum StationTypes
    {
        /// <summary>
        /// Where a name also appears in DeviceType the codes mostly agree, but EE400 is 0x00 here
        /// and 0x04 there.
        /// </summary>
        EE400 = 0x00,       //Digital GE-Techniknten
        Stento_Slave = 0x01,
        EE401 = 0x10,
        EE411 = 0x12,
        ER600 = 0x1B,       //GE-R
        EE211 = 0x22,
        EE311 = 0x23,
        ET311_312 = 0x24,
        EE342 = 0x25,
        EE301 = 0x26,
        EE380 = 0x88,
        EE311xx = 0x2F,
        ET706 = 0x50,
        ET708 = 0x32,
        ET808 = 0x38,
        ET861 = 0x39,
        ET862 = 0x3A,
        ET808xx = 0x3F,
        SimplexMake = 0x40,
        SimplexBreak = 0x41,
        DigitalStandard = 0x70,
        EE711 = 0x72,
        EE811 = 0x73,
        EE811xx = 0x7F,
        EE880 = 0x80,
        EE890 = 0x8C,
        ET808CP = 0x81,
        SISDongle = 0x82,
        EE8000 = 0x89,
        EB330 = 0x98,
        ET8E8A = 0xA2,
        Tieline = 0xE0,
        S0Station = 0xE1,
        Tel = 0xE2,
        DSP_Tel = 0xE3,
        DSP_Audio = 0xE4,
        EE711Old = 0xF2,
        ET901 = 0x91,
        /// <summary>
        /// ET908 is 0x92 here but sits at 0x90 in DeviceType, so the two enums cannot be cast
        /// between each other blindly.
        /// </summary>
        ET908 = 0x92,
        EF963 = 0x93,   //ef900
        ET908A = 0x95,
        ET962A = 0x96,
        EE900A = 0x97,
        EF963A = 0x99,  //ef900a
        PS1_EE990A = 0x9B,  
        EE990 = 0x9C,
        EE811A = 0x7A,
        EE811xxA = 0xAF,
        EE311A = 0x2A,
        EE311xxA = 0xBF,
        ET311_312A = 0x27,
        EE342A = 0x2D,
        EE301A = 0x2B,
        EE380A = 0x8A,
        EE8000A = 0x8B,
        ET861A = 0xA9,
        EE872A = 0x7B,
        EE980 = 0x84,
        NAC = 0x85,
        IC200I = 0x87,
        ET808A = 0xA8,
        ET862A = 0xAA,
        AFSeries = 0xAB,
        EXStation = 0xAC,
        EC800xxA = 0xAE,

        /// <summary>
        /// Generic values stand for a family of stations rather than one model.
        /// </summary>
        DSP_Generic = 0x30,
        IP_Generic = 0x3B,
        DSP_IP_Generic = 0x90,
        DirectDialling_Generic = 0x8F,
        BLACK_Generic = 0xA0,

        //WS Digital Generic
        WS_Digital_Generic  = 0xDE,

        //WS IP Generic
        WS_IP_Generic       = 0x6E,      

        // services stations
        WS200PA = 0xC0,
        WS200VA = 0xC1,
        WS210VA = 0xC5,
        WS500PA = 0xC6,
        WS500FA = 0xC7,

        WS800PA = 0xC8,
        WS800FA = 0xC9,

        WS200PD = 0xD0,
        WS200VD = 0xD1,
        WS200PD_CM = 0xD2,
        WS200VD_CM = 0xD3,
        CD800D = 0xD4,
        WS210VD = 0xD5,
        WS210VD_CM = 0xD7,
        WS800PD = 0xD8,
        WS800FD = 0xD9,
        WS810PD = 0xDA,
        WS810FD = 0xDB,
        WS800FD_MD = 0xDD,
        
        /// <summary>
        /// Values 0x60 to 0x6D share the byte range with the IP variants; each code must stay
        /// unique within this enum.
        /// </summary>
        WS200PI = 0x60,
        WS200VI = 0x61,
        WS200PI_CM = 0x62,
        WS200VI_CM = 0x63,
        CD800I = 0x64,
        WS210VI = 0x65,
        CD810I = 0x66,
        WS210VI_CM = 0x67,
        WS800PI = 0x68,
        WS800FI = 0x69,
        /// <summary>
        /// PS1_WS800VI 0x6D and WS800VI 0x6C are distinct codes for similarly named stations.
        /// </summary>
        PS1_WS800VI = 0x6D,
        WS810PI = 0x6A,
        WS810FI = 0x6B,

        WS800VA = 0xCC,     
        WS800VD = 0xDC,
        WS800VI = 0x6C,     

        WSCM50P = 0x42,
        WSCM50V = 0x43,

        WSTM50P = 0x47,
        WSTM50V = 0x48,

        WS_CM_Generic = 0x4E,
        WS_TM_Generic = 0x4F,

        //GE Link with WAV codec
        WI_BS = 0x4C
    }
}
