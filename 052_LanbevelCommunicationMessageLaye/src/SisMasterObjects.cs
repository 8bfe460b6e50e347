/*
 * Collects the SIS master objects of one intercom server into a StorageSisMaster through the
 * message layer's SisMsgs. GetData first requests the object count and SIS serial number, which
 * size the countdown and create the storage. It then subscribes to OnSISMasterObjectReceived,
 * starts the transfer and blocks for up to 30 seconds. The handler appends each object as a text
 * line and counts down, and it signals masterObjectIsComplete at zero. The count and storage are
 * instance state shared by the waiting call and the handler, so the count request must come first.
 */
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.MessageLayer;
using System;
using Lanbevel.Common.DataTypes;
using System.Threading;
using log4net;

namespace Lanbevel.Communication.MessageLayer
{
    public class SisMasterObjects
    {
        public IMessageLayerEx MessageLayer{get;set;}
        private StorageSisMaster StorageSisMaster { get; set; }
        private int CountOfMasterObjectsToReceive { get; set; }
        /// <summary>
        /// Milliseconds, so each wait lasts at most 30 seconds.
        /// </summary>
        private const int waitTillSisMasterObjectIsComplete = 30000;
        private const int waitTillSisMasterDirectoryIsComplete = 30000;
        private static readonly ILog Logger = LogManager.GetLogger("SisMasterObjects");
        /// <summary>
        /// The object handler sets this. It is reset after a successful wait so that a later
        /// GetData on the same instance blocks again.
        /// </summary>
        private ManualResetEvent masterObjectIsComplete = new ManualResetEvent(false);
        private ManualResetEvent masterDirectoryIsComplete = new ManualResetEvent(false);

        public StorageSisMaster GetData(IMessageLayerEx messageLayer, IISNr isNr)
        {
            try
            {
                MessageLayer = messageLayer;
                GetCountOfSisMasterObjects(isNr);
                ReceiveSisMasterObjects(isNr);  
                // Returned even after a timeout, so it may hold fewer lines than the count. If the
                // count request failed, it keeps its earlier value, which is null on a first call.
                return StorageSisMaster;
            }
            catch (Exception E)
            {
                Logger.Error("Error in SisMasterObjects.GetData.", E);
            }
            return null;
        }

        private void GetCountOfSisMasterObjects(IISNr isNr)
        {
            try
            {
	            ISisCountOfObjectsToReceive countOfSisMasterObjectsToReceive = MessageLayer.SisMsgs.CountOfSisMasterObjectsToReceive(isNr);
                CountOfMasterObjectsToReceive = countOfSisMasterObjectsToReceive.CountOfObjectsToReceive;
                StorageSisMaster = new StorageSisMaster(countOfSisMasterObjectsToReceive.SisSerialNumber, isNr);
            }
            catch (Exception E)
            {
                Logger.Error("Error in SisMasterObjects.GetCountOfSisMasterObjects.", E);
            }
        }

        private void GetGetSisDiretory(IISNr isNr, uint masterId)
        {
            try
            {
                MessageLayer.SisMsgs.OnSISMasterDirectoryReceived += new SisMasterDirectoryReceivedEventHandler(SisMsgs_OnSISMasterDirectoryReceived);

                MessageLayer.SisMsgs.GetSisDirectory(isNr, masterId);

                if (masterDirectoryIsComplete.WaitOne(waitTillSisMasterDirectoryIsComplete) == false)
                {
                    Logger.Error("Timeout exceeded in SisMasterObjects.GetGetSisDiretory.");
                }
                else
                {
                    masterDirectoryIsComplete.Reset();
                }
            }
            catch (Exception E)
            {
                Logger.Error("Error in SisMasterObjects.GetGetSisDiretory.", E);
            }
            finally
            {
                // Removing a freshly created delegate works because delegates with the same target
                // and method compare equal.
                MessageLayer.SisMsgs.OnSISMasterDirectoryReceived -= new SisMasterDirectoryReceivedEventHandler(SisMsgs_OnSISMasterDirectoryReceived);
            }
        }

        void SisMsgs_OnSISMasterDirectoryReceived(object sender, SisMasterDirectoryReceivedEventArgs e)
        {
            try
            {
                Logger.Info("Method \"SisMasterObjects.SisMsgs_OnSISMasterDirectoryReceived\" called.");
            }
            catch (Exception E)
            {
                Logger.Error("Error in \"SisMasterObjects.SisMsgs_OnSISMasterDirectoryReceived\".", E);
            }
        }

        private void ReceiveSisMasterObjects(IISNr isNr)
        {
            try
            {
                // Subscribing before the transfer starts means objects that arrive immediately are
                // still handled.
                MessageLayer.SisMsgs.OnSISMasterObjectReceived += new SisMasterObjectReceivedEventHandler(SisMsgs_OnSISMasterObjectReceived);

                MessageLayer.SisMsgs.StartReceiveSisMasterObjects(isNr);

                if (masterObjectIsComplete.WaitOne(waitTillSisMasterObjectIsComplete) == false)
                {
                    Logger.Error("Timeout exceeded in SisMasterObjects.ReceiveSisMasterObjects.");
                }
                else
                {
                    masterObjectIsComplete.Reset();
                }
            }
            catch (Exception E)
            {
                Logger.Error("Error in SisMasterObjects.ReceiveSisMasterObjects.", E);
            }
            finally
            {
                MessageLayer.SisMsgs.OnSISMasterObjectReceived -= new SisMasterObjectReceivedEventHandler(SisMsgs_OnSISMasterObjectReceived);
            }
        }

        void SisMsgs_OnSISMasterObjectReceived(object sender, SisMasterObjectReceivedEventArgs e)
        {
            try
            {
                // Only the first entry of Messages is turned into a line for each object.
                string data = e.MasterObjectData.MessageToString((byte[])e.MasterObjectData.Messages[0]);
                StorageSisMaster.AddLine(data);
                CountOfMasterObjectsToReceive -= 1;

                // With a count of 3, the third object signals the waiter. The signal fires only
                // when a decrement lands exactly on zero.
                if (CountOfMasterObjectsToReceive == 0)
                {
                    masterObjectIsComplete.Set();
                }
            }
            catch (Exception E)
            {
                Logger.Error("Error in SisMasterObjects.SisMsgs_OnSISMasterObjectReceived.", E);
            }
        }
    }
}
