using System;

namespace Lanbevel.Utils.Data.Xpo
{
    /// <summary>
    /// A member of a <see cref="BasePersistentConfigurationObject"/> that belongs to its
    /// configuration: its change since the last load or save is reported.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public sealed class ConfigurationPropertyAttribute : Attribute
    {
    }

    /// <summary>
    /// A member of a <see cref="BasePersistentConfigurationObject"/> that holds state rather than
    /// configuration.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public sealed class StatusPropertyAttribute : Attribute
    {
    }
}
