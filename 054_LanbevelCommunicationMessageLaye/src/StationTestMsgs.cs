using System;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.InterfaceFilesInterface;
using log4net;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Carries out the commands of the station test on the subscriber messages: a conversation from
    /// the own station to the test station is built up with ProcessConversation and ended with
    /// ProcessConversation to no station; the test tone is switched at the test station with
    /// ProcessTestTone; the volume of the test station is stepped with GetVolumeInfo and
    /// SetActVolume, in the class the test station is heard in (simplex while the test tone plays,
    /// duplex in the conversation), between 0 and the lower of the station's highest level and the
    /// test's VolumeMax. Each command ends with OnSwitchState (the state the dialog shows next) and
    /// OnFinished.
    /// </summary>
    public class StationTestMsgs : AddInBase, IStationTestMsgs, IMessageGroupInternals
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(StationTestMsgs));

        /// <summary>
        /// Milliseconds the dialog stays in its transition state while the conversation builds up.
        /// </summary>
        private const int ConversationBuildUpTime = 1000;

        /// <summary>
        /// Set while the test tone plays at the test station.
        /// </summary>
        private bool testToneOn;

        public event STSwitchStateEventHandler OnSwitchState;

        #region IStationTestMsgs Members

        public void ProcessCommand(IStationTestCommand command)
        {
            ClearFurtherExecution();
            bool ok = false;
            try
            {
                switch (command.Command)
                {
                    case STCommands.Conversation:
                    case STCommands.CallSet:
                        ok = command.Start ? StartConversation(command) : EndConversation(command);
                        break;
                    case STCommands.TestTone:
                        ok = SwitchTestTone(command);
                        break;
                    case STCommands.Volume:
                        ok = StepVolume(command);
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in StationTestMsgs.ProcessCommand.", ex);
            }
            FireOnFinished(ok);
        }

        #endregion

        #region IMessageGroupInternals Members

        public IThreadSafeReceiveConditions ReceiveConditions
        {
            get { return null; }
        }

        public bool DataReceiveEvent(IDataReceived dataReceived)
        {
            return false;
        }

        public IMessage GetInterfaceDefinitionMessage(string methodName)
        {
            return null;
        }

        IMessageLayerEx IMessageGroupInternals.MessageLayer
        {
            set { base.MessageLayer = value; }
        }

        public void Dispose()
        {
        }

        #endregion

        #region Implementation

        private bool StartConversation(IStationTestCommand command)
        {
            testToneOn = false;
            if (!MessageLayer.SubscriberMessages.ProcessConversation(command.Source.CallNr, command.Destination.CallNr))
            {
                Error = MessageLayer.SubscriberMessages.Error;
                FireOnSwitchState(STStates.Disabled, 0);
                return false;
            }
            FireOnSwitchState(STStates.Enabled, ConversationBuildUpTime);
            return true;
        }

        private bool EndConversation(IStationTestCommand command)
        {
            bool ok = true;
            if (testToneOn)
            {
                ok = MessageLayer.SubscriberMessages.ProcessTestTone(command.Destination.ISNr, command.Destination.Address, TestToneCommands.Off);
                testToneOn = false;
            }
            // A conversation to no station ends the own station's conversation.
            ok &= MessageLayer.SubscriberMessages.ProcessConversation(command.Source.CallNr, new CallNr());
            if (!ok)
            {
                Error = MessageLayer.SubscriberMessages.Error;
            }
            FireOnSwitchState(STStates.Disabled, 0);
            return ok;
        }

        private bool SwitchTestTone(IStationTestCommand command)
        {
            TestToneCommands toneCommand = command.Start ? TestToneCommands.On : TestToneCommands.Off;
            if (!MessageLayer.SubscriberMessages.ProcessTestTone(command.Destination.ISNr, command.Destination.Address, toneCommand))
            {
                Error = MessageLayer.SubscriberMessages.Error;
                FireOnSwitchState(testToneOn ? STStates.TestTone : STStates.Enabled, 0);
                return false;
            }
            testToneOn = command.Start;
            FireOnSwitchState(testToneOn ? STStates.TestTone : STStates.Enabled, 0);
            return true;
        }

        private bool StepVolume(IStationTestCommand command)
        {
            IStationTestData station = command.Destination;
            VolumeClass volumeClass = testToneOn ? VolumeClass.Simplex : VolumeClass.Duplex;
            IVolumeInfo volume = MessageLayer.SubscriberMessages.GetVolumeInfo(station.CallNr, volumeClass);
            if (volume == null)
            {
                Error = MessageLayer.SubscriberMessages.Error;
                return false;
            }
            int level = volume.ActLevel + (command.Start ? 1 : -1);
            int max = Math.Min(volume.MaxLevel, station.VolumeMax);
            if (level < 0 || level > max)
            {
                return true;
            }
            if (!MessageLayer.SubscriberMessages.SetActVolume(station.CallNr, volumeClass, (byte)level))
            {
                Error = MessageLayer.SubscriberMessages.Error;
                return false;
            }
            station.ActVolume = (byte)level;
            return true;
        }

        private void FireOnSwitchState(STStates state, int timeout)
        {
            if (OnSwitchState != null)
            {
                OnSwitchState(state, timeout);
            }
        }

        #endregion
    }
}
