/*
 * Reads audio blocks and their header tables from the cards of online intercom servers, and erases
 * those blocks, on background threads. ExecuteUpload starts a thread that walks the cards one
 * after another: for each card GetAudioUploadHeader collects the header entries, then
 * GetAudioUploadBlockStreams reads every valid, checksum-matching block in 128-byte messages into
 * a stream. ExecuteErase starts a thread that erases all cards in parallel tasks and waits for
 * them. Both paths share the inherited Error and Canceled state: Error stops the per-block loops
 * and decides the finished flag, and Canceled suppresses several events and ends reads early.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using Lanbevel.Common;
using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.MessageLayer
{
  public class ISAudioDataUpload : AddInBaseISEvents, IISAudioDataUpload, Lanbevel.Communication.InterfaceFilesInterface.IMessageGroupInternals
  {
    #region private fields
    private static readonly ILog Logger = LogManager.GetLogger("Communication");
    // the thread
    private Thread threadExecuteUpload;
    #endregion

    #region card events
    /// <summary>
    /// Per-card events are raised even after cancellation, unlike the state and error events
    /// further down.
    /// </summary>
    public event CardProgressEventHandler OnCardProgress;
    public event CardEventHandler OnCardFailure;
    public event CardFinishedEventHandler OnCardFinished;

    #endregion

    public event AudioDataUploadDataHandler OnUploadFinished;

    #region private methods

    /// <summary>
    /// Raises nothing once Canceled is set, so a cancelled run reports no further states.
    /// </summary>
    private void FireOnSetState(UploadState state, IISNr isNr, IAddress cardAddress)
    {
      if ((null != OnSetState) && !Canceled)
      {
        OnSetState(state, isNr, cardAddress);
      }
    }

    private void FireOnAudioDataUploadError(ISAudioDataUploadError uploadError)
    {
      // Overload for errors not tied to one card; it passes null for both the server number and
      // the card address.
      FireOnAudioDataUploadError(null, null, uploadError);
    }

    private void FireOnAudioDataUploadError(IISNr isNr, IAddress cardAddress, ISAudioDataUploadError uploadError)
    {
      if ((null != OnAudioDataUploadError) && !Canceled)
      {
        OnAudioDataUploadError(isNr, cardAddress, uploadError);
      }
    }

    private void FireOnAudioDataEraseError(IISNr isNr, IAddress cardAddress, ISAudioDataUploadError uploadError)
    {
      if ((null != OnAudioDataEraseError) && !Canceled)
      {
        OnAudioDataEraseError(isNr, cardAddress, uploadError);
      }
    }

    private void FireOnProgress(IFirmwareDLData data, byte value)
    {
      // Null data raises nothing; otherwise the card's server number, address and type go out with
      // the percentage.
      if (data != null)
      {
        FireOnCardProgress(data.ISPasswd.Number, data.Address, data.CardType, value);
      }
    }

    private void FireOnUploadFinished(IList<IAudioUploadResultData> uploadResultDatas)
    {
      if (null != OnUploadFinished)
      {
        // The flag tells handlers whether the run succeeded: true only when not cancelled and
        // Error is None, while the result list is delivered in both cases.
        bool upload = !Canceled && Error == CommunicationError.None;
        OnUploadFinished(uploadResultDatas, upload);
      }
    }

    private void FireOnEraseFinished(IList<IAudioDownloadResultData> downloadResultDatas)
    {
      if (null != OnEraseFinished)
      {
        bool erase = !Canceled && Error == CommunicationError.None;
        OnEraseFinished(downloadResultDatas, erase);
      }
    }

    private void FireOnCardFailure(IISNr isNr, IAddress address, Cards cardType)
    {
      if (OnCardFailure != null)
      {
        OnCardFailure(isNr, address, cardType);
      }
    }

    private void FireOnCardFinished(IISNr isNr, IAddress address, Cards cardType, bool restartNeeded)
    {
      if (OnCardFinished != null)
      {
        OnCardFinished(isNr, address, cardType, false);
      }
    }

    private void FireOnCardProgress(IISNr isNr, IAddress address, Cards cardType, byte value)
    {
      if (OnCardProgress != null)
      {
        OnCardProgress(isNr, address, cardType, value);
      }
    }

    #endregion
    

    /// <summary>
    /// Executes the audio data upload to online intercom station.
    /// </summary>
    public void ExecuteUpload(IPreAudioULDatas uploadData)
    {
      // Resets the cancel signal and flag first so that a cancellation from an earlier run does
      // not stop this one at once.
      CancelEvent.Reset();
      Canceled = false;
      // The upload runs on its own thread, so this method returns at once and results arrive
      // through OnUploadFinished and the other events.
      threadExecuteUpload = new Thread(RunExecuteUpload);
      threadExecuteUpload.Name = "FirmwareDownloadAddIn ExecuteUpload thread";
      threadExecuteUpload.Start(uploadData);
    }

    /// <summary>
    /// Executes the audio block erase from online intercom station.
    /// </summary>
    public void ExecuteErase(IPreAudioULDatas uploadData)
    {
      CancelEvent.Reset();
      Canceled = false;
      // Reuses the same field as ExecuteUpload, so it refers to whichever thread was started last.
      threadExecuteUpload = new Thread(RunExecuteErase);
      threadExecuteUpload.Name = "FirmwareDownloadAddIn ExecuteErase thread";
      threadExecuteUpload.Start(uploadData);
    }
    
    /// <summary>
    /// Runs the execute upload.
    /// </summary>
    private void RunExecuteUpload(object objUploadData)
    {
      Logger.Debug("PreAudio :: RunExecuteUpload : Start");
      // A null argument ends the thread without raising OnUploadFinished.
      var uploadData = (IPreAudioULDatas)objUploadData;
      IISNr lastISNr = null;
      if (uploadData != null)
      {
        var uploadResultList = new List<IAudioUploadResultData>();
        ClearFurtherExecution();
        var runError = CommunicationError.None;
        int count = 0;
        // for each upload data
        foreach (IPreAudioULData data in uploadData)
        {
          lastISNr = data.ISPasswd.Number;
          FireOnSetState(UploadState.GetRamScriptVersion, data.ISPasswd.Number, data.Address);

          // Error is reset for each card so a failure on one card does not stop the next; runError
          // keeps the error of the most recent failing card for the final report.
          Error = CommunicationError.None;
          IAudioUploadResultData uploadResult = GetAudioUploadBlockStreams(data);
          // A null result means the card read failed or was cancelled, and it is left out of the
          // list; a result returned after an exception is still added, with Error set.
          if(uploadResult != null)
          {
            uploadResultList.Add(uploadResult);
          }

          // something went wrong, report it
          if (Error != CommunicationError.None)
          {
            runError = Error;
            // The card's partial result, if one was returned, stays in the list.
            FireOnAudioDataUploadError(lastISNr, data.Address, ISAudioDataUploadError.PartlyUploadedToOnlineIntercom);
          }
          else
          {
            // everything worked fine, process next card
            FireOnProgress(data, 100);
            count++;
            // Only cards without error advance the count; integer division gives 33 per card with
            // three cards, so the reports are 33, 66 and 99.
            FireOnProgress((byte)((100 / uploadData.Count) * count));
          }
        }

        // runError is never reset to None, so once any card failed OnUploadFinished receives
        // false.
        Error = runError;
        FireOnUploadFinished(uploadResultList);
      }
    }

    /// <summary>
    /// Runs the execute erase.
    /// </summary>
    private void RunExecuteErase(object objUploadData)
    {
      // Exceptions from any task surface at Task.WaitAll and are caught below, in which case
      // OnEraseFinished is not raised.
      try
      {
        var resultList = new List<IAudioDownloadResultData>();
        Logger.Debug("PreAudio :: RunExecuteErase : Start");
        var uploadData = (IPreAudioULDatas)objUploadData;
        byte percentFinished = 90;
        // A null argument returns without raising OnEraseFinished.
        if (uploadData == null)
        {
          return;
        }

        ClearFurtherExecution();
        int count = 0;

        var tasks = new List<Task>();

        foreach (IPreAudioULData data in uploadData)
        {
          // Null entries are skipped but still count in uploadData.Count, which the percentage
          // below divides by.
          if (data != null)
          {
            // One task per card erases it in parallel with the other cards; the lambda captures
            // this iteration's data.
            Task task = new Task(() =>
            {
              Erase(data);
              // Interlocked.Increment gives each task a distinct finished count, since tasks end
              // in any order.
              int finished = Interlocked.Increment(ref count);

              if (Canceled)
              {
                FireOnProgress(0);
                return;
              }

              // With four cards each finished task adds 25, giving 25, 50, 75 and 100.
              percentFinished = (byte)((100 / uploadData.Count) * finished);
              FireOnProgress(percentFinished);
              FireOnCardFinished(data.ISPasswd.Number, data.Address, data.CardType, false);

              // The lock is needed because List<T> does not support concurrent Add calls from
              // several tasks.
              lock (resultList)
              {
                resultList.Add(new AudioDownloadResultData(data.ISPasswd.Number, data.Address));
              }
            });

            tasks.Add(task);
            task.Start();
          }
        }

        // Blocks until every erase task has ended, so OnEraseFinished gets the complete result
        // list.
        Task.WaitAll(tasks.ToArray());
        
        FireOnEraseFinished(resultList);
      }
      catch (Exception ex)
      {
        Logger.Error("Exception in method 'RunExecuteErase'! ", ex);
      }
    }
    
    /// <summary>
    /// Reads the headers and the valid audio data blocks of the specified card.
    /// </summary>
    /// <param name="uploadData">The upload data.</param>
    private IAudioUploadResultData GetAudioUploadBlockStreams(IPreAudioULData uploadData)
    {
      AudioDataDownloadData resultData = null;
      IUploadDataBlocks uploadDataBlocks = new UploadDataBlocks();
      MemoryStream allData = null;
      try
      {
        IAddress address = uploadData.Address;
        IISNr isNr = uploadData.ISPasswd.Number;

        resultData = new AudioDataDownloadData(isNr, address);
        // Header entries are read first; GetAudioUploadHeader shares Error, so a failure there
        // makes the block loop below stop at its first check and the method return null, unless
        // only headers were requested.
        List<IUploadDataHeader> list = GetAudioUploadHeader(uploadData);
        resultData.AddUploadDataHeaderList(list);

        if (uploadData.DoGetHeaderOnly)
        {
          FireOnProgress(uploadData, 100);
          return resultData;
        }

        // evaluate the valid audio data Blocks
        uint lastValidBlockAddress = 0x17FFFF;
        uint messageLength = 0x80;
        var bytesRead = new byte[0];
        int totalMessageCount = 0;
        ushort blockCount = uploadData.BlockCount;
        string uploadItemInfo = string.Format("IS:{0} Slot:{1}", isNr, address.Slot);
        uint checkSum = 0;
        // Share of the card's progress per block; with four blocks each block covers 25 percent.
        byte percentPerBlock = (byte) (100 / blockCount);
        for (uint block = 0; block < blockCount; block++)
        {
          bool checkBlock = false;
          Logger.Debug("PreAudio :: GetAudioUploadBlockStreams() : Check Block Nr " + block + " Item =" + uploadItemInfo);

          // something went wrong, end this thread
          if (Error != CommunicationError.None)
          {
              break;
          }

          // A block is read only if it is valid and its checksum matches: block 0 sets the
          // reference, and a later block passes when its checksum equals the reference or is 0.
          // For example, checksums 0, 0xAB and 0xCD for blocks 0 to 2 make 0xAB the reference at
          // block 1, accept blocks 0 and 1, and skip block 2.
          if (IsValidAudioBlock(isNr, address, (byte) block))
          {
            uint blockCheckSum = uint.MaxValue;
            if (GetCheckSumFromBlock(isNr, address, (byte) block, out blockCheckSum))
            {
              if (block == 0)
              {
                checkSum = blockCheckSum;
                checkBlock = true;
              }
              else
              {
                checkSum = (checkSum == 0) ? blockCheckSum : checkSum;
                checkBlock = ((blockCheckSum == checkSum) || (blockCheckSum == 0));
              }
            }
          }

          if (checkBlock)
          {
            // Each accepted block gets a fresh stream that receives both the header messages and
            // the audio data after them.
            allData = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(allData);

            // Header entries are read starting at offset 0x100 of the block.
            UInt32 startAddress = 0x100;
            ushort addr = 0;
            ushort length = 0;
            bool sectorHeaderRead = false;
            uint sectorCounter = 0;

            // Reads header messages until a terminating entry is found or 30 messages have been
            // read; with 128-byte replies that is room for 120 entries of 32 bytes, matching the
            // sectorCounter limit.
            for (int upLoadCnt = 0; ((upLoadCnt < 30) && (!sectorHeaderRead)); upLoadCnt++)
            {
              // Up to three attempts per message, with a two-second pause after each empty reply;
              // the third empty reply sets Error to NoResponse, which ends the header loop and
              // then the block loop.
              for (int tryCounter = 0; tryCounter < 3; tryCounter++)
              {
                bytesRead = MessageLayer.DownloadMsgs.PreAudioOnlineUpload(isNr, address, BitConverter.GetBytes(block)[0],
                                                                           GetDataAddress(startAddress),
                                                                           BitConverter.GetBytes(messageLength)[0]);
                if (bytesRead.Length != 0)
                {
                  break;
                }

                Thread.Sleep(2000); // wait 2 s if no response - maybe memory is just erasing
                if (tryCounter == 2)
                {
                  Error = CommunicationError.NoResponse;
                }
              }

              if (Error != CommunicationError.None)
              {
                break;
              }

              writer.Write(bytesRead);

              // verify header data:
              for (int offset = 0; offset < bytesRead.Length; offset += 32)
              {
                // Each 32-byte entry begins with an address word and a length word; both are
                // multiplied by 256 when the data limit is computed below.
                addr = Numbers.ToWord(bytesRead, offset, true);
                length = Numbers.ToWord(bytesRead, offset + 2, true);
                sectorCounter++;

                // An entry with address 0xFFFF, or the 120th entry, ends the table.
                if ((addr == 65535) || (sectorCounter == 120))
                {
                  // empty header or 120 should be enough to be out of bounds
                  if ((upLoadCnt == 0) && (offset == 0))
                  {
                    // no header present
                    lastValidBlockAddress = 0;
                    // With no entries both the end and the start address become 0, so the data
                    // loop below does not run and no stream is added for this block.
                    startAddress = 0;
                    Logger.Debug("PreAudio :: GetAudioUploadBlockStreams() : Block =" + block + " Item =" + uploadItemInfo + " 1st Header is empty!");
                  }
                  else
                  {
                    // Adds this block's message count to the total used for progress; an end
                    // address of 5120 with 128-byte messages adds 40.
                    totalMessageCount += (int)(lastValidBlockAddress / messageLength);
                    Logger.Debug("PreAudio :: GetAudioUploadBlockStreams() : Block =" + block + " Item =" + uploadItemInfo + " totalMessageCount =" + totalMessageCount);
                  }
                  sectorHeaderRead = true;
                  Logger.Debug("PreAudio :: GetAudioUploadBlockStreams() : Block =" + block + " Item =" + uploadItemInfo + " lastValidBlockAddress =" + lastValidBlockAddress);
                  break;
                }
                // The end of the last non-empty entry becomes the data limit: an entry with
                // address 16 and length 4 gives 16*256 + 4*256 = 5120.
                lastValidBlockAddress = (uint)addr * 256 + ((uint)length * 256);
              }
              // The data loop resumes right after the header bytes already written, so the stream
              // holds the header messages followed by the audio data.
              startAddress += (uint)bytesRead.Length;
            }

            if (Error != CommunicationError.None)
            {
              break;
            }

            int totalRead = 0;
            Logger.Debug("PreAudio :: GetAudioUploadBlockStreams() : Block =" + block + " Item =" + uploadItemInfo + " startAddress =" + startAddress);
            // Reads the rest of the block message by message until the data limit is reached.
            while (startAddress < lastValidBlockAddress)
            {
              // When less than one full message remains, the last request asks only for the
              // remainder; 80 remaining bytes with a length of 128 give 80 % 128 = 80.
              if (((lastValidBlockAddress - startAddress) / messageLength) < 1)
              {
                messageLength = (lastValidBlockAddress - startAddress) % messageLength;
              }

              for (int tryCounter = 0; tryCounter < 3; tryCounter++)
              {
                bytesRead = MessageLayer.DownloadMsgs.PreAudioOnlineUpload(isNr, address, BitConverter.GetBytes(block)[0],
                                                                           GetDataAddress(startAddress),
                                                                           BitConverter.GetBytes(messageLength)[0]);
                if (bytesRead.Length != 0)
                {
                  break;
                }
                Thread.Sleep(2000); // wait 2 s if no response - maybe memory is just erasing
              }

              // The retries here do not set Error themselves; an empty reply after three attempts
              // does, and ends this block.
              if (bytesRead.Length == 0)
              {
                Error = CommunicationError.NoResponse;
                Logger.Error("PreAudio :: GetAudioUploadBlockStreams() : Block =" + block + " Item =" + uploadItemInfo + " bytesRead.Length == 0!");
                break;
              }

              if (Canceled)
              {
                // Cancellation drops the whole card result, so RunExecuteUpload adds nothing for
                // this card.
                return null;
              }

              writer.Write(bytesRead);
              startAddress += (uint)bytesRead.Length;
              totalRead++;
              

              // the progress
              byte percentScriptComplete = (byte)(percentPerBlock * block);
              // Progress is the share of blocks already done plus the fraction of this block read;
              // with percentPerBlock 25, block 0 and 10 of 40 messages read, the value is 6.
              byte value = (byte)((totalRead / (double)totalMessageCount) * percentPerBlock + percentScriptComplete);
              FireOnProgress(uploadData, value);
            }

            writer.Flush();

            // A block whose header table was empty has an end address of 0 and is not added to the
            // results.
            if (lastValidBlockAddress > 0)
            {
              Logger.Debug("PreAudio :: GetAudioUploadBlockStreams() : Add BlockStream. Block =" + block + " Item =" + uploadItemInfo);
              uploadDataBlocks.Add(new DownloadBlock(allData));
              resultData.AddUploadDataBlock(new DownloadBlock(allData));
            }
          }
          else
          {
            // A skipped block still reports 100 percent for the card.
            FireOnProgress(uploadData, 100);
          }
        }

        // Any communication error makes the whole card result null, even if earlier blocks were
        // read.
        if (Error != CommunicationError.None)
        {
          Logger.Error("PreAudio :: GetAudioUploadBlockStreams() : CommunicationError occured!");
          return null;
        }
      }
      catch (Exception ex)
      {
        Logger.Error("PreAudio :: GetAudioUploadBlockStreams() : Exception!", ex);
        // After an exception Error is set and the partly filled result is still returned, so the
        // caller both stores it and reports an error.
        Error = CommunicationError.NoResponse;
        if(allData != null)
        {
          allData.Close();
        }
      }

      return resultData;
    }

    /// <summary>
    /// Scans the header table of every valid, checksum-matching block in the same way as
    /// GetAudioUploadBlockStreams and returns the entries of all blocks in one list. An exception
    /// clears the list, so it comes back empty; a read failure keeps the entries gathered so far
    /// and sets Error.
    /// </summary>
    private List<IUploadDataHeader> GetAudioUploadHeader(IPreAudioULData uploadData)
    {
      var result = new List<IUploadDataHeader>();
      try
      {
        // evaluate the valid audio data Blocks
        uint lastValidBlockAddress = 0x17FFFF;
        uint messageLength = 0x80;
        var bytesRead = new byte[0];
        IAddress address = uploadData.Address;
        IISNr isNr = uploadData.ISPasswd.Number;
        ushort blockCount = uploadData.BlockCount;
        string uploadItemInfo = string.Format("IS:{0} Slot:{1}", isNr, address.Slot);
        uint checkSum = 0;
        // ReSharper disable once UnusedVariable
        byte percentPerBlock = (byte)(100 / blockCount);
        for (uint block = 0; block < blockCount; block++)
        {
          bool checkBlock = false;
          Logger.Debug("PreAudio :: GetAudioUploadHeader() : Check Block Nr " + block + " Item =" + uploadItemInfo);

          // something went wrong, end this thread
          if (Error != CommunicationError.None)
          {
            break;
          }

          if (IsValidAudioBlock(isNr, address, (byte)block))
          {
            uint blockCheckSum = uint.MaxValue;
            if (GetCheckSumFromBlock(isNr, address, (byte)block, out blockCheckSum))
            {
              if (block == 0)
              {
                checkSum = blockCheckSum;
                checkBlock = true;
              }
              else
              {
                checkSum = (checkSum == 0) ? blockCheckSum : checkSum;
                checkBlock = ((blockCheckSum == checkSum) || (blockCheckSum == 0));
              }
            }
          }

          if (checkBlock)
          {
            UInt32 startAddress = 0x100;
            ushort addr = 0;
            ushort length = 0;
            bool sectorHeaderRead = false;
            uint sectorCounter = 0;

            for (int upLoadCnt = 0; ((upLoadCnt < 30) && (!sectorHeaderRead)); upLoadCnt++)
            {
              // Only one attempt per message here; an empty reply sets Error at once and ends both
              // loops.
              bytesRead = MessageLayer.DownloadMsgs.PreAudioOnlineUpload(isNr, address, BitConverter.GetBytes(block)[0],
                                                                           GetDataAddress(startAddress),
                                                                           BitConverter.GetBytes(messageLength)[0]);

              if (bytesRead.Length == 0)
              {
                Error = CommunicationError.NoResponse;
                break;
              }

              // verify header data:
              for (int offset = 0; offset < bytesRead.Length; offset += 32)
              {
                addr = Numbers.ToWord(bytesRead, offset, true);
                length = Numbers.ToWord(bytesRead, offset + 2, true);
                // Entry layout: address word at offset 0, length word at 2, identity byte at 4,
                // client byte at 5 and 24 text bytes from 8.
                byte id = bytesRead[offset + 4];
                byte client = bytesRead[offset + 5];
                // The text bytes pass through a hex string, and HexStringToBytes turns that back
                // into a new array for the header.
                string text = Conversions.BytesToHexString(bytesRead, offset + 8, 24);
                sectorCounter++;

                if ((addr == 65535) || (sectorCounter == 120))
                {
                  // empty header or 120 should be enough to be out of bounds
                  if ((upLoadCnt == 0) && (offset == 0))
                  {
                    // no header present
                    lastValidBlockAddress = 0;
                    startAddress = 0;
                    Logger.Debug("PreAudio :: GetAudioUploadBlockStreams() : Block =" + block + " Item =" + uploadItemInfo + " 1st Header is empty!");
                  }
                  sectorHeaderRead = true;
                  Logger.Debug("PreAudio :: GetAudioUploadBlockStreams() : Block =" + block + " Item =" + uploadItemInfo + " lastValidBlockAddress =" + lastValidBlockAddress);
                  break;
                }

                // Only entries before the terminator become headers; the terminating entry itself
                // is not added.
                var header = new UploadDataHeader(addr, length, id, client, Conversions.HexStringToBytes(text));
                result.Add(header);
                lastValidBlockAddress = (uint)addr * 256 + ((uint)length * 256);
              }

              startAddress += (uint)bytesRead.Length;
            }

            if (Error != CommunicationError.None)
            {
              break;
            }
          }
        }
        
      }
      catch (Exception ex)
      {
        Logger.Error("PreAudio :: GetAudioUploadHeader() : Exception!", ex);
        result.Clear();
      }

      return result;
    }

    private byte[] GetDataAddress(uint address)
    {
      // Builds the 3-byte address field of a read request by keeping elements 1 to 3 of the array
      // Numbers.ToBytes returns and dropping element 0.
      var result = new byte[3];
      byte[] completeAddress = Numbers.ToBytes(address, false);
      for (int i = 1; i <= result.Length; i++)
      {
        result[i - 1] = completeAddress[i];
      }
      return result;
    }

    private bool GetCheckSumFromBlock(IISNr isNr, IAddress address, byte blockNumber, out uint checkSum)
    {
      // Preset so the out value is defined even if the call throws; the method returns false on a
      // failed call or an exception.
      checkSum = uint.MaxValue;
      try
      {
        if (MessageLayer.DownloadMsgs.PreAudioGetBlockChecksum(isNr, address, blockNumber, out checkSum))
        {
          return true;
        }
      }
      catch (Exception ex)
      {
        Logger.Error("PreAudio :: GetCheckSumFromBlock : Exception!", ex);
      }

      return false;
    }

    private bool IsValidAudioBlock(IISNr isNr, IAddress address, byte blockNumber)
    {
      try
      {
        uint validationCode = MessageLayer.DownloadMsgs.PreAudioGetValidationCode(isNr, address, blockNumber);
        // A validation code of uint.MaxValue marks the block as not valid; exceptions are logged
        // and also count as not valid.
        if (validationCode == uint.MaxValue)
        {
          return false;
        }
        return true;
      }
      catch (Exception ex)
      {
        Logger.Error("PreAudio :: GetValidationCodeForBlock : Exception!", ex);
      }

      return false;
    }

    private void Erase(IPreAudioULData uploadData)
    {
      try
      {
        IAddress address = uploadData.Address;
        IISNr isNr = uploadData.ISPasswd.Number;
        ushort blockCount = uploadData.BlockCount;
        // Erases block by block; a failed block raises an erase error, but the loop goes on with
        // the next block.
        for (ushort blockCounter = 0; blockCounter < blockCount; blockCounter++)
        {
          string uploadItemInfo = string.Format("IS:{0} Slot:{1} Block:{2}", isNr, address.Slot, blockCounter);
          Logger.Debug("PreAudio :: EraseAllAudioBlocks : Erase " + uploadItemInfo);
          if (!MessageLayer.DownloadMsgs.PreAudioOnlineErase(isNr, address, 0x10, (byte) blockCounter))
          {
            Logger.Debug("PreAudio :: Erase : ERROR!" + uploadItemInfo);
            FireOnAudioDataEraseError(isNr, uploadData.Address, ISAudioDataUploadError.RestoreFailed);
          }

          // Checked after each block, so cancellation takes effect only once the current erase
          // request has returned.
          if (Canceled)
          {
            FireOnProgress(uploadData, 0);
            return;
          }
          // the progress
          FireOnProgress(uploadData, 100);
        }
        
      }
      catch (Exception ex)
      {
        Logger.Error("PreAudio :: Erase() : Exception!", ex);
      }
    }
    #region Implementation of IISAudioDataUpload

    public event AudioDataUploadErrorEventHandler OnAudioDataUploadError;

    public event AudioDataUploadSetStateEventHandler OnSetState;

    public event AudioDataUploadErrorEventHandler OnAudioDataEraseError;

    public event AudioDataEraseHandler OnEraseFinished;

    #endregion

    #region Implementation of IMessageGroup

    public Lanbevel.Communication.InterfaceFilesInterface.IThreadSafeReceiveConditions ReceiveConditions
    {
      get { return null; }
    }

    IMessageLayerEx Lanbevel.Communication.InterfaceFilesInterface.IMessageGroupInternals.MessageLayer
    {
      // Only a setter: the message layer given by the owner is stored in the base class, and the
      // MessageLayer.DownloadMsgs calls above go through it.
      set { base.MessageLayer = value; }
    }

    // Like ISFirmwareDLMsgs: no events subscribed, no interface definition file, nothing to dispose.
    public bool DataReceiveEvent(IDataReceived dataReceived)
    {
      return false;
    }

    public Lanbevel.Communication.InterfaceFilesInterface.IMessage GetInterfaceDefinitionMessage(string methodName)
    {
      return null;
    }

    public void Dispose()
    {
    }

    #endregion
  }
}
