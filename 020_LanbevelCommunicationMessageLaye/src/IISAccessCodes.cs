using System;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Interface that represents all Access codes for ICx.
    /// </summary>
    public interface IISAccessCodes : ICloneable
    {
        /// <summary>
        /// Returns/Sets a list of access codes for ICx.
        /// </summary>
        IISACOutputs Outputs { get; set; }

        /// <summary>
        /// These are fixed bytes that are sent along with the outputs.
        /// </summary>
        byte[] FixBytes { get; }

        /// <summary>
        /// This returns the total encoded length.
        /// </summary>
        int GetLength();
    }
}
