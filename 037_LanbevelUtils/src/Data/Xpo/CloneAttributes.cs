using System;

namespace Lanbevel.Utils.Data.Xpo
{
    /// <summary>
    /// Names the member whose value identifies an object across sessions: a clone reuses the object
    /// of the target session with the same value instead of making a new one.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class CloneUnityAttribute : Attribute
    {
        public CloneUnityAttribute(string unityProperty)
        {
            this.UnityProperty = unityProperty;
        }

        public string UnityProperty { get; }
    }

    /// <summary>
    /// A key member whose value a clone keeps (other keys are left to the target session).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public sealed class PreserveKeyOnCloningAttribute : Attribute
    {
    }
}
