/*
 * Runs an interactive station test over a connection. Execute connects, enables the message
 * layer's ICX challenge while a modal test form is shown, then disables it and disconnects. The
 * form receives this object. The internal members read station details through the audio
 * configuration message group and send conversation, test-tone and volume commands through the
 * station test message group. Both groups are fetched from the message layer on each access, so
 * MessageLayer and Connect must be set before Execute runs.
 */
using System;
using Lanbevel.Communication.MessageLayer;
using System.Windows.Forms;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common;
using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;

namespace Lanbevel.Communication.CommunicationCCT
{
	public class StationTest : IStationTestDetails, IStationTest
	{
		private IMessageLayer msgLayer;

		private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger("Communication");

	    public StationTest()
	    {
	    }

		/// <summary>
		/// The setter is public but the getter is protected, so outside code can supply the layer
		/// but not read it back.
		/// </summary>
		public IMessageLayer MessageLayer
		{
			protected get
			{
				return msgLayer;
			}
			set
			{
				msgLayer = value;
			}
		}

		private IConnect connect;
		public IConnect Connect
		{
			get
			{
				return connect;
			}
			set
			{
				connect = value;
			}
		}

		private ISettingsCCT settingsCCT;
		public ISettingsCCT SettingsCCT
		{
			get
			{
				return settingsCCT;
			}
			set
			{
				settingsCCT = value;
			}
		}

		/// <summary>
		/// ShowDialog blocks until the form closes, so the ICX challenge is enabled only while the
		/// test form is open. Exceptions from connecting or from the form are logged, not rethrown.
		/// Disconnect runs in finally even when Connect returned false or threw.
		/// </summary>
		public void Execute()
		{
			try
			{
				if (connect.Connect())
				{
					this.MessageLayer.ICXChallengeEnabled = true;

					XtraFormStationTest stationTestPanel = new XtraFormStationTest(this);
					stationTestPanel.ShowDialog();

					this.MessageLayer.ICXChallengeEnabled = false;
				}
			}
			catch (Exception ex)
			{
				Logger.Fatal("Exception in StationTest.Execute.", ex);
			}
			finally
			{
				connect.Disconnect();
			}
		}

		#region -------- IStationTestDetails methods --------

		/// <summary>
		/// Returns null when the audio config group has no light client data for the call number.
		/// </summary>
		internal IStationTestData GetStationInfo(ICallNr callNr)
		{
			IStationTestData stationData = null;

			ILightClientData lightClientData = ISAudioConfigMsgs.GetLightClientData(callNr);

			if (lightClientData != null)
			{
				stationData = new StationTestData((IISNr)lightClientData.ClientInfo.ISNr.Clone(), (IAddress)lightClientData.ClientInfo.Address.Clone(), callNr);

				stationData.StationType = (StationTypes)lightClientData.DriverData.StationType;
				// The volume ceiling is 9 by default, 11 for station types with extended volumes,
				// and 12 if the type is also an ISWS station. The ISWS check is nested, so an ISWS
				// type without extended volumes stays at 9.
				stationData.VolumeMax = 9;

				if (Lanbevel.Communication.Common.FeatureDefinitions.DeviceSupports.ExtendedVolumes((StationTypes)lightClientData.DriverData.StationType))
				{
					stationData.VolumeMax = 11;
					if (Lanbevel.Communication.Common.FeatureDefinitions.DeviceSupports.ISWSStation((StationTypes)lightClientData.DriverData.StationType))
					{
						stationData.VolumeMax = 12;
					}
				}

				stationData.ActVolume = lightClientData.AudioInfo.ActConvLevel;
				stationData.Volumes = lightClientData.DeskData.Volumes;
				stationData.VolumesEx = lightClientData.DeskData.VolumesEx;
			}

			return stationData;
		}

		/// <summary>
		/// Copies the current conversation level into the station and returns true. When no audio
		/// info exists, it returns false and leaves the station unchanged.
		/// </summary>
		internal bool UpdateActConvLevel(IStationTestData station)
		{
			IAudioInfo audioInfo = ISAudioConfigMsgs.GetAudioInfo(station.CallNr);

			if (audioInfo != null)
			{
				station.ActVolume = audioInfo.ActConvLevel;
			}

			return audioInfo != null;
		}


		/// <summary>
		/// True once any license listed for the connected IS number and call number 239 has live
		/// data with product ID 99 or 210 and a Timeout above 1. A Timeout of exactly 1 does not
		/// count. A null list or no match yields false.
		/// </summary>
		internal bool HasActiveICXLicense()
		{
			ILicenseInfos licenseInfos = msgLayer.LicenseMsgs.GetLicenseListForCallNr((IISNr)msgLayer.ConnectedISNumber.Clone(), new CallNr((ushort)239));

            if (licenseInfos == null)
				return false;

			bool valid = false;

            foreach (ILicenseInfo info in licenseInfos)
            {
                if (info.LiveData != null)
                {
                    if (info.LiveData.ProductID == 99 || info.LiveData.ProductID == 210)
                    {
                        if (info.LiveData.Timeout > 1)
                        {
                            valid = true;
                            break;
                        }
                    }
                }
            }

            return valid;
		}

		#endregion

		/// <summary>
		/// On a lookup exception the getter logs it and returns null instead of throwing.
		/// </summary>
		internal IStationTestMsgs ISStationTestMsgs
		{
			get
			{
				try
				{
					return (IStationTestMsgs)this.MessageLayer.GetMessageGroup(typeof(IStationTestMsgs));
				}
				catch (Exception ex)
				{
					Logger.Fatal("Exception in StationTest.StationTestMsgs.", ex);
				}
				return null;
			}
		}

		internal IAudioConfigMsgs ISAudioConfigMsgs
		{
			get
			{
				try
				{
					return (IAudioConfigMsgs)this.MessageLayer.GetMessageGroup(typeof(IAudioConfigMsgs));
				}
				catch (Exception ex)
				{
					Logger.Fatal("Exception in StationTest.IAudioConfigMsgs.", ex);
				}
				return null;
			}
		}

		#region -------- IStationTest methods --------

		/// <summary>
		/// A null group or a failing ProcessCommand is caught and logged, so callers get no
		/// indication of failure.
		/// </summary>
		internal void ProcessConversation(IStationTestData sourceClient, IStationTestData destClient, bool startConv)
		{
			try
			{
				IStationTestMsgs group = ISStationTestMsgs;

				IStationTestCommand command = new StationTestCommand(sourceClient, destClient,
						(STCommands)STCommands.Conversation, startConv);

				group.ProcessCommand(command);
			}
			catch (Exception ex)
			{
				Logger.Fatal("Exception in StationTest.ProcessConversation.", ex);
			}
		}

		internal void ProcessTestTone(IStationTestData sourceClient, IStationTestData destClient, bool startTone)
		{
			try
			{
				IStationTestMsgs group = ISStationTestMsgs;

				IStationTestCommand command = new StationTestCommand(sourceClient, destClient,
						(STCommands)STCommands.TestTone, startTone);

				group.ProcessCommand(command);
			}
			catch (Exception ex)
			{
				Logger.Fatal("Exception in StationTest.ProcessTestTone.", ex);
			}
		}

		/// <summary>
		/// The keyUp flag fills the same constructor slot that carries the start flag in the
		/// conversation and test-tone commands.
		/// </summary>
		internal void ProcessVolume(IStationTestData sourceClient, IStationTestData destClient, bool keyUp)
		{
			try
			{
				IStationTestMsgs group = ISStationTestMsgs;

				IStationTestCommand command = new StationTestCommand(sourceClient, destClient,
						(STCommands)STCommands.Volume, keyUp);

				group.ProcessCommand(command);
			}
			catch (Exception ex)
			{
				Logger.Fatal("Exception in StationTest.ProcessVolume.", ex);
			}
		}

		#endregion
	}
}
