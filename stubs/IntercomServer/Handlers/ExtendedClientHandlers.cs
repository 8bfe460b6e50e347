// Stand-in for the NV messages of extended clients (NVRecordReadEx 78, NVRamWriteEx 79 in 019
// MessageDefinitions\ISMsgs.xml): the records of the extended clients are kept apart from the other NV
// records, by type and address; a read answers the record as NVRecordRead does, a write at position FF
// deletes it, any other position writes into it. An address that holds a record of an extended client
// is an extended client: NV record writes to it (NVRecordWrite) write its records. The NV directory
// lists these records in its answer of the extended clients (MessageLayerHandlers.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace IntercomServerStandIn
{
    public partial class IntercomServerDevice
    {
        /// <summary>NV records of extended clients by (type, address).</summary>
        public readonly Dictionary<string, byte[]> ExtendedRecords = new Dictionary<string, byte[]>();

        private bool IsExtendedClient(string address)
        {
            return ExtendedRecords.Keys.Any(key => key.Substring(2) == address);
        }

        /// <summary>NV record read of an extended client (78): type, address; answer: type, address, record.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)78(?<tt>..)(?<aa>..)$")]
        private IEnumerable<string> NVRecordReadEx(Match m)
        {
            if (!ForMe(m))
            {
                yield break;
            }
            string key = m.Groups["tt"].Value + m.Groups["aa"].Value;
            byte[] record;
            ExtendedRecords.TryGetValue(key, out record);
            yield return Answer(m, "78", key + ToHex(record ?? new byte[0]));
        }

        /// <summary>NV RAM write of an extended client (79): address, type, position, data; answer: address, type, position.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)79(?<aa>..)(?<tt>..)(?<po>..)(?<data>(..)*)$")]
        private IEnumerable<string> NVRamWriteEx(Match m)
        {
            if (!ForMe(m))
            {
                yield break;
            }
            string key = m.Groups["tt"].Value + m.Groups["aa"].Value;
            int position = Convert.ToInt32(m.Groups["po"].Value, 16);
            if (position == DeletePosition)
            {
                ExtendedRecords.Remove(key);
                Console.WriteLine("NV record " + key + " of an extended client deleted");
            }
            else
            {
                byte[] data = FromHex(m.Groups["data"].Value);
                byte[] stored;
                ExtendedRecords.TryGetValue(key, out stored);
                var merged = new byte[Math.Max(stored == null ? 0 : stored.Length, position + data.Length)];
                if (stored != null)
                {
                    Array.Copy(stored, merged, stored.Length);
                }
                Array.Copy(data, 0, merged, position, data.Length);
                ExtendedRecords[key] = merged;
                ConfigState |= ConfigChangedNeedsRestart;
            }
            yield return Answer(m, "79", m.Groups["aa"].Value + m.Groups["tt"].Value + m.Groups["po"].Value);
        }
    }
}
