/*
 * Builds an in-memory catalog that maps each license product ID to one metadata record. The
 * constructor fills the catalog once, and callers then read it through Get. Records are grouped by
 * the intercom server types they apply to: the constructor builds small lists of server types and
 * passes each list to several records. Some records also carry a card category, a count, a feature
 * level, a scope and a license type, and a few also name a second product ID. Every record goes
 * through Add, which logs and skips any record whose insert throws instead of stopping
 * construction. Get returns null for an ID that was never registered.
 */
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Defines;
using Lanbevel.Common.Defines;
using log4net;
using System;
using System.Collections.Generic;
using Lanbevel.Communication.Common.Utils;

namespace Lanbevel.Logic.LicenseLogic.Objects
{
    /// <summary>
    /// Holds information about all available licenses.
    /// </summary>
    public class LicenseMetaDataContainer
    {
        /// <summary>
        /// Lookup table keyed by product ID, holding at most one record per key because Dictionary
        /// refuses a second Add with the same key. Only Add writes to it and only Get reads it, and
        /// nothing in this class removes or replaces an entry. Once the constructor finishes, the
        /// content stays as built unless outside code calls the public Add again.
        /// </summary>
        private Dictionary <LicenseProductID, LicenseMetaData> licenses = new Dictionary <LicenseProductID, LicenseMetaData>();

        /// <summary>
        /// Fills the catalog in a single pass of Add calls, one per product ID. The order of the
        /// calls matters only if two calls share a product ID: the first record stays and the later
        /// one is logged and dropped. The constructor never checks whether an Add succeeded, so a
        /// rejected record does not stop the remaining entries from being registered. Several
        /// LicenseMetaData overloads are used, from an ID and flag alone up to a full set of
        /// category, count, level, scope and type.
        /// </summary>
        public LicenseMetaDataContainer()
        {
            // The same list object is passed to all thirteen records that follow, the UG*_G3 and
            // C_L15 entries. Each of them therefore names WEBETHERCOM_1 and WEBETHERCOM_3.
            List <IntercomServerTypes> ugCompatibleserver = new List <IntercomServerTypes>
            {
                IntercomServerTypes.WEBETHERCOM_1,
                IntercomServerTypes.WEBETHERCOM_3
            };
            // Short form: product ID, the boolean flag and a server list. No card category, count,
            // feature level, scope or license type is given here, so these values are left to the
            // LicenseMetaData constructor.
            Add(new LicenseMetaData(LicenseProductID.UG2_G3, false, ugCompatibleserver));
            Add(new LicenseMetaData(LicenseProductID.UG3_G3, false, ugCompatibleserver));
            Add(new LicenseMetaData(LicenseProductID.UG4_G3, false, ugCompatibleserver));
            Add(new LicenseMetaData(LicenseProductID.UG5_G3, false, ugCompatibleserver));
            Add(new LicenseMetaData(LicenseProductID.UG6_G3, false, ugCompatibleserver));
            // C_L15_G3_16A is the only record in this group that passes true for the flag; every
            // other record here passes false.
            Add(new LicenseMetaData(LicenseProductID.C_L15_G3_16A, true, ugCompatibleserver));
            Add(new LicenseMetaData(LicenseProductID.C_L15_G3_16E, false, ugCompatibleserver));
            Add(new LicenseMetaData(LicenseProductID.C_L15_GE300, false, ugCompatibleserver));
            Add(new LicenseMetaData(LicenseProductID.C_L15_G3_8E8A, false, ugCompatibleserver));
            Add(new LicenseMetaData(LicenseProductID.C_L15_G3_GET, false, ugCompatibleserver));
            Add(new LicenseMetaData(LicenseProductID.C_L15_G3_TEL, false, ugCompatibleserver));
            Add(new LicenseMetaData(LicenseProductID.C_L15_GET_4D, false, ugCompatibleserver));
            Add(new LicenseMetaData(LicenseProductID.C_L15_LOG, false, ugCompatibleserver));
            // From here the overload that takes a single IntercomServerTypes value is used. These
            // C_L3 records name only WEBETHERCOM_3, unlike the G3 group above, which also lists
            // WEBETHERCOM_1.
            Add(new LicenseMetaData(LicenseProductID.C_L3_IAX_2C, false, IntercomServerTypes.WEBETHERCOM_3));
            Add(new LicenseMetaData(LicenseProductID.C_L3_IAX_2D, false, IntercomServerTypes.WEBETHERCOM_3));
            Add(new LicenseMetaData(LicenseProductID.C_L3_GEM_LAN_4, false, IntercomServerTypes.WEBETHERCOM_3));
            Add(new LicenseMetaData(LicenseProductID.C_L3_GET_4C, false, IntercomServerTypes.WEBETHERCOM_3));
            Add(new LicenseMetaData(LicenseProductID.C_L3_GET_4D, false, IntercomServerTypes.WEBETHERCOM_3));
            Add(new LicenseMetaData(LicenseProductID.C_L3_GET_4P, false, IntercomServerTypes.WEBETHERCOM_3));
            Add(new LicenseMetaData(LicenseProductID.C_L3_GED_4C, false, IntercomServerTypes.WEBETHERCOM_3));
            Add(new LicenseMetaData(LicenseProductID.C_L3_GED_4D, false, IntercomServerTypes.WEBETHERCOM_3));
            Add(new LicenseMetaData(LicenseProductID.C_L3_GED_4P, false, IntercomServerTypes.WEBETHERCOM_3));
            Add(new LicenseMetaData(LicenseProductID.C_L3_IP_4C, false, IntercomServerTypes.WEBETHERCOM_3));
            Add(new LicenseMetaData(LicenseProductID.C_L3_IP_4D, false, IntercomServerTypes.WEBETHERCOM_3));
            Add(new LicenseMetaData(LicenseProductID.C_L3_IP_4P, false, IntercomServerTypes.WEBETHERCOM_3));
            Add(new LicenseMetaData(LicenseProductID.C_L3_IP_8B, false, IntercomServerTypes.WEBETHERCOM_3));
            Add(new LicenseMetaData(LicenseProductID.C_L3_IP_8C, false, IntercomServerTypes.WEBETHERCOM_3));
            Add(new LicenseMetaData(LicenseProductID.C_L3_IP_8D, false, IntercomServerTypes.WEBETHERCOM_3));
            Add(new LicenseMetaData(LicenseProductID.C_L3_IP_8P, false, IntercomServerTypes.WEBETHERCOM_3));
            Add(new LicenseMetaData(LicenseProductID.C_L3_GET_DSP, false, IntercomServerTypes.WEBETHERCOM_3));
            Add(new LicenseMetaData(LicenseProductID.C_L3_LAN_16, false, IntercomServerTypes.WEBETHERCOM_3));
            Add(new LicenseMetaData(LicenseProductID.C_L3_WAN_4, false, IntercomServerTypes.WEBETHERCOM_3));
            Add(new LicenseMetaData(LicenseProductID.C_L3_WAN_8, false, IntercomServerTypes.WEBETHERCOM_3));
            Add(new LicenseMetaData(LicenseProductID.C_L3_WAN_16, false, IntercomServerTypes.WEBETHERCOM_3));
            Add(new LicenseMetaData(LicenseProductID.C_L3_IAX_4B, false, IntercomServerTypes.WEBETHERCOM_3));
            Add(new LicenseMetaData(LicenseProductID.C_L3_IAX_4C, false, IntercomServerTypes.WEBETHERCOM_3));
            Add(new LicenseMetaData(LicenseProductID.C_L3_IAX_4D, false, IntercomServerTypes.WEBETHERCOM_3));
            Add(new LicenseMetaData(LicenseProductID.C_L3_IAX_4P, false, IntercomServerTypes.WEBETHERCOM_3));
            Add(new LicenseMetaData(LicenseProductID.C_L3_IF_ICX, false, IntercomServerTypes.WEBETHERCOM_3));
            Add(new LicenseMetaData(LicenseProductID.C_L3_SUB_20C, false, IntercomServerTypes.WEBETHERCOM_3));
            Add(new LicenseMetaData(LicenseProductID.C_L3_SUB_20D, false, IntercomServerTypes.WEBETHERCOM_3));
            Add(new LicenseMetaData(LicenseProductID.C_L3_GEM_ICX, false, IntercomServerTypes.WEBETHERCOM_3));

            // The two G7U records are tied to DTMNET_8 alone.
            Add(new LicenseMetaData(LicenseProductID.UG2_G7U, false, IntercomServerTypes.DTMNET_8));
            Add(new LicenseMetaData(LicenseProductID.UG3_G7U, false, IntercomServerTypes.DTMNET_8));

            // The G8 records and the C_L8 component records after them are bound to LYNX_7 alone.
            // The C_L8 IAX, AUD and SUB records are registered further down with multi-server
            // lists instead.
            Add(new LicenseMetaData(LicenseProductID.UG2_G8, false, IntercomServerTypes.LYNX_7));
            Add(new LicenseMetaData(LicenseProductID.UG3_G8, false, IntercomServerTypes.LYNX_7));
            Add(new LicenseMetaData(LicenseProductID.UG4_G8, false, IntercomServerTypes.LYNX_7));
            Add(new LicenseMetaData(LicenseProductID.UG5_G8, false, IntercomServerTypes.LYNX_7));
            Add(new LicenseMetaData(LicenseProductID.UG6_G8, false, IntercomServerTypes.LYNX_7));

            Add(new LicenseMetaData(LicenseProductID.C_L8_NET_LAN4, false, IntercomServerTypes.LYNX_7));
            Add(new LicenseMetaData(LicenseProductID.C_L8_NET_LAN8, false, IntercomServerTypes.LYNX_7));
            Add(new LicenseMetaData(LicenseProductID.C_L8_NET_WAN4, false, IntercomServerTypes.LYNX_7));
            Add(new LicenseMetaData(LicenseProductID.C_L8_NET_WAN8, false, IntercomServerTypes.LYNX_7));
            Add(new LicenseMetaData(LicenseProductID.C_L8_GET_4C, false, IntercomServerTypes.LYNX_7));
            Add(new LicenseMetaData(LicenseProductID.C_L8_GET_4D, false, IntercomServerTypes.LYNX_7));
            Add(new LicenseMetaData(LicenseProductID.C_L8_GET_4P, false, IntercomServerTypes.LYNX_7));
            Add(new LicenseMetaData(LicenseProductID.C_L8_GED_4C, false, IntercomServerTypes.LYNX_7));
            Add(new LicenseMetaData(LicenseProductID.C_L8_GED_4D, false, IntercomServerTypes.LYNX_7));
            Add(new LicenseMetaData(LicenseProductID.C_L8_GED_4P, false, IntercomServerTypes.LYNX_7));
            Add(new LicenseMetaData(LicenseProductID.C_L8_IP_4C, false, IntercomServerTypes.LYNX_7));
            Add(new LicenseMetaData(LicenseProductID.C_L8_IP_4D, false, IntercomServerTypes.LYNX_7));
            Add(new LicenseMetaData(LicenseProductID.C_L8_IP_4P, false, IntercomServerTypes.LYNX_7));
            Add(new LicenseMetaData(LicenseProductID.C_L8_IP_8B, false, IntercomServerTypes.LYNX_7));
            Add(new LicenseMetaData(LicenseProductID.C_L8_IP_8C, false, IntercomServerTypes.LYNX_7));
            Add(new LicenseMetaData(LicenseProductID.C_L8_IP_8D, false, IntercomServerTypes.LYNX_7));
            Add(new LicenseMetaData(LicenseProductID.C_L8_IP_8P, false, IntercomServerTypes.LYNX_7));
            Add(new LicenseMetaData(LicenseProductID.C_L8_GET_DSP, false, IntercomServerTypes.LYNX_7));
            Add(new LicenseMetaData(LicenseProductID.C_L8_LAN_16, false, IntercomServerTypes.LYNX_7));
            Add(new LicenseMetaData(LicenseProductID.C_L8_WAN_8, false, IntercomServerTypes.LYNX_7));
            Add(new LicenseMetaData(LicenseProductID.C_L8_WAN_16, false, IntercomServerTypes.LYNX_7));
            Add(new LicenseMetaData(LicenseProductID.C_L8_IF_ICX, false, IntercomServerTypes.LYNX_7));

            // The IP32 records are registered for ICS_420 only, in the short form without a
            // category or count.
            Add(new LicenseMetaData(LicenseProductID.UG2_IP32, false, IntercomServerTypes.ICS_420));
            Add(new LicenseMetaData(LicenseProductID.UG3_IP32, false, IntercomServerTypes.ICS_420));
            Add(new LicenseMetaData(LicenseProductID.UG4_IP32, false, IntercomServerTypes.ICS_420));
            Add(new LicenseMetaData(LicenseProductID.UG5_IP32, false, IntercomServerTypes.ICS_420));
            Add(new LicenseMetaData(LicenseProductID.UG6_IP32, false, IntercomServerTypes.ICS_420));

            // Full form: server, card category, count, feature level, scope and license type. For
            // C_L8_IP_32_32B the values are ICS_420, IP, 32, level B, Central scope and type
            // FeatureLevel. In every call of this form LicenseScope is written with its full
            // namespace.
            Add(new LicenseMetaData(LicenseProductID.C_L8_IP_32_32B, false, IntercomServerTypes.ICS_420, CardCategory.IP, 32, LicenseFeatureLevel.B, Lanbevel.Communication.Common.Defines.LicenseScope.Central, LicenseType.FeatureLevel));
            // The 16-count records pass true for the flag, while the 32-count and 2D records pass
            // false. Besides the flag, 32B and 16B differ only in the count, 32 against 16, and
            // both keep level B.
            Add(new LicenseMetaData(LicenseProductID.C_L8_IP_32_16B, true, IntercomServerTypes.ICS_420, CardCategory.IP, 16, LicenseFeatureLevel.B, Lanbevel.Communication.Common.Defines.LicenseScope.Central, LicenseType.FeatureLevel));
            Add(new LicenseMetaData(LicenseProductID.C_L8_IP_32_32C, false, IntercomServerTypes.ICS_420, CardCategory.IP, 32, LicenseFeatureLevel.C, Lanbevel.Communication.Common.Defines.LicenseScope.Central, LicenseType.FeatureLevel));
            Add(new LicenseMetaData(LicenseProductID.C_L8_IP_32_16C, true, IntercomServerTypes.ICS_420, CardCategory.IP, 16, LicenseFeatureLevel.C, Lanbevel.Communication.Common.Defines.LicenseScope.Central, LicenseType.FeatureLevel));
            Add(new LicenseMetaData(LicenseProductID.C_L8_IP_32_2D, false, IntercomServerTypes.ICS_420, CardCategory.IP, 2, LicenseFeatureLevel.D, Lanbevel.Communication.Common.Defines.LicenseScope.Central, LicenseType.FeatureLevel));

            // The IS300 records and the C_LIS3 records below are tied to FUNCUBE_3_0.
            Add(new LicenseMetaData(LicenseProductID.UG2_IS300, false, IntercomServerTypes.FUNCUBE_3_0));
            Add(new LicenseMetaData(LicenseProductID.UG3_IS300, false, IntercomServerTypes.FUNCUBE_3_0));
            Add(new LicenseMetaData(LicenseProductID.UG4_IS300, false, IntercomServerTypes.FUNCUBE_3_0));
            Add(new LicenseMetaData(LicenseProductID.UG5_IS300, false, IntercomServerTypes.FUNCUBE_3_0));
            Add(new LicenseMetaData(LicenseProductID.UG6_IS300, false, IntercomServerTypes.FUNCUBE_3_0));

            // C_LIS3_LAN_2 and C_LIS3_ICX use the short form, so unlike the next nine records they
            // carry no card category or count.
            Add(new LicenseMetaData(LicenseProductID.C_LIS3_LAN_2, false, IntercomServerTypes.FUNCUBE_3_0));
            Add(new LicenseMetaData(LicenseProductID.C_LIS3_ICX, false, IntercomServerTypes.FUNCUBE_3_0));
            // The C_LIS3 feature records form a grid of counts 2, 4 and 8 by levels B, C and D,
            // all with category IP and Central scope. The ID suffix gives the count and then the
            // level, so C_LIS3_4C carries count 4 and level C.
            Add(new LicenseMetaData(LicenseProductID.C_LIS3_2B, false, IntercomServerTypes.FUNCUBE_3_0, CardCategory.IP, 2, LicenseFeatureLevel.B, Lanbevel.Communication.Common.Defines.LicenseScope.Central, LicenseType.FeatureLevel));
            Add(new LicenseMetaData(LicenseProductID.C_LIS3_4B, false, IntercomServerTypes.FUNCUBE_3_0, CardCategory.IP, 4, LicenseFeatureLevel.B, Lanbevel.Communication.Common.Defines.LicenseScope.Central, LicenseType.FeatureLevel));
            Add(new LicenseMetaData(LicenseProductID.C_LIS3_8B, false, IntercomServerTypes.FUNCUBE_3_0, CardCategory.IP, 8, LicenseFeatureLevel.B, Lanbevel.Communication.Common.Defines.LicenseScope.Central, LicenseType.FeatureLevel));
            Add(new LicenseMetaData(LicenseProductID.C_LIS3_2C, false, IntercomServerTypes.FUNCUBE_3_0, CardCategory.IP, 2, LicenseFeatureLevel.C, Lanbevel.Communication.Common.Defines.LicenseScope.Central, LicenseType.FeatureLevel));
            Add(new LicenseMetaData(LicenseProductID.C_LIS3_4C, false, IntercomServerTypes.FUNCUBE_3_0, CardCategory.IP, 4, LicenseFeatureLevel.C, Lanbevel.Communication.Common.Defines.LicenseScope.Central, LicenseType.FeatureLevel));
            Add(new LicenseMetaData(LicenseProductID.C_LIS3_8C, false, IntercomServerTypes.FUNCUBE_3_0, CardCategory.IP, 8, LicenseFeatureLevel.C, Lanbevel.Communication.Common.Defines.LicenseScope.Central, LicenseType.FeatureLevel));
            Add(new LicenseMetaData(LicenseProductID.C_LIS3_2D, false, IntercomServerTypes.FUNCUBE_3_0, CardCategory.IP, 2, LicenseFeatureLevel.D, Lanbevel.Communication.Common.Defines.LicenseScope.Central, LicenseType.FeatureLevel));
            Add(new LicenseMetaData(LicenseProductID.C_LIS3_4D, false, IntercomServerTypes.FUNCUBE_3_0, CardCategory.IP, 4, LicenseFeatureLevel.D, Lanbevel.Communication.Common.Defines.LicenseScope.Central, LicenseType.FeatureLevel));
            Add(new LicenseMetaData(LicenseProductID.C_LIS3_8D, false, IntercomServerTypes.FUNCUBE_3_0, CardCategory.IP, 8, LicenseFeatureLevel.D, Lanbevel.Communication.Common.Defines.LicenseScope.Central, LicenseType.FeatureLevel));

            // The records that name only CCC start here. Every one of them, from SISPRO2 through
            // UG9_SIS32, passes true for the flag, while the groups above mostly pass false.
            Add(new LicenseMetaData(LicenseProductID.SISPRO2, true, IntercomServerTypes.CCC));
            Add(new LicenseMetaData(LicenseProductID.SISPRO3, true, IntercomServerTypes.CCC));
            Add(new LicenseMetaData(LicenseProductID.SISPRO4, true, IntercomServerTypes.CCC));
            Add(new LicenseMetaData(LicenseProductID.SISPRO5, true, IntercomServerTypes.CCC));
            Add(new LicenseMetaData(LicenseProductID.SISPRO6, true, IntercomServerTypes.CCC));
            Add(new LicenseMetaData(LicenseProductID.SISPRO7, true, IntercomServerTypes.CCC));
            Add(new LicenseMetaData(LicenseProductID.SISPRO8, true, IntercomServerTypes.CCC));
            Add(new LicenseMetaData(LicenseProductID.UG3_SIS, true, IntercomServerTypes.CCC));
            Add(new LicenseMetaData(LicenseProductID.UG4_SIS, true, IntercomServerTypes.CCC));
            Add(new LicenseMetaData(LicenseProductID.UG5_SIS, true, IntercomServerTypes.CCC));
            Add(new LicenseMetaData(LicenseProductID.UG6_SIS, true, IntercomServerTypes.CCC));
            Add(new LicenseMetaData(LicenseProductID.UG7_SIS, true, IntercomServerTypes.CCC));
            Add(new LicenseMetaData(LicenseProductID.UG8_SIS, true, IntercomServerTypes.CCC));
            // This overload takes a list of card categories, here IP and SIPC, instead of a single
            // category. Both C_L_UG records have type FeatureLevelUpgrade. 1D uses count 1 with
            // Client scope.
            Add(new LicenseMetaData(LicenseProductID.C_L_UG_1D, true, IntercomServerTypes.CCC, new List <CardCategory> {CardCategory.IP, CardCategory.SIPC}, 1, LicenseFeatureLevel.D,
                                    Lanbevel.Communication.Common.Defines.LicenseScope.Client, LicenseType.FeatureLevelUpgrade));
            // 8B uses count 8 with Central scope. Count and scope are the values that set it apart
            // from the 1D record above.
            Add(new LicenseMetaData(LicenseProductID.C_L_UG_8B, true, IntercomServerTypes.CCC, new List <CardCategory> {CardCategory.IP, CardCategory.SIPC}, 8, LicenseFeatureLevel.B,
                                    Lanbevel.Communication.Common.Defines.LicenseScope.Central, LicenseType.FeatureLevelUpgrade));

            // The C_LSIS IP records cover counts 2, 8 and 32 at level B, 8 and 32 at level C, and
            // 2 and 8 at level D. All of them have Central scope and type FeatureLevel.
            Add(new LicenseMetaData(LicenseProductID.C_LSIS_IP_2B, true, IntercomServerTypes.CCC, CardCategory.IP, 2, LicenseFeatureLevel.B, Lanbevel.Communication.Common.Defines.LicenseScope.Central, LicenseType.FeatureLevel));
            Add(new LicenseMetaData(LicenseProductID.C_LSIS_IP_8B, true, IntercomServerTypes.CCC, CardCategory.IP, 8, LicenseFeatureLevel.B, Lanbevel.Communication.Common.Defines.LicenseScope.Central, LicenseType.FeatureLevel));
            Add(new LicenseMetaData(LicenseProductID.C_LSIS_IP_32B, true, IntercomServerTypes.CCC, CardCategory.IP, 32, LicenseFeatureLevel.B, Lanbevel.Communication.Common.Defines.LicenseScope.Central, LicenseType.FeatureLevel));
            Add(new LicenseMetaData(LicenseProductID.C_LSIS_IP_8C, true, IntercomServerTypes.CCC, CardCategory.IP, 8, LicenseFeatureLevel.C, Lanbevel.Communication.Common.Defines.LicenseScope.Central, LicenseType.FeatureLevel));
            Add(new LicenseMetaData(LicenseProductID.C_LSIS_IP_32C, true, IntercomServerTypes.CCC, CardCategory.IP, 32, LicenseFeatureLevel.C, Lanbevel.Communication.Common.Defines.LicenseScope.Central, LicenseType.FeatureLevel));
            Add(new LicenseMetaData(LicenseProductID.C_LSIS_IP_2D, true, IntercomServerTypes.CCC, CardCategory.IP, 2, LicenseFeatureLevel.D, Lanbevel.Communication.Common.Defines.LicenseScope.Central, LicenseType.FeatureLevel));
            Add(new LicenseMetaData(LicenseProductID.C_LSIS_IP_8D, true, IntercomServerTypes.CCC, CardCategory.IP, 8, LicenseFeatureLevel.D, Lanbevel.Communication.Common.Defines.LicenseScope.Central, LicenseType.FeatureLevel));
            // C_LSIS_ICX and the LAN and WAN records below use the short form with CCC only, so
            // they carry no card category or count.
            Add(new LicenseMetaData(LicenseProductID.C_LSIS_ICX, true, IntercomServerTypes.CCC));

            Add(new LicenseMetaData(LicenseProductID.C_LSIS_LAN_8, true, IntercomServerTypes.CCC));
            Add(new LicenseMetaData(LicenseProductID.C_LSIS_LAN_4, true, IntercomServerTypes.CCC));
            Add(new LicenseMetaData(LicenseProductID.C_LSIS_WAN_8, true, IntercomServerTypes.CCC));

            // In the SIPT records, count 1 goes with Client scope and count 8 with Slot scope, at
            // levels B and D.
            Add(new LicenseMetaData(LicenseProductID.C_LSIS_SIPT1B, true, IntercomServerTypes.CCC, CardCategory.SIPT, 1, LicenseFeatureLevel.B, Lanbevel.Communication.Common.Defines.LicenseScope.Client, LicenseType.FeatureLevel));
            Add(new LicenseMetaData(LicenseProductID.C_LSIS_SIPT8B, true, IntercomServerTypes.CCC, CardCategory.SIPT, 8, LicenseFeatureLevel.B, Lanbevel.Communication.Common.Defines.LicenseScope.Slot, LicenseType.FeatureLevel));
            Add(new LicenseMetaData(LicenseProductID.C_LSIS_SIPT1D, true, IntercomServerTypes.CCC, CardCategory.SIPT, 1, LicenseFeatureLevel.D, Lanbevel.Communication.Common.Defines.LicenseScope.Client, LicenseType.FeatureLevel));
            Add(new LicenseMetaData(LicenseProductID.C_LSIS_SIPT8D, true, IntercomServerTypes.CCC, CardCategory.SIPT, 8, LicenseFeatureLevel.D, Lanbevel.Communication.Common.Defines.LicenseScope.Slot, LicenseType.FeatureLevel));

            // The SIPC records follow the same split as SIPT: the count-8 records use Slot scope
            // and the count-2 records use Client scope. SIP8A is the only record in the file with
            // feature level A.
            Add(new LicenseMetaData(LicenseProductID.C_LSIS_SIP8A, true, IntercomServerTypes.CCC, CardCategory.SIPC, 8, LicenseFeatureLevel.A, Lanbevel.Communication.Common.Defines.LicenseScope.Slot, LicenseType.FeatureLevel));
            Add(new LicenseMetaData(LicenseProductID.C_LSIS_SIP8B, true, IntercomServerTypes.CCC, CardCategory.SIPC, 8, LicenseFeatureLevel.B, Lanbevel.Communication.Common.Defines.LicenseScope.Slot, LicenseType.FeatureLevel));
            Add(new LicenseMetaData(LicenseProductID.C_LSIS_SIP8C, true, IntercomServerTypes.CCC, CardCategory.SIPC, 8, LicenseFeatureLevel.C, Lanbevel.Communication.Common.Defines.LicenseScope.Slot, LicenseType.FeatureLevel));
            // These two count-2 records sit between the count-8 ones. Their Client scope, not
            // their position, is what separates them.
            Add(new LicenseMetaData(LicenseProductID.C_LSIS_SIP2B, true, IntercomServerTypes.CCC, CardCategory.SIPC, 2, LicenseFeatureLevel.B, Lanbevel.Communication.Common.Defines.LicenseScope.Client, LicenseType.FeatureLevel));
            Add(new LicenseMetaData(LicenseProductID.C_LSIS_SIP2D, true, IntercomServerTypes.CCC, CardCategory.SIPC, 2, LicenseFeatureLevel.D, Lanbevel.Communication.Common.Defines.LicenseScope.Client, LicenseType.FeatureLevel));
            Add(new LicenseMetaData(LicenseProductID.C_LSIS_SIP8D, true, IntercomServerTypes.CCC, CardCategory.SIPC, 8, LicenseFeatureLevel.D, Lanbevel.Communication.Common.Defines.LicenseScope.Slot, LicenseType.FeatureLevel));

            // The SIS32 product and upgrade records use the short form with CCC only and flag
            // true.
            Add(new LicenseMetaData(LicenseProductID.SIS32_PROU, true, IntercomServerTypes.CCC));
            Add(new LicenseMetaData(LicenseProductID.SIS32_PRO6, true, IntercomServerTypes.CCC));
            Add(new LicenseMetaData(LicenseProductID.SIS32_PRO7, true, IntercomServerTypes.CCC));
            Add(new LicenseMetaData(LicenseProductID.SIS32_PRO8, true, IntercomServerTypes.CCC));
            Add(new LicenseMetaData(LicenseProductID.SIS32_PRO9, true, IntercomServerTypes.CCC));
            Add(new LicenseMetaData(LicenseProductID.UG7_SIS32, true, IntercomServerTypes.CCC));
            Add(new LicenseMetaData(LicenseProductID.UG8_SIS32, true, IntercomServerTypes.CCC));
            Add(new LicenseMetaData(LicenseProductID.UG9_SIS32, true, IntercomServerTypes.CCC));

            // Two-server list, DTMNET_8 and LYNX_7, shared by the two C_L8_SUB_28 records.
            List <IntercomServerTypes> ug8UG9Server = new List <IntercomServerTypes>
            {
                IntercomServerTypes.DTMNET_8,
                IntercomServerTypes.LYNX_7
            };
            Add(new LicenseMetaData(LicenseProductID.C_L8_SUB_28C, false, ug8UG9Server));
            Add(new LicenseMetaData(LicenseProductID.C_L8_SUB_28D, false, ug8UG9Server));

            // WEBETHERCOM_3 plus LYNX_7, passed as the same list object to the twelve C_L8 IAX and
            // AUD records.
            List <IntercomServerTypes> ug3UG8Server = new List <IntercomServerTypes>
            {
                IntercomServerTypes.WEBETHERCOM_3,
                IntercomServerTypes.LYNX_7
            };
            Add(new LicenseMetaData(LicenseProductID.C_L8_IAX_4C, false, ug3UG8Server));
            Add(new LicenseMetaData(LicenseProductID.C_L8_IAX_4D, false, ug3UG8Server));
            Add(new LicenseMetaData(LicenseProductID.C_L8_IAX_4P, false, ug3UG8Server));
            Add(new LicenseMetaData(LicenseProductID.C_L8_IAX_8B, false, ug3UG8Server));
            Add(new LicenseMetaData(LicenseProductID.C_L8_IAX_8C, false, ug3UG8Server));
            Add(new LicenseMetaData(LicenseProductID.C_L8_IAX_8D, false, ug3UG8Server));
            Add(new LicenseMetaData(LicenseProductID.C_L8_IAX_8P, false, ug3UG8Server));
            Add(new LicenseMetaData(LicenseProductID.C_L8_AUD_2C, false, ug3UG8Server));
            Add(new LicenseMetaData(LicenseProductID.C_L8_AUD_2D, false, ug3UG8Server));
            Add(new LicenseMetaData(LicenseProductID.C_L8_AUD_4C, false, ug3UG8Server));
            Add(new LicenseMetaData(LicenseProductID.C_L8_AUD_4D, false, ug3UG8Server));
            Add(new LicenseMetaData(LicenseProductID.C_L8_AUD_4P, false, ug3UG8Server));

            // Three servers, WEBETHERCOM_3, DTMNET_8 and LYNX_7, shared by the eight C_L_UG
            // records that follow.
            List <IntercomServerTypes> ug3UG8UG9Server = new List <IntercomServerTypes>
            {
                IntercomServerTypes.WEBETHERCOM_3,
                IntercomServerTypes.DTMNET_8,
                IntercomServerTypes.LYNX_7
            };
            Add(new LicenseMetaData(LicenseProductID.C_L_UG_31AC, false, ug3UG8UG9Server));
            Add(new LicenseMetaData(LicenseProductID.C_L_UG_31BC, false, ug3UG8UG9Server));
            Add(new LicenseMetaData(LicenseProductID.C_L_UG_31CC, false, ug3UG8UG9Server));
            Add(new LicenseMetaData(LicenseProductID.C_L_UG_31DC, false, ug3UG8UG9Server));
            Add(new LicenseMetaData(LicenseProductID.C_L_UG_43AC, false, ug3UG8UG9Server));
            Add(new LicenseMetaData(LicenseProductID.C_L_UG_43BC, false, ug3UG8UG9Server));
            Add(new LicenseMetaData(LicenseProductID.C_L_UG_43CC, false, ug3UG8UG9Server));
            Add(new LicenseMetaData(LicenseProductID.C_L_UG_43DC, false, ug3UG8UG9Server));
            // The three servers above plus ICS_420. C_L8_GEP_ICX is the only record given this
            // list.
            List <IntercomServerTypes> ug3UG8UG9UG20Server = new List <IntercomServerTypes>
            {
                IntercomServerTypes.WEBETHERCOM_3,
                IntercomServerTypes.DTMNET_8,
                IntercomServerTypes.LYNX_7,
                IntercomServerTypes.ICS_420
            };
            Add(new LicenseMetaData(LicenseProductID.C_L8_GEP_ICX, false, ug3UG8UG9UG20Server));


            // Five servers, leaving out WEBETHERCOM_1 and DTMNET_8. C_L_LOGIC_8 is the only record
            // given this list.
            List <IntercomServerTypes> generalLogicServer = new List <IntercomServerTypes>
            {
                IntercomServerTypes.LYNX_7,
                IntercomServerTypes.WEBETHERCOM_3,
                IntercomServerTypes.ICS_420,
                IntercomServerTypes.FUNCUBE_3_0,
                IntercomServerTypes.CCC
            };

            Add(new LicenseMetaData(LicenseProductID.C_L_LOGIC_8, false, generalLogicServer));
            // The same servers as the list above plus DTMNET_8, six in all. Most records from here
            // through C_MONITORING use this list, including the client and feature records that
            // carry counts.
            List <IntercomServerTypes> generalLoggerServer = new List <IntercomServerTypes>
            {
                IntercomServerTypes.LYNX_7,
                IntercomServerTypes.WEBETHERCOM_3,
                IntercomServerTypes.DTMNET_8,
                IntercomServerTypes.ICS_420,
                IntercomServerTypes.FUNCUBE_3_0,
                IntercomServerTypes.CCC
            };

            // Short-form records on the six-server list, all with flag false except where noted.
            Add(new LicenseMetaData(LicenseProductID.C_L_LOG5, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_LOG, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_AF_LM, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_IP_REC_1, false, generalLoggerServer));

            Add(new LicenseMetaData(LicenseProductID.C_L_EX_AF_OUT, false, generalLoggerServer));

            // Base record of a family: count 1, Client scope, type Client and feature level
            // Undefined. The two calls after it use an overload with a second product ID, which
            // passes this base ID, together with counts 4 and 8 and Slot scope.
            Add(new LicenseMetaData(LicenseProductID.C_L_IC200I, true, generalLoggerServer, CardCategory.IP, 1, LicenseFeatureLevel.Undefined, Lanbevel.Communication.Common.Defines.LicenseScope.Client, LicenseType.Client));
            // The second argument is the ID of the count-1 record added just before. Only the _4
            // and _8 variants use this overload. Get does not follow that link and returns each
            // record exactly as stored. So Get(C_L_IC200I_4) yields the Slot record with count 4,
            // not the base record.
            Add(new LicenseMetaData(LicenseProductID.C_L_IC200I_4, LicenseProductID.C_L_IC200I, true, generalLoggerServer, CardCategory.IP, 4, LicenseFeatureLevel.Undefined, Lanbevel.Communication.Common.Defines.LicenseScope.Slot, LicenseType.Client));
            Add(new LicenseMetaData(LicenseProductID.C_L_IC200I_8, LicenseProductID.C_L_IC200I, true, generalLoggerServer, CardCategory.IP, 8, LicenseFeatureLevel.Undefined, Lanbevel.Communication.Common.Defines.LicenseScope.Slot, LicenseType.Client));

            // Same base-plus-variant pattern as IC200I, with counts 1, 4 and 8, but the license
            // type is Feature instead of Client. The VM201 family below is built the same way.
            Add(new LicenseMetaData(LicenseProductID.C_L_DD202, true, generalLoggerServer, CardCategory.IP, 1, LicenseFeatureLevel.Undefined, Lanbevel.Communication.Common.Defines.LicenseScope.Client, LicenseType.Feature));
            Add(new LicenseMetaData(LicenseProductID.C_L_DD202_4, LicenseProductID.C_L_DD202, true, generalLoggerServer, CardCategory.IP, 4, LicenseFeatureLevel.Undefined, Lanbevel.Communication.Common.Defines.LicenseScope.Slot, LicenseType.Feature));
            Add(new LicenseMetaData(LicenseProductID.C_L_DD202_8, LicenseProductID.C_L_DD202, true, generalLoggerServer, CardCategory.IP, 8, LicenseFeatureLevel.Undefined, Lanbevel.Communication.Common.Defines.LicenseScope.Slot, LicenseType.Feature));

            Add(new LicenseMetaData(LicenseProductID.C_L_VM201, true, generalLoggerServer, CardCategory.IP, 1, LicenseFeatureLevel.Undefined, Lanbevel.Communication.Common.Defines.LicenseScope.Client, LicenseType.Feature));
            Add(new LicenseMetaData(LicenseProductID.C_L_VM201_4, LicenseProductID.C_L_VM201, true, generalLoggerServer, CardCategory.IP, 4, LicenseFeatureLevel.Undefined, Lanbevel.Communication.Common.Defines.LicenseScope.Slot, LicenseType.Feature));
            Add(new LicenseMetaData(LicenseProductID.C_L_VM201_8, LicenseProductID.C_L_VM201, true, generalLoggerServer, CardCategory.IP, 8, LicenseFeatureLevel.Undefined, Lanbevel.Communication.Common.Defines.LicenseScope.Slot, LicenseType.Feature));

            // The ICC families use the same base-plus-variant pattern but pass false for the flag.
            // ICCAA and ICCNA have type Client.
            Add(new LicenseMetaData(LicenseProductID.C_L_ICCAA, false, generalLoggerServer, CardCategory.IP, 1, LicenseFeatureLevel.Undefined, Lanbevel.Communication.Common.Defines.LicenseScope.Client, LicenseType.Client));
            Add(new LicenseMetaData(LicenseProductID.C_L_ICCAA_4, LicenseProductID.C_L_ICCAA, false, generalLoggerServer, CardCategory.IP, 4, LicenseFeatureLevel.Undefined, Lanbevel.Communication.Common.Defines.LicenseScope.Slot, LicenseType.Client));
            Add(new LicenseMetaData(LicenseProductID.C_L_ICCAA_8, LicenseProductID.C_L_ICCAA, false, generalLoggerServer, CardCategory.IP, 8, LicenseFeatureLevel.Undefined, Lanbevel.Communication.Common.Defines.LicenseScope.Slot, LicenseType.Client));
            Add(new LicenseMetaData(LicenseProductID.C_L_ICCNA, false, generalLoggerServer, CardCategory.IP, 1, LicenseFeatureLevel.Undefined, Lanbevel.Communication.Common.Defines.LicenseScope.Client, LicenseType.Client));
            Add(new LicenseMetaData(LicenseProductID.C_L_ICCNA_4, LicenseProductID.C_L_ICCNA, false, generalLoggerServer, CardCategory.IP, 4, LicenseFeatureLevel.Undefined, Lanbevel.Communication.Common.Defines.LicenseScope.Slot, LicenseType.Client));
            Add(new LicenseMetaData(LicenseProductID.C_L_ICCNA_8, LicenseProductID.C_L_ICCNA, false, generalLoggerServer, CardCategory.IP, 8, LicenseFeatureLevel.Undefined, Lanbevel.Communication.Common.Defines.LicenseScope.Slot, LicenseType.Client));
            // ICCVA and ICCDDA have type Feature; otherwise their counts and scopes match the
            // Client families above.
            Add(new LicenseMetaData(LicenseProductID.C_L_ICCVA, false, generalLoggerServer, CardCategory.IP, 1, LicenseFeatureLevel.Undefined, Lanbevel.Communication.Common.Defines.LicenseScope.Client, LicenseType.Feature));
            Add(new LicenseMetaData(LicenseProductID.C_L_ICCVA_4, LicenseProductID.C_L_ICCVA, false, generalLoggerServer, CardCategory.IP, 4, LicenseFeatureLevel.Undefined, Lanbevel.Communication.Common.Defines.LicenseScope.Slot, LicenseType.Feature));
            Add(new LicenseMetaData(LicenseProductID.C_L_ICCVA_8, LicenseProductID.C_L_ICCVA, false, generalLoggerServer, CardCategory.IP, 8, LicenseFeatureLevel.Undefined, Lanbevel.Communication.Common.Defines.LicenseScope.Slot, LicenseType.Feature));
            Add(new LicenseMetaData(LicenseProductID.C_L_ICCDDA, false, generalLoggerServer, CardCategory.IP, 1, LicenseFeatureLevel.Undefined, Lanbevel.Communication.Common.Defines.LicenseScope.Client, LicenseType.Feature));
            Add(new LicenseMetaData(LicenseProductID.C_L_ICCDDA_4, LicenseProductID.C_L_ICCDDA, false, generalLoggerServer, CardCategory.IP, 4, LicenseFeatureLevel.Undefined, Lanbevel.Communication.Common.Defines.LicenseScope.Slot, LicenseType.Feature));
            Add(new LicenseMetaData(LicenseProductID.C_L_ICCDDA_8, LicenseProductID.C_L_ICCDDA, false, generalLoggerServer, CardCategory.IP, 8, LicenseFeatureLevel.Undefined, Lanbevel.Communication.Common.Defines.LicenseScope.Slot, LicenseType.Feature));

            Add(new LicenseMetaData(LicenseProductID.C_L_UG_GB, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_UG_GB16, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_UG_GB32, false, generalLoggerServer));
            // Among the short-form records on the six-server list, C_L_MHF is the only one that
            // passes true for the flag.
            Add(new LicenseMetaData(LicenseProductID.C_L_MHF, true, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_TETRA, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_DMR, false, generalLoggerServer));

            Add(new LicenseMetaData(LicenseProductID.C_L_IF_PELCO, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_IF_MILEST, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_ISP, false, generalLoggerServer));

            Add(new LicenseMetaData(LicenseProductID.C_L_AUDREC_1, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_AUDREC_2, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_AUDREC_4, false, generalLoggerServer));

            Add(new LicenseMetaData(LicenseProductID.C_L_COMWIN_L, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_COMWIN_W, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_COMWIN_N, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_COMWIN_C, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_COMWIN_5, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_COMBAK, false, generalLoggerServer));

            Add(new LicenseMetaData(LicenseProductID.C_L_COMSDK, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_COMSCH, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_COMVID16, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_COMVID32, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_COMVID, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_COMVID20, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_COMRPT, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_COMMNT, false, generalLoggerServer));

            // The WIN records come in pairs, each plain ID followed by the same ID with a U
            // suffix. The letters L, W and N each run through digits 1 to 4.
            Add(new LicenseMetaData(LicenseProductID.C_L_WINASBA, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINASKI, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINATAPI, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINAFIL, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINAOPC, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINASHP, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINL1, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINL1U, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINW1, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINW1U, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINN1, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINN1U, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINL2, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINL2U, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINW2, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINW2U, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINN2, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINN2U, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINL3, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINL3U, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINW3, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINW3U, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINN3, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINN3U, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINL4, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINL4U, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINW4, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINW4U, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINN4, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINN4U, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINVC, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINI100, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINWEB3, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINWEB_C, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINASKI_S, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINASBA_S, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINASEE, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_COMREC, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINAMST, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINAVDG, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_WINADES, false, generalLoggerServer));

            // The COMAC records span counts 8 through 128 plus the W and L variants, all in the
            // short form. Because of that form, any count in the name is not stored as a count
            // field.
            Add(new LicenseMetaData(LicenseProductID.C_L_COMAC_8, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_COMAC_16, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_COMAC_32, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_COMAC_64, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_COMAC128, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_COMAC_W, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_COMAC_L, false, generalLoggerServer));

            Add(new LicenseMetaData(LicenseProductID.C_L_COMOPC1, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_COMOPC10, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_COMOPC100, false, generalLoggerServer));

            Add(new LicenseMetaData(LicenseProductID.C_L_IF_LENEL1, false, generalLoggerServer));

            Add(new LicenseMetaData(LicenseProductID.C_L_PLC_S, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_PLC_P, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_CS_A, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_CS_B, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_CS_C, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_CS_D, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_COMSDK_C, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_DISPATCH, false, generalLoggerServer));
            Add(new LicenseMetaData(LicenseProductID.C_MONITORING, false, generalLoggerServer));
            // Five servers that include WEBETHERCOM_1 but leave out DTMNET_8 and CCC. GENERAL is
            // the only record given this list.
            List <IntercomServerTypes> generalLoggerOldServer = new List <IntercomServerTypes>
            {
                IntercomServerTypes.WEBETHERCOM_1,
                IntercomServerTypes.LYNX_7,
                IntercomServerTypes.WEBETHERCOM_3,
                IntercomServerTypes.ICS_420,
                IntercomServerTypes.FUNCUBE_3_0
            };
            Add(new LicenseMetaData(LicenseProductID.GENERAL, false, generalLoggerOldServer));

            // The list above plus DTMNET_8, still without CCC. It is shared by the PRO records,
            // which all pass true for the flag.
            List <IntercomServerTypes> generalProServer = new List <IntercomServerTypes>
            {
                IntercomServerTypes.WEBETHERCOM_1,
                IntercomServerTypes.LYNX_7,
                IntercomServerTypes.WEBETHERCOM_3,
                IntercomServerTypes.DTMNET_8,
                IntercomServerTypes.ICS_420,
                IntercomServerTypes.FUNCUBE_3_0
            };
            Add(new LicenseMetaData(LicenseProductID.PRO1, true, generalProServer));
            Add(new LicenseMetaData(LicenseProductID.PRO2, true, generalProServer));
            Add(new LicenseMetaData(LicenseProductID.PRO3, true, generalProServer));
            Add(new LicenseMetaData(LicenseProductID.PRO4, true, generalProServer));
            Add(new LicenseMetaData(LicenseProductID.PRO5, true, generalProServer));
            Add(new LicenseMetaData(LicenseProductID.PRO_ALL, true, generalProServer));

            // Two-argument form with no server argument, so which servers this record reports is
            // left to LicenseMetaData. Because Nothing is registered, Get(Nothing) returns a
            // record rather than null.
            Add(new LicenseMetaData(LicenseProductID.Nothing, true));

            Add(new LicenseMetaData(LicenseProductID.C_L_ICCAW1, true));
            Add(new LicenseMetaData(LicenseProductID.C_L_ICCAI1, true));
            Add(new LicenseMetaData(LicenseProductID.C_L_ICCAI1_8, true));
            Add(new LicenseMetaData(LicenseProductID.C_L_ICCNW1, true));
            Add(new LicenseMetaData(LicenseProductID.C_L_ICCNI1, true));
            Add(new LicenseMetaData(LicenseProductID.C_L_ICCDDW, true));
            Add(new LicenseMetaData(LicenseProductID.C_L_ICCDDI, true));
            Add(new LicenseMetaData(LicenseProductID.C_L_ICCDDI_8, true));
            Add(new LicenseMetaData(LicenseProductID.C_L_ICCVW, true));
            Add(new LicenseMetaData(LicenseProductID.C_L_ICCVI, true));
            Add(new LicenseMetaData(LicenseProductID.C_L_ICCVI_8, true));

            Add(new LicenseMetaData(LicenseProductID.C_L_IF_LENEL, true));

            // Three servers, LYNX_7, WEBETHERCOM_3 and CCC, shared by the PLC component records
            // and C_L_INTERLINK.
            List <IntercomServerTypes> genaralComponentLogicalServer = new List <IntercomServerTypes>
            {
                IntercomServerTypes.LYNX_7,
                IntercomServerTypes.WEBETHERCOM_3,
                IntercomServerTypes.CCC
            };

            Add(new LicenseMetaData(LicenseProductID.C_L_PLC_50, false, genaralComponentLogicalServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_PLC_200, false, genaralComponentLogicalServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_PLC_KNX, false, genaralComponentLogicalServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_PLC_MODBUS, false, genaralComponentLogicalServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_PLC_SNMP, false, genaralComponentLogicalServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_PLC_MAIL, false, genaralComponentLogicalServer));
            Add(new LicenseMetaData(LicenseProductID.C_L_PLC_WEBCOM, false, genaralComponentLogicalServer));
            // C_L_INTERLINK is the only record in this group that passes true for the flag, and it
            // is the last record the constructor adds.
            Add(new LicenseMetaData(LicenseProductID.C_L_INTERLINK, true, genaralComponentLogicalServer));
        }

        /// <summary>
        /// Inserts one record under its own ProductID. Any exception from the insert is caught and
        /// logged, not rethrown, so the caller gets no sign that the record was rejected. A
        /// duplicate ID makes Dictionary.Add throw ArgumentException and leaves the first record in
        /// place. A null argument fails when ProductID is read and is logged the same way. The
        /// method is public, so code outside the constructor can also extend the catalog.
        /// </summary>
        public void Add(LicenseMetaData license)
        {
            try
            {
                // The key is taken from the record itself, so Get finds the record only by the
                // ProductID value it held at insert time.
                licenses.Add(license.ProductID, license);
            }
            catch (Exception e)
            {
                // Logs through log4net with the message and the exception, then returns normally.
                // The catalog is left as it was before the call.
                Logger.Error("Exception in method 'Add'!", e);
            }
        }

        /// <summary>
        /// Returns the record stored for productID, or null when no Add registered that ID. For
        /// example, Get(C_LIS3_4C) returns the FUNCUBE_3_0 record with count 4 and level C, while
        /// an ID the constructor never added returns null. Callers must check for null before using
        /// the result.
        /// </summary>
        public LicenseMetaData Get(LicenseProductID productID)
        {
            // Checking first avoids the KeyNotFoundException that the Dictionary indexer throws
            // for a missing key.
            if (licenses.ContainsKey(productID))
            {
                return licenses[productID];
            }

            // A missing ID is reported by returning null rather than by throwing.
            return null;
        }

        /// <summary>
        /// Static readonly log4net logger named after this type. Static field initializers run
        /// before the first instance constructor, so the logger is already set when a failed Add
        /// inside the constructor reaches the catch block. This holds even though the field is
        /// declared at the bottom of the class.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof (LicenseMetaDataContainer));
    }
}
