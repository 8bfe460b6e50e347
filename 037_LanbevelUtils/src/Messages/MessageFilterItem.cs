/*
 * Base for message filter rules: each subclass decides IsMatch for a message and IsEqual against
 * another rule, and FilterPassingType records whether a match allows or denies. Equals checks
 * runtime type and passing kind before calling IsEqual, so an IsEqual override can safely cast its
 * argument to its own type.
 */
using System;
using System.Runtime.Serialization;

using Lanbevel.Utils.ExtensionMethods;

namespace Lanbevel.Utils.Messages
{
    [DataContract]
    [KnownType(typeof(TaskFilterItem))]
    [KnownType(typeof(TaskTypeFilterItem))]
    [KnownType(typeof(RegexFilterItem))]
    public abstract class MessageFilterItem : IEquatable<MessageFilterItem>
    {
        public enum Passing
        {
            Allow,
            Deny
        }

        [DataMember]
        public Passing FilterPassingType { get; set; }

        public abstract bool IsMatch(IMessage message);
        public abstract bool IsEqual(MessageFilterItem other);

        public bool Equals(MessageFilterItem other)
        {
            return GetType() == other.GetType() && 
                   FilterPassingType == other.FilterPassingType &&
                   IsEqual(other);
        }

        public override string ToString()
        {
            return FilterPassingType.ToString() + " pass";
        }
    }
}
