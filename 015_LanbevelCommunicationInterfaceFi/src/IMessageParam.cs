namespace Lanbevel.Communication.InterfaceFilesInterface
{
    /// <summary>
    ///     Interface of one message parameter, without a real value
    /// </summary>
    public interface IMessageParam : System.IComparable<IMessageParam>
    {
        /// <summary>
        ///     The id of the parameter
        /// </summary>
        string Id { get; set; }

        /// <summary>
        ///     The type of the parameter
        /// </summary>
        string Type { get; set; }

        /// <summary>
        ///     Comment for the parameter
        /// </summary>
        string Comment { get; set; }

        /// <summary>
        ///     The incoming string value
        /// </summary>
        string Value { get; set; }

        /// <summary>
        ///     The created object value
        /// </summary>
        IMessageParamValue RealValue { get; set; }
    }
}
