/*
 * Mirrors the Win32 WINDOWPLACEMENT structure; sequential layout keeps the fields in declared
 * order so it can be marshalled to native code.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows;
using System.Windows.Controls;

namespace Lanbevel.TS.rcis_ctl
{
    [Serializable, StructLayout(LayoutKind.Sequential)]
    public struct WINDOWPLACEMENT
    {
        public int length;
        public int flags;
        public int showCmd;
        public POINT minPosition;
        public POINT maxPosition;
        public RECT normalPosition;
    }
}
