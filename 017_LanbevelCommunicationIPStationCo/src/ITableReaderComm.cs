namespace Lanbevel.Communication.IPStationCommunication
{
    using System;

    /// <summary>
    /// Adds tag-reader control on top of station discovery; the commands go to stations that report
    /// as table readers.
    /// </summary>
    public interface ITableReaderComm : IIPStationComm, IDisposable
    {
        event TagReadEventHandler OnTagRead;

        /// <summary>
        /// Sets the LED and the Speaker.
        /// Led parameter:
        /// LED index   R   G   B
        /// ---------   -   -   -
        /// LED 0       0   0   1
        /// LED 1       0   1   0
        /// LED 2       1   0   0
        /// LED 3       1   0   1
        /// LED 4       1   1   1
        /// </summary>
        /// <param name="station">Station, that should set the LED.</param>
        /// <param name="led">LED and color to set.</param>
        /// <returns>True, when command was ack.</returns>
        bool SetLED(IPStation station, ReaderLED led);

        /// <summary>
        /// Sets the reader mode.
        /// </summary>
        /// <param name="station">Station, that should set the reader mode.</param>
        /// <param name="mode">Mode to set on the reader.</param>
        /// <returns></returns>
        bool SetReaderMode(IPStation station, ReaderMode mode);

        /// <summary>
        /// Gets the configured ReaderMode from the TableReader.
        /// </summary>
        /// <param name="station">Station, that should be queried for it's ReaderMode.</param>
        /// <returns></returns>
        ReaderMode GetReaderMode(IPStation station);

        /// <summary>
        /// Sets the Volume and Brightness.
        /// </summary>
        /// <param name="station">Station, that should get set the volume and the brightness.</param>
        /// <param name="volume">Volume to set.</param>
        /// <param name="brightness">Brightness to set.</param>
        /// <returns></returns>
        bool SetVolumeBrightness(IPStation station, ReaderVolume volume, ReaderBrightness brightness);

    }
}
