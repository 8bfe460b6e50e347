using System;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.PreAudioClient.Support
{
    /// <summary>
    /// A memory card type with its size in bytes (the enum value is the size in MB) and its translated
    /// name.
    /// </summary>
    public class CardItem
    {
        public CardItem(PreAudioCardType cardType)
        {
            CardType = cardType;
        }

        public PreAudioCardType CardType { get; }

        public int MemorySize => (int)CardType * 1024 * 1024;

        /// <summary>The card type of that memory size; None when no type has it.</summary>
        public static PreAudioCardType GetCardType(int cardMemory)
        {
            foreach (PreAudioCardType cardType in Enum.GetValues(typeof(PreAudioCardType)))
            {
                if (new CardItem(cardType).MemorySize == cardMemory)
                    return cardType;
            }
            return PreAudioCardType.None;
        }

        public override string ToString() => MultiLangEnumeration<PreAudioCardType>.Text(CardType);
    }
}
