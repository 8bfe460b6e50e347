using System;
using System.Text;
using System.IO;
using Lanbevel.MultiLanguage;

using log4net;

namespace Lanbevel.Communication.PreAudioClient.Support
{
    /// <summary>
    /// Properties of audio files.
    /// </summary>
    public class AudioFile
    {


        #region logging

        private static readonly ILog Logger = LogManager.GetLogger("Communication");

        #endregion


        #region Properties

        /// <summary>
        /// Describes properties of the audion file.
        /// </summary>
        public struct Properties
        {
            /// <summary>
            /// The Name of the file.
            /// </summary>
            public string FileName { get; set; }
            /// <summary>
            /// The type of the file. g722, wav, Unknown.
            /// </summary>
            public PreAudioFileType FileType { get; set; }
            /// <summary>
            /// Count of samples per second.
            /// </summary>
            public uint Samples { get; set; }
            /// <summary>
            /// Count of bits per one sample.
            /// </summary>
            public UInt16 Bits { get; set; }
            /// <summary>
            /// Size of the file.
            /// </summary>
            public uint Size { get; set; }
            /// <summary>
            /// Size of the PCM part in the WAVE specification.
            /// </summary>
            public uint PcmSize { get; set; }
            /// <summary>
            /// Count of channels.
            /// </summary>
            public uint Channels { get; set; }
            /// <summary>
            /// Duration in seconds.
            /// </summary>
            public double Duration { get; set; }
        }

        #endregion


        #region methods

        /// <summary>
        /// Read and fill properties of the PreAudio audio file.
        /// </summary>
        /// <param name="file">The absolute path to the file.</param>
        /// <returns>Filled properties.</returns>
        public static Properties GetFileProperties(string file)
        {
            // Returns default properties with FileType left at its default value on any failure or
            // for an unrecognised extension.
            Properties props = new Properties();

            FileStream fs = null;
            MemoryStream pcmStream = null;
            MemoryStream waveStream = null;
            try
            {
                string extension = System.IO.Path.GetExtension(file).ToLowerInvariant();
                // The file is opened read-only and shared for reading and writing, so a read-only
                // file or one that is open elsewhere can still be read.
                fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                // The extension is compared in lower case, so ".G722" matches like ".g722".
                if (extension == ".g722")
                {
                    pcmStream = new MemoryStream((int)fs.Length);
                    if (AudioConverter.G722toPCM(fs, pcmStream))
                    {
                        waveStream = new MemoryStream(0);
                        // .g722 files are described as 16 kHz wave data. Size is then divided by 4
                        // to approximate the G.722 size, since one G.722 byte decodes to 4 PCM
                        // bytes.
                        if (AudioConverter.PCMtoWave(pcmStream, waveStream, 16000))
                        {
                            props = GetFileProperties(waveStream);
                            if (props.FileType != PreAudioFileType.Unknown)
                            {
                                props.FileType = PreAudioFileType.Lanbevel;
                                props.Size /= 4;
                            }
                            
                        }
                    }
                }
                else if(extension == ".g722e")
                {
                    pcmStream = new MemoryStream((int)fs.Length);
                    if (AudioConverter.G722toPCM(fs, pcmStream))
                    {
                        waveStream = new MemoryStream(0);
                        // .g722e files are handled the same way, but at 32 kHz.
                        if (AudioConverter.PCMtoWave(pcmStream, waveStream, 32000))
                        {
                            props = GetFileProperties(waveStream);
                            if (props.FileType != PreAudioFileType.Unknown)
                            {
                                props.FileType = PreAudioFileType.Lanbevel;
                                props.Size /= 4;
                            }

                        }
                    }
                }
                else if (extension == ".wav")
                {
                    props = GetFileProperties(fs);
                    if (props.FileType != PreAudioFileType.Unknown)
                    {
                        props.FileType = PreAudioFileType.Wav;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("PreAudioClientCtrl :: AudioFile : GetFileProperties()", ex);
            }
            finally
            {

                if (fs != null)
                {
                    fs.Close();
                }
            }
            return props;
        }

        /// <summary>
        /// Parses the stream as a wave and fills in the properties only if there is a data chunk
        /// and the RIFF form is "WAVE". Otherwise FileType is Unknown.
        /// </summary>
        private static Properties GetFileProperties(Stream stream)
        {
            Properties props = new Properties();
            try
            {

                // The stream constructor does not reject a file without a fmt chunk. A null
                // FmtClass then throws below, and the exception is caught and logged.
                Tools.Audio.WaveFile wave = new Tools.Audio.WaveFile(stream);
                props.FileType = PreAudioFileType.Unknown;

                if (wave.DataClass != null &&
                    System.Text.Encoding.ASCII.GetString(wave.RiffClass.RiffFormat) == "WAVE")
                {
                    props.FileType = PreAudioFileType.Wav;
                    props.Bits = wave.FmtClass.BitsPerSample;
                    TimeSpan time = TimeSpan.FromMilliseconds(wave.WaveDurationMilliSeconds);
                    props.Channels = (uint)wave.FmtClass.Channels;
                    props.Duration = time.TotalSeconds;
                    props.PcmSize = wave.DataClass.DataSize;
                    props.Samples = wave.FmtClass.SamplesPerSec;
                    // This is the RIFF size, which is the file length minus 8, not the exact file
                    // length.
                    props.Size = wave.RiffClass.RiffSize;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("PreAudioClientCtrl :: AudioFile : GetFileProperties()", ex);
            }
            return props;
        }

        #endregion
    }
}
