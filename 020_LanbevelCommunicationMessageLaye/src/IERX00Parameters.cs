using Lanbevel.Common.DataTypes;
using System;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Interface that represents all configuration settings of an ET706-R/QR
    /// </summary>
    public interface IERX00Parameters
    {
        /// <summary>
        /// These mirror the fields of ERX00ParamsStruct; BrightnessLEDs and Volume share a single
        /// byte in that struct.
        /// </summary>
        ushort CardB { get; set; }
        byte CardC { get; set; }
        byte CardD { get; set; }
        ushort SimulatedAccessCode { get; set; }
        ICallNr CallNrV24 { get; set; }
        ushort ClientAddress { get; set; }
        byte PeriodError { get; set; }
        byte PeriodOpen { get; set; }
        byte BrightnessLEDs { get; set; }
        byte Volume { get; set; }

        /// <summary>
        /// X-Dialling activation
        /// </summary>
        bool XDialling { get; set; }

        /// <summary>
        /// Memory size: f (false) = max. 32 UIDs, t (true) = max. 768 UIDs
        /// </summary>
        MemSize MemSize { get; set; }

        /// <summary>
        /// Indication of 6/1 Flash Priority: f (false) = Priority of unit, t (true) = Flash Priority 6, Key mode 1
        /// </summary>
        bool FlashIfOffline { get; set; }

        /// <summary>
        /// This returns the byte form of the configuration.
        /// </summary>
        byte[] GetBytes();

        /// <summary>
        /// This is read-only and is set through XDialling, MemSize and FlashIfOffline.
        /// </summary>
        byte Flags { get; }

        /// <summary>
        /// This maps to the offlineTimeout byte at offset 14 of the struct.
        /// </summary>
        byte OfflineTimeout { get; set; }
    }
}
