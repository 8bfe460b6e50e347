namespace Lanbevel.Common.Contracts
{
    /// <summary>
    /// MacAddress is raw bytes here, whereas IIPTerminal holds it as a string.
    /// </summary>
    public interface INetDevice
    {
        /// <summary>
        /// Gets or sets the name of the device
        /// </summary>
        string Name { get; set; }
        
        /// <summary>
        /// The friendly name is just a short human readable name of the device
        /// </summary>
        string FriendlyName { get; set; }
       
        /// <summary>
        /// The name guid is a unique name identifier such as "{400482E5-2FC8-1234-A17F-1234567ABC}"
        /// </summary>
        string NameGuid { get; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Gets or sets the address.
        /// </summary>
        string Address { get; set; }

        /// <summary>
        /// Gets or sets the netmask.
        /// </summary>
        string Netmask { get; set; }

        /// <summary>
        /// Gets or sets the mac address.
        /// </summary>
        byte[] MacAddress { get; set; }
    }
}
