// Stand-in for DirectShowLib (the managed DirectShow interop library, not served here), with only the
// types and members that 022 Tools/AudioToWav.cs uses. DirectShow does not exist on this machine: the
// filter graph answers every call with E_NOTIMPL, so DsError throws as it does where no graph can be built.
using System;
using System.Runtime.InteropServices;

namespace DirectShowLib
{
    public enum PinDirection { Input, Output }
    public enum OABool { False = 0, True = -1 }
    public enum EventCode { Complete = 0x01 }

    public struct PinInfo
    {
        public IBaseFilter filter;
        public PinDirection dir;
        public string name;
    }

    /// <summary>
    /// Holds only the format pointer. DirectShowLib's AMMediaType lays out every field of
    /// AM_MEDIA_TYPE (major type, subtype, format type, format size and more), so this class does
    /// not match the native layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class AMMediaType
    {
        public IntPtr formatPtr;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public class WaveFormatEx
    {
        public short wFormatTag;
        public short nChannels;
        public int nSamplesPerSec;
        public int nAvgBytesPerSec;
        public short nBlockAlign;
        public short wBitsPerSample;
        public short cbSize;
    }

    public static class DsError
    {
        public static void ThrowExceptionForHR(int hr)
        {
            if (hr < 0)
                Marshal.ThrowExceptionForHR(hr);
        }
    }

    public interface IPin
    {
        int ConnectedTo(out IPin ppPin);
        int QueryPinInfo(out PinInfo pInfo);
    }

    public interface IEnumPins
    {
        int Next(int cPins, IPin[] ppPins, out int pcFetched);
        int Reset();
    }

    public interface IBaseFilter
    {
        int EnumPins(out IEnumPins ppEnum);
    }

    public interface IEnumFilters
    {
        int Next(int cFilters, IBaseFilter[] ppFilter, out int pcFetched);
        int Reset();
    }

    public interface IGraphBuilder
    {
        int AddFilter(IBaseFilter pFilter, string pName);
        int EnumFilters(out IEnumFilters ppEnum);
        int Connect(IPin ppinOut, IPin ppinIn);
        int Disconnect(IPin ppin);
        int RenderFile(string lpcwstrFile, string lpcwstrPlayList);
    }

    public interface IFileSinkFilter2
    {
        int SetFileName(string pszFileName, AMMediaType pmt);
    }

    public interface IAMStreamConfig
    {
        int SetFormat(AMMediaType pmt);
        int GetFormat(out AMMediaType pmt);
    }

    public interface IMediaControl
    {
        int Run();
        int Stop();
    }

    public interface IMediaEventEx
    {
        int GetEvent(out EventCode lEventCode, out int lParam1, out int lParam2, int msTimeout);
        int FreeEventParams(EventCode lEvCode, int lParam1, int lParam2);
        int SetNotifyWindow(IntPtr hwnd, int lMsg, IntPtr lInstanceData);
    }

    public interface IVideoWindow
    {
        int put_Visible(OABool Visible);
        int put_Owner(IntPtr Owner);
        int NotifyOwnerMessage(IntPtr hwnd, int msg, int wParam, int lParam);
    }

    public interface IMediaSeeking { }
    public interface IMediaPosition { }
    public interface IBasicVideo { }
    public interface IBasicAudio { }
    public interface IVideoFrameStep { }

    /// <summary>The filter graph manager; without DirectShow every call fails with E_NOTIMPL.</summary>
    public class FilterGraph : IGraphBuilder
    {
        const int E_NOTIMPL = unchecked((int)0x80004001);
        public int AddFilter(IBaseFilter pFilter, string pName) { return E_NOTIMPL; }
        public int EnumFilters(out IEnumFilters ppEnum) { ppEnum = null; return E_NOTIMPL; }
        public int Connect(IPin ppinOut, IPin ppinIn) { return E_NOTIMPL; }
        public int Disconnect(IPin ppin) { return E_NOTIMPL; }
        public int RenderFile(string lpcwstrFile, string lpcwstrPlayList) { return E_NOTIMPL; }
    }

    /// <summary>
    /// These are plain classes that implement none of the interfaces above, so casting an instance
    /// to IBaseFilter or IFileSinkFilter2 throws InvalidCastException.
    /// </summary>
    public class WavDest { }
    public class FileWriter { }
    public class ACMWrapper { }
}
