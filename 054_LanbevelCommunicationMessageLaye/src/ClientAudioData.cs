/*
 * Extends the basic audio data with the fields a full client read collects, and derives a station
 * class from them. GetComment and GetLocation return display text, falling back to empty strings.
 * UpdateStationClass must run after the other fields are filled, because it reads ClientInfo,
 * DSPParam, DriverData and CPUObject.
 */
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common.Cct;


namespace Lanbevel.Communication.MessageLayer
{
    public class ClientAudioData : AudioData, IClientAudioData
    {
        #region Construction

        internal ClientAudioData ()
            : base ()
        {
            // StationClass stays Unknown until UpdateStationClass runs; Comment starts empty so
            // GetComment can test its length without a null check.
            StationClass = StationClass.Unknown;
            Comment = string.Empty;
        }

        #endregion

        #region IClientAudioData Members

        public string Comment { get; internal set; }

        public IDSPParam DSPParam { get; internal set; }

        public IDriverData DriverData { get; internal set; }

        public ICPUObject CPUObject { get; internal set; }

        public StationClass StationClass { get; private set; }

        public ExStationType ExStationType { get; internal set; }

        public string GetComment ()
        {
            if (this.Comment.Length > 0) {
                return this.Comment;
            } else if (this.DeskData != null) {
                return this.DeskData.LongText;
            }
            return string.Empty;
        }

        public string GetLocation ()
        {
            if (this.ClientInfo == null) {
                return string.Empty;
            }
            return Lanbevel.Communication.Common.DataTypes.Location.GetLocation (this.ClientInfo.ISNr, this.ClientInfo.Address);
        }
        #endregion

        #region Internal
        /// <summary>
        /// Example: a ClientTag other than 0x60 gives NormalAnalog, and 0x60 without DSPParam gives
        /// Analog. 0x60 with DSPParam gives Digital. That is raised to IPDigital for ISWS digital
        /// or IP stations, or to ExtendedDigital for others, only when the device supports extended
        /// volumes, CPUObject is present and the card supports extended volume with that IS type.
        /// </summary>
        internal void UpdateStationClass ()
        {
            this.StationClass = StationClass.Unknown;
            if (ClientInfo == null) {
                return;
            }
            if (ClientInfo.ClientTag != 0x60) {
                this.StationClass = StationClass.NormalAnalog;
                return;
            }
            if (DSPParam == null) {
                this.StationClass = StationClass.Analog;
                return;
            }
            this.StationClass = StationClass.Digital;
            StationTypes stationType = (Lanbevel.Common.Defines.StationTypes)DriverData.StationType;

            if (Common.FeatureDefinitions.DeviceSupports.ExtendedVolumes (stationType) && CPUObject != null) {
                byte cardType = ClientInfo.CardType;
                Lanbevel.Common.Defines.IntercomServerTypes isType = (Lanbevel.Common.Defines.IntercomServerTypes)CPUObject.ISType;
                if (Common.FeatureDefinitions.CardSupports.ExtendedVolume ((Lanbevel.Common.Defines.Cards)cardType, isType)) {
                    if (Common.FeatureDefinitions.DeviceSupports.ISWSDigitalStation (stationType)
                        || Common.FeatureDefinitions.DeviceSupports.ISWSIPStation (stationType)) {
                        this.StationClass = StationClass.IPDigital;
                    } else {
                        this.StationClass = StationClass.ExtendedDigital;
                    }
                }
            }
        }
        #endregion
    }
}
