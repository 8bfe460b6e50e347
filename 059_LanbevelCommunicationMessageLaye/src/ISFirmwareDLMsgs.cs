using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using log4net;
using Lanbevel.Common;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.Cct.Download;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.Contract;
using Lanbevel.Communication.InterfaceFilesInterface;
using Lanbevel.Utils.Functions;
using Renci.SshNet.Common;
using Defines = Lanbevel.Common.Defines;
using Lanbevel.Communication.Common.Defines;

namespace Lanbevel.Communication.MessageLayer
{
    public class ISFirmwareDLMsgs : AddInBaseISEvents, IISFirmwareDLMsgs, IMessageGroupInternals, IRestartHandling
    {
        #region Constants

        private const int MAX_SLOT = 15;
        private const int POSITIONS = 4;

        #endregion

        #region Members

        private PasswordCheck pwdCheck;
        private IList<Defines.Cards> subscriberCardsOldDL;
        private IList<FirmwareDLGetDataStepCallback> stepsGetData;
        private IList<FirmwareDownloadStepCallback> stepsOfflineDL;
        private IList<FirmwareDownloadStepCallback> stepsOnlineDLChain;
        private IList<FirmwareDownloadStepCallback> stepsOnlineDLSingle;
        private IList<FirmwareDownloadStepCallback> stepsOnlineDLSIS;
        private IList<FirmwareDownloadStepCallback> stepsASCDL;
        private IList<FirmwareDownloadStepCallback> stepsAudioOnlineDLChain;
        private IList<FirmwareDownloadStepCallback> stepsAudioOnlineDLSingle;
        private Restart restart;
        private DLExecuteData dlExecuteData;
        private KindOfDLItems updateItems;
        private Thread threadGetDownloadData;
        private Thread threadExecuteDownload;
        private SftpDownload sftpDownload;
        private SftpDownloadProgress sftpProgress;
        private static readonly ILog Logger = LogManager.GetLogger("Communication");
        #endregion

        #region Public Events

        /// <summary>
        /// This event fired if firmware download fails.
        /// </summary>
        public event FirmwareDLErrorEventHandler OnFirmwareDLError;
        /// <summary>
        /// This event fired if download for intercom server finished with success.
        /// </summary>
        public event ISDownloadDataEventHandler OnDownloadData;
        /// <summary>
        /// This event fired if check password fails.
        /// </summary>
        public event ISPwdFailureEventHandler OnISFailPassword;
        /// <summary>
        /// This event fired if password is needed.
        /// </summary>
        public event RequestPasswdEventHandler OnRequestPassword;
        /// <summary>
        /// This event fired if check password isn't needed.
        /// </summary>
        public event ISPasswordEventHandler OnISPassword;
        /// <summary>
        /// This event fired if software version information for intercom server is available.
        /// </summary>
        public event ISSWVersionEventHandler OnISSWVersion;
        /// <summary>
        /// This event fired if the download failed for a card.
        /// </summary>
        public event CardEventHandler OnCardFailure;
        /// <summary>
        /// This event fired if the download is finished for a card.
        /// </summary>
        public event CardFinishedEventHandler OnCardFinished;
        /// <summary>
        /// This event fired if the download progress has been changed for a card.
        /// </summary>
        public event CardProgressEventHandler OnCardProgress;
        /// <summary>
        /// This event fired if a software version information for a card is available.
        /// </summary>
        public event CardSWVersionEventHandler OnCardSWVersion;
        /// <summary>
        /// This event fired if the download continues for a card.
        /// </summary>
        public event CardEventHandler OnCardContinue;
        /// <summary>
        /// This event fired if a busy sign for a card is available.
        /// </summary>
        public event CardEventHandler OnCardWarning;
        /// <summary>
        /// This event fired if the download failed for a station.
        /// </summary>
        public event StationEventHandler OnStationFailure;
        /// <summary>
        /// This event fired if the download is finished for a station.
        /// </summary>
        public event StationFinishedEventHandler OnStationFinished;
        /// <summary>
        /// This event fired if the download progress has been changed for a station.
        /// </summary>
        public event StationProgressEventHandler OnStationProgress;
        /// <summary>
        /// This event fired if a software version information for a station is available.
        /// </summary>
        public event StationSWVersionEventHandler OnStationSWVersion;
        /// <summary>
        /// This event fired if the download continues for a station.
        /// </summary>
        public event StationEventHandler OnStationContinue;
        /// <summary>
        /// This event fired if a busy sign for a station is available.
        /// </summary>
        public event StationEventHandler OnStationWarning;
        /// <summary>
        /// This event fired if the download failed for a SIS Master.
        /// </summary>
        public event SisFailureEventHandler OnSisFailure;
        /// <summary>
        /// This event fired if the download continues for a SIS Master.
        /// </summary>
        public event SisEventHandler OnSisContinue;
        /// <summary>
        /// This event fired if a busy sign for a SIS Master is available.
        /// </summary>
        public event SisEventHandler OnSisWarning;
        /// <summary>
        /// This event fired if the download is finished for a SIS Master.
        /// </summary>
        public event SisEventHandler OnSisFinished;
        /// <summary>
        /// This event fired if the download progress has been changed for a SIS Master.
        /// </summary>
        public event SisProgressEventHandler OnSisProgress;
        /// <summary>
        /// This event fired if the download working on event has been changed.
        /// </summary>
        public event WorkingOnEventHandler OnWorkingOn;
        /// <summary>
        /// /This event fired if the state has been changed.
        /// </summary>
        public event SetStateEventHandler OnSetState;
        /// <summary>
        /// This event fired if the state for a SIS Master has been changed.
        /// </summary>
        public event SetSisStateEventHandler OnSetSisState;
        /// <summary>
        /// This event is fired when the authorization for VirtuoSIS has failed
        /// </summary>
        public event AuthorizationFailedEventHandler OnAuthorizationFailed;

        #endregion

        #region Constructor

        /// <summary>
        /// The constructor of <see cref="ISFirmwareDLMsgs"/>.
        /// </summary>
        public ISFirmwareDLMsgs()
        {
            pwdCheck = new PasswordCheck();
            pwdCheck.OnISFailPassword += new ISPwdFailureEventHandler(pwdCheck_OnISFailPassword);
            pwdCheck.OnRequestPassword += new RequestPasswdEventHandler(pwdCheck_OnRequestPassword);
            pwdCheck.OnISPassword += new ISPasswordEventHandler(pwdCheck_OnISPassword);

            subscriberCardsOldDL = new List<Defines.Cards>();
            subscriberCardsOldDL.Add(Defines.Cards.CARD_DISPAT_CARD);
            subscriberCardsOldDL.Add(Defines.Cards.CARD_SUBSCR_CARD);
            subscriberCardsOldDL.Add(Defines.Cards.CARD_VIRTUAL_SUBSCR_CARD);

            stepsGetData = new List<FirmwareDLGetDataStepCallback>();
            stepsGetData.Add(new FirmwareDLGetDataStepCallback(StartAndReadISInfo));
            stepsGetData.Add(new FirmwareDLGetDataStepCallback(CheckPassword));
            stepsGetData.Add(new FirmwareDLGetDataStepCallback(NVDirectoryRead));
            stepsGetData.Add(new FirmwareDLGetDataStepCallback(OldDownloadData));
            stepsGetData.Add(new FirmwareDLGetDataStepCallback(ConvertToStorageData));
            stepsGetData.Add(new FirmwareDLGetDataStepCallback(FilterUndesiredStations));
            stepsGetData.Add(new FirmwareDLGetDataStepCallback(GetNames));
            stepsGetData.Add(new FirmwareDLGetDataStepCallback(GetMasterObjects));

            stepsOfflineDL = new List<FirmwareDownloadStepCallback>();
            stepsOfflineDL.Add(new FirmwareDownloadStepCallback(ResetItems));
            stepsOfflineDL.Add(new FirmwareDownloadStepCallback(OnlineIntercomServers));
            stepsOfflineDL.Add(new FirmwareDownloadStepCallback(PutISsToDownload));
            stepsOfflineDL.Add(new FirmwareDownloadStepCallback(OfflineDownload));
            stepsOfflineDL.Add(new FirmwareDownloadStepCallback(RestartAllISs));
            stepsOfflineDL.Add(new FirmwareDownloadStepCallback(DownloadCheck));
            stepsOfflineDL.Add(new FirmwareDownloadStepCallback(Finish));

            stepsOnlineDLChain = new List<FirmwareDownloadStepCallback>();
            stepsOnlineDLChain.Add(new FirmwareDownloadStepCallback(ResetItems));
            stepsOnlineDLChain.Add(new FirmwareDownloadStepCallback(SetChain));
            stepsOnlineDLChain.Add(new FirmwareDownloadStepCallback(OnlineDownload));
            stepsOnlineDLChain.Add(new FirmwareDownloadStepCallback(CheckDownloadState));
            stepsOnlineDLChain.Add(new FirmwareDownloadStepCallback(ProgFlashAndRestart));
            stepsOnlineDLChain.Add(new FirmwareDownloadStepCallback(Finish));

            stepsOnlineDLSingle = new List<FirmwareDownloadStepCallback>();
            stepsOnlineDLSingle.Add(new FirmwareDownloadStepCallback(ResetItems));
            stepsOnlineDLSingle.Add(new FirmwareDownloadStepCallback(CheckOnline));
            stepsOnlineDLSingle.Add(new FirmwareDownloadStepCallback(OnlineDownload));
            stepsOnlineDLSingle.Add(new FirmwareDownloadStepCallback(CheckDownloadState));
            stepsOnlineDLSingle.Add(new FirmwareDownloadStepCallback(ProgFlashAndRestart));
            stepsOnlineDLSingle.Add(new FirmwareDownloadStepCallback(Finish));

            stepsOnlineDLSIS = new List<FirmwareDownloadStepCallback>();
            stepsOnlineDLSIS.Add(new FirmwareDownloadStepCallback(ResetItems));
            stepsOnlineDLSIS.Add(new FirmwareDownloadStepCallback(SftpFileUpload));
            stepsOnlineDLSIS.Add(new FirmwareDownloadStepCallback(DoSftpDownload));
            stepsOnlineDLSIS.Add(new FirmwareDownloadStepCallback(Finish));

            stepsASCDL = new List<FirmwareDownloadStepCallback>();
            stepsASCDL.Add(new FirmwareDownloadStepCallback(ResetItems));
            stepsASCDL.Add(new FirmwareDownloadStepCallback(ASCDownload));
            stepsASCDL.Add(new FirmwareDownloadStepCallback(Finish));

            stepsAudioOnlineDLChain = new List<FirmwareDownloadStepCallback>();
            stepsAudioOnlineDLChain.Add(new FirmwareDownloadStepCallback(CheckPrevKindOfDL));
            stepsAudioOnlineDLChain.Add(new FirmwareDownloadStepCallback(ResetItems));
            stepsAudioOnlineDLChain.Add(new FirmwareDownloadStepCallback(ValidateAudioChecksum));
            stepsAudioOnlineDLChain.Add(new FirmwareDownloadStepCallback(SetChain));
            stepsAudioOnlineDLChain.Add(new FirmwareDownloadStepCallback(OnlineDownload));
            stepsAudioOnlineDLChain.Add(new FirmwareDownloadStepCallback(CheckDownloadState));
            stepsAudioOnlineDLChain.Add(new FirmwareDownloadStepCallback(ProgFlashAudio));
            stepsAudioOnlineDLChain.Add(new FirmwareDownloadStepCallback(VerifyOnlineDownloadAudio));
            stepsAudioOnlineDLChain.Add(new FirmwareDownloadStepCallback(FinishAudioDownload));

            stepsAudioOnlineDLSingle = new List<FirmwareDownloadStepCallback>();
            stepsAudioOnlineDLSingle.Add(new FirmwareDownloadStepCallback(CheckPrevKindOfDL));
            stepsAudioOnlineDLSingle.Add(new FirmwareDownloadStepCallback(ResetItems));
            stepsAudioOnlineDLSingle.Add(new FirmwareDownloadStepCallback(ValidateAudioChecksum));
            stepsAudioOnlineDLSingle.Add(new FirmwareDownloadStepCallback(OnlineSingleDownloadAudio));
            stepsAudioOnlineDLSingle.Add(new FirmwareDownloadStepCallback(VerifyOnlineDownloadAudio));
            stepsAudioOnlineDLSingle.Add(new FirmwareDownloadStepCallback(FinishAudioDownload));

            restart = null;
        }

        #endregion

        #region Methods (protected)

        /// <summary>
        /// With this method the event <see cref="AddInBaseISEvents.OnCommunicationError"/> can be rised.
        /// </summary>
        /// <param name="isNr">Number of an intercom server.</param>
        /// <returns>Response to communication errors.</returns>
        public new CommunicationErrorResponse FireOnCommunicationError(IISNr isNr)
        {
            return base.FireOnCommunicationError(isNr);
        }

        /// <summary>
        /// With this method the event <see cref="OnFirmwareDLError"/> can be rised.
        /// </summary>
        /// <param name="firmwareDLError">Error code of firmware download.</param>
        private void FireOnFirmwareDLError(ISFirmwareDLError firmwareDLError)
        {
            FireOnFirmwareDLError((IISNr)null, firmwareDLError);
        }

        /// <summary>
        /// With this method the event <see cref="OnFirmwareDLError"/> can be rised.
        /// </summary>
        /// <param name="isNr">Number of an intercom server.</param>
        /// <param name="firmwareDLError">Error code of firmware download.</param>
        public void FireOnFirmwareDLError(IISNr isNr, ISFirmwareDLError firmwareDLError)
        {
            if (OnFirmwareDLError != null && !Canceled)
            {
                OnFirmwareDLError(isNr, firmwareDLError);
            }
        }

        /// <summary>
        /// With this method the event <see cref="OnFirmwareDLError"/> can be rised.
        /// </summary>
        /// <param name="kindOfDL">Container object for several download items.</param>
        /// <param name="firmwareDLError">Error code of firmware download.</param>
        private void FireOnFirmwareDLError(KindOfDL kindOfDL, ISFirmwareDLError firmwareDLError)
        {
            if (OnFirmwareDLError != null && !Canceled)
            {
                foreach (KindOfDLItem kindOfDLItem in kindOfDL.Items)
                {
                    FireOnFirmwareDLError(kindOfDLItem.ISNr, firmwareDLError);
                }
            }
        }

        /// <summary>
        /// With this method the event <see cref="OnDownloadData"/> can be rised.
        /// </summary>
        /// <param name="isNr">Number of an intercom server.</param>
        /// <param name="storage">Information about download items.</param>
        private void FireOnDownloadData(IISNr isNr, StorageDownloadData storage)
        {
            if (OnDownloadData != null)
            {
                OnDownloadData(isNr, storage);
            }
        }

        /// <summary>
        /// With this method the event <see cref="OnRequestPassword"/> can be rised.
        /// </summary>
        /// <param name="isNr">Number of an intercom server.</param>
        /// <param name="isRetry">Indicates if it's called for the first time.</param>
        /// <returns>Password for intercom server.</returns>
        private IPasswd FireRequestPasswordEvent(IISNr isNr, bool isRetry)
        {
            if (OnRequestPassword != null)
            {
                return OnRequestPassword(isNr, isRetry);
            }

            return null;
        }

        /// <summary>
        /// With this method the event <see cref="OnISFailPassword"/> can be rised.
        /// </summary>
        /// <param name="isNr">Number of an intercom server.</param>
        /// <param name="error">Error code of a password failure.</param>
        private void FireISFailPasswordEvent(IISNr isNr, PasswordError error)
        {
            if (OnISFailPassword != null)
            {
                OnISFailPassword(isNr, error);
            }
        }

        /// <summary>
        /// With this method the event <see cref="OnISPassword"/> can be rised.
        /// </summary>
        /// <param name="intercomServer">An Intercom Server object with a correct password.</param>
        private void FireOnISPasswordEvent(IISPasswd intercomServer)
        {
            if (OnISPassword != null)
            {
                OnISPassword(intercomServer);
            }
        }

        /// <summary>
        /// With this method the event <see cref="OnISSWVersion"/> can be rised.
        /// </summary>
        /// <param name="isNr">Number of an intercom server.</param>
        /// <param name="versions">Software version of intercom server.</param>
        private void FireOnISSWVersion(IISNr isNr, IVersionInfos versions)
        {
            if (OnISSWVersion != null)
            {
                OnISSWVersion(isNr, versions);
            }
        }

        /// <summary>
        /// Notify the gui with the event <see cref="OnWorkingOn"/>.
        /// </summary>
        /// <param name="kindOfDL">Container object for several download items.</param>
        private void FireOnWorkingOnEvent(KindOfDL kindOfDL)
        {
            if (OnWorkingOn != null)
            {
                OnWorkingOn(kindOfDL.WorkingOn);
            }
        }

        /// <summary>
        /// Notify the gui with the event <see cref="OnSetState"/>.
        /// </summary>
        /// <param name="kindOfDL">Container object for several download items.</param>
        /// <param name="dlState">State of an item download.</param>
        private void FireOnSetStateEvent(KindOfDL kindOfDL, DownloadState dlState)
        {
            if (OnSetState != null)
            {
                foreach (KindOfDLItem item in kindOfDL.Items)
                {
                    if (!item.IsFinishedOrValidated())
                    {
                        byte type = 0;

                        switch (kindOfDL.WorkingOn)
                        {
                            case DeviceTypes.SwDesktop:
                                type = (byte)item.CardType;
                                break;
                            case DeviceTypes.SwWatch:
                                type = (byte)item.CardType;
                                break;
                            case DeviceTypes.EHMServer:
                                if (item.IsSubStation())
                                {
                                    type = (byte)item.SubStationType;
                                }
                                else
                                {
                                    type = (byte)item.StationType;
                                }
                                break;
                            case DeviceTypes.SISMaster:
                                type = (byte)item.CardType;
                                break;
                        }

                        if (kindOfDL.WorkingOn == DeviceTypes.SISMaster)
                        {
                            if (OnSetSisState != null)
                            {
                                OnSetSisState(dlState, item.SerialNr);
                            }
                        }
                        else
                        {
                            OnSetState(dlState, kindOfDL.WorkingOn, item.ISNr, item.Address, type, item.IsSubStation(),
                                       item.IsExtendedClient());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Notify the gui, that the download continues, with one of the events <see cref="OnCardContinue"/> or <see cref="OnStationContinue"/>.
        /// </summary>
        /// <param name="kindOfDL">Container object for several download items.</param>
        private void FireOnContinue(KindOfDL kindOfDL)
        {
            foreach (KindOfDLItem item in kindOfDL.Items)
            {
                if (!item.IsFinishedOrValidated() && item.ItemState != ItemState.Untouched)
                {
                    switch (kindOfDL.WorkingOn)
                    {
                        case DeviceTypes.SwDesktop:
                            FireOnISContinue(item.ISNr);
                            break;
                        case DeviceTypes.SwWatch:
                            FireOnCardContinue(item.ISNr, item.Address, item.CardType);
                            break;
                        case DeviceTypes.EHMServer:
                            if (item.IsSubStation())
                            {
                                FireOnStationContinue(item.ISNr, item.Address, (byte)item.SubStationType, true,
                                                      item.IsExtendedClient());
                            }
                            else
                            {
                                FireOnStationContinue(item.ISNr, item.Address, (byte)item.StationType, false,
                                                      item.IsExtendedClient());
                            }
                            break;
                        case DeviceTypes.SISMaster:
                            FireOnSisContinue(item.SerialNr);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// With this method the event <see cref="OnCardContinue"/> can be rised.
        /// </summary>
        /// <param name="isNr">Number of an intercom server.</param>
        /// <param name="address">Address of an item containing a card.</param>
        /// <param name="cardType">Type of a card.</param>
        private void FireOnCardContinue(IISNr isNr, IAddress address, Defines.Cards cardType)
        {
            if (OnCardContinue != null)
            {
                OnCardContinue(isNr, address, cardType);
            }
        }

        /// <summary>
        /// With this method the event <see cref="OnStationContinue"/> can be rised.
        /// </summary>
        /// <param name="isNr">Number of an intercom server.</param>
        /// <param name="address">Address of an item containing a station.</param>
        /// <param name="stationType">Type of a station.</param>
        /// <param name="subStation">Indicates if the station is a sub station.</param>
        /// <param name="extendedClient">Indicates if the station is a extended client.</param>
        private void FireOnStationContinue(IISNr isNr, IAddress address, byte stationType, bool subStation,
                                           bool extendedClient)
        {
            if (OnStationContinue != null)
            {
                OnStationContinue(isNr, address, stationType, subStation, extendedClient);
            }
        }

        /// <summary>
        /// Notify the gui, that busy is set, with one of the events <see cref="OnCardWarning"/> or <see cref="OnStationWarning"/>.
        /// </summary>
        /// <param name="kindOfDL">Container object for several download items.</param>
        private void FireOnWarning(KindOfDL kindOfDL)
        {
            foreach (KindOfDLItem item in kindOfDL.Items)
            {
                if (!item.IsFinishedOrValidated() && item.ItemState != ItemState.Untouched)
                {
                    switch (kindOfDL.WorkingOn)
                    {
                        case DeviceTypes.SwDesktop:
                            FireOnISWarning(item.ISNr);
                            break;
                        case DeviceTypes.SwWatch:
                            FireOnCardWarning(item.ISNr, item.Address, item.CardType);
                            break;
                        case DeviceTypes.EHMServer:
                            if (item.IsSubStation())
                            {
                                FireOnStationWarning(item.ISNr, item.Address, (byte)item.SubStationType, true,
                                                     item.IsExtendedClient());
                            }
                            else
                            {
                                FireOnStationWarning(item.ISNr, item.Address, (byte)item.StationType, false,
                                                     item.IsExtendedClient());
                            }
                            break;
                        case DeviceTypes.SISMaster:
                            FireOnSisWarning(item.SerialNr);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// With this method the event <see cref="OnCardWarning"/> can be rised.
        /// </summary>
        /// <param name="isNr">Number of an intercom server.</param>
        /// <param name="address">Address of an item containing a card.</param>
        /// <param name="cardType">Type of a card.</param>
        private void FireOnCardWarning(IISNr isNr, IAddress address, Defines.Cards cardType)
        {
            if (OnCardWarning != null)
            {
                OnCardWarning(isNr, address, cardType);
            }
        }

        /// <summary>
        /// With this method the event <see cref="OnStationWarning"/> can be rised.
        /// </summary>
        /// <param name="isNr">Number of an intercom server.</param>
        /// <param name="address">Address of an item containing a station.</param>
        /// <param name="stationType">Type of a station.</param>
        /// <param name="subStation">Indicates if the station is a sub station.</param>
        /// <param name="extendedClient">Indicates if the station is a extended client.</param>
        private void FireOnStationWarning(IISNr isNr, IAddress address, byte stationType, bool subStation,
                                          bool extendedClient)
        {
            if (OnStationWarning != null)
            {
                OnStationWarning(isNr, address, stationType, subStation, extendedClient);
            }
        }

        /// <summary>
        /// With this method the event <see cref="OnCardFailure"/> can be rised.
        /// </summary>
        /// <param name="isNr">Number of an intercom server.</param>
        /// <param name="address">Address of an item containing a card.</param>
        /// <param name="cardType">Type of a card.</param>
        private void FireOnCardFailure(IISNr isNr, IAddress address, Defines.Cards cardType)
        {
            if (OnCardFailure != null)
            {
                OnCardFailure(isNr, address, cardType);
            }
        }

        /// <summary>
        /// With this method the event <see cref="OnCardFinished"/> can be rised.
        /// </summary>
        /// <param name="isNr">Number of an intercom server.</param>
        /// <param name="address">Address of an item containing a card.</param>
        /// <param name="cardType">Type of a card.</param>
        /// <param name="restartNeeded">Indicates, if a restart is needed for the card.</param>
        private void FireOnCardFinished(IISNr isNr, IAddress address, Defines.Cards cardType, bool restartNeeded)
        {
            if (OnCardFinished != null)
            {
                OnCardFinished(isNr, address, cardType, restartNeeded);
            }
        }

        /// <summary>
        /// With this method the event <see cref="OnCardProgress"/> can be rised.
        /// </summary>
        /// <param name="isNr">Number of an intercom server.</param>
        /// <param name="address">Address of an item containing a card.</param>
        /// <param name="cardType">Type of a card.</param>
        /// <param name="value">Donwload progress.</param>
        private void FireOnCardProgress(IISNr isNr, IAddress address, Defines.Cards cardType, byte value)
        {
            if (OnCardProgress != null)
            {
                OnCardProgress(isNr, address, cardType, value);
            }
        }

        /// <summary>
        /// With this method the event <see cref="OnCardSWVersion"/> can be rised.
        /// </summary>
        /// <param name="isNr">Number of an intercom server.</param>
        /// <param name="address">Address of an item containing a card.</param>
        /// <param name="cardType">Type of a card.</param>
        /// <param name="versions">Software version information.</param>
        private void FireOnCardSWVersion(IISNr isNr, IAddress address, Defines.Cards cardType, IVersionInfos versions)
        {
            if (OnCardSWVersion != null)
            {
                OnCardSWVersion(isNr, address, cardType, versions);
            }
        }

        /// <summary>
        /// With this method the event <see cref="OnStationFailure"/> can be rised.
        /// </summary>
        /// <param name="isNr">Number of an intercom server.</param>
        /// <param name="address">Address of an item containing a station.</param>
        /// <param name="stationType">Type of a station.</param>
        /// <param name="subStation">Indicates if the station is a sub station.</param>
        /// <param name="extendedClient">Indicates if the station is a extended client.</param>
        private void FireOnStationFailure(IISNr isNr, IAddress address, byte stationType, bool subStation,
                                          bool extendedClient)
        {
            if (OnStationFailure != null)
            {
                OnStationFailure(isNr, address, stationType, subStation, extendedClient);
            }
        }

        /// <summary>
        /// With this method the event <see cref="OnStationFinished"/> can be rised.
        /// </summary>
        /// <param name="isNr">Number of an intercom server.</param>
        /// <param name="address">Address of an item containing a station.</param>
        /// <param name="stationType">Type of a station.</param>
        /// <param name="subStation">Indicates if the station is a sub station.</param>
        /// <param name="extendedClient">Indicates if the station is a extended client.</param>
        /// <param name="restartNeeded">Indicates, if a restart is needed for the station.</param>
        private void FireOnStationFinished(IISNr isNr, IAddress address, byte stationType, bool subStation,
                                           bool extendedClient, bool restartNeeded)
        {
            if (OnStationFinished != null)
            {
                OnStationFinished(isNr, address, stationType, subStation, extendedClient, restartNeeded);
            }
        }

        /// <summary>
        /// With this method the event <see cref="OnStationProgress"/> can be rised.
        /// </summary>
        /// <param name="isNr">Number of an intercom server.</param>
        /// <param name="address">Address of an item containing a station.</param>
        /// <param name="stationType">Type of a station.</param>
        /// <param name="subStation">Indicates if the station is a sub station.</param>
        /// <param name="extendedClient">Indicates if the station is a extended client.</param>
        /// <param name="value">Download progress.</param>
        private void FireOnStationProgress(IISNr isNr, IAddress address, byte stationType, bool subStation,
                                           bool extendedClient, byte value)
        {
            if (OnStationProgress != null)
            {
                OnStationProgress(isNr, address, stationType, subStation, extendedClient, value);
            }
        }

        /// <summary>
        /// With this method the event <see cref="OnStationSWVersion"/> can be rised.
        /// </summary>
        /// <param name="isNr">Number of an intercom server.</param>
        /// <param name="address">Address of an item containing a station.</param>
        /// <param name="stationType">Type of a station.</param>
        /// <param name="subStation">Indicates if the station is a sub station.</param>
        /// <param name="extendedClient">Indicates if the station is a extended client.</param>
        /// <param name="versions">Software version information.</param>
        private void FireOnStationSWVersion(IISNr isNr, IAddress address, byte stationType, bool subStation,
                                            bool extendedClient, IVersionInfos versions)
        {
            if (OnStationSWVersion != null)
            {
                OnStationSWVersion(isNr, address, stationType, subStation, extendedClient, versions);
            }
        }

        /// <summary>
        /// With this method the event <see cref="OnSisFailure"/> can be rised.
        /// </summary>
        /// <param name="item">Container object for download items.</param>
        private void FireOnSisFailure(KindOfDLItem item)
        {
            if (OnSisFailure != null)
            {
                OnSisFailure(item);
            }
        }

        /// <summary>
        /// Notify the gui, that the download continues, with the event <see cref="OnSisContinue"/>.
        /// </summary>
        /// <param name="serialNr">Serial number of a SIS Master.</param>
        private void FireOnSisContinue(string serialNr)
        {
            if (OnSisContinue != null)
            {
                OnSisContinue(serialNr);
            }
        }

        /// <summary>
        /// Notify the gui, that busy is set, with the event <see cref="OnSisWarning"/>.
        /// </summary>
        /// <param name="serialNr">Serial number of a SIS Master.</param>
        private void FireOnSisWarning(string serialNr)
        {
            if (OnSisWarning != null)
            {
                OnSisWarning(serialNr);
            }
        }

        /// <summary>
        /// Notify the gui, that the download is finished, with the event <see cref="OnSisFinished"/>.
        /// </summary>
        /// <param name="serialNr">Serial number of a SIS Master.</param>
        private void FireOnSisFinished(string serialNr)
        {
            if (OnSisFinished != null)
            {
                OnSisFinished(serialNr);
            }
        }

        /// <summary>
        /// With this method the event <see cref="OnSisProgress"/> can be rised.
        /// </summary>
        /// <param name="serialNr">Serial number of a SIS Master.</param>
        /// <param name="value">Download progress.</param>
        private void FireOnSisProgress(string serialNr, byte value)
        {
            if (OnSisProgress != null)
            {
                OnSisProgress(serialNr, value);
            }
        }

        /// <summary>
        /// With this method the event <see cref="OnAuthorizationFailed"/> can be rised.
        /// </summary>
        /// <param name="settings">The current used sftp settings on application</param>
        private AuthorizationError FireOnAuthorizationFailed(ISftpSettings settings)
        {
            return OnAuthorizationFailed == null
                       ? AuthorizationError.Canceled
                       : OnAuthorizationFailed(settings);
        }

        /// <summary>
        /// Notify the gui, that the download failed, with one of the events <see cref="OnCardFailure"/> or <see cref="OnStationFailure"/>.
        /// </summary>
        /// <param name="kindOfDL">Container object for several download items.</param>
        private void FireOnFailure(KindOfDL kindOfDL)
        {
            foreach (KindOfDLItem item in kindOfDL.Items)
            {
                FireOnFailure(kindOfDL, item);
            }
        }

        public void FireOnFailure(KindOfDL kindOfDL, KindOfDLItem item)
        {
            if (kindOfDL != null)
            {
                switch (kindOfDL.WorkingOn)
                {
                    case DeviceTypes.SwDesktop:
                        FireOnISFail(item.ISNr);
                        break;
                    case DeviceTypes.SwWatch:
                        FireOnCardFailure(item.ISNr, item.Address, item.CardType);
                        break;
                    case DeviceTypes.EHMServer:
                        if (item.IsSubStation())
                        {
                            FireOnStationFailure(item.ISNr, item.Address, (byte)item.SubStationType, true,
                                                 item.IsExtendedClient());
                        }
                        else
                        {
                            FireOnStationFailure(item.ISNr, item.Address, (byte)item.StationType, false,
                                                 item.IsExtendedClient());
                        }
                        break;
                    case DeviceTypes.SISMaster:
                        FireOnSisFailure(item);
                        break;
                }
            }
            else
            {
                if (item.IsCard())
                {
                    FireOnCardFailure(item.ISNr, item.Address, item.CardType);
                }
                else
                {
                    if (item.IsSubStation())
                    {
                        FireOnStationFailure(item.ISNr, item.Address, (byte)item.SubStationType, true,
                                             item.IsExtendedClient());
                    }
                    else
                    {
                        FireOnStationFailure(item.ISNr, item.Address, (byte)item.StationType, false,
                                             item.IsExtendedClient());
                    }
                }
            }
        }

        /// <summary>
        /// Notify the gui, that the download is finished, with one of the events <see cref="OnCardFinished"/> or <see cref="OnStationFinished"/>.
        /// </summary>
        /// <param name="kindOfDL">Container object for several download items.</param>
        private void FireOnFinished(KindOfDL kindOfDL)
        {
            foreach (KindOfDLItem item in kindOfDL.Items)
            {
                FireOnFinished(kindOfDL, item);
            }
        }

        public void FireOnFinished(KindOfDL kindOfDL, KindOfDLItem item)
        {
            try
            {
                FireOnProgress(kindOfDL, item, 100);

                switch (kindOfDL.WorkingOn)
                {
                    case DeviceTypes.SwDesktop:
                        if (item.NeedsRestart())
                        {
                            FireOnISFinished(item.ISNr, 100, true, false, ManagedRestartConfigState.unknown);
                        }
                        else
                        {
                            FireOnISFinished(item.ISNr);
                        }
                        break;
                    case DeviceTypes.SwWatch:
                        FireOnCardFinished(item.ISNr, item.Address, item.CardType, item.NeedsRestart());
                        break;
                    case DeviceTypes.EHMServer:
                        if (item.IsSubStation())
                        {
                            FireOnStationFinished(item.ISNr, item.Address, (byte)item.SubStationType, true,
                                                  item.IsExtendedClient(), item.NeedsRestart());
                        }
                        else
                        {
                            FireOnStationFinished(item.ISNr, item.Address, (byte)item.StationType, false,
                                                  item.IsExtendedClient(), item.NeedsRestart());
                        }
                        break;
                    case DeviceTypes.SISMaster:
                        FireOnSisFinished(item.SerialNr);
                        break;
                }
            } catch (Exception e)
            {
                Logger.Error("Exception in methode \"FireOnFinished\"!", e);
            }
        }

        /// <summary>
        /// Notify the gui, with the event <see cref="OnCardProgress"/> or <see cref="OnStationProgress"/> if the download progress has been changed.
        /// </summary>
        /// <param name="kindOfDL">Container object for several download items.</param>
        /// <param name="value">Download progress.</param>
        private void FireOnProgress(KindOfDL kindOfDL, byte value)
        {
            foreach (KindOfDLItem item in kindOfDL.Items)
            {
                if (!item.Error && !item.IsFinishedOrValidated())
                {
                    FireOnProgress(kindOfDL, item, value);
                }
            }
        }

        /// <summary>
        /// Notify the gui, this method is for callbacks.
        /// </summary>
        /// <param name="kindOfDL">Container object for several download items.</param>
        /// <param name="item">Container object for a download item.</param>
        /// <param name="value">Download progress.</param>
        public void FireOnProgress(KindOfDL kindOfDL, KindOfDLItem item, byte value)
        {
            if (kindOfDL != null)
            {
                switch (kindOfDL.WorkingOn)
                {
                    case DeviceTypes.SwDesktop:
                        FireOnISProgress(item.ISNr, value);
                        break;
                    case DeviceTypes.SwWatch:
                        FireOnCardProgress(item.ISNr, item.Address, item.CardType, value);
                        break;
                    case DeviceTypes.EHMServer:
                        if (item.IsSubStation())
                        {
                            FireOnStationProgress(item.ISNr, item.Address, (byte)item.SubStationType, true,
                                                  item.IsExtendedClient(), value);
                        }
                        else
                        {
                            FireOnStationProgress(item.ISNr, item.Address, (byte)item.StationType, false,
                                                  item.IsExtendedClient(), value);
                        }
                        break;
                    case DeviceTypes.SISMaster:
                        FireOnSisProgress(item.SerialNr, value);
                        break;
                }
            }
            else
            {
                if (item.IsCard())
                {
                    FireOnCardProgress(item.ISNr, item.Address, item.CardType, value);
                }
                else
                {
                    if (item.IsSubStation())
                    {
                        FireOnStationProgress(item.ISNr, item.Address, (byte)item.SubStationType, true,
                                              item.IsExtendedClient(), value);
                    }
                    else
                    {
                        FireOnStationProgress(item.ISNr, item.Address, (byte)item.StationType, false,
                                              item.IsExtendedClient(), value);
                    }
                }
            }
        }

        /// <summary>
        /// Notify the gui, with the event <see cref="OnCardSWVersion"/> or <see cref="OnStationSWVersion"/> if software version info is available.
        /// </summary>
        /// <param name="kindOfDL">Container object for several download items.</param>
        /// <param name="item">Container object for a download item.</param>
        /// <param name="versions">Software version information.</param>
        private void FireOnSWVersion(KindOfDL kindOfDL, KindOfDLItem item, IVersionInfos versions)
        {
            if (item.NeedsRestart())
            {
                return;
            }

            switch (kindOfDL.WorkingOn)
            {
                case DeviceTypes.SwDesktop:
                    FireOnISSWVersion(item.ISNr, versions);
                    break;
                case DeviceTypes.SwWatch:
                    FireOnCardSWVersion(item.ISNr, item.Address, item.CardType, versions);
                    break;
                case DeviceTypes.EHMServer:
                    if (item.IsSubStation())
                    {
                        FireOnStationSWVersion(item.ISNr, item.Address, (byte)item.SubStationType, true,
                                               item.IsExtendedClient(), versions);
                    }
                    else
                    {
                        FireOnStationSWVersion(item.ISNr, item.Address, (byte)item.StationType, false,
                                               item.IsExtendedClient(), versions);
                    }
                    break;
            }
        }

        #endregion

        #region Events (private)

        /// <summary>
        /// Called, if check password needs a password.
        /// Delegate an user of this library.
        /// </summary>
        /// <param name="isNr">Number of an intercom server.</param>
        /// <param name="isRetry">True if this is a try after a status invalid results.</param>
        /// <returns></returns>
        private IPasswd pwdCheck_OnRequestPassword(IISNr isNr, bool isRetry)
        {
            return FireRequestPasswordEvent(isNr, isRetry);
        }

        /// <summary>
        /// Called, if check password failed because of invalid password.
        /// Delegate an user of this library.
        /// </summary>
        /// <param name="isNr">Number of an intercom server.</param>
        /// <param name="error">Error code of a password failure.</param>
        private void pwdCheck_OnISFailPassword(IISNr isNr, PasswordError error)
        {
            FireISFailPasswordEvent(isNr, error);
        }

        /// <summary>
        /// Called, if check password is successful.
        /// Delegate an user of this library.
        /// </summary>
        /// <param name="intercomServer">An intercom server with password, which results in an valid status.</param>
        private void pwdCheck_OnISPassword(IISPasswd intercomServer)
        {
            FireOnISPasswordEvent(intercomServer);
        }

        #endregion

        #region Methods IISFirmwareDLMsgs Members

        /// <summary>
        /// This method starts a thread to get the data for the firmware download.
        /// </summary>
        /// <param name="getISs">List of intercom servers.</param>
        /// <param name="dataWithNames">Indicates if the station and card names are also needed.</param>
        /// <param name="ignoreDiffPasswords">Indicates if it's allowed to process intercom servers with different passwords.</param>
        public void GetDownloadData(IList<IISPasswd> getISs, bool dataWithNames, bool ignoreDiffPasswords)
        {
            CancelEvent.Reset();

            var data = new GetDLDataThreadData(getISs, dataWithNames, ignoreDiffPasswords);
            threadGetDownloadData = new Thread(RunGetDLData);
            threadGetDownloadData.Name = "FirmwareDownloadAddIn GetDownloadData thread";
            threadGetDownloadData.Start(data);
        }

        /// <summary>
        /// This method starts a thread to execute the firmware download.
        /// </summary>
        /// <param name="firmwareFiles">List of a container object to store each loaded gethex file.</param>
        public void ExecuteDownload(IFirmwareFiles firmwareFiles)
        {
            CancelEvent.Reset();

            threadExecuteDownload = new Thread(RunExecuteDownload);
            threadExecuteDownload.Name = "FirmwareDownloadAddIn ExecuteDownload thread";
            threadExecuteDownload.Start(firmwareFiles);
        }

        /// <summary>
        /// This is the gethex file check method. The corresponding threads run through this method.
        /// </summary>
        /// <param name="dataObj">Data parameters which includes one or more intercom server objects, and flags about special conditions.</param>
        private void RunGetDLData(object dataObj)
        {
            try
            {
                var data = dataObj as GetDLDataThreadData;
                var intercomServers = data.IntercomServers;
                int isCounter = 0;

                pwdCheck.ClearUnknownPasswords();

                foreach (IISPasswd intercomServer in intercomServers)
                {
                    // Progress is measured before this server is processed; for 4 servers the
                    // third starts at 2*100/4 = 50. An empty list never enters the loop, so no
                    // division by zero happens here.
                    var lastProgress = (byte)(isCounter * 100 / intercomServers.Count);
                    ClearFurtherExecution();
                    FurtherExecution furtherExecution = FurtherExecution.Yes;

                    var dlData = new FirmwareDLGetDataStep(intercomServer, intercomServers, data.DataWithNames, data.IgnoreDiffPasswords);
                    
                    // The steps run in fixed order and each relies on data the earlier ones leave
                    // in dlData: CPU objects, then the password, then the NV directory, then the
                    // converted storage data.
                    foreach (FirmwareDLGetDataStepCallback method in stepsGetData)
                    {
                        method(dlData);

                        // A communication error only raises a warning here; whether to go on is
                        // decided by GetFurtherExecution just below.
                        if (Error != CommunicationError.NoError)
                        {
                            FireOnISWarning(intercomServer.Number);
                        }

                        furtherExecution = GetFurtherExecution(intercomServer.Number);

                        // A retry repeats the same step exactly once. If the second attempt still
                        // does not yield Yes, the checks below treat the result as No or Cancel.
                        if (furtherExecution == FurtherExecution.Retry)
                        {
                            method(dlData);

                            furtherExecution = GetFurtherExecution(intercomServer.Number);
                            if (furtherExecution == FurtherExecution.Yes)
                            {
                                FireOnISContinue(intercomServer.Number);
                                ClearFurtherExecution();
                            }
                        }

                        if (furtherExecution == FurtherExecution.No)
                        {
                            FireOnISFail(intercomServer.Number);
                            break;
                        }

                        // Cancel stops the whole run, including every remaining server, and
                        // reports the run as not finished. No on the other hand only skips this
                        // server.
                        if (furtherExecution == FurtherExecution.Cancel)
                        {
                            FireOnISFail(intercomServer.Number);
                            FireOnFirmwareDLError(intercomServer.Number, dlData.FirmwareDLError);
                            FireOnFinished(false);

                            return;
                        }

                        FireOnISProgress(intercomServer.Number, dlData.Progress);
                    }

                    // After a break, furtherExecution still holds No, so this branch reports the
                    // server as failed. Its progress is frozen at the value it had when it
                    // started.
                    if (furtherExecution == FurtherExecution.No)
                    {
                        isCounter++;

                        FireOnISFail(intercomServer.Number);
                        FireOnFirmwareDLError(intercomServer.Number, dlData.FirmwareDLError);

                        FireOnISFinished(intercomServer.Number, lastProgress);
                    }
                    else
                    {
                        isCounter++;

                        FireOnDownloadData(intercomServer.Number, dlData.DownloadData);

                        // The reported progress counts this server as done, so the last server
                        // always reports 100.
                        FireOnISFinished(intercomServer.Number, (byte) (isCounter*100/intercomServers.Count), false, true,
                                         dlData.CPUObject.SafeMode, false, ManagedRestartConfigState.unknown, false,
                                         dlData.ConnectedCPUObject.ISType);
                    }
                }

                FireOnFinished(true);
            }catch(Exception e)
            {
                Logger.Error("Exception in methode \"RunGetDLData\"!", e);
                FireOnFinished(false);
            }
        }

        /// <summary>
        /// This is the firmware download method. The corresponding threads run through this method.
        /// </summary>
        /// <param name="objFirmwareFiles">list of a container objects to store each loaded gethex file.</param>
        private void RunExecuteDownload(object objFirmwareFiles)
        {
            var firmwareFiles = (IFirmwareFiles)objFirmwareFiles;
            IOnlineIntercomServers onlineIss = null;
            IISNr connectedISNr = null;

            // An online run asks the bus which servers are online and downloads through the
            // connected server. An immediate offline run has no connected server, so the first
            // data element of the first file stands in for it.
            if (!firmwareFiles.ImmediateOfflineDownload)
            {
                onlineIss = MessageLayer.ISMessages.GetOnlineIntercomServers();

                if (((IMessageGroup)MessageLayer.ISMessages).Error != CommunicationError.NoError)
                {
                    FireOnFirmwareDLError(ISFirmwareDLError.UnknownError);
                    FireOnFinished(false);
                    return;
                }

                connectedISNr = MessageLayer.ConnectedISNumber;
            }
            else if (firmwareFiles.Count > 0 && firmwareFiles[0].Data.Count > 0)
            {
                connectedISNr = firmwareFiles[0].Data[0].ISPasswd.Number;
            }
            else
            {
                FireOnFirmwareDLError(ISFirmwareDLError.UnknownError);
                FireOnFinished(false);
                return;
            }

            // CreateDownloadExecuteData returns null when it throws. The run then ends as
            // failed.
            dlExecuteData = CreateDownloadExecuteData(firmwareFiles, onlineIss, connectedISNr);
            if (dlExecuteData == null)
            {
                FireOnFirmwareDLError(ISFirmwareDLError.UnknownError);
                FireOnFinished(false);
                return;
            }

            int i = 0;
			// Every kind of download is marked Pending before any of them starts, so the user
			// interface shows the whole queue at once.
			foreach (KindOfDL dl in dlExecuteData.KindOfDLs)
			{
                FireOnSetStateEvent(dl, DownloadState.Pending);
			}

            byte currentProgress = 0;
            KindOfDL lastKindOfDL = null;

            foreach (KindOfDL kindOfDL in dlExecuteData.KindOfDLs)
			{
			    var tickCountStart = DateTime.Now.Ticks;
                i++;
				// Progress is the share of kinds of download reached so far; with 3 kinds the
				// values are 33, 66 and 100.
				currentProgress = (byte)((i * 100) / dlExecuteData.KindOfDLs.Count);
                ClearFurtherExecution();

                // If the file cannot be loaded, only this kind of download is skipped, and its
                // items are reported with an error.
                if (!dlExecuteData.LoadGEHFile(kindOfDL, connectedISNr))
                {
                    FireOnFirmwareDLError(kindOfDL, ISFirmwareDLError.UnknownError);
                    FireOnProgress(currentProgress);
                    continue;
                }

                // The Restart helper is created lazily on the first kind of download and then
                // reused for the rest of this object's life.
                if (restart == null)
                {
                    restart = new Restart((IISRestartMsgs)MessageLayer.GetMessageGroup(typeof(IISRestartMsgs)), this);
                }

                FireOnWorkingOnEvent(kindOfDL);
                
                var downloadStep = new FirmwareDownloadStep(kindOfDL, dlExecuteData, connectedISNr, firmwareFiles, lastKindOfDL, firmwareFiles.WaitTime, firmwareFiles.RestartGracefully);

                // The step list is chosen in this order: offline first, then the ASC file format,
                // then the download type and file type, then chain versus single. Both a Normal
                // download and an Audioblock download need an online non-ASC file.
                IList<FirmwareDownloadStepCallback> downloadSteps = null;
                if (kindOfDL.DLWorker.IsOfflineDownload)
                {
                    downloadSteps = stepsOfflineDL;
                }
                else
                {
                    if (!kindOfDL.GEHFile.IsGTEL_ASCFile)
                    {
                        if (firmwareFiles.TypeOfDownload == DownloadType.Normal)
                        {
                            if (kindOfDL.GEHFile.FileType == DownloadFileType.HexSis)
                            {
                                downloadSteps = stepsOnlineDLSIS;
                            }
                            else
                            {
                                if (!kindOfDL.SingleDownload)
                                {
                                    downloadSteps = stepsOnlineDLChain;
                                }
                                else
                                {
                                    downloadSteps = stepsOnlineDLSingle;
                                    // A single download addresses its first item's server directly
                                    // instead of going through the connected server.
                                    if (downloadStep.KindOfDL.Items.Count > 0)
                                    {
                                        downloadStep.WorkingISNr = downloadStep.KindOfDL.Items[0].ISNr;
                                    }
                                }
                            }
                        }
                        else if (firmwareFiles.TypeOfDownload == DownloadType.Audioblock)
                        {
                            // Any other download type leaves downloadSteps null, and the foreach
                            // below would throw on it.
                            downloadSteps = (!kindOfDL.SingleDownload) ? stepsAudioOnlineDLChain : stepsAudioOnlineDLSingle;
                        }
                    }
                    else
                    {
                        downloadSteps = stepsASCDL;
                    }
                }

                var furtherExecution = FurtherExecution.Yes;

                // The whole step list is repeated until every item is downloaded. Items that
                // failed are set back to their starting state by ResetItems on the next pass.
                while (!downloadStep.KindOfDL.AllItemsDownloaded(true))
                {
                    ClearFurtherExecution();

                    FireOnContinue(downloadStep.KindOfDL);
                    foreach (FirmwareDownloadStepCallback method in downloadSteps)
                    {
                        // The repeat-breaks flag is cleared before each step. OnlineDownload sets
                        // it again for its own duration.
                        ResetRepeatBreaksCurrent();

                        method(downloadStep);

                        // Once every item is downloaded, the remaining steps of this pass are
                        // skipped. That is why Finish does not need to run after a successful
                        // early stop.
                        if (downloadStep.KindOfDL.AllItemsDownloaded(false))
                        {
                            currentProgress = 100;
                            break;
                        }

                        if (Error != CommunicationError.NoError)
                        {
                            FireOnWarning(downloadStep.KindOfDL);
                        }

                        furtherExecution = GetFurtherExecution(downloadStep.WorkingISNr);

                        if (furtherExecution == FurtherExecution.Retry)
                        {
                            Logger.DebugFormat("ISFirmwareDL.RunExecuteDownload retry method {0}", method.Method.Name);
                            method(downloadStep);

                            furtherExecution = GetFurtherExecution(downloadStep.WorkingISNr);
                            if (furtherExecution == FurtherExecution.Yes)
                            {
                                FireOnContinue(downloadStep.KindOfDL);
                                ClearFurtherExecution();
                            }
                        }

                        if (furtherExecution == FurtherExecution.No)
                        {
                            FireOnFailure(downloadStep.KindOfDL);
                            break;
                        }

                        // Cancel aborts everything. Servers already marked as needing a restart
                        // are still restarted before returning, so they do not stay in a
                        // half-updated state.
                        if (furtherExecution == FurtherExecution.Cancel)
                        {
                            FireOnFailure(downloadStep.KindOfDL);
                            FireOnFirmwareDLError(downloadStep.KindOfDL, downloadStep.FirmwareDLError);
                            FireOnFinished(false);

                            RequiredISRestarts(dlExecuteData.KindOfDLs, connectedISNr, firmwareFiles.WaitTime,
                                               firmwareFiles.RestartGracefully, firmwareFiles.ManualRestart);

                            return;
                        }

                        FireOnProgress(downloadStep.KindOfDL, downloadStep.Progress);
                    }

                    // A pass that ended with anything other than Yes counts as failed. The error
                    // event is raised only once the kind of download allows no further retry.
                    if (furtherExecution != FurtherExecution.Yes)
                    {
                        FireOnFailure(downloadStep.KindOfDL);

                        if (!downloadStep.KindOfDL.IsRetryPossible())
                        {
                            FireOnFirmwareDLError(downloadStep.KindOfDL, downloadStep.FirmwareDLError);
                        }
                    }
                }
                var tickCountStop = DateTime.Now.Ticks;
                var ticksCount = tickCountStop - tickCountStart;
                // DateTime ticks are 100 ns each, so dividing by 10000 gives milliseconds; for
                // example, 25,000,000 ticks is 2500 ms.
                Logger.InfoFormat("Download needs {0} milliseconds. {1} {2}", ticksCount/10000L, kindOfDL.Items.Count, kindOfDL.WorkingOn.ToString());
                // Items still not finished or validated after the loop are reported as failures
                // one by one.
                if (downloadStep.KindOfDL.ItemsToDownload > 0)
				{
                    foreach (KindOfDLItem item in downloadStep.KindOfDL.Items)
                    {
                        if (!item.IsFinishedOrValidated())
                        {
                            FireOnFailure(downloadStep.KindOfDL, item);
                        }
                    }
                }

                // An immediate offline download has no connection to read versions back from, so
                // the user interface is not refreshed with new versions.
                if (!downloadStep.ImmediateOfflineDL)
                {
                    UpdateGUI(kindOfDL, downloadStep.WorkingISNr);
                }

                if (currentProgress != 100)
                {
                    FireOnProgress(currentProgress);
                }

                lastKindOfDL = kindOfDL;
            }

            // Restarts that were put off for the whole run, meaning items flashed without a
            // restart, happen only after every kind of download is done.
            RequiredISRestarts(dlExecuteData.KindOfDLs, connectedISNr, firmwareFiles.WaitTime, firmwareFiles.RestartGracefully,
                               firmwareFiles.ManualRestart);
            FireOnProgress(currentProgress);
            FireOnFinished(true);
        }

        #endregion

        #region GetDownloadData step callbacks

        /// <summary>
        /// Firmware download - GetDownloadData - read maintenance channel and requests soft- and hardware versions
        /// </summary>
        private void StartAndReadISInfo(FirmwareDLGetDataStep step)
        {
            if (step == null || step.IntercomServer == null)
            {
                return;
            }

            try
            {
                ICPUObject cpuObject = null;
                IComment comment = null;
                // Server 0 is asked first to get the CPU object of the directly connected server.
                // Its ISType is reported later on, next to the selected server's data.
                StartAndReadISInfo(new ISNr(0), out cpuObject);
                step.ConnectedCPUObject = cpuObject;
                StartAndReadISInfo(step.IntercomServer.Number, out cpuObject, out comment, false);
                step.CPUObject = cpuObject;

                step.Progress = 5;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.StartAndReadISInfo.", e);
                step.FirmwareDLError = ISFirmwareDLError.GetInitialInformationError;
            }
        }

        /// <summary>
        /// Firmware download - GetDownloadData - check the password of an intercom server depending on the given user of the event <see cref="AddInBaseISEvents.OnRequestPassword"/>.
        /// </summary>
        private void CheckPassword(FirmwareDLGetDataStep step)
        {
            // If the password check fails, the run moves on with No, which skips the remaining
            // steps for this server. An exception here only sets the error code.
            try
            {
                if (!pwdCheck.CheckPassword(step.CPUObject, step.IntercomServer, step.IntercomServers, step.IgnoreDiffPasswords))
                {
                    Logger.Error("Check password failed for intercomserver " + step.IntercomServer.Number);
                    step.FirmwareDLError = ISFirmwareDLError.CheckPasswordError;
                    FurtherExecution = FurtherExecution.No;
                    
                    step.Progress = 0;
                    return;
                }

                step.Progress = 10;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.CheckPassword.", e);
                step.FirmwareDLError = ISFirmwareDLError.CheckPasswordError;
            }
        }

        /// <summary>
        /// Firmware download - GetDownloadData - read the NVDirectory information.
        /// </summary>
        private void NVDirectoryRead(FirmwareDLGetDataStep step)
        {
            try
            {
                // This sends the password and software version that the first step read from the
                // server. It throws if that step failed and left CPUObject null.
                INVDirData nvDirData = MessageLayer.ISMessages.NVDirectoryReadDownload(step.IntercomServer.Number, step.CPUObject.Password, step.CPUObject.SoftwareVersion);
                if (nvDirData == null)
                {
                    CommunicationError error = ((IMessageGroup)MessageLayer.ISMessages).Error;

                    if (error != CommunicationError.NoError)
                    {
                        Error = error;
                    }
                    else
                    {
                        Error = CommunicationError.UnknownError;
                    }

                    step.FirmwareDLError = ISFirmwareDLError.NVDirReadDataError;
                    step.Progress = 0;
                    return;
                }

                step.NVDirData = nvDirData;

                // The progress values differ by path. The old layout still has to poll every slot
                // and multiplies progress by 3 later on: 20 becomes 60 with names, 30 becomes 90
                // without.
                if(nvDirData.DownloadData.IsOldDownload)
                {
                    if (step.DataWithNames)
                    {
                        step.Progress = 20;
                    }
                    else
                    {
                        step.Progress = 30;
                    }
                }
                else
                {
                    if (step.DataWithNames)
                    {
                        step.Progress = 60;
                    }
                    else
                    {
                        step.Progress = 90;
                    }
                }

                // Servers with software version 2.3.0 or later also report how many pre-audio card
                // blocks they have.
                var versionCheck = ISVersionCheck.Check(step.CPUObject, 2, 3, 0, VersionCheckOption.SoftwareOnly);
                if (versionCheck)
                {
                    var preAudioCardBlockCount = MessageLayer.DownloadMsgs.GetPreAudioCardBlockCount(step.IntercomServer.Number);

                    // nvDirData was checked for null above, so this branch never runs. The block
                    // count is stored even if reading it failed.
                    if (nvDirData == null)
                    {
                        var error = ((IMessageGroup)MessageLayer.ISMessages).Error;

                        if (error != CommunicationError.NoError)
                        {
                            Error = error;
                            step.FirmwareDLError = ISFirmwareDLError.NVDirReadDataError;
                            step.Progress = 0;
                            return;
                        }
                    }

                    step.PreAudioCardBlocks = preAudioCardBlockCount;
                }

            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.NVDirectoryRead.", e);
                step.FirmwareDLError = ISFirmwareDLError.NVDirReadDataError;
                Error = CommunicationError.UnknownError;
            }
        }

        /// <summary>
        /// Firmware download - GetDownloadData - read the download information about all connected cards and stations of the checking intercom server (only IS without NV directory).
        /// </summary>
        private void OldDownloadData(FirmwareDLGetDataStep step)
        {
            try
            {
                if (step.NVDirData.DownloadData.IsOldDownload)
                {
                    double currentProgress = step.Progress;
                    // This is the target value this step works toward; after the step, Progress is
                    // set to the same value by multiplying by 3.
                    double progressDivider = step.Progress * 3;

                    step.NVDirData.DownloadData.Cards.Clear();
                    step.NVDirData.DownloadData.Stations.Clear();

                    // Slots 0 to MAX_SLOT (15) are polled, which makes 16 requests. Progress goes
                    // up by one point per slot.
                    for (byte slot = 0; slot <= MAX_SLOT; slot++)
                    {
                        var card = MessageLayer.ISMessages.GetCardFromSlot(step.IntercomServer.Number, slot, 1, 31);
                        // If the first address range answers with UnknownError, the second range
                        // is tried for the same slot. Any other error leaves card null.
                        if (card == null && ((IMessageGroup)MessageLayer.ISMessages).Error == CommunicationError.UnknownError)
                        {
                            card = MessageLayer.ISMessages.GetCardFromSlot(step.IntercomServer.Number, slot, 113, 127);
                            if (card == null)
                            {
                                Error = ((IMessageGroup)MessageLayer.ISMessages).Error;
                                if (Error != CommunicationError.NoError)
                                {
                                    step.FirmwareDLError = ISFirmwareDLError.OldDataReadCardsError;
                                    return;
                                }
                            }
                        }

                        if (Canceled)
                        {
                            step.Progress = 0;
                            return;
                        }

                        // This dereferences card. A null card with no error recorded would throw,
                        // and the catch below would then set the card-read error.
                        if (card.Online != Tristate.False) // online/NA
                        {
                            step.NVDirData.DownloadData.Cards.Add(card);
                        }

                        currentProgress++;
                        FireOnISProgress(step.IntercomServer.Number, (byte)currentProgress);
                    }

                    var lastProgress = (byte)currentProgress;
                    // The remaining progress is split evenly across the cards. For example, going
                    // from 36 to 60 with 4 cards gives 6 per card. With no cards the division
                    // yields infinity, but the loop below never runs.
                    var progressStep = (progressDivider-currentProgress)/step.NVDirData.DownloadData.Cards.Count;
                    foreach (IDownloadDataCard card in step.NVDirData.DownloadData.Cards)
                    {
                        bool subscriberCard = false;
                        foreach (Defines.Cards cardType in subscriberCardsOldDL)
                        {
                            if (card.Tag == (byte)cardType)
                            {
                                subscriberCard = true;
                                break;
                            }
                        }

                        if (subscriberCard)
                        {
                            // A subscriber-type card carries up to POSITIONS (4) stations. Each
                            // station poll takes a quarter of that card's share of the progress.
                            for (byte position = 0; position < POSITIONS; position++)
                            {
                                // The slot is the upper nibble of the card address; for example,
                                // address 0x35 is slot 3.
                                var station = MessageLayer.ISMessages.GetStationFromSlotPosition(step.IntercomServer.Number, (byte)(card.Address.Number >> 4), position);
                                if (station == null)
                                {
                                    // After an error, the same position is asked one more time.
                                    // Only if that second request fails too does the step end with
                                    // the card-read error.
                                    if (((IMessageGroup) MessageLayer.ISMessages).Error !=
                                        CommunicationError.NoError)
                                    {
                                        station =
                                            MessageLayer.ISMessages.GetStationFromSlotPosition(
                                                step.IntercomServer.Number, (byte) (card.Address.Number >> 4),
                                                position);
                                        if (station == null)
                                        {
                                            Error = ((IMessageGroup) MessageLayer.ISMessages).Error;
                                            if (Error != CommunicationError.NoError)
                                            {
                                                step.FirmwareDLError = ISFirmwareDLError.OldDataReadCardsError;
                                                return;
                                            }
                                        }
                                    }
                                }

                                if (Canceled)
                                {
                                    step.Progress = 0;
                                    return;
                                }

                                // Stations whose online state is False are left out. Online and
                                // not-available stations are both kept.
                                if (station != null && station.Online != Tristate.False) // online/NA
                                {                                    
                                    step.NVDirData.DownloadData.Stations.Add(station);
                                }

                                currentProgress += progressStep/POSITIONS;
                                if (lastProgress != (byte)currentProgress)
                                {
                                    FireOnISProgress(step.IntercomServer.Number, (byte)currentProgress);
                                    lastProgress = (byte)currentProgress;
                                }
                            }
                        }
                        else
                        {
                            currentProgress += progressStep;
                            if (lastProgress != (byte)currentProgress)
                            {
                                FireOnISProgress(step.IntercomServer.Number, (byte)currentProgress);
                                lastProgress = (byte)currentProgress;
                            }
                        }
                    }

                    // This matches the progressDivider target above: 20 becomes 60 and 30 becomes
                    // 90.
                    step.Progress *= 3;
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.OldDownloadData.", e);
                step.FirmwareDLError = ISFirmwareDLError.OldDataReadCardsError;
            }
        }

        /// <summary>
        /// Firmware download - GetDownloadData - storing the infomation about download in an object an order it lately.
        /// </summary>
        private void ConvertToStorageData(FirmwareDLGetDataStep step)
        {
            try
            {
                // The callback GetSisInformations is handed over so the conversion can look up
                // serial numbers and SIS versions for each server.
                step.DownloadData = NVDirectory.DownloadData(step.NVDirData, step.PreAudioCardBlocks, GetSisInformations);

                // A null result only marks the error. The DataWithNames check below still runs,
                // and the next step then works on null data.
                if (step.DownloadData == null)
                {
                    step.FirmwareDLError = ISFirmwareDLError.ConvertDataError;
                    Error = CommunicationError.UnknownError;
                    step.Progress = 0;
                }

                if (!step.DataWithNames)
                {
                    step.Progress = 100;
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.ConvertToStorageData.", e);
                step.FirmwareDLError = ISFirmwareDLError.ConvertDataError;
                Error = CommunicationError.UnknownError;
            }
        }

        /// <summary>
        /// Firmware Download - gets SiS relating information
        /// CPU Object serial number, SIS Version
        /// </summary>
        private void GetSisInformations(IISNr isNr, out string serialNr, out IVersionInfo version)
        {
            serialNr = String.Empty;
            version = null;

            if (MessageLayer == null || MessageLayer.ISMessages == null)
            {
                return;
            }

            try
            {
                ICPUObject cpuObject = MessageLayer.ISMessages.GetCPUObject(isNr);

                if (cpuObject == null)
                {
                    CommunicationError error = ((IMessageGroup)MessageLayer.ISMessages).Error;

                    if (error != CommunicationError.NoError)
                    {
                        Error = error;
                        return;
                    }
                }
                else
                {
                    serialNr = cpuObject.SerialNr;
                }

                var sisVersionText = String.Empty;
                // Only ISType 10 may report version 0.0 in its CPU object. In that case the real
                // SIS version text is read separately, using the serial number as a key.
                if (cpuObject != null && cpuObject.ISType == 10)
                {
                    IVersionInfo sisSoftwareVersion = cpuObject.SoftwareVersionSIS;
                    if (sisSoftwareVersion != null && sisSoftwareVersion.Major == 0 && sisSoftwareVersion.Minor == 0)
                    {
                        // Convert.ToUInt32 throws on a serial number that is not numeric. The
                        // catch below then leaves version null.
                        uint serialNumber = Convert.ToUInt32(cpuObject.SerialNr);
                        sisVersionText = GetSISVERObject(isNr, serialNumber);
                    }
                }

                // A text-based version object is made when there is no CPU object or when the
                // separate read produced text. Otherwise the version from the CPU object is used.
                version = (cpuObject == null || sisVersionText.Length != 0)
                              ? new SISVersionInfo {SISVersionString = sisVersionText}
                              : cpuObject.SoftwareVersionSIS;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.GetSisInformations.", e);
            }
        }

        /// <summary>
        /// Firmware download - GetDownloadData - filter undesired stations from list of additional CCT stations.
        /// </summary>
        private void FilterUndesiredStations(FirmwareDLGetDataStep step)
        {
            try
            {
                foreach(var station in step.DownloadData.Stations)
                {
                    // SIS stations of the additional-CCT subtype are marked as not used so the
                    // download does not target them.
                    if (station.StationType == (byte)Defines.StationTypes.ST_SIS && station.SubStationType == (byte)SubStationTypes.SUB_ADDITIONAL_CCT)
                    {
                        station.SubStationType = (byte)SubStationTypes.NOT_USED;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.FilterUndesiredStations.", e);
            }
        }

        /// <summary>
        /// Firmware download - GetDownloadData - read all names of cards and stations.
        /// </summary>
        private void GetNames(FirmwareDLGetDataStep step)
        {
            try
            {
                if (step.DataWithNames)
                {
                    int itemCount = step.DownloadData.Cards.Count + step.DownloadData.Stations.Count;
                    double currentProgress = step.Progress;
                    // The progress still left up to 100 is spread over all cards and stations.
                    // With 0 items the step is infinity, but then neither loop runs.
                    var progressStep = (100d - currentProgress)/itemCount;
                    byte lastProgress = 0;

                    foreach (StorageCardData card in step.DownloadData.Cards)
                    {
                        if (!GetComment(card, step.IntercomServer.Number, ref currentProgress, ref progressStep,
                                        ref lastProgress))
                        {
                            step.FirmwareDLError = ISFirmwareDLError.CommentError;
                            step.Progress = 0;
                            return;
                        }

                        if (Canceled)
                        {
                            step.Progress = 0;
                            return;
                        }
                    }

                    foreach (StorageStationData station in step.DownloadData.Stations)
                    {
                        if (!GetComment(station, step.IntercomServer.Number, ref currentProgress, ref progressStep,
                                        ref lastProgress))
                        {
                            step.FirmwareDLError = ISFirmwareDLError.CommentError;
                            step.Progress = 0;
                            return;
                        }

                        if (Canceled)
                        {
                            step.Progress = 0;
                            return;
                        }
                    }
                }

                step.Progress = 95;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.GetNames.", e);
                step.FirmwareDLError = ISFirmwareDLError.CommentError;
            }
        }

        /// <summary>
        /// Firmware download - GetDownloadData - read the SiS master objects.
        /// </summary>
        private void GetMasterObjects(FirmwareDLGetDataStep step)
        {
            try
            {
                foreach (var sisCard in step.DownloadData.Cards.OfType<StorageSisCardData>())
                {
                    var masterObjects = new SisMasterObjects();
                    var masterData = masterObjects.GetData(MessageLayer, sisCard.ISNr);

                    if (masterData != null)
                    {
                        sisCard.SSHPort = masterData.SSHPort;
                        sisCard.BridgeIP = masterData.BridgeIP;
                        if (!string.IsNullOrEmpty(masterData.LanbevelSisVersion))
                        {
                            sisCard.SisSoftwareVersion = new SISVersionInfo(masterData.LanbevelSisVersion);
                        }
                        else
                        {
                            // Without a version string from the master, the version is built from
                            // the old major version, with the sub-version lowered by one and never
                            // going below 0. For example, 3.2 sub 4 becomes "3.2.3".
                            int subVersion = sisCard.MajorSVOld.SubVersion > 0 ? sisCard.MajorSVOld.SubVersion - 1 : 0;
                            string sisVersionString = sisCard.MajorSVOld.Major + @"." + sisCard.MajorSVOld.Minor + @"." + subVersion;
                            sisCard.SisSoftwareVersion = new SISVersionInfo(sisVersionString);
                        }
                    }
                }

                step.Progress = 100;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in GetMasterObjects.", e);
            }
        }

        /// <summary>
        /// Reads the name of a card or station and updates the progress.
        /// </summary>
        /// <param name="storageData">Card or station whose name is read.</param>
        /// <param name="isNr">Number of an intercom server.</param>
        /// <param name="progress">Current progress.</param>
        /// <param name="progressStep">Progress added per item.</param>
        /// <param name="currentProgress">Last reported progress.</param>
        /// <returns>True if the name was read, otherwise false.</returns>
        private bool GetComment(StorageCommonDLData storageData, IISNr isNr, ref double progress, ref double progressStep, ref byte currentProgress)
        {
            try
            {
                IComment comment = MessageLayer.ISMessages.GetComment(isNr, storageData.Address);
                if (comment == null)
                {
                    Error = ((IMessageGroup)MessageLayer.ISMessages).Error;
                    return false;
                }

                if (Canceled)
                {
                    return false;
                }

                storageData.Name = comment.Comment;
                progress += progressStep;
                // An event is raised only when the integer part of the progress changes, which
                // avoids floods of events for small steps.
                if (currentProgress != (byte)progress)
                {
                    FireOnISProgress(isNr, (byte)progress);
                    currentProgress = (byte)progress;
                }

                return true;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.GetComment.", e);
            }

            return false;
        }

        #endregion

        #region FirmwareDownload step callbacks

        /// <summary>
        /// Firmware download - reset the download states of the several download items.
        /// </summary>
        private void ResetItems(FirmwareDownloadStep step)
        {
            try
            {
                // Idle is reported only for items that are not yet finished or validated, so
                // completed items keep their final state in the user interface.
                FireOnSetStateEvent(step.KindOfDL, DownloadState.Idle);
                step.KindOfDL.ResetAllNotFinishedItemStates();
                step.Progress = 0;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.ResetItems.", e);
                step.FirmwareDLError = ISFirmwareDLError.ResetItemsError;
            }
        }

        /// <summary>
        /// Firmware download - finish the download and sets the item download states to the correct value.
        /// </summary>
        private void Finish(FirmwareDownloadStep step)
        {
            try
            {
                step.KindOfDL.SetAllItemsState(ItemState.Finished);

                // Items that failed (error flag set) are not set to Finished and not reported as
                // finished.
                foreach (KindOfDLItem item in step.KindOfDL.Items)
                {
                    if (item.IsFinishedOrValidated())
                    {
                        FireOnFinished(step.KindOfDL, item);
                    }
                }

                step.Progress = 100;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.Finish.", e);
                step.FirmwareDLError = ISFirmwareDLError.UnknownError;
            }
        }

        /// <summary>
        /// Firmware download - download the firmware file direct (Command ASCDownload) to each item.
        /// </summary>
        private void ASCDownload(FirmwareDownloadStep step)
        {
            try
            {
                var furtherExecution = FurtherExecution.Yes;

                ILoadedGEHData loadedGEHData = step.ExecuteData.GetLoadedGEHData(step.KindOfDL);

                // Each item is sent the whole file. A failed item is reported and skipped, while
                // Cancel ends the step for all items.
                foreach (KindOfDLItem item in step.KindOfDL.Items)
                {
                    if (Canceled)
                    {
                        step.Progress = 0;
                        return;
                    }

                    if (item.IsFinishedOrValidated())
                    {
                        continue;
                    }

                    if (!StartASCDownloadMsg(step.ConnectedISNr, item.ISNr, item.Address, (byte)loadedGEHData[0].Counter))
                    {
                        furtherExecution = GetFurtherExecution(step.ConnectedISNr);
                        if (furtherExecution == FurtherExecution.Cancel)
                        {
                            FurtherExecution = furtherExecution;
                            if (!Canceled)
                            {
                                step.FirmwareDLError = ISFirmwareDLError.OnlineDLError;
                            }

                            step.Progress = 0;
                            return;
                        }

                        item.Error = true;
                        FireOnFailure(step.KindOfDL, item);
                        FireOnFirmwareDLError(step.KindOfDL, ISFirmwareDLError.OnlineDLError);
                        continue;
                    }

                    LoadedGEHDataLine lastLine = null;
                    bool doError = false;
                    int count = 0;

                    // Lines are sent one behind: each message carries the previous line together
                    // with the counter of the current line. The last line is sent after the loop
                    // with the last-message flag set.
                    foreach (LoadedGEHDataLine loadedGEHDataLine in loadedGEHData)
                    {
                        if (lastLine != null)
                        {
                            if (
                                !ASCDownloadMsg(step.ConnectedISNr, item.ISNr, item.Address, false,
                                                (byte)loadedGEHDataLine.Counter, (byte)lastLine.Counter, lastLine.Data))
                            {
                                furtherExecution = GetFurtherExecution(step.ConnectedISNr);
                                if (furtherExecution == FurtherExecution.Cancel)
                                {
                                    FurtherExecution = furtherExecution;
                                    if (!Canceled)
                                    {
                                        step.FirmwareDLError = ISFirmwareDLError.OnlineDLError;
                                    }

                                    step.Progress = 0;
                                    return;
                                }
                                doError = true;
                                item.Error = true;
                                FireOnFailure(step.KindOfDL, item);
                                FireOnFirmwareDLError(step.KindOfDL, ISFirmwareDLError.OnlineDLError);
                                break;
                            }

                            if (Canceled)
                            {
                                step.Progress = 0;
                                return;
                            }

                            // Progress for each line is held below 100 (count*99/total). The final
                            // 100 is sent only after the last line has been accepted.
                            byte progress = (byte)((count * 99) / loadedGEHData.Count);
                            FireOnProgress(step.KindOfDL, item, progress);
                            count++;
                        }

                        lastLine = loadedGEHDataLine;
                    }

                    if (!doError)
                    {
                        if (lastLine != null && !ASCDownloadMsg(step.ConnectedISNr, item.ISNr, item.Address, true, 0, (byte) lastLine.Counter, lastLine.Data))
                        {
                            furtherExecution = GetFurtherExecution(step.ConnectedISNr);
                            if (furtherExecution == FurtherExecution.Cancel)
                            {
                                FurtherExecution = furtherExecution;
                                if (!Canceled)
                                {
                                    step.FirmwareDLError = ISFirmwareDLError.OnlineDLError;
                                }

                                step.Progress = 0;
                                return;
                            }

                            item.Error = true;
                            FireOnFailure(step.KindOfDL, item);
                            FireOnFirmwareDLError(step.KindOfDL, ISFirmwareDLError.OnlineDLError);
                            continue;
                        }

                        FireOnProgress(step.KindOfDL, item, 100);
                        FireOnFinished(step.KindOfDL, item);
                    }
                }

                // This sets every item to Downloaded except the items that failed above (their
                // error flag is set); the next pass tries those again.
                step.KindOfDL.SetAllItemsState(ItemState.Downloaded);
                step.Progress += 100;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.ASCDownload.", e);
                step.FirmwareDLError = ISFirmwareDLError.OnlineDLError;
            }
        }

        /// <summary>
        /// Firmware download - get the online intercom server informations.
        /// </summary>
        private void OnlineIntercomServers(FirmwareDownloadStep step)
        {
            try
            {
                if(step.ImmediateOfflineDL) // Don't use this method.
                {
                    return;
                }

                IOnlineIntercomServers onlineIss = MessageLayer.ISMessages.GetOnlineIntercomServers();
                if (onlineIss == null)
                {
                    step.FirmwareDLError = ISFirmwareDLError.GetOnlineISError;
                    Error = ((IMessageGroup)MessageLayer.ISMessages).Error;
                    return;
                }

                step.OnlineISs = onlineIss;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.OnlineIntercomServers.", e);
                step.FirmwareDLError = ISFirmwareDLError.GetOnlineISError;
            }
        }

        /// <summary>
        /// Firmware download - put the intercom servers in the downloading mode
        /// </summary>
        private void PutISsToDownload(FirmwareDownloadStep step)
        {
            try
            {
                // The return value is a wait time in seconds. Zero or a negative value means the
                // request failed.
                var number = MessageLayer.DownloadMsgs.PutISsToDownload(step.KindOfDL.GEHFile.RevisionType);

                if (number <= 0)
                {
                    Error = ((IMessageGroup)MessageLayer.DownloadMsgs).Error;
                    step.FirmwareDLError = ISFirmwareDLError.PutToDownload;
                    step.Progress = 0;
                    return;
                }

                byte currentProgress = 0;

                for (ushort delay = 1; delay <= number; delay++)
                {
                    // The wait is spread over progress 0 to 5; for example, with 10 seconds the
                    // progress becomes 1 at seconds 2, 4, 6 and so on.
                    byte progress = (byte) ((5*delay)/number);
                    if (currentProgress != progress)
                    {
                        FireOnProgress(step.KindOfDL, progress);
                        currentProgress = progress;
                    }

                    if (Canceled)
                    {
                        step.Progress = 0;
                        return;
                    }

                    Thread.Sleep(1000);
                }

                step.KindOfDL.SetAllItemsState(ItemState.PutToDownload);
                step.Progress = 5;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.PutISsToDownload.", e);
                step.FirmwareDLError = ISFirmwareDLError.PutToDownload;
            }
        }

        /// <summary>
        /// Firmware download - begin an offline download at intercom servers without pressing the A-key.
        /// </summary>
        private void OfflineDownload(FirmwareDownloadStep step)
        {
            try
            {
                var loadedGEHData = step.ExecuteData.GetLoadedGEHData(step.KindOfDL);

                bool doError = false;
                bool finished = false;
                byte currentProgress = 0;

                while (!finished)
                {
                    int count = 0;
                    foreach (LoadedGEHDataLine messageData in loadedGEHData)
                    {
                        // Some lines are not data: they ask the boot program how long to wait. The
                        // answer in seconds is then slept away before the next line is sent.
                        if (!messageData.CheckNewBootProg)
                        {
                            bool success = MessageLayer.DownloadMsgs.OfflineDownload(messageData.MessageType, messageData.FirstAddress, messageData.RestOfAddress, messageData.Data);

                            if (!success)
                            {
                                Error = ((IMessageGroup) MessageLayer.DownloadMsgs).Error;
                                // IncorrectTransmission does not fail the step. It ends the
                                // current pass, and the outer while loop sends the whole file
                                // again from the first line.
                                if (Error == CommunicationError.IncorrectTransmission)
                                {
                                    break;
                                }

                                var furtherExecution = GetFurtherExecution(step.ConnectedISNr);
                                if (furtherExecution == FurtherExecution.Retry)
                                {
                                    success = MessageLayer.DownloadMsgs.OfflineDownload(messageData.MessageType,
                                                                                        messageData.FirstAddress,
                                                                                        messageData.RestOfAddress,
                                                                                        messageData.Data);
                                    
                                    if (!success)
                                    {
                                        Error = ((IMessageGroup) MessageLayer.DownloadMsgs).Error;
                                        if (Error == CommunicationError.IncorrectTransmission)
                                        {
                                            break;
                                        }

                                        step.FirmwareDLError = ISFirmwareDLError.OnlineDLError;
                                        doError = true;
                                        break;
                                    }
                                }
                                else
                                {
                                    FurtherExecution = furtherExecution;
                                    if (!Canceled)
                                    {
                                        step.FirmwareDLError = ISFirmwareDLError.OnlineDLError;
                                    }

                                    doError = true;
                                    break;
                                }
                            }
                            else
                            {
                                if (Canceled)
                                {
                                    step.Progress = 0;
                                    return;
                                }
                            }
                        }
                        else
                        {
                            ushort seconds = MessageLayer.DownloadMsgs.CheckNewBootProgram();

                            if (seconds <= 0)
                            {
                                Error = ((IMessageGroup) MessageLayer.DownloadMsgs).Error;
                                if (Error == CommunicationError.IncorrectTransmission)
                                {
                                    break;
                                }

                                var furtherExecution = GetFurtherExecution(step.ConnectedISNr);
                                if (furtherExecution == FurtherExecution.Retry)
                                {
                                    seconds = MessageLayer.DownloadMsgs.CheckNewBootProgram();

                                    if (seconds <= 0)
                                    {
                                        Error = ((IMessageGroup) MessageLayer.DownloadMsgs).Error;
                                        if (Error == CommunicationError.IncorrectTransmission)
                                        {
                                            break;
                                        }

                                        step.FirmwareDLError = ISFirmwareDLError.OnlineDLError;
                                        doError = true;
                                        break;
                                    }
                                }
                                else
                                {
                                    FurtherExecution = furtherExecution;
                                    step.FirmwareDLError = ISFirmwareDLError.OnlineDLError;
                                    doError = true;
                                    break;
                                }
                            }

                            if (Canceled)
                            {
                                step.Progress = 0;
                                return;
                            }

                            Thread.Sleep(seconds*1000);
                        }

                        count++;
                        // Offline sending takes 75 points on top of the 5 from PutISsToDownload;
                        // halfway through the file that is 37 + 5 = 42.
                        byte progress = (byte) (75*count/loadedGEHData.Count + step.Progress);
                        if (currentProgress != progress)
                        {
                            FireOnProgress(step.KindOfDL, progress);
                            currentProgress = progress;
                        }
                    }

                    // Any error other than IncorrectTransmission, including NoError, ends the
                    // retransmission loop.
                    if (Error != CommunicationError.IncorrectTransmission)
                    {
                        finished = true;
                    }
                    else
                    {
                        ClearFurtherExecution();
                    }

                    if (doError)
                    {
                        step.Progress = 0;
                        return;
                    }
                }

                step.KindOfDL.SetAllItemsState(ItemState.Downloaded);
                step.Progress += 75;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.OfflineDownload.", e);
                step.FirmwareDLError = ISFirmwareDLError.OnlineDLError;
            }
        }

        /// <summary>
        /// Firmware download - restart all intercom servers after a offline download.
        /// </summary>
        private void RestartAllISs(FirmwareDownloadStep step)
        {
            try
            {
                var number = MessageLayer.DownloadMsgs.RestartAllISs(step.OnlineISs);

                if (number <= 0)
                {
                    Error = ((IMessageGroup)MessageLayer.DownloadMsgs).Error;
                    step.FirmwareDLError = ISFirmwareDLError.RestartError;
                    step.Progress = 0;
                    return;
                }

                FireOnProgress(step.KindOfDL, (byte)(step.Progress + 3));
                // Thirty seconds are added to the restart time the servers report, so they have
                // time to come back up.
                number += 30;
                byte currentProgress = 0;

                for (ushort delay = 1; delay <= number; delay++)
                {
                    // MAX_SLOT (15) is used here as the width of the progress range for the
                    // restart wait. Together with the earlier +3 jump, the step adds 18 in all.
                    byte progress = (byte)((MAX_SLOT * delay) / number + step.Progress);
                    if (currentProgress != progress)
                    {
                        FireOnProgress(step.KindOfDL, progress);
                        currentProgress = progress;
                    }

                    if (Canceled)
                    {
                        step.Progress = 0;
                        return;
                    }

                    Thread.Sleep(1000);
                }

                // Any answer is accepted here. The call only serves to wait until the servers
                // respond again, and its result is ignored.
                MessageLayer.ISMessages.GetOnlineIntercomServers();     // wait until all are restarted

                step.KindOfDL.SetAllItemsState(ItemState.Restarted);
                step.Progress += 18;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.RestartAllISs.", e);
                step.FirmwareDLError = ISFirmwareDLError.RestartError;
            }
        }

        /// <summary>
        /// Firmware download - check the version numbers after a offline download.
        /// </summary>
        private void DownloadCheck(FirmwareDownloadStep step)
        {
            try
            {
                if (step.ImmediateOfflineDL)
                {
                    step.KindOfDL.SetAllItemsState(ItemState.DownloadChecked);
                    step.Progress += 2;
                    return;
                }

                ICPUObject cpuObj = MessageLayer.ISMessages.GetCPUObject(step.ConnectedISNr);
                if (cpuObj == null)
                {
                    Error = ((IMessageGroup)MessageLayer.ISMessages).Error;
                    step.FirmwareDLError = ISFirmwareDLError.CheckDL;
                    step.Progress = 0;
                    return;
                }

                // Only the connected server's software version is compared with the new version in
                // the file. The other servers are not read back.
                if (cpuObj.SoftwareVersion.CompareTo(step.KindOfDL.GEHFile.NewSoftwareVersion) != 0)
                {
                    step.FirmwareDLError = ISFirmwareDLError.CheckDL;
                    step.Progress = 0;
                    return;
                }

                step.KindOfDL.SetAllItemsState(ItemState.DownloadChecked);
                step.Progress += 2;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.DownloadCheck.", e);
                step.FirmwareDLError = ISFirmwareDLError.CheckDL;
            }
        }

        /// <summary>
        /// Firmware download - set a list of all selected intercom servers to downloading mode (excluding connected intercom server).
        /// </summary>
        private void SetChain(FirmwareDownloadStep step)
        {
            try
            {
                var chainISs = new UniqueISNrList();

                foreach (KindOfDLItem item in step.KindOfDL.Items)
                {
                    // The connected server is left out of the chain list because the chain is sent
                    // through it. Items already finished are not downloaded again.
                    if (!item.IsFinishedOrValidated() && item.ISNr.CompareTo(step.ConnectedISNr) != 0)
                    {
                        chainISs.Add(item.ISNr);
                    }
                }

                bool success = MessageLayer.DownloadMsgs.DownloadChain(step.ConnectedISNr, chainISs);

                if (!success)
                {
                    Error = ((IMessageGroup) MessageLayer.DownloadMsgs).Error;
                    step.FirmwareDLError = ISFirmwareDLError.SetChainError;
                    step.Progress = 0;
                    return;
                }

                step.KindOfDL.SetAllItemsState(ItemState.InChain);
                step.Progress = 1;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.SetChain.", e);
                step.FirmwareDLError = ISFirmwareDLError.SetChainError;
            }
        }

        /// <summary>
        /// Firmware download - check if the selected intercom server is online.
        /// </summary>
        private void CheckOnline(FirmwareDownloadStep step)
        {
            try
            {
                // A single download holds exactly one server. This throws if the list is empty,
                // and the catch then reports an error.
                KindOfDLItem selectedIS = step.KindOfDL.Items[0];

                if (MessageLayer.ISMessages.GetCPUObject(selectedIS.ISNr) == null)
                {
                    Error = ((IMessageGroup)MessageLayer.ISMessages).Error;
                    step.FirmwareDLError = ISFirmwareDLError.GetCPUObjectError;
                    step.Progress = 0;
                    return;
                }

                step.KindOfDL.SetAllItemsState(ItemState.Online);
                step.Progress = 1;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.CheckOnline.", e);
                step.FirmwareDLError = ISFirmwareDLError.GetCPUObjectError;
            }
        }

        /// <summary>
        /// Firmware download - begin an online download with pressing the A-key at intercom servers.
        /// </summary>
        private void OnlineDownload(FirmwareDownloadStep step)
        {
            try
            {
                var loadedGEHData = step.ExecuteData.GetLoadedGEHData(step.KindOfDL);
                int count = 0;
                byte currentProgress = 0;

                // During the data transfer, repeat requests are allowed to interrupt the current
                // message.
                RepeatBreaksCurrent(true);

                foreach (LoadedGEHDataLine messageData in loadedGEHData)
                {
                    // Skip lines send only address and counter, without data. This moves the
                    // target forward past blocks that have nothing to write.
                    if (messageData.Skip)
                    {
                        bool success = MessageLayer.DownloadMsgs.OnlineDownloadSkipBlock(step.WorkingISNr, messageData.FirstAddress, messageData.RestOfAddress, messageData.Counter);

                        if (!success)
                        {
                            Error = ((IMessageGroup)MessageLayer.DownloadMsgs).Error;

                            var furtherExecution = GetFurtherExecution(step.WorkingISNr);
                            if (furtherExecution == FurtherExecution.Retry)
                            {
                                success = MessageLayer.DownloadMsgs.OnlineDownloadSkipBlock(step.WorkingISNr, messageData.FirstAddress, messageData.RestOfAddress, messageData.Counter);

                                if (!success)
                                {
                                    Error = ((IMessageGroup)MessageLayer.DownloadMsgs).Error;
                                    step.FirmwareDLError = ISFirmwareDLError.OnlineDLError;
                                    step.Progress = 0;
                                    // A failed line ends the transfer with break, not return. The
                                    // state below still becomes Downloaded, and the error code is
                                    // left for the outer loop to act on.
                                    break;
                                }
                                
                                ClearFurtherExecution();
                            }
                            else
                            {
                                FurtherExecution = furtherExecution;
                                if (!Canceled)
                                {
                                    step.FirmwareDLError = ISFirmwareDLError.OnlineDLError;
                                }
                                
                                step.Progress = 0;
                                break;
                            }
                        }
                        else
                        {
                            if (Canceled)
                            {
                                step.Progress = 0;
                                return;
                            }
                        }
                    }
                    else
                    {
                        bool success = MessageLayer.DownloadMsgs.OnlineDownload(step.WorkingISNr, messageData.MessageType, messageData.FirstAddress, messageData.RestOfAddress, messageData.Data);

                        if (!success)
                        {
                            Error = ((IMessageGroup)MessageLayer.DownloadMsgs).Error;

                            var furtherExecution = GetFurtherExecution(step.WorkingISNr);
                            if (furtherExecution == FurtherExecution.Retry)
                            {
                                success = MessageLayer.DownloadMsgs.OnlineDownload(step.WorkingISNr, messageData.MessageType, messageData.FirstAddress, messageData.RestOfAddress, messageData.Data);

                                if (!success)
                                {
                                    Error = ((IMessageGroup)MessageLayer.DownloadMsgs).Error;
                                    step.FirmwareDLError = ISFirmwareDLError.OnlineDLError;
                                    step.Progress = 0;
                                    break;
                                }
                                
                                ClearFurtherExecution();
                            }
                            else
                            {
                                FurtherExecution = furtherExecution;
                                if (!Canceled)
                                {
                                    step.FirmwareDLError = ISFirmwareDLError.OnlineDLError;
                                }
                                
                                step.Progress = 0;
                                break;
                            }
                        }
                        else
                        {
                            if (Canceled)
                            {
                                step.Progress = 0;
                                return;
                            }
                        }
                    }

                    count++;
                    // Online sending takes 69 points on top of the 1 from SetChain or CheckOnline.
                    byte progress = (byte)(69 * count / loadedGEHData.Count + step.Progress);

                    if (currentProgress != progress)
                    {
                        FireOnProgress(step.KindOfDL, progress);
                        currentProgress = progress;
                    }
                }

                step.KindOfDL.SetAllItemsState(ItemState.Downloaded);
                step.Progress += 69;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.OnlineDownload.", e);
                step.FirmwareDLError = ISFirmwareDLError.OnlineDLError;
            }
        }

        /// <summary>
        /// Firmware download - check if all intercom servers have received the gcf file correctly.
        /// </summary>
        private void CheckDownloadState(FirmwareDownloadStep step)
        {
            try
            {
                var downloadedISs = new UniqueISNrList();
                var loadedGEHData = step.ExecuteData.GetLoadedGEHData(step.KindOfDL);

                foreach(KindOfDLItem item in step.KindOfDL.Items)
                {
                    if (!item.IsFinishedOrValidated())
                    {
                        // Several items can sit on the same server, but the size and checksum are
                        // checked only once per server. The other items on that server are then
                        // accepted without a second query.
                        if (!downloadedISs.Contains(item.ISNr))
                        {
                            if (!CheckDownloadState(item, loadedGEHData.FileSize, loadedGEHData.RequestedChecksum))
                            {
                                Logger.ErrorFormat("CheckDownloadState failed for IS {0}", item.ISNr.Number);
                                item.Error = true;
                                FireOnFailure(step.KindOfDL, item);
                                FireOnFirmwareDLError(step.KindOfDL, ISFirmwareDLError.CheckDownloadStateError);
                            }
                            else
                            {
                                item.Error = false;
                                // An audio download does not downgrade items that
                                // ValidateAudioChecksum has already marked as validated.
                                if (step.KindOfDL.TypeOfDownload == DownloadType.Audioblock)
                                {
                                    if (!item.IsFinishedOrValidated())
                                    {
                                        item.ItemState = ItemState.DownloadChecked;
                                    }
                                }
                                else
                                {
                                    item.ItemState = ItemState.DownloadChecked;
                                }
                                FireOnProgress(step.KindOfDL, (byte)(step.Progress + 5));
                            }

                            if (Canceled)
                            {
                                step.Progress = 0;
                                return;
                            }

                            downloadedISs.Add(item.ISNr);
                        }
                        else
                        {
                            item.Error = false;
                            if (step.KindOfDL.TypeOfDownload == DownloadType.Audioblock)
                            {
                                if (!item.IsFinishedOrValidated())
                                {
                                    item.ItemState = ItemState.DownloadChecked;
                                }
                            }
                            else
                            {
                                item.ItemState = ItemState.DownloadChecked;
                            }
                            
                            FireOnProgress(step.KindOfDL, (byte)(step.Progress + 5));
                        }
                    }
                }

                step.Progress += 5;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.CheckDownloadState.", e);
                step.FirmwareDLError = ISFirmwareDLError.CheckDownloadStateError;
            }
        }

        /// <summary>
        /// Firmware download - progress flash all intercom servers.
        /// </summary>
        private void ProgFlashAndRestart(FirmwareDownloadStep step)
        {
            try
            {
                var restartISs = new RestartISs();
                var restartItems = new KindOfDLItems();
                step.UseItemProgress();

                #region no progress flash after restart (IS)

                foreach (KindOfDLItem item in step.KindOfDL.Items)
                {
                    // Items that must be restarted before they can be flashed are restarted first,
                    // with no wait time. After that MakeProgFlashList picks them up in the
                    // Restarted state.
                    if (item.ItemState == ItemState.DownloadChecked && !step.KindOfDL.ProgFlashBeforeRestart(item))
                    {
                        restartItems.Add(item);
                        restartISs.AddIS(item.ISNr);
                    }
                }

                if (Canceled)
                {
                    step.Progress = 0;
                    return;
                }

                Restart(step.KindOfDL, restartISs, restartItems, 0, step.RestartGracefully, step.ManualRestart);

                restartItems.Clear();
                restartISs.Clear();

                #endregion

                var pfInfos = MakeProgFlashList(step);

                foreach (PFInfo pfInfo in pfInfos)
                {
                    FurtherExecution furtherExecution = FurtherExecution.Yes;

                    // The flash command is sent to every item of one server. After a retry that
                    // also fails, the remaining items of that server are skipped, but the failed
                    // item still has its state set below.
                    foreach (KindOfDLItem item in pfInfo.Items)
                    {
                        bool success = ProgFlash(item, step.KindOfDL);
                        if (!success)
                        {
                            furtherExecution = GetFurtherExecution(step.WorkingISNr);
                            if (furtherExecution == FurtherExecution.Retry)
                            {
                                success = ProgFlash(item, step.KindOfDL);
                                if (!success)
                                {
                                    furtherExecution = GetFurtherExecution(step.WorkingISNr);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            if (Canceled)
                            {
                                step.Progress = 0;
                                return;
                            }
                        }

                        item.ItemState = ItemState.ProgFlashed;
                        item.Progress += item.ProgressProgFlash;
                        FireOnProgress(step.KindOfDL, item, item.Progress);
                    }

                    if (furtherExecution == FurtherExecution.No)
                    {
                        foreach (KindOfDLItem item in pfInfo.Items)
                        {
                            Logger.ErrorFormat("ProgFlash failed for IS {0}", item.ISNr.Number);
                            item.Error = true;
                            FireOnFailure(step.KindOfDL, item);
                            FireOnFirmwareDLError(step.KindOfDL, ISFirmwareDLError.ProgFlashError);
                        }
                    }
                    else if(furtherExecution == FurtherExecution.Cancel)
                    {
                        FurtherExecution = furtherExecution;
                        if (!Canceled)
                        {
                            step.FirmwareDLError = ISFirmwareDLError.ProgFlashError;
                        }
                        
                        return;
                    }
                }

                Thread.Sleep(1000);

                int maxIntercomItems = 1;
                int itemCount = 0;
                // For device types other than the server itself, the largest number of items on
                // one server scales the byte total expected in InternalDownloadState.
                if (step.KindOfDL.WorkingOn != DeviceTypes.SwDesktop)
                {
                    foreach (var pfInfo in pfInfos)
                    {
                        itemCount += pfInfo.Items.Count;
                        if (maxIntercomItems < pfInfo.Items.Count)
                        {
                            maxIntercomItems = pfInfo.Items.Count;
                        }                        
                    }
                }
                Logger.DebugFormat("{0} items in progflash list", itemCount);

                foreach (PFInfo pfInfo in pfInfos)
                {
                    var furtherExecution = FurtherExecution.Yes;

                    // The working functions of a server run in the order MakeProgFlashList added
                    // them: first the internal transfer is monitored, then the wait or restart
                    // that follows it.
                    foreach (WorkingFunctionCallback method in pfInfo.WorkingFunctions)
                    {
                        method(step.KindOfDL, pfInfo, restartISs, step.WorkingISNr, step.ManualRestart, maxIntercomItems);

                        furtherExecution = GetFurtherExecution(step.WorkingISNr);
                        if (furtherExecution == FurtherExecution.Retry)
                        {
                            method(step.KindOfDL, pfInfo, restartISs, step.WorkingISNr, step.ManualRestart, maxIntercomItems);

                            furtherExecution = GetFurtherExecution(step.WorkingISNr);
                            
                            FurtherExecution = furtherExecution;
                        }

                        if (furtherExecution == FurtherExecution.No)
                        {
                            foreach (KindOfDLItem item in pfInfo.Items)
                            {
                                Logger.ErrorFormat("Failed to exec following working function {1} for IS {0}", item.ISNr.Number, method.Method.Name);
                                item.Error = true;
                                FireOnFailure(step.KindOfDL, item);
                                FireOnFirmwareDLError(step.KindOfDL, ISFirmwareDLError.ProgFlashError);
                            }

                            break;
                        }

                        if (furtherExecution == FurtherExecution.Cancel)
                        {
                            FurtherExecution = furtherExecution;
                            return;
                        }
                    }
                }

                // Servers collected by AddToRestartList are restarted here only when restarting
                // gracefully. Otherwise they wait for RequiredISRestarts at the end of the run.
                if (restartISs.Count > 0 && step.RestartGracefully)
                {
                    restartItems.Clear();
                    foreach (var restartIS in restartISs)
                    {
                        restartItems.AddRange(step.KindOfDL.Items.GetItemsForIS(restartIS.ISNr));
                    }
                    Restart(step.KindOfDL, restartISs, restartItems, step.WaitTime, step.RestartGracefully, step.ManualRestart);
                }

                step.Progress += 25;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.ProgFlashAndRestart.", e);
                step.FirmwareDLError = ISFirmwareDLError.ProgFlashError;
            }
        }

        /// <summary>
        /// Firmware download - validate the checksum of each audio block
        /// </summary>
        private void ValidateAudioChecksum(FirmwareDownloadStep step)
        {
            try
            {
                Logger.Debug("PreAudio :: ValidateAudioChecksum : Start");
                var loadedGEHData = step.ExecuteData.GetLoadedGEHData(step.KindOfDL);

                foreach (KindOfDLItem item in step.KindOfDL.Items)
                {
                    // MaxValue means no checksum was read, and it can never match the file's
                    // checksum.
                    uint checkSum = UInt32.MaxValue;
                    bool needDownload = false;
                    bool validationCode = IsValidAudioBlock(item.ISNr, item.Address, (byte)(step.KindOfDL.BlockNumber));

                    if (validationCode)
                    {
                        if (GetCheckSumFromBlock(item.ISNr, item.Address, (byte)(step.KindOfDL.BlockNumber), out checkSum))
                        {
                            // A checksum of 0 counts as invalid, so that block is not offered for
                            // the identical-checksum shortcut below.
                            if (checkSum == 0) // -> invalid checksum!
                            {
                                needDownload = false;
                            }
                            else
                            {
                                needDownload = true;
                            }
                        }
                        else
                        {
                            item.Error = true;
                            FireOnFailure(step.KindOfDL, item);
                            FireOnFirmwareDLError(step.KindOfDL, ISFirmwareDLError.CheckDownloadStateError);
                            Logger.Debug("PreAudio :: ValidateAudioChecksum : No Checksumms available from IS :" + item.ISNr.Number);
                        }
                    }

                    //Skip Item if already Downloaded (State FINISHED oder VALIDATED)
                    if (step.LastKindOfDL != null)
                    {
                        ItemState state = ItemState.Untouched;
                        // An item that the previous audio kind of download already handled is
                        // skipped. Only a finished or validated state with an equal checksum marks
                        // it as validated again.
                        if (GetLastItemState(item, step.LastKindOfDL.Items, out state))
                        {
                            needDownload = false; // we have an corresponding entry in the last DLStep

                            //ItemState = VALIDATED oder FINISHED
                            if ((state == ItemState.Validated) || (state == ItemState.Finished))
                            {
                                //Check for Validation Code
                                if (validationCode)
                                {
                                    // Check for same Checksumm
                                    if (loadedGEHData.AudioPackageChecksum == checkSum)
                                    {
                                        item.ItemState = ItemState.Validated;
                                        FireOnFinished(step.KindOfDL, item);
                                    }
                                }
                            }
                            else
                            {
                                needDownload = true;
                            }
                        }
                    }

                    //Skip Item if already Downloaded (State FINISHED oder VALIDATED)
                    if (needDownload && (loadedGEHData.AudioPackageChecksum == checkSum))
                    {
                        item.ItemState = ItemState.Validated;
                        FireOnFinished(step.KindOfDL, item);
                        Logger.Debug("PreAudio :: ValidateAudioChecksum : Checksum of Card Slot:" + item.Address.Slot + " is ident!");
                    }
                }

                step.Progress += 1;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.ValidateAudioChecksum.", e);
                step.FirmwareDLError = ISFirmwareDLError.OnlineDLError;
            }
        }

        /// <summary>
        /// Firmware download - Checking if the last item in list had an error. If so, delete it before download again
        /// </summary>
        private void CheckPrevKindOfDL(FirmwareDownloadStep step)
        {
            try
            {
                // Items that failed in the previous audio download are removed from this one by
                // server and address. The list is copied into an array first, so the loop does not
                // change the collection it is walking.
                if (step.LastKindOfDL != null)
                {
                    foreach (KindOfDLItem lastItem in step.LastKindOfDL.Items)
                    {
                        if (lastItem.Error)
                        {
                            var itemsToCheck = step.KindOfDL.Items.GetItemsForIS(lastItem.ISNr);
                            KindOfDLItem[] items = new KindOfDLItem[itemsToCheck.Count];
                            itemsToCheck.CopyTo(items);
                            for (var i = 0; i < items.Length; i++)
                            {
                                KindOfDLItem item = items[i];
                                if (item.Address.CompareTo(lastItem.Address) == 0)
                                {
                                    step.KindOfDL.Items.Remove(item);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.EraseAllAudioBlocks.", e);
            }
        }

        private void EraseAllAudioBlocks(FirmwareDownloadStep step)
        {
            try
            {
                var blockIndex = step.KindOfDL.BlockNumber;

                foreach (KindOfDLItem item in step.KindOfDL.Items)
                {
                    if(blockIndex == 0)
                    {
                        //Erase every Card
                        for (ushort j = 0; j < item.CardBlockCount; j++)
                        {
                            string infoText = string.Format("IS:{0} Slot:{1} Block:{2}", item.ISNr, item.Address.Slot, j);
                            Logger.Debug("PreAudio :: EraseAllAudioBlocks : Erase " + infoText);
                            if (!MessageLayer.DownloadMsgs.PreAudioOnlineErase(item.ISNr, item.Address, 16, (byte)j))
                            {
                                Logger.Debug("PreAudio :: EraseAllAudioBlocks : ERROR!" + infoText);
                            }
                        }
                    }
                }

                //Wait for Erase
                Thread.Sleep(12000); // Erase needs some time
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.EraseAllAudioBlocks.", e);
                step.FirmwareDLError = ISFirmwareDLError.OnlineDLError;
            }
        }

        /// <summary>
        /// Firmware download - progress flash all audio blocks.
        /// </summary>
        private void ProgFlashAudio(FirmwareDownloadStep step)
        {
            try
            {
                var restartISs = new RestartISs();
                step.UseItemProgress();
                var pfInfos = MakeProgFlashList(step);

                foreach (PFInfo pfInfo in pfInfos)
                {
                    FurtherExecution furtherExecution = FurtherExecution.Yes;

                    foreach (KindOfDLItem item in pfInfo.Items)
                    {
                        bool success = AudioProgFlash(item, step.KindOfDL);
                        if (!success)
                        {
                            furtherExecution = GetFurtherExecution(step.WorkingISNr);
                            if (furtherExecution == FurtherExecution.Retry)
                            {
                                success = AudioProgFlash(item, step.KindOfDL);
                                if (!success)
                                {
                                    furtherExecution = GetFurtherExecution(step.WorkingISNr);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            if (Canceled)
                            {
                                step.Progress = 0;
                                return;
                            }
                        }

                        item.ItemState = ItemState.ProgFlashed;
                        item.Progress += item.ProgressProgFlash;
                        FireOnProgress(step.KindOfDL, item, item.Progress);
                    }

                    if (furtherExecution == FurtherExecution.No)
                    {
                        foreach (KindOfDLItem item in pfInfo.Items)
                        {
                            item.Error = true;
                            FireOnFailure(step.KindOfDL, item);
                            FireOnFirmwareDLError(step.KindOfDL, ISFirmwareDLError.ProgFlashError);
                        }
                    }
                    else if (furtherExecution == FurtherExecution.Cancel)
                    {
                        FurtherExecution = furtherExecution;
                        if (!Canceled)
                        {
                            step.FirmwareDLError = ISFirmwareDLError.ProgFlashError;
                        }

                        return;
                    }
                }

                Thread.Sleep(1000);

                int maxIntercomItems = 1;
                if (step.KindOfDL.WorkingOn != DeviceTypes.SwDesktop)
                {
                    foreach (var pfInfo in pfInfos)
                    {
                        if (maxIntercomItems < pfInfo.Items.Count)
                        {
                            maxIntercomItems = pfInfo.Items.Count;
                        }
                    }
                }

                foreach (PFInfo pfInfo in pfInfos)
                {
                    var furtherExecution = FurtherExecution.Yes;

                    foreach (WorkingFunctionCallback method in pfInfo.WorkingFunctions)
                    {
                        method(step.KindOfDL, pfInfo, restartISs, step.WorkingISNr, step.ManualRestart, maxIntercomItems);

                        furtherExecution = GetFurtherExecution(step.WorkingISNr);
                        if (furtherExecution == FurtherExecution.Retry)
                        {
                            method(step.KindOfDL, pfInfo, restartISs, step.WorkingISNr, step.ManualRestart, maxIntercomItems);

                            furtherExecution = GetFurtherExecution(step.WorkingISNr);

                            FurtherExecution = furtherExecution;
                        }

                        if (furtherExecution == FurtherExecution.No)
                        {
                            foreach (KindOfDLItem item in pfInfo.Items)
                            {
                                item.Error = true;
                                FireOnFailure(step.KindOfDL, item);
                                FireOnFirmwareDLError(step.KindOfDL, ISFirmwareDLError.ProgFlashError);
                            }

                            break;
                        }

                        if (furtherExecution == FurtherExecution.Cancel)
                        {
                            FurtherExecution = furtherExecution;
                            return;
                        }
                    }
                }

                step.Progress += 15;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.ProgFlashAndRestart.", e);
                step.FirmwareDLError = ISFirmwareDLError.ProgFlashError;
            }
        }

        /// <summary>
        /// Firmware download - begin an single online download of an audioblock for one card.
        /// No restart is necessary.
        /// </summary>
        private void OnlineSingleDownloadAudio(FirmwareDownloadStep step)
        {
            try
            {
                var loadedGEHData = step.ExecuteData.GetLoadedGEHData(step.KindOfDL);
                int lineCounter = 0;
                byte currentProgress = 0;
                var item = step.KindOfDL.Items[0];
                var address = item.Address;
                byte blockNumber = (byte)step.KindOfDL.BlockNumber;
                string itemInfo = string.Format("IS:{0} Slot:{1} Block:{2}", item.ISNr, item.Address.Slot, blockNumber);
                uint lastValidDataAddress = 0;
                // The block count is estimated from the line count until the first line reports
                // the real end address.
                int estBlockLength = loadedGEHData.Count; //Estimated Number of Blocks
                Logger.Debug("PreAudio :: OnlineSingleDownloadAudio : Erase Block. Item = " + itemInfo);
                // 16 and 18 are the erase and data command codes sent to the card. The 12-second
                // pause after the erase comes before the first data line.
                bool eraseSuccess = MessageLayer.DownloadMsgs.PreAudioOnlineErase(item.ISNr, address, 16, blockNumber);
                if (eraseSuccess)
                {
                    Thread.Sleep(12000); // After Erase we need some time to prepare the progflash!
                    int noCheckCount = 0;
                    //Send Data
                    foreach (LoadedGEHDataLine messageData in loadedGEHData)
                    {
                        byte[] DataAddress = GetBlockAddress(messageData.FirstAddress.Number, messageData.RestOfAddress);
                        uint currentAddress = 0;
                        Conversions.HexStringToUInt32(Conversions.BytesToHexString(DataAddress), out currentAddress);
                        
                        //Check Only at 8 * 4096 Bytes
                        if (noCheckCount % 34 == 0)
                        {
                            Thread.Sleep(400);
                            if (!CheckCurrentPreAudioDataAddress(item.ISNr, address, blockNumber, DataAddress))
                            {
                                Error = ((IMessageGroup)MessageLayer.DownloadMsgs).Error;
                                step.FirmwareDLError = ISFirmwareDLError.OnlineDLError;
                                step.Progress = 0;
                                item.Error = true;
                                Logger.Error("PreAudio :: OnlineSingleDownloadAudio : CheckCurrentPreAudioDataAddress Error! Item = " + itemInfo);
                                break;
                            }
                        }
                        //Get First valid Data Address from first line
                        if (messageData.RestOfAddress == 0 && messageData.FirstAddress.Number == 0 && messageData.Counter > 8) //Enough space for Check Address
                        {
                            Conversions.HexStringToUInt32(messageData.Data.Substring(8, 6), out lastValidDataAddress);
                            estBlockLength = (int)(lastValidDataAddress / (128));
                            Logger.Debug("PreAudio :: OnlineSingleDownloadAudio : Check 1st Line. lastValidDataAddress = " + lastValidDataAddress + " Item = " + itemInfo);
                            Logger.Debug("PreAudio :: OnlineSingleDownloadAudio : Check 1st Line. 1st data = " + messageData.Data.Substring(0, 14));
                        }
                        else // we reached the last Address
                        {
                            //Curent Address is heigher that stored, break.
                            if (currentAddress >= lastValidDataAddress)
                            {
                                break;
                            }
                        }

                        bool success = MessageLayer.DownloadMsgs.PreAudioOnlineSingleDownload(item.ISNr, address, 18, blockNumber, DataAddress, messageData.Data);

                        if (!success)
                        {
                            Error = ((IMessageGroup)MessageLayer.DownloadMsgs).Error;

                            var furtherExecution = GetFurtherExecution(item.ISNr);
                            Logger.Error("PreAudio :: OnlineSingleDownloadAudio : PreAudioOnlineSingleDownload! Item = " + itemInfo);
                            if (furtherExecution == FurtherExecution.Retry)
                            {
                                success = MessageLayer.DownloadMsgs.PreAudioOnlineSingleDownload(item.ISNr, address, 18, blockNumber, DataAddress, messageData.Data);

                                if (!success)
                                {
                                    Error = ((IMessageGroup)MessageLayer.DownloadMsgs).Error;
                                    step.FirmwareDLError = ISFirmwareDLError.OnlineDLError;
                                    step.Progress = 0;
                                    break;
                                }
                            }
                            else
                            {
                                if (!Canceled)
                                {
                                    step.FirmwareDLError = ISFirmwareDLError.OnlineDLError;
                                    item.Error = true;
                                    FireOnFailure(step.KindOfDL, item);
                                    FireOnFirmwareDLError(step.KindOfDL, ISFirmwareDLError.CheckDownloadStateError);
                                }

                                step.Progress = 0;
                                break;
                            }
                        }
                        else
                        {
                            noCheckCount++;
                            if (Canceled)
                            {
                                step.Progress = 0;
                                return;
                            }
                        }

                        lineCounter++;
                        byte progress = (byte)(90 * lineCounter / estBlockLength + step.Progress);
                        // Progress is capped at 99 so that 100 is reported only by
                        // FinishAudioDownload.
                        if (progress == 100) // No Progress should go over 99%
                        {
                            progress--;
                        }
                        if (currentProgress != progress)
                        {
                            FireOnProgress(step.KindOfDL, progress);
                            currentProgress = progress;
                        }
                    }

                    //SendFinishedSingle
                    if(!item.Error)
                    {
                        Logger.Debug("PreAudio :: OnlineSingleDownloadAudio : PreAudioSendFinished. Item = " + itemInfo);
                        bool success = MessageLayer.DownloadMsgs.PreAudioSendFinished(item.ISNr, address, 19);
                        if (!success)
                        {
                            Error = ((IMessageGroup)MessageLayer.DownloadMsgs).Error;
                            step.FirmwareDLError = ISFirmwareDLError.OnlineDLError;
                            step.Progress = 0;
                            Logger.Error("PreAudio :: OnlineSingleDownloadAudio : PreAudioSendFinished Error! Item = " + itemInfo);
                        }
                    }
                }
                else
                {
                    item.Error = true;
                    step.Progress = 0;
                    Logger.Error("PreAudio :: OnlineSingleDownloadAudio : Erase Block Error! Item = " + itemInfo);
                }

                // Ninety is added even after a failure, because the result is carried by
                // item.Error and checked in VerifyOnlineDownloadAudio.
                step.Progress += 90;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.OnlineSingleDownloadAudio.", e);
                step.FirmwareDLError = ISFirmwareDLError.OnlineDLError;
            }
        }

        /// <summary>
        /// Firmware download - compare the checksum of all intercom servers after timeout/progflash
        /// </summary>
        private void VerifyOnlineDownloadAudio(FirmwareDownloadStep step)
        {
            try
            {
                // The card gets 10 seconds to finish flashing before the block checksums are read
                // back.
                Thread.Sleep(10 * 1000); //waiting for the PreAudioCard to finish the Flash Process
                bool checkSumMissMatch = true;
                var loadedGEHData = step.ExecuteData.GetLoadedGEHData(step.KindOfDL);
                                    
                //Verify the Downloads
                foreach (KindOfDLItem item in step.KindOfDL.Items)
                {
                    checkSumMissMatch = true;
                    if (IsValidAudioBlock(item.ISNr, item.Address, (byte)(step.KindOfDL.BlockNumber)))
                    {
                        uint checkSumFromBlock = 0;
                        if (GetCheckSumFromBlock(item.ISNr, item.Address, (byte)(step.KindOfDL.BlockNumber), out checkSumFromBlock))
                        {
                            if (checkSumFromBlock == loadedGEHData.AudioPackageChecksum)
                            {
                                checkSumMissMatch = false;
                            }
                        }
                    }

                    if (checkSumMissMatch)
                    {
                        string logText = string.Format("IS:{0} Slot{1} Block: {2} ", item.ISNr.Number, item.Address.Slot, step.KindOfDL.BlockNumber);
                        Logger.Debug("PreAudio :: VerifyOnlineSingleDownloadAudio : Checksum does not match! " + logText);
                        item.Error = true;
                        FireOnCardFailure(item.ISNr, item.Address, item.CardType);
                    }
                }

            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.VerifyOnlineSingleDownloadAudio.", e);
                step.FirmwareDLError = ISFirmwareDLError.OnlineDLError;
            }
        }

        /// <summary>
        /// Firmware download - finish the download and sets the item download states to the correct value.
        /// </summary>
        private void FinishAudioDownload(FirmwareDownloadStep step)
        {
            try
            {
                step.KindOfDL.SetAllItemsState(ItemState.Finished);

                var kindOfDLs = new KindOfDLItem[step.KindOfDL.Items.Count];
                step.KindOfDL.Items.CopyTo(kindOfDLs);

                for (var i = 0;i < kindOfDLs.Length; i++)
                {
                    KindOfDLItem item = kindOfDLs[i];
                    //No card was in error, everything is fine
                    if(!item.Error)
                    {
                        FireOnFinished(step.KindOfDL, item);
                        // In a chain download, items that succeeded are removed, so the outer loop
                        // only repeats the failed items. A single download keeps its item.
                        if (!step.KindOfDL.SingleDownload)
                        {
                            step.KindOfDL.Items.Remove(item);
                        }
                    }
                    else
                    {
                        // Any failed item gives the whole pass No, which lets the outer loop
                        // report the failure and retry.
                        FurtherExecution = FurtherExecution.No;
                    }
                }

                step.Progress = 100;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.Finish.", e);
                step.FirmwareDLError = ISFirmwareDLError.UnknownError;
            }
        }

        /// <summary>
        /// Firmware download - check if connectivity to VirtuoSIS master server can be established.
        /// </summary>
        /// <param name="sftpSettings">The sftp server settings.</param>
        /// <returns>True if connectivity to SiS master can be established and valid authentication is given.</returns>
        private bool ConnectToSftpServer(ISftpDownloadSettings sftpSettings)
        {
            var sftpDownload = new SftpDownload(sftpSettings);
            return sftpDownload.ConnectionState == ConnectionState.Ok;
        }

        /// <summary>
        /// Firmware download - gets all serial numbers for all sis masters from a KindOfDL object.
        /// </summary>
        /// <param name="step">The current download step.</param>
        /// <returns>serial numbers of all sis masters from a KindOfDL object.</returns>
        private IEnumerable<string> GetSerialNumbers(FirmwareDownloadStep step)
        {
            try
            {
                // There is one SIS master per serial number. Items that share a serial number are
                // uploaded to once.
                return (from item in step.KindOfDL.Items select item.SerialNr).Distinct();
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.GetSerialNumbers!", e);
            }

            return null;
        }

        private KindOfDLItem GetFirstDLItem(FirmwareDownloadStep step, string serialNumber)
        {
            try
            {
                // Of several items with the same serial, the one with the lowest server number is
                // used for the transfer.
                var firstItem = (from item in step.KindOfDL.Items
                                 where item.SerialNr.CompareTo(serialNumber) == 0
                                 orderby item.ISNr.Number
                                 select item);

                if (firstItem.Count() == 0)
                {
                    return null;
                }

                return firstItem.First();
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.GetFirstDLItem!", e);
            }

            return null;
        }

        /// <summary>
        /// Firmware download - informs about the progress of sftp download
        /// </summary>
        /// <param name="sender">The sender instance</param>
        /// <param name="e">The progress in percent</param>
        private void SisMsgs_OnSftpDownload(object sender, SftpDownloadEventArgs e)
        {
            try
            {
                sftpProgress.DoStateUpdate(e);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in ISFirmwareDL.SisMsgs_OnSftpDownload.", ex);
            }
        }

        /// <summary>
        /// Firmware download - uploads the sftp file to the SIS master server.
        /// </summary>
        /// <param name="step">The current download step.</param>
        private void SftpFileUpload(FirmwareDownloadStep step)
        {
            try
            {
                foreach (var serialNumber in GetSerialNumbers(step))
                {
                    var firstItem = GetFirstDLItem(step, serialNumber);
                    firstItem.SftpDownloadSettings.FileName = Path.GetFileName(step.KindOfDL.GEHFile.FileName);

                    var defaultSettings = new SftpSettings(firstItem.SerialNr, firstItem.SftpDownloadSettings.UserName, firstItem.SftpDownloadSettings.Password);
                    sftpDownload = new SftpDownload(firstItem.SftpDownloadSettings);

                    // The first failed login with retries left asks the user for new credentials.
                    // With Retry, they are written to the item and the pass ends with No, so the
                    // outer loop tries again.
                    if (sftpDownload.ConnectionState == ConnectionState.AuthenticationFailed)
                    {
                        if (!step.KindOfDL.IsRetryPossible())
                        {
                            step.FirmwareDLError = ISFirmwareDLError.SftpConnectionAuthFailed;
                            FurtherExecution = FurtherExecution.Cancel;
                            Logger.Error("Can't connect to VirtuoSIS master: Authentication retries exceeded!");
                            return;
                        }

                        // Any answer other than Retry or Canceled falls through to the checks
                        // below using the old settings.
                        switch (FireOnAuthorizationFailed(defaultSettings))
                        {
                            case AuthorizationError.Retry:
                                firstItem.SftpDownloadSettings.UserName = defaultSettings.UserName;
                                firstItem.SftpDownloadSettings.Password = defaultSettings.Password;
                                step.FirmwareDLError = ISFirmwareDLError.SftpConnectionAuthFailed;
                                FurtherExecution = FurtherExecution.No;
                                Logger.Error("Can't connect to VirtuoSIS master: Authentication retry!");
                                return;

                            case AuthorizationError.Canceled:
                                step.FirmwareDLError = ISFirmwareDLError.SftpConnectionAuthFailed;
                                FurtherExecution = FurtherExecution.Cancel;
                                Logger.Error("Can't connect to VirtuoSIS master: Authentication canceled!");
                                return;
                        }
                    }

                    if (sftpDownload.ConnectionState == ConnectionState.Error)
                    {
                        step.FirmwareDLError = ISFirmwareDLError.SftpConnectionFailed;
                        FurtherExecution = FurtherExecution.No;
                        Logger.Error("Can't connect to VirtuoSIS master: Unknown error!");
                        return;
                    }

                    if (!sftpDownload.Upload(step.KindOfDL.GEHFile.FileName))
                    {
                        step.FirmwareDLError = ISFirmwareDLError.SftpConnectionFailed;
                        FurtherExecution = FurtherExecution.No;
                        Logger.Error("Can't upload to VirtuoSIS master: Upload failed!");
                        return;
                    }

                    step.Progress += 5;
                    FireOnSisProgress(serialNumber, step.Progress);
                }

                step.KindOfDL.SetAllItemsState(ItemState.SftpFileUploaded);
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.UploadSftpFile.", e);
                step.FirmwareDLError = ISFirmwareDLError.SftpUploadFailed;
            }
        }


        /// <summary>
        /// Firmware download - download the firmware file from the SIS master (SFTP) to each item.
        /// </summary>
        /// <param name="step">The current download step.</param>
        private void DoSftpDownload(FirmwareDownloadStep step)
        {
            try
            {
                // The handler is always removed in finally, so a later run does not report
                // progress twice.
                MessageLayer.SisMsgs.OnSftpDownload += SisMsgs_OnSftpDownload;
                sftpProgress = new SftpDownloadProgress(this, step.KindOfDL, step.Progress, 100);

                foreach (var serialNumber in GetSerialNumbers(step))
                {
                    var firstItem = GetFirstDLItem(step, serialNumber);
                    var defaultSettings = new SftpSettings(firstItem.SerialNr, firstItem.SftpDownloadSettings.UserName, firstItem.SftpDownloadSettings.Password);
                    sftpDownload = new SftpDownload(firstItem.SftpDownloadSettings);

                    // An item is downloaded only if it could be added to progress tracking. A
                    // transfer that fails to start is removed again, so the wait below does not
                    // hang on it.
                    if (sftpProgress.AddItem(firstItem) && !sftpDownload.Download(MessageLayer, firstItem.ISNr))
                    {
                        FireOnFailure(step.KindOfDL, firstItem);
                        sftpProgress.RemoveItem(firstItem);
                    }
                }

                sftpProgress.WaitTillFinished();

                step.KindOfDL.SetAllItemsState(ItemState.SftpDownloaded);
                step.Progress = 100;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.DoSftpDownload.", e);
                step.FirmwareDLError = ISFirmwareDLError.SftpDLError;
            }
            finally
            {
                MessageLayer.SisMsgs.OnSftpDownload -= SisMsgs_OnSftpDownload;
            }
        }

        #endregion

        #region Methods (private)

        /// <summary>
        /// Fimware download - check if the downloaded file was correctly received.
        /// </summary>
        /// <param name="item">Current downloaded item.</param>
        /// <param name="fileSize">Uploaded gethex file size.</param>
        /// <param name="requestedChecksum">GEH file checksum.</param>
        /// <returns>True forsuccessful check.</returns>
        private bool CheckDownloadState(KindOfDLItem item, uint fileSize, ushort requestedChecksum)
        {
            try
            {
                var downloadedSize = MessageLayer.DownloadMsgs.GetGEHDownloadSize(item.ISNr, item.DLClassCurrent.DownloadStateCheckAddress);

                // A size of 0 with no error recorded is compared like any other size, and the
                // mismatch check below then fails it.
                if (downloadedSize == 0)
                {
                    Logger.WarnFormat("ISFirmwareDL.CheckDownloadState downloaded GEH size returned 0 for intercom server {0}.", item.ISNr.Number);

                    CommunicationError error = ((IMessageGroup)MessageLayer.DownloadMsgs).Error;

                    if (error != CommunicationError.NoError)
                    {
                        Error = error;
                        return false;
                    }
                }

                if (downloadedSize != fileSize)
                {
                    Logger.WarnFormat("ISFirmwareDL.CheckDownloadState different downloaded size for intercom server {2}. FileSize = {0}; DownloadSize = {1}.", fileSize, downloadedSize, item.ISNr.Number);
                    return false;
                }

                // For these classes the checksum can only be read after a restart, so a matching
                // size is enough.
                if (item.DLClassCurrent.GEHChecksumAfterRestart)
                {
                    return true;
                }

                var checksum = MessageLayer.DownloadMsgs.GetGEHChecksum(item.ISNr);

                if (checksum == 0)
                {
                    Logger.Warn("ISFirmwareDL.CheckDownloadState checksum for download returns with 0.");

                    CommunicationError error = ((IMessageGroup)MessageLayer.DownloadMsgs).Error;

                    if (error != CommunicationError.NoError)
                    {
                        Error = error;
                        return false;
                    }
                }

                if (checksum != requestedChecksum)
                {
                    Logger.WarnFormat("ISFirmwareDL.CheckDownloadState different downloaded checksum. Requested checksum = {0}; Received checksum = {1}.", requestedChecksum, checksum);
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.CheckDownloadState.", e);
            }
            
            return false;
        }

        /// <summary>
        /// Method to restart a list of intercom servers.
        /// </summary>
        /// <param name="kindOfDL">Container object for several download items.</param>
        /// <param name="restartISs">Container object for intercom servers, which are needed to be restarted.</param>
        /// <param name="restartItems">Container object for a download item, which are needed to be restarted.</param>
        /// <param name="waitTime">Time to wait after each restart.</param>
        /// <param name="restartGracefully">Parameter to specify if the item is needed to be restarted using the restart message.</param>
        /// <param name="individualRestart">Indicates if only a Restart LED signal is sent to act with 1 System restart per IS.</param>
        private void Restart(KindOfDL kindOfDL, RestartISs restartISs, KindOfDLItems restartItems, ushort waitTime, bool restartGracefully, bool individualRestart)
        {
            try
            {
                if (restartISs.Count <= 0)
                {
                    return;
                }

                // Execute sets Restarted on each RestartIS. Items with no error are then marked
                // restarted or failed to match their server.
                restart.Execute(kindOfDL, restartISs, restartItems, waitTime, restartGracefully, RestartHost.Client, individualRestart);

                foreach (RestartIS restartIS in restartISs)
                {
                    foreach (KindOfDLItem item in restartItems.GetItemsForIS(restartIS.ISNr))
                    {
                        if (!item.Error)
                        {
                            if (!restartIS.Restarted)
                            {
                                Logger.ErrorFormat("Failed to restart IS {0}", item.ISNr.Number);
                                item.Error = true;
                                FireOnFailure(kindOfDL, item);
                            }
                            else
                            {
                                item.Restarted = true;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.Restart.", e);
            }
        }

        /// <summary>
        /// Method to progress flash an intercom servers.
        /// </summary>
        /// <param name="item">Current item of download.</param>
        /// <param name="kindOfDL">Container object for several download items.</param>
        /// <returns>True for successful progress flash. False for an unsuccessful progress flash.</returns>
        private bool ProgFlash(KindOfDLItem item, KindOfDL kindOfDL)
        {
            try
            {
                byte downloadType = 0;
                bool isCard = item.IsCard();
                // CARD_LS_LC is always flashed with the restart variant, whatever its download
                // class says.
                bool isCardNotProgFlashAfterRestart = item.IsCard() && !item.DLClassCurrent.ProgFlashAfterRestart &&
                                                      item.CardType != Defines.Cards.CARD_LS_LC;

                downloadType = kindOfDL.GEHFile.DownloadType;
                var progFlashType = ProgFlashTypes.ProgFlashStation;

                // An extended station type with a non-zero DL class replaces the file's download
                // type. The card, extended-client and sub-processor branches below replace it
                // again.
                if (item.ExStationType != null && item.ExStationType.DLClass != 0)
                {
                    downloadType = item.ExStationType.DLClass;
                }

                if (isCard)
                {
                    progFlashType = isCardNotProgFlashAfterRestart
                                        ? ProgFlashTypes.ProgFlashCardWoRestart
                                        : ProgFlashTypes.ProgFlashCard;
                    downloadType = (byte)item.CardType;
                }
                else if (item.IsExtendedClient())
                {
                    progFlashType = ProgFlashTypes.ProgFlashExtendedClient;
                    downloadType = item.DriverClass;
                }
                else if (item.IsSubProcessor())
                {
                    progFlashType = ProgFlashTypes.ProgFlashStation;
                    downloadType = (byte)item.StationType;
                }

                if (!MessageLayer.DownloadMsgs.ProgFlash(item.ISNr, item.Address, downloadType, kindOfDL.GEHFile.NewSoftwareVersion, progFlashType, item.FirmwareClass))
                {
                    Error = ((IMessageGroup)MessageLayer.DownloadMsgs).Error;

                    return false;
                }

                // After the flash, ET706 stations need four extra flash messages 150 ms apart.
                if (!item.IsCard() && item.StationType == Defines.StationTypes.ST_ET706)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        if (Canceled)
                        {
                            return false;
                        }

                        Thread.Sleep(150);
                        if (!MessageLayer.DownloadMsgs.ProgFlashET706(item.ISNr, item.Address))
                        {
                            Error = ((IMessageGroup)MessageLayer.DownloadMsgs).Error;
                            return false;
                        }
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.ProgFlash.", e);
            }

            return false;
        }

        /// <summary>
        /// Method to progress flash an intercom servers.
        /// </summary>
        /// <param name="item">Current item of download.</param>
        /// <param name="kindOfDL">Container object for several download items.</param>
        /// <returns>True for successful progress flash. False for an unsuccessful progress flash.</returns>
        private bool AudioProgFlash(KindOfDLItem item, KindOfDL kindOfDL)
        {
            try
            {
                byte downloadType = 0;
                bool isCard = item.IsCard();
                bool isCardNotProgFlashAfterRestart = item.IsCard() && !item.DLClassCurrent.ProgFlashAfterRestart;

                downloadType = kindOfDL.GEHFile.DownloadType;

                if (isCard)
                {
                    downloadType = (byte)item.CardType;
                }
                else if (item.IsSubProcessor())
                {
                    downloadType = (byte)item.StationType;
                }

                //Get startAddreess for block
                byte[] newAddress = GetStartAddressForBlock(kindOfDL.BlockNumber);

                if (newAddress.Length > 0)
                {
                    Logger.Debug("PreAudio :: PreAudioProgFlash : IS: " + item.ISNr + " Slot:" + item.Address.Slot + " Block = " + kindOfDL.BlockNumber + " Address = " + Conversions.BytesToHexString(newAddress));
                    if (!MessageLayer.DownloadMsgs.PreAudioProgFlash(item.ISNr, item.Address, downloadType, newAddress))
                    {
                        Logger.Debug("PreAudio :: PreAudioProgFlash : Error Progflash!");
                        Error = ((IMessageGroup)MessageLayer.DownloadMsgs).Error;
                        return false;
                    }

                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.ProgFlash.", e);
            }

            return false;
        }

        /// <summary>
        /// Get the Address for the PreAudio Block Programming
        /// </summary>
        private byte[] GetStartAddressForBlock(ushort blockNumber)
        {
            var address = new byte[] { };
            if (blockNumber >= 0 && blockNumber < 5)
            {
                // Blocks 0 to 4 start 1.5 MiB apart; for example, block 2 is at 3145728 =
                // 0x300000. The lowest 3 bytes of the 8-digit hex value are kept.
                address = Conversions.HexStringToBytes(Conversions.UInt32ToHexString((uint)(blockNumber * 1024 * 1024 * 1.5)).Substring(2, 6));
            }
            else
            {
                Logger.Error("GetAddressForBlock :: Wrong Blocknumber = " + blockNumber);
            }

            return address;
        }

        /// <summary>
        /// Check if this PreAudio CurrentAddress on Server and Card are the same
        /// </summary>
        private bool CheckCurrentPreAudioDataAddress(IISNr isNr, IAddress address, byte blockNumber, byte[] dataAddress)
        {
            byte[] preAudioCurrentAddress = MessageLayer.DownloadMsgs.PreAudioOnlineStatus(isNr, address);
            if(preAudioCurrentAddress.Length < 4)
            {
                Thread.Sleep(5000); // it takes some time sometimes
                preAudioCurrentAddress = MessageLayer.DownloadMsgs.PreAudioOnlineStatus(isNr, address);
            }
            if (preAudioCurrentAddress.Length == 4)
            {
                var cardAddress = Conversions.BytesToHexString(preAudioCurrentAddress, 1, 3);
                var cardBlockNumber = Conversions.BytesToHexString(preAudioCurrentAddress, 0, 1);
                var blockNumberHex = Conversions.ByteToHexString(blockNumber);
                var dataAddressHex = Conversions.BytesToHexString(dataAddress, 0, 3);
                // The 4-byte status holds the block number in byte 0 and the next write address in
                // bytes 1 to 3. Both must match what is about to be sent.
                if (cardAddress != dataAddressHex || cardBlockNumber != blockNumberHex)
                {
                    var log = string.Format("Own Address = {0} Card Address = {1}", blockNumberHex + dataAddressHex, cardBlockNumber + cardAddress);
                    Logger.Error("ISPreAudioClientMsgs :: CheckCurrentPreAudioDataAddress() NextAddress Missmatch! " + log);
                    return false;
                }

                return true;
            }

            Logger.Error("ISPreAudioClientMsgs :: CheckCurrentPreAudioDataAddress() No valid message received!");
            return false;
        }

        /// <summary>
        /// Checks for valid audio block by trying to read it's checksum
        /// </summary>
        private bool IsValidAudioBlock(IISNr isNr, IAddress address, byte blockNumber)
        {
            try
            {
                var validationCode = MessageLayer.DownloadMsgs.PreAudioGetValidationCode(isNr, address, blockNumber);
                // A validation code of 0xFFFFFFFF means the block holds no valid audio data.
                if (validationCode != 0xFFFFFFFF)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Logger.Error("PreAudio :: GetValidationCodeForBlock : Exception!", e);
            }

            return false;
        }

        /// <summary>
        /// Combines FirstAddress and RestOfAddress into one Byte[]
        /// </summary>
        private byte[] GetBlockAddress(byte firstAddress, ushort restOfAddress)
        {
            var firstAddressHex = Conversions.ByteToHexString(firstAddress);
            // This joins 1 address byte and the 2 bytes of restOfAddress into a 3-byte address.
            var restOfAddressHex = Conversions.BytesToHexString(Numbers.ToBytes(restOfAddress));
            return Conversions.HexStringToBytes(firstAddressHex + restOfAddressHex);
        }

        /// <summary>
        /// Get the ItemState of an Item in a list
        /// </summary>
        private bool GetLastItemState(KindOfDLItem myItem, KindOfDLItems itemsList, out ItemState state)
        {
            state = ItemState.Untouched; //default
            foreach (var item in itemsList)
            {
                if (item.ISNr == myItem.ISNr && item.Address == myItem.Address)
                {
                    state = item.ItemState;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Get checksum from specified Block on Card
        /// </summary>
        private bool GetCheckSumFromBlock(IISNr isNr, IAddress address, byte blockNumber, out uint checkSum)
        {
            checkSum = UInt32.MaxValue;
            try
            {
                if (MessageLayer.DownloadMsgs.PreAudioGetBlockChecksum(isNr, address, blockNumber, out checkSum))
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                Logger.Error("PreAudio :: GetCheckSumFromBlock : Exception!", e);
            }
            return false;
        }

        /// <summary>
        /// Get the internal download state of a card.
        /// </summary>
        /// <param name="kindOfDL">Container object for all items to download.</param>
        /// <param name="pfInfo">Infomation about a progflash item.</param>
        /// <param name="restartISs">Container object for intercom servers, which are needed to be restarted.</param>
        /// <param name="connectedISNr">Number of the connected intercom server.</param>
        /// <param name="manualRestart">Indicates if the item has to be restart by the user.</param>
        /// <param name="maxIntercomItems">Max number of items for progflashing on one intercom server.</param>
        private void InternalDownloadState(KindOfDL kindOfDL, PFInfo pfInfo, RestartISs restartISs, IISNr connectedISNr, bool manualRestart, int maxIntercomItems)
        {
            try
            {
                IInternalDownloadState downloadState = null;
                // The total is an estimate: file length times the largest number of items per
                // server. If the server reports more remaining bytes, that value becomes the
                // total.
                uint totalBytes = (uint)(kindOfDL.GEHFile.Length * maxIntercomItems);
                Logger.DebugFormat("Start checking InternalDownloadState: bytes to transmit {0}", totalBytes);
                byte progress = 0;
                // The loop ends when no bytes remain, when the status is null, or when the run is
                // canceled. A status that stays above 0 keeps it polling every 500 ms.
                while (downloadState == null || downloadState.RestOfBytes > 0)
                {
                    downloadState = MessageLayer.DownloadMsgs.GetInternalDownloadState(connectedISNr);
                    if (downloadState == null)
                    {
                        var error = ((IMessageGroup)MessageLayer.DownloadMsgs).Error;
                        
                        break;
                    }

                    if (downloadState.RestOfBytes > totalBytes)
                    {
                        totalBytes = downloadState.RestOfBytes;
                    }

                    // For example, with 1000 bytes in total and 250 remaining, this gives 75. Each
                    // item's progress is then its base plus 75% of its internal-state share.
                    var currentProgress = (totalBytes - downloadState.RestOfBytes) * 100 / totalBytes;

                    foreach (var item in pfInfo.Items)
                    {
                        progress = (byte)(item.Progress + (item.ProgressInternalDLState * currentProgress) / 100);
                        if (item.LastProgress != progress)
                        {
                            item.LastProgress = progress;
                            FireOnProgress(kindOfDL, progress);
                        }
                    }

                    Logger.DebugFormat("Checking InternalDownloadState: RestOfBytes = {0}", downloadState.RestOfBytes);

                    if (downloadState.RestOfBytes == 0)
                    {
                        break;
                    }
                    

                    if (Canceled)
                    {
                        return;
                    }

                    Thread.Sleep(500);
                }

                foreach (var item in pfInfo.Items)
                {
                    progress = (byte)(item.Progress + item.ProgressInternalDLState);
                    if (item.LastProgress != progress)
                    {
                        item.Progress = progress;
                        FireOnProgress(kindOfDL, item.Progress);
                    }
                    else
                    {
                        item.Progress = progress;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.InternalDownloadState.", e);
            }
        }

        /// <summary>
        /// Method to add intercom server to restart list.
        /// </summary>
        /// <param name="kindOfDL">Container object for all items to download.</param>
        /// <param name="pfInfo">Infomation about a progflash item.</param>
        /// <param name="restartISs">Container object for intercom servers, which are needed to be restarted.</param>
        /// <param name="connectedISNr">Number of the connected intercom server.</param>
        /// <param name="manualRestart">Indicates if the item has to be restart by the user.</param>
        /// <param name="maxIntercomItems">Max number of items for progflashing on one intercom server.</param>
        private void AddToRestartList(KindOfDL kindOfDL, PFInfo pfInfo, RestartISs restartISs, IISNr connectedISNr, bool manualRestart, int maxIntercomItems)
        {
            restartISs.AddIS(pfInfo.ISNr);
            RequiresRestart(kindOfDL, pfInfo, restartISs, connectedISNr, manualRestart, maxIntercomItems);
        }

        /// <summary>
        /// Method to mark items as they need a restart after progflashing.
        /// </summary>
        /// <param name="kindOfDL">Container object for all items to download.</param>
        /// <param name="pfInfo">Infomation about a progflash item.</param>
        /// <param name="restartISs">Container object for intercom servers, which are needed to be restarted.</param>
        /// <param name="connectedISNr">Number of the connected intercom server.</param>
        /// <param name="manualRestart">Indicates if the item has to be restart by the user.</param>
        /// <param name="maxIntercomItems">Max number of items for progflashing on one intercom server.</param>
        private void RequiresRestart(KindOfDL kindOfDL, PFInfo pfInfo, RestartISs restartISs, IISNr connectedISNr, bool manualRestart, int maxIntercomItems)
        {
            foreach (KindOfDLItem item in pfInfo.Items)
            {
                item.RequiresRestart = true;
            }
        }

        /// <summary>
        /// Method to restart an intercom server directly after progflashing.
        /// </summary>
        /// <param name="kindOfDL">Container object for all items to download.</param>
        /// <param name="pfInfo">Infomation about a progflash item.</param>
        /// <param name="restartISs">Container object for intercom servers, which are needed to be restarted.</param>
        /// <param name="connectedISNr">Number of the connected intercom server.</param>
        /// <param name="manualRestart">Indicates if the item has to be restart by the user.</param>
        /// <param name="maxIntercomItems">Max number of items for progflashing on one intercom server.</param>
        private void RestartImmediately(KindOfDL kindOfDL, PFInfo pfInfo, RestartISs restartISs, IISNr connectedISNr, bool manualRestart, int maxIntercomItems)
        {
            var restartList = new RestartISs();
            restartList.AddIS(pfInfo.ISNr);

            Restart(kindOfDL, restartList, pfInfo.Items, 0, true, false);
        }

        /// <summary>
        /// Method to wait until the download is finished.
        /// </summary>
        /// <param name="kindOfDL">Container object for all items to download.</param>
        /// <param name="pfInfo">Infomation about a progflash item.</param>
        /// <param name="restartISs">Container object for intercom servers, which are needed to be restarted.</param>
        /// <param name="connectedISNr">Number of the connected intercom server.</param>
        /// <param name="manualRestart">Indicates if the item has to be restart by the user.</param>
        /// <param name="maxIntercomItems">Max number of items for progflashing on one intercom server.</param>
        private void WaitForDeviceDownload(KindOfDL kindOfDL, PFInfo pfInfo, RestartISs restartISs, IISNr connectedISNr, bool manualRestart, int maxIntercomItems)
        {
            WaitForDeviceDownload(kindOfDL, pfInfo, 0);
        }
        
        /// <summary>
        /// Method to wait until the download is finished for old intercom server versions.
        /// </summary>
        /// <param name="kindOfDL">Container object for all items to download.</param>
        /// <param name="pfInfo">Infomation about a progflash item.</param>
        /// <param name="restartISs">Container object for intercom servers, which are needed to be restarted.</param>
        /// <param name="connectedISNr">Number of the connected intercom server.</param>
        /// <param name="manualRestart">Indicates if the item has to be restart by the user.</param>
        /// <param name="maxIntercomItems">Max number of items for progflashing on one intercom server.</param>
        private void WaitForDeviceDownloadOldIS(KindOfDL kindOfDL, PFInfo pfInfo, RestartISs restartISs, IISNr connectedISNr, bool manualRestart, int maxIntercomItems)
        {
            try
            {
                var additionalWaitTimerByPosition = new Dictionary<byte, int>();

                foreach (KindOfDLItem item in pfInfo.Items)
                {
                    if (!item.Error)
                    {
                        // Items are counted per slot (the upper nibble of the address). The slot
                        // with the most items adds 25 s per item to the 15-second base wait.
                        var position = (byte) (item.Address.Number >> 4);
                        var timer = 0;
                        if (additionalWaitTimerByPosition.TryGetValue(position, out timer))
                        {
                            additionalWaitTimerByPosition.Remove(position);
                        }

                        additionalWaitTimerByPosition.Add(position, ++timer);
                    }
                }

                var waitTimerMax = 0;
                foreach (var pair in additionalWaitTimerByPosition)
                {
                    if (pair.Value > waitTimerMax)
                    {
                        waitTimerMax = pair.Value;
                    }
                }

                var additionalWaitTime = (uint)waitTimerMax * 25000;

                WaitForDeviceDownload(kindOfDL, pfInfo, additionalWaitTime);
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.WaitForDeviceDownloadOldIS.", e);
            }
        }

        /// <summary>
        /// Method to wait until the download is finished.
        /// </summary>
        /// <param name="kindOfDL">Container object for all items to download.</param>
        /// <param name="pfInfo">Infomation about a progflash item.</param>
        /// <param name="additionalWaitTime">additional time in milliseconds to wait until all stations complete the progflash process.</param>
        private void WaitForDeviceDownload(KindOfDL kindOfDL, PFInfo pfInfo, uint additionalWaitTime)
        {
            try
            {
                uint waitTime = 15000 + additionalWaitTime;
                // The wait is made in 1-second steps so cancellation is noticed within a second.
                // Progress moves through the item's wait-for-device share in proportion.
                for (uint elapsedTime = 0; elapsedTime < waitTime; elapsedTime += 1000)
                {
                    if (Canceled)
                    {
                        return;
                    }

                    Thread.Sleep(1000);

                    foreach (KindOfDLItem item in pfInfo.Items)
                    {
                        var progress = (byte)(item.ProgressWaitForDeviceDL * elapsedTime / waitTime);
                        if (item.LastProgress != item.Progress + progress)
                        {
                            item.LastProgress = (byte)(item.Progress + progress);
                            FireOnProgress(kindOfDL, item, item.LastProgress);
                        }
                    }
                }
                
                foreach (KindOfDLItem item in pfInfo.Items)
                {
                    var lastProgress = item.LastProgress;

                    item.Progress += item.ProgressWaitForDeviceDL;

                    if (lastProgress != item.Progress)
                    {
                        FireOnProgress(kindOfDL, item, item.Progress);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.WaitForDeviceDownload.", e);
            }
        }

        /// <summary>
        /// Method to send an aSCDownload message.
        /// </summary>
        /// <param name="connectedISNr">Number of the connected intercom server.</param>
        /// <param name="isNr">Number of the checking intercom server.</param>
        /// <param name="address">Address of a stations (within the intercom server).</param>
        /// <param name="receiveExprCheck">Receive index for the download message sequence.</param>
        /// <returns>True for successfully sent message, otherwise false.</returns>
        private bool StartASCDownloadMsg(IISNr connectedISNr, IISNr isNr, IAddress address, byte receiveExprCheck)
        {
            if (!MessageLayer.DownloadMsgs.StartASCDownload(isNr, address, receiveExprCheck))
            {
                Error = ((IMessageGroup)MessageLayer.DownloadMsgs).Error;
                // Without a Retry decision the failure is passed on with the decision: the method
                // returns false.
                var furtherExecution = GetFurtherExecution(connectedISNr);
                if (furtherExecution == FurtherExecution.Retry)
                {
                    if (!MessageLayer.DownloadMsgs.StartASCDownload(isNr, address, receiveExprCheck))
                    {
                        Error = ((IMessageGroup)MessageLayer.DownloadMsgs).Error;
                        return false;
                    }
                }
                else
                {
                    FurtherExecution = furtherExecution;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Method to send an aSCDownload message.
        /// </summary>
        /// <param name="connectedISNr">Number of the connected intercom server.</param>
        /// <param name="isNr">Number of the checking intercom server.</param>
        /// <param name="address">Address of a stations (within the intercom server).</param>
        /// <param name="lastMessage">Indicates that the line is the last of the gcf file.</param>
        /// <param name="receiveExprCheck">Received message count of the connected intercom server.</param>
        /// <param name="counter">Line number of the gcf file.</param>
        /// <param name="data">Hex coded firmware data.</param>
        /// <returns>True for successfully sent message, otherwise false.</returns>
        private bool ASCDownloadMsg(IISNr connectedISNr, IISNr isNr, IAddress address, bool lastMessage, byte receiveExprCheck, byte counter, string data)
        {
            if (!MessageLayer.DownloadMsgs.ASCDownload(isNr, address, lastMessage, receiveExprCheck, counter, data))
            {
                Error = ((IMessageGroup)MessageLayer.DownloadMsgs).Error;
                var furtherExecution = GetFurtherExecution(connectedISNr);
                if (furtherExecution == FurtherExecution.Retry)
                {
                    if (!MessageLayer.DownloadMsgs.ASCDownload(isNr, address, lastMessage, receiveExprCheck, counter, data))
                    {
                        Error = ((IMessageGroup)MessageLayer.DownloadMsgs).Error;
                        return false;
                    }
                }
                else
                {
                    FurtherExecution = furtherExecution;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Method to create a list of progflash informations to identify each items.
        /// </summary>
        /// <param name="step">Current Downloadstep.</param>
        /// <returns>Container object for all progflash informations.</returns>
        private PFInfos MakeProgFlashList(FirmwareDownloadStep step)
        {
            var pfInfos = new PFInfos();
            var pfInfosWait = new PFInfos();

            Logger.DebugFormat("Start creating progflash list for {0} items", step.KindOfDL.Items.Count);
            foreach (KindOfDLItem item in step.KindOfDL.Items)
            {
                // Only items that were checked or restarted and have no error are flashed.
                if (item.Error || (item.ItemState != ItemState.DownloadChecked && item.ItemState != ItemState.Restarted))
                {
                    Logger.DebugFormat("Don't add item (IS: {0} Addr: {1}) to progflash infos becuase of error {2} or itemstate {3}", item.ISNr.Number, item.Address.Number, item.Error, item.ItemState);
                    continue;
                }

                // Items that flash without a restart go into pfInfos, and all others go into
                // pfInfosWait. The AddRange at the end makes sure the first group is handled
                // before the second.
                if (item.DLClassCurrent.ProgFlashWithoutRestart)
                {
                    if (step.KindOfDL.WorkingOn == DeviceTypes.SwDesktop)
                    {
                        var pfInfo = pfInfos.GetPFInfo(item.ISNr);
                        pfInfo.AddItem(item);
                        // The progress shares per item add up over the flash steps. Here the split
                        // is restart 15, flash 1 and internal state 9.
                        item.ProgressRestart = MAX_SLOT;
                        item.ProgressProgFlash = 1;
                        item.ProgressInternalDLState = 9;
                        // The working functions are added once per server, the first time an item
                        // of that server is added.
                        if (!pfInfo.WorkingFunctionsDefined())
                        {
                            pfInfo.WorkingFunctions.Add(InternalDownloadState);
                            pfInfo.WorkingFunctions.Add(AddToRestartList);
                        }
                    }
                    else
                    {
                        var pfInfo = pfInfos.GetPFInfo(item.ISNr);
                        pfInfo.AddItem(item);

                        item.ProgressProgFlash = 1;
                        if (step.KindOfDL.WorkingOn == DeviceTypes.EHMServer)
                        {
                            item.ProgressRestart = 0;
                            item.ProgressInternalDLState = 20;
                            item.ProgressWaitForDeviceDL = 4;
                        }
                        else
                        {
                            item.ProgressInternalDLState = 19;
                            item.ProgressRestart = POSITIONS + 1;
                        }

                        if (!pfInfo.WorkingFunctionsDefined())
                        {
                            pfInfo.WorkingFunctions.Add(InternalDownloadState);

                            if (step.KindOfDL.WorkingOn == DeviceTypes.EHMServer)
                            {
                                pfInfo.WorkingFunctions.Add(WaitForDeviceDownload);
                            }
                            else if (step.KindOfDL.TypeOfDownload == DownloadType.Audioblock)
                            {
                                //No restart necessary
                            }
                            else
                            {
                                pfInfo.WorkingFunctions.Add(RequiresRestart);
                            }
                        }
                    }
                }
                else
                {
                    if (step.KindOfDL.WorkingOn == DeviceTypes.EHMServer)
                    {
                        var pfInfo = pfInfosWait.GetPFInfo(item.ISNr);
                        pfInfo.AddItem(item);
                        item.ProgressProgFlash = 1;
                        item.ProgressInternalDLState = POSITIONS*2 - 1;
                        item.ProgressWaitForDeviceDL = POSITIONS*2 - 1;
                        if (!pfInfo.WorkingFunctionsDefined())
                        {
                            pfInfo.WorkingFunctions.Add(InternalDownloadState);
                            pfInfo.WorkingFunctions.Add(WaitForDeviceDownloadOldIS);

                        }
                    }
                    else
                    {
                        var pfInfo = pfInfosWait.GetPFInfo(item.ISNr);
                        pfInfo.AddItem(item);

                        item.ProgressRestart = MAX_SLOT + POSITIONS + 1;
                        item.ProgressProgFlash = POSITIONS + 1;
                        if (!pfInfo.WorkingFunctionsDefined())
                        {
                            pfInfo.WorkingFunctions.Add(RestartImmediately);
                        }
                    }
                }
            }

            pfInfos.AddRange(pfInfosWait);
            Logger.DebugFormat("Creating progflash list finished with {0} entries.", pfInfos.Count);
            return pfInfos;
        }

        /// <summary>
        /// Method to restart all intercom servers marked as needed to restart.
        /// </summary>
        /// <param name="kindOfDLs">Container object for all download infomations.</param>
        /// <param name="connectedISNr">Number of the connected intercom server.</param>
        /// <param name="waitTime">Time to wait after each restart.</param>
        /// <param name="restartGracefully">Parameter to specify if the item is needed to be restarted using the restart message.</param>
        /// <param name="individualRestart">Indicates if only a Restart LED signal is sent to act with 1 System restart per IS.</param>
        private void RequiredISRestarts(KindOfDLs kindOfDLs, IISNr connectedISNr, ushort waitTime, bool restartGracefully, bool individualRestart)
        {
            var uniqueIss = new UniqueISNrList();
            var restartItems = new KindOfDLItems();
            updateItems = new KindOfDLItems();

            // Without a graceful restart, all items still marked as needing a restart are
            // collected.
            if (!restartGracefully)
            {
                foreach (KindOfDL kindOfDL in kindOfDLs)
                {
                    foreach (KindOfDLItem item in kindOfDL.Items)
                    {
                        if (item.DLClassCurrent.ProgFlashWithoutRestart && item.RequiresRestart)
                        {
                            restartItems.Add(item);
                            updateItems.Add(item);
                            uniqueIss.Add(item.ISNr);
                            Logger.DebugFormat("ISFirmwareDL.RequireISRestarts: add item to restart, address = {0}, ISNr = {1}", item.Address.Number, item.ISNr.Number);
                        }
                    }
                }
            }
            else
            {
                foreach (KindOfDL kindOfDL in kindOfDLs)
                {
                    // A server download later in the list already restarts that server, so its
                    // items are taken off the restart list. Only items queued before that download
                    // are affected.
                    if (kindOfDL.WorkingOn == DeviceTypes.SwDesktop)
                    {
                        if (uniqueIss.Count > 0)
                        {
                            foreach (KindOfDLItem item in kindOfDL.Items)
                            {
                                restartItems.RemoveIS(item.ISNr);
                                uniqueIss.Remove(item.ISNr);
                                Logger.DebugFormat("ISFirmwareDL.RequireISRestarts: remove item to restart (IS restarted), ISNr = {0}", item.ISNr.Number);
                            }
                        }
                    }
                    else
                    {
                        foreach (KindOfDLItem item in kindOfDL.Items)
                        {
                            if (item.DLClassCurrent.ProgFlashWithoutRestart && item.RequiresRestart)
                            {
                                restartItems.Add(item);
                                updateItems.Add(item);
                                uniqueIss.Add(item.ISNr);
                                Logger.DebugFormat("ISFirmwareDL.RequireISRestarts: add item to restart, address = {0}, ISNr = {1}", item.Address.Number, item.ISNr.Number);
                            }
                        }
                    }
                }
            }

            if (restartItems.Count > 0)
            {
                RestartISs restartISs = new RestartISs();
                foreach (var isNr in uniqueIss)
                {
                    Logger.DebugFormat("ISFirmwareDL.RequireISRestarts: add ISNr {0} to restart list", isNr.Number);
                    restartISs.AddIS(isNr);
                }
                // A null kind of download makes FireOnFailure pick the event by looking at the
                // item itself.
                Restart(null, restartISs, restartItems, waitTime, restartGracefully, individualRestart);
            }

            foreach (var item in updateItems)
            {
                KindOfDL itemKindOfDL = kindOfDLs.GetKindOfDLOnItem(item);
                if (itemKindOfDL != null)
                {
                    UpdateGUI(itemKindOfDL, item.ISNr);
                    FireOnFinished(itemKindOfDL, item);
                }

                // After the restart, each item's new version is read and reported as a card
                // version, whatever the item's actual device type is.
                IVersionInfos itemVersion = GetSoftwareVersion(item, connectedISNr, DeviceTypes.SwWatch);
                if (itemVersion == null)
                {
                    FireOnCardFailure(item.ISNr, item.Address, item.CardType);
                    Logger.WarnFormat("ISFirmwareDL.RequireISRestarts: Get software version failed for item in intercom server {0}, slot {1}", item.ISNr.Number, item.Address.Slot);
                    continue;
                }

                FireOnCardSWVersion(item.ISNr, item.Address, item.CardType, itemVersion);
            }
        }

        /// <summary>
        /// Help method for activities after an item download to update the GUI
        /// </summary>
        /// <param name="kindOfDL">Container object for several download items.</param>
        /// <param name="connectedISNr">Number of the connected intercom server.</param>
        private void UpdateGUI(KindOfDL kindOfDL, IISNr connectedISNr)
        {
            var deviceType = DeviceTypes.SwWatch;

            if (kindOfDL.DLWorker.IsOfflineDownload)
            {
                deviceType = DeviceTypes.SwDesktop;
            }
            else if (kindOfDL.WorkingOn == DeviceTypes.EHMServer)
            {
                deviceType = DeviceTypes.EHMServer;
            }

            foreach (KindOfDLItem item in kindOfDL.Items)
            {
                // Items still waiting for a restart keep their old version, so they are not
                // queried.
                if (item.NeedsRestart())
                {
                    continue;
                }

                IVersionInfos versions = GetSoftwareVersion(item, connectedISNr, deviceType);
                if (versions == null)
                {
                    // The first version read that fails stops the refresh for all remaining items
                    // of this kind of download.
                    return;
                }

                FireOnSWVersion(kindOfDL, item, versions);
            }
        }

        /// <summary>
        /// Help method for GetSoftwareVersion from base class to use different variables for extended clients.
        /// </summary>
        /// <param name="item">Current item of download.</param>
        /// <param name="connectedISNr">Number of the connected intercom server.</param>
        /// <param name="deviceType">Type of a device.</param>
        /// <returns>Software version information.</returns>
        private IVersionInfos GetSoftwareVersion(KindOfDLItem item, IISNr connectedISNr, DeviceTypes deviceType)
        {
            return GetSoftwareVersion(item.ISNr, item.IsExtendedClient() ? item.ExtendedAddress : item.Address, connectedISNr, deviceType, (byte)item.CardType, item.IsExtendedClient());
        }

        /// <summary>
        /// Method for receiving a remote message from another object.
        /// </summary>
        /// <param name="isNr">Number of an intercom server.</param>
        /// <returns>True on a successful event, otherwise false.</returns>
        public bool RemoteUpdateGui(IISNr isNr)
        {
            // This only has data after RequiredISRestarts has run, which is when the items needing
            // an external restart are known.
            if (updateItems == null)
            {
                return false;
            }

            try
            {
                foreach (KindOfDLItem item in updateItems)
                {
                    KindOfDL kindOfDL = dlExecuteData.KindOfDLs.GetKindOfDLOnItem(item);      
                    if (kindOfDL == null)
                    {
                        return false;
                    }

                    //reset it again, restart was done by external tool
                    foreach (KindOfDLItem kindOfDLItem in kindOfDL.Items)
                    {
                        // Only the first item of that server not yet marked restarted is marked
                        // here.
                        if (kindOfDLItem.ISNr.Number == isNr.Number && !kindOfDLItem.Restarted)
                        {
                            kindOfDLItem.Restarted = true;
                            kindOfDLItem.RequiresRestart = false;
                            break;
                        }
                    }

                    UpdateGUI(kindOfDL, item.ISNr);

                    IVersionInfos versions = GetSoftwareVersion(item, MessageLayer.ConnectedISNumber, DeviceTypes.SwWatch);
                    if (versions == null)
                    {
                        Logger.WarnFormat("ISFirmwareDL.RequireISRestarts: get software version failed for item address {0}, ISNr {1}", item.Address.Number, item.ISNr.Number);
                        break;
                    }

                    FireOnCardSWVersion(item.ISNr, item.Address, item.CardType, versions);
                }

                return true;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.RemoteUpdateGui.", e);
            }

            return false;
        }

        /// <summary>
        /// Method to create a container object, containing all download informations, which is needed to execute the firmware download.
        /// </summary>
        /// <param name="firmwareFiles">Container object to store the content of each loaded gethex file.</param>
        /// <param name="onlineISs">Container object for online infomation about intercom servers.</param>
        /// <param name="connectedISNr">Number of the connected intercom server.</param>
        /// <returns>Container object for all required download informations.</returns>
        private DLExecuteData CreateDownloadExecuteData(IFirmwareFiles firmwareFiles, IOnlineIntercomServers onlineISs, IISNr connectedISNr)
        {
            try
            {
                ISDownloadClass dlClass = null;
                ISDownloadClass dlClassNew = null;

                GetDLClasses(firmwareFiles, connectedISNr, out dlClass, out dlClassNew);

                // Without an IS file for the connected server, its current software version serves
                // as the download class.
                if (dlClass == null) // offline download currently takes ISVersion as base for DSL version
                {
                    dlClass = new ISDownloadClass(MessageLayer.ISMessages.GetCPUObject(connectedISNr).SoftwareVersion);
                }

                var dlExecuteData = new DLExecuteData(dlClass, dlClassNew, connectedISNr, onlineISs);

                dlExecuteData.PrepareDownloadDataConnectedIS(firmwareFiles);

                // Servers excluding S0 are fetched only when the old class, or the new class
                // applied first to the connected server, leaves S0 out of the chain.
                if (dlClass.ExcludeS0FromChain || (dlExecuteData.UpdateConnectedISFirst && dlClassNew.ExcludeS0FromChain))
                {
                    dlExecuteData.OnlineISsExclS0 = MessageLayer.DownloadMsgs.GetOnlineISsExclS0();
                }

                dlExecuteData.CreateDownloadData(firmwareFiles);

                return dlExecuteData;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in ISFirmwareDL.CreateDownloadExecuteData.", e);
            }

            return null;
        }

        /// <summary>
        /// Method to get the old download class and new download class of the checking intercom server.
        /// </summary>
        /// <param name="firmwareFiles">Container object to store the content of each loaded gethex file.</param>
        /// <param name="isNr">Number of an intercom server.</param>
        /// <param name="dlClass">Old download class.</param>
        /// <param name="dlClassNew">New download class.</param>
        private void GetDLClasses(IFirmwareFiles firmwareFiles, IISNr isNr, out ISDownloadClass dlClass, out ISDownloadClass dlClassNew)
        {
            dlClass = null;
            dlClassNew = null;
            // The first IS file containing the given server decides both classes. For SIS files,
            // the new class comes from the SIS version.
            foreach (var firmwareFile in firmwareFiles)
            {
                if (firmwareFile.IsISFile)
                {
                    foreach (var dataElement in firmwareFile.Data)
                    {
                        if (dataElement.ISPasswd.Number.CompareTo(isNr) == 0)
                        {
                            dlClass = new ISDownloadClass(dataElement.ISVersionOld);

                            if (firmwareFile.GEHFile.FileType == DownloadFileType.HexSis)
                            {
                                dlClassNew = new ISDownloadClass(firmwareFile.GEHFile.NewSoftwareVersionSIS);
                            }
                            else
                            {
                                dlClassNew = new ISDownloadClass(firmwareFile.GEHFile.NewSoftwareVersion);
                            }

                            break;
                        }
                    }

                    if (dlClass != null)
                    {
                        break;
                    }
                }
            }
        }

        #endregion

        #region IMessageGroup Members

        /// <summary>
        /// This method is needed for subscription on intercom server or sub station events. (NOT USED).
        /// </summary>
        /// <param name="dataReceived">Interface for a kind of IS data.</param>
        /// <returns>False.</returns>
        public bool DataReceiveEvent(IDataReceived dataReceived)
        {
            return false;
        }

        /// <summary>
        /// This method is needed for receiving data from other interface files. (NOT USED).
        /// </summary>
        public IThreadSafeReceiveConditions ReceiveConditions
        {
            get { return null; }
        }

        /// <summary>
        /// This method is needed for InterfaceFilesInterface.
        /// </summary>
        IMessageLayerEx IMessageGroupInternals.MessageLayer
        {
            set { base.MessageLayer = value; }
        }

        #endregion

        #region IMessage Members
        /// <summary>
        /// Reserved. Not used.
        /// </summary>
        /// <param name="methodName"></param>
        /// <returns></returns>
        public Lanbevel.Communication.InterfaceFilesInterface.IMessage GetInterfaceDefinitionMessage(string methodName)
        {
            return null;
        }

        #endregion

        #region IRestartHandling Members

        /// <summary>
        /// Encapsulates an event that indicates that the current mass operation has been cancelled.
        /// </summary>
        event CancelEventHandler IRestartHandling.OnCancel
        {
            add { base.OnCancel += value; }
            remove{ base.OnCancel -= value; }
        }
        #endregion


        #region IDisposable Members
        /// <summary>
        /// Reserved. Not used.
        /// </summary>
        public void Dispose()
        {
        } 
        #endregion
    }
}
