namespace Lanbevel.Communication.CommunicationCCT
{
    using Lanbevel.Common.DataTypes;
    using Lanbevel.Communication.Common.DataTypes;
    using Lanbevel.Communication.Common;

    /// <summary>
    /// Represents a object which is receives a version
    /// </summary>
    public interface IRestartGetVersion
    {
        /// <summary>
        /// Gets the Intercom Server number
        /// </summary>
        IISNr ISNr { get; }

        /// <summary>
        /// Gets the address
        /// </summary>
        IAddress Address { get; }

        /// <summary>
        /// Gets the device type
        /// </summary>
        DeviceTypes DeviceType { get; }

        /// <summary>
        /// Gets a tag
        /// </summary>
        byte Tag { get; }

        /// <summary>
        /// Gets a value whether the object is a sub station
        /// </summary>
        bool IsSubStation { get; }

        /// <summary>
        /// Gets a value whether the object is a extended client
        /// </summary>
        bool IsExtendedClient { get; }
    }
}
