/*
 * Reads the fields common to all card status replies from a byte buffer at fixed offsets and
 * collects the card's version entries in VersionInfos. Subclasses call the protected constructors
 * and then parse their own extra fields from the same buffer. The parameterless constructor makes
 * an empty object that SetDataOnEmptyObject fills once.
 */
using System;
using System.Collections.Generic;

using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.MessageLayer
{
    public class CardObject : ICardObject
    {
        /// <summary>
        /// Private to this class. SetDataOnEmptyObject writes only while this is true and then
        /// clears it, so later calls are ignored.
        /// </summary>
        private bool emptyObject = false;

        public CardObject()
        {
            this.emptyObject = true;
        }

        protected CardObject(IDataReceived data)
        {
            // Throws when there are no messages; only the first message is parsed.
            if (data.MessageCount() <= 0) throw new Exception();

            byte[] bytes = (byte[])data.Messages[0];
            this.HandleBytes(bytes);
        }

        protected CardObject(byte[] bytes)
        {
            this.HandleBytes(bytes);
        }

        /// <summary>
        /// Not virtual, so the protected constructors always run this version, even for a subclass.
        /// Throws on buffers under 30 bytes.
        /// </summary>
        protected void HandleBytes(byte[] bytes)
        {
            if (bytes.Length < this.MinLength) throw new Exception();

            // 0 version
            // 3 regionnr
            // 6 ClientsOnCard
            this.ClientsOnCard = bytes[6];

            // 7 TagClientDefault
            this.TagClientDefault = bytes[7];

            // 8 version Minor
            // 9 Major
            this.SoftwareVersion = Lanbevel.Communication.Common.DataTypes.Version.GetSoftwareVersion(bytes[9], bytes[8]);
            // The list is reset rather than appended to, so parsing again leaves the base software
            // version as the first entry, and possibly the only one.
            if (this.VersionInfos == null)
            {
                this.VersionInfos = new List<IVersionInfo>();
            }
            else
            {
                this.VersionInfos.Clear();
            }
            this.VersionInfos.Add(this.SoftwareVersion);

            // 10:13 softwareid
            this.CardData = new byte[4];
            // CardData gets its own four-byte copy, so later changes to the buffer do not reach
            // it.
            Array.Copy(bytes, 10, this.CardData, 0, 4);

            // 14 - 15 callnr
            this.StartCallNr = new CallNr(bytes[15], bytes[14]);

            // 24  SHELTERED
            this.Sheltered = bytes[24];

            // 25  INSTALLED_TYPE (INTERNAL_MODU,EXTERNAL_MODU,CARD_TYPE)
            this.InstalledType = bytes[25];

            // 26  SPECIAL_FEATURE (STATION_CASCADE,SPEECH_IN_SPEAKER,PHONE_IN_SPEAKER)
            this.SpecialFeature = bytes[26];

            // 70 - 73 SIS version
            if (bytes.Length >= 74)
            {
                // Offsets 70-73 exist only in buffers of at least 74 bytes; shorter replies leave
                // SoftwareVersionSIS unset.
                byte[] byteSoftwareVersionSIS = new byte[4];
                Array.Copy(bytes, 70, byteSoftwareVersionSIS, 0, 4);
                this.SoftwareVersionSIS = SISVersion.GetSoftwareVersion(byteSoftwareVersionSIS);
                //70 major
                //71 minor
                //72 build
                //73 empty
                if (this.SoftwareVersionSIS.Major != 0 || this.SoftwareVersionSIS.Minor != 0)
                {
                    // A SIS version whose major and minor are both zero stays in
                    // SoftwareVersionSIS but is left out of VersionInfos.
                    this.VersionInfos.Add(this.SoftwareVersionSIS);
                }
            }

            this.emptyObject = false;
        }

        /// <summary>
        /// Sets only the listed fields, so VersionInfos and SoftwareVersionSIS stay unset on an
        /// object filled this way.
        /// </summary>
        public void SetDataOnEmptyObject(byte clientsOnCard, byte tagClientDefault, IVersionInfo softwareVersion, byte[] cardData, ICallNr startCallNr, byte sheltered, byte installedType, byte specialFeature)
        {
            if (this.emptyObject)
            {
                this.ClientsOnCard = clientsOnCard;
                this.TagClientDefault = tagClientDefault;
                this.SoftwareVersion = softwareVersion;
                this.CardData = cardData;
                this.StartCallNr = startCallNr;
                this.Sheltered = sheltered;
                this.InstalledType = installedType;
                this.SpecialFeature = specialFeature;

                this.emptyObject = false;
            }
        }

        #region Properties

        protected int MinLength
        {
            get
            {
                return 30;
            }
        }

        public byte ClientsOnCard { get; protected set; }
        public byte TagClientDefault { get; protected set; }

        public IVersionInfo SoftwareVersion { get; protected set; }
        public IVersionInfo SoftwareVersionSIS { get; protected set; }

        public IList<IVersionInfo> VersionInfos { get; protected set; }

        public byte[] CardData { get; protected set; }

        public ICallNr StartCallNr { get; protected set; }

        public byte Sheltered { get; protected set; }

        public byte InstalledType { get; protected set; }

        public byte SpecialFeature { get; protected set; }
        #endregion
    }
}
