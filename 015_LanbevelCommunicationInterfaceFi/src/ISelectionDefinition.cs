using System;

namespace Lanbevel.Communication.InterfaceFilesInterface
{
    /// <summary>
    ///     Interface for all selection definitions
    /// </summary>
    /// <seealso cref="System.ICloneable" />
    public interface ISelectionDefinition : ICloneable
    {
        /// <summary>
        ///     The selection value
        /// </summary>
        byte Value { get; }

        /// <summary>
        ///     The item order to grep
        /// </summary>
        int Item { get; }

        /// <summary>
        ///     True if the byte received by the selection has to match the condition value
        /// </summary>
        bool Match { get; }
    }
}
