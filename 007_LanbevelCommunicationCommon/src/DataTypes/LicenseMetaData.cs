/*
 * Holds one license product's metadata: its product id, a single product id, a hidden flag, the
 * server types and card categories it applies to, a count, and its feature level, scope and type.
 * Every constructor forwards to Init, which alone writes all nine properties. Overloads without a
 * separate single product id reuse productID for SingleProductID. Overloads that take one server
 * type or one card category wrap it in a new one-element list. Lists passed in are stored as the
 * same objects, not copied, so later changes by the caller show through. AllowedIn and HasCategory
 * then search those lists.
 */
namespace Lanbevel.Communication.Common.DataTypes
{
    using System.Collections.Generic;

    using Lanbevel.Common.Defines;
    using Lanbevel.Communication.Common.Defines;

    public class LicenseMetaData
    {
        /// <summary>
        /// The shorter overloads fill the unset values with defaults: an empty card category list,
        /// Count 1, and Undefined feature level, scope and type.
        /// </summary>
        public LicenseMetaData(LicenseProductID productID, bool hidden)
        {
            this.Init(productID, productID, hidden, new List<IntercomServerTypes>(), new List<CardCategory>(), 1, LicenseFeatureLevel.Undefined, LicenseScope.Undefined, LicenseType.Undefined);
        }

        public LicenseMetaData(LicenseProductID productID, bool hidden, IntercomServerTypes serverType)
        {
            this.Init(productID, productID, hidden, new List<IntercomServerTypes> { serverType }, new List<CardCategory>(), 1, LicenseFeatureLevel.Undefined, LicenseScope.Undefined, LicenseType.Undefined);
        }

        public LicenseMetaData(LicenseProductID productID, bool hidden, List<IntercomServerTypes> serverTypes)
        {
            this.Init(productID, productID, hidden, serverTypes, new List<CardCategory>(), 1, LicenseFeatureLevel.Undefined, LicenseScope.Undefined, LicenseType.Undefined);
        }

        public LicenseMetaData(LicenseProductID productID, bool hidden, IntercomServerTypes serverType, CardCategory cardCategory, int clientCount, LicenseFeatureLevel featureLevel, LicenseScope scope, LicenseType type)
        {
            this.Init(productID, productID, hidden, new List<IntercomServerTypes> { serverType }, new List<CardCategory> { cardCategory }, clientCount, featureLevel, scope, type);
        }

        public LicenseMetaData(LicenseProductID productID, bool hidden, IntercomServerTypes serverType, List<CardCategory> cardCategories, int clientCount, LicenseFeatureLevel featureLevel, LicenseScope scope, LicenseType type)
        {
            this.Init(productID, productID, hidden, new List<IntercomServerTypes> { serverType }, cardCategories, clientCount, featureLevel, scope, type);
        }

        /// <summary>
        /// This is the only overload where SingleProductID can differ from ProductID.
        /// </summary>
        public LicenseMetaData(LicenseProductID productID, LicenseProductID singleProductId, bool hidden, List<IntercomServerTypes> serverTypes, CardCategory cardCategory, int clientCount, LicenseFeatureLevel featureLevel, LicenseScope scope, LicenseType type)
        {
            this.Init(productID, singleProductId, hidden, serverTypes, new List<CardCategory> { cardCategory }, clientCount, featureLevel, scope, type);
        }

        public LicenseMetaData(LicenseProductID productID, bool hidden, List<IntercomServerTypes> serverTypes, CardCategory cardCategory, int clientCount, LicenseFeatureLevel featureLevel, LicenseScope scope, LicenseType type)
        {
            this.Init(productID, productID, hidden, serverTypes, new List<CardCategory> { cardCategory }, clientCount, featureLevel, scope, type);
        }

        public LicenseMetaData(LicenseProductID productID, bool hidden, List<IntercomServerTypes> serverTypes, List<CardCategory> cardCategories, int clientCount, LicenseFeatureLevel featureLevel, LicenseScope scope, LicenseType type)
        {
            this.Init(productID, productID, hidden, serverTypes, cardCategories, clientCount, featureLevel, scope, type);
        }

        public LicenseProductID ProductID { get; set; }

        public LicenseProductID SingleProductID { get; set; }

        public bool Hidden { get; set; }

        public List<IntercomServerTypes> ServerTypes { get; set; }

        public List<CardCategory> CardCategories { get; set; }

        /// <summary>
        /// Set from the clientCount constructor argument, or 1 in the overloads that have no such
        /// argument.
        /// </summary>
        public int Count { get; set; }

        public LicenseFeatureLevel FeatureLevel { get; set; }

        public LicenseScope Scope { get; set; }

        public LicenseType Type { get; set; }

        /// <summary>
        /// Searches ServerTypes one by one for an equal value and returns true on the first match.
        /// A null ServerTypes list throws when the foreach starts.
        /// </summary>
        public bool AllowedIn(IntercomServerTypes type)
        {
            foreach (var serverType in this.ServerTypes)
            {
                if (type == serverType)
                {
                    return true;
                }
            }

            // If no server type matches, any product id whose numeric value is 600 or more is
            // still allowed. For example, with an empty ServerTypes list, id 612 gives true and id
            // 599 gives false.
            return (int)this.ProductID >= 600;
        }

        /// <summary>
        /// Searches CardCategories for an equal value. An empty list gives false, and unlike
        /// AllowedIn there is no fallback.
        /// </summary>
        public bool HasCategory(CardCategory category)
        {
            foreach (var cardCategory in this.CardCategories)
            {
                if (category == cardCategory)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Assigns the arguments exactly as given, with no checks, so null lists are kept as null.
        /// </summary>
        private void Init(LicenseProductID productID, LicenseProductID singleProductId, bool hidden, List<IntercomServerTypes> serverTypes, List<CardCategory> cardCategories, int count, LicenseFeatureLevel featureLevel, LicenseScope scope, LicenseType type)
        {
            this.ProductID = productID;
            this.SingleProductID = singleProductId;
            this.Hidden = hidden;
            this.ServerTypes = serverTypes;
            this.CardCategories = cardCategories;
            this.Count = count;
            this.FeatureLevel = featureLevel;
            this.Scope = scope;
            this.Type = type;
        }
    }
}
