/*
 * Declares the G722Lib.dll native entry points: an initialiser and two conversions between PCM and
 * G.722 buffers. They use the Cdecl calling convention and skip the unmanaged-code security stack
 * walk, and their output arrays are marshalled with constant sizes of 256 and 1024 bytes.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace Lanbevel.Communication.PreAudioClient.Tools
{
  public static class Wrapper
  {
    [SuppressUnmanagedCodeSecurity]
    [DllImport(@"G722Lib.dll", CallingConvention = CallingConvention.Cdecl)]
    internal static extern int Init();

    [SuppressUnmanagedCodeSecurity]
    [DllImport(@"G722Lib.dll", CallingConvention = CallingConvention.Cdecl)]
    internal static extern int PcmToG722(
        byte[] pcmIn,
        int len,
        [MarshalAs(UnmanagedType.LPArray, SizeConst = 256)] byte[] g722Out);

    [SuppressUnmanagedCodeSecurity]
    [DllImport(@"G722Lib.dll", CallingConvention = CallingConvention.Cdecl)]
    internal static extern int G722ToPcm(byte[] g722In,
        int len,
        [MarshalAs(UnmanagedType.LPArray, SizeConst = 1024)] byte[] pcmOut);
  }
}
