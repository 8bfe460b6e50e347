/*
 * Converts an audio file to a 16-bit mono WAV file at a chosen sample rate by building a
 * DirectShow graph. RenderFile builds the default graph, then the input pin of the first filter
 * found with no output pin is cut from its source. That source is re-routed through two ACM
 * wrapper filters, a WavDest filter and a file writer. Init must run first, since it creates the
 * hidden NotifyForm that holds the graph interfaces and receives graph events. ConvertToWav runs
 * the graph on a background thread, then pumps Windows messages until the form's event handler
 * sees Complete and sets the shared done flag, or 30 seconds pass.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DirectShowLib;
using System.Runtime.InteropServices;    
using System.Security.Principal;   
using System.Threading;

namespace Lanbevel.Communication.PreAudioClient.Tools
{
    public class AudioToWav
    {
        private NotifyForm notifyForm = null;
        /// <summary>
        /// Private window message in the WM_USER range (0x0400 + 13 = 0x040D) that the graph posts
        /// to NotifyForm when events are queued; WndProc matches on the same value.
        /// </summary>
        const int WMGraphNotify = 0x0400 + 13;
        /// <summary>
        /// Static, so one flag is shared by every AudioToWav instance; NotifyForm sets it on the
        /// Complete event, and ConvertToWav clears it before each run and polls it.
        /// </summary>
        private static bool _conversionDone;
        /// <summary>
        /// Holds the HRESULT returned by IMediaControl.Run on the background thread.
        /// </summary>
        private int _conversionHR;

        public AudioToWav()
        {
        }

        /// <summary>
        /// Must run before ConvertToWav, whose first use of notifyForm would otherwise throw a
        /// NullReferenceException; that exception is rethrown after ReleaseGraph returns early on
        /// the null form.
        /// </summary>
        public void Init()
        {
            notifyForm = new NotifyForm();
        }

        /// <summary>
        /// Writes the WAV next to the source at 16000 samples per second, e.g. C:\rec\a.mp3 becomes
        /// C:\rec\a.wav.
        /// </summary>
        public string ConvertToWav(string filename)
        {
            return ConvertToWav(filename, null, 16000);
        }

        /// <summary>
        /// Returns the output path when the Complete event arrives within 30 seconds. It returns
        /// null for an empty filename or a timeout, and rethrows any exception after releasing the
        /// graph.
        /// </summary>
        public string ConvertToWav(string filename, string wavFilename, int samplesPerSec)
        {
            try
            {
                // Only the empty string is rejected here; other unusable names fail in RenderFile
                // and reach the catch.
                if (filename == String.Empty)
                    return null;

                // A fresh graph is created per call and assigned to the shared form.
                // CloseInterfaces releases it after a Complete event, and ReleaseGraph releases it
                // after a timeout or an error.
                notifyForm.graphBuilder = (IGraphBuilder)new FilterGraph();

                //Create the Graph
                DsError.ThrowExceptionForHR(notifyForm.graphBuilder.RenderFile(filename, null));
                // Enumerates the filters RenderFile added, to find the filter whose input will be
                // cut off.
                IEnumFilters enumFilters;
                notifyForm.graphBuilder.EnumFilters(out enumFilters);
                enumFilters.Reset();
                
                int hr;
                // Single-element arrays because the enumerators' Next methods fill an array; which
                // filter each pin belongs to is decided by the EnumPins calls below.
                IBaseFilter[] f = new IBaseFilter[1];
                IPin[] pin_in = new IPin[1];
                IPin[] pin_out_source = new IPin[1];
                IPin[] pin_in_resample_in = new IPin[1];
                IPin[] pin_out_resample_out = new IPin[1];
                IPin[] pin_out_resample_configure = new IPin[1];
                IPin[] pin_in_resample_configure = new IPin[1];
                IPin[] pin_in_resample_in1 = new IPin[1];
                IPin[] pin_out_resample_in = new IPin[1];
                IPin[] pin_in_wav_in = new IPin[1];

                IEnumPins ppEnum;
                PinInfo pInfo;


                //get audio filter and audio out pins
                bool noMorePins = false;
                int i = 0;
                // Walks filters in enumeration order and, for each one, scans pins until an output
                // pin sets i to 1. The first filter with no output pin leaves i at 0, ends the
                // loop and stays in f[0].
                while (!noMorePins)
                {
                    hr = enumFilters.Next(f.Length, f, out i);
                    f[0].EnumPins(out ppEnum);
                    ppEnum.Reset();
                    i = 0;
                    while (ppEnum.Next(pin_in.Length, pin_in, out hr) == 0)
                    {
                        pin_in[0].QueryPinInfo(out pInfo);
                        if (pInfo.dir == PinDirection.Output)
                        {

                            i++;
                            break;
                        }
                    }
                    if (i == 0)
                        noMorePins = true;
                }

                // That filter has no outputs, so its first pin is an input. ConnectedTo yields the
                // upstream output pin, and both ends are disconnected so that upstream pin can
                // feed the new chain.
                f[0].EnumPins(out ppEnum);
                ppEnum.Reset();
                ppEnum.Next(pin_in.Length, pin_in, out hr);
                pin_in[0].ConnectedTo(out pin_out_source[0]);
                notifyForm.graphBuilder.Disconnect(pin_in[0]);
                notifyForm.graphBuilder.Disconnect(pin_out_source[0]);


                IBaseFilter resample_filter = null;
                IFileSinkFilter2 file_writer_filter = null;
              
                //create Wav resample filter
                resample_filter = (IBaseFilter)new WavDest();
                //create file writer filter
                file_writer_filter = (IFileSinkFilter2)new FileWriter();

                notifyForm.graphBuilder.AddFilter(resample_filter, null);
                notifyForm.graphBuilder.AddFilter((IBaseFilter)file_writer_filter, null);
        

                // Pairing pattern used for each added filter, assuming two pins: if the first pin
                // is an output it is kept as the output and the next pin becomes the input;
                // otherwise the next pin becomes the output.
                resample_filter.EnumPins(out ppEnum);
                ppEnum.Reset();

                //get resample in and out pins
                ppEnum.Next(pin_in_resample_in.Length, pin_in_resample_in, out hr);
                pin_in_resample_in[0].QueryPinInfo(out pInfo);
                if (pInfo.dir == PinDirection.Output)
                {
                    // This copies the pin into the output array. The following Next therefore
                    // overwrites only pin_in_resample_in's own array, so both pins stay distinct.
                    pin_out_resample_out[0] = pin_in_resample_in[0];
                    ppEnum.Next(pin_in_resample_in.Length, pin_in_resample_in, out hr);
                }
                else
                {
                    ppEnum.Next(pin_out_resample_out.Length, pin_out_resample_out, out hr);
                }


                //create resample_configure filter
                IBaseFilter resample_configure_filter = null;
                // First ACM wrapper; its output pin, pin_out_resample_configure, is the first pin
                // whose format is forced below.
                resample_configure_filter = (IBaseFilter)new ACMWrapper();
                notifyForm.graphBuilder.AddFilter(resample_configure_filter, null);

                resample_configure_filter.EnumPins(out ppEnum);
                ppEnum.Reset();

                ppEnum.Next(pin_in_resample_configure.Length, pin_in_resample_configure, out hr);
                pin_in_resample_configure[0].QueryPinInfo(out pInfo);
                if (pInfo.dir == PinDirection.Output)
                {
                    pin_out_resample_configure[0] = pin_in_resample_configure[0];
                    ppEnum.Next(pin_in_resample_configure.Length, pin_in_resample_configure, out hr);
                }
                else
                {
                    ppEnum.Next(pin_out_resample_configure.Length, pin_out_resample_configure, out hr);
                }

                //create resample_configure_out filter
                IBaseFilter resample_configure_out_filter = null;
                // Second ACM wrapper, placed between the first one and WavDest; its output pin,
                // pin_out_resample_in, gets the same forced format.
                resample_configure_out_filter = (IBaseFilter)new ACMWrapper();
                notifyForm.graphBuilder.AddFilter(resample_configure_out_filter, null);

                resample_configure_out_filter.EnumPins(out ppEnum);
                ppEnum.Reset();

                ppEnum.Next(pin_in_resample_in1.Length, pin_in_resample_in1, out hr);
                pin_in_resample_in1[0].QueryPinInfo(out pInfo);
                if (pInfo.dir == PinDirection.Output)
                {
                    pin_out_resample_in[0] = pin_in_resample_in1[0];
                    ppEnum.Next(pin_in_resample_in1.Length, pin_in_resample_in1, out hr);
                }
                else
                {
                    ppEnum.Next(pin_out_resample_in.Length, pin_out_resample_in, out hr);
                }

                //get file writter in pin
                ((IBaseFilter)file_writer_filter).EnumPins(out ppEnum);
                ppEnum.Reset();
                ppEnum.Next(pin_in_wav_in.Length, pin_in_wav_in, out hr);


                //connect in-> resample_configure_in-> resample_configure_out-> resample_in-> resample_out-> wav_in
                DsError.ThrowExceptionForHR(notifyForm.graphBuilder.Connect(pin_out_source[0], pin_in_resample_configure[0]));
                DsError.ThrowExceptionForHR(notifyForm.graphBuilder.Connect(pin_out_resample_configure[0], pin_in_resample_in1[0]));
                DsError.ThrowExceptionForHR(notifyForm.graphBuilder.Connect(pin_out_resample_in[0], pin_in_resample_in[0]));
                DsError.ThrowExceptionForHR(notifyForm.graphBuilder.Connect(pin_out_resample_out[0], pin_in_wav_in[0]));
            
                //get the format of the first converter output
                AMMediaType resample_configure_type = new AMMediaType();
                // GetFormat returns the pin's current media type; its formatPtr is read as
                // WaveFormatEx, edited, and written back to the same unmanaged memory before
                // SetFormat.
                IAMStreamConfig resample_configure = pin_out_resample_configure[0] as IAMStreamConfig;
                DsError.ThrowExceptionForHR(resample_configure.GetFormat(out resample_configure_type));

                //change in type
                WaveFormatEx wff = new WaveFormatEx();
                Marshal.PtrToStructure(resample_configure_type.formatPtr, wff);

                wff.wBitsPerSample = 16;
                wff.nChannels = 1;
                wff.nSamplesPerSec = samplesPerSec;
                // With 1 channel of 16 bits, nBlockAlign = 1 * 16 / 8 = 2 bytes, and at 16000
                // samples per second nAvgBytesPerSec = 16000 * 2 = 32000.
                wff.nBlockAlign = (short)(wff.nChannels * wff.wBitsPerSample / 8);
                wff.nAvgBytesPerSec = wff.nSamplesPerSec * wff.nBlockAlign;

                // With fDeleteOld false, the existing unmanaged block is simply overwritten in
                // place.
                Marshal.StructureToPtr(wff, resample_configure_type.formatPtr, false);
                DsError.ThrowExceptionForHR(resample_configure.SetFormat(resample_configure_type));

               
                //change out type
                AMMediaType resample_out_type = new AMMediaType();
                // Same edit on the second wrapper's output, so both stages hand on an identical
                // format.
                IAMStreamConfig resample_configure_out = pin_out_resample_in[0] as IAMStreamConfig;
                DsError.ThrowExceptionForHR(resample_configure_out.GetFormat(out resample_out_type));

                WaveFormatEx wff1 = new WaveFormatEx();
                Marshal.PtrToStructure(resample_out_type.formatPtr, wff1);

                wff1.wBitsPerSample = 16;
                wff1.nChannels = 1;
                wff1.nSamplesPerSec = samplesPerSec;
                wff1.nBlockAlign = (short)(wff1.nChannels * wff1.wBitsPerSample / 8);
                wff1.nAvgBytesPerSec = wff1.nSamplesPerSec * wff1.nBlockAlign;

                Marshal.StructureToPtr(wff1, resample_out_type.formatPtr, false);
                DsError.ThrowExceptionForHR(resample_configure_out.SetFormat(resample_out_type));


                // Built from the source's directory and base name, e.g. D:\in\clip.wma gives
                // D:\in\clip.wav.
                if (wavFilename == null)
                    wavFilename = System.IO.Path.GetDirectoryName(filename) + @"\" + Path.GetFileNameWithoutExtension(filename) + ".wav";
                DsError.ThrowExceptionForHR(file_writer_filter.SetFileName(wavFilename, null));

                // Each of these is the same graph object cast to another COM interface; the form
                // keeps them so its event handler and both cleanup paths can reach them.
                notifyForm.mediaControl = (IMediaControl)notifyForm.graphBuilder;
                notifyForm.mediaEventEx = (IMediaEventEx)notifyForm.graphBuilder;
                notifyForm.mediaSeeking = (IMediaSeeking)notifyForm.graphBuilder;
                notifyForm.mediaPosition = (IMediaPosition)notifyForm.graphBuilder;

                // Query the graph for the video interfaces.
                notifyForm.videoWindow = notifyForm.graphBuilder as IVideoWindow;
                notifyForm.basicVideo = notifyForm.graphBuilder as IBasicVideo;
                notifyForm.basicAudio = notifyForm.graphBuilder as IBasicAudio;

                //set notify window
                DsError.ThrowExceptionForHR(notifyForm.mediaEventEx.SetNotifyWindow(notifyForm.Handle, WMGraphNotify, IntPtr.Zero));

                notifyForm.Focus();

                // Cleared before starting so a Complete from an earlier call cannot end this wait
                // at once.
                _conversionDone = false;

                //Run the graph
                Thread threadRun = new Thread(new ThreadStart(StartConversion));

                threadRun.Name = "threadRun";
                threadRun.IsBackground = true;   
                threadRun.Start();

                DateTime startTime = DateTime.Now;
                
                // Polls every 100 ms for at most 30 seconds; DoEvents dispatches WMGraphNotify to
                // NotifyForm.WndProc, where the flag is set to true.
                while (!_conversionDone && (DateTime.Now - startTime).TotalSeconds < 30)
                {
                    Application.DoEvents();
                    Thread.Sleep(100);
                }

                // On success CloseInterfaces has already released the graph inside the event
                // handler; on timeout the graph is still live and ReleaseGraph stops and frees it.
                if (_conversionDone)
                {
                    return wavFilename;
                }
                else
                {
                    ReleaseGraph();
                    return null;
                }
            }
            catch
            {
                ReleaseGraph();
                throw;
            }
        }


        /// <summary>
        /// Any failure from Run is swallowed here, so ConvertToWav sees it only as a missing
        /// Complete event and waits out the 30 seconds.
        /// </summary>
        private void StartConversion()
        {
            try
            {
                //start conversion
                int hr = notifyForm.mediaControl.Run();
                _conversionHR = hr;
                DsError.ThrowExceptionForHR(hr);
                notifyForm.currentState = PlayState.Running;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Stops the graph, detaches the notify window and releases the COM graph, ignoring errors,
        /// then nulls the form's graph and interface fields.
        /// </summary>
        private void ReleaseGraph()
        {
            // Returns when Init was never called.
            if (notifyForm == null)
                return;
            try
            {
                IMediaControl control = notifyForm.graphBuilder as IMediaControl;
                if (control != null)
                    control.Stop();
                if (notifyForm.mediaEventEx != null)
                    notifyForm.mediaEventEx.SetNotifyWindow(IntPtr.Zero, 0, IntPtr.Zero);
                if (notifyForm.graphBuilder != null)
                    Marshal.ReleaseComObject(notifyForm.graphBuilder);
            }
            catch
            {
            }
            // Cleared outside the try so the fields are reset even if Stop or ReleaseComObject
            // threw.
            notifyForm.graphBuilder = null;
            notifyForm.mediaControl = null;
            notifyForm.mediaEventEx = null;
            notifyForm.mediaSeeking = null;
            notifyForm.mediaPosition = null;
            notifyForm.videoWindow = null;
            notifyForm.basicVideo = null;
            notifyForm.basicAudio = null;
        }

        #region Play State Enum

        /// <summary>
        /// Held in NotifyForm.currentState: Running after a successful Run, then Stopped and
        /// finally Init during CloseClip.
        /// </summary>
        internal enum PlayState
        {
            Stopped,
            Paused,
            Running,
            Init
        };
        internal enum MediaType
        {
            Audio,
            Video
        }
        #endregion

        /// <summary>
        /// Hidden form that owns the graph's interface references and receives its event messages;
        /// the outer class writes its public fields directly.
        /// </summary>
        private class NotifyForm : System.Windows.Forms.Form
        {
            public const int VolumeFull = 0;
            public IGraphBuilder graphBuilder = null;
            public IMediaControl mediaControl = null;
            public IMediaEventEx mediaEventEx = null;
            public IVideoWindow videoWindow = null;
            public IBasicAudio basicAudio = null;
            public IBasicVideo basicVideo = null;
            public IMediaSeeking mediaSeeking = null;
            public IMediaPosition mediaPosition = null;
            public IVideoFrameStep frameStep = null;
            public bool isAudioOnly = false;
            public PlayState currentState = PlayState.Stopped;

            /// <summary>
            /// Handles graph notifications, forwards each message to the video window when one is
            /// set, and always calls the base handler.
            /// </summary>
            protected override void WndProc(ref System.Windows.Forms.Message m)
            {
                int msg = m.Msg;
                if (msg == WMGraphNotify) // Notify
                {
                    HandleGraphEvent();
                }

                if (videoWindow != null)
                {
                    videoWindow.NotifyOwnerMessage(m.HWnd, m.Msg, m.WParam.ToInt32(), m.LParam.ToInt32());
                }

                // pass along all messages
                base.WndProc(ref m);
            }

            /// <summary>
            /// Drains queued events with a zero timeout, since GetEvent returns 0 while events
            /// remain, and frees each event's parameters before inspecting it. On Complete it tears
            /// down the graph, sets the shared flag and returns without reading any remaining
            /// events.
            /// </summary>
            private void HandleGraphEvent()
            {
                if (mediaEventEx == null)
                    return;
                // Got status event
                EventCode evCode;
                int evParam1, evParam2;
                while (0 == mediaEventEx.GetEvent(out evCode, out evParam1, out evParam2, 0))
                {
                    // Free event parameters to prevent memory leaks
                    mediaEventEx.FreeEventParams(evCode, evParam1, evParam2);

                    switch (evCode)
                    {
                        case EventCode.Complete:
                            {
                                CloseClip();
                                _conversionDone = true;
                            }
                            return;
                    }
                }

            }


            /// <summary>
            /// Setting isAudioOnly before CloseInterfaces makes it skip the videoWindow calls;
            /// currentState ends as Init.
            /// </summary>
            private void CloseClip()
            {
               
                if (mediaControl != null)
                {
                    mediaControl.Stop();
                }

                currentState = PlayState.Stopped;
                isAudioOnly = true;
                CloseInterfaces();
                currentState = PlayState.Init;

            }

            /// <summary>
            /// Under a lock on the form, detaches the notify window, drops the interface references
            /// and releases the graph COM object. An exception is swallowed, leaving the fields
            /// after the failing step unchanged.
            /// </summary>
            private void CloseInterfaces()
            {
                try
                {
                    lock (this)
                    {
                        if (!isAudioOnly)
                        {
                            DsError.ThrowExceptionForHR(videoWindow.put_Visible(OABool.False));
                            DsError.ThrowExceptionForHR(videoWindow.put_Owner(IntPtr.Zero));
                        }


                        if (mediaEventEx != null)
                        {
                            DsError.ThrowExceptionForHR(mediaEventEx.SetNotifyWindow(IntPtr.Zero, 0, IntPtr.Zero));
                        }

                        if (mediaEventEx != null)
                        {
                            mediaEventEx = null;
                        }
                        if (mediaSeeking != null)
                        {
                            mediaSeeking = null;
                        }
                        if (mediaPosition != null)
                        {
                            mediaPosition = null;
                        }
                        if (mediaControl != null)
                        {
                            mediaControl = null;
                        }
                        if (basicAudio != null)
                        {
                            basicAudio = null;
                        }
                        if (basicVideo != null)
                        {
                            basicVideo = null;
                        }
                        if (videoWindow != null)
                        {
                            videoWindow = null;
                        }
                        if (frameStep != null)
                        {
                            frameStep = null;
                        }

                        //重名conversion bug 删除内存图形过滤器可解决问题
                        if (graphBuilder != null)
                        {
                            Marshal.ReleaseComObject(graphBuilder);
                        }
                        graphBuilder = null;
                        //强制垃圾回收器回收
                        System.GC.Collect();
                    }
                }
                catch
                {
                }
            }
        }
    }
}
