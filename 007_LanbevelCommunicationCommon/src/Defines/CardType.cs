/*
 * Card type codes. The first members are numbered by their position, and every value from cnCard
 * on is set explicitly.
 */
namespace Lanbevel.Communication.Common.Defines
{
    public enum CardType
    {
        /// <summary>
        /// Members up to cnCNET_E1 count up from 1, so cnGEV is 12 and cnCNET_E1 is 29. Inserting
        /// or reordering any of them shifts every later implicit value.
        /// </summary>
        cnGE16EStation_virtual = 1,
        cnVOIPSERV,
        cnGET4S,
        cnGETA,
        cnGEL,
        cnGEK,
        cnGED,
        cnGE16E,
        cnGE16A,
        cnGE8E8A,
        cnV24Card,
        /// <remarks>
        /// this card, the GEV, is only present in Galaxy 2 servers.
        /// </remarks>
        cnGEV,
        cnCNET,
        cnCPUCard,
        cnNoCard,
        cnG8_NET,
        cnGETStento,
        cnG8_IF,
        cnS0TEL,
        cnGTEL,
        cnS0,
        cnG158E8A_not_useable,
        cnGEDDSP,
        cnGE16E_virtual,
        cnGE16A_virtual,
        cnGE8E8A_virtual,
        cnV24CardPro,
        cnCNET_LAN,
        cnCNET_E1,
        /// <summary>
        /// No member has the value 30, and every value from here on is written out.
        /// </summary>
        cnCard = 31,
        cnDSP_SIP8 = 88,
        cnDSP_SIPC8 = 89,
        cnDSP_ISP3 = 90,
        cnCSA = 91,
        cnCard_DSP = 113,

        cnGED4Tel = 114,
        cnGED4Aud = 115,
        cnDSP_GET = 116,
        cnDSPIP32 = 117,

        cnGED2Aud = 118,
        cnDSP_GED = 119,
        cnDSPIP4 = 120,
        cnDSPIP8 = 121,
        cnDSPIP_S = 122,

        cnV24IPCard = 123,
        cnCNET_WAN = 124,

        cnDSP_IAX2 = 125,
        cnDSP_IAX4 = 126,
        cnDSP_IAX8 = 127,
    }
}
