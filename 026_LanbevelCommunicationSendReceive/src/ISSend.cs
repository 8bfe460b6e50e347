/*
 * Sends a CCT file to intercom servers. When no file name is given, Execute asks for one through
 * an open dialog. If the file holds SIS entries with no serial number, it first runs the SIS
 * assignment dialog. It then connects and shows the modal send form with the restart details and
 * options. The form receives this object, whose Send forwards everything, with the CCT version, to
 * the send message group. Execute's return value reports only whether the assignment step asked
 * for the file to be loaded.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Lanbevel.Common;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.Utils;
using Lanbevel.Utils.ExtensionMethods;
using log4net;

namespace Lanbevel.Communication.SendReceiveRestartPwd
{
	public class IsSend : ISBase, IISSendDetails, IISSend
	{
		private static readonly ILog		Logger = LogManager.GetLogger("Communication");
		private IISRestartInternal			isRestartInternal;
		private IISRestartOption			restartOption;


		public IsSend()
		{
			// Each instance starts with its own default restart options, which can be replaced
			// through IsRestartOption.
			restartOption				= new IsRestartOption();
		}


		ISettingsCCT IISSendDetails.SettingsCCT
		{
			get { return this.SettingsCCT; }
			set
			{
				this.SettingsCCT		= value;
			}
		}


		public IISRestartDetails ISRestartDetails
		{
			set
			{
				// The value must also implement IISRestartInternal; any other type throws
				// InvalidCastException here.
				isRestartInternal		= (IISRestartInternal)value;
			}
		}


		public IISRestartOption IsRestartOption
		{
			get
			{
				return restartOption;
			}

			set
			{
				restartOption			= value;
			}
		}


		public ICPUObject GetCPUObject(IISNr isNr)
		{
			try
			{
				// If the lookup throws, the error is logged and the method returns null.
				return MessageLayer.ISMessages.GetCPUObject(isNr);
			}
			catch (Exception e)
			{
				Logger.Error("Exception in IsSend.GetCPUObject.", e);
			}

			return null;
		}


		public bool Execute()
		{
			// Passing empty names makes the other overload ask for a file through the open dialog.
			return Execute(string.Empty, string.Empty, string.Empty);
		}


		public bool Execute(string fileName, string fileNameWithoutPath, string pathToCurrentTmpDir)
		{
			bool fileNeedsToBeLoaded = false;

			try
			{
				// A cancelled dialog or a missing file returns false before Connect. The finally
				// block still calls Disconnect.
				if (fileName == null || fileName.CompareTo(string.Empty) == 0)
				{
					FileDialogSettings ofDlgSettings = new FileDialogSettings(true, "CCT");

					ofDlgSettings.AddFilter("CCT", "CCT-Files");

					if (!FileDialogs.OpenFileDialog(ofDlgSettings, out fileName))
					{
						//fileNotFound
						return false;
					}
					if (!System.IO.File.Exists(fileName))
					{
						//fileNotFound
						return false;
					}

					fileNameWithoutPath = System.IO.Path.GetFileName(fileName);
				}

				// A file that exists but fails to load throws here. The catch below logs it, the
				// send form is skipped, and the result stays false.
				if (SisDataCheck.StorageContainsFreeSisInstances(fileName, SettingsCCT))
				{
					var interfaceSisAssignment = (ISisAssignmentDetails)SettingsCCT.GetTypeOfInterface(typeof(ISisAssignmentDetails));
					if (interfaceSisAssignment != null)
					{
						// Passes allowRemove as false. The assignment result becomes this method's
						// return value.
						fileNeedsToBeLoaded = interfaceSisAssignment.Execute(fileName, false);
					}
				}

				if (Connect.Connect())
				{
					XtraFormISSend sendForm = new XtraFormISSend(this, isRestartInternal);

					sendForm.FileName = fileName;
					sendForm.FileNameWithoutPath = fileNameWithoutPath;
					sendForm.PathToCurrentTmpDir = pathToCurrentTmpDir;
					sendForm.RestartOption = restartOption;

					//modal form
					sendForm.ShowDialog();
				}
			}
			catch (Exception exception)
			{
				Logger.Error("Exception in IsSend.Execute.", exception);
			}
			finally
			{
				Connect.Disconnect();
			}

			return fileNeedsToBeLoaded;
		}


		internal IISSendMsgs IsSendMsgs
		{
			get
			{
				return (IISSendMsgs)MessageLayer.GetMessageGroup(typeof(IISSendMsgs));
			}
		}


		internal void Send(List<IISPasswd>	intercomServers,
							CCTStorage		storageFile,
							bool			ignoreDiffPasswords,
							string			cctFilePath,
							string			nameOfCurrentTmpFolderWithDataToBeSend,
							string			pathToCurrentTmpDir)
		{
			try
			{
				// The getter fetches the group from the message layer on each access, hence the
				// null check before use.
				if (IsSendMsgs == null)
				{
					Logger.Warn("ISSend.Send: \"this.IsSendMsgs\" is null!");
					return;
				}

				IsSendMsgs.Execute(intercomServers,
									storageFile,
									ignoreDiffPasswords,
									SettingsCCT.CCTVersion,
									cctFilePath,
									nameOfCurrentTmpFolderWithDataToBeSend,
									pathToCurrentTmpDir);
			}
			catch (Exception exception)
			{
				Logger.Error("Exception in IsSend.Send.", exception);
			}
		}
	}
}
