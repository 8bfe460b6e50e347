using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// WAN region of an intercom server, read from the answer of WANMsgs.GetWANRegion:
    /// byte 0 WAN IS number, byte 1 region number, byte 2 number of intercom servers in the region,
    /// bytes 3-4 the password (FFFF: not known), then the name (ASCII; without one the name is made up
    /// of the numbers).
    /// </summary>
    public class WANRegion : IWANRegion
    {
        public WANRegion(IDataReceived data)
        {
            byte[] bytes = data.Messages[0].Data;
            WanISNr = new ISNr(bytes[0]);
            ISNr = WanISNr;
            RegionNr = bytes.Length > 1 ? bytes[1] : (byte)0;
            NumberOfISs = bytes.Length > 2 ? bytes[2] : (byte)0;
            Password = bytes.Length > 4 ? (ushort)((bytes[3] << 8) | bytes[4]) : (ushort)0;
            Name = bytes.Length > 5 ? System.Text.Encoding.ASCII.GetString(bytes, 5, bytes.Length - 5).TrimEnd('\0') : string.Empty;
            if (Name.Length == 0)
            {
                Name = string.Format("WAN {0} / {1}", WanISNr.Number, RegionNr);
            }
        }

        public IISNr ISNr { get; set; }
        public IISNr WanISNr { get; private set; }
        public byte RegionNr { get; private set; }
        public byte NumberOfISs { get; private set; }
        public string Name { get; private set; }
        public ushort Password { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }

        public int CompareTo(IWANRegion other)
        {
            if (other == null)
            {
                return 1;
            }
            int res = WanISNr.Number.CompareTo(other.WanISNr.Number);
            return res != 0 ? res : RegionNr.CompareTo(other.RegionNr);
        }
    }
}
