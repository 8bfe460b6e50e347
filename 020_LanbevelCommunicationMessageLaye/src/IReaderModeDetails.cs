/*
 * Reader mode settings: a required mode, plus a colour, a brightness, a flashing rate and an
 * offline timeout that are nullable and so may be absent. Clone and CompareTo copy and compare the
 * details.
 */
using System;
using Lanbevel.Utils.Functions;
using Lanbevel.Common;
using Lanbevel.Communication.IPStationCommunication;
using log4net;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of ReaderModeDetails that its callers use.
    /// </summary>
    public interface IReaderModeDetails
    {
        ReaderMode Mode { get; set; }
        ReaderLED? Colour { get; set; }
        ReaderBrightness? Brightness { get; set; }
        /// <summary>
        /// Both byte? values span 0 to 255 when present.
        /// </summary>
        byte? FlashingRate { get; set; }
        byte? OfflineTimeout { get; set; }
        /// <summary>
        /// Read-only, unlike the five settable values above.
        /// </summary>
        bool ExtendedModeDetails { get; }
        object Clone();
        int CompareTo(IReaderModeDetails other);
    }
}
