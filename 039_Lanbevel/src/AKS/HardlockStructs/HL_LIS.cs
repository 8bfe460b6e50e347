/*
 * Declares a struct whose fields sit at fixed byte offsets, so its layout is set by byte position
 * rather than by the order of declaration.
 */
using System.Runtime.InteropServices;

namespace AKS.HardlockStructs
{
    /// <summary>
    /// Structure of Hardlock
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct HL_LIS
    {
        [FieldOffset(0)]
        public ushort current_date;
        [FieldOffset(2)]
        public ushort res;
        [FieldOffset(4)]
        public uint num_slots;
        [FieldOffset(8)]
        public ushort glob_exp_date;
        [FieldOffset(10)]
        public ushort res2;
        /// <summary>
        /// The HL_SIS array starts at byte 12, right after the two-byte field at offset 10.
        /// </summary>
        [FieldOffset(12)]
        public HL_SIS[] slots;
    };
}
