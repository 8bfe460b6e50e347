/*
 * Turns card, intercom-server, station, sub-station and slot enum values into localized display
 * text by building a MultiLang key from the enum name. The CardText overloads form a chain where
 * shorter ones fill in defaults (ITPlusServer, slot1) and call longer ones. The slot-aware version
 * looks up the base card text and rewrites its model placeholders for the server type and slot.
 * The feature version then appends a feature suffix, and the revision version adds a generation
 * note. SlotText overrides a few slots per server type before falling back to the plain slot key.
 */
using Lanbevel.Common.Defines;
using Lanbevel.MultiLanguage;
using System;
using System.IO.Compression;
using System.Linq;


namespace Lanbevel.Communication.Common
{
    /// <summary>
    /// Collection of utilities to translate definition enums into text
    /// </summary>
    public static class DefTranslation
    {
        /// <summary>
        /// Uses ITPlusServer as the server type, so the looked-up text is returned without any
        /// placeholder rewriting.
        /// </summary>
        public static string CardText(Cards card)
        {
            return CardText(card, IntercomServerTypes.ITPlusServer);
        }

        public static string CardText(Cards card, CardFeatures feature)
        {
            return CardText(card, IntercomServerTypes.ITPlusServer, feature);
        }

        /// <summary>
        /// Defaults to slot1, which none of the slot-specific rewrites below match.
        /// </summary>
        public static string CardText(Cards card, IntercomServerTypes isType)
        {
            return CardText(card, isType, Slots.slot1);
        }

        public static string CardText(Cards card, IntercomServerTypes isType, Slots slot)
        {
            // The key is "Cards." plus the card's enum member name; with ITPlusServer this text is
            // returned unchanged.
            string fText = MultiLang.Text("Cards." + card.ToString());

            if (isType != IntercomServerTypes.ITPlusServer)
            {
                // G7 or G7U-DSP
                if (isType == IntercomServerTypes.IS3Server)
                {
                    // An IS3Server type stays IS3Server only for CardFdua; every other card is
                    // rendered as if on a G7, so its text goes through the G7 branch below.
                    if (card == Cards.CardFdua)
                    {
                        isType = IntercomServerTypes.IS3Server;
                    }
                    else
                    {
                        isType = IntercomServerTypes.G7;
                    }
                }

                // IS3Server, reached here only with CardFdua, fills the "Gx" placeholder with G7U
                // and drops the "-DSP" marker.
                if (isType == IntercomServerTypes.IS3Server)
                {
                    fText = fText.Replace("Gx", "G7U");
                    fText = fText.Replace("-DSP", string.Empty);
                }
                else
                {
                    // Replace G1 with G15
                    if (isType == IntercomServerTypes.G3)
                    {
                        fText = fText.Replace("Gx", "G8");
                    }
                    else if (isType == IntercomServerTypes.G5)
                    {
                        fText = fText.Replace("Gx", "IS3");
                    }
                    else if (isType == IntercomServerTypes.SIS)
                    {
                        fText = fText.Replace("Gx", "SIS");
                        fText = fText.Replace("-DSP", string.Empty);
                    }
                    else if (isType == IntercomServerTypes.G1)
                    {
                        fText = fText.Replace("Gx", "G15");
                        fText = fText.Replace("-DSP", string.Empty);
                    }
                    else
                    {
                        // Remaining types fill the placeholder with "G" followed by the numeric
                        // enum value, so the enum values of these types decide the shown name.
                        fText = fText.Replace("Gx", "G" + (int)isType);
                    }


                    // For these types a "G7-" prefix in the text is also shown as "G8-" and "-DSP"
                    // is removed; G3 has already had "Gx" replaced by G8 above.
                    if (isType == IntercomServerTypes.G3
                        || isType == IntercomServerTypes.G6
                        || isType == IntercomServerTypes.G8
                        || isType == IntercomServerTypes.IS3)
                    {
                        fText = fText.Replace("G7-", "G8-");
                        fText = fText.Replace("-DSP", string.Empty);
                    }
                }



                // On a G2, cards in slot9 or slot10 other than CardDA5 show a "G7-" prefix instead
                // of "G2-".
                if (isType == IntercomServerTypes.G2)
                {
                    if (slot == Slots.slot9 || slot == Slots.slot10)
                    {
                        if (card != Cards.CardDA5)
                        {
                            fText = fText.Replace("G2-", "G7-");
                        }
                    }
                }

                // Likewise on G6 or G1, cards other than CardDA5 in slot11 or slot12 have "G3-"
                // shown as "G8-".
                if (isType == IntercomServerTypes.G6 || isType == IntercomServerTypes.G1)
                {
                    if (slot == Slots.slot11 || slot == Slots.slot12)
                    {
                        if (card != Cards.CardDA5)
                        {
                            fText = fText.Replace("G3-", "G8-");
                        }
                    }
                }

            }

            return fText;
        }

        public static string CardText(Cards card, IntercomServerTypes isType, CardFeatures feature)
        {
            return CardText(card, isType, feature, Slots.slot1);
        }

        /// <summary>
        /// Builds on the slot-aware text and then appends a suffix for the feature; cards in
        /// neither list below get no suffix.
        /// </summary>
        public static string CardText(Cards card, IntercomServerTypes isType, CardFeatures feature, Slots slot)
        {
            string fText = CardText(card, isType, slot);

            switch (card)
            {
                case Cards.CardDSPIP4:
                case Cards.CardDSPIP8:
                case Cards.CardDSPIP32:
                case Cards.CardDSPIP4HW:
                case Cards.CardDSPIP8HW:
                    // DSP IP cards show "P" for the plain card feature and the feature's enum name
                    // for any other feature.
                    if (feature == CardFeatures.CardFeaturesCard)
                        fText = fText + "P";
                    else
                        fText = fText + feature.ToString();
                    break;
                default:
                    break;
            }


            // Gateway and SIP cards append the feature's enum name, except that the plain card
            // feature adds nothing for the cards in the inner exclusion list.
            if (card == Cards.CardDSPGW || card == Cards.CardDSPGWA || card == Cards.CardDSPGWD || card == Cards.CardDSPGWC || card == Cards.CardDSPGWI ||
                card == Cards.CardDSPGWAC || card == Cards.CardDSPGWAI || card == Cards.CardSIPTI8 || card == Cards.CardSIPTA8 ||
                card == Cards.CardSIPTC8 || card == Cards.CardSIPTI16 || card == Cards.CardCS1 || card == Cards.CardCS2 ||
                card == Cards.CardSIPTAI || card == Cards.CardSIPTDI || card == Cards.CardCICIP || card == Cards.CardCS3)
            {
                if (feature == CardFeatures.CardFeaturesCard)
                {

                    // Special Cases, which no Suffix 'C' -> see CG8-42830
                    if (card != Cards.CardCS3 && card != Cards.CardSIPTI16 && card != Cards.CardSIPTDI && card != Cards.CardSIPTC8 &&
                        card != Cards.CardDSPGWC && card != Cards.CardDSPGWAC && card != Cards.CardCICIP)
                    {
                        fText = fText + feature.ToString();
                    }
                }
                else
                    fText = fText + feature.ToString();
            }
            // ISDN CardFeature for 8 / 16 Ports
            else if (card == Cards.CardSIPTD8 || card == Cards.CardSIPTD16)
            {
                // Only CardFeaturesCard gives "-8"; every other feature value gives "-16".
                if (feature == CardFeatures.CardFeaturesCard)
                {
                    fText = fText + "-8";
                }
                else
                {
                    fText = fText + "-16";
                }
            }


            return fText;
        }

        /// <summary>
        /// Appends a generation note only when the card has hardware revisions and showHWRevision
        /// is set; otherwise the result equals the four-argument text.
        /// </summary>
        public static string CardText(Cards card, IntercomServerTypes isType, CardFeatures feature, Slots slot, bool showHWRevision, short revision)
        {
            String s = CardText(card, isType, feature, slot);
            if (Helper.HasHWRevisions(card) && showHWRevision)
            {
                // Only the low four bits of revision count, and the shown generation is one-based:
                // revision 0x23 keeps 3 and is shown as 4.
                int rev = revision & 0x0F;
                ++rev;
                s += " (" + MultiLang.Text("Cards.Generation") + " " + rev.ToString() + ")";
            }
            return s;
        }

        public static string IntercomServerText(IntercomServerTypes isType)
        {
            return MultiLang.Text("IntercomServer." + isType.ToString());
        }

        public static String StationText(StationTypes station)
        {
            return MultiLang.Text("Station." + station.ToString());
        }

        public static String SubStationText(Defines.SubStationTypes subStation)
        {
            return MultiLang.Text("SubStation." + subStation.ToString());
        }

        /// <summary>
        /// Uses the bare enum name as the MultiLang key, without a prefix.
        /// </summary>
        public static String SlotText(Slots slot)
        {
            return MultiLang.Text(slot.ToString());
        }

        /// <summary>
        /// For other server types, and for other slots on the listed types, the result equals
        /// SlotText(slot).
        /// </summary>
        public static String SlotText(Slots slot, IntercomServerTypes isType)
        {
            // Slot 13-15 are GUA specific and are not loaded from XML files -> Replace it here
            if (isType == IntercomServerTypes.G3 || isType == IntercomServerTypes.G5)
            {
                switch (slot)
                {
                    case Slots.slot13:
                        return MultiLang.Text("Slot13");
                    case Slots.slot14:
                        return MultiLang.Text("Slot14");
                    case Slots.slot15:
                        return MultiLang.Text("Slot15");
                }
            }
            // Slot 13-15 are NET specific and are not loaded from XML files -> Replace it here
            else if (isType == IntercomServerTypes.G8 || isType == IntercomServerTypes.SIS)
            {
                // Relies on enum order: slots after slot15 reach no case and fall back to the
                // plain slot text, and slot15 maps to the "SlotNET" key here instead of "Slot15".
                if (slot >= Slots.slot13)
                {
                    switch (slot)
                    {
                        case Slots.slot13:
                            return MultiLang.Text("Slot13");
                        case Slots.slot14:
                            return MultiLang.Text("Slot14");
                        case Slots.slot15:
                            return MultiLang.Text("SlotNET");
                    }
                }
            }
            return SlotText(slot);
        }

        
    }
}
