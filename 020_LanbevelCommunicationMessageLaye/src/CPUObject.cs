/*
 * Parses a CPU card status reply: the CardObject base constructor reads the shared card fields,
 * then this class's HandleBytes reads CPU fields from offset 30 onward, so one buffer is parsed
 * twice, in that order. The parameterless constructor instead makes an empty object that
 * SetDataOnEmptyObject fills once.
 */
using System;
using System.Collections.Generic;

using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.MessageLayer
{
    public class CPUObject : CardObject, ICPUObject
    {
        /// <summary>
        /// Separate from the base class flag. SetDataOnEmptyObject writes only while this is true,
        /// so only its first call has any effect.
        /// </summary>
        private bool emptyObject = false;

        public CPUObject()
        {
            this.emptyObject = true;
        }

        public CPUObject(IDataReceived data)
            : base(data)
        {
            byte[] bytes = (byte[])data.Messages[0];
            this.HandleBytes(bytes);
        }

        public CPUObject(byte[] bytes)
            : base(bytes)
        {
            this.HandleBytes(bytes);
        }

        /// <summary>
        /// Hides rather than overrides the base HandleBytes, which the base constructor has already
        /// run. Throws when the buffer has fewer than 48 bytes (30 base bytes plus 18).
        /// </summary>
        protected new void HandleBytes(byte[] bytes)
        {
            if (bytes.Length < this.MinLength) throw new Exception();

            // With index 30, the CPU fields sit at fixed offsets: password 30-31 (big-endian),
            // flags 35, prefix 36-37, call number 38-39 and blocks 42-47.
            int index = base.MinLength;

            this.RegionNr = bytes[3];

            this.Password = (ushort)((bytes[index] << 8) + bytes[index + 1]);

            this.NVRamSize = bytes[index + 2];

            // ISType must be read before the software version below, which is built from it. That
            // version replaces the one the base parse set, but the VersionInfos list the base
            // built keeps its entry.
            this.ISType = bytes[index + 3];

            // 8 (Minor), 9 (major) firmwareversion
            this.SoftwareVersion = ISVersion.GetISSoftwareVersion(this.ISType, bytes[9], bytes[8]);

            // address dipswitch
            this.SystemAddress = bytes[index + 4];

            // flags
            // 1 LAN as AA
            // 2 empty
            // 3 empty
            // 4 empty
            // 5 empty
            // 6 HTML Page
            // 7 Lan
            // 8 Rs232
            this.CentralFlags = bytes[index + 5];

            this.ISPrefix = (ushort)((bytes[index + 6] << 8) + bytes[index + 7]);
            
            this.V24SA101CallNr = new CallNr(bytes[index + 9], bytes[index + 8]);

            // client info max gibt ganz ehrlich die höchste ClientInfoNr zwischen 1 und 32 wieder.
            //
            this.ClientInfoMax = bytes[index + 10];
            this.ISFeature = bytes[index + 11];

            // GE 150 erkennen
            // in sis byte 12 bit 6
            this.IsGE150Card = (bytes[12] & 0x40) == 0x40;

            this.ISBlocks = new List<IBlockNr>();
            for (int i = 0; i < 6; i++)
            {
                this.ISBlocks.Add(new BlockNr(bytes[index + 12 + i]));
            }

            // last 4 bytes contains serial nr
            this.SerialNr = "";
            // Offsets 58-61 need at least 62 bytes, so shorter buffers leave SerialNr empty. Each
            // part is written with at least two decimal digits.
            if (bytes.Length > 61)
            {
                for (int i = 0; i < 4; i++)
                {
                    byte serialNrPart = bytes[index + 28 + i];
                    serialNrPart = Numbers.HexToDecimal(serialNrPart);
                    this.SerialNr += serialNrPart.ToString("00");
                }
            }

            // Buffers under 75 bytes leave SafeMode at its previous value.
            if (bytes.Length > 74)
            {
                this.SafeMode = (ushort)bytes[74];
            }

            this.emptyObject = false;
        }

        /// <summary>
        /// Sets only the CPU fields, not the base card fields or SoftwareVersion. IsGE150Card and
        /// SafeMode get the fixed values false and 1.
        /// </summary>
        public void SetDataOnEmptyObject(ushort password, byte nvRamSize, byte isType, byte systemAddress, byte centralFlags, ushort isPrefix, ICallNr v24SA101CallNr, byte clientInfoMax, byte isFeature, List<IBlockNr> isBlocks, byte regionNr)
        {
            if (this.emptyObject)
            {
                this.Password = password;
                this.NVRamSize = nvRamSize;
                this.ISType = isType;
                this.SystemAddress = systemAddress;
                this.CentralFlags = centralFlags;
                this.ISPrefix = isPrefix;
                this.V24SA101CallNr = v24SA101CallNr;
                this.ClientInfoMax = clientInfoMax;
                this.ISFeature = isFeature;
                this.ISBlocks = isBlocks;
                this.SerialNr = this.SerialNr;
                this.RegionNr = regionNr;
                this.IsGE150Card = false;
                this.SafeMode = 1;

                this.emptyObject = false;
            }
        }

        #region Properties

        /// <summary>
        /// Hides the base property, so base code still checks lengths against 30.
        /// </summary>
        protected new int MinLength
        {
            get
            {
                return base.MinLength + 18;
            }
        }

        public UInt16 Password { get; protected set; }

        public byte NVRamSize { get; protected set; }

        public byte ISType { get; protected set; }

        public byte SystemAddress { get; protected set; }

        public byte CentralFlags { get; protected set; }

        public UInt16 ISPrefix { get; protected set; }

        public ICallNr V24SA101CallNr { get; protected set; }

        public byte ClientInfoMax { get; protected set; }

        public Boolean IsGE150Card { get; protected set; }

        public byte ISFeature { get; protected set; }

        public IList<IBlockNr> ISBlocks { get; protected set; }

        public string SerialNr { get; protected set; }

        public byte RegionNr { get; protected set; }

        public UInt16 SafeMode { get; protected set; }
        #endregion
    }
}
