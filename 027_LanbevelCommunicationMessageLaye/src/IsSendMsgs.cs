/*
 * Sends configuration to a list of intercom servers on a background thread, then handles the SIS
 * master data for those servers. Execute stores the paths, resets cancellation and starts RunSend.
 * For each server, RunSend runs the Steps callbacks registered in the constructor in order,
 * reports each returned byte as progress and turns each FurtherExecution result into events. It
 * then walks the SIS masters of the storage file and runs the four SisMasterSendRecSteps once per
 * matching serial, collecting received SIS connection objects after the third step. Shared state
 * lives in the per-server step object, the base-class Error and FurtherExecution values, and
 * fields set before the thread starts.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.Common.DataTypes;
using log4net;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.MessageLayer
{
  /// <summary>
  /// Step callbacks take an IsSendRecStep and return a progress byte. RunSend reads Error and the
  /// base FurtherExecution after each one, so a step reports failure by setting step.SendRecError,
  /// Error or FurtherExecution, and catches its own exceptions instead of throwing.
  /// </summary>
  public class IsSendMsgs : ISSendRecMsgs, IISSendMsgs, IISSendRecMsgs, IAddInBaseISEvents, IAddInBase,
    IMessageGroup, IPasswordCheck, InterfaceFilesInterface.IMessageGroupInternals, IDisposable, ISendRecExec
  {
    #region Member

    /// <summary>
    /// Compared in SendSisMasterData with the part of the SIS version before the first dot.
    /// </summary>
    private const byte MajorVersionOfFirstImplementationOfNewCommunication = 8; //Sis version 8.1 is the first SIS version with the new technique for transferring config data!
    /// <summary>
    /// Number of EE880 lines WriteEE880Data writes before it reads the device download counter back
    /// to confirm the block.
    /// </summary>
    private const int EE880_BLOCKSIZE = 16;
    /// <summary>
    /// Attempt limit for a block in WriteEE880Data and for each config line in the control desk
    /// overload of SendEE880Data.
    /// </summary>
    private const int EE880_RETRIES = 3;
    /// <summary>
    /// Passed to FireOnProgress when RunSend exits for Exit or finds no SIS master step list.
    /// SetTotalProgressbar also reaches this value once every server is counted.
    /// </summary>
    private const byte AllDataSended = 50; //Wird nur gesendet, wenn ein Fehler auftrat.
    /// <summary>
    /// RunSend counts executed SIS master steps from 1 and collects received connection objects
    /// when the count reaches this value, that is after SetCountOfSisMasterData and before
    /// SendSisMasterData.
    /// </summary>
    private const int AfterReceiveSisMasterObjectsStep = 3; //Should equal of 'step' enum at ISSendRecMsgs.SendAddInMessageAndReceiveAddInMessage.

    
    private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger("Communication");

    /// <summary>
    /// Counter of SIS master objects already processed:  
    /// </summary>
    private List<uint> AlreadySentSisMasterSerialNo = new List<uint>();
    private System.Threading.Thread thread;
    /// <summary>
    /// Created on the first DataLogic transmission in SendSisMasterData and reused for later
    /// connections and later runs of this instance.
    /// </summary>
    private DataLogic dataLogic;
    /// <summary>
    /// Execute sets this path and the temp folder name before the thread starts, because
    /// SendSisMasterData passes both to DataLogic.Transmit.
    /// </summary>
    private string cctFilePath;
    private string nameOfCurrentTmpFolderWithDataToBeSend;
    #endregion

    #region Constructor

    /// <summary>
    /// Registers the callbacks in the order RunSend executes them. SendEE880Data relies on
    /// CountEE880 and a nonzero Progress left by the two steps before it, and the SIS master list
    /// must keep the count write as its third entry.
    /// </summary>
    public IsSendMsgs()
    {
      Steps.Add(new SendRecStepCallback(StartAndReadISInfo));
      Steps.Add(new SendRecStepCallback(CheckPassword));
      Steps.Add(new SendRecStepCallback(NVDirectoryRead));
      Steps.Add(new SendRecStepCallback(CountEE880Data));
      Steps.Add(new SendRecStepCallback(ClearConfigStateMask));
      Steps.Add(new SendRecStepCallback(CreateAndExecuteCommands));
      Steps.Add(new SendRecStepCallback(SendEE880Data));
      Steps.Add(new SendRecStepCallback(SetPasswordAndModified));

      SisMasterSendRecSteps.Add(new SendRecStepCallback(GetCountOfSisMasterObjects));
      SisMasterSendRecSteps.Add(new SendRecStepCallback(ReceiveSisMasterObjects));
      SisMasterSendRecSteps.Add(new SendRecStepCallback(SetCountOfSisMasterData));
      SisMasterSendRecSteps.Add(new SendRecStepCallback(SendSisMasterData));
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Resets CancelEvent so a cancellation left from an earlier run does not stop this one. Stores
    /// the paths the SIS master step reads, then starts RunSend on a new thread with the server
    /// list and options. Returns at once; results arrive through the progress, error and finished
    /// events.
    /// </summary>
    public void Execute(IList<IISPasswd> sendIsList, CCTStorage storageFile, bool ignoreDiffPasswords, IVersionInfo versionInfoCct, string cctFilePath, string nameOfCurrentTmpFolderWithDataToBeSend, string pathToCurrentTmpDir)
    {
      CancelEvent.Reset();
      this.cctFilePath = cctFilePath;
      this.nameOfCurrentTmpFolderWithDataToBeSend = nameOfCurrentTmpFolderWithDataToBeSend;
      PathToCurrentTmpDir = pathToCurrentTmpDir;
      var data = new ReceiveSendThreadData
      {
        IntercomServers = sendIsList,
        StorageFile = storageFile,
        IgnoreDiffPasswords = ignoreDiffPasswords,
        VersionCCT = versionInfoCct
      };
      thread = new Thread(RunSend) { Name = "IsSend Execute thread" };
      thread.Start(data);
      RegisterOnEvents();
    }

    #endregion

    /// <summary>
    /// Calls the two-argument base overload with cancelBreaksAll true, so the warning and continue
    /// events of the public overload are not raised.
    /// </summary>
    internal FurtherExecution GetFurtherExecution(IISNr isNr)
    {
      return base.GetFurtherExecution(isNr, true);
    }

    /// <summary>
    /// RunSend calls UnregisterOnEvents on each way it ends, so the subscription added by Execute
    /// is removed again. Both methods do nothing when SisMsgs is null.
    /// </summary>
    protected void RegisterOnEvents()
    {
      if (MessageLayer.SisMsgs != null)
      {
        MessageLayer.SisMsgs.OnSISMasterObjectReceived += SisMsgs_OnSISMasterObjectReceived;
      }
    }

    protected void UnregisterOnEvents()
    {
      if (MessageLayer.SisMsgs != null)
      {
        MessageLayer.SisMsgs.OnSISMasterObjectReceived -= SisMsgs_OnSISMasterObjectReceived;
      }
    }

    #region Send & Receive steps

    /// <summary>
    /// Stores the number of EE880 lines for this server. CreateAndExecuteCommands adds it to its
    /// progress total and SendEE880Data uses it as a run condition; 20 is this step's progress.
    /// </summary>
    private byte CountEE880Data(IsSendRecStep step)
    {
      step.CountEE880 = CountEE880Data(step.StorageFile, step.IntercomServer.Number);

      return 20;
    }

    /// <summary>
    /// Builds commands from the storage file for the CPU object's software version and runs them.
    /// Progress goes from 25 to 99 over commands plus EE880 lines, so 30 commands and 10 lines
    /// share 74 points across 40 units. On success the restart and password flags and the reached
    /// progress go into the step. A failed execute sets CommandsError and Progress 0, which makes
    /// SendEE880Data skip its work.
    /// </summary>
    private byte CreateAndExecuteCommands(IsSendRecStep step)
    {
      try
      {
        var cmds = new SendRecCommands(this, step.StorageFile, step.StorageReceive, step.IntercomServer.Number,
                                       ((ICardObject) step.CPUObject).SoftwareVersion, false, true);
        FireOnISProgress(step.IntercomServer.Number, 25);

        // Filtering is only reported here; the commands still run.
        if (cmds.Filtered)
        {
          FireOnISFiltered(step.IntercomServer.Number);
        }

        var progress = new SendRecProgress(25, 99, (uint) (cmds.Count + step.CountEE880));

        if (cmds.Execute(step.IntercomServer.Number, progress) == SendRecCmdExecuteResult.Ok)
        {
          step.RestartNeeded = cmds.RestartNeeded;
          step.SetPasswordNeeded = cmds.SetPasswordNeeded;
          step.Progress = progress.Current;

          return step.Progress;
        }

        step.SendRecError = ISSendRecError.CommandsError;
        step.Progress = 0;

        return step.Progress;

      }
      catch (Exception ex)
      {
        Logger.Error("Exception in IsSend.CreateAndExecuteCommands.", ex);
      }

      step.SendRecError = ISSendRecError.CommandsError;

      return 0;
    }

    private byte SendEE880Data(IsSendRecStep step)
    {
      try
      {
        var failedControlDesks = step.FailedControlDesks;

        if (step.CountEE880 > 0 && step.Progress > 0 && step.StorageFile != null)
        {
          var sendData = new SendControlDeskData(this, step, 99);

          Logger.Debug("Sending EE880 data");

          foreach (var cd in step.StorageFile.EE880ControlDesks)
          {
            // CompareTo returning 0 means the desk belongs to this step's server.
            if (cd.ISNr.CompareTo(step.IntercomServer.Number) == 0)
            {
              sendData.ControlDesk = cd;

              var flashDir = MessageLayer.EE880Messages.GetFlashDir(sendData.ControlDesk.CallNr);
              if (flashDir == null || flashDir.MessageCount() <= 0)
              { //Probably no EE880 on this Call Nr.
                Logger.DebugFormat("Get flashdir failed for {0}", cd.CallNr);
                if (!failedControlDesks.Contains(sendData.ControlDesk))
                {
                  failedControlDesks.Add(sendData.ControlDesk);
                }
                sendData.Completed();
                continue;
              }

              //Filter only data which is different in file and on control desk.
              var dataOnControlDesk = new StorageEE880ControlDesk(sendData.ControlDesk.ISNr, sendData.ControlDesk.CallNr);
              // The first message of the flash directory holds the desk's current data lines,
              // loaded into a fresh object for the comparison.
              dataOnControlDesk.ResetDataLines((byte[]) flashDir.Messages[0]);

              cd.IgnoreFlashConfigData = true;

              if (sendData.ControlDesk.CompareTo(dataOnControlDesk) == 0)
              {
                bool dataChanged = false;

                string configData = MessageLayer.EE880Messages.GetConfigData(cd.CallNr, 1);
                if (configData != null)
                {
                  var newConfigData = new EE880ConfigData(cd.CallNr, 1)
                                        {
                                          Line = configData
                                        };
                  EE880ConfigData oldConfigData;
                  if (cd.ConfigData.TryGetValue(1, out oldConfigData))
                  {
                    if (newConfigData.CompareTo(oldConfigData) != 0)
                    {
                      dataChanged = true;
                    }
                  }
                }

                if (dataChanged == false)
                {
                  sendData.Completed();
                  continue;
                }
              }

              if (!MessageLayer.EE880Messages.ResetFlashDir(sendData.ControlDesk.CallNr))
              {
                Logger.DebugFormat("Reset flashdir failed for {0}", cd.CallNr);
                if (!failedControlDesks.Contains(sendData.ControlDesk))
                {
                  failedControlDesks.Add(sendData.ControlDesk);
                }
                sendData.Completed();
                continue;
              }

              // A counter value of 0 counts as failure only when EE880Messages also reports an
              // error; 0 with NoError goes on to the write.
              if (MessageLayer.EE880Messages.DownloadCounter(sendData.ControlDesk.CallNr) == 0)
              {
                if (MessageLayer.EE880Messages.Error != CommunicationError.NoError)
                {
                  Logger.DebugFormat("Init download counter failed for {0}", cd.CallNr);
                  if (!failedControlDesks.Contains(sendData.ControlDesk))
                  {
                    failedControlDesks.Add(sendData.ControlDesk);
                  }
                  sendData.Completed();
                  continue;
                }
              }

              sendData.PrepareForSendData();

              // On failure the overload adds the desk to the list itself. On success the desk is
              // removed in case an earlier run of this step listed it.
              if (SendEE880Data(sendData))
              {
                if (failedControlDesks.Contains(sendData.ControlDesk))
                {
                  failedControlDesks.Remove(sendData.ControlDesk);
                }
              }
              sendData.Completed();

            }
          }
        }

        //Set error if one control desk failed
        if (failedControlDesks.Count > 0)
        {
          step.SendRecError = ISSendRecError.ControlDeskError;
          FurtherExecution = FurtherExecution.BreakAll;
        }

        Logger.Debug("Finished sending EE880 data");

        // Returns 99 even when desks failed; the failure travels in SendRecError and
        // FurtherExecution instead.
        return 99;
      }
      catch (Exception ex)
      {
        Logger.Error("Exception in IsSend.SendEE880Data (step).", ex);
      }

      step.SendRecError = ISSendRecError.ControlDeskError;

      return 0;
    }

    /// <summary>
    /// Writes the password to the CPU data, then stamps the comment object with the current time
    /// and, when known, the CCT version. The three calls run in order. The first one that returns
    /// null copies ISMessages.Error, sets SetCpuObject or SetCommentObject and returns 0. Success
    /// returns 100.
    /// </summary>
    private byte SetPasswordAndModified(IsSendRecStep step)
    {
      try
      {
        if (MessageLayer.ISMessages.WriteCPUData(step.IntercomServer.Number,
                                                 32,
                                                 Conversions.UIntToHexString(step.CPUObject.Password)) == null)
        {
          Error = MessageLayer.ISMessages.Error;
          step.SendRecError = ISSendRecError.SetCpuObject;
          step.Progress = 0;
          return step.Progress;
        }
        IComment comObj = MessageLayer.ISMessages.GetComment(step.IntercomServer.Number);
        if (comObj == null)
        {
          Error = MessageLayer.ISMessages.Error;
          step.SendRecError = ISSendRecError.SetCommentObject;
          step.Progress = 0;
          return step.Progress;
        }
        comObj.LastModified = DateTime.Now;
        if (step.VersionCCT != null)
        {
          comObj.ApplicationVersion = CCTVersion.ToString(step.VersionCCT);
        }
        if (MessageLayer.ISMessages.WriteComment(step.IntercomServer.Number, comObj) == null)
        {
          Error = MessageLayer.ISMessages.Error;
          step.SendRecError = ISSendRecError.SetCommentObject;
          step.Progress = 0;
          return step.Progress;
        }

        step.Progress = 100;
        return step.Progress;
      }
      catch (Exception ex)
      {
        Logger.Error("Exception in IsSend.SetPasswordAndModified.", ex);
      }

      step.SendRecError = ISSendRecError.SetCommentObject;

      return 0;
    }

    private bool WriteEE880Data(IDictionary<int, EE880Data> dataDictionray, SendControlDeskData sendControlDeskData,
                                WriteEE880ConfigDataHandler writeConfigDataDelegate)
    {
      try
      {

        int count = 0;
        int retries = 0;
        for (int i = 0; i < dataDictionray.Count; i++)
        {
          var dataLine = dataDictionray[i];

          var successful = writeConfigDataDelegate(dataLine.CallNr, dataLine.Index, dataLine.Line);
          // A FurtherExecution other than Continue ends the write after the current line, even
          // when that line was written.
          var furtherExecution = sendControlDeskData.UpdateFurtherExecution();
          if (!successful || furtherExecution != FurtherExecution.Continue)
          {
            Logger.DebugFormat(
              "WriteEE880Data failed. Data written {0}; CallNr {1}; Index {2}; Line {3}; FurtherExecution {4}",
              successful, dataLine.CallNr.Number, dataLine.Index, dataLine.Line, furtherExecution);
            return false;
          }

          count++;
          sendControlDeskData.Count++;
          sendControlDeskData.FireOnISProgress();

          if (count >= EE880_BLOCKSIZE || i == dataDictionray.Count - 1)
          {
            var dlCounter = MessageLayer.EE880Messages.DownloadCounter(dataLine.CallNr);
            if (dlCounter == 0)
            {
              var ce = MessageLayer.EE880Messages.Error;
              if (ce != CommunicationError.NoError)
              {
                Logger.DebugFormat("WriteEE880Data failed because download counter returned 0 and CommunicationError = {0}", ce);
                Error = ce;
                return false;
              }
            }

            if (dlCounter != count)
            {
              Logger.DebugFormat("WriteEE880Data downlaod counter != counter -> retry. DLCounter {0}; Counter {1}; Index {2}", dlCounter, count, i);
              i = i - count;
              sendControlDeskData.Count = sendControlDeskData.Count - count;
              retries++;
              if (retries >= EE880_RETRIES)
              {
                Logger.DebugFormat("WriteEE880Data failed because max retries ({0}) reached", EE880_RETRIES);
                return false;
              }
            }
            else
            {
              retries = 0;
            }

            count = 0;
          }
        }

        return true;
      }
      catch (Exception ex)
      {
        Logger.Error("Exception in IsSend.WriteEE880Data.", ex);
      }

      return false;
    }

    #endregion

    /// <summary>
    /// Raises the warning event when Error is set, asks the base class with the given flags, and
    /// raises the continue event for Continue or DoAgain.
    /// </summary>
    public FurtherExecution GetFurtherExecution(IISNr isNr, bool cancelBreaksAll, bool clearError)
    {
      if (Error != CommunicationError.NoError)
      {
        FireOnISWarning(isNr);
      }
      FurtherExecution fe = base.GetFurtherExecution(isNr, cancelBreaksAll, clearError);
      if (fe == FurtherExecution.Continue || fe == FurtherExecution.DoAgain)
      {
        FireOnISContinue(isNr);
      }
      return fe;
    }

    #region MessageGroup methods

    /// <summary>
    /// This group handles no incoming messages: it returns false here, and the receive conditions
    /// and interface definition members return null.
    /// </summary>
    public bool DataReceiveEvent(IDataReceived dataReceived)
    {
      return false;
    }

    public InterfaceFilesInterface.IThreadSafeReceiveConditions ReceiveConditions
    {
      get { return null; }
    }

    public InterfaceFilesInterface.IMessage GetInterfaceDefinitionMessage(string methodName)
    {
      return null;
    }
    #endregion

    #region IDisposable

    public void Dispose()
    {
    }
    #endregion

    #region ISendRecExec methods

    /// <summary>
    /// Function to execute when Sender is sending data to IS
    /// </summary>
    public bool ExecuteCmdSend(IISNr isNr, SendRecCommand cmd, SendRecData sendRecData, out IBlockNr blockNr)
    {
      blockNr = null;
      try
      {
        bool success = false;
        // blockNr comes from the IS source even when the command reads from the block source.
        blockNr = sendRecData.SourceStorageIS.BlockNr;
        DataContainer source = null;
        // A CmdSource other than IS or Block leaves source null, and the method returns false
        // without writing.
        if (cmd.CmdSource == CommandSource.IS)
        {
          source = sendRecData.SourceStorageIS;
        }
        else if (cmd.CmdSource == CommandSource.Block)
        {
          source = sendRecData.SourceStorageBlock;
        }
        if (source != null)
        {
          StorageData storageData;
          if (source.Data.TryGetValue(cmd.Key, out storageData))
          {
            IAddress address = DataContainer.GetAddressFromKey(cmd.Key);
            byte tag = DataContainer.GetTagFromKey(cmd.Key);
            DataContainer.GetIsExDataFromKey(cmd.Key);
            //Convert from format HHHHLLLLDATA -> DATA
            string valueToWrite = storageData.Data.Substring(4);
            // On a null reply the layer error is copied into Error and false is returned. On
            // success the command decides from the tag and value whether a restart is needed.
            if (MessageLayer.ISMessages.NVRecordWrite(isNr, tag, address, valueToWrite) == null)
            {
              Error = MessageLayer.ISMessages.Error;
            }
            else
            {
              success = true;
              cmd.CheckAndUpdateRestartNeeded(tag, valueToWrite);
            }
          }
        }
        return success;
      }
      catch (Exception ex)
      {
        Logger.Error("Exception in IsSend.ExecuteCmdSend.", ex);
      }

      return false;
    }

    /// <summary>
    /// Function to execute when Sender is receiving data. Disabled because Sender does (currently) not need to receive an Sync IS.
    /// </summary>
    public bool ExecuteCmdReceive(IISNr isNr, SendRecCommand cmd, SendRecData sendRecData, out IBlockNr blockNr)
    {
      throw new Exception("The method 'IsSend::ExecuteCmdReceive' is not implemented.");
    }

    /// <summary>
    /// Function to execute when Sender is deleting an object on the IS.
    /// </summary>
    public bool ExecuteCmdDelete(IISNr isNr, SendRecCommand cmd, SendRecData sendRecData, out IBlockNr blockNr)
    {
      blockNr = null;
      try
      {
        // Only deletes aimed at the network run. Null arguments or another destination are logged
        // and return false.
        if (isNr == null || cmd == null || sendRecData == null || cmd.CmdDestination != CommandDestination.Network)
        {
          if (isNr == null)
          {
            Logger.Error("Cannot delete object in intercom server because IISNr is null!");
          }
          else
          {
            Logger.Error("Cannot delete object in intercom server: " + isNr.Number +
                          " because cmd is null or sendRecData is null or cmd.CmdDestination != CommandDestination.Network!");
          }
          return false;
        }
        IAddress address = DataContainer.GetAddressFromKey(cmd.Key);
        byte tag = DataContainer.GetTagFromKey(cmd.Key);
        var isEx = DataContainer.GetIsExDataFromKey(cmd.Key);
        blockNr = sendRecData.DestinationStorageBlock.BlockNr;
        // Keys flagged as extended use NVRamWriteEx, the others NVRamWrite, both with the Delete
        // command and the payload "00". A null reply is taken as an object already gone and still
        // returns true.
        if (
          (isEx
            ? MessageLayer.ISMessages.NVRamWriteEx(isNr, address, tag, (byte) NVRamWriteCommand.Delete, "00")
            : MessageLayer.ISMessages.NVRamWrite(isNr, address, tag, (byte) NVRamWriteCommand.Delete, "00")) == null)
        {
          Logger.Info("Object with TAG: 0x" + tag.ToString("X") + " and ADDRESS: 0x" + address.Number.ToString("X") +
                       " already deleted or not available on SERVER: " + isNr.Number);
          return true;
        }
        //Write back not needed for deleting common telephone number
        if (tag != 79)
        {
          cmd.RestartNeeded = true;
        }
        return true;
      }
      catch(Exception ex)
      {
        Logger.Error("Exception in IsSend.ExecuteCmdDelete.", ex);
      }

      return false;
    }
    #endregion ISendRecExec methods

    /// <summary>
    /// Lets callers outside the class set the Error that RunSend checks after each step.
    /// </summary>
    public void SetError(CommunicationError error)
    {
      Error = error;
    }

    #region SIS Master logic
    /// <summary>
    /// Write the count of SIS master objects
    /// </summary>
    /// <param name="step">Process step of OnSISMasterMsg</param>
    protected byte SetCountOfSisMasterData(IsSendRecStep step)
    {
      StorageSisMaster sisMaster;

      try
      {
        sisMaster = null;

        //Search for a storage Sis Master which is connected with the intercom server 
        foreach (StorageSisMaster sis in step.StorageFile.SisMasters)
        {
          // The break ends only this inner loop, so a later SIS master that lists the same server
          // number replaces an earlier match.
          for (int i = 0; i < sis.IntercomServerAddedToThisSisMaster.Count; i++)
          {
            int? numberOfSIM = sis.GetSpecificIntercomServer(i)?.Number;
            int numberOfIS = step.IntercomServer.Number.Number;

            if (numberOfSIM == numberOfIS)
            {
              sisMaster = sis;
              break;
            }
          }
        }

        if (sisMaster == null)
        {
          Logger.Error("StorageSisMaster objets with number " + step.IntercomServer.Number + " is null!");
          return 0;
        }

        if (ServersNewCommunicationNeeded.Contains(sisMaster.SisMasterNo))
        {
          //Only to save a little time, because this server has not the selected SIS version. 
          //Do not overwrite step.Progress
          return 15;
        }

        // Sends the number of entries in DataToSend for this master. On refusal, Error is taken
        // from ISMessages and 0 is returned without setting SendRecError.
        if (!MessageLayer.SisMsgs.CountOfMasterDataToSend(step.IntercomServer.Number,
                                                          (ushort) sisMaster.DataToSend.Count))
        {
          Error = MessageLayer.ISMessages.Error;
          FireOnISProgress(step.IntercomServer.Number, 10);
          Logger.Error("Set count of SIS Master objets failed! " + step.IntercomServer.Number);
          return 0;
        }

        return 15;
      }
      catch (Exception ex)
      {
        Logger.Error("Exception in ISSendRecMsgs.NVDirectoryRead.", ex);
      }

      // Only the exception path sets DirectoryError.
      step.SendRecError = ISSendRecError.DirectoryError;

      return 0;
    }

    /// <summary>
    /// Sends SIS Master objects (normal, registryCommands, elevatorCommands, objectGroups, adminIps)
    /// </summary>
    /// <param name="step">Process step of OnSISMasterMsg</param>
    protected byte SendSisMasterData(IsSendRecStep step)
    {
      // A null step is logged and returns 99, the success value.
      if (step == null)
      {
        Logger.Error("Exception in ISSendRecMsgs.SendSisMasterData: Parameter \"step\" is null!");
        return 99;
      }

      StorageSisMaster sisMaster;
      
      try
      {
        sisMaster = null;
       
        //Search for a storage Sis Master which is connected with the intercom server 
        foreach (StorageSisMaster sis in step.StorageFile.SisMasters)
        {
          for (int i = 0; i < sis.IntercomServerAddedToThisSisMaster.Count; i++)
          {
            int? numberOfSIM = sis.GetSpecificIntercomServer(i)?.Number;
            int numberOfIS = step.IntercomServer.Number.Number;

            if (numberOfSIM == numberOfIS)
            {
              sisMaster = sis;
              break;
            }
          }
        }

        if (sisMaster == null)
        {
          Logger.Error("StorageSisMaster object with number " + step.IntercomServer.Number + " is null!");
          return 0;
        }

        // The direct SendMasterObject path is used when the file holds no SIS connections;
        // otherwise the SIS version decides.
        bool useNewWayToSendSisMasterData = step.StorageFile?.SisConnections == null || step.StorageFile.SisConnections.Count == 0;
       
        //If version not parsed, parse from data
        if (!useNewWayToSendSisMasterData)
        {
          if (string.IsNullOrEmpty(sisMaster.LanbevelSisVersion))
          {
            foreach (KeyValuePair<uint, StorageData> entry in sisMaster.Data)
            {
              string data = entry.Value.Data;

              sisMaster.ParseSisData(data);
            }
          }

          // An empty version or a major part below the constant falls back to the direct path:
          // "7.4" gives 7 and does, while "8.1" keeps the DataLogic path.
          if (string.IsNullOrEmpty(sisMaster.LanbevelSisVersion) || GetMajorValueOfVersionString(sisMaster.LanbevelSisVersion) < MajorVersionOfFirstImplementationOfNewCommunication)
          {
            useNewWayToSendSisMasterData = true;
          }
        }

        if (useNewWayToSendSisMasterData)
        {
          // Each DataToSend entry is split into packages no longer than MAX_LENGTH_SIS_MASTER_DATA
          // and sent in order. An empty entry stops the step with 0.
          foreach (KeyValuePair<uint, StorageData> entry in sisMaster.DataToSend)
          {
            string data = entry.Value.Data;
            if (data.Length == 0)
            {
              Logger.Error("Length of StorageSisMaster data object is 0!");
              return 0;
            }

            //Calculate max data packages
            int dataPackages = data.Length / MAX_LENGTH_SIS_MASTER_DATA;
            // Rounds the package count up: with a limit of 100, 250 characters give 2, then 3
            // because 250 is more than 200.
            if (data.Length > dataPackages * MAX_LENGTH_SIS_MASTER_DATA)
            {
              dataPackages++;
            }

            //Save data packages in array
            string[] dataPackageArray = new string[dataPackages];
            // Cuts full packages from the front until at most two limits remain, then stores one
            // full package and the rest. For 250 characters and a limit of 100: a package of 100
            // leaves 150, then 100 and a final 50.
            if (dataPackages > 1)
            {
              for (int i = 0; i < dataPackages; i++)
              {
                string dataPackage = data.Substring(0, MAX_LENGTH_SIS_MASTER_DATA);
                dataPackageArray[i] = dataPackage;

                if (data.Length <= (2 * MAX_LENGTH_SIS_MASTER_DATA))
                {
                  data = data.Substring(MAX_LENGTH_SIS_MASTER_DATA);
                  dataPackageArray[++i] = data;
                  break;
                }

                data = data.Substring(MAX_LENGTH_SIS_MASTER_DATA);
              }
            }
            else
            {
              dataPackageArray[0] = data;
            }

            //Send all data packages
            foreach (string currentDataPackage in dataPackageArray)
            {
              bool successful = MessageLayer.SisMsgs.SendMasterObject(step.IntercomServer.Number,
                                                                        (ushort) currentDataPackage.Length, currentDataPackage);

              // Progress 10 is reported for every package, whatever its position.
              FireOnISProgress(step.IntercomServer.Number, 10);

              if (!successful)
              {
                Error = MessageLayer.ISMessages.Error;
                step.SendRecError = ISSendRecError.SisMasterError;

                Logger.Error("Send data object \"" + data + "\" to SIS Master no.: " + step.IntercomServer.Number + " failed!");
                return 0;
              }
            }
          }
        }
        else
        {
          // These null checks also return 99 and set this server's progress to 100.
          if (step.StorageFile == null)
          {
            Logger.Error("Exception in ISSendRecMsgs.SendSisMasterData: Parameter \"step.StorageFile\" is null!");
            if (step.IntercomServer != null)
            {
              FireOnISProgress(step.IntercomServer.Number, 100);
            }
            return 99;
          }

          if (step.StorageFile.SisConnections == null)
          {
              Logger.Error("Exception in ISSendRecMsgs.SendSisMasterData: Parameter \"step.StorageFile.SisConnections\" is null!");
              if (step.IntercomServer != null)
              {
                  FireOnISProgress(step.IntercomServer.Number, 100);
              }
              return 99;
          }

          //By default no SIS instance (server) to which the configuration data have to be transmitted was found.
          bool sisConnectionFound = false;

          Logger.Info("ISSendRecMsgs.SendSisMasterData: Start by finding the SIS instance to which the SIS master configuration data should be sent.");

          foreach (StorageSisConnection sisConnection in step.StorageFile.SisConnections)
          {
            //Search for a matching StorageSisConnection object whose ProductSerialNrNewest is equal to the serial number of the SIS instance 
            //(which then should reveice the configuration data).
            if (sisConnection.SisMasterSerialNr != step.IntercomServer.ISSerialNo)
            {
              continue;
            }

            //Continue to search for a matching StorageSisConnection object whose Number is equal to the number of the SIS instance (which then should receive the config data).
            foreach (IISPasswd tmpSis in step.IntercomServers)
            {
              Logger.Info("ISSendRecMsgs.SendSisMasterData: Instance to which the configuration data must be sent: Serial No: " + sisConnection.SisMasterSerialNr 
                + " IsNo: " + sisConnection.IsNr.Number);

              Logger.Info("ISSendRecMsgs.SendSisMasterData: Instance object of SIS Master: Serial No: " + tmpSis.ISSerialNo + " IsNo: " + tmpSis.Number.Number);

              if (sisConnection.SisMasterSerialNr == tmpSis.ISSerialNo && sisConnection.IsNr.Number == tmpSis.Number.Number)
              {
                sisConnectionFound = true;
                break;
              }
            }

            //SIS instance found.
            if (sisConnectionFound)
            {
              // The DataLogic instance is built once over SisMsgs and kept in the field.
              if (dataLogic == null)
              {
                dataLogic = new DataLogic(MessageLayer.SisMsgs, new System.Version(1, 0));
              }
              
              // The last working SSH connection stored for this serial is handed to the connection
              // before transmitting. It is read back afterwards whatever the result, so the next
              // transmission to the same serial starts from it.
              if (dicLastWorkingSshConnection.ContainsKey(sisConnection.SisMasterSerialNr))
              {
                sisConnection.LastWorkingSshConnection = dicLastWorkingSshConnection[sisConnection.SisMasterSerialNr];
              }

              DataTransportResult result = dataLogic.Transmit(sisConnection, cctFilePath, nameOfCurrentTmpFolderWithDataToBeSend, PathToCurrentTmpDir);

              if (!dicLastWorkingSshConnection.ContainsKey(sisConnection.SisMasterSerialNr))
              {
                dicLastWorkingSshConnection.Add(sisConnection.SisMasterSerialNr, dataLogic.GetLastWorkingSshConnection());
              }
              else
              {
                dicLastWorkingSshConnection[sisConnection.SisMasterSerialNr] = dataLogic.GetLastWorkingSshConnection();
              }

              // A transport that succeeded but failed to clean up still counts as success. Any
              // other result sets SisMasterError, reports it and returns 0.
              if (result != DataTransportResult.Success && result != DataTransportResult.TransportSuccessCleanupFailure)
              {
                step.SendRecError = ISSendRecError.SisMasterError;
                FireOnSendRecError(step.IntercomServer.Number, step.SendRecError);
                
                return 0;
              }
              // Only the first matching connection is transmitted.
              break;
            }
          }

          if (!sisConnectionFound)
          {
              Logger.Error("ISSendRecMsgs.SendSisMasterData: The receiver instance for the transmission of the configuration data could not be determined!");
          }
        }

        // Cleared on each path that gets here, including the direct path and a failed connection
        // search.
        ServersNewCommunicationNeeded.Clear();

        FireOnISProgress(step.IntercomServer.Number, 100);

        return 99;
      }
      catch (Exception ex)
      {
        Logger.Error("Exception in ISSend.SendSisMasterData (step).", ex);
      }

      step.SendRecError = ISSendRecError.SisMasterError;

      return 0;
    }
    #endregion

    #region Private methods

    public string PathToCurrentTmpDir { get; set; }

    private delegate bool WriteEE880ConfigDataHandler(ICallNr callNr, ushort index, string data);

    /// <summary>
    /// Thread body. Phase one runs every step for each server in the send list; phase two handles
    /// SIS masters. Both phases share one bar: currISCount grows once per server and once per SIS
    /// master, out of totalServers. An exception escaping the loops is reported for the current
    /// server and step, and the run ends without FireOnFinished.
    /// </summary>
    private void RunSend(object threadDataObj)
    {
      var intercomServer = default(IISPasswd);
      var step = default(IsSendRecStep);

      try
      {
        var data = (ReceiveSendThreadData)threadDataObj;
        var sendIsList = data.IntercomServers;
        var storageFile = data.StorageFile;
        int currISCount = 1;

        PasswordCheck.ClearUnknownPasswords();
        // Counts SIS masters too, because phase two advances the same bar once per SIS master.
        int totalServers = sendIsList.Count + storageFile.SisMasters.Count;

        foreach (var isPasswd in sendIsList)
        {
          intercomServer = isPasswd;
          // Per-server percentage for the server events; server 2 of 4 gives 50.
          var serverProgress = (byte)((currISCount * 100) / sendIsList.Count);
          ClearFurtherExecution();
          var furtherExecution = FurtherExecution.Continue;

          // A fresh step per server, so errors, flags and failed desks do not carry over from the
          // previous server.
          step = new IsSendRecStep(isPasswd, sendIsList, null, storageFile, new CCTStorage(), data.IgnoreDiffPasswords, data.VersionCCT);

          foreach (var Step in Steps)
          {
            var progress = Step(step);

            if (Error != CommunicationError.NoError)
            {
              FireOnISWarning(isPasswd.Number);
            }
            furtherExecution = base.GetFurtherExecution(isPasswd.Number, true);

            //manage "Continue On Error" and invert result once
            if (furtherExecution == FurtherExecution.DoAgain)
            {
              //Invert result of last method step once
              progress = Step(step);
              
              // After the repeat, Continue clears the warning; any other result falls through to
              // the checks below.
              furtherExecution = base.GetFurtherExecution(isPasswd.Number, true);

              if (furtherExecution == FurtherExecution.Continue)
              {
                FireOnISContinue(isPasswd.Number);  //Show to UI that there is no more warning or error
                ClearFurtherExecution();
              }
            }

            // Failed desks are reported after each step and cleared. A BreakAll whose error is
            // ControlDeskError is turned back into Continue, so failed desks do not stop the
            // server.
            if (step.FailedControlDesks.Count > 0)
            {
                FireOnFailedControlDesks(step.IntercomServer.Number, step.FailedControlDesks);
                step.FailedControlDesks.Clear();
                if (furtherExecution == FurtherExecution.BreakAll && step.SendRecError == ISSendRecError.ControlDeskError)
                {
                    furtherExecution = FurtherExecution.Continue;
                    step.SendRecError = ISSendRecError.None;
                }
            }

            // Errors are reported only when execution does not simply continue, then reset so the
            // same error is not reported twice.
            if (furtherExecution != FurtherExecution.Continue && step.SendRecError != ISSendRecError.None)
            {
                FireOnSendRecError(step.IntercomServer.Number, step.SendRecError);
                step.SendRecError = ISSendRecError.None;
            }

            // BreakAll stops the remaining steps for this server unless failed desks are still
            // listed; in that case they are reported and the steps go on.
            if (furtherExecution == FurtherExecution.BreakAll)
            {
              FireOnISFail(isPasswd.Number);
              if (step.FailedControlDesks.Count > 0)
              {
                  FireOnFailedControlDesks(step.IntercomServer.Number, step.FailedControlDesks);
                  step.FailedControlDesks.Clear();
                  
                  //Ignore one failed control desk and go on (UI has already shows a warning for one failed ctrl. desk)
                  furtherExecution = FurtherExecution.Continue;
                  ClearFurtherExecution();
              }
              else
              {
                break;
              }
            }

            // Exit ends the whole run at once: the SIS master phase is skipped, finished is raised
            // with false and progress is set to AllDataSended.
            if (furtherExecution == FurtherExecution.Exit)
            {
              FireOnISFail(isPasswd.Number);
              FireOnFinished(false);
              FireOnProgress(AllDataSended);
              UnregisterOnEvents();
              return;
            }
            // ReInitConfig skips the remaining steps of this server and suppresses its data-sent
            // event below.
            if (step.SendRecError == ISSendRecError.ReInitConfig)
            {
              FireOnSendRecError(isPasswd.Number, step.SendRecError);

              break;
            }

            FireOnISProgress(isPasswd.Number, progress);
          }

          // Both branches advance the total bar; only the BreakAll branch reports the server as
          // failed.
          if (furtherExecution == FurtherExecution.BreakAll)
          {
            SetTotalProgressbar(currISCount++, totalServers);
            FireOnISFail(isPasswd.Number);
            FireOnISFinished(isPasswd.Number, serverProgress);
          }
          else
          {
            SetTotalProgressbar(currISCount++, totalServers);
            if (step.SendRecError != ISSendRecError.ReInitConfig)
            {
              FireOnISDataSended(isPasswd.Number, serverProgress);
            }
          }
        }

        //SIS Master handling
        dicSisMasterToReceiveData.Clear();

        // Servers without a serial get the serial of the SIS master that lists them; the matching
        // loop below depends on it.
        SetSerialNumberToMasterIntercomServer(storageFile.SisMasters, sendIsList);

        bool result = true;

        foreach (StorageSisMaster sisMaster in storageFile.SisMasters)
        {
          intercomServer = null;

          // The first server whose serial equals the SIS master number is used.
          foreach (var isPasswd in sendIsList)
          {
            if (isPasswd.ISSerialNo == sisMaster.SisMasterNo)
            {
              intercomServer = isPasswd;

              break;
            }
          }

          //No server connected to this SIS master: Continue to next SIS Master (1 SIS Master is connected with 1 Intercom+ and 1 Px VBox AddIn)
          if (intercomServer == null)
          {
            SetTotalProgressbar(currISCount++, totalServers);
            continue;
          }

          //SIS Master objects to the current intercom server are already sent.
          if (AlreadySentSisMasterSerialNo.Contains(intercomServer.ISSerialNo))
          {
            SetTotalProgressbar(currISCount++, totalServers);

            continue;
          }
          //Still not sent SIS master data
          AlreadySentSisMasterSerialNo.Add(intercomServer.ISSerialNo);

          ClearFurtherExecution();

          step = new IsSendRecStep(intercomServer, sendIsList, null, storageFile, new CCTStorage(), data.IgnoreDiffPasswords, data.VersionCCT);
          
          // A missing step list ends the SIS phase, but finished is still raised afterwards with
          // the current result.
          if (SisMasterSendRecSteps == null)
          {
            FireOnProgress(AllDataSended);
            Logger.Error("'SisMasterSendRecSteps' object is null! Sending SIS Master data can't continue.");
            break;
          }

          //Counter of numbers of progress steps
          int stepProgress = 0;
          // Reset before the steps run, so state left by the previous SIS master is cleared.
          masterObjectIsComplete.Reset();
          sisConnectionObjects.Clear();

          foreach (var step_ in SisMasterSendRecSteps)
          {
            stepProgress++;

            //Execute the step
            step_(step);

            //Receive is ready -> Set data in Storage
            if (stepProgress == AfterReceiveSisMasterObjectsStep)
            {
              // Receiving is finished here; the object lists and the counter are emptied before
              // waiting for the connection objects.
              sisMasterObjects?.Clear();
              sisConnectionObjects?.Clear();
              countOfAlreadyReceivedSisMasterObjects = 0;

              foreach (KeyValuePair<uint, ISisCountOfObjectsToReceive> tmpSisCountOfObjectsToReceive in dicSisMasterToReceiveData)
              {
                // Only entries expecting 2 objects that belong to this SIS master are waited on.
                // currentISNr and sisMasterSerialNo are set first, then the thread blocks for up
                // to WaitTillSisMasterObjectIsComplete.
                if (tmpSisCountOfObjectsToReceive.Value.CountOfObjectsToReceive == 2 && sisMaster.SisMasterNo == tmpSisCountOfObjectsToReceive.Value.SisSerialNumber)
                {
                  currentISNr = tmpSisCountOfObjectsToReceive.Value.IsNo.Number;
                  sisMasterSerialNo = tmpSisCountOfObjectsToReceive.Value.SisSerialNumber;

                  // A timeout clears partial objects and marks the server failed but sets no
                  // SendRecError, so the remaining steps still run.
                  if (!masterObjectIsComplete.WaitOne(WaitTillSisMasterObjectIsComplete))
                  {
                    sisConnectionObjects?.Clear();
                    Logger.Error("Error in ISReceive.RunReceive -> No data for SIS Master received!");
                    FireOnISFail(intercomServer.Number);
                  }
                  else
                  {
                    //StorageSisMaster objects has found, therefore add it to the StorageFile
                    if (sisConnectionObjects != null && storageFile != null && sisConnectionObjects.Count > 0)
                    {
                      // Collected objects become a new SIS connection appended to the storage
                      // file, which SendSisMasterData searches in step four.
                      StorageSisConnection sisConnection = new StorageSisConnection(tmpSisCountOfObjectsToReceive.Value.SisSerialNumber, tmpSisCountOfObjectsToReceive.Value.IsNo);
                      AddSisObjectsToSisConnection(sisConnection, tmpSisCountOfObjectsToReceive);

                      Logger.InfoFormat("Add SIS connection (SISCON) {0}.", tmpSisCountOfObjectsToReceive.Value.SisSerialNumber);

                      sisConnection.DumpToProtocolFile();
                      storageFile.SisConnections.Add(sisConnection);
                      sisConnectionObjects.Clear();
                    }
                  }
                }
              }
            }

            //Handling of SendRec error
            if (step.SendRecError != ISSendRecError.None)
            {
              // Any step error ends this SIS master's steps, sets Error and makes the final
              // finished event report false.
              Error = CommunicationError.GeneralError;

              FireOnISFail(step.IntercomServer.Number);
              result = false;
              break;
            }
          }
          SetTotalProgressbar(currISCount++, totalServers);
        }

        // Cleared so the next Execute on this instance sends to every SIS master again.
        AlreadySentSisMasterSerialNo.Clear();

        FireOnFinished(result);
        // Events are unregistered on success, on exception and on the early return for Exit.
        UnregisterOnEvents();
      }
      catch (Exception ex)
      {
        Logger.Error("Exception in IsSend.RunSend.", ex);

        // The error reported depends on how far the run got: step and server known, only the step,
        // or neither.
        if (step != null)
        {
          if (intercomServer != null)
          {
            FireOnSendRecError(intercomServer.Number, step.SendRecError);
          }
          else
          {
            FireOnSendRecError(step.SendRecError);
          }
        }
        else
        {
          FireOnSendRecError(ISSendRecError.GeneralError);
        }

        UnregisterOnEvents();
      }
    }

    #region Initialize

    /// <summary>
    /// Set SIS master serial number to the intercom server instance
    /// </summary>
    /// <param name="sisMasters">List of all available SIS Masters which could be on the server</param>
    /// <param name="sendIsList">IList of all selected Intercom+ instances</param>
    private void SetSerialNumberToMasterIntercomServer(StorageSisMasters sisMasters, IList<IISPasswd> sendIsList)
    {
      if (sisMasters == null || sendIsList == null)
      {
        Logger.Warn("Method IsSend.SetSerialNumberToMasterIntercomServer: \"StorageSisMasters\" or \"IList<IISPasswd>\" is null!");

        return;
      }

      try
      {
        foreach (var isPasswd in sendIsList)
        {
          // Only serial 0 is filled in, from the first SIS master that lists the server number; a
          // nonzero serial is kept and logged.
          if (isPasswd.ISSerialNo == 0)
          {
            foreach (var sis in sisMasters)
            {
              for (int i = 0; i < sis.IntercomServerAddedToThisSisMaster.Count; i++)
              {
                if (sis.GetSpecificIntercomServer(i).Number == isPasswd.Number.Number)
                {
                  isPasswd.ISSerialNo = sis.SisMasterNo;
                  break;
                }
              }

              if (isPasswd.ISSerialNo > 0)
              {
                break;
              }
            }
          }
          else
          {
            Logger.Warn("Method IsSend.SetSerialNumberToMasterIntercomServer: SIS instance " + isPasswd.Number.Number + " already has the serial number: " + isPasswd.ISSerialNo);
          }
        }
      }
      catch (Exception ex)
      {
        Logger.Error("Exception in IsSend.SetSerialNumberToMasterIntercomServer: ", ex);
      }
    }
    #endregion

    /// <param name="countISs">Count of the current ISs.</param>
    /// <param name="offset">The offset to add to the progress value.</param>
    private void SetTotalProgressbar(int countISs, int numberOfServerToSend, byte offset = 0)
    {
      try
      {
        // Maps the counted servers to 0 to 50: 3 of 4 gives 3 / 0.04 = 75, halved to 37 by the
        // byte cast.
        var percentageISsToSendDataTo = (byte)((countISs / (numberOfServerToSend / 100.00)) / 2);
        FireOnProgress((byte)(percentageISsToSendDataTo + offset));
      }
      catch (Exception ex)
      {
        Logger.Error("Exception in IsSend.SetTotalProgressbar.", ex);
      }
    }

    /// <summary>
    /// Writes every config line of the desk, trying each line up to EE880_RETRIES times. The first
    /// line that still fails lists the desk as failed and returns false, leaving later lines
    /// unwritten. Each written line advances the desk's progress.
    /// </summary>
    private bool SendEE880Data(SendControlDeskData sendData)
    {
      try
      {
        var failedControlDesks = sendData.Step.FailedControlDesks;

        foreach (var configLine in sendData.ControlDesk.ConfigData)
        {
          int tryCount = 0;
          bool write = false;
          while (tryCount < EE880_RETRIES && write == false)
          {
            write = MessageLayer.EE880Messages.WriteConfigData(sendData.ControlDesk.CallNr, configLine.Value.Index, configLine.Value.Line);
            ++tryCount;
          }

          if (write == false)
          {
            if (!failedControlDesks.Contains(sendData.ControlDesk))
            {
              failedControlDesks.Add(sendData.ControlDesk);
            }
            Logger.DebugFormat("SendEE880Data failed because write failed for message: {0}; {1}; {2}",
                                sendData.ControlDesk.CallNr, configLine.Value.Index, configLine.Value.Line);
            return false;
          }

          sendData.Count++;
          sendData.FireOnISProgress();
        }

        return true;
      }
      catch (Exception ex)
      {
        Logger.Error("Exception in IsSend.SendEE880Data.", ex);
      }

      return false;
    }

    #endregion

    /// <summary>
    /// A part above 255, such as "300.1", overflows Convert.ToByte and also gives 0, which
    /// SendSisMasterData treats as an old version.
    /// </summary>
    private byte GetMajorValueOfVersionString(string version)
    {
      try
      {
        // The part before the first dot is read, so "10.2" gives 10; any non-digit throws and gives 0.
        return Convert.ToByte(version.Split('.')[0]);
      }
      catch (Exception ex)
      {
        Logger.Error("Exception in ISSend.GetMajorValueOfVersionString: ", ex);
      }

      return 0;
    }

    /// <summary>
    /// Explicit interface members forward to the protected base members, so these interfaces reach
    /// the message layer, progress and clear calls.
    /// </summary>
    IMessageLayerEx InterfaceFilesInterface.IMessageGroupInternals.MessageLayer
    {
      set
      {
        MessageLayer = value;
      }
    }

    void ISendRecExec.FireOnISProgress(IISNr isNr, byte value)
    {
      FireOnISProgress(isNr, value);
    }

    void ISendRecExec.ClearFurtherExecution()
    {
      ClearFurtherExecution();
    }
  }
}
