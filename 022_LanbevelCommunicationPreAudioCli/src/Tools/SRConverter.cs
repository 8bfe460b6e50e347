/*
 * Resamples 16-bit little-endian PCM to another sample rate through a native converter in
 * SRconverter.dll. Input is cut into blocks of 512 frames and scaled to doubles in [-1, 1). Those
 * go into two buffers registered once with Init, with one Convert call per block, and results are
 * scaled back to 16-bit samples and appended. The stream overload averages interleaved channels to
 * mono and returns the result in memory; the file overload reads mono data from one file and
 * writes another.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Diagnostics;
using log4net;

namespace Lanbevel.Communication.PreAudioClient.Tools
{
    public class SRConverter
    {
        private static readonly ILog Logger = LogManager.GetLogger("Communication");
        /// <summary>
        /// Returns a rewound MemoryStream of mono 16-bit output; exceptions are logged at debug
        /// level and whatever was written before them is still returned. The BinaryReader's using
        /// block closes inRawDataStream.
        /// </summary>
        public Stream ConvertRAW(Stream inRawDataStream, int sampleRateIn, int sampleRateOut, int numOfChannels)
        {
            MemoryStream ms = null;
            int SZ_IN = 512;
            // Output samples per block scale with the rate ratio in integer math: 512 * 8000 /
            // 16000 = 256, and 512 * 44100 / 16000 = 1411 after truncation.
            int SZ_OUT = SZ_IN * sampleRateOut / sampleRateIn;

            double[] SRC_IN = new double[SZ_IN];
            double[] SRC_OUT = new double[SZ_OUT];
            // Pinned so the arrays keep fixed addresses for the whole run, since native code
            // receives them once in Init and touches them on each Convert.
            GCHandle pin_SRC_IN = GCHandle.Alloc(SRC_IN, GCHandleType.Pinned);
            GCHandle pin_SRC_OUT = GCHandle.Alloc(SRC_OUT, GCHandleType.Pinned);

            try
            {
                inRawDataStream.Seek(0, SeekOrigin.Begin);
                ms = new MemoryStream();
                BinaryWriter ws = new BinaryWriter(ms);
                using (BinaryReader rs = new BinaryReader(inRawDataStream))
                {

                    SRconverterWrapper.Init(SRC_IN, SRC_OUT, (uint)SRC_IN.Length, (uint)SRC_OUT.Length);
                    do
                    {
                       
                        // One block is 512 frames of numOfChannels 16-bit samples, e.g. 2048 bytes
                        // for stereo.
                        byte[] data = rs.ReadBytes(SZ_IN * 2 * numOfChannels);
                        // i counts samples and steps by whole frames; for stereo, i = 0, 2, 4
                        // fills SRC_IN[0], [1], [2] with the average of left and right divided by
                        // 32768.
                        for (int i = 0; i < data.Length/2; i += numOfChannels)
                        {
                            int sum = 0;
                            for (int c = 0; c < numOfChannels; c++)
                            {
                                short sample = (short)(data[(i + c) * 2] + (data[(i + c) * 2 + 1] << 8));
                                sum += sample;
                            }
                            SRC_IN[i / numOfChannels] = (double)sum / numOfChannels / 0x8000;
                        }                       
                        SRconverterWrapper.Convert();
                       
                        byte[] outData = new byte[SRC_OUT.Length * 2];
                        for (int i = 0; i < SRC_OUT.Length; i++)
                        {
                            // 裁剪 
                            if (SRC_OUT[i] > 0.99)
                                SRC_OUT[i] = 0.99;
                            if (SRC_OUT[i] < -0.99)
                                SRC_OUT[i] = -0.99;
                            // Clipping at ±0.99 keeps the product inside short range: 0.99 * 32768
                            // = 32440.32, truncated to 32440.
                            short sample = (short)(SRC_OUT[i] * 0x8000);
                            outData[i * 2] = (byte)(sample & 0xff);
                            outData[i * 2 + 1] = (byte)((sample >> 8) & 0xff);
                        }

                        ws.Write(outData);

                    } while (rs.BaseStream.Position < rs.BaseStream.Length);
                }
            }
            catch (Exception ex)
            {
                Logger.Debug("SRConverter Exception: " + ex.Message);
            }
            finally
            {          
                if (ms != null)
                {
                    ms.Flush();
                    ms.Seek(0, SeekOrigin.Begin);
                }
                pin_SRC_IN.Free();
                pin_SRC_OUT.Free();
                // In finally so the native state from Init is released after an exception too.
                SRconverterWrapper.Dispose();
            }
            return ms;
        }
        /// <summary>
        /// File variant that assumes mono input. Output at or beyond ±1.0 is clamped to the
        /// 16-bit range before it is written.
        /// </summary>
        public void ConvertRAW(string inFile, string outFile,int sampleRateIn ,int sampleRateOut)
        {
            int SZ_IN = 512;
            int SZ_OUT = SZ_IN * sampleRateOut / sampleRateIn;

            using (BinaryWriter ws = new BinaryWriter(File.Open(outFile, FileMode.Create)))
            {
                using (BinaryReader rs = new BinaryReader(File.Open(inFile, FileMode.Open)))
                {
                    double[] SRC_IN = new double[SZ_IN];
                    double[] SRC_OUT = new double[SZ_OUT];
                    SRconverterWrapper.Init(SRC_IN, SRC_OUT, (uint)SRC_IN.Length, (uint)SRC_OUT.Length);
                    do
                    {
                        // Mono only: each block is 512 samples of 2 bytes.
                        byte[] data = rs.ReadBytes(SZ_IN * 2);

                        for (int i = 0; i < data.Length / 2; i++)
                        {
                            short sample = (short)(data[i * 2] + (data[i * 2 + 1] << 8));
                            SRC_IN[i] = (double)sample / 0x8000;
                        }

                        SRconverterWrapper.Convert();

                        byte[] outData = new byte[SRC_OUT.Length * 2];
                        for (int i = 0; i < SRC_OUT.Length; i++)
                        {
                            // For example, 1.0 * 32768 = 32768 becomes 32767 before the cast.
                            int sample = (int)Math.Max(short.MinValue, Math.Min(short.MaxValue, SRC_OUT[i] * 0x8000));
                            outData[i * 2] = (byte)(sample & 0xff);
                            outData[i * 2 + 1] = (byte)((sample >> 8) & 0xff);
                        }

                        ws.Write(outData);

                    } while (rs.BaseStream.Position < rs.BaseStream.Length);
                }
            }
        }
    }


    /// <summary>
    /// P/Invoke bindings; Convert and Dispose take no arguments, so they act on the buffers and
    /// state set by the most recent Init in the process.
    /// </summary>
    class SRconverterWrapper
    {
        [DllImport("SRconverter.dll")]
        public static extern bool Init(double[] BUF_in,double[] BUF_out, UInt32 _NB_in, UInt32 _NB_out);
        [DllImport("SRconverter.dll")]
        public static extern int Dispose();
        [DllImport("SRconverter.dll")]
        public static extern int Convert();
    }
}
