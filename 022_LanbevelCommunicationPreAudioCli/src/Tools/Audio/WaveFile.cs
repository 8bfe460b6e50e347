using System;
using System.Text;
using System.IO;

using log4net;

namespace Lanbevel.Communication.PreAudioClient.Tools.Audio
{
    /// <summary>
    /// Wave file class
    /// </summary>
    public class WaveFile
    {
        /// <summary>
        /// Eine Compuserv-kompatible Voice-Codec ID.
        /// </summary>
        public const ushort WAVE_FORMAT_G723_ADPCM = 20;
        /// <summary>
        /// ID für Hardware-Block-komprimiertes ADPCM des Antex-Gerätes AT/25.
        /// </summary>
        public const ushort WAVE_FORMAT_ANTEX_ADPCME = 51;
        /// <summary>
        /// Ein Voice-Codec ID.
        /// </summary>
        public const ushort WAVE_FORMAT_G721_ADPCM = 64;
        /// <summary>
        /// APTX-2400-6:1 ADPCM Audioformat ID.
        /// </summary>
        public const ushort WAVE_FORMAT_APTX = 37;
        /// <summary>
        /// AT&T AudioFile AF36.
        /// (little endian)
        /// </summary>
        public const ushort WAVE_FORMAT_AUDIOFILE_AF36 = 36;
        /// <summary>
        /// AT&T AudioFile AF10.
        /// (Soundblaster)
        /// </summary>
        public const ushort WAVE_FORMAT_AUDIOFILE_AF10 = 38;
        /// <summary>
        /// Control Resources Limited VQLPC (Voice Code ID).
        /// </summary>
        public const ushort WAVE_FORMAT_CONTROL_RES_VQLPC = 52;
        /// <summary>
        /// Control Resources Limited CR10 (Voice Code ID).
        /// </summary>
        public const ushort WAVE_FORMAT_CONTROL_RES_CR10 = 55;
        /// <summary>
        /// Creative Sound Blaster ADPCM Audioformat ID.
        /// </summary>
        public const ushort WAVE_FORMAT_CREATIVE_ADPCM = 0x200;
        /// <summary>
        /// Dolby's AC2 Audio Codec ID.
        /// </summary>
        public const ushort WAVE_FORMAT_DOLBY_AC2 = 48;
        /// <summary>
        /// DSP Groups TrueSpeech Audioformat ID.
        /// </summary>
        public const ushort WAVE_FORMAT_DSPGROUP_TRUESPEECH = 34;
        /// <summary>
        /// Digital Recorders DM-42/200 standard (4-bit).
        /// </summary>
        public const ushort WAVE_FORMAT_DIGISTD = 21;
        /// <summary>
        /// Digital Recorders DM-41/50 fixed output (4-bit).
        /// </summary>
        public const ushort WAVE_FORMAT_DIGIFIX = 22;
        /// <summary>
        /// CCist, Inc Realization Audio Format (14-bit). (RealVoiceRT).
        /// </summary>
        public const ushort WAVE_FORMAT_DIGIREAL = 53;
        /// <summary>
        /// CCist, Inc Realization Audio Format (14-bit). (RealVoice).
        /// </summary>
        public const ushort WAVE_FORMAT_DIGIADPCM = 54;
        /// <summary>
        /// Echo Speech Corporation ID. (Voice Code ID).
        /// </summary>
        public const ushort WAVE_FORMAT_ECHOSC1 = 35;
        /// <summary>
        /// Fujitsu Audio Format Towns SND (Card).
        /// </summary>
        public const ushort WAVE_FORMAT_FM_TOWNS_SND = 768;
        /// <summary>
        /// IBM CVSD Audioformat.
        /// </summary>
        public const ushort WAVE_FORMAT_IBM_CVSD = 5;
        /// <summary>
        /// Olivetti GSM Audioformat.
        /// </summary>
        public const ushort WAVE_FORMAT_OLIGSM = 0x1000;
        /// <summary>
        /// Olivetti ADPCM Audioformat.
        /// </summary>
        public const ushort WAVE_FORMAT_OLIADPCM = 0x1001;
        /// <summary>
        /// Olivetti CELP Audioformat.
        /// </summary>
        public const ushort WAVE_FORMAT_OLICELP = 0x1002;
        /// <summary>
        /// Olivetti SBC Audioformat.
        /// </summary>
        public const ushort WAVE_FORMAT_OLISBC = 0x1003;
        /// <summary>
        /// Olivetti OPR Audioformat.
        /// </summary>
        public const ushort WAVE_FORMAT_OLIOPR = 0x1004;
        /// <summary>
        /// Intel DVI ADPCM Audioformat.
        /// A format that
        /// conforms to the Intel DVI ADPCM standard.
        /// </summary>
        public const ushort WAVE_FORMAT_DVI_ADPCM = 17;

        /// <summary>
        /// Unknown Audioformat ID.
        /// </summary>
        public const ushort WAVE_FORMAT_UNKNOWN = 0;
        /// <summary>
        /// PCM Audioformat ID.
        /// </summary>
        public const ushort WAVE_FORMAT_PCM = 1;
        /// <summary>
        /// ADPCM Audioformat ID.
        /// </summary>
        public const ushort WAVE_FORMAT_ADPCM = 2;
        /// <summary>
        /// ALAW Audioformat ID.
        /// </summary>
        public const ushort WAVE_FORMAT_ALAW = 6;
        /// <summary>
        /// MULAW Audioformat ID.
        /// </summary>
        public const ushort WAVE_FORMAT_MULAW = 7;
        /// <summary>
        /// 
        /// Microsoft's Audioformat ID for the GSM 6.10 codec_data.
        /// </summary>
        public const ushort WAVE_FORMAT_GSM610 = 49;
        /// <summary>
        /// 
        /// The ISO/MPEG (Musicom, Ashley) implementation of the
        /// codec, is specified by a MPEG1WAVEFORMAT structure
        /// </summary>
        public const ushort WAVE_FORMAT_MPEG = 80;
        /// <summary>
        /// for Speech Codec (www.nuance.com)
        /// </summary>
        public const ushort WAVE_FORMAT_NMS_VBXADPCM = 56;
        /// <summary>
        /// for compatibility with ACM driver of the same format.  OKI ADPCMWAVEFORMAT is equal to IMA ADPCMWAVEFORMAT.
        /// </summary>
        public const ushort WAVE_FORMAT_OKI_ADPCM = 16;
        /// <summary>
        /// for compatibility with ACM driver of the same format. 
        /// </summary>
        /// <remarks>
        /// Actually Sierra ADPCMWAVEFORMAT is defined to be exactly same as an
        /// IMA ADPCMWAVEFORMAT.
        /// </remarks>
        public const ushort WAVE_FORMAT_SIERRA_ADPCM = 19;
        /// <summary>
        /// for Sonarc Audio Codec (Speech)
        /// </summary>
        public const ushort WAVE_FORMAT_SONARC = 33;
        /// <summary>
        /// 
        /// MediaSpace Audio Format
        /// PC Audio Expert ADPCM Version 1.3 (Antex Electronics Corporation) defines ADPCMWAVEFORMAT tagged 18,
        /// it's correct but MediaSpace and Aurora define with using cbSize field (differ from ADPCMWAVEFORMAT by 2 bytes)
        /// </summary>
        public const ushort WAVE_FORMAT_MEDIASPACE_ADPCM = 18;
        /// <summary>
        /// for Yamaha Adaptive PCM Audioformat.
        /// </summary>
        public const ushort WAVE_FORMAT_YAMAHA_ADPCM = 32;

        // Our wave data chunk that holds wave action
        Riff riff = null;
        Fmt fmt = null;
        Data data = null;
        Fact fact = null;


        #region logging

        private static readonly ILog Logger = LogManager.GetLogger("Communication");

        #endregion


        #region helper funtions

        /// <summary>
        /// Returns the next four bytes as an ASCII chunk ID and restores the stream position, so
        /// the caller can test for an optional chunk before committing to read it. Requires a
        /// seekable stream. Near the end of the stream fewer than four bytes come back, and the
        /// string is then shorter and matches no ID.
        /// </summary>
        private string PeekID(Stream inStream)
        {
            long pos = inStream.Position;
            // The reader is deliberately not disposed, because disposing a BinaryReader closes the
            // underlying stream that the caller still needs.
            BinaryReader binReader = new BinaryReader(inStream);
            Byte[] buffer = new Byte[4];
            buffer = binReader.ReadBytes(4);
            string idString = new System.Text.ASCIIEncoding().GetString(buffer);
            // Seeking back means a peek never consumes input, so several peeks in a row all see
            // the same chunk header.
            inStream.Seek(pos, SeekOrigin.Begin);
            return idString;
        }

        /// <summary>
        /// Reads up to size bytes of chunk body. On a seekable stream the count is capped at the
        /// bytes left, so a header that claims more than the file holds gives a short array instead
        /// of an oversized allocation. For example, a size of 1000 with 600 bytes remaining returns
        /// 600 bytes.
        /// </summary>
        private static byte[] ReadChunkData(BinaryReader reader, uint size)
        {
            Stream s = reader.BaseStream;
            if (s.CanSeek)
            {
                // Math.Max guards against a position past the end, which would otherwise make the
                // remaining count negative.
                long remaining = Math.Max(0L, s.Length - s.Position);
                // The cast to int is safe here because the value never exceeds the stream length
                // that a byte array could hold.
                return reader.ReadBytes((int)Math.Min(size, remaining));
            }
            // For a non-seekable stream the length is unknown, so the body is copied in 80 KB
            // blocks until size bytes have been read or the stream ends. A truncated chunk
            // therefore yields fewer bytes, never an exception.
            using (MemoryStream ms = new MemoryStream())
            {
                byte[] block = new byte[81920];
                // The count is held in a long so that a uint size above int.MaxValue does not
                // overflow while it is being decremented.
                long left = size;
                int n;
                while (left > 0 && (n = reader.Read(block, 0, (int)Math.Min(block.Length, left))) > 0)
                {
                    ms.Write(block, 0, n);
                    left -= n;
                }
                return ms.ToArray();
            }
        }

        #endregion



        #region c'tors

        /// <summary>
        /// c'tor.
        /// </summary>
        /// <param name="inFilepath">Path of the wave file to read</param>
        /// <remarks>wave file name e.g.: C:\Waves\Sample.Wav</remarks>
        public WaveFile(string inFilepath)
        {
            // Opens and parses the whole file at construction time. Any failure is logged and then
            // rethrown, so a constructed instance always has a Fmt chunk.
            Stream s = null;

            try
            {
                FileInfo fi = new FileInfo(inFilepath);
                s = fi.OpenRead();
                // Read leaves the stream open, so it is closed here on success and in the catch
                // block on failure.
                Read(s);
                s.Close();
                // ReadFmt returns null when the bytes after the RIFF header are not "fmt ", and
                // such a file is rejected as unsupported.
                if (this.FmtClass == null)
                {
                    throw new Exception("File not supported!");
                }
            }
            catch (Exception ex)
            {
                if (s != null)
                {
                    s.Close();
                }
                Logger.Error("PreAudioClientCtrl :: DLPlaylist : WaveFile()", ex);
                throw;
            }


        }
        /// <summary>
        /// c'tor.
        /// </summary>
        /// <param name="inStream">stream an opened data file</param>
        public WaveFile(Stream inStream)
        {
            // The caller keeps ownership of the stream, which is read from its current position
            // and left open. Unlike the path constructor, a missing Fmt chunk is not rejected
            // here, so FmtClass may be null.
            this.Read(inStream);
        }

        /// <summary>
        /// c'tor.
        /// </summary>
        /// <param name="sampleData">PCM blocks of samples</param>
        /// <param name="numChannels">Count of channels. 1 - mono 2 - stereo.</param>
        /// <param name="sampleRate">Count of samples in one second.</param>
        /// <param name="bitsPerSample">Length of one sample in bits.</param>
        public WaveFile(byte[] sampleData, ushort numChannels, uint sampleRate, ushort bitsPerSample)
        {
            // Builds an uncompressed PCM wave in memory. The data array is stored as given, not
            // copied, so later changes to sampleData show up in this object.
            fmt = new WaveFile.Fmt(numChannels, sampleRate, bitsPerSample);
            data = new Data(sampleData);
            // RiffSize counts everything after the 8-byte RIFF ID and size: "WAVE" (4), the fmt
            // header (8), the data header (8) and the two bodies. 4 + 8 + 8 = 20, so for 1000
            // sample bytes the size is 20 + 16 + 1000 = 1036.
            riff = new WaveFile.Riff((uint)(20 + fmt.FmtSize + data.DataSize));
        }

        /// <summary>
        /// c'tor.
        /// </summary>
        /// <param name="riff">Riff Header Chunk.</param>
        /// <param name="fmt">Format Chunk.</param>
        /// <param name="data">Data Chunk.</param>
        public WaveFile(Riff riff, Fmt fmt, Data data)
        {
            // The parts are stored without any check that RiffSize matches the fmt and data sizes.
            this.riff = riff;
            this.fmt = fmt;
            this.data = data;
        }

        #endregion


        #region public helpers

        /// <summary>
        /// Read Riff, Fmt and Data from file
        /// </summary>
        /// <param name="inStream">Source file diskriptor</param>
        public void Read(Stream inStream)
        {
            // Chunks are expected in a fixed order: RIFF, an optional bext, fmt, then optional
            // minf, elm1, LIST, fact and FLLR, each at most once and only in that order, and
            // finally data. Any other chunk sitting in front of data is read as if it were the
            // data chunk.
            this.riff = WaveFile.Riff.ReadRiff(inStream);

			// Peeking requires a seekable stream.
			if (this.PeekID(inStream) == "bext")
			{
				Bext.EatData(inStream);
			}

            this.fmt = WaveFile.Fmt.ReadFmt(inStream);

            if (this.PeekID(inStream) == "minf" /* MaryTTS chunk */ )
            {
                WaveFile.Minf.EatData(inStream);
            }

            if (this.PeekID(inStream) == "elm1" /* MaryTTS chunk */ )
            {
                WaveFile.Elm1.EatData(inStream);
            }

            if(this.PeekID(inStream) == "LIST")
            {
                WaveFile.LIST.EatData(inStream);
            }

            // A fact chunk is only taken after a valid fmt chunk. Otherwise fact is reset to null
            // so that no stale value survives from an earlier Read.
            if (this.fmt != null && this.PeekID(inStream) == "fact")
            {
                this.fact = WaveFile.Fact.ReadFact( inStream );
            }
            else
            {
                this.fact = null;
            }

            if( this.PeekID( inStream ) == "FLLR" )
            {
                WaveFile.FLLR.EatData( inStream );
            }
            
            // ReadData logs and returns null on failure, so DataClass can be null after Read
            // without any exception being raised.
            this.data = Data.ReadData(inStream);
        }

        /// <summary>
        /// Write Riff, Fmt and Data to file
        /// </summary>
        /// <param name="outStream">Destination file diskriptor</param>
        public void Write(Stream outStream)
        {
            // Writes the chunks in RIFF, fmt, fact, data order. RiffSize is written as stored and
            // is not recomputed from the chunk sizes. A null riff, fmt or data causes a
            // NullReferenceException.
            this.riff.WriteRiff(outStream);
            this.fmt.WriteFmt(outStream);
            if (this.fact != null)
            {
                this.fact.WriteFact(outStream);
            }
            this.data.WriteData(outStream);
        }

        /// <summary>
        /// Copies the remaining stream bytes both to a temporary file and, as characters, to a text
        /// file, and then restores the stream position. The stream must be readable and seekable.
        /// </summary>
        private void WriteDebugStream(Stream readStream)
        {
            Stream tempFile = new FileStream(Path.GetTempFileName(), FileMode.Create);
            TextWriter textFile = new StreamWriter(@"C:\Temp\Stream.txt");
            long pos = readStream.Position;

            int bufSize = 256;
            byte[] bytes = new byte[bufSize];
            int  bytesRead = readStream.Read(bytes, 0, bufSize);
            while (bytesRead > 0)
            {
                for (int i = 0; i < bytesRead; i++)
                {
                    char c = Convert.ToChar(bytes[i]);
                    textFile.Write(c);
                }
                textFile.Flush();
                tempFile.Write(bytes, 0, bytesRead);
                bytesRead = readStream.Read(bytes, 0, bufSize);
            }
            tempFile.Close();
            textFile.Close();

            readStream.Position = pos;
        }


        /// <summary>
        /// Close created streams
        /// </summary>
        public void Close()
        {
        }
        
        /// <summary>
        /// The duration of the Wave in mili - seconds
        /// </summary>
        public double WaveDurationMilliSeconds
        {
            get
            {
                // SampleRate (e.g. 44.100 Hz) * NoChannels (2) * BitsPerSample (16) / 8 = 176.400
                // DataSize / 176.400 = Duration in seconds * 1000 into miliseconds
                double duration;
                // PCM and A-law durations are computed from DataSize. For 44100 Hz, 16 bit and 2
                // channels the rate is 44100 * 2 * 2 = 176400 bytes/s, so 352800 bytes gives 2000
                // ms.
                if (this.FmtClass.AudioFormat == WAVE_FORMAT_PCM)
                {
                    // BitsPerSample / 8 is integer division, so a width below 8 bits makes the
                    // divisor zero, which yields infinity (or NaN for empty data) rather than an
                    // exception. Widths that are not multiples of 8 are rounded down.
                    duration = ((double)DataClass.DataSize / (this.FmtClass.SamplesPerSec * (this.FmtClass.BitsPerSample / 8) * this.FmtClass.Channels) * 1000);
                }
                else if (this.FmtClass.AudioFormat == WAVE_FORMAT_ALAW)
                {
                    duration = ((double)DataClass.DataSize / (this.FmtClass.SamplesPerSec * (this.FmtClass.BitsPerSample / 8) * this.FmtClass.Channels) * 1000);
                }
                else if( this.FactClass == null)
                {
                    duration = 0;
                }
                else
                {
                    // NumSamples counts samples per channel, so dividing by the sample rate in
                    // floating point gives the duration in seconds before the multiplication by 1000.
                    duration = ((double)this.FactClass.NumSamples / this.FmtClass.SamplesPerSec * 1000);
                }

                return duration;
            }
        }

        #endregion



        #region fields that modell the file

        /// <summary>
        /// Contains RiffClass data
        /// </summary>
        public Riff RiffClass
        {
            get
            {
                return riff;
            }
            set
            {
                riff = value;
            }
        }
        /// <summary>
        /// Contains FmtClass data
        /// </summary>
        public Fmt FmtClass
        {
            get
            {
                return fmt;
            }
            set
            {
                fmt = value;
            }
        }
        /// <summary>
        /// contains the fact class data
        /// </summary>
        public Fact FactClass
        {
            get
            {
                return fact;
            }
            set
            {
                fact = value;
            }
        }
        /// <summary>
        /// Contains DataClass data
        /// </summary>
        public Data DataClass
        {
            get
            {
                return data;
            }
            set
            {
                data = value;
            }
        }

        #endregion




        #region classes that model WaveFile structure

        /// <summary>
        /// Riff header. Contains 'RIFF' marker and file size.
        /// </summary>
        public class Riff
        {
            /// <summary>
            /// Marker, containing 'RIFF' - ID
            /// </summary>
            byte[] riffId;
            /// <summary>
            /// total RIFF-Size, is also equal to the filesize of the file minus 8 byte.
            /// </summary>
            UInt32 riffSize;
            /// <summary>
            /// Holds the RIFF form type, "WAVE" for wave files.
            /// </summary>
            byte[] riffFormat;

            /// <summary>
            /// Creation of Riff
            /// </summary>
            public Riff()
            {
                // The size is left at 0 here and must be set before writing.
                riffId = (new byte[] { (byte)'R', (byte)'I', (byte)'F', (byte)'F' });
                riffFormat = new byte[] { (byte)'W', (byte)'A', (byte)'V', (byte)'E' };
            }

            /// <summary>
            /// Creation of Riff
            /// </summary>
            public Riff( uint riffSize )
            {
                riffId = (new byte[] { (byte)'R', (byte)'I', (byte)'F', (byte)'F' });
                this.riffSize = riffSize; 
                riffFormat = new byte[] { (byte)'W', (byte)'A', (byte)'V', (byte)'E' };
            }

            /// <summary>
            /// Creation of Riff using other Riff parameters
            /// </summary>
            /// <param name="riff">Riff to copy</param>
            public Riff(Riff riff)
            {
                // The property setters clone the arrays, so the copy shares no ID or format
                // buffers with the source.
                RiffId = riff.RiffId;
                RiffSize = riff.RiffSize;
                RiffFormat = riff.RiffFormat;
            }

            /// <summary>
            /// Read Riff from file
            /// </summary>
            /// <param name="inStream">Source file diskriptor</param>
            /// <returns>Riff class with readed data</returns>
            public static WaveFile.Riff ReadRiff(Stream inStream)
            {
                // The ID and form type are not validated. Callers such as AudioFile compare
                // RiffFormat with "WAVE" themselves. A truncated stream throws
                // EndOfStreamException from ReadUInt32.
                WaveFile.Riff riff = new WaveFile.Riff();
                BinaryReader binReader = new BinaryReader(inStream);
                riff.RiffId = binReader.ReadBytes(4);
                riff.RiffSize = binReader.ReadUInt32();
                riff.RiffFormat = binReader.ReadBytes(4);
                return riff;
            }

            /// <summary>
            /// Write Riff to file
            /// </summary>
            /// <param name="outStream">Destination file diskriptor</param>
            public void WriteRiff(Stream outStream)
            {
                BinaryWriter binWriter = new BinaryWriter(outStream);
                binWriter.Write(RiffId);
                binWriter.Write(riffSize);
                binWriter.Write(RiffFormat);
            }


            /// <summary>
            /// ID, containing 'RIFF'
            /// </summary>
            public byte[] RiffId
            {
                get
                {
                    return this.riffId;
                }
                set
                {
                    // The array is cloned, so later changes to the caller's array do not affect
                    // this chunk.
                    this.riffId = (value != null) ? ((byte[])value.Clone()) : null;
                }
            }

            /// <summary>
            /// Total RIFF-Size, is also equal to the filesize of the file minus 8 byte.
            /// </summary>
            public uint RiffSize
            {
                get
                {
                    return riffSize;
                }
                set
                {
                    riffSize = value;
                }
            }

            /// <summary>
            /// Contains 'WAVE' string
            /// </summary>
            public byte[] RiffFormat
            {
                get
                {
                    return this.riffFormat;
                }
                set
                {
                    this.riffFormat = (value != null) ? ((byte[])value.Clone()) : null;
                }
            }
        }

        /// <summary>
        /// Format Chunk. Contains main circuit properties.
        /// </summary>
        public class Fmt
        {
            byte[] fmtId;
            UInt32 fmtSize;
            UInt16 audioFormat;
            UInt16 channels;
            UInt32 samplesPerSec;
            UInt32 byteRate;
            UInt16 blockAlign;
            UInt16 bitsPerSample;
            /// <summary>
            /// This array is shared by every Fmt created with the default constructors. Only the
            /// FmtId setter clones, so the shared array must not be modified.
            /// </summary>
            private static readonly byte[] defaultFmtId = { (byte)'f', (byte)'m', (byte)'t', (byte)' ' };

            UInt16 extraParamSize;
            byte[] extraParams;


            /// <summary>
            /// Creation of empty Fmt chunk.
            /// </summary>
            public Fmt()
            {
                this.fmtId = defaultFmtId;
            }

            /// <summary>
            /// Creation of Fmt chunk using main file properties.
            /// </summary>
            /// <param name="numChannels">Count of channels</param>
            /// <param name="sampleRate">Samples per second</param>
            /// <param name="bitsPerSample">Bits per one sample</param>
            public Fmt(ushort numChannels, uint sampleRate, ushort bitsPerSample)
            {
                fmtId = defaultFmtId;
                // A size of 16 means a plain PCM fmt body with no extra parameters.
                FmtSize = 16;
                AudioFormat = WAVE_FORMAT_PCM;
                Channels = numChannels;
                SamplesPerSec = sampleRate;
                BitsPerSample = bitsPerSample;
                // ByteRate = rate * channels * bytes per sample. For 16000 Hz, mono and 16 bit:
                // 16000 * 1 * 16 / 8 = 32000.
                ByteRate = (uint)(SamplesPerSec * Channels * BitsPerSample / 8);
                // Convert.ToUInt16 throws OverflowException if channels * bits / 8 exceeds 65535.
                BlockAlign = Convert.ToUInt16(Channels * BitsPerSample / 8);
            }

            /// <summary>
            /// Fmt chunk using another Fmt chunk parameters
            /// </summary>
            /// <param name="fmt">Fmt chunk to copy</param>
            public Fmt(Fmt fmt)
            {
                FmtId = fmt.FmtId;
                FmtSize = fmt.FmtSize;
                AudioFormat = fmt.AudioFormat;
                Channels = fmt.Channels;
                SamplesPerSec = fmt.SamplesPerSec;
                ByteRate = fmt.ByteRate;
                BlockAlign = fmt.BlockAlign;
                BitsPerSample = fmt.BitsPerSample;
                ExtraParamSize = fmt.ExtraParamSize;
                ExtraParams = fmt.ExtraParams;
            }

            /// <summary>
            /// Read Fmt chunk from file
            /// </summary>
            /// <param name="inStream">Source file diskriptor</param>
            /// <returns>Fmt class with readed data</returns>
            public static Fmt ReadFmt(Stream inStream)
            {
                Fmt fmt = new Fmt();
                BinaryReader binReader = new BinaryReader(inStream);
                fmt.FmtId = binReader.ReadBytes(4);

                string chunkId = new System.Text.ASCIIEncoding().GetString(fmt.FmtId);
                if (chunkId == "fmt ")
                {
                    fmt.FmtSize = binReader.ReadUInt32();
                    fmt.AudioFormat = binReader.ReadUInt16();
                    fmt.Channels = binReader.ReadUInt16();
                    fmt.SamplesPerSec = binReader.ReadUInt32();
                    fmt.ByteRate = binReader.ReadUInt32();
                    fmt.BlockAlign = binReader.ReadUInt16();
                    fmt.BitsPerSample = binReader.ReadUInt16();
                    // Any fmt body beyond the 16 standard bytes is kept as raw extra parameters,
                    // so a chunk with a size of 18 keeps 2 bytes. The cast truncates if FmtSize is
                    // below 16 or far too large, and a size below 16 wraps around and leaves the
                    // reader misaligned.
                    fmt.ExtraParamSize = (ushort)(fmt.FmtSize - 16);
                    if (fmt.ExtraParamSize > 0)
                    {
                        if (fmt.ExtraParamSize > 0)
                        {
                            fmt.ExtraParams = binReader.ReadBytes(fmt.ExtraParamSize);
                        }
                    }
                }
                else
                {
                    fmt = null;
                }
                return fmt;
            }

            /// <summary>
            /// Write Fmt chunk to file
            /// </summary>
            /// <param name="outStream">Destination file diskriptor</param>
            public void WriteFmt(Stream outStream)
            {
                BinaryWriter binWriter = new BinaryWriter(outStream);
                binWriter.Write(FmtId);
                binWriter.Write(fmtSize);
                binWriter.Write(audioFormat);
                binWriter.Write(channels);
                binWriter.Write(samplesPerSec);
                binWriter.Write(byteRate);
                binWriter.Write(blockAlign);
                binWriter.Write(bitsPerSample);
                // Extra bytes are written only if they exist. FmtSize is not adjusted, so it has
                // to agree with the length of extraParams for the written file to parse.
                if (audioFormat != WAVE_FORMAT_PCM || ExtraParamSize > 0)
                {
                    if (extraParams != null)
                    {
                        binWriter.Write(extraParams);
                    }
                }
            }


            /// <summary>
            /// Fmt chunk header
            /// </summary>
            public byte[] FmtId
            {
                get
                {
                    return fmtId;
                }
                set
                {
                    fmtId = (value != null) ? ((byte[])value.Clone()) : null;
                }
            }

            /// <summary>
            /// The length of the Format data, excluding the ID and the length. For Microsoft PCM, this is 16
            /// </summary>
            public uint FmtSize
            {
                get
                {
                    return fmtSize;
                }
                set
                {
                    fmtSize = value;
                }
            }
            /// <summary>
            /// The format category. WAVE_FORMAT_PCM=0x0001
            /// </summary>
            public ushort AudioFormat
            {
                get
                {
                    return audioFormat;
                }
                set
                {
                    audioFormat = value;
                }
            }
            /// <summary>
            /// Number of channels. 1 - mono; 2 - stereo.
            /// </summary>
            public ushort Channels
            {
                get
                {
                    return channels;
                }
                set
                {
                    channels = value;
                }
            }
            /// <summary>
            /// Sample rate
            /// </summary>
            public uint SamplesPerSec
            {
                get
                {
                    return samplesPerSec;
                }
                set
                {
                    samplesPerSec = value;
                }
            }
            /// <summary>
            /// For buffer estimation, e.g.: SampleRate * NoBlockAlign
            /// </summary>
            public uint ByteRate
            {
                get
                {
                    return byteRate;
                }
                set
                {
                    byteRate = value;
                }
            }
            /// <summary>
            /// Data block size, e.g. 4 (16 Bit * 2 Ch / 8)
            /// </summary>
            public ushort BlockAlign
            {
                get
                {
                    return blockAlign;
                }
                set
                {
                    blockAlign = value;
                }
            }
            /// <summary>
            /// The number of bits per sample
            /// </summary>
            public ushort BitsPerSample
            {
                get
                {
                    return bitsPerSample;
                }
                set
                {
                    bitsPerSample = value;
                }
            }
            /// <summary>
            /// The number of bytes of extra parameters
            /// </summary>
            public ushort ExtraParamSize
            {
                get
                {
                    return extraParamSize;
                }
                set
                {
                    extraParamSize = value;
                }
            }
            /// <summary>
            /// Extra Parameters
            /// </summary>
            public byte[] ExtraParams
            {
                get
                {
                    return extraParams;
                }
                set
                {
                    extraParams = (value != null) ? ((byte[])value.Clone()) : null;
                }
            }
        }

        /// <summary>
        /// Optional <see cref="Fact"/> Chunk. Additional information about file for some compressed audio formats. Optional.
        /// </summary>
        public class Fact
        {
            // + optionale Infoblöcke in Extra Parameter (Extra Parameter for ADPCM, according Microsoft):
            //
            // Extra Parameter for ADPCM:
            // Offset in File     Length in Bytes
            // 20                         2                   extra data length (following)(0x0032)
            // 22                         2                   samples per block (0x013c)
            // 24                         2                   #coefs (0x07)
            // 26                         2                   F1 (0x0100)
            // 28                         2                   F2 (0x0000)
            // 30                         2                   F3 (0x0200)
            // 32                         2                   F4 (0x0000)
            // 34                         2                   F5 (0x0300)
            // 36                         2                   F6 (0xffc0)
            // 38                         2                   F7 (0x0100)
            // 40                         2                   Delta (0x0010)
            // 42                         2                   Factor (0x0000)  
            // 44                         4                   wDataLength
            // 48                         2                   wChunkLength
            // 50                         2                   wValidBits
            // 52                         4                   dwChannelMask
            // 56                         0x?                 ??? (Blöcke mit 4, 0, 2, 1, 0 Bytes, 0xffc6, 0x00ec, 0xffbb, 0x015d hoch...)
            //
            byte[]    factId;
            UInt32    factSize;
            /// <summary>
            /// Stored as a signed int, so counts above int.MaxValue read back as negative numbers.
            /// </summary>
            int       numSamples;

            /// <summary>
            /// Fact chunk header
            /// </summary>
            public byte[] FactId
            {
                get
                {
                    return factId;
                }
                set
                {
                    // Unlike the other ID setters this one does not clone, so the array is shared
                    // with the caller.
                    factId = value;
                }
            }
            /// <summary>
            /// Size of the fact chunk data
            /// </summary>
            public uint FactSize
            {
                get
                {
                    return factSize;
                }
                set
                {
                    factSize = value;
                }
            }
            /// <summary>
            /// Number of samples
            /// </summary>
            public int NumSamples
            {
                get
                {
                    return numSamples;
                }
                set
                {
                    numSamples = value;
                }
            }

            /// <summary>
            /// Read Fact chunk from file
            /// </summary>
            /// <param name="inStream">Source file diskriptor</param>
            /// <returns>Fact class with readed data</returns>
            public static Fact ReadFact( Stream inStream )
            {
                Fact fact = new Fact();
                BinaryReader binReader = new BinaryReader( inStream );
                fact.FactId     = binReader.ReadBytes( 4 );
                fact.FactSize   = binReader.ReadUInt32( );
                // Only the 4-byte sample count is read. A fact chunk whose FactSize is larger than
                // 4 leaves the remaining bytes unread, and these then sit in front of the data
                // chunk.
                fact.NumSamples = binReader.ReadInt32( );

                return fact;
            } 

            /// <summary>
            /// Write Fact chunk to file
            /// </summary>
            /// <param name="outStream">Destination file diskriptor</param>
            public void WriteFact( Stream outStream )
            {
                BinaryWriter binWriter = new BinaryWriter( outStream );
                binWriter.Write( FactId );
                binWriter.Write( FactSize );
                binWriter.Write( NumSamples );
            }

            /// <summary>
            /// Creation of empty Fact chunk.
            /// </summary>
            public Fact()
            {
                factId = Fact.dafaultFactId;
            }

            /// <summary>
            /// The default fact ID array is shared and never cloned, so it must not be modified.
            /// </summary>
            public static readonly byte[] dafaultFactId = { (byte)'f', (byte)'a', (byte)'c', (byte)'t' };
        }

        /// <summary>
        /// Audio Data. Contains raw PCM audio samples/
        /// </summary>
        public class Data
        {
            byte[] dataId;
            UInt32 dataSize;
            byte[] data;


            /// <summary>
            /// Creation of empty <see cref="Data"/> chunk.
            /// </summary>
            public Data()
            {
                dataId = new byte[] { (byte)'d', (byte)'a', (byte)'t', (byte)'a' };
            }

            /// <summary>
            /// Creation of <see cref="Data"/> chunk with PCM block.
            /// </summary>
            /// <param name="sampleData">PCM audio samples stream</param>
            public Data(byte[] sampleData)
            {
                dataId = new byte[] { (byte)'d', (byte)'a', (byte)'t', (byte)'a' };
                // A null array gives a size of 0, but WriteData will then fail because it writes
                // the null array.
                dataSize = (uint)((sampleData != null) ? Convert.ToUInt32(sampleData.Length) : 0);
                data = sampleData;
            }

            /// <summary>
            /// Data chunk using another Data chunk parameters
            /// </summary>
            /// <param name="data">Data chunk to copy</param>
            public Data(Data data)
            {
                dataId = data.DataId;
                DataSize = data.DataSize;
                ByteData = data.ByteData;
            }


            /// <summary>
            /// Read Data chunk from file
            /// </summary>
            /// <param name="inStream">Source file diskriptor</param>
            /// <returns>Data class with readed data</returns>
            public static Data ReadData(Stream inStream)
            {
                // Any failure is logged and turned into a null return, so callers must check
                // DataClass for null.
                try
                {
                    Data data = new Data();
                    BinaryReader binReader = new BinaryReader(inStream);
                    data.DataId = binReader.ReadBytes(4);
                    data.DataSize = binReader.ReadUInt32();
                    // A chunk claiming more bytes than remain yields a shorter ByteData while
                    // DataSize still holds the claimed value.
                    data.ByteData = ReadChunkData(binReader, data.DataSize);
                    return data;
                }
                catch (Exception ex)
                {
                    Logger.Error("Exception in method \"ReadData\": ", ex);
                }

                return null;
            }

            /// <summary>
            /// Write Data chunk to file
            /// </summary>
            /// <param name="outStream">Destination file diskriptor</param>
            public void WriteData(Stream outStream)
            {
                BinaryWriter binWriter = new BinaryWriter(outStream);
                binWriter.Write(dataId);
                binWriter.Write(dataSize);
                // Writes dataSize as stored, even if it differs from the length of the array.
                binWriter.Write(data);
            }



            /// <summary>
            /// Audio data chunk header
            /// </summary>
            public byte[] DataId
            {
                get
                {
                    return this.dataId;
                }
                set
                {
                    this.dataId = (value != null) ? ((byte[])value.Clone()) : null;
                }
            }

            /// <summary>
            /// Audio data chunk size
            /// </summary>
            public uint DataSize
            {
                get
                {
                    return dataSize;
                }
                set
                {
                    dataSize = value;
                }
            }


            /// <summary>
            /// PCM data
            /// </summary>
            public byte[] ByteData
            {
                get
                {
                    return data;
                }
                set
                {
                    data = value;
                }
            }

            public string GetIdString()
            {
                if (DataId != null)
                {
                    return new System.Text.ASCIIEncoding().GetString(DataId);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// FLLR-Chunk.
        /// </summary>
        public class FLLR
        {
            /// <summary>
            /// Skips a FLLR chunk by reading its 8-byte header and its body, and discards the
            /// bytes.
            /// </summary>
            public static void EatData(Stream inStream)
            {
                BinaryReader binaryReader = new BinaryReader(inStream);
                byte[] signature = binaryReader.ReadBytes(4);
                UInt32 size = binaryReader.ReadUInt32();
                byte[] data = ReadChunkData(binaryReader, size);
            }
        }

        /// <summary>
        /// LIST-Chunk
        /// </summary>
        public class LIST
        {
            public static void EatData(Stream inStream)
            {
                BinaryReader binaryReader = new BinaryReader(inStream);
                byte[] signature = binaryReader.ReadBytes(4);
                UInt32 size = binaryReader.ReadUInt32();
                byte[] data = ReadChunkData(binaryReader, size);
            }
        }

        /// <summary>
        /// Optional BEXT (Broadcast Wave Extension) Chunk, only used for professional audio files
        /// </summary>
        public class Bext
        {
            /// <summary>
            /// Skips exactly 610 bytes and does not read the chunk's own size field. A bext chunk
            /// of any other total length leaves the stream misaligned, so the following fmt read
            /// fails.
            /// </summary>
            public static void EatData(Stream inStream)
            {
                BinaryReader binaryReader = new BinaryReader(inStream);
                byte[] data = binaryReader.ReadBytes(610);
            }

        }

        /// <summary>
        /// The custom minf (MaryTTS) chunk.
        /// </summary>
        public class Minf
        {
            public static void EatData(Stream inStream)
            {
                BinaryReader binaryReader = new BinaryReader(inStream);
                byte[] signature = binaryReader.ReadBytes(4);
                UInt32 size = binaryReader.ReadUInt32();
                byte[] data = ReadChunkData(binaryReader, size);
            }
        }

        /// <summary>
        /// The custom elm1 (MaryTTS) chunk.
        /// </summary>
        public class Elm1
        {
            public static void EatData(Stream inStream)
            {
                BinaryReader binaryReader = new BinaryReader(inStream);
                byte[] signature = binaryReader.ReadBytes(4);
                UInt32 size = binaryReader.ReadUInt32();
                byte[] data = ReadChunkData(binaryReader, size);
            }
        }


        #endregion

    }
}
