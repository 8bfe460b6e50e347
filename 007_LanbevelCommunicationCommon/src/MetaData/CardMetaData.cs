/*
 * Holds per-card-type data (category and client count) and a registry keyed by card type,
 * prefilled with five card types at construction. Lookups return null for types never added.
 */
using System;
using System.Collections.Generic;
using Lanbevel.Communication.Common.Defines;

namespace Lanbevel.Communication.Common.MetaData
{
    public class CardMetaData
    {

        public CardMetaData(CardType type, CardCategory category, int clientCount)
        {
            this.Type = type;
            this.Category = category;

            // ClientCount is stored as given; for example, cnDSPIP32 is registered with 32.
            this.ClientCount = clientCount;
        }

        public CardType Type { get; set; }
        public CardCategory Category { get; set; }

        public int ClientCount { get; set; }

    }

    internal class CardMetaDataContainer
    {

        private Dictionary<CardType, CardMetaData> cards = new Dictionary<CardType, CardMetaData>();

        public CardMetaDataContainer()
        {
            Add(new CardMetaData(CardType.cnDSPIP4, CardCategory.IP, 4));
            Add(new CardMetaData(CardType.cnDSPIP8, CardCategory.IP, 8));
            Add(new CardMetaData(CardType.cnDSPIP32, CardCategory.IP, 32));
            Add(new CardMetaData(CardType.cnDSP_SIP8, CardCategory.SIPT, 8));
            Add(new CardMetaData(CardType.cnDSP_SIPC8, CardCategory.SIPC, 8));

        }

        public void Add(CardMetaData card)
        {
            // Dictionary.Add throws ArgumentException for a type already present, so registering
            // cnDSPIP4 a second time fails.
            cards.Add(card.Type, card);
        }

        public CardMetaData Get(CardType type)
        {
            // Unknown types give null rather than an exception, so callers must check the result.
            if (cards.ContainsKey(type))
            {
                return cards[type];
            }

            return null;

        }
    }


}
