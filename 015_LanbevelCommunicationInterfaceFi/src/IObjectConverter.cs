using System;
using Lanbevel.Communication.InterfaceFilesInterface;

namespace Lanbevel.Communication.InterfaceFilesInterface
{
    /// <summary>
    ///     Interface of an object converter, which adds real object values to the incoming messages params
    /// </summary>
    public interface IObjectConverter : ICloneable
    {
        /// <summary>
        ///     Converts the string param value into the requested format (as defined in the message)
        /// </summary>
        /// <param name="messageParam">The MSG parameter.</param>
        /// <returns>
        ///     The converted object or NULL if conversion is not possible
        /// </returns>
        object ConvertToObject(IMessageParam messageParam);
    }
}
