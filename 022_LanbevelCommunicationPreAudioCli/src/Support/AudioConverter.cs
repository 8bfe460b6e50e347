/*
 * Converts audio between raw 16-bit little-endian PCM, G.722 and WAV, using native codec calls on
 * fixed-size blocks and the WaveFile reader and writer. GetWaveFileFromG722 chains the stream
 * methods: G722toPCM decodes into a memory stream and rewinds it, PCMtoWave reads it from the
 * start and wraps it in a mono 16-bit WAV header, and the result is parsed back into a WaveFile.
 * The file-based methods name their outputs through GetNewFileName, which swaps the extension. The
 * conversion methods log their exceptions and report failure as false, an empty string or null
 * instead of rethrowing.
 */
using System;
using System.IO;

using log4net;

using Lanbevel.Communication.PreAudioClient.Tools.Audio;

namespace Lanbevel.Communication.PreAudioClient.Support
{
    class AudioConverter
    {
        #region logging

        private static readonly ILog Logger = LogManager.GetLogger("Communication");

        #endregion


        /// <summary>
        /// Converts PCM data into g.722 format.
        /// </summary>
        /// <param name="pcmStream">Outgoing stream with converting data</param>
        /// <param name="g722Stream">Incoming stream with already converted data</param>
        /// <param name="destQuality">Qantity of bytes per second</param>
        /// <returns>False if something was wrong. Otherwise - True.</returns>
        public static bool PCMToG722(Stream pcmStream, Stream g722Stream, uint destQuality)
        {
            bool result = false;

            //PCM signal value Max
            double max = 1.0;
            
            //!!!High-pass parameters!!!        

            //for S_n (an input, an output before {n-1}, an output before {n-2} )
            double S1 = 0;
            double S2 = 0;

            //1.061 kHz
            const double fc = 1061.0;

            // The cutoff term divides by destQuality * 2000, so destQuality 16 gives
            // exp(-2π·1061/32000) ≈ 0.812, making d1 ≈ 1.812.
            double d1 = 1.0 + Math.Exp(-2.0 * Math.PI * fc / (destQuality * 1000.0 * 2.0));
            
            double d2 = Math.Exp(-2.0 * Math.PI * fc / (destQuality * 1000.0 * 2.0));

            // Together these form the recurrence y[n] = a0·x[n] + a1·x[n-1] + a2·y[n-1], a
            // first-order high-pass; with destQuality 16, a0 ≈ 0.906, a1 ≈ -0.906 and a2 ≈ 0.812.
            // S1 holds the previous input and S2 the previous output; both persist across blocks
            // so filtering continues across block boundaries.
            double a0 = d1/2.0;
            double a1 = -d1/2.0;
            double a2 = d2;

            BinaryReader binReader = null;
            BinaryWriter binWriter = null;
            
            try
            {
                binReader = new BinaryReader(pcmStream);
                binWriter = new BinaryWriter(g722Stream);
                byte[] buf = null;
                byte[] out_buf = new byte[256];
                const int kMaxCaptureSamples = 1024;
                int byteCount = 0;
                int in_size = 0;

                
                do 
                {
                    //Read file by kMaxCaptureSamples bytes
                    buf = binReader.ReadBytes(kMaxCaptureSamples);

                    //Byte num
                    byteCount = buf.Length;
                    
                    //преобразование к числу, не выше определенного порога "Max"
                    for (int i = 0; i < byteCount - 1; i += 2)
                    {
                        // Bytes are combined little-endian and the cast wraps values above 32767
                        // to negative, e.g. bytes 0x00, 0xFF give 65280, which becomes -256. The
                        // loop bound byteCount - 1 leaves an odd trailing byte untouched.
                        short sample = (short)(buf[i] + buf[i + 1] * 256);
                        sample = (short)(sample / max);
                        buf[i + 1] = (byte)(sample >> 8);
                        buf[i] = (byte)(sample & 0xff);
                    }
                    
                    for (int i = 0; i < byteCount - 1; i += 2)
                    {
                        short sample = (short)(buf[i] + buf[i + 1] * 256);
                        double filtered = a0 * sample + a1 * S1 + a2 * S2;
                        S1 = sample;
                        S2 = filtered;
                        // The cast truncates the filtered value toward zero before it is split
                        // back into low and high bytes in place.
                        sample = (short)filtered;
                        buf[i + 1] = (byte)(sample >> 8);
                        buf[i] = (byte)(sample & 0xff);
                    }

                    // The sample count is the byte count halved; a full 1024-byte block is 512
                    // samples, and the encoded output fits the 256-byte out_buf.
                    Lanbevel.Communication.PreAudioClient.Tools.Wrapper.PcmToG722(buf, buf.Length/2, out_buf);
                    // Output is a quarter of the input size: 1024 input bytes give 256 encoded
                    // bytes, and a final 100-byte block gives 25.
                    binWriter.Write(out_buf, 0, byteCount/4);

                    // The loop ends on the first block shorter than 1024 bytes. If the input
                    // length is an exact multiple, one final pass reads zero bytes and writes
                    // nothing.
                    in_size++;
                    
                } while (byteCount == kMaxCaptureSamples);
                
                result = true;
                
            }
            catch (Exception ex)
            {
                Logger.Error("AudioConverter :: PCMToG722()", ex);
                result = false;
            }
            finally
            {
                if (binReader != null)
                {
                    // Closing the reader also closes pcmStream, so the caller cannot reuse it. The
                    // writer is left unclosed, so g722Stream stays open.
                    binReader.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Convert g.722 data into PCM format.
        /// </summary>
        /// <param name="g722Stream">Outgoing stream with converting data</param>
        /// <param name="pcmStream">Incoming converted stream</param>
        /// <returns>False if something was wrong.
        /// Otherwise - True.</returns>
        public static bool G722toPCM(Stream g722Stream, Stream pcmStream)
        {
            // This overload initializes the wrapper before its first decode call.
            Lanbevel.Communication.PreAudioClient.Tools.Wrapper.Init();
            bool result = false;
            BinaryReader binReader = null;
            BinaryWriter binWriter = null;
            
            try
            {
                binReader = new BinaryReader(g722Stream);
                binWriter = new BinaryWriter(pcmStream);

                // Each 256-byte G.722 block decodes to four times as many PCM bytes, so 1024 bytes
                // holds one full block.
                byte[] out_buf = new byte[1024];
                int bufSize = 256;
                int byteCount = 0;
                int iterationCount = 0;

                
                do 
                {
                    //Read file by kMaxCaptureSamples bytes
                    byte[] buf = binReader.ReadBytes(bufSize);

                    //Byte num
                    byteCount = buf.Length;
                    Lanbevel.Communication.PreAudioClient.Tools.Wrapper.G722ToPcm(buf, byteCount, out_buf);
                    // A short final block of n bytes writes 4n PCM bytes; a zero-length read ends
                    // the loop after writing nothing.
                    binWriter.Write(out_buf, 0, byteCount * 4);

                    iterationCount++;
                } while (byteCount == bufSize);

                // Rewinding lets PCMtoWave read the decoded data from the start. Neither stream is
                // closed here, so the caller keeps ownership of both.
                pcmStream.Seek(0, SeekOrigin.Begin);
                
                result = true;
            }
            catch (Exception ex)
            {
                Logger.Error("AudioConverter :: G722toPCM()", ex);
                result = false;
            }
            finally
            {
            }


            return result;
        }

        /// <summary>
        /// Creates PCM stream on HDD and return path to the stream
        /// </summary>
        /// <param name="inFileName">Path to g.722 file.</param>
        /// <param name="outputDir">PCM file destination.</param>
        /// <returns>Path to PCM file.</returns>
        public static string G722toPCM(string inFileName, string outputDir)
        {
            string result = string.Empty;
            
            // For example, "C:\in\rec.g722" becomes "rec.raw" inside outputDir.
            string newFileName = GetNewFileName(System.IO.Path.GetFileName(inFileName), "raw");
                
            string outFileName = System.IO.Path.Combine(outputDir, newFileName);
            BinaryReader binReader = null;
            BinaryWriter binWriter = null;
            try
            {
                binReader = new BinaryReader(System.IO.File.Open(inFileName, System.IO.FileMode.Open));
                // FileMode.Create overwrites an existing output file of the same name.
                binWriter = new BinaryWriter(System.IO.File.Open(outFileName, System.IO.FileMode.Create));

                byte[] pcmBuffer = new byte[1024];
                int bufferSize = 256;
                int byteNum = 0;
                int iterationCount = 0;

                
                do 
                {
                    //Read file by kMaxCaptureSamples bytes
                    byte[] buffer = binReader.ReadBytes(bufferSize);

                    //Byte num
                    byteNum = buffer.Length;
                    Lanbevel.Communication.PreAudioClient.Tools.Wrapper.G722ToPcm(buffer, byteNum, pcmBuffer);
                    binWriter.Write(pcmBuffer, 0, byteNum * 4);

                    iterationCount++;
                    
                } while (byteNum == bufferSize);

                result = outFileName;
                
            }
            catch (Exception ex)
            {
                Logger.Error("AudioConverter :: G722toPCM()", ex);
                result = string.Empty;
            }
            finally
            {
                if (binReader != null)
                {
                    binReader.Close();
                }
                if (binWriter != null)
                {
                    binWriter.Close();
                }
            }
            return result;
        }

        public static Stream GetRAWDataFromWaveFile(string sourceFile, out int numOfChannels)
        {
            MemoryStream fileStream = null;
            // The value stays 1 if reading the WAV file fails before its format chunk is read.
            numOfChannels = 1;

            try
            {
                // Reading WAV-files
                Tools.Audio.WaveFile waveFile = new Tools.Audio.WaveFile(sourceFile);
                // get number of channels
                numOfChannels = waveFile.FmtClass.Channels;

                int size = (int)waveFile.DataClass.DataSize;
                byte[] buffer = new byte[1024];
                // The data chunk bytes are copied in 1024-byte pieces into a new stream. If the
                // WaveFile constructor throws, this stream is never created and the method returns
                // null.
                fileStream = new MemoryStream(waveFile.DataClass.ByteData.Length);
                Stream ms = new MemoryStream(waveFile.DataClass.ByteData);
                int data;
                while ( (data = ms.Read(buffer, 0, buffer.Length)) > 0)
                {
                    fileStream.Write(buffer, 0, data);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("AudioConverter :: GetRAWDataFromWaveFile()", ex);
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Flush();
                    // The result is rewound so callers read the samples from the first byte.
                    fileStream.Seek(0, SeekOrigin.Begin);
                }
            }
            return fileStream;
        }

        /// <summary>
        /// Converts PCM stream into Wave stream.
        /// </summary>
        /// <param name="pcmStream">A source stream with PCM data.</param>
        /// <param name="waveStream">The destination stream.</param>
        /// <param name="sampleRate">The sampling rate. Count of sample per second.</param>
        /// <returns>The True value means that convertation have been finished without errors.</returns>
        public static bool PCMtoWave(Stream pcmStream, Stream waveStream, uint sampleRate)
        {
            bool result = false;

            try
            {
                // The method reads pcmStream's full length starting at its current position, so it
                // relies on the caller having rewound it, as G722toPCM does.
                byte[] pcmByteData = new byte[pcmStream.Length];
                    pcmStream.Read(pcmByteData, 0, (int)pcmStream.Length);
                
                // The header is mono and 16-bit. RiffSize is 20 + 16 + data size, so 1024 PCM
                // bytes give 1060.
                WaveFile waveFile = new WaveFile(pcmByteData, (ushort)1, sampleRate, (ushort)16); //WAVE_FORMAT_PCM
                
                long jump = waveFile.RiffClass.RiffSize + waveFile.FmtClass.FmtSize + waveFile.DataClass.DataSize;
                if (waveFile.FactClass != null)
                {
                    jump += waveFile.FactClass.FactSize;
                }
                    
                waveFile.Write(waveStream);
                waveStream.Flush();
                // Rewinding lets the WaveFile constructor in GetWaveFileFromG722 parse the header
                // from the start.
                waveStream.Seek(0, SeekOrigin.Begin);

                result = true;
            }
            catch (Exception ex)
            {
                Logger.Error("AudioConverter :: PCMtoWave()", ex);
            }
            finally
            {
            }

            return result;
        }

        public static WaveFile GetWaveFileFromG722( Stream g722Stream, uint sampleRate )
        {
            // Both intermediate streams are in memory, and null is returned if either conversion
            // step reports failure.
            MemoryStream pcmStream = new MemoryStream();
            WaveFile wavFile = null;
            if (G722toPCM(g722Stream, pcmStream))
            {
                MemoryStream waveStream = new MemoryStream();
                if (PCMtoWave(pcmStream, waveStream, sampleRate))
                {
                    wavFile = new WaveFile(waveStream);
                }
            }
            return wavFile;
        }

        public static string WriteWaveFromRAWData( string file, string outputDir, uint sampleRate )
        {
            string result = string.Empty;
            FileStream sourceFile = null, outputFile = null;

            try
            {
                sourceFile = new FileStream(file, FileMode.Open, FileAccess.Read);
                byte[] pcmByteData = new byte[sourceFile.Length];
                sourceFile.Read(pcmByteData, 0, (int)sourceFile.Length);

                WaveFile waveFile = new WaveFile(pcmByteData, (ushort)1, sampleRate, (ushort)16); //WAVE_FORMAT_PCM
                // FileMode.CreateNew throws if the .wav file already exists. That exception is
                // caught below, so the method returns an empty string.
                outputFile = new FileStream(System.IO.Path.Combine(outputDir, GetNewFileName(System.IO.Path.GetFileName(file), "wav")),
                    FileMode.CreateNew, FileAccess.Write);

                waveFile.Write(outputFile);
                outputFile.Close();
                // The returned path is rebuilt the same way as the one opened above, e.g. "a.raw"
                // gives outputDir combined with "a.wav".
                result = System.IO.Path.Combine(outputDir, GetNewFileName(System.IO.Path.GetFileName(file), "wav"));

            }
            catch (Exception ex)
            {
                Logger.Error("AudioConverter :: GetWaveFileFromG722()", ex);
                result = string.Empty;
            }
            finally
            {
                if (sourceFile != null)
                {
                    sourceFile.Close();
                }
            }

            // Returns the output path, or an empty string on failure.
            return result;
        }

        /// <summary>
        /// Creates new file name changing extension.
        /// </summary>
        /// <param name="file">File name with original extension.</param>
        /// <param name="extension">New extension without point.</param>
        /// <returns>Changed file name without path.</returns>
        public static string GetNewFileName(string file, string extension)
        {
            string oldFileName = System.IO.Path.GetFileName(file);
            // Only the last dot counts: "a.b.g722" becomes "a.b.raw" and "noext" becomes
            // "noext.raw". A name starting with its only dot, such as ".x", becomes ".raw".
            int pointIndex = oldFileName.LastIndexOf(".");
            if (pointIndex < 0)
            {
                pointIndex = oldFileName.Length;
            }

            return oldFileName.Substring(0, pointIndex) + "." + extension;
        }
    }
}
