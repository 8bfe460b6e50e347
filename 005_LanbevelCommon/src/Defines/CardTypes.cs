/*
 * Holds the enums for cards, intercom server types, slots and station types. Every number is fixed
 * explicitly or by position. Many names are aliases that share a number with another member, so a
 * value read back cannot tell which alias was meant. Attributes from Lanbevel.Utils sort cards
 * into categories such as IO, network, subscriber, interface and DSP. A card may carry more than
 * one category or none. Such attributes sit on the named enum field, not on its number, so an
 * alias field does not carry the attributes of the member it equals.
 */
using Lanbevel.Utils;

namespace Lanbevel.Common.Defines
{
    /// <summary>
    /// All known cards
    /// </summary>
    public enum Cards
    {
        /// <summary>
        /// None = 0 is also the value of any Cards field that was never assigned.
        /// </summary>
        None = 0x00,
        GE16Clients_Virtual = 0x01,
        VOIPSERV = 0x02,
        /// <summary>
        /// CPUCard has the same number, 0x0E, as TagType.CpuCard.
        /// </summary>
        [IsCPUCard]
        CPUCard = 0x0E,
        NoCard = 0x0F,
        [IsIOCard]
        GE16E = 0x08,
        /// <summary>
        /// Each virtual IO card is its real card's code plus 0x10. Examples: GE16E 0x08 becomes
        /// 0x18, GE16A 0x09 becomes 0x19, and GE8E8A 0x0A becomes 0x1A.
        /// </summary>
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
        /// GEV carries no category attribute, and neither do G8_NET, GTEL_ASC and the generic
        /// DSPIAX_Gen and DSPSub_Gen codes.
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
        /// S0TEL carries two category attributes, so it counts as both a network card and a
        /// subscriber card.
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
        /// <summary>
        /// DSPIP4 is marked as a DSP card type, while DSPIP32 is marked only as having hardware
        /// revisions; the category follows the attributes, not the name.
        /// </summary>
        [IsSubscriberCard]
        [IsDSPCardType]
        DSPIP4 = 0x78,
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
        DSPIAX_Gen = 0xFF,
        DSPSub_Gen = 0xF1,
        GTEL_ASC = 0xF0,
        G8_NET = 0x10,
        [HasHWRevisions]
        G8_IF = 0x12,

        // Cards named by the newer feature and text tables; codes taken from unused values.
        [IsSubscriberCard]
        CardA6 = 0x20,
        [IsSubscriberCard]
        CardDA5 = 0x21,
        [IsSubscriberCard]
        CardFdua = 0x22,
        [IsSubscriberCard]
        CardCS1 = 0x23,
        [IsSubscriberCard]
        CardCS2 = 0x24,
        [IsSubscriberCard]
        CardCS3 = 0x25,
        [IsSubscriberCard]
        CardCICIP = 0x26,
        [IsSubscriberCard]
        [IsDSPCardType]
        CardDSPIP4 = 0x27,
        [IsSubscriberCard]
        [IsDSPCardType]
        CardDSPIP8 = 0x28,
        [IsSubscriberCard]
        [HasHWRevisions]
        CardDSPIP32 = 0x29,
        [IsSubscriberCard]
        [IsDSPCardType]
        [HasHWRevisions]
        CardDSPIP4HW = 0x2A,
        [IsSubscriberCard]
        [IsDSPCardType]
        [HasHWRevisions]
        CardDSPIP8HW = 0x2B,
        [IsSubscriberCard]
        CardDSPGW = 0x2C,
        [IsSubscriberCard]
        CardDSPGWA = 0x2D,
        [IsSubscriberCard]
        CardDSPGWAC = 0x2E,
        [IsSubscriberCard]
        CardDSPGWAI = 0x2F,
        [IsSubscriberCard]
        CardDSPGWC = 0x30,
        [IsSubscriberCard]
        CardDSPGWD = 0x31,
        [IsSubscriberCard]
        CardDSPGWDI = 0x32,
        [IsSubscriberCard]
        CardDSPGWI = 0x33,
        [IsSubscriberCard]
        CardSIPTA8 = 0x34,
        [IsSubscriberCard]
        CardSIPTAI = 0x35,
        [IsSubscriberCard]
        CardSIPTC8 = 0x36,
        [IsSubscriberCard]
        CardSIPTD8 = 0x37,
        [IsSubscriberCard]
        CardSIPTD16 = 0x38,
        [IsSubscriberCard]
        CardSIPTDI = 0x39,
        [IsSubscriberCard]
        CardSIPTI8 = 0x3A,
        [IsSubscriberCard]
        CardSIPTI16 = 0x3B,

        // Not cards: the comment line tag and the two answer codes of a card request.
        COMMENT = 0x4F,
        /// <summary>
        /// NOT_FOUND 0xFD and FAILED 0xFE are answer codes in the same numeric range as the cards,
        /// so a caller must compare against them before treating a value as a card.
        /// </summary>
        NOT_FOUND = 0xFD,
        FAILED = 0xFE,
        // the names the firmware download (059) uses: subscriber (E), dispatcher (A) and loudspeaker cards
        CARD_SUBSCR_CARD = GE16E,
        CARD_VIRTUAL_SUBSCR_CARD = GE16E_Virtual,
        CARD_DISPAT_CARD = GE16A,
        CARD_LS_LC = GEL
    }

    public enum IntercomServerTypes
    {
        /// <summary>
        /// With no explicit numbers, GE100 to IS300 take 0 to 5 by position.
        /// </summary>
        GE100,
        GE150,
        GE200,
        GE300,
        GEIP32,
        IS300,
        /// <summary>
        /// GE700 = 7 leaves 6 free for the G6 alias. GE800, GE800U and SIS then follow by position
        /// as 8, 9 and 10.
        /// </summary>
        GE700 = 7,
        GE800,
        GE800U,
        SIS,

        // Names the other files use for the values above (worked out from the licence tables,
        // the "Gx" card text numbering and the old/new server lists).
        Undefined = GE100,
        StandardIs3000 = GE100,
        Ge100 = GE100,
        G8Server = GE100,
        CareX = GE100,
        IS3000 = GE100,
        Bendit = GE100,
        LanbevelIS = GE100,
        WEBETHERCOM_1 = GE150,
        G1 = GE150,
        LanbevelCS = GE150,
        G2 = GE200,
        ITServer = GE200,
        CarePortX = GE200,
        IS3500 = GE200,
        ISi100 = GE200,
        Lanbevel1200 = GE200,
        WEBETHERCOM_3 = GE300,
        G3 = GE300,
        NetRouter = GE300,
        ICS_420 = GEIP32,
        IS3 = GEIP32,
        Canna = GEIP32,
        SMS = GEIP32,
        FUNCUBE_3_0 = IS300,
        G5 = IS300,
        NBS = IS300,
        /// <summary>
        /// G6 is the only name for 6; no primary server type uses that number.
        /// </summary>
        G6 = 6,
        G7 = GE700,
        CannaIII = GE700,
        ESTOK26 = GE700,
        ExBox = GE700,
        ZUK = GE700,
        LYNX_7 = GE800,
        G8 = GE800,
        LIS = GE800,
        DTMNET_8 = GE800U,
        IS3Server = GE800U,
        GE700U = GE800U,
        IDCS = GE800U,
        CCC = SIS,
        Sis = SIS,
        sisServer = SIS,
        SISMaster = SIS,
        SIS2 = SIS,
        SIS_Desktop = SIS,
        SIS_CLIENT = SIS,

        // Types no file gives a value for; they take values of their own.
        ITPlusServer = 11,
        GEIntercomServer,
        Intercom,
        ExtendedIntercom,
        Micos,
        IPko,
        PSTNGatewayIS,
        SystemMasterIndoorStation,
        AG1000SIR,
        AG1000SIRplus,
        AG5000IP,
        TLEs700,
        TLEs700MiddleWare,
        CIS,
        CI168E,
        CIS1U,
        CI168EFem8Ext,
        /// <summary>
        /// Unknown = 255, and UnknownType and Invalid alias it, so all three compare equal.
        /// </summary>
        Unknown = 0xFF,
        UnknownType = Unknown,
        Invalid = Unknown
    }

    public enum Slots
    {
        /// <summary>
        /// By position SlotGEP is 0 and Slot1 to Slot12 are 1 to 12, so each numbered slot's value
        /// is its number. SlotA, SlotB and SlotC follow as 13, 14 and 15.
        /// </summary>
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
        SlotC,

        // Lower-case names used by the card and slot texts.
        slot1 = Slot1,
        slot9 = Slot9,
        slot10 = Slot10,
        slot11 = Slot11,
        slot12 = Slot12,
        slot13 = SlotA,
        slot14 = SlotB,
        slot15 = SlotC
    }

    /// <summary>
    /// Types of stations
    /// </summary>
    public enum StationTypes
    {
        /// <summary>
        /// EE400 = 0x00 is also the value of any StationTypes field that was never assigned.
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
        /// <summary>
        /// Numbers here are set one by one, so a cast to DeviceType keeps the number but may land
        /// on another name. For example, ET908 is 0x92 here, while DeviceType.ET908 is 0x90.
        /// </summary>
        EE380 = 0x88,
        EE311xx = 0x2F,
        ET706 = 0x50,
        /// <summary>
        /// ST_ET706 aliases ET706 (0x50), and ST_SIS aliases SISDongle. C# lets SISDongle be
        /// declared further down as long as the aliases form no cycle, so ST_SIS is 0x82.
        /// </summary>
        ST_ET706 = ET706, // the names the firmware download (059) uses
        ST_SIS = SISDongle,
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
        /// The generic entries use codes of their own that no named station shares.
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
        WI_BS = 0x4C,

        // Stations named by the newer feature tables; codes taken from unused values.
        // Comfort and tablet modules
        CM7420 = 0xB0,
        CM7420N = 0xB1,
        CM7420M = 0xB2,
        CM7420M2 = 0xB3,
        CM7500 = 0xB4,
        CM7500P = 0xB5,
        CM7500R1 = 0xB6,
        CM7500R2 = 0xB7,
        CM7500R2Amp = 0xB8,
        CM7500R7 = 0xB9,
        CM7500RU = 0xBA,
        CM7500PRU = 0xBB,
        CM7500RUP = 0xBC,
        CM7512 = 0xBD,
        CM7512P = 0xBE,
        CM7512RU = 0x51,
        CM7520 = 0x52,
        CM7520P = 0x53,
        RU01 = 0x54,
        RU01M = 0x55,
        TM01 = 0x56,
        TM02 = 0x57,
        TabletModule = 0x58,
        // Workstations and management stations
        ISWS = 0x59,
        ISWS2 = 0x5A,
        ISWS3 = 0x5B,
        ISWS4 = 0x5C,
        ISWS4_FS1 = 0x5D,
        ISWS4_FS1A = 0x5E,
        ISWS4_FS2 = 0x5F,
        /// <summary>
        /// From here the workstation entries use low codes 0x02 to 0x21, skipping codes already
        /// taken, such as 0x10, 0x12 and 0x1B.
        /// </summary>
        ISWS4_FS2_5 = 0x02,
        ISWSDel = 0x03,
        ISWSDel2 = 0x04,
        ISWSDel3 = 0x05,
        ISWSHybrid = 0x06,
        ISWSTemplate = 0x07,
        ISWS_FS1 = 0x08,
        ISWS_FS2 = 0x09,
        ISWS_FS2030 = 0x0A,
        ISWS_FSDel = 0x0B,
        ISWS_FSDel2 = 0x0C,
        ISWS_FSEditor = 0x0D,
        ISWS_FSEditor2 = 0x0E,
        ISWSIPDel = 0x0F,
        ISWSIP_FS1 = 0x13,
        ISWSIP_FSDel = 0x14,
        ISWSIP_FSDel2 = 0x15,
        ISWSIP_FSEditor = 0x16,
        ISWSIP_Intern = 0x17,
        EMS2000 = 0x18,
        EMS2000Template = 0x19,
        EMS2021 = 0x1A,
        EMS2050 = 0x1C,
        EMS2060 = 0x1D,
        EMS2070 = 0x1E,
        // DSP stations of the audio configuration
        ISWSASStation = 0x1F,
        DXTXB = 0x20,
        CASINTERFACE = 0x21,
        ISWSDIGITALSTATION = 0xE5,
        ISWSCENTRALUNIT = 0xE6,
        HMSISGATEWAYD1 = 0xE7,
        HMSISCONVERTER_D2 = 0xE8,
        ISGATEWAY = 0xE9,
        DXNET = 0xEA,
        STGATEWAY = 0xEB,
        HMSISLIGHTSTATION_B = 0xEC,
        HMSISLIGHTSTATION_L = 0xED,
        HMSISHEADSETSTATION = 0xEE,
        BASICASSTATION_CT = 0xEF,
        BASICASSTATION_CT1 = 0xF3,
        BASICASSTATION_CLM_K = 0xF4,
        ISWSVXIPSTATION = 0xF5,
        /// <summary>
        /// VXMGW_SMS 0xF6 is the last entry; the table has no closing Unknown member.
        /// </summary>
        VXMGW_SMS = 0xF6
    }
}
