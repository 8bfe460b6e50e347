using System;
using System.Collections.Generic;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.InterfaceFilesInterface;
using log4net;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Relays the password check to its own events and, on worker threads, finds the reachable WAN
    /// regions and connects to one. Outcomes come back through the progress and finished events,
    /// not return values.
    /// </summary>
    public class ISWanMsgs : AddInBaseISEvents, IISWanMsgs, IMessageGroupInternals
    {
        private static readonly ILog Logger =
            LogManager.GetLogger("Communication");

        #region public events

        /// <summary>
        /// CCI found a WAN Region
        /// </summary>
        public event WanRegionEventHandler OnWanRegion;

        /// <summary>
        /// CCI received disconnect from a WAN Region
        /// </summary>
        public event WanRegionEventHandler OnWanRegionDisconnected;

        /// <summary>
        /// CCI server requested password from CCT
        /// </summary>
        public event RequestPasswdEventHandler OnRequestPassword;

        /// <summary>
        /// Intercom server failed to verify CCI password
        /// </summary>
        public event ISPwdFailureEventHandler OnISFailPassword;

        /// <summary>
        /// Intercom server verified CCI password successfully
        /// </summary>
        public event ISPasswordEventHandler OnISPassword;

        #endregion
        #region constructor

        /// <summary>
        /// The password check's events are forwarded so that subscribers of this class receive them
        /// without knowing about the PasswordCheck instance.
        /// </summary>
        public ISWanMsgs()
        {
            pwdCheck = new PasswordCheck();
            pwdCheck.OnISFailPassword += pwdCheck_OnISFailPassword;
            pwdCheck.OnRequestPassword += pwdCheck_OnRequestPassword;
            pwdCheck.OnISPassword += pwdCheck_OnISPassword;
        }

        /// <summary>
        /// With no subscriber the result is null, so the password check gets no password to try.
        /// </summary>
        protected IPasswd FireRequestPasswordEvent(IISNr isNr, bool isRetry)
        {
            if (OnRequestPassword != null)
            {
                return OnRequestPassword(isNr, isRetry);
            }
            return null;
        }

        protected void FireISFailPasswordEvent(IISNr isNr, PasswordError error)
        {
            if (OnISFailPassword != null)
            {
                OnISFailPassword(isNr, error);
            }
        }

        protected void FireOnISPassword(IISPasswd intercomServer)
        {
            if (OnISPassword != null)
            {
                OnISPassword(intercomServer);
            }
        }

        private IPasswd pwdCheck_OnRequestPassword(IISNr isNr, bool isRetry)
        {
            return FireRequestPasswordEvent(isNr, isRetry);
        }

        private void pwdCheck_OnISFailPassword(IISNr isNr, PasswordError error)
        {
            FireISFailPasswordEvent(isNr, error);
        }

        private void pwdCheck_OnISPassword(IISPasswd intercomServer)
        {
            FireOnISPassword(intercomServer);
        }

        protected void FireOnWanRegion(IWANRegion wanRegion)
        {
            if (OnWanRegion != null)
            {
                OnWanRegion(wanRegion);
            }
        }

        #endregion

        #region IISWanMsgs (public) members

        /// <summary>
        /// Execute GetWANRegions which will search for all reachable WAN Regions
        /// </summary>
        public void ExecGetWANRegions()
        {
            // Start in a thread
            CancelEvent.Reset();
            // Every call starts a new thread and overwrites the field. The reset above lets a
            // cancel from an earlier run not stop this one.
            threadGetWANRegions =
                new System.Threading.Thread(RunGetWANRegions);
            threadGetWANRegions.Name = "ISWanMsgs ExecGetWANRegions thread";
            threadGetWANRegions.Start();
        }

        /// <summary>
        /// Execute ReverseCallRipOffConnect to connect to region <paramref
        ///  name="wanRegion" />.
        /// </summary>
        /// <param name="wanRegion">WAN region (intercom server) which
        ///  should be connected.</param>
        public void ExecConnectToRegion(IWANRegion wanRegion)
        {
            // Start in a thread
            CancelEvent.Reset();
            // The region is handed to the thread as an object and cast back in RunConnectToRegion.
            threadConnectToRegion =
                new System.Threading.Thread(RunConnectToRegion);
            threadConnectToRegion.Name = "ISWanMsgs ExecConnectToRegion thread";
            threadConnectToRegion.Start(wanRegion);
        }

        #endregion
        #region implementation of the thread method's

        /// <summary>
        /// Thread to find all WAN Regions, read intercom from other regions and
        /// receive an event for each WAN Region
        /// </summary>
        private void RunGetWANRegions()
        {
            try
            {
                // Cleared here so that a cancel from a previous search does not end this one at
                // the first server.
                Canceled = false;
                // Error from MessageLayer
                CommunicationError commErr = CommunicationError.Success;
                // Result from action which returns list of online servers
                IOnlineIntercomServers onlineIntercomServers = null;
                // Get the current connected WANRegion (tunnel) for the case
                // the CloseCurrentOnExec option is set
                IWANRegion connectedWanRegion =
                    MessageLayer.WANMsgs.ConnectedWANRegion;
                // Close the connection to the wan region to find weird 
                // intercom servers
                MessageLayer.WANMsgs.CloseTunnel();
                // Get local intercom server (to compare with region numbers)
                ICPUObject localIntercomServer =
                    MessageLayer.ISMessages.GetCPUObject(
                        MessageLayer.ConnectedISNumber);
                // Without the local server its region number cannot be compared later, so the
                // error path below is taken.
                if (localIntercomServer == null)
                {
                    commErr = MessageLayer.ISMessages.Error;
                }
                // Get number of WAN Intercom servers
                IWANIntercomServers wanIntercomServers =
                    MessageLayer.WANMsgs.GetWANIntercomServers();
                if (wanIntercomServers != null)
                {
                    // Get the list of online servers (to mark the offline ones)
                    onlineIntercomServers =
                        MessageLayer.ISMessages.GetOnlineIntercomServers();
                    if (onlineIntercomServers == null)
                    {
                        commErr = MessageLayer.ISMessages.Error;
                    }
                }
                else
                {
                    commErr = MessageLayer.WANMsgs.Error;
                }

                // Error occurred
                if (commErr != CommunicationError.Success)
                {
                    // The tunnel closed above is restored before reporting failure, so an error
                    // leaves the earlier connection as it was.
                    if (connectedWanRegion != null)
                    {
                        // Reconnect to tunnel
                        MessageLayer.WANMsgs.CreateTunnel(connectedWanRegion);
                    }
                    FireOnFinished(false);
                    return;
                }

                // Prepare progress indication
                byte progress = 0;
                FireOnProgress(progress);
                // Progress is split evenly over the WAN servers in whole percent. With 3 servers
                // each step is 33, so the last report is 99, not 100.
                var wanCount = (byte)(wanIntercomServers.Count > 0 ? 100 / wanIntercomServers.Count : 0);

                bool runRes = true;
                // Search for all WAN Regions (all wide => there can be more)
                var wanRegions = new List<IWANRegion>();
                foreach (IISNr isNr in wanIntercomServers)
                {
                    if (Canceled)
                    {
                        runRes = false;
                        break;
                    }
                    // When the "weird" intercom is not online, remove it from the CCI list
                    IOnlineIntercomServer onlineIntercomServer =
                        onlineIntercomServers.GetAt(isNr);
                    // Only servers that are offline locally are looked up through other regions.
                    // Online servers are skipped and do not advance the progress.
                    if (onlineIntercomServer == null || !onlineIntercomServer.IsOnline)
                    {
                        // A server already inside a found region's number range is not queried
                        // again.
                        if (!IsInWANRegion(wanRegions, isNr))
                        {
                            // Try to get WANRegion using other regions
                            // Additional wan intercom servers should not be reachable
                            IWANRegion wanRegion =
                                MessageLayer.WANMsgs.GetWANRegion(isNr);
                            if (wanRegion == null)
                            {
                                commErr = MessageLayer.WANMsgs.Error;
                                // A timeout counts as not reachable and the search goes on. Any
                                // other error ends the search with a failed result.
                                if ((commErr != CommunicationError.Success)
                                    && (commErr != CommunicationError.Timeout))
                                {
                                    runRes = false;
                                    break;
                                }
                                // Ignore not reachable
                                commErr = CommunicationError.Success;
                            }
                            else
                            {
                                // Regions are recorded even when they are not reported, so that
                                // their number range still suppresses further lookups.
                                wanRegions.Add(wanRegion);
                                // Fire event "OnWanRegion"
                                //  Exclude my wan region
                                //	Exclude weird intercom servers
                                if ((wanRegion.RegionNr != localIntercomServer.RegionNr)
                                    && (wanRegion.Password != 0xFFFF))
                                {
                                    FireOnWanRegion(wanRegion);
                                }
                            }

                            // Update progress
                            progress += wanCount;
                            FireOnProgress(progress);
                        }
                    }
                }

                // Restore current WANRegion (tunnel)
                if (connectedWanRegion != null)
                {
                    // Reconnect to tunnel
                    MessageLayer.WANMsgs.CreateTunnel(connectedWanRegion);
                }

                // False here means canceled or a non-timeout error. The tunnel is restored in both
                // cases before this call.
                FireOnFinished(runRes);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in ISPassword.RunGetWANRegions.", ex);
                FireOnFinished(false);
            }
        }

        /// <summary>
        /// True when isNr equals a region's WAN server or falls in the range it covers, start
        /// inclusive and end exclusive. Start 10 with 5 servers covers 10 to 14.
        /// </summary>
        private bool IsInWANRegion(IList<IWANRegion> wanRegions, IISNr isNr)
        {
            foreach (IWANRegion wanRegion in wanRegions)
            {
                if (wanRegion.WanISNr.CompareTo(isNr) == 0)
                    return true;
                if ((isNr.Number >= wanRegion.WanISNr.Number)
                    && (isNr.Number < (wanRegion.WanISNr.Number + wanRegion.NumberOfISs)))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Thread to connect to WAN Intercom server in thread and receive intercom servers
        /// </summary>
        private void RunConnectToRegion(Object objWanRegion)
        {
            var wanRegion =
                (IWANRegion)objWanRegion;

            try
            {
                FireOnProgress(0);

                //find ISnumber, then check password.................................
                //
                IISPasswd intercomServer = new ISAndPassword(wanRegion.WanISNr);
                // The password is checked before the current tunnel is closed, so a wrong password
                // leaves the existing connection untouched.
                if (!pwdCheck.CheckPassword(wanRegion, intercomServer))
                {
                    //password not OK; stop thread
                    FireOnFinished(false);
                    return;
                }
                // Progress runs 0, 33, 50 and then 100, one value per completed stage.
                FireOnProgress(33);
                // Reconnect to tunnel
                IWANRegion oldWanRegion = MessageLayer.WANMsgs.ConnectedWANRegion;
                // Close tunnel to reverse call if necessary
                if (!MessageLayer.WANMsgs.CloseTunnel())
                {
                    // A false result with a Success error is not treated as a failure, and the
                    // connect goes on.
                    if (MessageLayer.WANMsgs.Error != CommunicationError.Success)
                    {
                        FireOnISFail(wanRegion.WanISNr);
                        FireOnProgress(0);
                        FireOnFinished(false);
                        return;
                    }
                }
                FireOnProgress(50);
                // Fire OnWanRegionDisconnected event
                if ((OnWanRegionDisconnected != null) && (oldWanRegion != null))
                {
                    // Raised only after the old tunnel closed without error, and only when one was
                    // connected.
                    OnWanRegionDisconnected(oldWanRegion);
                }
                // Reverse call rip off connect to wan region if necessary
                if (!MessageLayer.WANMsgs.CreateTunnel(wanRegion, 2))
                {
                    // As with closing, only a false result that comes with an error ends the
                    // connect.
                    if (MessageLayer.WANMsgs.Error != CommunicationError.Success)
                    {
                        FireOnISFail(wanRegion.WanISNr);
                        FireOnProgress(0);
                        FireOnFinished(false);
                        return;
                    }
                }
                FireOnProgress(100);
                FireOnISFinished(wanRegion.WanISNr);
                FireOnFinished(true);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in ISPassword.RunConnectToRegion.", ex);
                FireOnISFail(wanRegion.WanISNr);
                FireOnFinished(false);
            }
        }

        #endregion

        private PasswordCheck pwdCheck;
        private System.Threading.Thread threadGetWANRegions;
        private System.Threading.Thread threadConnectToRegion;

        #region internal getter/setter

        IMessageLayerEx IMessageGroupInternals.MessageLayer
        {
            set { MessageLayer = value; }
        }

        /// <summary>
        /// This message group does not take part in receiving. It has no receive conditions,
        /// handles no data events and defines no interface messages.
        /// </summary>
        public IThreadSafeReceiveConditions ReceiveConditions
        {
            get
            {
                return null;
            }
        }

        public bool DataReceiveEvent(IDataReceived dataReceived)
        {
            return false;
        }

        public IMessage GetInterfaceDefinitionMessage(string methodName)
        {
            return null;
        }

        public void Dispose()
        {
        }

        #endregion
    }
}
