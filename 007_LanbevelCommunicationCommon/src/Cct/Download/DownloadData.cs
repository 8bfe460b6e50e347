/*
 * Storage records for downloads to cards, SIS cards and stations, each with a Clone that returns a
 * new object of its own type. Card cloning goes through a chain of CopyTo overloads: the
 * StorageSisCardData one first calls the StorageCardData one for the shared fields, then copies
 * its own. StorageStationData instead fills its new object in a single initializer. Some
 * reference-typed values are handed on as the same object rather than cloned, so the copy and its
 * source share them.
 */
using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;
using System;
using Lanbevel.Communication.Common.DataTypes;
using System.Net;

namespace Lanbevel.Communication.Common.Cct.Download
{
    public class StorageSisCardData : StorageCardData
    {
        public StorageSisCardData()
        {
            SerialNr = string.Empty;
            SisSoftwareVersion = new VersionInfo();
            BridgeIP = null;
            SSHPort = 0;
        }

        public string SerialNr { get; set; }
        public IVersionInfo SisSoftwareVersion { get; set; }
        public IPAddress BridgeIP { get; set; }
        public int SSHPort { get; set; }

        /// <summary>
        /// The new object is created here and then filled by CopyTo, so the result stays a
        /// StorageSisCardData. The base Clone would return a plain StorageCardData.
        /// </summary>
        public override object Clone()
        {
            StorageSisCardData res = new StorageSisCardData();
            CopyTo(res);
            return res;
        }

        protected void CopyTo(StorageSisCardData data)
        {
            base.CopyTo(data);

            // Copy other stuf
            if (string.IsNullOrEmpty(SerialNr))
            {
                // A null SerialNr turns into an empty string in the copy, so a clone made here
                // never carries null in this field.
                data.SerialNr = string.Empty;
            }
            else
            {
                data.SerialNr = SerialNr;
            }

            // If SisSoftwareVersion is null, the target keeps the new VersionInfo from its
            // constructor, so the clone holds a VersionInfo instead of null.
            if (SisSoftwareVersion != null)
            {
                data.SisSoftwareVersion = (IVersionInfo)SisSoftwareVersion.Clone();
            }

            // BridgeIP is handed on by reference, so the copy and the source point to the same
            // IPAddress.
            data.BridgeIP = BridgeIP;
            data.SSHPort = SSHPort;
        }
    }

    public class StorageStationData : StorageCommonDLData
    {
        public StorageStationData()
        {
            // Each station starts with its own CallNr instance.
            CallNr = new CallNr();
        }

        public byte StationType { get; set; }
        public byte SubStationType { get; set; }
        public byte DriverClass { get; set; }
        public byte FirmwareClass { get; set; }
        public bool HasFirmwareClass { get; set; }
        public ICallNr CallNr { get; set; }
        public bool ExtendedClient { get; set; }
        public IAddress ExtendedAddress { get; set; }
        public ExStationType ExStationType { get; set; }

        public override object Clone()
        {
            // The copy is built in one initializer, so a new property must be listed here too or
            // the clone loses it. CallNr and ExtendedAddress are assigned as they are, so the
            // clone shares those objects with the source.
            return new StorageStationData()
            {
                ISNr = ISNr,
                Address = Address,
                StationType = StationType,
                SubStationType = SubStationType,
                DriverClass = DriverClass,
                FirmwareClass = FirmwareClass,
                HasFirmwareClass = HasFirmwareClass,
                Online = Online,
                CallNr = CallNr,
                MajorSVOld = MajorSVOld,
                MajorSVNew = MajorSVNew,
                SubSVOld = SubSVOld,
                SubSVNew = SubSVNew,
                Name = Name,
                ExtendedClient = ExtendedClient,
                ExtendedAddress = ExtendedAddress,
                ExStationType = ExStationType
            };
        }
    }

    public class StorageCardData : StorageCommonDLData
    {
        private byte tag;
        private byte features;
        private byte cardGeneration;
        private bool isGE150Card;
        private IntercomServerTypes isType;

        public StorageCardData()
        {
        }

        public byte Tag
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
            }
        }

        public byte Features
        {
            get
            {
                return features;
            }
            set
            {
                features = value;
            }
        }

        public byte CardGeneration
        {
            get
            {
                return cardGeneration;
            }
            set
            {
                cardGeneration = value;
            }
        }

        public IntercomServerTypes IsType
        {
            get
            {
                return isType;
            }
            set
            {
                isType = value;
            }
        }

        public bool IsGE150Card
        {
            get
            {
                return isGE150Card;
            }
            set
            {
                isGE150Card = value;
            }
        }

        public byte PreAudioBlocks { get; set; }

        public override object Clone()
        {
            StorageCardData res = new StorageCardData();
            CopyTo(res);
            return res;
        }

        /// <summary>
        /// Copies each property this class declares plus the inherited ones listed. A property left
        /// out here is lost both by this Clone and by the SIS-card Clone, which runs this first.
        /// </summary>
        protected void CopyTo(StorageCardData data)
        {
            data.ISNr = ISNr;
            data.Address = Address;
            data.Tag = Tag;
            data.Features = Features;
            data.CardGeneration = CardGeneration;
            data.Online = Online;
            data.MajorSVOld = MajorSVOld;
            data.MajorSVNew = MajorSVNew;
            data.SubSVOld = SubSVOld;
            data.SubSVNew = SubSVNew;
            data.Name = Name;
            data.IsType = IsType;
            data.PreAudioBlocks = PreAudioBlocks;
            data.IsGE150Card = IsGE150Card;
        }
    }
}
