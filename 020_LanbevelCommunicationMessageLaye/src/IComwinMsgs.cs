using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Interface that defines all messages belonging to the Comwin standard
    /// </summary>
	public interface IComwinMsgs : IMessageGroup
    {
        /// <summary>
        /// Sets the equalizer settings
        /// </summary>
        /// <param name="callNr">The call number to set the Equalizer settings for.</param>
        /// <param name="eqSettings">The equalizer settings you want to assign.</param>
        /// <param name="legacyMode">False for PlugIn V5 and newer; true for PlugIn V4 and older (without CMA 101, deprecated!)</param>
        /// <returns>true if successful.</returns>
        bool SetCardEQ(ICallNr callNr, IEQSettings eqSettings, bool legacyMode);

        /// <summary>
        /// Activates the output of the specified Comex pin.
        /// </summary>
        /// <param name="callNr">Call number of the Comex - can be "CallNr Any" if ACUE/Slave Break is connected.</param>
        /// <returns>True if successful, otherwise false.</returns>
        bool OutputOn(ICallNr callNr);

        /// <summary>
        /// Actives specified output for a specific time.
        /// </summary>
        /// <param name="callNr">Call number of the Comex - can be "CallNr Any" if ACUE/Slave Break is connected.</param>
        /// <param name="switchTime">Timer to switch the output off (100ms steps).</param>
        /// <returns>True if successful, otherwise false.</returns>
        bool OutputOnTime(ICallNr callNr, ushort switchTime);

        /// <summary>
        /// Deactivates the output of the specified Comex pin.
        /// </summary>
        /// <param name="callNr">Call number of the Comex - can be "CallNr Any" if ACUE/Slave Break is conencted.</param>
        /// <returns>True if successful, otherwise false.</returns>
        bool OutputOff(ICallNr callNr);

        /// <summary>
        /// Inverts the state of the Comex pin.
        /// </summary>
        /// <param name="callNr">Call number of the Comex - can be "CallNr Any" if ACUE/Slave Break is conencted.</param>
        /// <returns>True if successful, otherwise false.</returns>
        bool OutputInvert(ICallNr callNr);

        /// <summary>
        /// Toggles the output of the Comex pin.
        /// If the output was on before, it will be switched off. If it was off before, it switches to on.
        /// </summary>
        /// <param name="callNr">Call number of the Comex - can be "CallNr Any" if ACUE/Slave Break is conencted.</param>
        /// <returns>True if successful, otherwise false.</returns>
        bool OutputToggle(ICallNr callNr);

        /// <summary>
        /// Returns the Comex pin's current state.
        /// </summary>
        /// <param name="callNr">Call Number of Comex - can be "CallNr Any" if ACUE/Slave Break is connected.</param>
        /// <returns>State of output</returns>
        OutputState GetOutputState(ICallNr callNr);

        /// <summary>
        /// Sets the 8 Band EQ configuration of the mic and ls to a station (const. EM001)
        /// </summary>
        /// <param name="isNr">IS Number of the station if it should be set to another IS than the connected one (Router). Or empty for the connected if station is directly connected</param>
        /// <param name="address">Sub station address. Or empty if station is directly connected</param>
        /// <param name="eqSettings">New configuration</param>
        /// <returns>True on success</returns>
        bool SetStationEQ8Band(IISNr isNr, IAddress address, IEQSettings eqSettings);

        /// <summary>
        /// This is raised when an input message arrives.
        /// </summary>
        event InputMessageEventHandler OnInputMessage;

        /// <summary>
        /// This is raised when an input message is removed, and it uses the same handler type as
        /// OnInputMessage.
        /// </summary>
        event InputMessageEventHandler OnInputMessageDeleted;
    }
}
