using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Interface that represents generic properties of a function that belongs to an intercom server (IS).
    /// </summary>
    public interface IFunction
    {
        /// <summary>
        /// These are shared by the IS function types, including the door opener.
        /// </summary>
        ICallNr CallNr { get; set; }
        byte Priority { get; set; }
        byte NVFlags { get; set; }
        byte FunctionMode { get; set; }
        byte RequiredDriver { get; set; }
    }
}
