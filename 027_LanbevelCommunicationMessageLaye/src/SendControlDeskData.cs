using System;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// This class calulates the progress and the furher execution for the send of ctrl.
    /// </summary>
    internal class SendControlDeskData
    {
        #region constructor

        /// <summary>
        /// Blocked so that no instance exists without a step and a progress range.
        /// </summary>
        private SendControlDeskData()
        {
        }

        public SendControlDeskData(IsSendMsgs sendMsgs, 
            IsSendRecStep step, int maxProgressValue)
        {
            this.sendMsgs = sendMsgs;

            // Calculate progress step and get enter which should be 
            //  checked for further execution
            this.step = step;
            // Spreads the progress left between the step's start and maxProgressValue over the
            // step's CountEE880 entries. Start 20, max 80 and 30 entries give 2 per entry.
            progressStep = (double)(maxProgressValue - step.Progress) / step.CountEE880;

            // Set or reset the other used members
            furtherExecution = FurtherExecution.Continue;
            count = 0;
            currentProgress = 0;
        }
        #endregion

        #region public member functions and property's

        public int Count
        {
            get { return count; }
            set { count = value; }
        }

        public IsSendRecStep Step
        {
            get { return step; }
        }

        public StorageEE880ControlDesk ControlDesk
        {
            get
            {
                return controlDesk;
            }
            set
            {
                controlDesk = value;
                // Setting a new desk captures its flag and clears any count saved by
                // PrepareForSendData.
                ignoreFlashConfigData = controlDesk.IgnoreFlashConfigData;
                countBefore = 0;
            }
        }

        public bool IgnoreFlashConfigData
        {
            get { return ignoreFlashConfigData; }
        }

        /// <summary>
        /// Set the ctrl desk data to completed
        /// </summary>
        public void Completed()
        {
            // Set the new count
            if (countBefore > 0)
            {
                // Set to first enter plus the count which should be reached
                Count = countBefore + controlDesk.KeyConfigData.Count + controlDesk.ConfigData.Count;
            }
            else
            {
                Count += (controlDesk.KeyConfigData.Count + controlDesk.ConfigData.Count);
            }

            // Call interface with the new progress
            FireOnISProgress();

            // Reset ignore flash config data to be able to update the data in CCTProtocol
            controlDesk.IgnoreFlashConfigData = ignoreFlashConfigData;
        }

        /// <summary>
        /// Calculate new progress value for the current enter and fire 
        ///  the OnISProgress event if changed
        /// </summary>
        public void FireOnISProgress()
        {
            // The value is truncated to a whole percent and reported only when it changes. A step
            // of 2 with count 5 and start 20 gives 30.
            byte newProgress =
                (byte)((progressStep * count) + step.Progress);
            if (newProgress != currentProgress)
            {
                currentProgress = newProgress;
                sendMsgs.FireOnISProgress(step.IntercomServer.Number,
                    currentProgress);
            }
        }

        /// <summary>
        /// Save the count to be able to reset the count if the send of the ctrl
        ///  is canceled
        /// </summary>
        public void PrepareForSendData()
        {
            countBefore = count;
        }

        /// <summary>
        /// Call the function from outside to update the further execution
        ///  for the current analog level.
        /// </summary>
        /// <returns></returns>
        public FurtherExecution UpdateFurtherExecution()
        {
            furtherExecution =
                sendMsgs.GetFurtherExecution(step.IntercomServer.Number);
            return furtherExecution;
        }
        #endregion

        #region private members

        private IsSendMsgs sendMsgs;
        private StorageEE880ControlDesk controlDesk;
        private bool ignoreFlashConfigData;
        private IsSendRecStep step;
        private FurtherExecution furtherExecution;
        private double progressStep;
        private int count;
        private int countBefore;
        private byte currentProgress;
        #endregion
    }
}
