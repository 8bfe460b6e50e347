/*
 * Computes the reflected CRC-32 with polynomial 0xEDB88320, initial value 0xFFFFFFFF and a final
 * inversion. It accepts a stream, a file, several files read back to back, or a string's UTF-16
 * bytes. The constructor fills a 256-entry lookup table, and every overload funnels into the
 * stream version, which applies the table one byte at a time.
 */
using System;
using System.Text;

namespace Lanbevel.Communication.PreAudioClient.Tools
{
    public class CRC32
    {
        /// <summary>
        /// 32-bit values kept in long so the shifts and XORs never involve a sign bit.
        /// </summary>
        long[] pTable = new long[256];
        long Poly = 0xedb88320;

        public CRC32()
        {
            // 创建数据表       
            long crc = 0;
            
            // Each entry is byte value i run through eight shift-and-XOR steps; entry 0 stays 0
            // because no low bit is ever set.
            for (int i = 0; i < 256; i++)
            {
                crc = i;
                for (int j = 8; j > 0; j--)
                {
                    if ((crc & 1) == 1)
                    {
                        crc = ((crc >> 1) ^ Poly);
                    }
                    else
                    {
                        crc >>= 1;
                    }
                }

                pTable[i] = crc;
            }
        }
        /// <summary>    
        /// 计算文件流的CRC32值     
        /// </summary>      
        public UInt32 GetCRC32(System.IO.Stream stream)
        {
            long size, crc32;
            int bSize = 1024 * 4;

            // Reads stream.Length bytes from the current position, so callers rewind first; an
            // empty stream skips the loop and yields ~0xFFFFFFFF = 0.
            size = stream.Length;
            crc32 = 0xffffffff;

            while (size > 0)
            {
                if (size < bSize)
                {
                    bSize = (int)size;
                }

                byte[] buffer = new byte[bSize];
                stream.Read(buffer, 0, bSize);

                for (int i = 0; i < bSize; i++)
                {
                    unchecked
                    {
                        // Precedence makes this ((crc >> 8) & 0xFFFFFF) XOR table[byte XOR (crc &
                        // 0xFF)], one table-driven byte step.
                        crc32 = (((crc32 & 0xffffff00)) / 0x100) & 0xffffff ^ pTable[buffer[i] ^ crc32 & 0xff];
                    }
                }

                size = size - bSize;
            }

            // 求反    
            crc32 = ~crc32;

            // The cast keeps the low 32 bits of the inverted long.
            return (UInt32)crc32;
        }
        /// <summary>    
        /// 计算指定文件的CRC32值     
        /// </summary>     
        public UInt32 GetCRC32(string FileName)
        {
            System.IO.FileStream stream = new System.IO.FileStream(FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
            UInt32 crc32 = GetCRC32(stream);

            stream.Close();

            return crc32;
        }
        /// <summary>    
        /// 计算多个文件的CRC32值     
        /// </summary>    
        public UInt32 GetCRC32(string[] files)
        {
            // Missing files are skipped, so the result is the CRC of the existing files
            // concatenated in list order; an empty list gives 0.
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            System.IO.FileStream fileStream;
            byte[] buffer = new byte[1024];

            foreach (string file in files)
            {
                if (System.IO.File.Exists(file))
                {
                    fileStream = new System.IO.FileStream(file, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
                    // Pre-extends the memory stream; the writes that follow fill that space from
                    // the current position.
                    stream.SetLength(stream.Length + fileStream.Length);

                    int readLen = 0;

                    while ((readLen = fileStream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        stream.Write(buffer, 0, readLen);
                    }
                    fileStream.Close();
                }
            }

            stream.Seek(0, System.IO.SeekOrigin.Begin);
            UInt32 crc32 = GetCRC32(stream);
            stream.Close();

            return crc32;
        }
        /// <summary>    
        /// 计算指定字符串的CRC32值     
        /// </summary>     
        public UInt32 GetCRC32FromString(string dataString)
        {
            System.IO.MemoryStream stream = new System.IO.MemoryStream();

            // Encoding.Unicode gives UTF-16LE, two bytes per character, so the result differs from
            // a CRC over ASCII or UTF-8 text.
            byte[] buf = Encoding.Unicode.GetBytes(dataString);
            stream.Write(buf, 0, buf.Length);
            stream.Position = 0;

            UInt32 crc32 = GetCRC32(stream);
            stream.Close();

            return crc32;
        }
    }
}
