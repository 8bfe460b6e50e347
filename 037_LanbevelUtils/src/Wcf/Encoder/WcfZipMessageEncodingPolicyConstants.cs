namespace Lanbevel.Utils.Wcf.Encoder
{
    /// <summary> Contains the constants used by the Wcf ZipEncoder.
    /// </summary>
    /// <remarks>
    /// These constants must not be modified, since the client side has no information about
    /// those values. They are used to create the WCF binding element extension for the ZipEncoder.
    /// </remarks>
    public static class WcfZipMessageEncodingPolicyConstants
    {
        /// <summary>
        /// The name of the encoding. It is important for WCF client configuration.
        /// </summary>
        public const string EncodingName = "WcfZipEncoding";
        
        /// <summary>
        /// The namespace of the message encoding policy must also be unique, since
        /// two encodings may be used in one system.
        /// </summary>
        public const string EncodingNamespace = "http://schemas.microsoft.com/ws/06/2004/mspolicy/netgzip1";

        /// <summary>
        /// The prefix of the message encoding policy must also be unique, since
        /// two encodings may be used in one system.
        /// </summary>
        public const string EncodingPrefix = "wcfzip";
    }
}
