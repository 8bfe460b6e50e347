using System;

namespace Lanbevel.Communication.InterfaceFilesInterface
{
    /// <summary>
    ///     Interface for a message parameter with a real object value
    /// </summary>
    /// <seealso cref="System.ICloneable" />
    public interface IMessageParamValue : ICloneable, IComparable<IMessageParamValue>
    {
        /// <summary>
        ///     The id of the parameter
        /// </summary>
        string Id { get; }

        /// <summary>
        ///     The value of the parameter
        /// </summary>
        string Value { get; }
    }
}
