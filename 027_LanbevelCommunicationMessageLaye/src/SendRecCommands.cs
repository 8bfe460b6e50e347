using System;
using System.Collections.Generic;
using System.Globalization;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.Common.DataTypes;
using log4net;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Ordered list of the send, receive and delete commands needed to make the destination match
    /// the source for one intercom server. It is built in the constructor and run by Execute.
    /// </summary>
    internal class SendRecCommands : List<SendRecCommand>
    {
        private static readonly ILog Logger = LogManager.GetLogger("Communication");

        private SendRecData sendRecData;
        private ISendRecExec sendRecExec;
        private bool restartNeeded;
        private bool setPasswordNeeded;
        private SendRecCommands()
        {
            restartNeeded = false;
            setPasswordNeeded = false;
        }

        /// <summary>
        /// Internal constructor to create list of commands to be executed in CreateCommandList
        /// </summary>
        public SendRecCommands
            (ISendRecExec sendRecExec, CCTStorage storageFile, CCTStorage storageReceive, 
            IISNr isNr, IVersionInfo isVersion, bool ignoreBlockData, bool usedForSend)
        {
            this.sendRecExec = sendRecExec;

            ExecuteCmdCallback execCmdCallback;
            CommandDestination commandDestination;
            // For sending, the file is the source and the data read from the device is the
            // destination. Receiving swaps these roles.
            if(usedForSend)
            {
                execCmdCallback = sendRecExec.ExecuteCmdSend;
                commandDestination = CommandDestination.Network;
                sendRecData = CompareStoragesSend(storageFile, storageReceive, isNr, ignoreBlockData);

                // Filter NV data not supported by this IS version
                Filtered = FilterNVObjectsForISVersion(sendRecData.SourceStorageBlock, isVersion);
                Filtered |= FilterNVObjectsForISVersion(sendRecData.SourceStorageIS, isVersion);
            }
            else
            {
                execCmdCallback = sendRecExec.ExecuteCmdReceive;
                commandDestination = CommandDestination.File;
                sendRecData = CompareStoragesReceive(storageFile, storageReceive, isNr, ignoreBlockData);
            }

            // Block commands come before server commands in the list, so they are executed first.
            if(!ignoreBlockData)
            {
                CreateCommandList(execCmdCallback, CommandSource.Block, commandDestination, sendRecData.SourceStorageBlock,
                    sendRecData.DestinationStorageBlock, sendRecExec);
            }
            CreateCommandList(execCmdCallback, CommandSource.IntercomServer, commandDestination, sendRecData.SourceStorageIS,
                sendRecData.DestinationStorageIS, sendRecExec);
        }

        #region properties

        public bool Filtered { get; set; }
        internal SendRecData SendReceiveData
        {
            get { return sendRecData; }
        }

        internal bool RestartNeeded
        {
            get { return restartNeeded; }
        }

        internal bool SetPasswordNeeded
        {
            get { return setPasswordNeeded; }
        }
        #endregion

        /// <summary>
        /// Execute all commands
        /// </summary>
        /// <param name="isNr">ISNr of IS owning this list of commands</param>
        /// <param name="progress">Progress information (struct)</param>
        /// <returns>Result: OK, aborted (-> further execution) or error</returns>
        internal SendRecCmdExecuteResult Execute(IISNr isNr, SendRecProgress progress)
        {
            // Starts at 1 so that the first command reports Start plus one Step.
            uint i = 1;
            byte lastProgress = 0;
            restartNeeded = false;
            // Any command in the list means a password has to be set afterwards.
            setPasswordNeeded = Count > 0;

            foreach (SendRecCommand cmd in this)
            {
                try
                {
                    IBlockNr blockNr = null;
                    if (cmd.ExecCmd(isNr, cmd, sendRecData, out blockNr) == false)
                    {
                        // Command failed
                        bool retrySucceeded = false;
                        // Check further execution
                        FurtherExecution furtherExecution = sendRecExec.GetFurtherExecution(isNr, true, true);
                        // A failed command is retried once, and only after Retry or Continue.
                        if ((furtherExecution == FurtherExecution.RetryByUser) ||
                            (furtherExecution == FurtherExecution.Continue))
                        {
                            // Retry command after Retry or Continue
                            retrySucceeded = cmd.ExecCmd(isNr, cmd, sendRecData, out blockNr);
                        }
                        if (retrySucceeded == false)
                        {
                            // Further execution should be checked again
                            furtherExecution = sendRecExec.GetFurtherExecution(isNr, true, true);
                            // If execution would still continue after the second failure, Timeout
                            // is recorded as the error before Error is returned.
                            if (furtherExecution == FurtherExecution.Continue)
                            {
                                sendRecExec.SetError(CommunicationError.Timeout);
                            }
                            Logger.ErrorFormat(
                                "Failed to execute command in intercom server {0} with key {1}. Receive failed",
                                isNr.Number, cmd.Key);

                            return SendRecCmdExecuteResult.Error;
                        }
                        // After a successful retry the pending further-execution state is cleared
                        // so that the next command starts fresh.
                        sendRecExec.ClearFurtherExecution();
                    }
                    else
                    {
                        // Command successful
                        // Cancel maybe requested
                        if (sendRecExec.GetFurtherExecution(isNr, true, true) != FurtherExecution.Continue)
                        {
                            return SendRecCmdExecuteResult.Canceled;
                        }
                    }
                    restartNeeded |= cmd.RestartNeeded;
                    // Fire progress event when necessary (calculated progress is changed since last fired)
                    progress.Current = (byte)(progress.Start + (progress.Step * i));
                    if (lastProgress != progress.Current)
                    {
                        sendRecExec.FireOnISProgress(isNr, progress.Current);
                    }
                    lastProgress = progress.Current;
                    i++;
                }
                catch (Exception ex)
                {
                    // A command that throws is logged and ends the run with Error, as a command
                    // that fails does, so the caller does not take the transfer as complete.
                    Logger.Error("Exception in SendRecCommands.Execute.", ex);
                    return SendRecCmdExecuteResult.Error;
                }
            }
            return SendRecCmdExecuteResult.Ok;
        }

        private bool FilterNVObjectsForISVersion(DataContainer nvObjects, IVersionInfo isVers)
        {
            bool anyValueFiltered = false;
            if (nvObjects == null)
            {
                return false;
            }

            foreach (KeyValuePair<uint, StorageData> pair in nvObjects.Data)
            {
                byte fileStorageType = 0x00;

                // The first two characters are the storage type in hex. Shorter data or an
                // unparsable value leaves it 0, and the entry is kept unfiltered.
                if (pair.Value.Data.Length >= 2)
                {
                    byte.TryParse(pair.Value.Data.Substring(0, 2),
                        NumberStyles.AllowHexSpecifier, null, out fileStorageType);
                }

                // 0x00 => Value for SL
                if (fileStorageType == 0x00)
                    continue;

                var constraints = NVObjectVersions.GetConstraints(fileStorageType, isVers);
                string filteredData;
                if ((constraints != null) && constraints.FilterData(pair.Value.Data, isVers, out filteredData))
                {
                    anyValueFiltered = true;
                    if (filteredData.Length == 0)
                    {
                        sendRecData.SourceStorageIS.Data.Remove(pair.Key);
                        continue;
                    }
                    // The filtered value replaces the data and its info is recalculated, so the
                    // later comparison works on the filtered data.
                    pair.Value.Data = filteredData;
                    pair.Value.CalcInfoFromData();
                }
            }
            return anyValueFiltered;
        }

        /// <summary>
        /// For receive the file storage is destination and the tunnel is source
        /// </summary>
        /// <param name="storageFile"></param>
        /// <param name="storageReceive"></param>
        /// <param name="isNr"></param>
        /// <param name="ignoreBlockData"></param>
        /// <returns></returns>
        private SendRecData CompareStoragesReceive
            (CCTStorage storageFile, CCTStorage storageReceive,
            IISNr isNr, bool ignoreBlockData)
        {
            //find IS in StorageFile with CPUNr
            long blockNr = -1;
            var result = new SendRecData();
            result.IgnoreBlockData = ignoreBlockData;

            // Get the data to be received from device
            foreach (StorageIntercomServer storageIS in storageReceive.IntercomServers)
            {
                // If this server is not in the received storage, blockNr stays -1 and no file
                // block is matched below.
                if (storageIS.Number.CompareTo(isNr) == 0)
                {
                    // Store the data read from this IS (used as source)
                    result.SourceStorageIS = storageIS;
                    result.SourceStorageBlock = storageIS.Block;
                    blockNr = storageIS.BlockNr.Number;
                    break;
                }
            }

            // Get the data from the file
            // When storageFile is null (without Import) the storageReceive will 
            // be overwritten completely
            if (storageFile != null)
            {
                foreach (StorageIntercomServer storageIS in storageFile.IntercomServers)
                {
                    if (storageIS.Number.CompareTo(isNr) == 0)
                    {
                        // Store the data received from file (used as destination)
                        result.DestinationStorageIS = storageIS;
                        break;
                    }
                }
                if (!ignoreBlockData)
                {
                    foreach (StorageBlock storageBlock in storageFile.Blocks)
                    {
                        if (storageBlock.BlockNr.Number == blockNr)
                        {
                            // Store the data received from file (used as destination)
                            result.DestinationStorageBlock = storageBlock;
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// For send the storageReceive is destination and the file storage is 
        /// source! So we have to interchange the storages.
        /// </summary>
        /// <param name="storageFile"></param>
        /// <param name="storageReceive"></param>
        /// <param name="isNr"></param>
        /// <param name="ignoreBlockData"></param>
        /// <returns></returns>
        private SendRecData CompareStoragesSend
            (CCTStorage storageFile, CCTStorage storageReceive,
            IISNr isNr, bool ignoreBlockData)
        {
            //find IS in StorageFile with CPUNr
            long blockNr = -1;
            var result = new SendRecData();
            result.IgnoreBlockData = ignoreBlockData;

            // Get the send data from file
            foreach (StorageIntercomServer storageIS in storageFile.IntercomServers)
            {
                if (storageIS.Number.CompareTo(isNr) == 0)
                {
                    // Store the data read in file (used as source)
                    result.SourceStorageIS = storageIS;
                    blockNr = storageIS.BlockNr.Number;
                    break;
                }
            }
            foreach (StorageBlock storageBlock in storageFile.Blocks)
            {
                if (storageBlock.BlockNr.Number == blockNr)
                {
                    // Storage from file gets clipped and value is added in each receive
                    // IS is overwritten completely
                    result.SourceStorageBlock = storageBlock.Clone() as StorageBlock;
                    break;
                }
            }
            // Get the receive data from tunnel
            foreach (StorageIntercomServer storageIS in storageReceive.IntercomServers)
            {
                if (storageIS.Number.CompareTo(isNr) == 0)
                {
                    // Store the data received from file (used as destination)
                    result.DestinationStorageIS = storageIS;
                    result.DestinationStorageBlock = storageIS.Block;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Creates the commands for all source entries that differ from the
        /// destination and delete commands for destination entries without source.
        /// </summary>
        /// <param name="execCmd"></param>
        /// <param name="cmdSource"></param>
        /// <param name="cmdDestination"></param>
        /// <param name="sourceData"></param>
        /// <param name="destinationData"></param>
        private void CreateCommandList(ExecuteCmdCallback execCmd,
            CommandSource cmdSource, CommandDestination cmdDestination,
            DataContainer sourceData, DataContainer destinationData,
            ISendRecExec sendRecExec)
        {
            // A missing source creates no commands, not even deletes for the destination.
            if (sourceData == null)
            {
                return;
            }
            try
            {
                foreach (KeyValuePair<uint, StorageData> pair in sourceData.Data)
                {
                    bool addItem = false;
                    if (destinationData != null)
                    {
                        StorageData destData;
                        if (destinationData.Data.TryGetValue(pair.Key, out destData))
                        {
                            // Marked entries have a source counterpart. Only unmarked destination
                            // entries get delete commands below.
                            destData.Marked = true;
                            // Calc crc if not calculated
                            if (pair.Value.Crc == null)
                            {
                                pair.Value.CalcInfoFromData();
                            }
                            // Calc crc if not calculated
                            if (destData.Crc == null)
                            {
                                destData.CalcInfoFromData();
                            }
                            // Check if data are the same
                            if (pair.Value.CompareTo(destData) != 0)
                            {
                                addItem = true;
                            }
                        }
                        else
                        {
                            addItem = true;
                        }
                    }
                    else
                    {
                        addItem = true;
                    }
                    // Keys missing from the destination and entries whose data differ both get a
                    // command, with the callback chosen for send or receive.
                    if (addItem)
                    {
                        Add(new SendRecCommand(execCmd, cmdSource, cmdDestination, pair.Key, pair.Value.IsExData));
                    }
                }

                // Delete object not existing in storages
                // All commands will be created here before 
                //  they will be executed
                if (destinationData == null)
                {
                    return;
                }
                // Deletes are appended after all transfer commands for this source, so they run
                // last within it.
                foreach (KeyValuePair<uint, StorageData> pair in destinationData.Data)
                {
                    if (!pair.Value.Marked)
                    {
                        Add(new SendRecCommand(sendRecExec.ExecuteCmdDelete,
                            cmdSource, cmdDestination, pair.Key, pair.Value.IsExData));
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in SendRecCommands.CreateCommandList.", ex);
            }
        }
    }
}
