/*
 * Lays out a 16-byte parameter block whose named fields share storage with two 64-bit words, so
 * the block can be filled field by field or copied as two ulong values.
 */
using System;
using System.Runtime.InteropServices;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Bit flags packed into the single byte at offset 13; values can be combined, and
    /// FlashIfOffline sits in the top bit.
    /// </summary>
    [Flags]
    internal enum ERX00Flags : byte
    {
        XDialling = 0x01,
        MemSize = 0x02,
        FlashIfOffline = 0x80,
    }

    [StructLayout(LayoutKind.Explicit)]
    internal struct ERX00ParamsStruct
    {
        [FieldOffset(0)]
        internal ushort cardB;
        [FieldOffset(2)]
        internal byte cardC;
        [FieldOffset(3)]
        internal byte cardD;
        [FieldOffset(4)]
        internal ushort simAccessCode;
        [FieldOffset(6)]
        internal ushort callNrV24;
        [FieldOffset(8)]
        internal ushort clientAddress;
        [FieldOffset(10)]
        internal byte periodError;
        [FieldOffset(11)]
        internal byte periodOpen;
        [FieldOffset(12)]
        internal BrightnessVolume brightnessVolume;
        [FieldOffset(13)]
        internal ERX00Flags flags;
        [FieldOffset(14)]
        internal byte offlineTimeout;
        [FieldOffset(15)]
        internal byte notUsed;

        /// <summary>
        /// Overlaps cardB through clientAddress (bytes 0–7), and paramStruct2 overlaps bytes 8–15,
        /// so writing either word replaces those fields at once; how fields land inside a word
        /// follows the machine's byte order.
        /// </summary>
        [FieldOffset(0)]
        internal ulong paramStruct1;
        [FieldOffset(8)]
        internal ulong paramStruct2;
    }
}
