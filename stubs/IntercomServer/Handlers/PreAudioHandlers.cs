// Stand-in for the pre-audio cards of the intercom server and their requests (019 DownloadMsgs, the
// pre-audio block of DownloadMsgs.xml), sent by the pre-audio client (022) through the firmware download
// add-in (059 ISFirmwareDLMsgs, audio block download) and 059 ISAudioDataUpload (upload, erase).
// A card holds up to five blocks of flash memory (1.5 MByte each, erased = FF). A block is laid out as
// the client's download file writes it: at 000000 the block checksum (the playlist's CRC), at 000004
// the end address (3 bytes), at 0000D8 the validation code, at 000100 the file headers (32-byte
// entries: start sector, length in sectors, id, client, text; FFFF ends the list), the audio data
// behind them. E2 erases a block (10), tells the next address to be written (11), writes data lines
// (12), finishes a block (13: the card checks that every byte up to the end address was written and
// writes its validation code, a CRC-32 of the data from 000100 to the end address) and reads data
// (20); E3 reads 4 bytes of a block; E4 programs a block from the download the server holds (the chain
// download, DownloadChainHandlers.cs); E5 gives the block 0 checksum of the card in each slot. The cards
// are those of the server's slots (Cards) with pre-audio blocks; their memory is kept here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace IntercomServerStandIn
{
    public class PreAudioCard
    {
        public const int BlockSize = 0x180000;
        public const int ValidationCodeAddress = 0xD8;
        public const int HeaderAddress = 0x100;

        private readonly byte[][] blocks;

        public PreAudioCard(int blockCount)
        {
            blocks = new byte[blockCount][];
        }

        public int BlockCount
        {
            get { return blocks.Length; }
        }

        /// <summary>The block a download writes into and the next address it writes (E2 11).</summary>
        public byte CurrentBlock { get; set; }
        public int NextAddress { get; set; }

        /// <summary>The memory of a block (allocated erased on first use).</summary>
        public byte[] Block(int number)
        {
            if (blocks[number] == null)
            {
                blocks[number] = Enumerable.Repeat((byte)0xFF, BlockSize).ToArray();
            }
            return blocks[number];
        }

        public void Erase(int number)
        {
            blocks[number] = null;
            CurrentBlock = (byte)number;
            NextAddress = 0;
        }

        /// <summary>Writes data into a block; what is written moves the next address on.</summary>
        public void Write(int number, int address, byte[] data)
        {
            byte[] block = Block(number);
            Array.Copy(data, 0, block, address, Math.Min(data.Length, BlockSize - address));
            CurrentBlock = (byte)number;
            NextAddress = address + data.Length;
        }

        public byte[] Read(int number, int address, int count)
        {
            var data = new byte[Math.Max(0, Math.Min(count, BlockSize - address))];
            Array.Copy(Block(number), address, data, 0, data.Length);
            return data;
        }

        public static uint ReadDWord(byte[] block, int address)
        {
            return (uint)(block[address] << 24 | block[address + 1] << 16 | block[address + 2] << 8 | block[address + 3]);
        }

        /// <summary>
        /// Ends a block: when everything up to the end address (at 000004) was written, the card writes
        /// the validation code; otherwise the block stays not valid (FFFFFFFF).
        /// </summary>
        public bool Finish(int number)
        {
            byte[] block = Block(number);
            int end = block[4] << 16 | block[5] << 8 | block[6];
            if (end < HeaderAddress || end >= BlockSize || NextAddress <= end)
            {
                return false;
            }
            uint code = Crc32(block, HeaderAddress, end + 1 - HeaderAddress);
            for (int i = 0; i < 4; i++)
            {
                block[ValidationCodeAddress + i] = (byte)(code >> (24 - 8 * i));
            }
            return true;
        }

        private static uint Crc32(byte[] data, int offset, int count)
        {
            uint crc = 0xFFFFFFFF;
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return ~crc;
        }
    }

    public partial class IntercomServerDevice
    {
        /// <summary>The memory of the pre-audio cards by slot (the high nibble of the card address).</summary>
        public readonly Dictionary<byte, PreAudioCard> PreAudioCards = new Dictionary<byte, PreAudioCard>();

        /// <summary>The pre-audio card in the slot: a card with pre-audio blocks (its memory made on first use).</summary>
        private PreAudioCard PreAudioCardInSlot(int slot)
        {
            Card inSlot = CardInSlot(slot);
            PreAudioCard card;
            if (inSlot == null || inSlot.PreAudioBlocks == 0)
            {
                return null;
            }
            if (!PreAudioCards.TryGetValue((byte)slot, out card) || card.BlockCount != inSlot.PreAudioBlocks)
            {
                PreAudioCards[(byte)slot] = card = new PreAudioCard(inSlot.PreAudioBlocks);
            }
            return card;
        }

        private PreAudioCard PreAudioCardAt(Match m, string blockGroup = null)
        {
            PreAudioCard card = ForMe(m) ? PreAudioCardInSlot(Convert.ToByte(m.Groups["aa"].Value, 16) >> 4) : null;
            if (card == null)
            {
                return null;
            }
            if (blockGroup != null && Convert.ToInt32(m.Groups[blockGroup].Value, 16) >= card.BlockCount)
            {
                return null;
            }
            return card;
        }

        /// <summary>Erase (E2 10): block number; answer: address, 10, block number.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)E2(?<aa>..)10(?<bn>..)$")]
        private IEnumerable<string> PreAudioErase(Match m)
        {
            PreAudioCard card = PreAudioCardAt(m, "bn");
            if (card == null)
            {
                yield break;
            }
            card.Erase(Convert.ToInt32(m.Groups["bn"].Value, 16));
            yield return Answer(m, "E2", m.Groups["aa"].Value + "10" + m.Groups["bn"].Value);
        }

        /// <summary>Status (E2 11); answer: address, 11, block number, next address (3 bytes).</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)E2(?<aa>..)11$")]
        private IEnumerable<string> PreAudioStatus(Match m)
        {
            PreAudioCard card = PreAudioCardAt(m);
            if (card == null)
            {
                yield break;
            }
            yield return Answer(m, "E2", m.Groups["aa"].Value + "11" + card.CurrentBlock.ToString("X2") + card.NextAddress.ToString("X6"));
        }

        /// <summary>Data line (E2 12): block number, address (3 bytes), data; no answer.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)E2(?<aa>..)12(?<bn>..)(?<ma>.{6})(?<data>(..)*)$")]
        private IEnumerable<string> PreAudioWrite(Match m)
        {
            PreAudioCard card = PreAudioCardAt(m, "bn");
            if (card != null)
            {
                card.Write(Convert.ToInt32(m.Groups["bn"].Value, 16), Convert.ToInt32(m.Groups["ma"].Value, 16), FromHex(m.Groups["data"].Value));
            }
            return null;
        }

        /// <summary>Send finished (E2 13): reset type; no answer. The block written last is checked.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)E2(?<aa>..)13(?<bt>..)$")]
        private IEnumerable<string> PreAudioSendFinished(Match m)
        {
            PreAudioCard card = PreAudioCardAt(m);
            if (card != null)
            {
                card.Finish(card.CurrentBlock);
            }
            return null;
        }

        /// <summary>Upload (E2 20): block number, address (3 bytes), count; answer: address, 20, block number, address, data.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)E2(?<aa>..)20(?<bn>..)(?<ma>.{6})(?<len>..)$")]
        private IEnumerable<string> PreAudioUpload(Match m)
        {
            PreAudioCard card = PreAudioCardAt(m, "bn");
            if (card == null)
            {
                yield break;
            }
            byte[] data = card.Read(Convert.ToInt32(m.Groups["bn"].Value, 16), Convert.ToInt32(m.Groups["ma"].Value, 16), Convert.ToInt32(m.Groups["len"].Value, 16));
            yield return Answer(m, "E2", m.Groups["aa"].Value + "20" + m.Groups["bn"].Value + m.Groups["ma"].Value + ToHex(data));
        }

        /// <summary>Block read (E3): block number, address (3 bytes); answer: address, block number, address, 4 bytes.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)E3(?<aa>..)(?<bn>..)(?<ma>.{6})$")]
        private IEnumerable<string> PreAudioBlockRead(Match m)
        {
            PreAudioCard card = PreAudioCardAt(m, "bn");
            if (card == null)
            {
                yield break;
            }
            byte[] data = card.Read(Convert.ToInt32(m.Groups["bn"].Value, 16), Convert.ToInt32(m.Groups["ma"].Value, 16), 4);
            yield return Answer(m, "E3", m.Groups["aa"].Value + m.Groups["bn"].Value + m.Groups["ma"].Value + ToHex(data));
        }

        /// <summary>
        /// Program flash (E4): type (93: restart block download), tag, start address of the block (3 bytes);
        /// no answer. The block takes the download the server holds and is checked as after a send finished.
        /// </summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)E4(?<aa>..)(?<mt>..)(?<ta>..)(?<ma>.{6})$")]
        private IEnumerable<string> PreAudioProgFlash(Match m)
        {
            PreAudioCard card = PreAudioCardAt(m);
            int block = Convert.ToInt32(m.Groups["ma"].Value, 16) / PreAudioCard.BlockSize;
            if (card != null && block < card.BlockCount && DownloadMemory.Count > 0)
            {
                card.Erase(block);
                foreach (var range in DownloadMemory.Where(b => b.Key < PreAudioCard.BlockSize))
                {
                    card.Write(block, range.Key, new[] { range.Value });
                }
                card.Finish(block);
            }
            return null;
        }

        /// <summary>Package checksums (E5); answer: 16 x 4 bytes, the block 0 checksum of the card in each slot (FFFFFFFF: none).</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)E5$")]
        private IEnumerable<string> PreAudioPackageChecksums(Match m)
        {
            if (!ForMe(m))
            {
                yield break;
            }
            var checksums = new List<byte>();
            for (int slot = 0; slot < 16; slot++)
            {
                PreAudioCard card = PreAudioCardInSlot(slot);
                checksums.AddRange(card != null ? card.Read(0, 0, 4) : new byte[] { 0xFF, 0xFF, 0xFF, 0xFF });
            }
            yield return Answer(m, "E5", ToHex(checksums));
        }
    }
}
