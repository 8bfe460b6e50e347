namespace Lanbevel.Communication.CommunicationCCT
{
    /// <summary>
    /// Defines the DSP Equalizer presets
    /// </summary>
    public enum EqualSettingsPreset
    {
        /// <summary>
        /// Later members number 1 to 4 in order; reordering changes values.
        /// </summary>
        Linear = 0,
        LowBoost,
        LowCut,
        HighBoost,
        HighCut
    }
}
