using System.Runtime.InteropServices;

#pragma warning disable CA1707 // Field names should be in pascal casing
#pragma warning disable CA1815 // Override equals and operator equals on value types
#pragma warning disable SYSLIB011 // Methods are deprecated in .net7.0

namespace AKS.HardlockStructs
{
    /// <summary>
    /// Pack = 1 removes all padding, so the native size is exactly 424 bytes. Field order and sizes
    /// must stay as they are for the driver to read it correctly.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PROG_PARAM
    {
        public uint uiSubCode;
        /******************************************/
        public int iMAUser; // MA (multiple access) Benutzerzahl
        public ushort usProgPort; // Anwenderportadresse
        public ushort usSigPort; // Zurücknehmeprogramm Portadr
        /// <summary>
        /// Assign arrays of exactly 128 bytes to each ByValArray field, because SizeConst fixes the
        /// marshaled length.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public byte[] szMemFile; // Pfad der Startdatei fürs MA
        /*******CC2 System-Mgt ***********/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public byte[] szExecFile; // Pfad der zu startenden Aktion
        public uint uiIntEE; // Intervall für EE Überwachung
        public uint uiSRN; // RemoteKey Seriennummer
        /******************************************/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public byte[] szCDB; // Pfad zu CDB
        public uint reserved; // reserviert to 0
        public uint flags; // Hooking to Extended Services
        /******************************************/
        public int Luna; // Confirm Luna available
        public int ErrorCode;
        public int ModAdr;
    }

#pragma warning restore CA1707 // Field names should be in pascal casing
#pragma warning restore CA1815 // Override equals and operator equals on value types
}
