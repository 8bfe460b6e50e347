/*
 * Answers yes-or-no capability questions about card, station and intercom-server enum values by
 * checking fixed membership lists. CardSupports and IntercomServerSupports check single lists.
 * DeviceSupports nests its checks, so ExtendedVolumes relies on IsBlackfinStation, which in turn
 * includes every station from the analog, digital and IP ISWS lists. Any value not listed,
 * including an undefined enum value, yields false. Adding a member to an inner list therefore
 * changes every outer answer built on it.
 */
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common.Defines;
using Lanbevel.Communication.Common.MetaData;
using Lanbevel.Communication.Common.Utils;
using log4net;
using System;
using System.Xml.Serialization;

namespace Lanbevel.Communication.Common.FeatureDefinitions
{
    /// <summary>
    /// Card capability checks; the server-aware overload widens the server-independent one.
    /// </summary>
    public static class CardSupports
    {
        /// <summary>
        /// These cards support extended volume on any server type.
        /// </summary>
        public static bool ExtendedVolume(Cards card)
        {
            switch (card)
            {
                // Cards supporting extendend volume
                case Cards.CardA6:
                case Cards.CardDSPGWD:
                case Cards.CardSIPTA8:               
                case Cards.CardCS1:
                case Cards.CardDSPIP8:
                case Cards.CardDSPIP32:
                case Cards.CardDSPIP4:
                case Cards.CardSIPTI8:
                case Cards.CardSIPTI16:
                case Cards.CardCS3:
                case Cards.CardDSPIP4HW:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true for every card of the server-independent list; four more cards qualify only
        /// on an IS3Server or G8, so CardSIPTAI on a G5 gives false.
        /// </summary>
        public static bool ExtendedVolume(Cards card, IntercomServerTypes isType)
        {
            if (ExtendedVolume(card))
            {
                return true;
            }

            switch (card)
            {
                // Cards supporting extendend volume
                case Cards.CardSIPTAI:
                case Cards.CardDSPGWAI:
                case Cards.CardDSPIP8HW:
                case Cards.CardDSPGWDI:
                    // G8 here is the server type G8, not G8Server, which this check does not
                    // accept.
                    if (isType == IntercomServerTypes.IS3Server || isType == IntercomServerTypes.G8)
                    {
                        return true;
                    }
                    break;
            }
            return false;
        }

    }

    /// <summary>
    /// Station capability checks built from layered membership lists.
    /// </summary>
    public static class DeviceSupports
    {
        /// <summary>
        /// Are ExtendedVolumes supported by a given StationType
        /// </summary>
        /// <param name="station"></param>
        /// <returns></returns>
        public static bool ExtendedVolumes(StationTypes station)
        {
            // Not supported but still in list of blackfin stations!
            if (station == StationTypes.CM7500 || station == StationTypes.CM7500P || station == StationTypes.RU01M)
            {
                // The order matters: removing this early return would let IsBlackfinStation answer
                // true for these three.
                return false;
            }

            return IsBlackfinStation(station);
        }

        /// <summary>
        /// Reached directly or through ExtendedVolumes; returns true for ISWS stations and for the
        /// explicit list below.
        /// </summary>
        public static bool IsBlackfinStation(StationTypes station)
        {
            // Every ISWS station, in any of the three ISWS groups, counts as a blackfin station
            // before the explicit list is consulted.
            if (ISWSStation(station))
            {
                return true;
            }

            switch (station)
            {
                case StationTypes.TabletModule:
                case StationTypes.CM7420:
                case StationTypes.CM7420N:
                case StationTypes.CM7420M:
                case StationTypes.TM01:
                case StationTypes.TM02:
                case StationTypes.CM7420M2:
                case StationTypes.CM7500:
                case StationTypes.CM7500P:
                case StationTypes.CM7500R1:
                case StationTypes.CM7500R2:
                case StationTypes.CM7500R7:
                case StationTypes.CM7520:
                case StationTypes.CM7520P:
                case StationTypes.CM7500RU:
                case StationTypes.CM7500PRU:
                case StationTypes.CM7512:
                case StationTypes.CM7512P:
                case StationTypes.CM7500RUP:
                case StationTypes.CM7512RU:
                case StationTypes.RU01:
                case StationTypes.RU01M:
                case StationTypes.CM7500R2Amp:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// True if the station is in any of the analog, digital or IP ISWS lists; the checks
        /// short-circuit in that order.
        /// </summary>
        public static bool ISWSStation(StationTypes station)
        {
            if (ISWSAnalogStation(station) == true)
            {
                return true;
            }

            if (ISWSDigitalStation(station) == true)
            {
                return true;
            }

            if (ISWSIPStation(station) == true)
            {
                return true;
            }

            return false;
        }

        public static bool ISWSAnalogStation(StationTypes station)
        {
            switch (station)
            {
                case StationTypes.ISWS:
                case StationTypes.ISWS2:
                case StationTypes.ISWS_FS1:
                case StationTypes.ISWS_FS2:
                case StationTypes.ISWS_FSDel:
                case StationTypes.ISWS_FSDel2:
                case StationTypes.ISWS_FSEditor:
                case StationTypes.ISWSTemplate:
                    return true;
            }
            return false;
        }

        public static bool ISWSDigitalStation(StationTypes station)
        {
            switch (station)
            {
                case StationTypes.ISWSDel:
                case StationTypes.ISWSDel2:
                case StationTypes.ISWSDel3:
                case StationTypes.ISWSHybrid:
                case StationTypes.ISWS3:
                case StationTypes.ISWS4:
                case StationTypes.ISWS4_FS1:
                case StationTypes.ISWS4_FS2:
                case StationTypes.ISWS_FSEditor2:
                case StationTypes.ISWS4_FS1A:
                case StationTypes.ISWS4_FS2_5:
                case StationTypes.ISWS_FS2030:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The IP group also includes the EMS types, so they count as ISWS and as blackfin
        /// stations.
        /// </summary>
        public static bool ISWSIPStation(StationTypes station)
        {
            switch (station)
            {
                case StationTypes.EMS2000:
                case StationTypes.EMS2000Template:
                case StationTypes.ISWSIP_FS1:
                case StationTypes.ISWSIPDel:
                case StationTypes.ISWSIP_FSDel:
                case StationTypes.ISWSIP_FSEditor:
                case StationTypes.ISWSIP_FSDel2:
                case StationTypes.ISWSIP_Intern:
                case StationTypes.EMS2050:
                case StationTypes.EMS2060:
                case StationTypes.EMS2070:
                case StationTypes.EMS2021:
                    return true;
            }
            return false;
        }
    }

    public static class IntercomServerSupports
    {
        /// <summary>
        /// Casts the raw byte to the enum; a byte matching no listed member just returns false.
        /// </summary>
        public static Boolean IsOldIntercomServer(byte intercomServerType)
        {
            return IsOldIntercomServer((IntercomServerTypes)intercomServerType);
        }

        /// <summary>
        /// Exactly three types count as old.
        /// </summary>
        public static Boolean IsOldIntercomServer(IntercomServerTypes intercomServerType)
        {
            switch (intercomServerType)
            {
                case IntercomServerTypes.G8Server:
                case IntercomServerTypes.ITServer:
                case IntercomServerTypes.G7:
                    return true;
            }
            return false;
        }

        public static Boolean IsNewIntercomServer(byte intercomServerType)
        {
            return IsNewIntercomServer((IntercomServerTypes)intercomServerType);
        }

        /// <summary>
        /// Eight types count as new; types in neither list, such as ITPlusServer and G2, are
        /// neither old nor new.
        /// </summary>
        public static Boolean IsNewIntercomServer(IntercomServerTypes intercomServerType)
        {
            switch (intercomServerType)
            {
                case IntercomServerTypes.G3:
                case IntercomServerTypes.G6:
                case IntercomServerTypes.G5:
                case IntercomServerTypes.G8:
                case IntercomServerTypes.IS3:
                case IntercomServerTypes.IS3Server:
                case IntercomServerTypes.SIS:
                case IntercomServerTypes.G1:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Only SIS is a soft intercom server; it is also one of the new types.
        /// </summary>
        public static Boolean IsSoftIntercomServer(IntercomServerTypes intercomServerType)
        {
            if (intercomServerType == IntercomServerTypes.SIS)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


    }
}
