/*
 * Describes one device entry, such as an intercom server, card, station or substation, with its
 * display text, identity and one current state. It exposes a count for each state to the overview.
 * Each of the eight count properties returns Multiplier when State equals that state and zero
 * otherwise, so at most one count is non-zero. Some constructors copy an ITypeValue and derive the
 * state from its counts. The others take explicit values and go through PreCreate, which also
 * builds TypeText from the device type.
 */
using Lanbevel.Common;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.MultiLanguage;
using System;

namespace Lanbevel.Communication.CommunicationCCT
{
    /// <summary>
    /// Information of a Type (e.g. IS, SIS, IV, IVS, AS , Card and so on)
    /// </summary>
    public class TypeValue : ITypeValueDetail, ITypeValue
    {
        #region Private members
        private DeviceTypes deviceType;
        private byte typeDetail;
        private string typeText;
        private bool subStation;
        private IISNr isNr;
        private IAddress address;
        private TypeValueState state;
        private ExStationType exStationType;
        /// <summary>
        /// Starts at 1, so a new entry counts as one unit in whichever state it holds.
        /// </summary>
        private int multiplier = 1;
        #endregion
        #region Constructors

        /// <summary>
        /// Constructor: Unknown and without IsNr, without Address
        /// </summary>
        public TypeValue()
        {
            // Every other field keeps its default, so TypeText, ISNr and Address are null.
            state = TypeValueState.Unknown;
        }

        /// <summary>
        /// create from ITypeValue
        /// </summary>
        /// <param name="value"></param>
        public TypeValue(ITypeValue value)
        {
            deviceType = value.DeviceType;
            typeDetail = value.DetailType;
            typeText = value.TypeText;
            subStation = value.SubStation;
            exStationType = value.ExStationType;

            // Warning sits outside the else-if chain, so it survives only when Failure, Ok,
            // Reached, Selected, Work, Offline and Prepared are all zero; with Warning = 1 and Ok
            // = 2 the result is Ok. If every count is zero the field keeps the enum's default
            // value. ISNr, Address and Multiplier are not copied; Multiplier stays 1.
            if (value.Warning > 0)
            {
                state = TypeValueState.Warning;
            }
            if (value.Failure > 0)
            {
                state = TypeValueState.Failure;
            }
            else if (value.Ok > 0)
            {
                state = TypeValueState.Ok;
            }
            else if (value.Reached > 0)
            {
                state = TypeValueState.Reached;
            }
            else if (value.Selected > 0)
            {
                state = TypeValueState.Selected;
            }
            else if (value.Work > 0)
            {
                state = TypeValueState.Work;
            }
            else if (value.Offline > 0)
            {
                state = TypeValueState.Offline;
            }
            else if (value.Prepared > 0)
            {
                state = TypeValueState.Prepared;
            }
        }

        public TypeValue(ITypeValue value, TypeValueState state)
        {
            deviceType = value.DeviceType;
            typeDetail = value.DetailType;
            typeText = value.TypeText;
            subStation = value.SubStation;
            exStationType = value.ExStationType;

            // The requested state is kept only when the source's count for it is positive; with Ok
            // = 3 and state Reached the result stays Unknown. Warning is later overwritten to
            // Unknown only if another branch matches, and none can when state is Warning.
            this.state = TypeValueState.Unknown;
            if (value.Warning > 0 && state == TypeValueState.Warning)
            {
                this.state = TypeValueState.Warning;
            }
            if (value.Failure > 0 && state == TypeValueState.Failure)
            {
                this.state = TypeValueState.Failure;
            }
            else if (value.Ok > 0 && state == TypeValueState.Ok)
            {
                this.state = TypeValueState.Ok;
            }
            else if (value.Reached > 0 && state == TypeValueState.Reached)
            {
                this.state = TypeValueState.Reached;
            }
            else if (value.Selected > 0 && state == TypeValueState.Selected)
            {
                this.state = TypeValueState.Selected;
            }
            else if (value.Work > 0 && state == TypeValueState.Work)
            {
                this.state = TypeValueState.Work;
            }
            else if (value.Offline > 0 && state == TypeValueState.Offline)
            {
                this.state = TypeValueState.Offline;
            }
            else if (value.Prepared > 0 && state == TypeValueState.Prepared)
            {
                this.state = TypeValueState.Prepared;
            }
        }

        /// <summary>
        /// Card or Station
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="state"></param>
        public TypeValue(IISNr isNr, TypeValueState state)
        {
            // Always an intercom server with detail 0, address 0 and no substation flag.
            PreCreate(DeviceTypes.IntercomServers, 0, isNr, new Address(0), state, false);
        }

        /// <summary>
        /// Card or Station
        /// </summary>
        /// <param name="deviceType"></param>
        /// <param name="typeDetail"></param>
        /// <param name="isNr"></param>
        /// <param name="address"></param>
        /// <param name="state"></param>
        public TypeValue(DeviceTypes deviceType, byte typeDetail, IISNr isNr, IAddress address, TypeValueState state)
        {
            PreCreate(deviceType, typeDetail, isNr, address, state, false);
        }

        /// <summary>
        /// Card or Station or SubStation
        /// </summary>
        /// <param name="deviceType"></param>
        /// <param name="typeDetail"></param>
        /// <param name="isNr"></param>
        /// <param name="address"></param>
        /// <param name="state"></param>
        /// <param name="subStation"></param>
        public TypeValue(DeviceTypes deviceType, byte typeDetail, IISNr isNr, IAddress address, TypeValueState state, bool subStation)
        {
            PreCreate(deviceType, typeDetail, isNr, address, state, subStation);
        }

        /// <summary>
        /// ExStation
        /// </summary>
        /// <param name="exStationType"></param>
        /// <param name="isNr"></param>
        /// <param name="address"></param>
        /// <param name="state"></param>
        /// <param name="subStation"></param>
        public TypeValue(ExStationType exStationType, IISNr isNr, IAddress address, TypeValueState state, bool subStation)
        {
            multiplier = 1;
            // The ex station's StationType becomes the detail byte, and the ExStationType object
            // is passed on so PreCreate takes its Name as the text.
            PreCreate(DeviceTypes.Stations, (byte)exStationType.StationType, isNr, address, state, subStation, exStationType);
        }

        private void PreCreate(DeviceTypes deviceType, byte typeDetail, IISNr isNr, IAddress address, TypeValueState state, bool subStation)
        {
            PreCreate(deviceType, typeDetail, isNr, address, state, subStation, null);
        }

        private void PreCreate(DeviceTypes deviceType, byte typeDetail, IISNr isNr, IAddress address, TypeValueState state, bool subStation, ExStationType exStationType)
        {
            this.deviceType = deviceType;
            this.typeDetail = typeDetail;
            this.isNr = isNr;
            this.address = address;
            this.state = state;
            this.subStation = subStation;
            this.exStationType = exStationType;

            // For any device type other than these three, typeText is not assigned and stays null,
            // or keeps its earlier value.
            switch (deviceType)
            {
                case DeviceTypes.IntercomServers:
                    typeText = MultiLang.Text("CCT.IS");
                    break;
                case DeviceTypes.Card:
                    // A detail of 0 gives an empty text instead of a card lookup.
                    if (typeDetail != 0)
                    {
                        typeText = DefTranslation.CardText((Lanbevel.Common.Defines.Cards)typeDetail);
                        // The first three characters of the card text are dropped. A
                        // seven-character text keeps its last four, and a text of exactly three
                        // characters stays whole.
                        if (typeText.Length > 3)
                        {
                            typeText = typeText.Substring(3);
                        }
                    }
                    else
                    {
                        typeText = String.Empty;
                    }
                    break;
                case DeviceTypes.Stations:
                    // An ex station name takes precedence over the substation flag. Otherwise the
                    // detail byte is cast to the substation or station enum for the lookup.
                    if (exStationType != null)
                    {
                        typeText = exStationType.Name;
                    }
                    else if (subStation)
                    {
                        typeText = DefTranslation.SubStationText((Lanbevel.Communication.Common.Defines.SubStationTypes)typeDetail);
                    }
                    else
                    {
                        typeText = DefTranslation.StationText((Lanbevel.Common.Defines.StationTypes)typeDetail);
                    }
                    break;
            }
        }
        #endregion
        #region Properties
        public byte Type
        {
            get
            {
                // Exposes the DeviceTypes value as its underlying byte.
                return (byte)DeviceType;
            }
        }

        public DeviceTypes DeviceType
        {
            get { return deviceType; }
            set { deviceType = value; }
        }

        public byte DetailType
        {
            get { return typeDetail; }
            set { typeDetail = value; }
        }

        public bool SubStation
        {
            get { return subStation; }
            set { subStation = value; }
        }

        public IISNr ISNr
        {
            get { return isNr; }
            set { isNr = value; }
        }

        public IAddress Address
        {
            get { return address; }
            set { address = value; }
        }

        /// <summary>
        /// Read-only. Only the constructors set it, so changing DeviceType or DetailType later does
        /// not update the text.
        /// </summary>
        public string TypeText
        {
            get { return typeText; }
        }

        public TypeValueState State
        {
            get { return state; }
            set { state = value; }
        }

        public ExStationType ExStationType
        {
            get { return exStationType; }
            set { exStationType = value; }
        }

        /// <summary>
        /// Like the seven properties below, this gives Multiplier when State is this state and 0
        /// otherwise.
        /// </summary>
        public int Warning
        {
            get { return GetStateValue(TypeValueState.Warning); }
        }

        public int Failure
        {
            get { return GetStateValue(TypeValueState.Failure); }
        }

        public int Ok
        {
            get { return GetStateValue(TypeValueState.Ok); }
        }

        public int Reached
        {
            get { return GetStateValue(TypeValueState.Reached); }
        }

        public int Selected
        {
            get { return GetStateValue(TypeValueState.Selected); }
        }

        public int Work
        {
            get { return GetStateValue(TypeValueState.Work); }
        }

        public int Offline
        {
            get { return GetStateValue(TypeValueState.Offline); }
        }

        public int Prepared
        {
            get { return GetStateValue(TypeValueState.Prepared); }
        }

        public int Multiplier
        {
            get { return multiplier; }
            // Values of zero or less are clamped to 1: setting 0 or -5 stores 1, while setting 4
            // stores 4, and the active state's count then reads 4.
            set
            {
                multiplier = value;
                if (multiplier <= 0)
                    multiplier = 1;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Returns the weight of this entry for the asked state. With State = Ok and Multiplier =
        /// 2, GetStateValue(Ok) is 2 and GetStateValue(Failure) is 0.
        /// </summary>
        public int GetStateValue(TypeValueState state)
        {
            if (this.state == state)
            {
                return multiplier;
            }
            return 0;
        }
        #endregion
    }
}
