using System.Runtime.InteropServices;

#pragma warning disable CA1707 // Field names should be in pascal casing
#pragma warning disable CA1815 // Override equals and operator equals on value types

namespace AKS.HardlockStructs
{
    /// <summary>
    /// Leitet Maxuser, CurrentUser und Flag aus Network Express zusammen
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct HL_SIS
    {
        /// <summary>
        /// Explicit offsets fix a 12-byte layout that must match the driver's native structure.
        /// Moving or resizing a field shifts everything the driver reads after it.
        /// </summary>
        [FieldOffset(0)]
        public uint max_user;            // aktuell zulässig Netzwerknutzer
        [FieldOffset(4)]
        public uint cur_user;            // aktuell belegte Lizenzen
        /// <summary>
        /// The year sits above bit 11. For example, year 2000 contributes (2000 - 1996) &lt;&lt; 11
        /// = 8192, and the lower 11 bits hold the day part.
        /// </summary>
        [FieldOffset(8)]
        public ushort exp_date;           // Verfallsdatum -> (day < 2048) + ((year - 1996) << 11)
        [FieldOffset(10)]
        public byte flag;                // HASPSIS flag 1:=Benutzerlimit 2:=Auto-Lizenzmax
        [FieldOffset(11)]
        public byte res;                 // reserved
    }

#pragma warning restore CA1707 // Field names should be in pascal casing
#pragma warning restore CA1815 // Override equals and operator equals on value types

}
