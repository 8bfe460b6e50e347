namespace Lanbevel.Communication.PreAudioClient
{
    using Lanbevel.Communication.CommunicationCCT;
    using Lanbevel.Communication.Common;

    /// <summary>
    /// Interface for string resources ("#include...")
    /// </summary>
    public interface ITextTranslation
    {
        /// <summary>
        /// Text for CCT communication state
        /// </summary>
        /// <param name="state">
        /// The state code
        /// </param>
        /// <returns>
        /// The translated string
        /// </returns>
        string StateText(State state);

        /// <summary>
        /// Text for Online_State and also Availability.
        /// </summary>
        /// <param name="tristate">
        /// The tri-state.
        /// </param>
        /// <returns>
        /// the translated string
        /// </returns>
        string TristateText(Tristate tristate);
    }
}
