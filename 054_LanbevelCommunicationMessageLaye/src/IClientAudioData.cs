/*
 * Adds DSP parameters, CPU object, station classification and comment text to the light client
 * view.
 */
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common.Cct;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of ClientAudioData that its callers use.
    /// </summary>
    public interface IClientAudioData : ILightClientData
    {
        string Comment { get; }
        /// <summary>
        /// The audio form treats null as a station without DSP values and disables those fields.
        /// </summary>
        IDSPParam DSPParam { get; }
        ICPUObject CPUObject { get; }
        StationClass StationClass { get; }
        ExStationType ExStationType { get; }
        string GetComment();
        string GetLocation();
    }
}
