using System;
using System.Reflection;

namespace Lanbevel.Common.Defines
{
    /// <summary>
    /// Marks of the Cards members: each one puts a card into a category.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class IsCPUCardAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class IsIOCardAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class IsChannelCardAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class IsInterfaceCardAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class IsNetWorkCardAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class IsSubscriberCardAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class IsDSPCardTypeAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HasHWRevisionsAttribute : Attribute { }

    public static class Helper
    {
        /// <summary>
        /// True when the card's enum member carries the HasHWRevisions mark.
        /// </summary>
        public static bool HasHWRevisions(Cards card)
        {
            FieldInfo field = typeof(Cards).GetField(card.ToString());
            return field != null && field.IsDefined(typeof(HasHWRevisionsAttribute), false);
        }
    }
}
