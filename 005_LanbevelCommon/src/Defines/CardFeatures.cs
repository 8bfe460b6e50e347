namespace Lanbevel.Common.Defines
{
    public enum CardFeatures
    {
        /// <summary>
        /// Members are implicit from 0; appending keeps stored values stable.
        /// </summary>
        A,
        B,
        C,
        D,
        // The plain card feature; its texts carry the suffix "C" (see DefTranslation.CardText).
        CardFeaturesCard = C
    }
}
